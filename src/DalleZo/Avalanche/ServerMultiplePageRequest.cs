/*
 * Fetches bars for one symbol and aggregation over a time window from a server facet. The
 * resulting series is registered with the shared buffer manager under each time slot in that
 * window. RequestData opens the series and hooks its events, and the status handler then copies
 * the series into the buffer and marks the request ready. Terminate releases the series and, for
 * live requests, invalidates the buffered slots, while a shared lock keeps registration and
 * release from overlapping.
 */
using System;
using System.Linq;
using DalleZo.Avalanche;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.Utility;
using CommonUtility;
using DalleZo.Utility;
using CommonUtility.Logger;
using StatusDescription = DalleZo.Avalanche.StatusDescription;

namespace DalleZo.Avalanche
{
    public class ServerMultiplePageRequest : CommonUtility.IdentifiedObject, ServerDataRequest
    {
        #region IdentifiedObject members

        public int ID { get; private set; }

        #endregion

        #region ServerDataRequest members
        [LoggableState]
        public bool IsLive { get; private set; }

        [LoggableState]
        public bool IsReady { get; private set; }

        [LoggableState]
        public bool IsError { get; private set; }

        [LoggableInvariant]
        public SymbolName SymbolName { get; private set; }

        [LoggableInvariant]
        public Aggregation Aggregation { get; private set; }

        //first time in request's time range
        [LoggableInvariant]
        public DateTime FirstTime { get; private set; }

        [LoggableInvariant]
        public DateTime LastTime { get; private set; }

        #endregion

        private TimeSeries timeSeries;
        private object timeSeriesLock = new object();
        private AggregationTraits traits;
        /// <summary>
        /// Source of both live and history series; RequestData picks which one by IsLive.
        /// </summary>
        public TimeSeriesFacet serverFacet;

        public ServerMultiplePageRequest(SymbolName symbolName, Aggregation agg, DateTime earliestTime,
                                         DateTime latestTime, TimeSeriesFacet serverFacet)
        {
            SymbolName = symbolName;
            Aggregation = agg;
            traits = AggregationTraitsUtils.CreateTraits(Aggregation);
            // The stored window is the traits' lower bound of the earliest time and upper bound of
            // the latest time, and every later step uses these rather than the raw arguments.
            FirstTime = traits.LowerBound(earliestTime);
            LastTime = traits.UpperBound(latestTime);
            this.serverFacet = serverFacet;
            // Live is decided once, by testing the current UTC time against FirstTime and the
            // upper bound of LastTime. A window that does not contain now is fetched as history
            // and released as soon as it is read.
            IsLive = Is.Between(DateTime.UtcNow, FirstTime, traits.UpperBound(LastTime));
            IsReady = false;
            IsError = false;
            ID = IdentifiedObjectHelpers<ServerMultiplePageRequest>.GetNextID();
            Log.Info(this, "Created");
        }
        

        #region ServerDataRequest Members

        public void RequestData()
        {
            SimpleTimeSeriesProperties properties = new SimpleTimeSeriesProperties(Aggregation);
            if (IsLive)
            {
                timeSeries = serverFacet.GetTimeSeriesFor(SymbolName, properties);
            }    
            else
            {
                timeSeries = serverFacet.GetHistoryTimeSeriesFor(SymbolName, properties, FirstTime, LastTime, 0);
            }
            timeSeries.BarsInRangeChanged += timeSeries_BarsInRangeChanged;
            timeSeries.StatusChangedEvent += timeSeries_StatusChangedEvent;
            // A series already past Downloading may not report that transition again, so the
            // handler is posted for it directly; otherwise the subscribed event drives it.
            if (timeSeries.StatusCode != StatusCode.Downloading)
            {
                MessageQueuePoster.Post(new StatusChanged(timeSeries_StatusChangedEvent), timeSeries);
            }
        }

        public void Terminate()
        {
            // Releasing first sets the series to null under the lock, so a late status change can
            // no longer re-add buffer slots after they are invalidated.
            releaseTimeSeries();
            releaseBuffer();
        }

        #endregion

        void timeSeries_StatusChangedEvent(StatusSource source)
        {
            // The request acts only once the series has settled in Ok or Error.
            if (source.StatusCode == StatusCode.Downloading)
                return;
            IsError = source.StatusCode == StatusCode.Error;
            Log.Info(this, "Status changed to {0}", source.StatusCode);
            TimeSeries timeSeries = source as TimeSeries;
            TimeSeriesDataInfo info = timeSeries.GetDataInfo();
            // If the series still has earlier data and its first bar starts after FirstTime in a
            // different bar, the handler calls requestMoreBars and returns. IsReady then stays
            // false and the series stays subscribed for a later status change.
            if (!info.IsExhausted && info.FirstBarTime > FirstTime)
            {
                if (!Aggregation.IsInsideBar(info.FirstBarTime, FirstTime))
                {
                    requestMoreBars(timeSeries);
                    return;
                }
            }
            // An errored series is not copied into the buffer, but the request still becomes
            // ready, with IsError telling the two outcomes apart. A history series is released
            // right away, while a live series keeps its subscription until Terminate.
            if (!IsError) readTimeSeries();
            if (!IsLive) releaseTimeSeries();
            IsReady = true;
        }

        private void requestMoreBars(TimeSeries timeSeries)
        {
            // Starts at the bar at or before the series' first time, steps backward until the
            // iterator's time reads DateTime.MinValue or Decrement fails, then steps once more.
            TimeSeriesIterator iterator = timeSeries.GetSmallerOrEqualIterator(timeSeries.FirstTime);
            //0) Position the iterator on the first bar of requested the time range where bar is < asked aggregation, otherwise position it on invalid
            for (; iterator.Time != DateTime.MinValue; )
            {
                if (!iterator.Decrement())
                    break;    //invalidate the iterator
            }
            iterator.Decrement(); //position on last bar
        }

        void readTimeSeries()
        {
            // Shares timeSeriesLock with releaseTimeSeries, so the series cannot be released
            // partway through registration. A null series means it was already released, and then
            // nothing is added.
            lock (timeSeriesLock)
            {
                if (timeSeries != null)
                {
                    // The same series object is registered under every time slot of the window,
                    // keyed by the decoded symbol name.
                    foreach (var time in traits.GetTimesBetween(FirstTime, LastTime))
                    {
                        BufferManager.Instance.Add(SymbolName.Decoded, Aggregation, time, timeSeries);
                    }
                }
            }
        }

        void releaseTimeSeries()
        {
            lock (timeSeriesLock)
            {
                // The null check turns repeat calls into no-ops, so both the status handler and
                // Terminate can call this.
                if (timeSeries != null)
                {
                    timeSeries.BarsInRangeChanged -= timeSeries_BarsInRangeChanged;
                    timeSeries.StatusChangedEvent -= timeSeries_StatusChangedEvent;
                    timeSeries.DecrementRefCount();
                    timeSeries = null;
                }
            }
        }

        void releaseBuffer()
        {
            // Only live requests invalidate their slots; entries added for a history request
            // remain in the buffer manager.
            if (IsLive)
            {
                foreach (var time in traits.GetTimesBetween(FirstTime, LastTime))
                {
                    BufferManager.Instance.Invalidate(SymbolName.Decoded, Aggregation, time);
                }
            }
        }

        void timeSeries_BarsInRangeChanged(TimeSeries source, DateTime from, DateTime to, TimeSeriesField changedField)
        {
            //B) Live timeseries
            var status = source.StatusCode;
            if (status == StatusCode.Downloading)
                return;
        }

    }
}
