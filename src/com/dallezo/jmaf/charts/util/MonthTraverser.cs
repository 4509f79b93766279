using System;

namespace com.dallezo.jmaf.charts.util {

    /// <summary>Steps a time from the first day of one month to the first day of the next or previous.</summary>
    public class MonthTraverser : TimeTraverser {

        public virtual Int32 Increment(ref DateTime t, Int32 cookie) {
            t = new DateTime(t.Year, t.Month, 1).AddMonths(1);
            return cookie;
        }

        public virtual Int32 Decrement(ref DateTime t, Int32 cookie) {
            t = new DateTime(t.Year, t.Month, 1).AddMonths(-1);
            return cookie;
        }

        public virtual Int32 SetToSmallerOrEqualTime(ref DateTime t, DateTime reference) {
            t = new DateTime(reference.Year, reference.Month, 1);
            return 0;
        }
    }
}
