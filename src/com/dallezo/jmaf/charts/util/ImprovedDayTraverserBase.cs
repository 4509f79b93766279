using System;

namespace com.dallezo.jmaf.charts.util {

    /// <summary>
    /// Steps a time day by day over the days a series trades: a day in the day map that
    /// IsDateTraded accepts (by default, one that is not a holiday), or a day the trading day
    /// checker lists as traded outside the map. The time of day is kept; the cookie is not used.
    /// </summary>
    public abstract class ImprovedDayTraverserBase : TimeTraverser {
        private readonly int myDayMap;
        private readonly HolidayChecker myHolidayChecker;
        private readonly TradingDayChecker myTradingDayChecker;

        protected ImprovedDayTraverserBase(int firstWeekday, int lastWeekday, HolidayChecker holidayChecker, TradingDayChecker tradingDayChecker)
            : this(DayMap.GetDaysAsBits(firstWeekday, lastWeekday), holidayChecker, tradingDayChecker) {
        }

        protected ImprovedDayTraverserBase(int dayMap, HolidayChecker holidayChecker, TradingDayChecker tradingDayChecker) {
            myDayMap = dayMap;
            myHolidayChecker = holidayChecker;
            myTradingDayChecker = tradingDayChecker;
        }

        protected internal virtual bool IsDateTraded(DateTime t) {
            return myHolidayChecker == null || !myHolidayChecker.IsHoliday(t);
        }

        private bool IsDayUsed(DateTime t) {
            DateTime day = t.Date;
            if (DayMap.IsDayInMap(day, myDayMap))
                return IsDateTraded(day);
            return myTradingDayChecker != null && myTradingDayChecker.IsTradingDay(day);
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
