/*
 * Traits for intraday aggregations, where one buffer period is a single day. Bounds run from
 * midnight to 23:59, a page holds up to 1440 one-minute slots, and stepping moves by minutes.
 */
using DalleZo.Utility;
using System;
using System.Collections.Generic;

namespace DalleZo.Avalanche.TimeSeriesSuite
{
    public class IntradayAggregationTraits : AggregationTraits
    {
        #region AggregationTraits Members

        public bool AreAdjacent(DateTime first, DateTime second)
        {
            // Order matters: second must fall on the calendar day after first.
            return (second.Date == first.Date.AddDays(1));
        }

        public DateTime LowerBound(DateTime dateTime)
        {
            return dateTime.Date;
        }

        public DateTime UpperBound(DateTime dateTime)
        {
            // 1439 minutes after midnight is 23:59, the last whole minute of the day.
            return dateTime.Date.AddMinutes(1439); // end of day	
        }

        public int GetDefaultPageSize() { return 1440; }

        public DateTime IncrementDateTime(DateTime value, int delta)
        {
            return value.AddMinutes(delta);
        }

        public DateTime NextLowerBound(DateTime dateTime, int delta)
        {
            return dateTime.Date.AddDays(delta);
        }
        public DateTime NextUpperBound(DateTime dateTime, int delta)
        {
            // Example: 2024-03-05 14:00 with delta 0 gives 2024-03-05 23:59, and delta 1 gives
            // 23:59 on 2024-03-06.
            return dateTime.Date.AddDays(delta + 1).AddMinutes(-1);
        }

        public DateTime FirstTimeForBar(DateTime dateTime, Aggregation aggregation)
        {
            return aggregation.TruncateDateTime(dateTime, DayOfWeek.Friday);
        }

        public DateTime LastTimeForBar(DateTime dateTime, Aggregation aggregation)
        {
            if (!aggregation.IsIntraday)
                throw new ArgumentException("Unsupported aggregation type for LastTime");

            // Truncate, step forward one bar, then back one minute. Example: if 10:07 truncates to
            // 10:00 and a step gives 10:15, the result is 10:14.
            return aggregation.IncrementDateTime(aggregation.TruncateDateTime(dateTime, DayOfWeek.Friday)).AddMinutes(-1);
        }

        /// <summary>
        /// Same rules as the daily traits, except that the month filter is checked before the
        /// day-of-week filter.
        /// </summary>
        public bool IsValidDateTimeForFilter(DateTime value, TimeFilter filter, bool useLocalTime)
        {
            if (filter == null)
                return true;

            var localDow = value.DayOfWeek;
            if (useLocalTime)
            {
                return ((filter.MonthFilter == null || filter.MonthFilter.IsValidLocal(value)) &&
                    (filter.DowFilter == null || filter.DowFilter.IsValidLocal(value)));
            }

            return ((filter.MonthFilter == null || filter.MonthFilter.IsValid(value)) &&
                (filter.DowFilter == null || filter.DowFilter.IsValid(value)));
        }

        public List<DateTime> GetTimesBetween(DateTime startTime, DateTime endTime)
        {
            // Steps with Aggregation.Daily, so the list has one entry per day.
            return AggregationTraitsUtils.GetTimesBetween(startTime, endTime, Aggregation.Daily);
        }

        #endregion
    }
}
