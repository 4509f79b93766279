/*
 * Declares its own TimeSeriesDisposedDelegate. It has the same signature as the HistoricRecord
 * one, yet C# treats the two as separate types that are not interchangeable.
 */
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.ProxyKitSupport;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.RecordSuite;
using TimeSeriesProperties = DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesProperties;
using DalleZo.Utility;



namespace DalleZo.Avalanche.SingleDayHistoricRecord
{
  public delegate void TimeSeriesDisposedDelegate(TimeSeries ts);
}
