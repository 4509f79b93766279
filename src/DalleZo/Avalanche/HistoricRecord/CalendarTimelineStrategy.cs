/*
 * Builds a list of bar times from the calendar alone, not from the bars the series hold, by
 * stepping a CalendarTimeIterator over the requested range. The series supply only the weekly bar
 * days, the earliest first bar as a lower limit, and, for floating ranges, the latest arrived bar
 * as the current time. Depending on which of start, end and bar count are defined, it walks back
 * from the end or forward from the start, and in each branch the result comes out oldest first.
 */
using CommonUtility.Logger;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalleZo.Avalanche.HistoricRecord
{
    class CalendarTimelineStrategy : TimelineStrategy
    {
        private Aggregation myAggregation;
        private TimeOfDayRange myIntradayFilter;
        private MonthMask myMonthMask;
        private HashSet<DayOfWeek> myWeeklyBarDays;


        public CalendarTimelineStrategy(
            TimeRangeSpec timeRange,
            Aggregation aggregation,
            List<RangedTimeSeries> timeSeriesList,
            MonthMask monthMask,
            DayOfWeekMask dowMask,
            TimeOfDayRange intradayFilter)
            : base(timeRange, timeSeriesList, dowMask)
        {
            myAggregation = aggregation;
            myIntradayFilter = intradayFilter;
            myMonthMask = monthMask;
        }


        public override List<DateTime> CalculateTimeline()
        {
            // Weekly bars end on the days the series name; with no series the set falls back to
            // Friday.
            HashSet<DayOfWeek> wbd = new HashSet<DayOfWeek>();
            foreach (var series in myTimeSeriesList)
            {
                wbd.Add(series.WeeklyBarDay);
            }
            myWeeklyBarDays = wbd;
            if (myWeeklyBarDays.Count == 0) myWeeklyBarDays = new HashSet<DayOfWeek>() { DayOfWeek.Friday };
            List<DateTime> times = new List<DateTime>();
            // Earliest known first bar: series reporting DateTime.MinValue are ignored at first,
            // and MinValue is taken only if every series reports it, which makes the all-values
            // walk below produce no bars.
            DateTime firstBar = DateTime.MaxValue;
            foreach (var series in myTimeSeriesList)
            {
                if (series.FirstBar != DateTime.MinValue)
                {
                    firstBar = firstBar > series.FirstBar ? series.FirstBar : firstBar;
                }
            }
            if (firstBar == DateTime.MaxValue)
            {
                foreach (var series in myTimeSeriesList)
                {
                    firstBar = firstBar > series.FirstBar ? series.FirstBar : firstBar;
                }
            }
            DateTime startTime = myAggregation.TruncateDateTime(
                myTimeRange.CalculateStartTime(() => getNow(), null), myWeeklyBarDays);
            DateTime endTime = myAggregation.TruncateDateTime(
                myTimeRange.CalculateEndTime(() => getNow(), null), myWeeklyBarDays);
            // An open end is replaced by the current UTC time.
            if (endTime == DateTime.MaxValue)
            {
                endTime = DateTime.UtcNow;
            }
            int barCount = myTimeRange.BarCount;

            // Walk back from the end when the end is given with a count or without a start, or
            // when neither end is given; for example count 3 with daily bars ending on a Friday
            // yields Wednesday, Thursday, Friday.
            if ((myTimeRange.IsEndDefined && (myTimeRange.BarCount > 0 || !myTimeRange.IsStartDefined)) ||
                (!myTimeRange.IsEndDefined && !myTimeRange.IsStartDefined))
            {
                CalendarTimeIterator iter = new CalendarTimeIterator(myAggregation, myMonthMask,
                    myDayOfWeekMask, myIntradayFilter, endTime, myWeeklyBarDays);
                // An undefined aligned end time gives an empty timeline.
                if (Value.IsUndefined(iter.Time)) return times;
                // Count 0 means all values: keep stepping back while the time is not before
                // firstBar.
                for (int i = 0; i < barCount || (barCount == 0 && iter.Time >= firstBar && firstBar != DateTime.MinValue); i++)
                {
                    times.Insert(0, iter.Time);
                    iter.Decrement();
                    if (iter.Time == DateTime.MinValue) break;
                }
            }
            else
            if (myTimeRange.IsStartDefined && myTimeRange.BarCount > 0)
            {
                CalendarTimeIterator iter = new CalendarTimeIterator(myAggregation, myMonthMask, myDayOfWeekMask,
                    myIntradayFilter, startTime, myWeeklyBarDays);
                for (int i = 0; i < barCount; i++)
                {
                    times.Add(iter.Time);
                    iter.Increment();
                }
            }
            else
            {
                CalendarTimeIterator iter = new CalendarTimeIterator(myAggregation, myMonthMask, myDayOfWeekMask,
                    myIntradayFilter, endTime, myWeeklyBarDays);
                // Start given without a count: walk back from the end down to the start.
                while (iter.Time >= startTime)
                {
                    times.Insert(0, iter.Time);
                    // Decrement does not move from DateTime.MaxValue, so without this break a time
                    // at the top of the range would loop forever.
                    if (iter.Time.Date == DateTime.MaxValue.Date) break;
                    iter.Decrement();
                }
            }
            return times;
        }

        private bool isAllValues()
        {
            return !myTimeRange.IsStartDefined && myTimeRange.BarCount == 0;
        }

        private DateTime getNow()
        {
            DateTime now = DateTime.UtcNow;
            // For floating ranges now is raised to the latest bar arrived in any series, counting
            // ranged series both directly and inside filled adapters; with none, the empty max is
            // MinValue and UtcNow is kept.
            if (myTimeRange.IsFloating)
            {
                DateTime latest = myAggregation.TruncateDateTime(
                    myTimeSeriesList.OfType<RangedTimeSeriesAdapter>().
                    Union(myTimeSeriesList.OfType<FilledTimeSeriesAdapter>().Select(f => f.RangedTimeSeries)). 
                    Select(ts => ts.LastBarArrived).DefaultIfEmpty(DateTime.MinValue).Max(),
                    DayOfWeek.Friday);

                if (now < latest) now = latest;
            }
            return now;
        }
    }
}
