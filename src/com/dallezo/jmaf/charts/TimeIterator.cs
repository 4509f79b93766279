/*
 * Cursor over times that steps both ways, reads its time with GetTime and copies itself with
 * MakeCopy.
 */
using System;

namespace com.dallezo.jmaf.charts {

    public interface TimeIterator {
        void Increment();
        void Decrement();

        DateTime GetTime();

        TimeIterator MakeCopy();
    }
}
