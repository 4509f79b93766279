/*
 * Describes one time-series request for the request scheduler; a later request is folded into an
 * earlier one only when every parameter matches. Because matching requests ask for the same data,
 * Consume merges nothing but the other request's id. AllUniqueIds then lists every client id that
 * should receive the one result. Consume casts without checking, so it relies on CanConsume having
 * returned true first.
 */
using System;
using System.Collections.Generic;
using com.dallezo.jmaf.charts;
using com.dallezo.jmafkit.marketcenter.requestscheduler;
using com.dallezo.util;

namespace com.dallezo.jmafkit.marketcenter.liberator.data
{
  public class CQSeriesRequestData : IRequestScheduler_IData
  {
    private readonly long myUniqueId;
    private readonly string mySymbol;
    private readonly string myDatasetName;
    private readonly Aggregation myAggregation;
    private readonly int myIntraInterval;
    private readonly DateTime myFromDate;
    private readonly int myNumBars;
    private readonly HashSet<TimeSeriesField> myTickFields;

    private readonly HashSet<long> myConsumedUniqueIds;

    public CQSeriesRequestData(long clientDataId, string symbol, string datasetName,
                               Aggregation aggregation, int intraInterval, DateTime fromDate, int numBars, HashSet<TimeSeriesField> tickFields)
    {
      myUniqueId = clientDataId;
      mySymbol = symbol;
      myDatasetName = datasetName;
      myAggregation = aggregation;
      myIntraInterval = intraInterval;
      myFromDate = fromDate;
      myNumBars = numBars;
      myTickFields = tickFields;

      // The set starts with this request's own id, so AllUniqueIds is never empty and a request
      // that consumed nothing still reports itself.
      myConsumedUniqueIds = new HashSet<long>();
      myConsumedUniqueIds.Add(myUniqueId);
    }

    public virtual string Symbol { get { return mySymbol; } }
    public virtual string DatasetName { get { return myDatasetName; } }
    public virtual Aggregation Aggregation { get { return myAggregation; } }
    public virtual int IntraInterval { get { return myIntraInterval; } }
    public virtual DateTime FromDate { get { return myFromDate; } }
    public virtual int NumBars { get { return myNumBars; } }
    /// <summary>
    /// Returns a new set on each call, so changes made by the caller do not reach this request.
    /// </summary>
    public virtual HashSet<TimeSeriesField> TickFields { get { return new HashSet<TimeSeriesField>(myTickFields); } }


    public string UniqueId
    {
      get { return Convert.ToString(myUniqueId); }
    }

    public bool CanConsume(IRequestScheduler_IData otherReqData)
    {
      if (otherReqData is CQSeriesRequestData == false)
      {
        return false;
      }

      CQSeriesRequestData theOtherRequestData = (CQSeriesRequestData)otherReqData;

      // Symbol and dataset name compare ignoring case under the current culture, so "msft" and
      // "MSFT" on the same dataset match. The date compares by DateTime.Equals, which checks ticks
      // only. Aggregation, interval and bar count must be exactly equal.
      if (theOtherRequestData.mySymbol.Equals(mySymbol, StringComparison.CurrentCultureIgnoreCase) &&
           theOtherRequestData.myDatasetName.Equals(myDatasetName, StringComparison.CurrentCultureIgnoreCase) &&
           theOtherRequestData.myAggregation == myAggregation &&
           theOtherRequestData.myIntraInterval == myIntraInterval &&
           theOtherRequestData.myFromDate.Equals(myFromDate) &&
           theOtherRequestData.myNumBars == myNumBars &&
           theOtherRequestData.myTickFields.Equals(myTickFields))
      {

        return true;
      }
      else
      {
        return false;
      }
    }

    public void Consume(IRequestScheduler_IData otherReqData)
    {
      myConsumedUniqueIds.Add(((CQSeriesRequestData)otherReqData).myUniqueId);
    }

    public virtual List<long> AllUniqueIds { get { return new List<long>(myConsumedUniqueIds); } }
  }
}
