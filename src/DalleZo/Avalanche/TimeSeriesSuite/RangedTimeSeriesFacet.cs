using System;

namespace DalleZo.Avalanche.TimeSeriesSuite {
  public interface RangedTimeSeriesFacet {
    /// <summary>
    /// Three ways to ask for a range: between two times, a bar count after a start, or a bar count
    /// before an end.
    /// </summary>
    RangedTimeSeries GetRangedTimeSeriesForRange(DateTime startTime, DateTime endTime, TimeSeriesProperties tsp);
    RangedTimeSeries GetRangedTimeSeriesForBarsAfter(DateTime startTime, int barCount, TimeSeriesProperties tsp);
    RangedTimeSeries GetRangedTimeSeriesForBarsBefore(DateTime endTime, int barCount, TimeSeriesProperties tsp);
  }
}
