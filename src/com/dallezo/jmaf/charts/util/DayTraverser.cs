using System;

namespace com.dallezo.jmaf.charts.util {

    /// <summary>
    /// Steps a time day by day over the week days from firstWeekday to lastWeekday (DayMap ints),
    /// skipping holidays; the time of day is kept and the cookie is not used.
    /// </summary>
    public class DayTraverser : TimeTraverser {
        private readonly int myDayMap;
        private readonly HolidayChecker myHolidayChecker;

        public DayTraverser(int firstWeekday, int lastWeekday, HolidayChecker holidayChecker) {
            myDayMap = DayMap.GetDaysAsBits(firstWeekday, lastWeekday);
            myHolidayChecker = holidayChecker;
        }

        private bool IsDayUsed(DateTime t) {
            return DayMap.IsDayInMap(t, myDayMap) && (myHolidayChecker == null || !myHolidayChecker.IsHoliday(t.Date));
        }

        public virtual Int32 Increment(ref DateTime t, Int32 cookie) {
            do {
                t = t.AddDays(1);
            } while (!IsDayUsed(t));
            return cookie;
        }

        public virtual Int32 Decrement(ref DateTime t, Int32 cookie) {
            do {
                t = t.AddDays(-1);
            } while (!IsDayUsed(t));
            return cookie;
        }

        public virtual Int32 SetToSmallerOrEqualTime(ref DateTime t, DateTime reference) {
            t = reference.Date;
            while (!IsDayUsed(t))
                t = t.AddDays(-1);
            return 0;
        }
    }
}
