/*
 * Hands out a random-access series over the last bars of a symbol at one aggregation, sized by a
 * bar count and given a listener.
 */
using DalleZo.Avalanche.KitSupport;
using DalleZo.Utility;

//ReSharper disable once CheckNamespace
namespace DalleZo.Avalanche.TimeSeriesSuite {
  public interface RandomAccessTimeSeriesFacet  {
    RandomAccessTimeSeries GetRandomAccessTimeSeriesTail(SymbolName symbol, Aggregation aggregation, int numBars, RandomAccessTimeSeriesListener listener);
  }
}
