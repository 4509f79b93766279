using System;

namespace com.dallezo.jmaf.charts.util {

    /// <summary>Steps a time from the first day of one year to the first day of the next or previous.</summary>
    public class YearTraverser : TimeTraverser {

        public virtual Int32 Increment(ref DateTime t, Int32 cookie) {
            t = new DateTime(t.Year + 1, 1, 1);
            return cookie;
        }

        public virtual Int32 Decrement(ref DateTime t, Int32 cookie) {
            t = new DateTime(t.Year - 1, 1, 1);
            return cookie;
        }

        public virtual Int32 SetToSmallerOrEqualTime(ref DateTime t, DateTime reference) {
            t = new DateTime(reference.Year, 1, 1);
            return 0;
        }
    }
}
