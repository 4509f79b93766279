/*
 * A snapshot is a disposable read of one symbol at one aggregation: it holds Count rows, each read
 * by index and field, along with a format definition and a UTC offset looked up per time. The
 * facet opens a snapshot either for the last rows or for the range between two times.
 */
using System;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Utility;
using DalleZo.Avalanche.TimeSeriesSuite;
using System.Linq;

namespace DalleZo.Avalanche.TimeSeriesSuite {

  public interface TimeSeriesSnapshot : IDisposable, StatusSource {
    // ReSharper disable once UnassignedGetOnlyAutoProperty
    SymbolName SymbolName { get; }
    // ReSharper disable once UnassignedGetOnlyAutoProperty
    Aggregation Aggregation {
      get;
    }
    // ReSharper disable once UnassignedGetOnlyAutoProperty
    TimeSeriesField[] Fields { get; }
    int Count { get; }
    object ReadField(int index, TimeSeriesField field);
    // ReSharper disable once UnassignedGetOnlyAutoProperty
    FormatDefinition FormatDefinition {
      get;
    }
    /// <summary>
    /// Takes a time argument, so the offset returned may vary along the series.
    /// </summary>
    TimeSpan GetOffsetFromUTC(DateTime t);
  }

  public interface TimeSeriesSnapshotFacet {
    /// <summary>
    /// GetTail takes a row count and GetRange takes a from and a to time; both return a snapshot
    /// the caller disposes.
    /// </summary>
    TimeSeriesSnapshot GetTail(SymbolName symbol, Aggregation aggregation, int count);
    TimeSeriesSnapshot GetRange(SymbolName symbol, Aggregation aggregation, DateTime from, DateTime to);
  }

}
