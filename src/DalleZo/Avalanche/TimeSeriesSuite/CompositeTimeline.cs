/*
 * Merges several Timeline providers into one Timeline, and merges their time iterators into one
 * iterator. Add, Remove and deserialization each subscribe to a provider's four events and take a
 * ref count on it. Remove and dispose unsubscribe and release it. Two lazy caches sit over the raw
 * provider list: the providers deduplicated by GetIdentity, and the merged intraday sessions.
 * Membership or identity changes clear both caches; plain data changes clear only the sessions.
 * Queries go through the deduplicated list, so providers sharing an identity count once.
 * CompositeTimeIterator steps through the union of its inner iterators' times.
 */
using System;
using System.Collections;
using DalleZo.Avalanche.Utility;
using CommonUtility;
using System.Runtime.Serialization;

namespace DalleZo.Avalanche.TimeSeriesSuite
{
    /// <summary>
    /// Composite of several timelines
    /// </summary>
    [Serializable()]
    public sealed class CompositeTimeline : RefCountedStatusSource, Timeline, IDeserializationCallback
    {
        #region Implementation of Timeline interface

        /// <summary>
        /// There is no duplicate check, so adding the same provider twice subscribes it twice and
        /// takes two ref counts; each Remove call undoes one of them. Both caches are cleared
        /// before the list changes, so the next query rebuilds them from the new set.
        /// </summary>
        public void Add(Timeline p)
        {
            Param.check(p != null);

            InvalidateTimelinesCache();
            // Clear any time series
            myCachedSessions = null;

            // This ref count is held until Remove or dispose releases it.
            p.IncrementRefCount();
            myProviders.Add(p);
            p.TimelineChanged += OnTimelineChanged;
            p.TimelineIdentityChanged += OnTimelineIdentityChanged;
            p.LastTimeChanged += OnLastTimeChanged;
            p.FirstTimeChanged += OnFirstTimeChanged;

            // Notify the world of the change
            if (TimelineIdentityChanged != null)
            {
                TimelineIdentityChanged(this);
            }
        }

        /// <summary>
        /// Returns the latest LastTime among the relevant timelines, e.g. 10:00 and 10:30 give
        /// 10:30; with no providers the DateTime.MinValue seed is returned.
        /// </summary>
        public DateTime LastTime
        {
            get
            {
                DateTime lastTime = DateTime.MinValue;
                foreach (Timeline provider in GetRelevantTimelines())
                {
                    DateTime time = provider.LastTime;
                    if (time > lastTime)
                    {
                        lastTime = time;
                    }
                }
                return lastTime;
            }
        }

        /// <summary>
        /// Returns the earliest FirstTime among the relevant timelines; with no providers the
        /// DateTime.MaxValue seed is returned.
        /// </summary>
        public DateTime FirstTime
        {
            get
            {
                DateTime firstTime = DateTime.MaxValue;
                foreach (Timeline provider in GetRelevantTimelines())
                {
                    DateTime time = provider.FirstTime;
                    if (time < firstTime)
                    {
                        firstTime = time;
                    }
                }
                return firstTime;
            }
        }

        /// <summary>
        /// True only if every relevant timeline has a first time; an empty composite yields true
        /// because the loop never runs.
        /// </summary>
        public bool HasFirstTime
        {
            get
            {
                foreach (Timeline provider in GetRelevantTimelines())
                {
                    if (! provider.HasFirstTime)
                    {
                        return false;
                    }
                }
                return true;
            }
        }


        /// <summary>
        /// Raises TimelineIdentityChanged, not TimelineChanged, and leaves both caches untouched.
        /// </summary>
        public void FireTimelineChanged()
        {
            if (TimelineIdentityChanged != null)
            {
                TimelineIdentityChanged(this);
            }
        }

        /// <summary>
        /// Repeats what Add does for each deserialized provider, so that Remove and dispose later
        /// have a subscription and ref count to release. Both caches are cleared so they are
        /// rebuilt from the deserialized list; no event is raised.
        /// </summary>
        void IDeserializationCallback.OnDeserialization(object sender)
        {
            InvalidateTimelinesCache();
            myCachedSessions = null;

            foreach (Timeline p in myProviders)
            {
                p.IncrementRefCount();
                p.TimelineChanged += OnTimelineChanged;
                p.TimelineIdentityChanged += OnTimelineIdentityChanged;
                p.LastTimeChanged += OnLastTimeChanged;
                p.FirstTimeChanged += OnFirstTimeChanged;
            }
        }
        #endregion
        #region RefCounted and StatusSource implementation

