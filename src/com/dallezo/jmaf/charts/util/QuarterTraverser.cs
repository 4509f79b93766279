using System;

namespace com.dallezo.jmaf.charts.util {

    /// <summary>Steps a time from the first day of one quarter to the first day of the next or previous.</summary>
    public class QuarterTraverser : TimeTraverser {

        private static DateTime QuarterStart(DateTime t) {
            return new DateTime(t.Year, (t.Month - 1) / 3 * 3 + 1, 1);
        }

        public virtual Int32 Increment(ref DateTime t, Int32 cookie) {
            t = QuarterStart(t).AddMonths(3);
            return cookie;
        }

        public virtual Int32 Decrement(ref DateTime t, Int32 cookie) {
            t = QuarterStart(t).AddMonths(-3);
            return cookie;
        }

        public virtual Int32 SetToSmallerOrEqualTime(ref DateTime t, DateTime reference) {
            t = QuarterStart(reference);
            return 0;
        }
    }
}
