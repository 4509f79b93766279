/*
 * Measures how long code blocks take and aggregates the timings per call site.
 * TProfiler.BeginEvent captures the caller's file, member and line through compiler-supplied
 * attributes and starts a TProfilerEvent whose stopwatch runs from construction. Disposing or
 * committing the event stops it once and hands it to TProfiler.EndEvent. EndEvent finds or creates
 * the TProfilerRecord under the ID built from name, file and line, and feeds the elapsed time into
 * that record's TTimeSpanStatistics. All records live in one static dictionary shared by every
 * thread and guarded by a lock on the dictionary itself.
 */
using System;
using System.Collections.Generic;
using CU.Logger;
using System.Runtime.CompilerServices;


namespace CU.Core {
    internal class ProfilerUtil {
    }

    public class TTimeSpanStatistics {
        /// <summary>
        /// Min starts at TimeSpan.MaxValue so the first Add always replaces it; Max and Total start
        /// at zero.
        /// </summary>
        public TTimeSpanStatistics() { Min = TimeSpan.MaxValue; }

        public void Clear() {
            Max = Total = TimeSpan.Zero;
            Min = TimeSpan.MaxValue;
            SumSquares = 0;
            Count = 0;
        }
        public void Add(TimeSpan ts) {
            Total += ts;

            Min = (ts < Min) ? ts : Min;
            Max = (ts > Max) ? ts : Max;

            // Squares are kept in decimal because a tick count squared overflows long for spans
            // longer than about five minutes.
            SumSquares += (decimal)ts.Ticks * ts.Ticks;

            ++Count;
        }

        public TimeSpan Total { get; private set; }
        public TimeSpan Min { get; private set; }
        public TimeSpan Max { get; private set; }

        public long Count { get; private set; }
        public TimeSpan Avg { get { return calcAvg(Total, Count); } }
        public double StdDev { get { return calcStdDev(SumSquares, Total, Count); } }


        private decimal SumSquares;

        private static TimeSpan calcAvg(TimeSpan total, long count) {
            if(count <= 0) { return TimeSpan.Zero; }
            // Integer division truncates to whole ticks: 7 ticks over 2 samples gives 3.
            return TimeSpan.FromTicks(total.Ticks / count);
        }
        /// <summary>
        /// Population standard deviation, computed as the square root of the mean square minus the
        /// squared mean, with the mean truncated to whole ticks. Samples of 10 and 30 ticks give
        /// 1000/2 = 500 and a mean of 20, so 500 - 400 = 100 and the result is 10. Returns NaN when
        /// nothing was added.
        /// </summary>
        private static double calcStdDev(decimal sumSquares, TimeSpan total, long count) {
            if(count <= 0) { return double.NaN; }

            long avgTicks = total.Ticks / count;
            double avgSquare = (double)avgTicks * avgTicks;

            return Math.Sqrt((double)(sumSquares / count) - avgSquare);
        }
    }

    public class TProfilerRecord {
        private TTimeSpanStatistics myData = new TTimeSpanStatistics();

        public TProfilerRecord(string name, string callerFilePath, int callerLineNumber, string callerMemberName) {
            Name = name;
            CallerFilePath = callerFilePath;
            CallerLineNumber = callerLineNumber;
            CallerMemberName = callerMemberName;
            // The member name is left out of the ID, so records are told apart by name, file and
            // line only.
            ID = ComposeID(name, callerFilePath, CallerLineNumber);
        }

        public string ID { get; private set; }
        public string Name { get; private set; }
        public string CallerMemberName { get; private set; }
        public int CallerLineNumber { get; private set; }
        public string CallerFilePath { get; private set; }

        public void Clear() { myData.Clear(); }
        public void Add(TimeSpan ts) { myData.Add(ts); }

        public bool IsEmpty { get { return Count == 0; } }
        public TimeSpan Total { get { return myData.Total; } }
        public long Count { get { return myData.Count; } }
        public TimeSpan Min { get { return myData.Min; } }
        public TimeSpan Max { get { return myData.Max; } }
        public TimeSpan Avg { get { return myData.Avg; } }
        public TimeSpan StdDev { get { return TimeSpan.FromTicks((long)myData.StdDev); } }

        public string StrID { get { return ComposeID(Name, CallerFilePath, CallerLineNumber); } }
        public string StrValues { get {
            // Timings are shown in milliseconds with tab-separated fields, e.g. Count:2; Avg:20ms;
            // StdDev:10ms.
            if (!IsEmpty) { return string.Format("Count:{0};\tAvg:{1}ms;\tStdDev:{2}ms", Count, Avg.TotalMilliseconds, StdDev.TotalMilliseconds); }
            return "Empty";
        }}

        private static string safeString(string s) {
            if (!string.IsNullOrEmpty(s)) { return s; }
            return string.Empty;
        }
        public static string ComposeID(string name, string callerFilePath, int callerLineNumber) {
            return string.Format("{0}:{1}:{2}", safeString(name), callerFilePath, callerLineNumber);
        }
    }

    /// <summary>
    /// Reads straight through to the linked record on each access, so values are live rather than a
    /// copy, and these reads take no lock; Link repoints the view to another record.
    /// </summary>
    public class TProfilerRecordView {
        public TProfilerRecordView(TProfilerRecord rec) { Link(rec); }

        public void Link(TProfilerRecord rec) {
            myRecord = rec;
        }

        public string Name { get { return myRecord.Name; } }
        public TimeSpan Total { get { return myRecord.Total; } }
        public TimeSpan Min { get { return myRecord.Min; } }
        public TimeSpan Max { get { return myRecord.Max; } }
        public TimeSpan Avg { get { return myRecord.Avg; } }
        public TimeSpan StdDev { get { return myRecord.StdDev; } }
        public Int64 Count { get { return myRecord.Count; } }
        public string StrValues { get { return myRecord.StrValues; } }
        public string StrID { get { return myRecord.StrID; } }