        /// <summary>
        /// Releases each provider in the reverse of Add: it unsubscribes first, then decrements the
        /// ref count. Clearing the list leaves nothing for a later Remove or query to find.
        /// </summary>
        protected override void dispose()
        {
            foreach (Timeline p in myProviders)
            {
                p.TimelineChanged -= OnTimelineChanged;
                p.TimelineIdentityChanged -= OnTimelineIdentityChanged;
                p.LastTimeChanged -= OnLastTimeChanged;
                p.FirstTimeChanged -= OnFirstTimeChanged;
                p.DecrementRefCount();
            }
            myProviders.Clear();
        }

        #endregion

        #region events

        public event TimelineIdentityChanged TimelineIdentityChanged;
        public event TimelineChanged TimelineChanged;
        public event LastTimeChanged LastTimeChanged;
        public event FirstTimeChanged FirstTimeChanged;

        #endregion


        #region IScheduleInput Members

        /// <summary>
        /// Tests the raw provider list, so a provider whose identity duplicates another still
        /// counts as contained.
        /// </summary>
        public bool Contains(Timeline p)
        {
            return myProviders.Contains(p);
        }

        /// <summary>
        /// The caller must pass a current member. ArrayList.Remove drops only the first occurrence,
        /// matching the single subscription and ref count released above it.
        /// </summary>
        public void Remove(Timeline p)
        {
            Param.check(p != null);
            Param.check(myProviders.Contains(p));

            InvalidateTimelinesCache();

            // Clear any time series
            myCachedSessions = null;

            p.TimelineChanged -= OnTimelineChanged;
            p.TimelineIdentityChanged -= OnTimelineIdentityChanged;
            p.LastTimeChanged -= OnLastTimeChanged;
            p.FirstTimeChanged -= OnFirstTimeChanged;
            p.DecrementRefCount();
            myProviders.Remove(p);

            // Notify the world of the change
            if (TimelineIdentityChanged != null)
            {
                TimelineIdentityChanged(this);
            }
        }

        /// <summary>
        /// Counts raw providers, including ones that share an identity, so it can exceed the number
        /// of relevant timelines.
        /// </summary>
        public int Count
        {
            get
            {
                return myProviders.Count;
            }
        }

        #endregion

        private bool ContainsSingleInputSchedule
        {
            get
            {
                return myProviders.Count == 1;
            }
        }


        private Timeline GetSingleInputSchedule()
        {
            return (Timeline)myProviders[0];
        }

        #region ScheduleProvider implementation
        /// <summary>
        /// A single relevant timeline hands back its own iterator. Otherwise one iterator per
        /// timeline is wrapped; with no providers the empty array fails CompositeTimeIterator's
        /// non-empty check.
        /// </summary>
        public TimeIterator GetSmallerOrEqualTimeIterator(DateTime d)
        {
            Timeline[] realTimelines = GetRelevantTimelines();
            if (realTimelines.Length == 1)
            {
                return realTimelines[0].GetSmallerOrEqualTimeIterator(d);
            }
            TimeIterator[] iterators = new TimeIterator[realTimelines.Length];
            for (int i = 0; i < iterators.Length; ++i)
            {
                iterators[i] = realTimelines[i].GetSmallerOrEqualTimeIterator(d);
            }
            return new CompositeTimeIterator(iterators);
        }


        /// <summary>
        /// Only the first provider is consulted; the others are assumed to share its aggregation,
        /// and an empty list throws from the ArrayList indexer.
        /// </summary>
        public Aggregation GetAggregation()
        {
            return ((Timeline)myProviders[0]).GetAggregation();
        }

        /// <summary>
        /// The cache is cleared by Add, Remove, deserialization and both change handlers.
        /// </summary>
        public CanonicalSession[] GetSessions()
        {
            if (myCachedSessions == null)
            {
                myCachedSessions = GetSessionsInternal();
            }
            return myCachedSessions;
        }

