/*
 * Loader event of type recordDatasets that pairs a client data ID with a set of CloudQuantDataSet
 * objects.
 */
using System.Collections.Generic;
using com.dallezo.jmafkit.marketcenter.liberator.data;

namespace com.dallezo.jmafkit.marketcenter.liberator.data.@event
{
    using ICQRecordDataLoader_IEvent = com.dallezo.jmafkit.marketcenter.liberator.data.ICQRecordDataLoader_IEvent;
    using ICQRecordDataLoader_EventType = com.dallezo.jmafkit.marketcenter.liberator.data.ICQRecordDataLoader_EventType;
    using CloudQuantDataSet = com.dallezo.jmafkit.marketcenter.liberator.objects.CloudQuantDataSet;

    public class RecordDatasetsEvent : ICQRecordDataLoader_IEvent
    {
        private readonly string myClientDataId;
        private readonly HashSet<CloudQuantDataSet> myDatasets;

        public RecordDatasetsEvent(string clientDataId, HashSet<CloudQuantDataSet> datasets)
        {
            myClientDataId = clientDataId;
            myDatasets = datasets;
        }

        public ICQRecordDataLoader_EventType EventType
        {
            get { return ICQRecordDataLoader_EventType.recordDatasets; }
        }

        public string ClientDataId
        {
            get { return myClientDataId; }
        }

        /// <summary>
        /// Returns a fresh set on each read, so adding or removing entries in the result leaves the
        /// event unchanged, though the dataset objects themselves are shared. A null set from the
        /// constructor makes this getter throw ArgumentNullException.
        /// </summary>
        public virtual HashSet<CloudQuantDataSet> Datasets
        {
            get { return new HashSet<CloudQuantDataSet>(myDatasets); }
        }
    }
}
