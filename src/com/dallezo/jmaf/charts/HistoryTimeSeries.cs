/*
 * A TimeSeries that also reports the start time, end time and bar count that were requested.
 */
using System;

namespace com.dallezo.jmaf.charts {

    public interface HistoryTimeSeries : TimeSeries {

        DateTime RequestedStartTime { get; }

        DateTime RequestedEndTime { get; }

        Int32 RequestedNBars { get; }
    }
}