        /// <summary>
        /// Non-intraday aggregations return null. One provider, or one relevant timeline, returns
        /// that timeline's sessions unchanged. Otherwise the sessions are merged, overlaps are
        /// clipped, and zero-length results are dropped.
        /// </summary>
        private CanonicalSession[] GetSessionsInternal()
        {
            Aggregation ag = GetAggregation();
            if (ag.AggregationType != AggregationType.Intraday)
            {
                return null;
            }
            // The raw single-provider case is checked before building the relevant-timelines
            // cache.
            if (myProviders.Count == 1)
            {
                return ((Timeline)myProviders[0]).GetSessions();
            }

            Timeline[] realTimelines = GetRelevantTimelines();
            if (realTimelines.Length == 1)
            {
                return realTimelines[0].GetSessions();
            }

            // Only non-null arrays are summed, so allCandles equals the concatenated length once
            // the null entries are trimmed out.
            int allCandles = 0;
            CanonicalSession[][] sessions = new CanonicalSession[realTimelines.Length][];
            for (int i = 0; i < sessions.Length; ++i)
            {
                sessions[i] = realTimelines[i].GetSessions();
                if (sessions[i] != null)
                    allCandles += sessions[i].Length;
            }

            // Check if we have a session from only one timeline:
            int realTimelinesWithSessions = 0;
            foreach (CanonicalSession[] timelineSessions in sessions)
            {
                if (timelineSessions != null)
                    realTimelinesWithSessions++;
            }
            // Null means no timeline reported sessions.
            if (realTimelinesWithSessions == 0)
                return null;

            //Check if only some of the timelines have sessions:
            //(e.g.: one timeline does not have daily candles)
            if (realTimelinesWithSessions != sessions.Length)
            {
                CanonicalSession[][] trimmedSessions = new CanonicalSession[realTimelinesWithSessions][];
                int s = 0;
                for (int i = 0; i < sessions.Length; ++i)
                {
                    if (sessions[i] != null)
                        trimmedSessions[s++] = sessions[i];
                }
                sessions = trimmedSessions;
            }

            // Sessions are concatenated in provider order, then sorted by starting minute. The
            // overlap pass compares only neighbours in this order.
            CanonicalSession[] result = new CanonicalSession[allCandles];
            int destIndex = 0;
            for (int i = 0; i < sessions.Length; ++i)
            {
                int len = sessions[i].Length;
                Array.Copy(sessions[i], 0, result, destIndex, len);
                destIndex += len;
            }
            Array.Sort(result, delegate(CanonicalSession a, CanonicalSession b)
            {
                return a.StartingMinuteOfWeek.CompareTo(b.StartingMinuteOfWeek);
            });

            // Resolve overlaps
            for (int i = 0; i < result.Length - 1; ++i)
            {
                // A session that reaches or passes the next start is clipped to end there. For
                // example, sessions (start 60, length 120) and (start 120, length 60) become (60,
                // 60) and (120, 60). Two sessions with the same start leave the first with length
                // 0, and it is removed below.
                if (result[i].StartingMinuteOfWeek + result[i].Length >= result[i + 1].StartingMinuteOfWeek)
                {
                    result[i] = new CanonicalSession(result[i].StartingMinuteOfWeek,
                                    result[i + 1].StartingMinuteOfWeek - result[i].StartingMinuteOfWeek,
                                    result[i].SessionNumber);
                }
            }
            // Last one
            if (result.Length >= 2 &&
                result[result.Length - 1].StartingMinuteOfWeek + result[result.Length - 1].Length >= FuturesConstants.SERIES_MINUTES_PER_WEEK + result[0].StartingMinuteOfWeek)
            {
                // The week wraps around: if the last session runs past SERIES_MINUTES_PER_WEEK
                // plus the first session's start, it is clipped to end at that point. The first
                // session's start is never changed by clipping.
                result[result.Length - 1] = new CanonicalSession(result[result.Length - 1].StartingMinuteOfWeek,
                                result[0].StartingMinuteOfWeek - result[result.Length - 1].StartingMinuteOfWeek + FuturesConstants.SERIES_MINUTES_PER_WEEK,
                                result[result.Length - 1].SessionNumber);
            }

            // Remove empty sessions
            int emptySessionsCount = 0;
            // Counts zero-length sessions left by clipping so that the result array can be rebuilt
            // without them.
            for (int i = 0; i < result.Length; ++i)
            {
                if (result[i].Length == 0)
                {
                    emptySessionsCount++;
                }
            }
            if (emptySessionsCount != 0)
            {
                CanonicalSession[] newResult = new CanonicalSession[result.Length - emptySessionsCount];

                int newIndex = 0;
                for (int i = 0; i < result.Length; ++i)
                {
                    if (result[i].Length != 0)
                    {
                        newResult[newIndex++] = result[i];
                    }
                }
                result = newResult;
            }
            return result;
        }
        #endregion

