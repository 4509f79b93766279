/*
 * One statistics period between Start and End. It holds byte totals for in, out and compressed in,
 * their differences as doubles, and message counts as int arrays keyed by string.
 */
using System;
using System.Collections.Generic;

namespace com.dallezo.jmaf.session {

    public interface SessionStatisticsInfo {
        DateTime Start { get; }
        DateTime End { get; }
        long TotalBytesIn { get; }
        long TotalBytesOut { get; }
        long TotalBytesInComp { get; }
        double BytesDiffIn { get; }
        double BytesDiffOut { get; }
        double BytesDiffInComp { get; }
        Dictionary<string, int[]> MessagesIn { get; }
        Dictionary<string, int[]> MessagesOut { get; }
    }
}
