/*
 * Gives the bar count and the DateTime of a bar by index.
 */
using System;

namespace com.dallezo.jmaf.charts.util {

    public interface TickTraverserDataSupplier {
        Int32 BarCount { get; }

        DateTime GetDateTimeOf(int bar);
    }
}
