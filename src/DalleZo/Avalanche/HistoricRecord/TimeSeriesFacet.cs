/*
 * Declares a delegate that receives a disposed TimeSeries. It is a distinct type from the
 * identically named delegate in SingleDayHistoricRecord.
 */
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.ProxyKitSupport;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.RecordSuite;
using TimeSeriesProperties = DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesProperties;
using DalleZo.Utility;



namespace DalleZo.Avalanche.HistoricRecord
{
  public delegate void TimeSeriesDisposedDelegate(TimeSeries ts);
}
