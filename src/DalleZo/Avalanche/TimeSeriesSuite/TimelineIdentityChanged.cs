/*
 * Event signature naming the timeline whose identity changed.
 */
using DalleZo.Avalanche.TimeSeriesSuite;

namespace DalleZo.Avalanche.TimeSeriesSuite {
  public delegate void TimelineIdentityChanged(Timeline source);
}
