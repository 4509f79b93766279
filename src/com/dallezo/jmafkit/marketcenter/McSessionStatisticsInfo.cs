/*
 * Holds one reporting interval produced by McSessionStatistics: its Start and End times,
 * cumulative byte totals, the byte deltas for the interval, and per-message counts keyed by
 * message name.
 */
using System;
using System.Collections.Generic;
using com.dallezo.jmaf.session;

namespace com.dallezo.jmafkit.marketcenter {

  public class McSessionStatisticsInfo : SessionStatisticsInfo {
    public McSessionStatisticsInfo() {
      MessagesIn = new Dictionary<string, int[]>();
      MessagesOut = new Dictionary<string, int[]>();
    }

    public DateTime Start { get; internal set; }

    public DateTime End { get; internal set; }

    public double BytesDiffIn { get; internal set; }

    public double BytesDiffOut { get; internal set; }
    public double BytesDiffInComp { get; internal set; }

    /// <summary>
    /// Each value holds two counts for that message name in the interval. Names with no new
    /// messages are absent.
    /// </summary>
    public Dictionary<string, int[]> MessagesIn { get; internal set; }

    public Dictionary<string, int[]> MessagesOut { get; internal set; }

    public long TotalBytesIn { get; internal set; }

    public long TotalBytesInComp { get; internal set; }

    public long TotalBytesOut { get; internal set; }
  }
}
