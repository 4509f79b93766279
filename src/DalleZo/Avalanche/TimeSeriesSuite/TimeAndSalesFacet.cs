/*
 * Entry point for time-and-sales data. The GetTimeAndSalesFor overloads take a symbol, a time
 * window, snapshot and tick-combining switches and a bar count, and some add a value filter. Other
 * members return live condition flags and a waterfall over several symbols.
 */
using DalleZo.Avalanche.KitSupport;
using DalleZo.Utility;
using System;

// ReSharper disable once CheckNamespace

namespace DalleZo.Avalanche.TimeSeriesSuite {
  public interface TimeAndSalesFacet {
    TimeAndSalesSeries GetTimeAndSalesFor(SymbolName symbol, DateTime startTime, DateTime endTime, bool snapshot, bool combineTicks, int nBars);
    TimeAndSalesSeries GetTimeAndSalesFor(SymbolName symbol, DateTime startTime, DateTime endTime, bool snapshot, bool combineTicks, int nBars, TimeAndSalesFilter valueFilter);
    LiveConditionFlags GetConditionFlags();
    /// <summary>
    /// This overload adds a segment size, a debug callback that receives strings, an options string
    /// and a little-endian switch.
    /// </summary>
    TimeAndSalesSeries GetTimeAndSalesFor(SymbolName symbol, DateTime startTime, DateTime endTime, Boolean snapshot, Boolean combineTicks, int nBars, int segmentSize, Action<string> debugCallback, string optionsString, bool littleEndian);
    WaterfallSeries GetWaterfallFor(SymbolName[] symbols, int nBars, TimeAndSalesFilter valueFilter);
  }
}
