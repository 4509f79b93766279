/*
 * Event signature carrying the properties object whose values changed.
 */
using DalleZo.Utility;

namespace DalleZo.Avalanche.TimeSeriesSuite {
  public delegate void TimeSeriesPropertiesChanged(TimeSeriesProperties prop);
}
