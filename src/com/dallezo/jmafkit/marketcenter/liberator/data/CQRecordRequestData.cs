/*
 * Describes one record request for the request scheduler, so that pending requests against the
 * same dataset can be merged into one. CanConsume accepts another CQRecordRequestData whose
 * dataset name matches ignoring case under the current culture. Consume then adds that request's
 * symbols and id to this one. Consume casts without checking, so it relies on CanConsume having
 * returned true. The getters hand out copies, so callers cannot change the merged sets.
 */
using System;
using System.Collections.Generic;
using com.dallezo.jmafkit.marketcenter.requestscheduler;

namespace com.dallezo.jmafkit.marketcenter.liberator.data
{

  public class CQRecordRequestData : IRequestScheduler_IData
  {
    private readonly long myUniqueId;
    private readonly string myDatasetName;
    private readonly HashSet<string> mySymbols;
    private readonly HashSet<long> myConsumedUniqueIds;

    public CQRecordRequestData(long uniqueId, string datasetName, params string[] symbols)
    {
      myUniqueId = uniqueId;

      myDatasetName = datasetName;
      mySymbols = new HashSet<string>();
      mySymbols.UnionWith(symbols);

      myConsumedUniqueIds = new HashSet<long>();
      myConsumedUniqueIds.Add(myUniqueId);
    }

    public string UniqueId
    {
      get { return Convert.ToString(myUniqueId); }
    }

    public bool CanConsume(IRequestScheduler_IData otherReqData)
    {
      return otherReqData is CQRecordRequestData 
        && myDatasetName.Equals(((CQRecordRequestData) otherReqData).myDatasetName, StringComparison.CurrentCultureIgnoreCase);
    }

    public void Consume(IRequestScheduler_IData otherReqData)
    {
      mySymbols.UnionWith(((CQRecordRequestData)otherReqData).mySymbols);
      myConsumedUniqueIds.Add(((CQRecordRequestData)otherReqData).myUniqueId);
    }

    public virtual string DatasetName { get { return myDatasetName; } }
    public virtual List<string> Symbols { get { return new List<string>(mySymbols); } }
    public virtual IList<long> AllUniqueIds { get { return new List<long>(myConsumedUniqueIds); } }
  }
}
