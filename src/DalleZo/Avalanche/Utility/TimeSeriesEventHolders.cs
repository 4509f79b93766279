/*
 * Shares one subscription to a TimeSeries' five events among many ITimeSeriesEventHandler objects.
 * TimeSeriesEventHolders maps each series to a single holder and hands that holder out again on
 * repeat requests, bumping its reference count. The holder forwards every event to each registered
 * handler. RemoveHandler drops a handler and decrements the count. dispose unsubscribes from the
 * series and removes the holder from the map, so the next GetHolderFor creates a fresh holder.
 */
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalleZo.Avalanche.Utility
{
    internal class TimeSeriesEventHolders
    {
        private Dictionary<TimeSeries, TimeSeriesEventHolder> myHolders = new Dictionary<TimeSeries, TimeSeriesEventHolder>();

        private static TimeSeriesEventHolders ourInstance;
        /// <summary>
        /// Created lazily on first access.
        /// </summary>
        public static TimeSeriesEventHolders Instance
        {
            get
            {
                if (ourInstance == null)
                {
                    ourInstance = new TimeSeriesEventHolders();
                }
                return ourInstance;
            }
        }

        public TimeSeriesEventHolder GetHolderFor(TimeSeries ts)
        {
            if (myHolders.ContainsKey(ts))
            {
                // Each repeat request increments the existing holder's count; RemoveHandler
                // performs the matching decrement.
                myHolders[ts].IncrementRefCount();
                return myHolders[ts];
            }

            var newHolder = new TimeSeriesEventHolder(this, ts);
            myHolders[ts] = newHolder;
            return newHolder;
        }

        internal void ReleaseHolder(TimeSeries ts)
        {
            if (myHolders.ContainsKey(ts))
            {
                myHolders.Remove(ts);
            }
        }
    }

    internal class TimeSeriesEventHolder : RefCountedImpl
    {
        private TimeSeriesEventHolders myParent;
        private TimeSeries myTimeSeries;
        private HashSet<ITimeSeriesEventHandler> myHandlers = new HashSet<ITimeSeriesEventHandler>();

        public TimeSeriesEventHolder(TimeSeriesEventHolders parent, TimeSeries ts)
        {
            myParent = parent;
            myTimeSeries = ts;

            myTimeSeries.StatusChangedEvent += MyTimeSeries_StatusChangedEvent;
            myTimeSeries.BarsInRangeChanged += MyTimeSeries_BarsInRangeChanged;
            myTimeSeries.LastTimeChanged += MyTimeSeries_LastTimeChanged;
            myTimeSeries.TimelineChanged += MyTimeSeries_TimelineChanged;
            myTimeSeries.TimelineIdentityChanged += MyTimeSeries_TimelineIdentityChanged;
        }

        private void MyTimeSeries_TimelineIdentityChanged(Avalanche.TimeSeriesSuite.Timeline source)
        {
            // The handlers are copied to a list first, so a callback that adds or removes handlers
            // does not modify the set being enumerated, which would throw.
            foreach (var handler in new List<ITimeSeriesEventHandler>(myHandlers))
            {
                handler.HandleTSTimelineIdentityChanged(source);
            }
        }

        private void MyTimeSeries_TimelineChanged(Avalanche.TimeSeriesSuite.Timeline source, DateTime from, DateTime to)
        {
            foreach (var handler in new List<ITimeSeriesEventHandler>(myHandlers))
            {
                handler.HandleTSTimelineChanged(source, from, to);
            }
        }

        private void MyTimeSeries_LastTimeChanged(Avalanche.TimeSeriesSuite.Timeline source)
        {
            foreach (var handler in new List<ITimeSeriesEventHandler>(myHandlers))
            {
                handler.HandleTSLastTimeChanged(source);
            }
        }

        private void MyTimeSeries_BarsInRangeChanged(TimeSeries source, DateTime from, DateTime to, TimeSeriesField changedField)
        {
            foreach (var handler in new List<ITimeSeriesEventHandler>(myHandlers))
            {
                handler.HandleTSBarsInRangeChanged(source, from, to, changedField);
            }
        }

        private void MyTimeSeries_StatusChangedEvent(StatusSource source)
        {
            foreach (var handler in new List<ITimeSeriesEventHandler>(myHandlers))
            {
                handler.HandleTSStatusChanged(source);
            }
        }

        public void AddHandler(ITimeSeriesEventHandler tseh)
        {
            // Adding the same handler twice has no effect and leaves the reference count
            // unchanged.
            if (!myHandlers.Contains(tseh))
            {
                myHandlers.Add(tseh);
            }
        }
        public void RemoveHandler(ITimeSeriesEventHandler tseh)
        {
            myHandlers.Remove(tseh);
            // The count is decremented even when the handler was not registered.
            DecrementRefCount();
        }

        protected override void dispose()
        {
            myTimeSeries.StatusChangedEvent -= MyTimeSeries_StatusChangedEvent;
            myTimeSeries.BarsInRangeChanged -= MyTimeSeries_BarsInRangeChanged;
            myTimeSeries.LastTimeChanged -= MyTimeSeries_LastTimeChanged;
            myTimeSeries.TimelineChanged -= MyTimeSeries_TimelineChanged;
            myTimeSeries.TimelineIdentityChanged -= MyTimeSeries_TimelineIdentityChanged;

            // Removing this holder from the parent map lets a later GetHolderFor for the same
            // series build a new holder with fresh subscriptions.
            myParent.ReleaseHolder(myTimeSeries);
            myTimeSeries = null;
        }
    }
}
