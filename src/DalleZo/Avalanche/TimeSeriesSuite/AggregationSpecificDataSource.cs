/*
 * Delegate types that fetch a series for a symbol, an aggregation and a time template; the history
 * variant also takes a start time, an end time and a bar count.
 */
using DalleZo.Avalanche.KitSupport;
using DalleZo.Utility;

//ReSharper disable once CheckNamespace
namespace DalleZo.Avalanche.TimeSeriesSuite {
  public delegate TimeSeries AggregationSpecificDataSource(SymbolName s, Aggregation a, string timeTemplate);
  public delegate HistoryTimeSeries AggregationSpecificHistoryDataSource(SymbolName s, Aggregation a, string timeTemplate, System.DateTime startTime, System.DateTime endTime, int nBars);
}
