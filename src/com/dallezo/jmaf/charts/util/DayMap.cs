using System;

namespace com.dallezo.jmaf.charts.util {

    /// <summary>
    /// Week days as ints (0 = Sunday .. 6 = Saturday) and sets of them as bit maps: bit n stands
    /// for day n, so Monday to Friday is 0x3E.
    /// </summary>
    public static class DayMap {
        public const int MINUTES_PER_WEEK = 7 * 24 * 60;

        public static int DOWToInt(DayOfWeek dayOfWeek) {
            return (int)dayOfWeek;
        }

        public static int GetDayAsBits(int day) {
            return 1 << (day % 7);
        }

        /// <summary>The days from startDay to endDay inclusive, wrapping past Saturday (Friday..Monday = Fri, Sat, Sun, Mon).</summary>
        public static int GetDaysAsBits(int startDay, int endDay) {
            if (endDay < startDay)
                endDay += 7;
            int dayMap = 0;
            for (int day = startDay; day <= endDay; day++)
                dayMap |= GetDayAsBits(day);
            return dayMap;
        }

        public static bool IsDayInMap(DateTime date, int dayMap) {
            return (GetDayAsBits(DOWToInt(date.DayOfWeek)) & dayMap) != 0;
        }
    }
}