        #region Identity implementation
        /// <summary>
        /// With exactly one relevant timeline the composite takes on that timeline's identity;
        /// otherwise the composite object itself is the identity.
        /// </summary>
        public object GetIdentity()
        {
            Timeline[] relevantTimelines = GetRelevantTimelines();
            if (relevantTimelines.Length == 1)
            {
                Timeline timeline = relevantTimelines[0];
                return timeline.GetIdentity();
            }
            return this;
        }
        #endregion

        #region Event handling
        /// <summary>
        /// Only the session cache is cleared, since identities, and so the relevant timelines, are
        /// unchanged. The range is forwarded with this composite as the source.
        /// </summary>
        public void OnTimelineChanged(Timeline source, DateTime from, DateTime to)
        {
            // Clear any time series
            myCachedSessions = null;

            if (TimelineChanged != null)
            {
                TimelineChanged(this, from, to);
            }
        }

        /// <summary>
        /// Forwarded with this composite as the source; no cache depends on first or last times.
        /// </summary>
        public void OnLastTimeChanged(Timeline source)
        {
            if (LastTimeChanged != null)
            {
                LastTimeChanged(this);
            }
        }

        public void OnFirstTimeChanged(Timeline source)
        {
            if (FirstTimeChanged != null)
            {
                FirstTimeChanged(this);
            }
        }

        /// <summary>
        /// An identity change can merge or split providers in the dedup, so both caches are cleared
        /// before listeners are notified.
        /// </summary>
        public void OnTimelineIdentityChanged(Timeline source)
        {
            InvalidateTimelinesCache();
            // Clear any time series
            myCachedSessions = null;

            // Notify the world of the change
            if (TimelineIdentityChanged != null)
            {
                TimelineIdentityChanged(this);
            }
        }
        #endregion


        /// <summary>
        /// Built on first use and reused until InvalidateTimelinesCache clears it.
        /// </summary>
        private Timeline[] GetRelevantTimelines()
        {
            if (myCachedRelevantTimelines == null)
            {
                myCachedRelevantTimelines = GetRelevantTimelinesImpl();
            }
            return myCachedRelevantTimelines;
        }

        private void InvalidateTimelinesCache()
        {
            myCachedRelevantTimelines = null;
        }

        /// <summary>
        /// Keeps the first provider for each distinct identity, in list order. For example, with
        /// providers A, B and C, where B's identity is the same object as A's, the result is A and
        /// C. No providers give an empty array.
        /// </summary>
        private Timeline[] GetRelevantTimelinesImpl()
        {
            Timeline[] result = new Timeline[myProviders.Count];

            // The overwhelming majority of cases are where we have one the result as a scalar.
            if (myProviders.Count == 1)
            {
                // The single-provider case skips calling GetIdentity.
                result[0] = (Timeline)myProviders[0];
                return result;
            }

            int resultPtr = 0;
            foreach (Timeline provider in myProviders)
            {
                object providerIdentity = provider.GetIdentity();
                bool found = false;
                for (int i = 0; i < resultPtr; i++)
                {
                    // Identities are compared with ==, which on object is reference equality.
                    if (result[i].GetIdentity() == providerIdentity)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    result[resultPtr++] = provider;
                }
            }
            // The array was sized for every provider, so it is shrunk when duplicates were
            // skipped.
            if (resultPtr != result.Length)
            {
                Timeline[] newResult = new Timeline[resultPtr];
                Array.Copy(result, newResult, resultPtr);
                return newResult;
            }
            return result;
        }

