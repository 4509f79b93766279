/*
 * Series bound to a requested time window. It keeps the requested start time, end time, bar count
 * and range spec, while FirstBar, LastBar and BarCount describe the bars it holds. Data is read by
 * index through records and named fields, or through iterators placed by index or by time.
 * DataReady tells listeners when the data is ready.
 */
using System;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Utility;
using DalleZo.Avalanche.TimeSeriesSuite;

namespace DalleZo.Avalanche.TimeSeriesSuite {
  public interface RangedTimeSeries : RefCounted, StatusSource {
    // ITimeQueryDescriptor
    DateTime RequestedStartTime { get; }
    DateTime RequestedEndTime { get; }
    int RequestedBarCount { get; }

    TimeRangeSpec TimeRange { get; }

    // ITimeSeriesDescriptor
    TimeSeriesField[] Fields { get; }

    // IRangedTimeSeriesWithRecords
    object GetFieldAt(string field, int index);
    /// <summary>
    /// Reads a whole row at an index, whereas GetFieldAt reads one named field at that index.
    /// </summary>
    TimeSeriesRecord GetRecordAt(int index);

    DateTime FirstBar {
      get;
    }
    DateTime LastBar {
      get;
    }
    int BarCount {
      get;
    }
    Aggregation Aggregation {
      get;
    }
    DayOfWeek WeeklyBarDay {
      get;
    }

    TimeSeriesIterator GetIterAt(int index);
    TimeSeriesIterator GetIterAt(DateTime time);

    TimeIterator GetTimeIterator(DateTime time);
    event EventHandler DataReady;
  }
}
