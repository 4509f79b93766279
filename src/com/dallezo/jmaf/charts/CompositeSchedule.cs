/*
 * Merges several schedules into one, answering time, aggregation and session queries over a
 * deduplicated subset of the added providers. Most queries first read RelevantSchedules. That
 * property rebuilds a cached array whenever the providers' identities differ from the snapshot
 * taken at the last rebuild, so adding, removing or replacing a provider takes effect on the next
 * read. When exactly one relevant schedule remains, most members delegate straight to it.
 * Otherwise they combine the per-schedule results: the latest last time, the earliest first time,
 * a CompositeTimeIterator of aligned iterators, or a merged and trimmed session list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using com.dallezo.jmaf.charts.util;

namespace com.dallezo.jmaf.charts
{
    public class CompositeSchedule : Schedule
    {
        /// <summary>
        /// Cached result of the last MakeRelevantSchedules run. It is read only through
        /// RelevantSchedules, which refreshes it first.
        /// </summary>
        private Schedule[] myRelevantSchedules = new Schedule[0];
        /// <summary>
        /// Identity of each provider, in list order, captured at the last rebuild.
        /// AreSchedulesRelevant compares against it to decide whether the cache is stale.
        /// </summary>
        private object[] myRelevantIdentities = new object[0];
        /// <summary>
        /// Providers in insertion order. The same schedule may be added more than once; duplicates
        /// by identity are filtered out only in the relevant set.
        /// </summary>
        private List<Schedule> myProviders = new List<Schedule>();

        public CompositeSchedule()
        {
        }

        public virtual void Add(Schedule p)
        {
            myProviders.Add(p);
        }

        public virtual bool Contains(Schedule p)
        {
            return myProviders.Contains(p);
        }

        public virtual void Remove(Schedule p)
        {
            // Removes only the first matching occurrence. The relevant set is rebuilt on the next
            // query because the snapshot no longer matches.
            myProviders.Remove(p);
        }

        /// <summary>
        /// Counts every added provider, including duplicates and providers left out of the relevant
        /// set.
        /// </summary>
        public virtual int Size()
        {
            return myProviders.Count;
        }

        public virtual TimeIterator LastTimeIterator
        {
            get
            {
                Schedule[] relevantProviders = RelevantSchedules;
                int numberOfSchedules = relevantProviders.Length;
                // A single schedule's own iterator is returned unwrapped rather than as a
                // composite of one.
                if (numberOfSchedules == 1)
                {
                    return relevantProviders[0].LastTimeIterator;
                }
                // find the latest time in any of the
                // schedules. Then find the first valid
                // time for each schedule that is
                // as late as the latest time.
                DateTime latestTime = new DateTime(1, 1, 1);
                DateTime t;
                // The seed above is the smallest DateTime value, so the loop ends holding the
                // maximum last time across the schedules.
                for (int i = 0; i < numberOfSchedules; i++)
                {
                    t = relevantProviders[i].LastTimeIterator.GetTime();
                    if (t > latestTime)
                    {
                        latestTime = t;
                    }
                }
                // Example: last times 16:00 and 17:00 give latestTime 17:00. Each schedule's
                // iterator is then placed at its own time no later than 17:00, so the composite
                // starts from a common end point.
                TimeIterator[] iterArray = new TimeIterator[numberOfSchedules];
                for (int j = 0; j < iterArray.Length; j++)
                {
                    iterArray[j] = relevantProviders[j].GetSmallerOrEqualTimeIterator(latestTime);
                }
                return new CompositeTimeIterator(iterArray);
            }
        }

        public virtual DateTime LastTime
        {
            get
            {
                // A fresh LastTimeIterator is built on each read, so the per-schedule scan and
                // alignment are repeated every time.
                return LastTimeIterator.GetTime();
            }
        }

        public virtual DateTime FirstTime
        {
            get
            {
                // Passes a null stretch period through unchanged to the relevant schedules.
                return GetFirstTime(null);
            }
        }

        public virtual DateTime GetFirstTime(StretchPeriod stretchPeriod)
        {
            return GetFirstTime(stretchPeriod, RelevantSchedules);
        }

        /// <param name="schedules"> must not be empty
        /// </param>
        /// <returns> the earliest first time in any of the schedules
        /// </returns>
        public static DateTime GetFirstTime(StretchPeriod stretchPeriod, Schedule[] schedules)
        {
            // Seeds the minimum with the overall last time, so no sentinel value is needed, then
            // lowers it to the earliest first time. Example: first times 09:00 and 08:00 with last
            // times 17:00 and 16:00 give a seed of 17:00 and a result of 08:00.
            int numberOfSchedules = schedules.Length;
            // One schedule is asked directly, which skips the extra GetLastTime pass.
            if (numberOfSchedules == 1)
            {
                return schedules[0].GetFirstTime(stretchPeriod);
            }
            DateTime maxLastTime = GetLastTime(stretchPeriod, schedules);
            for (int i = 0; i < numberOfSchedules; i++)
            {
                DateTime thisFirstTime = schedules[i].GetFirstTime(stretchPeriod);
                if (thisFirstTime < maxLastTime)
                {
                    maxLastTime = thisFirstTime;
                }
            }
            return maxLastTime;
        }

        public virtual DateTime GetLastTime(StretchPeriod stretchPeriod)
        {
            return GetLastTime(stretchPeriod, RelevantSchedules);
        }

        /// <param name="schedules"> must not be null
        /// </param>
        /// <returns> the last time in any of the schedules
        /// </returns>
        public static DateTime GetLastTime(StretchPeriod stretchPeriod, Schedule[] schedules)
        {
            int numberOfSchedules = schedules.Length;
            if (numberOfSchedules == 1)
            {
                return schedules[0].GetLastTime(stretchPeriod);
            }
            // Starts from the first schedule and keeps the later of each further last time. An
            // empty array fails at schedules[0].
            DateTime maxLastTime = schedules[0].GetLastTime(stretchPeriod);
            for (int i = 1; i < numberOfSchedules; i++)
            {
                DateTime thisLastTime = schedules[i].GetLastTime(stretchPeriod);
                if (thisLastTime > maxLastTime)
                {
                    maxLastTime = thisLastTime;
                }
            }
            return maxLastTime;
        }

        public virtual TimeIterator GetSmallerOrEqualTimeIterator(DateTime d)
        {
            // Every relevant schedule gets an iterator at or before d, and the composite wraps
            // them in relevant-set order.
            Schedule[] relevantProviders = RelevantSchedules;
            if (relevantProviders.Length == 1)
            {
                return relevantProviders[0].GetSmallerOrEqualTimeIterator(d);
            }
            TimeIterator[] iterArray = new TimeIterator[relevantProviders.Length];
            for (int i = 0; i < iterArray.Length; i++)
            {
                iterArray[i] = relevantProviders[i].GetSmallerOrEqualTimeIterator(d);
            }
            return new CompositeTimeIterator(iterArray);
        }

        public virtual Aggregation Aggregation
        {
            get
            {
                // Read from the first added provider whether or not it is in the relevant set.
                // AreAggregationsCompatible tells whether the other providers agree with it.
                return myProviders[0].Aggregation;
            }
        }

        public virtual int IntradayMinutesAggregation
        {
            get
            {
                return myProviders[0].IntradayMinutesAggregation;
            }
        }

        public virtual bool AreAggregationsCompatible()
        {
            // An empty provider list counts as compatible.
            if (myProviders == null || myProviders.Count == 0)
            {
                return true;
            }
            Schedule firstSchedule = null;
            // Each provider after the first must report itself compatible, which lets nested
            // composites check their own parts. It must also share the first provider's
            // aggregation.
            foreach (Schedule schedule in myProviders)
            {
                if (firstSchedule == null)
                {
                    firstSchedule = schedule;
                }
                else
                {
                    if (!schedule.AreAggregationsCompatible())
                    {
                        return false;
                    }
                    // && binds tighter than ||, so the minute sizes are compared only when the
                    // aggregation is INTRADAY.
                    if (schedule.Aggregation != firstSchedule.Aggregation || schedule.Aggregation == Aggregation.INTRADAY && schedule.IntradayMinutesAggregation != firstSchedule.IntradayMinutesAggregation)
                    {
                        return false;
                    }
                }
            }

            // The same rule is applied again to the relevant set. Its first element can differ
            // from the first provider after duplicate and MaxValue filtering.
            Schedule[] schedules = RelevantSchedules;
            if (schedules.Length >= 1)
            {
                firstSchedule = schedules[0];
                for (int i = 1; i < schedules.Length; i++)
                {
                    Schedule secondSchedule = schedules[i];
                    if (!secondSchedule.AreAggregationsCompatible())
                    {
                        return false;
                    }
                    if (secondSchedule.Aggregation != firstSchedule.Aggregation || secondSchedule.Aggregation == Aggregation.INTRADAY && secondSchedule.IntradayMinutesAggregation != firstSchedule.IntradayMinutesAggregation)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public virtual CanonicalSession[] Sessions
        {
            get
            {
                Schedule[] relevantSchedules = RelevantSchedules;
                // Sessions exist only for INTRADAY aggregation. Otherwise, or when no schedule is
                // relevant, the result is null rather than an empty array.
                if (Aggregation != Aggregation.INTRADAY)
                {
                    return null;
                }
                if (relevantSchedules.Length == 0)
                {
                    return null;
                }
                if (relevantSchedules.Length == 1)
                {
                    return relevantSchedules[0].Sessions;
                }
                // Collects each schedule's sessions and their total count so the merged array can
                // be sized once.
                int total = 0;
                CanonicalSession[][] sessionsMatrix = new CanonicalSession[relevantSchedules.Length][];
                for (int i = 0; i < sessionsMatrix.Length; i++)
                {
                    sessionsMatrix[i] = relevantSchedules[i].Sessions;
                    total += sessionsMatrix[i].Length;
                }
                CanonicalSession[] result = new CanonicalSession[total];
                // ptrs[i] is the next unread index into schedule i's sessions. Each pass of the k
                // loop takes the smallest head by LessThan, a k-way merge that yields an ordered
                // result when each input is ordered.
                int[] ptrs = new int[sessionsMatrix.Length];
                for (int k = 0; k < total; k++)
                {
                    int bestCandidate = -1;
                    // A candidate replaces the current best only when it is strictly smaller, so
                    // equal heads are taken from the lower-index schedule first.
                    for (int i = 0; i < sessionsMatrix.Length; i++)
                    {
                        if (ptrs[i] < sessionsMatrix[i].Length)
                        {
                            if (bestCandidate == -1)
                            {
                                bestCandidate = i;
                            }
                            else if (sessionsMatrix[i][ptrs[i]].LessThan(sessionsMatrix[bestCandidate][ptrs[bestCandidate]]))
                            {
                                bestCandidate = i;
                            }
                        }
                    }
                    result[k] = sessionsMatrix[bestCandidate][ptrs[bestCandidate]];
                    ptrs[bestCandidate]++;
                }
             
                // Now we should adjust the timeStarts of the CanonicalSessions
                // to account for any overlap
                for (int i = 0; i < (result.Length - 1); i++)
                {
                    // Example: a session at minute 540 with length 390 and one at minute 600 with
                    // length 300 overlap because 930 >= 600. The first is rebuilt with length 60
                    // and now ends where the second begins. Touching sessions, whose end equals
                    // the next start, are rebuilt with their length unchanged.
                    if ((result[i].StartingMinuteOfWeek + result[i].Length) >= result[i + 1].StartingMinuteOfWeek)
                    {
                        result[i] = new CanonicalSession(result[i].StartingMinuteOfWeek, (result[i + 1].StartingMinuteOfWeek - result[i].StartingMinuteOfWeek), result[i].SessionNumber, result[i].LogicalLength);
                    }
                }
                // Check between first and last
                if (result.Length >= 2 && (result[result.Length - 1].StartingMinuteOfWeek + result[result.Length - 1].Length) >= (10080 + result[0].StartingMinuteOfWeek))
                {
                    // 10080 is the number of minutes in a week (7 × 1440). The last session's end
                    // is compared with the first session's start in the following week, and the
                    // last session is cut to end there when it runs past it.
                    result[result.Length - 1] = new CanonicalSession(result[result.Length - 1].StartingMinuteOfWeek, (result[0].StartingMinuteOfWeek - result[result.Length - 1].StartingMinuteOfWeek + 10080), result[result.Length - 1].SessionNumber, result[result.Length - 1].LogicalLength);
                }

                // result may include some with zero length
                int numZeros = 0;
                // A session that shares its start minute with the next one was cut to length 0
                // above. For example, of two sessions both at minute 540, the one merged first
                // ends up at 0. These zero-length sessions are removed here.
                for (int i = 0; i < result.Length; i++)
                {
                    if (result[i].Length == 0)
                    {
                        numZeros++;
                    }
                }
                if (numZeros != 0)
                {
                    CanonicalSession[] adjusted = new CanonicalSession[result.Length - numZeros];
                    int k = 0;
                    for (int i = 0; i < result.Length; i++)
                    {
                        if (result[i].Length != 0)
                        {
                            adjusted[k++] = result[i];
                        }
                    }
                    result = adjusted;
                }
                return result;
            }
        }

        public virtual object Identity
        {
            get
            {
                Schedule[] relevantSchedules = RelevantSchedules;
                // A composite with one relevant schedule reports that schedule's identity, so an
                // outer composite treats it as a duplicate of the same schedule added directly.
                // With zero or several relevant schedules it reports itself, which stays the same
                // object while its contents change.
                if (relevantSchedules.Length == 1)
                {
                    return relevantSchedules[0].Identity;
                }
                return this;
            }
        }

        private Schedule[] RelevantSchedules
        {
            get
            {
                // Rebuilds only when needed, so changes made through Add or Remove, or a provider
                // whose identity changes, are picked up on the next read.
                if (!AreSchedulesRelevant())
                {
                    MakeRelevantSchedules();
                }
                return myRelevantSchedules;
            }
        }

        private bool AreSchedulesRelevant()
        {
            // Identities are compared position by position with reference equality, because != on
            // object compares references. Reordering the providers therefore also makes the cache
            // stale.
            if (myProviders.Count != myRelevantIdentities.Length)
            {
                return false;
            }
            int i = 0;
            foreach (Schedule provider in myProviders)
            {
                if (provider.Identity != myRelevantIdentities[i])
                {
                    return false;
                }
                i++;
            }
            return true;
        }

        private void MakeRelevantSchedules()
        {
            // Snapshot and filtering happen in one pass. Every provider's identity is recorded
            // even when the provider itself is skipped, so the next staleness check matches.
            LinkedList<Schedule> relevantSchedules = new LinkedList<Schedule>();
            // The snapshot array is reallocated only when the count changed; otherwise it is
            // overwritten in place.
            if (myRelevantIdentities.Length != myProviders.Count)
            {
                myRelevantIdentities = new object[myProviders.Count];
            }
            int providerIndex = 0;
            foreach (Schedule provider in myProviders)
            {
                myRelevantIdentities[providerIndex++] = provider.Identity;
                Schedule unique = provider;
                // A provider is skipped when an already-kept schedule has the same identity by
                // reference. A provider dropped for its last time does not block later providers
                // with that identity.
                foreach (Schedule relevantSchedule in relevantSchedules)
                {
                    if (relevantSchedule.Identity == provider.Identity)
                    {
                        unique = null;
                        break;
                    }
                }
                // Providers whose last iterator time is DateTime.MaxValue are left out of the
                // relevant set.
                if (unique != null && provider.LastTimeIterator.GetTime() < DateTime.MaxValue)
                {
                    relevantSchedules.AddLast(provider);
                }
            }
            myRelevantSchedules = relevantSchedules.ToArray();
        }
    }
}