        /// <summary>
        /// Holds the raw provider list in insertion order; each entry is subscribed and
        /// ref-counted.
        /// </summary>
        private ArrayList myProviders = new ArrayList();
        /// <summary>
        /// Cache of the providers deduplicated by identity; null means it must be rebuilt.
        /// </summary>
        private Timeline[] myCachedRelevantTimelines;
        /// <summary>
        /// Cache of the merged sessions; null means they are recomputed on the next GetSessions
        /// call.
        /// </summary>
        private CanonicalSession[] myCachedSessions;
    }

    /// <summary>
    /// Composite of other time iterators
    /// </summary>
    public class CompositeTimeIterator : TimeIterator
    {
        /// <summary>
        /// Creates the time iterator with a an array of other time iterators.
        /// This time iterator starts at the first time on which all other time iterators have a value
        /// </summary>
        /// <param name="iterators"></param>
        public CompositeTimeIterator(TimeIterator[] iterators)
        {
            // The array must be non-empty with no null entries, because the methods below index it
            // from element zero.
            Param.check(iterators != null);
            Param.check(iterators.Length != 0);
            for (int i = 0; i < iterators.Length; ++i)
            {
                Param.check(iterators[i] != null);
            }

            myIterators = iterators;
            // Starts at the latest inner time. For example, inner times 10:00 and 10:05 start the
            // composite at 10:05.
            myTime = iterators[0].Time;
            for (int i = 1; i < myIterators.Length; ++i)
            {
                DateTime t = myIterators[i].Time;
                if (t > myTime)
                {
                    myTime = t;
                }
            }
        }

        #region TimeIterator implementation
        /// <summary>
        /// Increments the iterator to move to the next time
        /// </summary>
        public void Increment()
        {
            // Every inner iterator is advanced strictly past the current time, and the composite
            // then takes the smallest of their new times. For example, from 10:05, inner iterators
            // at 10:00 and 10:05 might move to 10:10 and 10:06, giving 10:06.
            for (int i = 0; i < myIterators.Length; ++i)
            {
                DateTime myIterOldTime = myIterators[i].Time;
                while (myIterOldTime <= myTime)
                {
                    myIterators[i].Increment();
                    myIterOldTime = myIterators[i].Time;
                }
            }

            // The minimum is the next time present in any of the inner iterators.
            myTime = myIterators[0].Time;

            for (int i = 1; i < myIterators.Length; ++i)
            {
                DateTime t = myIterators[i].Time;
                if (t < myTime)
                {
                    myTime = t;
                }
            }
        }

        /// <summary>
        /// Decrements the iterator to move to the previous time
        /// </summary>
        public void Decrement()
        {
            // The mirror of Increment: every inner iterator is moved strictly before the current
            // time, and the largest of their new times is taken.
            for (int i = 0; i < myIterators.Length; ++i)
            {
                DateTime myIterOldTime = myIterators[i].Time;
                while (myIterOldTime >= myTime)
                {
                    myIterators[i].Decrement();
                    myIterOldTime = myIterators[i].Time;
                }
            }

            myTime = myIterators[0].Time;

            for (int i = 1; i < myIterators.Length; ++i)
            {
                DateTime t = myIterators[i].Time;
                if (t > myTime)
                {
                    myTime = t;
                }
            }
        }

        /// <summary>
        /// Gets the current time of the time iterator 
        /// </summary>
        public DateTime Time
        {
            // Returns the stored time rather than re-reading the inner iterators.
            get
            {
                return myTime;
            }
        }

        /// <summary>
        /// The constructor takes the latest inner time, so the copy is given this iterator's
        /// current time.
        /// </summary>
        public TimeIterator MakeCopy()
        {
            TimeIterator[] newIterators = new TimeIterator[myIterators.Length];
            for (int i = 0; i < myIterators.Length; ++i)
            {
                newIterators[i] = myIterators[i].MakeCopy();
            }
            CompositeTimeIterator copy = new CompositeTimeIterator(newIterators);
            copy.myTime = myTime;
            return copy;
        }
        #endregion

        private readonly TimeIterator[] myIterators;
        private DateTime myTime;
    }
}
