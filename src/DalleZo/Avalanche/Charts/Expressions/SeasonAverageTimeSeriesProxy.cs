/*
 * A time series proxy that begins by wrapping an EmptyTimeSeries. While the inner series is still
 * that empty placeholder, the status and status description come from the parent data source; once
 * another series is set, they come from that series.
 */
using DalleZo.Avalanche.Expressions;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;

namespace DalleZo.Avalanche.Charts.Expressions
{
  internal class SeasonAverageTimeSeriesProxy : TimeSeriesProxy
  {
    public SeasonAverageTimeSeriesProxy(SeasonAverageChartDataSource parentDS, Kit kit, TimeSeriesProperties timeSeriesProperties)
    {
      myParentDS = parentDS;
      TimeSeries ts = new EmptyTimeSeries(kit, timeSeriesProperties);
      SetInnerTimeSeries(ts);
      ts.DecrementRefCount();
    }

    public override StatusCode StatusCode
    {
      get
      {
        // While the parent is still resolving, a chart shows its Downloading "Resolving" status
        // rather than the empty series' status.
        if(InnerSeries is EmptyTimeSeries)
        {
          return myParentDS.StatusCode;
        }
        else
        {
          return InnerSeries.StatusCode;
        }
      }
    }

    public override StatusDescription StatusDescription
    {
      get
      {
        if(InnerSeries is EmptyTimeSeries)
        {
          return myParentDS.StatusDescription;
        }
        else
        {
          return InnerSeries.StatusDescription;
        }
      }
    }

    private SeasonAverageChartDataSource myParentDS;
  }
}
