/*
 * Loader event of type datasets that carries a client data ID and a string-keyed dictionary of
 * datasets. LiberatorDatasetPushNotifier casts a successful load result to this type and wraps the
 * dictionary in a NewDatasetsReceivedEvent for its handlers.
 */
using System.Collections.Generic;
using com.dallezo.jmafkit.marketcenter.liberator.data;

namespace com.dallezo.jmafkit.marketcenter.liberator.data.@event
{
    using ICQRecordDataLoader_IEvent = com.dallezo.jmafkit.marketcenter.liberator.data.ICQRecordDataLoader_IEvent;
    using ICQRecordDataLoader_EventType = com.dallezo.jmafkit.marketcenter.liberator.data.ICQRecordDataLoader_EventType;
    using CloudQuantDataSet = com.dallezo.jmafkit.marketcenter.liberator.objects.CloudQuantDataSet;

    public class CQDatasetsEvent : ICQRecordDataLoader_IEvent
    {
        private readonly string myClientId;
        private readonly Dictionary<string, object> myDatasets;

        public CQDatasetsEvent(string clientId, Dictionary<string, object> datasets)
        {
            myDatasets = datasets;
            myClientId = clientId;
        }

        public ICQRecordDataLoader_EventType EventType => ICQRecordDataLoader_EventType.datasets;

        public string ClientDataId => myClientId;

        /// <summary>
        /// Returns the dictionary given to the constructor, not a copy, so a change made through it
        /// is seen by every holder.
        /// </summary>
        public virtual Dictionary<string, object> Datasets()
        {
            return myDatasets;
        }
    }
} 
