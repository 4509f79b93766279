/*
 * Timeline strategies that take bar times from the data the series hold rather than from the
 * calendar. The abstract base checks that every series shares one aggregation and extracts each
 * series' times oldest first, cut to whole days for daily and longer bars and filtered by the
 * day-of-week mask. UnionTimelineStrategy merges those times, optionally intersecting within
 * symbol groups first, while IntersectionTimelineStrategy keeps only times present in every usable
 * series. Both trim the result to the range's bar count when one is set.
 */
using CommonUtility.Logger;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalleZo.Avalanche.HistoricRecord
{
    abstract class SeriesBasedTimelineStrategy : TimelineStrategy
    {
        private Aggregation myAggregation;

        // and for filtered series, whether to return actual data only (just ones having bars arrived) or
        // whole filled series

        public SeriesBasedTimelineStrategy(
            TimeRangeSpec timeRange,
            List<RangedTimeSeries> timeSeriesList,
            Aggregation aggregation,
            DayOfWeekMask dowMask) : base(timeRange, timeSeriesList, dowMask)
        {
            myAggregation = aggregation;
            foreach (var tsa in timeSeriesList)
            {
                // Mixed aggregations are rejected at construction, so merged times all come from
                // one bar size.
                if (tsa.Aggregation != myAggregation) throw new Exception("All series must have the same aggregation");
            }
        }

        protected DateTime TruncateTime(DateTime time)
        {
            // Intraday and tick bar times keep full precision; all others are cut to the date so
            // times from different series match by day.
            if (myAggregation.IsIntraday || myAggregation.IsTickBar) return time;
            return Time.TruncateToDayPrecision(time);
        }

        private bool filterTime(DateTime time)
        {
            if (myDayOfWeekMask == null) return true;
            if (myAggregation.IsIntraday) return true;
            return myAggregation.IsWeeklyOrGreater || myDayOfWeekMask.IsValid(time);
            // filtering out certain weekdays does not affect aggregation series for weekly or greater aggregations
            // for all other only pass those we are told to
        }

        protected List<DateTime> ExtractTimes(RangedTimeSeries series, bool actualDataOnly)
        {
            // Filled adapters supply their own timelines: only the bars that arrived when
            // actualDataOnly is set, otherwise the stored timeline, recomputed when it is missing
            // or the status is not Ok.
            if (series is FilledTimeSeriesAdapter)
            {
                var filled = series as FilledTimeSeriesAdapter;
                if (actualDataOnly)    return filled.CalculateBarsArrivedTimeline();
                if (filled.Timeline == null || filled.StatusCode != StatusCode.Ok) return filled.CalculateCurrentTimeline();
                return filled.Timeline;
            }
            else
            {
                List<DateTime> times = new List<DateTime>();
                // Other series are read backward from the iterator at index 0, each time inserted
                // at the front so the list ends oldest first.
                TimeSeriesIterator iter = series.GetIterAt(0);
                if (Value.IsUndefined(iter.Time)) return times;
                // Continues while fewer than BarCount times are collected or, with a start
                // defined, while not yet before the start; with neither, the list stays empty.
                // Times rejected by the filter do not count toward BarCount.
                while ((myTimeRange.BarCount > 0 && times.Count < myTimeRange.BarCount) ||
                        (myTimeRange.IsStartDefined && iter.Time >= myTimeRange.CalculatedStartTime))
                {
                    if (filterTime(iter.Time))
                    {
                        times.Insert(0, TruncateTime(iter.Time));
                    }
                    if (!iter.Decrement()) break;
                }

                return times;
            }
        }
    }


    class UnionTimelineStrategy : SeriesBasedTimelineStrategy
    {
        /// <summary>
        /// Each inner list is one group of upper-cased symbols whose bar times are intersected;
        /// null means a plain union over all series.
        /// </summary>
        private List<List<string>> myIntersectionGroups;

        public UnionTimelineStrategy(
            TimeRangeSpec timeRange,
            List<RangedTimeSeries> timeSeriesList,
            List<string> symbolGroups,
            Aggregation aggregation,
            DayOfWeekMask dowMask) : base(timeRange, timeSeriesList, aggregation, dowMask)
        {
            if (symbolGroups == null) return;
            myIntersectionGroups = new List<List<string>>();
            bool isIntersection = false;
            foreach (var group in symbolGroups)
            {
                // A group such as "AAA//BBB" becomes [AAA, BBB], and a group without the separator
                // becomes a one-symbol list; a separator at position 0 does not count, since
                // IndexOf must be above 0.
                if (group.IndexOf("//") > 0)
                {
                    isIntersection = true;
                    myIntersectionGroups.Add(group.ToUpperInvariant().Split(new string[] { "//" }, StringSplitOptions.RemoveEmptyEntries).ToList());
                }
                else
                {
                    myIntersectionGroups.Add(new List<string>() { group.ToUpperInvariant() });
                }
            }
            // Grouped mode drops series whose symbol is in no group, so when no group has a
            // separator the plain union over all series is used instead.
            if (!isIntersection)
            {
                myIntersectionGroups = null;
            }
        }

        public override List<DateTime> CalculateTimeline()
        {
            // Keys and values hold the same time; the SortedList removes duplicates and keeps
            // ascending order.
            SortedList<DateTime, DateTime> resultBars = new SortedList<DateTime, DateTime>();
            if (myIntersectionGroups == null)
            {
                foreach (var ranged in myTimeSeriesList)
                {
                    List<DateTime> bars = ExtractTimes(ranged, true);
                    foreach (var bar in bars)
                    {
                        if (!resultBars.ContainsKey(bar)) resultBars.Add(bar, bar);
                    }
                }
            }
            else
            {
                // Keyed by SymbolName as stored, while group entries are upper-cased, so a lookup
                // matches only upper-case symbol names. Series in error or with no bars are left
                // out, so they neither join a group nor empty its intersection.
                Dictionary<string, List<DateTime>> bySymbol = new Dictionary<string, List<DateTime>>();
                foreach (var ranged in myTimeSeriesList)
                {
                    if (ranged.StatusCode != StatusCode.Error)
                    {
                        List<DateTime> bars = ExtractTimes(ranged, true);
                        if (bars != null && bars.Count > 0)
                        {
                            bySymbol[(ranged as FilledTimeSeriesAdapter).SymbolName] = bars;
                        }
                    }
                }
                List<List<DateTime>> filtered = new List<List<DateTime>>();
                foreach (List<string> group in myIntersectionGroups)
                {
                    List<List<DateTime>> groupRanges = new List<List<DateTime>>();
                    foreach (string symbol in group)
                    {
                        if (bySymbol.ContainsKey(symbol))
                        {
                            groupRanges.Add(bySymbol[symbol]);
                        }
                    }
                    if (groupRanges.Count == 0) continue; // no matches
                    else if (groupRanges.Count == 1)
                    {
                        // A group with a single matching symbol contributes that symbol's times
                        // unchanged.
                        filtered.Add(groupRanges[0]);
                        continue;
                    }
                    else
                    {
                        // Starts from the distinct times of the last range and drops each one
                        // missing from any other range; for example ranges [1,2,3] and [2,3,4]
                        // keep 2 and 3.
                        SortedList<DateTime, DateTime> sub = new SortedList<DateTime, DateTime>();
                        foreach (var c in groupRanges[groupRanges.Count - 1])
                        {
                            if (!sub.ContainsKey(c)) sub.Add(c, c);
                        }
                        for (int i = 0; i < sub.Count;)
                        {
                            bool removed = false;
                            foreach (var groupEntry in groupRanges.Take(groupRanges.Count - 1))
                            {
                                if (!groupEntry.Contains(sub.ElementAt(i).Key))
                                {
                                    sub.RemoveAt(i);
                                    removed = true;
                                    break;
                                }
                            }
                            // The index advances only when nothing was removed, because RemoveAt
                            // shifts the next element into position i.
                            if (!removed) i++;
                        }
                        filtered.Add(sub.Keys.ToList());
                    }
                }
                // Group results are merged by union into the final set.
                foreach (var list in filtered)
                {
                    foreach (var dt in list)
                    {
                        if (!resultBars.ContainsKey(dt)) resultBars.Add(dt, dt);
                    }
                }
            }
            // With a bar count only the latest BarCount times are kept; for example 10 times with
            // BarCount 4 return the last 4, still in ascending order.
            if (myTimeRange.BarCount > 0 && resultBars.Values.Count > myTimeRange.BarCount)
            {
                return resultBars.Values.Reverse().Take(myTimeRange.BarCount).Reverse().ToList();
            }
            return resultBars.Values.ToList();
        }
    }

    class IntersectionTimelineStrategy : SeriesBasedTimelineStrategy
    {

        public IntersectionTimelineStrategy(
            TimeRangeSpec timeRange,
            List<RangedTimeSeries> timeSeriesList,
            Aggregation aggregation,
            DayOfWeekMask dowMask) : base(timeRange, timeSeriesList, aggregation, dowMask)
        {}

        public override List<DateTime> CalculateTimeline()
        {
            // Holds every distinct truncated time across the usable series, in ascending order;
            // each is later kept only if every series' list contains it.
            SortedList<DateTime, DateTime> all = new SortedList<DateTime, DateTime>();
            List<List<DateTime>> bysymbol = new List<List<DateTime>>();

            foreach (var ranged in myTimeSeriesList)
            {
                if (ranged.StatusCode != StatusCode.Error)
                {
                    // Series in error are skipped and do not restrict the intersection, but a
                    // series returning an empty list makes the whole intersection empty.
                    List<DateTime> bars = ExtractTimes(ranged, true);
                    if (bars != null) //  The symbol in series can be disabled here
                    {
                        Log.Info("Series for {0} has {1} items", (ranged as FilledTimeSeriesAdapter).SymbolName, bars.Count);
                        bysymbol.Add(bars);
                        foreach (var bar in bars)
                        {
                            if (!all.ContainsKey(TruncateTime(bar))) all.Add(TruncateTime(bar), TruncateTime(bar));
                        }
                    }
                }
            }
            List<DateTime> filtered = new List<DateTime>();
            foreach (var c in all.Keys)
            {
                bool containsAll = true;
                foreach (var series in bysymbol)
                {
                    // Contains is a linear scan, so each candidate time costs a pass over each
                    // series' list.
                    if (!series.Contains(c))
                    {
                        containsAll = false;
                        break;
                    }
                }
                if (containsAll) filtered.Add(c);
            }
            Log.Info("Intersection has " + filtered.Count.ToString() + " items");
            //
            // Set filter by count
            //
            if (myTimeRange != null)
            {
                // With the start defined the earliest BarCount times are kept, with only the end
                // defined the latest; with both, the first cut already leaves exactly BarCount, so
                // the second removes nothing.
                if (myTimeRange.BarCount > 0 && filtered.Count > myTimeRange.BarCount)
                {
                    if(myTimeRange.IsStartDefined)
                    {
                        filtered.RemoveRange(myTimeRange.BarCount, filtered.Count - myTimeRange.BarCount);
                    }
                    if(myTimeRange.IsEndDefined)
                    {
                        filtered.RemoveRange(0, filtered.Count - myTimeRange.BarCount);
                    }
                }
            }
            else
            {
                if (myTimeRange != null && myTimeRange.BarCount > 0 && filtered.Count > myTimeRange.BarCount)
                {
                    if (myTimeRange.IsStartDefined)
                    {
                        filtered.RemoveRange(myTimeRange.BarCount, filtered.Count - myTimeRange.BarCount);
                    }
                    if (myTimeRange.IsEndDefined)
                    {
                        filtered.RemoveRange(0, filtered.Count - myTimeRange.BarCount);
                    }
                }
            }
            return filtered; 
        }
    }
}
