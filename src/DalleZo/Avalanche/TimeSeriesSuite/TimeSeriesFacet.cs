using System;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite.Studies;
using DalleZo.Utility;
namespace DalleZo.Avalanche.TimeSeriesSuite {
  // ReSharper disable once CheckNamespace
  public interface TimeSeriesFacet {
    /// <summary>
    /// Gives a live series; the history variant is bounded by start, end and a bar count.
    /// </summary>
    TimeSeries GetTimeSeriesFor(SymbolName symbol, TimeSeriesProperties timeSeriesProperties);
    HistoryTimeSeries GetHistoryTimeSeriesFor(SymbolName symbol, TimeSeriesProperties timeSeriesProperties,
      DateTime startTime, DateTime endTime, int nBars);
    TimeSeriesField[] GetFieldsFor(SymbolName symbol, TimeSeriesProperties timeSeriesProperties);
    TimeSeriesField GetDefaultFieldFor(SymbolName symbol, TimeSeriesProperties timeSeriesProperties);
    /// <summary>
    /// nSession picks which trading session's times to return.
    /// </summary>
    SessionTimes GetSessionTimes(SymbolName symbol, int nSession);
    /// <summary>
    /// Gives the server's data range for the symbol under one aggregation.
    /// </summary>
    ServerDataRange GetDataRangeFor(SymbolName symbol, Aggregation ag);
    string GetMultiTimeRefList();
    /// <summary>
    /// These return strings describing the extra fields and the tick fields for a symbol on an
    /// exchange.
    /// </summary>
    string GetAdditionalFieldsForSymbol(string symbol, string exchange);
    string GetTickFieldsForSymbol(string symbol, string exchange);

    /// <summary>
    /// When plotting ticks this property , if set to true, will enforce to so with a minimum amount of diplay updates per second
    /// We need this in order to never saturate the CPU when displaying a chart with a lot of ticks for a highly volatile instrument.
    /// When unchecked, no throttling will occur at all.
    /// </summary>
    bool ThrottleTimeSeriesUpdates { get; set; }
    /// <summary>
    /// Requested by the Kit so as to force more reads per second, when plotting TICK TimeSeries data
    /// (This is ONLY used when GetThrottleTimeSeriesUpdates returns TRUE).
    /// </summary>
    int TimeSeriesUpdatesPerSecond { get; set; }

    /// <summary>
    /// Requested by the Kit at the study update level to ensure that all intraday
    /// chart studies will be recomputed , given newly received data. Usefull, mainly when viewing pre-market or extended sessions.  
    /// </summary>
    bool GaplessIntraday {
      get; set;
    }

    /// <summary>
    /// For futures products which support both Settlement and Close prices, this property returns true when Daily Historical graphs should display (and be based upon)
    /// Close prices.
    /// </summary>
    bool UseCloseOnlyForDailyBars {
      get; set;
    }

    /// <summary>
    /// Read and written as a plain flag alongside the other settle and close options.
    /// </summary>
    bool FixSettleRange {
      get; set;
    }
  }
}
