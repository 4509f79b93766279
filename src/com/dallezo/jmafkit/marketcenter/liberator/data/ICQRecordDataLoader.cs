/*
 * Abstract base for record data loaders that leaves every loader and listener operation to
 * subclasses. It supplies only a static generator of client data ids, which callers pass to the
 * Request methods. The counter lives in a separate class, so all loaders in the process draw from
 * one sequence.
 */
using System;
using System.Collections.Generic;
using com.dallezo.jmaf.charts;

namespace com.dallezo.jmafkit.marketcenter.liberator.data
{
  public abstract class AICQRecordDataLoader : ICQRecordDataLoader, ICQCommunicationEventSource
  {
    /// <summary>
    /// Pre-increment, so the first id is 1 and 0 is never issued; the increment is atomic, so
    /// concurrent calls get distinct ids.
    /// </summary>
    public static long GenerateClientDataId()
    {
      return System.Threading.Interlocked.Increment(ref ICQRecordDataLoader_ClientDataId.sClientDataId);
    }

    public abstract void AddCommunicationEventListener(ICQCommunicationEventSource_ICommunicationEventListener listener);
    public abstract void Dispose();
    public abstract void RemoveCommunicationEventListener(ICQCommunicationEventSource_ICommunicationEventListener listener);
    public abstract ICQRecordDataLoader_RecordDataLoaderContext RequestRecordData(long clientDataId, string symbol, string dataSetName);
    public abstract ICQRecordDataLoader_RecordDataLoaderContext RequestRecordDatasets(long clientDataId, string symbol);
    public abstract ICQRecordDataLoader_RecordDataLoaderContext RequestSeriesData(long clientDataId, string symbol, string datasetName,
                                                                                  Aggregation aggregation, int interval, DateTime fromDate, int numBars, HashSet<TimeSeriesField> tickFields);
  }

  public class ICQRecordDataLoader_ClientDataId
  {
    /// <summary>
    /// Internal, so code anywhere in this assembly can reach it; writes made other than through
    /// GenerateClientDataId skip the atomic increment.
    /// </summary>
    internal static long sClientDataId = 0;
  }
}
