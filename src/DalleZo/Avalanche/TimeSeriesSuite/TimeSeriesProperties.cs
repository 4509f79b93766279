/*
 * Request settings for a series, held mostly as strings, together with an end time and a read-only
 * aggregation; the change event passes the properties object itself.
 */
using DalleZo.Avalanche.KitSupport;
using DalleZo.Utility;
using System;
using DalleZo.Avalanche.TimeSeriesSuite;

namespace DalleZo.Avalanche.TimeSeriesSuite {
  public interface TimeSeriesProperties {
    String TimeTemplate { get; set; }
    DateTime EndTime { get; set; }

    Aggregation Aggregation { get; }
    String TimeRefType { get; set; }
    String TimeRange { get; set; }
    String Fill { get; set; }
    event TimeSeriesPropertiesChanged TimeSeriesPropertiesChangedEvent;
  }
}
