/*
 * Traits for daily or coarser aggregations, where one buffer period is a calendar year. Bounds are
 * midnight on 1 January and midnight on 31 December, a page holds up to 366 bars, and stepping
 * moves by days.
 */
using DalleZo.Utility;
using System;
using System.Collections.Generic;

namespace DalleZo.Avalanche.TimeSeriesSuite
{
    public class DailyAggregationTraits : AggregationTraits
    {
        #region AggregationTraits Members

        public bool AreAdjacent(DateTime first, DateTime second)
        {
            // Years must differ by exactly one, in either order, so 2023 and 2022 count as
            // adjacent.
            return Math.Abs(second.Year - first.Year) == 1;
        }

        public DateTime LowerBound(DateTime dateTime)
        {
            return new DateTime(dateTime.Year, 1, 1);
        }

        public DateTime UpperBound(DateTime dateTime)
        {
            // This is midnight at the start of 31 December, so times later on that day fall after
            // it.
            return new DateTime(dateTime.Year, 12, 31);
        }

        /// <summary>
        /// 366 leaves room for one daily bar on every day of a leap year.
        /// </summary>
        public int GetDefaultPageSize() { return 366; }

        public DateTime IncrementDateTime(DateTime value, int delta)
        {
            return value.AddDays(delta);
        }

        /// <summary>
        /// A null filter accepts everything. Otherwise the day-of-week and month filters must both
        /// accept, and either may be absent; useLocalTime chooses the local variants.
        /// </summary>
        public bool IsValidDateTimeForFilter(DateTime value, TimeFilter filter, bool useLocalTime)
        {
            if (filter == null)
                return true;

            var localDow = value.DayOfWeek;
            if (useLocalTime)
            {
                return ((filter.DowFilter == null || filter.DowFilter.IsValidLocal(value)) &&
                (filter.MonthFilter == null || filter.MonthFilter.IsValidLocal(value)));
            }

            return ((filter.DowFilter == null || filter.DowFilter.IsValid(value)) &&
                (filter.MonthFilter == null || filter.MonthFilter.IsValid(value)));
        }

        /// <summary>
        /// Moves delta whole years from the year start. Example: 2023-06-15 with delta 1 gives
        /// 2024-01-01.
        /// </summary>
        public DateTime NextLowerBound(DateTime dateTime, int delta)
        {
            return new DateTime(dateTime.Year + delta, 1, 1);
        }
        public DateTime NextUpperBound(DateTime dateTime, int delta)
        {
            return new DateTime(dateTime.Year + delta, 12, 31);
        }

        public DateTime FirstTimeForBar(DateTime dateTime, Aggregation aggregation)
        {
            return aggregation.TruncateDateTime(dateTime, DayOfWeek.Friday);
        }

        public DateTime LastTimeForBar(DateTime dateTime, Aggregation aggregation)
        {
            switch (aggregation.AggregationType)
            {
                case AggregationType.Monthly:
                case AggregationType.MonthlyAverage:
                    // Last calendar day of the month. Example: 2024-02-10 gives 2024-02-29.
                    return new DateTime(dateTime.Year, dateTime.Month, DateTime.DaysInMonth(dateTime.Year, dateTime.Month));
                case AggregationType.Weekly:
                case AggregationType.WeeklyAverage:
                    // The weekly bar ends on the Friday that DateTimeUtils.NextDoW returns for
                    // this date.
                    return DateTimeUtils.NextDoW(dateTime.Date, DayOfWeek.Friday);
                case AggregationType.Daily:
                    return dateTime.Date;
                default:
                    // Any aggregation other than daily, weekly or monthly, including their
                    // averages, is rejected.
                    throw new ArgumentException("Unsupported aggregation type for LastTime");
            }
        }

        public List<DateTime> GetTimesBetween(DateTime startTime, DateTime endTime)
        {
            // Steps with Aggregation.Annually rather than this class's day-based increment.
            return AggregationTraitsUtils.GetTimesBetween(startTime, endTime, Aggregation.Annually);
        }
        #endregion
    }
}
