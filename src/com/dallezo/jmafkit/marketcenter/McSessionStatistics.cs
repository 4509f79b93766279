/*
 * Samples session-wide traffic counters once a second and reports the change since the previous
 * sample to registered listeners. StartUpdates creates a one-second auto-reset timer whose ticks
 * call ResetAndNotifyListeners, and StopUpdates disposes the timer and drops every listener. Each
 * tick copies McSession's static byte totals, per-code message counters and named counters under
 * McSession's two stats locks. It subtracts the previous copy kept in the myLast fields and
 * publishes the result as an McSessionStatisticsInfo. A static constructor builds the
 * byte-code-to-name tables that label the per-code counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Timers;
using com.dallezo.jmaf.session;
using DalleZo.Utility;

namespace com.dallezo.jmafkit.marketcenter {
  public class McSessionStatistics : SessionStatistics {
    /// <summary>
    /// Runs once before the type is first used, so both name tables are filled before any tick
    /// reads them.
    /// </summary>
    static McSessionStatistics() {
      BuildMessagesDictionary();
    }

    /// <summary>
    /// Baseline of the last snapshot, indexed by message code byte with two counters per code. It
    /// starts all zero, so the first tick reports everything counted so far.
    /// </summary>
    private uint[,] myLastInStats = new uint[256,2];
    private uint[,] myLastOutStats = new uint[256,2];
    /// <summary>
    /// Baseline for counters keyed by name rather than code. A key missing here is treated as
    /// starting from zero.
    /// </summary>
    private Dictionary<string, uint[]> myLastOtherInStats = new Dictionary<string, uint[]>();
    private Dictionary<string, uint[]> myLastOtherOutStats = new Dictionary<string, uint[]>();
    private readonly List<SessionStatisticsListener> myListeners = new List<SessionStatisticsListener>();
    private Timer myTimer;
    private long myLastTotalIn;
    private long myLastTotalOut;
    private long myLastTotalInComp;
    /// <summary>
    /// Once BuildMessagesDictionary has run, these map every byte 0–255 to a display name, so
    /// indexing them by any code cannot miss.
    /// </summary>
    internal static Dictionary<byte, string> ServerToClientMessages;
    internal static Dictionary<byte, string> ClientToServerMessages;

    public McSessionStatistics() {
    }

    public void StartUpdates() {
      lock (this) {
        if (myTimer == null) {
          myTimer = new Timer(1000);
          // Elapsed events are marshalled through this object, so OnTimerElapsed and the listener
          // callbacks run wherever it dispatches them.
          myTimer.SynchronizingObject = MessageQueuePoster.SynchronizingObject;
          myTimer.AutoReset = true;
          myTimer.Elapsed += OnTimerElapsed;
          myTimer.Start();
        }
      }
    }

    public void StopUpdates() {
      lock (this) {
        if (myTimer != null) {
          myTimer.Stop();
          myTimer.Dispose();
          myTimer = null;
          // Because the listeners are cleared here, anyone who wants reports after a restart must
          // register again.
          myListeners.Clear();
        }
      }
    }

    private void OnTimerElapsed(object sender, ElapsedEventArgs e) {
      ResetAndNotifyListeners();
    }

    public void AddActiveSessionStatisticsListener(SessionStatisticsListener listener) {
      lock (this) {
        // Duplicate registrations are ignored, so each listener is called once per tick.
        if (!myListeners.Contains(listener))
          myListeners.Add(listener);
      }
    }

    public void RemoveActiveSessionStatisticsListener(SessionStatisticsListener listener) {
      lock (this) {
        if (myListeners.Contains(listener))
          myListeners.Remove(listener);
      }
    }

    private void ResetAndNotifyListeners() {
      long totalIn;
      long totalOut;
      long totalInComp;
      uint[,] currInStats;
      uint[,] currOutStats;
      Dictionary<string, uint[]> myCurrentOtherInStats = new Dictionary<string, uint[]>();
      Dictionary<string, uint[]> myCurrentOtherOutStats = new Dictionary<string, uint[]>();
      DateTime end;
      // The interval starts at the timestamp the previous tick stored, so consecutive reports
      // cover adjoining spans.
      DateTime start = McSession.ourStatsTimestamp;
      lock (this) {
        // Both McSession locks are held while copying, so the totals, arrays and named counters
        // all come from the same moment.
        lock (McSession.ourStatsLockerIn) {
          lock (McSession.ourStatsLockerOut) {
            end = DateTime.UtcNow;
            McSession.ourStatsTimestamp = end;
            totalIn = McSession.ourInTotal;
            totalOut = McSession.ourOutTotal;
            totalInComp = McSession.ourInTotalCompressed;
            currInStats = (uint[,]) McSession.ourInStats.Clone();
            currOutStats = (uint[,]) McSession.ourOutStats.Clone();
            // Copies the dictionary and its uint[] values so they stay frozen as a baseline.
            myCurrentOtherInStats = McSession.ourOtherInStats.ToDictionary(x => x.Key, x => (uint[]) x.Value.Clone());
            myCurrentOtherOutStats = McSession.ourOtherOutStats.ToDictionary(x => x.Key, x => (uint[]) x.Value.Clone());
          }
        }
        McSessionStatisticsInfo info = new McSessionStatisticsInfo();
        info.TotalBytesIn = totalIn;
        info.TotalBytesOut = totalOut;
        info.TotalBytesInComp = totalInComp;
        // Totals are cumulative, and the diffs are this interval's traffic. For example, a last
        // total of 10000 and a current total of 10450 give 450.
        info.BytesDiffIn = (totalIn - myLastTotalIn);
        info.BytesDiffOut = (totalOut - myLastTotalOut);
        info.BytesDiffInComp = (totalInComp - myLastTotalInComp);
        info.Start = start;
        info.End = end;
        int[,] messagesIn = new int[256,2];
        int[,] messagesOut = new int[256,2];
        for (int i = 0; i < 256; ++i) {
          // The subtraction is done in uint and then cast, so a counter that wrapped past
          // uint.MaxValue still yields the small positive step. For example, last 4294967290 and
          // now 4 give 10.
          messagesIn[i, 0] = (int) (currInStats[i, 0] - myLastInStats[i, 0]);
          messagesIn[i, 1] = (int) (currInStats[i, 1] - myLastInStats[i, 1]);
          messagesOut[i, 0] = (int) (currOutStats[i, 0] - myLastOutStats[i, 0]);
          messagesOut[i, 1] = (int) (currOutStats[i, 1] - myLastOutStats[i, 1]);
          // A code is reported only if its first counter rose, under the name from the static
          // tables. Codes with no new messages are left out of the dictionary.
          if (messagesIn[i, 0] > 0)
            info.MessagesIn[ServerToClientMessages[(byte) i]] = new[] { messagesIn[i, 0], messagesIn[i, 1] };
          if (messagesOut[i, 0] > 0)
            info.MessagesOut[ClientToServerMessages[(byte) i]] = new[] { messagesOut[i, 0], messagesOut[i, 1] };
        }

        // Named keys with new messages in this interval are reported with their per-interval
        // delta.
        foreach (var kvIn in myCurrentOtherInStats) {
          var key = kvIn.Key;
          uint[] last;
          if (!myLastOtherInStats.TryGetValue(key, out last))
            last = new uint[2];
          if ((int) (kvIn.Value[0] - last[0]) > 0) {
            info.MessagesIn[key] = new[] { (int)(kvIn.Value[0] - last[0]), (int)(kvIn.Value[1] - last[1]) };
          }
        }
        foreach (var kvOut in myCurrentOtherOutStats) {
          var key = kvOut.Key;
          uint[] last;
          if (!myLastOtherOutStats.TryGetValue(key, out last))
            last = new uint[2];
          if ((int) (kvOut.Value[0] - last[0]) > 0) {
            info.MessagesOut[key] = new[] { (int)(kvOut.Value[0] - last[0]), (int)(kvOut.Value[1] - last[1]) };
          }
        }

        myLastTotalIn = totalIn;
        myLastTotalOut = totalOut;
        myLastTotalInComp = totalInComp;
        myLastInStats = (uint[,]) currInStats.Clone();
        myLastOutStats = (uint[,]) currOutStats.Clone();
        // The copies frozen under the lock serve directly as the next baseline.
        myLastOtherInStats = myCurrentOtherInStats;
        myLastOtherOutStats = myCurrentOtherOutStats;
        // Iterating over a copy lets a listener add or remove listeners inside its callback
        // without breaking the loop. lock(this) is re-entrant for the same thread.
        foreach (SessionStatisticsListener listener in myListeners.ToList()) {
          listener.OnSessionStatisticsChaged(info);
        }
      }
    }

    /// <summary>
    /// Names each message code by reflecting over the public static fields of ClientToServer and
    /// ServerToClient. Each field's value is unboxed as a byte, and if two fields share a value,
    /// the field enumerated later keeps the name.
    /// </summary>
    private static void BuildMessagesDictionary() {
      ServerToClientMessages = new Dictionary<byte, string>();
      ClientToServerMessages = new Dictionary<byte, string>();
      var fields = typeof (ClientToServer).FindMembers(MemberTypes.Field,
        BindingFlags.Public | BindingFlags.Static, null, null);
      foreach (var field in fields) {
        byte val = (byte)typeof(ClientToServer).GetField(field.Name).GetValue(null);
        ClientToServerMessages[val] = field.Name;
      }
      fields = typeof (ServerToClient).FindMembers(MemberTypes.Field,
        BindingFlags.Public | BindingFlags.Static, null, null);
      foreach (var field in fields) {
        byte val = (byte)typeof(ServerToClient).GetField(field.Name).GetValue(null);
        ServerToClientMessages[val] = field.Name;
      }
      // Codes with no named field get a generic label, e.g. code 200 becomes "Other [200]".
      for (int i = 0; i < 256; ++i) {
        if (!ServerToClientMessages.ContainsKey((byte)i))
          ServerToClientMessages[(byte)i] = "Other [" + i + "]";
        if (!ClientToServerMessages.ContainsKey((byte)i))
          ClientToServerMessages[(byte)i] = "Other [" + i + "]";
      }
      // These fixed assignments run last, so they override whatever name reflection or the generic
      // fill gave those codes.
      ClientToServerMessages[6] = "PingRp";
      ClientToServerMessages[7] = "Other [7]";
      ServerToClientMessages[1] = "Other [1]";
      ServerToClientMessages[2] = "Other [2]";
      ServerToClientMessages[4] = "Other [4]";
      ServerToClientMessages[6] = "PingRq";
      ServerToClientMessages[13] = "Other [13]";
      ServerToClientMessages[71] = "Other [71]";
    }
  }
}
