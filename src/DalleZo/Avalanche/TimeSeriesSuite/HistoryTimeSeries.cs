/*
 * Time series that also keeps the start time, end time and bar count it was requested with.
 */
using DalleZo.Utility;

// ReSharper disable once CheckNamespace
namespace DalleZo.Avalanche.TimeSeriesSuite {

  public interface HistoryTimeSeries : TimeSeries, Timeline, RefCounted, StatusSource, FieldCollection {
    System.DateTime RequestedStartTime {
      get;
    }

    System.DateTime RequestedEndTime {
      get;
    }

    int RequestedNBars {
      get;
    }
  }
}
