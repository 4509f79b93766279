/*
 * Loader event of type rawRecordData that carries one record's values keyed by ActiveField,
 * together with the client data ID of the request that produced them.
 */
using System.Collections.Generic;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmafkit.marketcenter.liberator.data;

namespace com.dallezo.jmafkit.marketcenter.liberator.data.@event
{
    using ICQRecordDataLoader_IEvent = com.dallezo.jmafkit.marketcenter.liberator.data.ICQRecordDataLoader_IEvent;
    using ICQRecordDataLoader_EventType = com.dallezo.jmafkit.marketcenter.liberator.data.ICQRecordDataLoader_EventType;

    public class RawRecordDataEvent : ICQRecordDataLoader_IEvent
    {
        private readonly string clientDataId;
        private readonly Dictionary<ActiveField, object> rawData;

        public RawRecordDataEvent(string clientDataId, Dictionary<ActiveField, object> rawData)
        {
            this.clientDataId = clientDataId;
            this.rawData = rawData;
        }

        public ICQRecordDataLoader_EventType EventType
        {
            get { return ICQRecordDataLoader_EventType.rawRecordData; }
        }

        public string ClientDataId
        {
            get { return clientDataId; }
        }

        /// <summary>
        /// Unlike the tick-field sets of the other loader events, this dictionary is returned as
        /// stored rather than copied, so a caller's edits reach every other holder.
        /// </summary>
        public virtual Dictionary<ActiveField, object> RawData
        {
            get { return rawData; }
        }
    }
}
