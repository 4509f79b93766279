/*
 * Moves a DateTime in place through ref, passing in an Int32 cookie and returning one at each
 * step.
 */
using System;

namespace com.dallezo.jmaf.charts.util {

    public interface TimeTraverser {
        Int32 Increment(ref DateTime t, Int32 cookie);
        Int32 Decrement(ref DateTime t, Int32 cookie);

        Int32 SetToSmallerOrEqualTime(ref DateTime t, DateTime reference);
    }
}
