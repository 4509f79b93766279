/*
 * Calendar arithmetic for period handling: moving a date to a given weekday, testing whether two
 * dates share a Sunday-based week, mapping a month to the first month of its quarter, and snapping
 * a date to its daily, weekly, monthly, quarterly or yearly period. The
 * MoveDateToAppropriatePeriod overloads first drop the time of day, then switch on Aggregation.
 * They either call the weekday helpers or build a first-of-period DateTime, and an unmatched
 * aggregation returns the bare date.
 */
using System;
using com.dallezo.jmaf.charts;

namespace LanriLia.CommonUtils
{
    public class DateUtils
    {

        public static DateTime GetNextFriday(DateTime t)
        {
            return GetNextWeekDay(t, DayOfWeek.Friday);
        }

        public static DateTime GetNextWeekDay(DateTime t, DayOfWeek weekDay)
        {
            // DayOfWeek runs from Sunday = 0 to Saturday = 6, so the difference is wrapped into 0
            // to 6 days forward. A date already on weekDay is returned unchanged. From Saturday to
            // Friday: 5 - 6 = -1, plus 7 = 6 days. The time of day is kept.
            int addendum = weekDay - t.DayOfWeek;
            if(addendum < 0)
            {
                addendum += 7;
            }

            return t + TimeSpan.FromDays(addendum);
        }

        /// <summary>
        /// Get the quarterly month month/contract month based on the given current month
        /// </summary>
        ///
        /// <param name="currentMonth">The current month</param>
        public static int GetQuarterlyMonth(int currentMonth)
        {
            // Maps each month to the first month of its quarter, so 8 gives 7. Values outside
            // 1..12 fall back to 1.
            switch(currentMonth)
            {
                case 1:
                case 2:
                case 3:
                    return 1;
                case 4:
                case 5:
                case 6:
                    return 4;
                case 7:
                case 8:
                case 9:
                    return 7;
                case 10:
                case 11:
                case 12:
                    return 10;
            }

            return 1;
        }

        /// <summary>
        /// Gives the same mapping as GetQuarterlyMonth (5 gives 4), but a month outside 1..12
        /// yields -1.
        /// </summary>
        public static int GetQuarter(int month)
        {
            if (month > 0 && month <= 12)
            {
                if (month <= 3) return 1;
                if (month <= 6) return 4;
                if (month <= 9) return 7;
                if (month <= 12) return 10;
            }

            return -1;
        }

        /// <summary>
        /// Give two dates check if they are in the same week 
        /// </summary>
        public static bool AreInSameWeek(DateTime pd, DateTime cd)
        {
            // Whole days since DateTime's zero, minus the weekday index, is the day number of that
            // week's Sunday. Dates match when they fall in the same Sunday-to-Saturday week, such
            // as a Wednesday and the Saturday after it.
            int w1 = (int)(pd.Date.Ticks / TimeSpan.TicksPerDay) - (int)pd.DayOfWeek;
            int w2 = (int)(cd.Date.Ticks / TimeSpan.TicksPerDay) - (int)cd.DayOfWeek;

            return w1 == w2;
        }

        // Move the day to the Friday of the current week
        public static DateTime MoveDayToCurrentWeekFriday(DateTime dateTime)
        {
            DayOfWeek day = dateTime.DayOfWeek;
            // Friday is 5, so Sunday moves forward 5 days and Saturday (6) moves back 1 day to the
            // Friday before it.
            int addDays = 5 - (int)day;

            dateTime = dateTime.AddDays(addDays);

            return dateTime;
        }

        // Move the day forward to the next occurrence of the specified day (or keep it if it already is that day)
        public static DateTime MoveDayToSpecificDay(DateTime dateTime, DayOfWeek day)
        {
            DayOfWeek dayOfWeek = dateTime.DayOfWeek;
            int addDays = (int)day - (int)dayOfWeek;

            // Negative differences wrap by 7, so the move is 0 to 6 days forward.
            dateTime = dateTime.AddDays(addDays < 0 ? (7 + addDays) : addDays);

            return dateTime;
        }

        // Move the day to the current week to the specified day
        public static DateTime MoveDayToCurrentWeekDay(DateTime dateTime, DayOfWeek day)
        {
            DayOfWeek d = dateTime.DayOfWeek;
            // There is no wrapping, so the result stays in the same Sunday-based week: Saturday to
            // Monday goes back 5 days.
            int addDays = (int)day - (int)d;

            dateTime = dateTime.AddDays(addDays);

            return dateTime;
        }

        public static DateTime MoveDateToAppropriatePeriod(Aggregation aggregation, DateTime date)
        {
            // Uses the forward-to-next-Friday rule for weekly aggregation.
            return MoveDateToAppropriatePeriod(aggregation, date, true);
        }

        public static DateTime MoveDateToAppropriatePeriod(Aggregation aggregation, DateTime date, bool weeklyOnNextFriday)
        {

            // Drops the time of day, so every result is at midnight.
            date = date.Date;

            if (aggregation == Aggregation.DAILY)
            {
                return date;
            }
            else if (aggregation == Aggregation.WEEKLY)
            {
                // The flag picks forward-only movement (Saturday goes to the next Friday) or
                // same-week movement (Saturday goes back to the previous Friday).
                return (weeklyOnNextFriday ? GetNextFriday(date) : MoveDayToCurrentWeekFriday(date));
            }
            else if (aggregation == Aggregation.MONTHLY)
            {
                return new DateTime(date.Year, date.Month, 1);
            }
            else if (aggregation == Aggregation.QUARTERLY)
            {
                // GetQuarter returns the quarter's first month, so 15 August becomes 1 July.
                return new DateTime(date.Year, GetQuarter(date.Month), 1);
            }
            else if (aggregation == Aggregation.YEARLY)
            {
                return new DateTime(date.Year, 1, 1);
            }

            return date;
        }

        public static DateTime MoveDateToAppropriatePeriod(Aggregation aggregation, DateTime date, DayOfWeek day)
        {
            return MoveDateToAppropriatePeriod(aggregation, date, day, true);
        }

        public static DateTime MoveDateToAppropriatePeriod(Aggregation aggregation, DateTime date, DayOfWeek day, bool weeklyOnNextSpecificDayInWeek)
        {

            date = date.Date;

            if (aggregation == Aggregation.DAILY)
            {
                return date;
            }
            else if (aggregation == Aggregation.WEEKLY)
            {
                // Same choice as the Friday overload but for any weekday: either 0 to 6 days
                // forward, or within the same Sunday-based week.
                return (weeklyOnNextSpecificDayInWeek ? MoveDayToSpecificDay(date, day)
                                                  : MoveDayToCurrentWeekDay(date, day));
            }
            else if (aggregation == Aggregation.MONTHLY)
            {
                return new DateTime(date.Year, date.Month, 1);
            }
            else if (aggregation == Aggregation.QUARTERLY)
            {
                return new DateTime(date.Year, GetQuarter(date.Month), 1);
            }
            else if (aggregation == Aggregation.YEARLY)
            {
                return new DateTime(date.Year, 1, 1);
            }

            return date;
        }

    }

}
