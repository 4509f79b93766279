/*
 * Measures wall-clock time since a start moment taken from DateTime.UtcNow. TCountdown adds a
 * fixed period and reports whether it has run out and how much of it remains.
 */
using System;

namespace CU.Core {
public class TStopWatch {
    private DateTime myStartDateTime;


    public TStopWatch() { myStartDateTime = DateTime.UtcNow; }

    public void Restart() { myStartDateTime = DateTime.UtcNow; }

    public void MoveStart(DateTime nextStart) { myStartDateTime = nextStart; }
    /// <summary>
    /// Moves the start only forward and never past now. An earlier or equal time returns false
    /// quietly; a future time is reported through DebugUtil.Failed and also returns false.
    /// </summary>
    public bool MoveStartForward(DateTime nextStart) {
        if (nextStart <= myStartDateTime) { return false; }
        if (nextStart > DateTime.UtcNow) { DebugUtil.Failed(); return false; }
        myStartDateTime = nextStart;
        return true;
    }

    public TimeSpan ElapsedTimeSpan { get { return getElapsedTimeSpan(); } }
    public double ElapsedMs { get { return ElapsedTimeSpan.TotalMilliseconds; } }
    public double ElapsedSeconds { get { return ElapsedTimeSpan.TotalSeconds; } }
    public double ElapsedMinutes { get { return ElapsedTimeSpan.TotalMinutes; } }


    /// <summary>
    /// Each read takes the clock anew, so two properties read one after the other see slightly
    /// different elapsed times.
    /// </summary>
    private TimeSpan getElapsedTimeSpan() {
        DateTime nextDT = DateTime.UtcNow;
        TimeSpan elapsedTimeSpan = nextDT - myStartDateTime;
        DebugUtil.Verify(elapsedTimeSpan.TotalMilliseconds >= 0d);
        return elapsedTimeSpan;
    }
}

public class TCountdown : TStopWatch {
    private TimeSpan myCountdownPeriod;


    public TCountdown(TimeSpan countdownPeriod) : base() { myCountdownPeriod = countdownPeriod; }
    public TCountdown(Int32 countdownPeriodMS) : base() { myCountdownPeriod = TimeSpan.FromMilliseconds(countdownPeriodMS); }

    /// <summary>
    /// The variants differ only at the exact boundary: with a 100 ms period and exactly 100 ms
    /// elapsed, IsExpiredGE is true and IsExpiredGT is false.
    /// </summary>
    public bool IsExpiredGE { get { return (ElapsedTimeSpan >= myCountdownPeriod); } }
    public bool IsExpiredGT { get { return (ElapsedTimeSpan > myCountdownPeriod); } }
    public bool IsExpired { get { return (IsExpiredGE); } }

    public TimeSpan CountdownPeriod { get { return myCountdownPeriod; } }
    public double CountdownPeriodMS { get { return myCountdownPeriod.TotalMilliseconds; } }

    /// <summary>
    /// Goes negative once the period has passed.
    /// </summary>
    public TimeSpan RemainingTimeSpan { get { return (myCountdownPeriod - ElapsedTimeSpan); } }
    public double RemainingMs { get { return RemainingTimeSpan.TotalMilliseconds; } }
}

} // namespace CU.Core
