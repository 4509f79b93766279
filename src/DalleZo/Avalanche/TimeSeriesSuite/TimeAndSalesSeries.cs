/*
 * Indexed, reference-counted list of time-and-sales entries that exposes its real-time and
 * historical parts separately, each with its own count and accessor. Count and the indexer read
 * the main list, while UnfilteredCount gives a separate count. Content changes and invalidation
 * arrive as events, and RequestMoreData, Refresh and the tick limit steer fetching.
 */
using System;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Utility;

namespace DalleZo.Avalanche.TimeSeriesSuite {
  public interface TimeAndSalesSeries : RefCounted, StatusSource {
    int Count {
      get;
    }

    int UnfilteredCount {
      get;
    }

    TimeAndSalesInfo this[int index] {
      get;
    }
    int FindIndexOf(DateTime t);

    TimeAndSalesInfo FirstDownloadedTimeSalesData { get; }

    int RealTimeCount { get; }
    TimeAndSalesInfo GetRealTimeData(int index);

    int HistoricalCount {
      get;
    }
    TimeAndSalesInfo GetHistoricalData(int index);
    bool HistoricalDataComplete {
      get;
    }

    /// <summary>
    /// Write-only, like TotalTicsLimit; neither has a getter to read its value back.
    /// </summary>
    int TimeDisplayType {
      set;
    }

    event Action<TimeAndSalesSeries, int, int> TimeAndSalesContentChanged;
    event Action<TimeAndSalesSeries> TimeAndSalesContentInvalidated;

    /// <summary>
    /// One overload takes a tick count and whether to clear the data already held; the other takes
    /// no arguments.
    /// </summary>
    void RequestMoreData(int ticCount, bool cleanUpExistingData);
    void RequestMoreData();

    int TotalTicsLimit {
      set;
    }

    bool TotalTicsLimitReached { get; }

    double MinBlockTrade { get; }

    void Refresh();

    bool UseCache();
  }
}
