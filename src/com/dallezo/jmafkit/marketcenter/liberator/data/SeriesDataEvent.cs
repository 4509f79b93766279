/*
 * Loader event of type seriesData that delivers a request's bars, the tick fields they cover, and
 * a flag passed in as isComplete.
 */
using System.Collections.Generic;
using com.dallezo.jmaf.charts;
using com.dallezo.jmafkit.marketcenter.liberator.data;

namespace com.dallezo.jmafkit.marketcenter.liberator.data.@event
{
    using ICQRecordDataLoader_IEvent = com.dallezo.jmafkit.marketcenter.liberator.data.ICQRecordDataLoader_IEvent;
    using ICQRecordDataLoader_EventType = com.dallezo.jmafkit.marketcenter.liberator.data.ICQRecordDataLoader_EventType;

    public class SeriesDataEvent : ICQRecordDataLoader_IEvent
    {
        private readonly string myClientDataId;
        private readonly HashSet<TimeSeriesField> myTickFields;
        private readonly List<GenericBarData> myBars;
        private readonly bool myIsComplete;

        public SeriesDataEvent(string clientDataId, HashSet<TimeSeriesField> tickFields, List<GenericBarData> bars,
            bool isComplete)
        {
            myClientDataId = clientDataId;
            myTickFields = tickFields;
            myBars = bars;
            myIsComplete = isComplete;
        }

        public ICQRecordDataLoader_EventType EventType => ICQRecordDataLoader_EventType.seriesData;

        public string ClientDataId => myClientDataId;

        /// <summary>
        /// Copied on every read, so callers may modify the returned set without changing the event.
        /// </summary>
        public virtual HashSet<TimeSeriesField> TickFields
        {
            get { return new HashSet<TimeSeriesField>(myTickFields); }
        }

        /// <summary>
        /// Unlike TickFields, the bar list is returned as stored, so a change to it is seen by
        /// every holder of the event.
        /// </summary>
        public virtual List<GenericBarData> Bars
        {
            get { return myBars; }
        }

        /// <summary>
        /// Returns the isComplete value given at construction, unchanged.
        /// </summary>
        public virtual bool Complete
        {
            get { return myIsComplete; }
        }
    }
}
