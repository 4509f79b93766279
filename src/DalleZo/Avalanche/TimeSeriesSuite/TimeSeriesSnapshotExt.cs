/*
 * Wraps one snapshot fetched from a facet, either as a tail of a given count or as a date range,
 * and forwards every read to the current snapshot. ExtendCount and ExtendFrom request a larger
 * replacement and keep it pending; while it downloads, reads still come from the old snapshot, but
 * the status reported is the replacement's. OnStatusChangedEvent swaps the replacement in once it
 * stops downloading and disposes the old one. While a replacement is pending, only it is
 * subscribed to. Only the mode chosen by the constructor can be extended; the other Extend call
 * returns without doing anything.
 */
using System;

namespace DalleZo.Avalanche.TimeSeriesSuite
{
    /// <summary>
    /// Mutable proxy for TimeSeriesSnapshot - maintains underlying snapshot data
    /// and is able to extend it while providing uninterrupted coherent and up-to-date
    /// calculated function status.
    /// Useful for maintaining lookback data for functions requiring them.
    /// </summary>
    public class TimeSeriesSnapshotExt : TimeSeriesSnapshot, IDisposable
    {
        public TimeSeriesSnapshotExt(
            TimeSeriesSnapshotFacet tssFacet, SymbolName symbol, 
            Aggregation aggregation, int count)
        {
            myFacet = tssFacet;
            myIsTail = true;
            myCount = count;

            mySnapshot = myFacet.GetTail(symbol, aggregation, count);
            mySnapshot.StatusChangedEvent += OnStatusChangedEvent;
        }

        public TimeSeriesSnapshotExt(
            TimeSeriesSnapshotFacet tssFacet, SymbolName symbol, 
            Aggregation aggregation, DateTime from, DateTime to)
        {
            myFacet = tssFacet;
            myIsTail = false;
            myFrom = from;
            myTo = to;

            mySnapshot = myFacet.GetRange(symbol, aggregation, from, to);
            mySnapshot.StatusChangedEvent += OnStatusChangedEvent;
        }

        /// <summary>
        /// Releases both the current and the pending snapshot. Nulling the fields makes a second
        /// call do nothing.
        /// </summary>
        public void Dispose()
        {
            if (mySnapshot != null)
            {
                mySnapshot.StatusChangedEvent -= OnStatusChangedEvent;
                mySnapshot.Dispose();
                mySnapshot = null;
            }

            if (myNextSnapshot != null)
            {
                myNextSnapshot.StatusChangedEvent -= OnStatusChangedEvent;
                myNextSnapshot.Dispose();
                myNextSnapshot = null;
            }
        }

        /// <summary>
        /// Tail mode only. The count grows cumulatively, e.g. 100 plus 50 requests a 150-item tail.
        /// A pending replacement is discarded; otherwise the current snapshot is unsubscribed, so
        /// only the newest request drives the promotion.
        /// </summary>
        public void ExtendCount(int addToCount)
        {
            if (!myIsTail) return;

            myCount += addToCount;
            if (myNextSnapshot != null)
            {
                myNextSnapshot.StatusChangedEvent -= OnStatusChangedEvent;
                myNextSnapshot.Dispose();
                myNextSnapshot = null;
            }
            else
            {
                mySnapshot.StatusChangedEvent -= OnStatusChangedEvent;
            }

            // Symbol and aggregation are read from the current snapshot, because the constructor's
            // arguments are not kept.
            myNextSnapshot = myFacet.GetTail(mySnapshot.SymbolName, mySnapshot.Aggregation, myCount);
            myNextSnapshot.StatusChangedEvent += OnStatusChangedEvent;
            // Calling the handler with the replacement notifies listeners; it is promoted only once
            // it is no longer downloading, and the old snapshot is then disposed.
            OnStatusChangedEvent(myNextSnapshot);
        }

        /// <summary>
        /// Range mode only. It moves myFrom dayCount days earlier with myTo unchanged; repeated
        /// calls accumulate. Replacement handling is the same as in ExtendCount.
        /// </summary>
        public void ExtendFrom(int dayCount)
        {
            if (myIsTail) return;

            myFrom = myFrom.AddDays(-dayCount);
            if (myNextSnapshot != null)
            {
                myNextSnapshot.StatusChangedEvent -= OnStatusChangedEvent;
                myNextSnapshot.Dispose();
                myNextSnapshot = null;
            }
            else
            {
                mySnapshot.StatusChangedEvent -= OnStatusChangedEvent;
            }

            myNextSnapshot = myFacet.GetRange(mySnapshot.SymbolName, mySnapshot.Aggregation, myFrom, myTo);
            myNextSnapshot.StatusChangedEvent += OnStatusChangedEvent;
            OnStatusChangedEvent(myNextSnapshot);
        }

        #region TimeSeriesSnapshot

        public SymbolName SymbolName
        {
            get { return mySnapshot.SymbolName; }
        }

        public Aggregation Aggregation
        {
            get { return mySnapshot.Aggregation; }
        }

        public TimeSeriesField[] Fields
        {
            get { return mySnapshot.Fields; }
        }

        public int Count
        {
            get { return mySnapshot.Count; }
        }

        public object ReadField(int index, TimeSeriesField field)
        {
            return mySnapshot.ReadField(index, field);
        }

        #endregion

        #region FormattedTimeSeriesSnapshot

        public FormatDefinition FormatDefinition
        {
            get { return mySnapshot.FormatDefinition; }
        }

        public TimeSpan GetOffsetFromUTC(DateTime t)
        {
            return mySnapshot.GetOffsetFromUTC(t);
        }

        #endregion

        #region StatusSource

        public event StatusChanged StatusChangedEvent;

        /// <summary>
        /// Reports the replacement's status while it is still downloading, so listeners see that
        /// more data is on the way; otherwise it reports the current snapshot's status.
        /// </summary>
        public StatusCode StatusCode
        {
            get
            {
                StatusSource source = myNextSnapshot != null && myNextSnapshot.StatusCode == StatusCode.Downloading ?
                    myNextSnapshot : mySnapshot;
                return source.StatusCode;
            }
        }

        public StatusDescription StatusDescription
        {
            get 
            {
                StatusSource source = myNextSnapshot != null && myNextSnapshot.StatusCode == StatusCode.Downloading ?
                    myNextSnapshot : mySnapshot;
                return source.StatusDescription;
            }
        }

        #endregion

        #region Private members

        /// <summary>
        /// The promotion check runs before the listeners, and it ignores events from any source
        /// other than the pending replacement.
        /// </summary>
        private void OnStatusChangedEvent(StatusSource source)
        {
            // An event from a replacement that is no longer downloading promotes it before listeners
            // are notified, so handlers already read the new data.
            if (myNextSnapshot != null && source == myNextSnapshot &&
                myNextSnapshot.StatusCode != StatusCode.Downloading)
            {
                mySnapshot.Dispose();
                mySnapshot = myNextSnapshot;
                myNextSnapshot = null;
            }

            if (StatusChangedEvent != null)
            {
                StatusChangedEvent(this);
            }
        }

        private TimeSeriesSnapshotFacet myFacet;

        private TimeSeriesSnapshot mySnapshot;
        private TimeSeriesSnapshot myNextSnapshot;

        private bool myIsTail;
        private int myCount;

        private DateTime myFrom = DateTime.MinValue;
        private DateTime myTo = DateTime.MinValue;

        #endregion
    }
}
