/*
 * Loader event of type noDataResponse that names the tick fields for which a client data request
 * returned nothing, tagged with that request's client data ID.
 */
using System.Collections.Generic;
using com.dallezo.jmaf.charts;
using com.dallezo.jmafkit.marketcenter.liberator.data;

namespace com.dallezo.jmafkit.marketcenter.liberator.data.@event
{
    using ICQRecordDataLoader_IEvent = com.dallezo.jmafkit.marketcenter.liberator.data.ICQRecordDataLoader_IEvent;
    using ICQRecordDataLoader_EventType = com.dallezo.jmafkit.marketcenter.liberator.data.ICQRecordDataLoader_EventType;

    public class NoDataResponseEvent : ICQRecordDataLoader_IEvent
    {
        private readonly string myClientDataId;
        private readonly HashSet<TimeSeriesField> myTickFields;

        public NoDataResponseEvent(string clientDataId, HashSet<TimeSeriesField> tickFields)
        {
            myClientDataId = clientDataId;
            myTickFields = tickFields;
        }

        public ICQRecordDataLoader_EventType EventType
        {
            get { return ICQRecordDataLoader_EventType.noDataResponse; }
        }

        public string ClientDataId
        {
            get { return myClientDataId; }
        }

        /// <summary>
        /// Each read builds a new set, so callers can change the result freely. A null set passed
        /// to the constructor makes this getter throw ArgumentNullException.
        /// </summary>
        public virtual HashSet<TimeSeriesField> TickFields
        {
            get { return new HashSet<TimeSeriesField>(myTickFields); }
        }
    }
}
