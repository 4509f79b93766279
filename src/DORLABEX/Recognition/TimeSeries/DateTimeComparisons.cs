using DORLABEX.Core;
using System;
using System.Globalization;

namespace DORLABEX.Recognition.TimeSeries
{
    /// <summary>
    /// Comparers that order two timestamps by one period granularity, returning negative, zero or
    /// positive like DateTime.Compare; each level only consults finer fields when all coarser ones
    /// are equal.
    /// </summary>
    internal static class DateTimeComparisons
    {
        public static int YearComparison(DateTime fst, DateTime snd)
        {
            return fst.Year - snd.Year;
        }

        public static int MonthComparison(DateTime fst, DateTime snd)
        {
            var d = YearComparison(fst, snd);
            if (d == 0)
                d = fst.Month - snd.Month;
            return d;
        }

        /// <summary>
        /// Weeks are ISO-style (Monday start, first four-day week), and the year compared is the
        /// year the week belongs to, so a date in early January that belongs to week 52 or 53
        /// compares with that week number inside the previous year.
        /// </summary>
        public static int WeekComparison(DateTime fst, DateTime snd)
        {
            var d = YearComparison(WeekThursday(fst), WeekThursday(snd));
            if (d == 0)
            {
                // Week numbers run 1 to 53, so the difference stays small; zero means same week of
                // the same week-year.
                var fw = CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(WeekThursday(fst), CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
                var sw = CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(WeekThursday(snd), CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
                d = fw - sw;
            }
            return d;
        }

        private static DateTime WeekThursday(DateTime t)
        {
            return t.AddDays(3 - ((int)t.DayOfWeek + 6) % 7);
        }

        public static int DayComparison(DateTime fst, DateTime snd)
        {
            var d = MonthComparison(fst, snd);
            if (d == 0)
                d = fst.Day - snd.Day;
            return d;
        }

        public static int HourComparison(DateTime fst, DateTime snd)
        {
            var d = DayComparison(fst, snd);
            if (d == 0)
                d = fst.Hour - snd.Hour;
            return d;
        }

        public static int MinuteComparison(DateTime fst, DateTime snd)
        {
            var d = HourComparison(fst, snd);
            if (d == 0)
                d = fst.Minute - snd.Minute;
            return d;
        }

        public static int SecondComparison(DateTime fst, DateTime snd)
        {
            var d = MinuteComparison(fst, snd);
            if (d == 0)
                d = fst.Second - snd.Second;
            return d;
        }

        /// <summary>
        /// Only as fine as milliseconds; two times differing by ticks below a millisecond compare
        /// equal.
        /// </summary>
        public static int MillisecondComparisons(DateTime fst, DateTime snd)
        {
            var d = SecondComparison(fst, snd);
            if (d == 0)
                d = fst.Millisecond - snd.Millisecond;
            return d;
        }
    }
}