        private TProfilerRecord myRecord;
    }

    public class TProfilerEvent : IProfilerEvent, IDisposable {
        public TProfilerEvent(String name, string callerFilePath, int callerLineNumber, string callerMemberName) {
            myID = TProfilerRecord.ComposeID(name, callerFilePath, callerLineNumber);
            myName = name;
            myCallerFilePath = callerFilePath;
            myCallerLineNumber = callerLineNumber;
            myCallerMemberName = callerMemberName;
            myIsActive = true;
            myStopWatch = new TStopWatch();
        }

        public void Dispose() {
            Commit();
        }

        public bool Commit() {
            if (!myIsActive) { return false; } // already committed or cancelled
            // Elapsed is captured before EndEvent so the record receives the time up to this
            // commit.
            myElapsed = myStopWatch.ElapsedTimeSpan;
            TProfiler.EndEvent(this);
            myIsActive = false;
            return true;
        }
        /// <summary>
        /// Only clears the active flag, so a later Dispose or Commit records nothing and Elapsed
        /// stays zero.
        /// </summary>
        public void Cancel() { myIsActive = false; }

        public string ID { get { return myID; } }
        public string Name { get { return myName; } }
        public string CallerFilePath { get { return myCallerFilePath; } }
        public int CallerLineNumber { get { return myCallerLineNumber; } }
        public string CallerMemberName { get { return myCallerMemberName; } }

        public bool IsActive { get { return myIsActive; } }
        public TimeSpan Elapsed { get { return myElapsed; } }

        private TStopWatch myStopWatch;
        private TimeSpan myElapsed;

        // A-la immutable:
        private string myID;
        private String myName;
        private string myCallerFilePath;
        private string myCallerMemberName;
        private int myCallerLineNumber;
        bool myIsActive; // profiling block is currently in progress
    }

    public class TProfiler {
        private static Dictionary<string, TProfilerRecord> ourRecords = new Dictionary<string, TProfilerRecord>();

        /// <summary>
        /// The compiler fills the caller parameters at the call site, so callers normally pass at
        /// most a name.
        /// </summary>
        public static IProfilerEvent BeginEvent(String name = null, [CallerFilePath] string callerFilePath = null, [CallerMemberName] string callerMemberName = null, [CallerLineNumber] int callerLineNumber = 0) {
            return new TProfilerEvent(name, callerFilePath, callerLineNumber, callerMemberName);
        }
        public static void EndEvent(IProfilerEvent ev) {
            // EndEvent, Records and ClearAll all take the same lock on the dictionary.
            lock (ourRecords) {
                // findOrCreateRecord touches the dictionary without locking, so it must run only
                // inside this lock. A record created here keeps the name and member of the first
                // event that reached it.
                TProfilerRecord rec = findOrCreateRecord(ev);
                rec.Add(ev.Elapsed);
            }
        }

        /// <summary>
        /// Returns a snapshot of the records, taken under the lock, so it can be enumerated while
        /// another thread ends an event.
        /// </summary>
        public static IEnumerable<TProfilerRecord> Records { get { lock (ourRecords) { return new List<TProfilerRecord>(ourRecords.Values); } } }
        /// <summary>
        /// Lazy: the snapshot is taken when enumeration starts, and each view wraps a live record.
        /// </summary>
        public static IEnumerable<TProfilerRecordView> RecordViews { get {
            foreach (TProfilerRecord rec in Records) { yield return new TProfilerRecordView(rec); }
        }}

        /// <summary>
        /// Removes the records from the dictionary only; record objects already handed out keep
        /// their values.
        /// </summary>
        public static void ClearAll() { lock (ourRecords) { ourRecords.Clear(); } }

        private static TProfilerRecord findRecord(IProfilerEvent ev) {
            TProfilerRecord ret;
            if (!ourRecords.TryGetValue(ev.ID, out ret)) { return null; }
            return ret;
        }
        private static TProfilerRecord findOrCreateRecord(IProfilerEvent ev) {
            TProfilerRecord ret;
            if (!ourRecords.TryGetValue(ev.ID, out ret)) {
                ret = new TProfilerRecord(ev.Name, ev.CallerFilePath, ev.CallerLineNumber, ev.CallerMemberName);
                ourRecords.Add(ev.ID, ret);
            }
            return ret;
        }
    }

    public class TProfilerTest {
        private static void fn1() {
            using (TProfiler.BeginEvent()) {
                System.Threading.Thread.Sleep(55);
            }
        }
        private static void fn2() {
            using (TProfiler.BeginEvent()) {
                System.Threading.Thread.Sleep(25);
            }
        }
        private static void fn3() {
            using (TProfiler.BeginEvent()) {
                fn1();
                fn2();
            }
        }

        /// <summary>
        /// fn1 and fn2 are timed at their own call sites whether called directly or from fn3. After
        /// the loop, the fn1 and fn2 records hold 20 samples each and fn3 holds 10, with fn3's time
        /// including both nested sleeps, about 80 ms per call.
        /// </summary>
        public static void Execute() {
            using (Log.GetAutoBlock("Profiler Test")) {
                Log.Write("Execution Start");

                for (int i = 0; i < 10; ++i) {
                    fn1();
                    fn2();
                    fn3();
                }

                Log.Write("Execution End");

                // Records are not cleared here, so repeated runs keep adding to the same records,
                // alongside any other records in the process.
                foreach (TProfilerRecord rec in TProfiler.Records) {
                    using (Log.GetAutoBlock(rec.StrID)) { Log.Write(rec.StrValues); }
                }
            }
        }
    }
}
