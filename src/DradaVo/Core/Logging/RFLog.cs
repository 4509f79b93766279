/*
 * Supplies console, ListBox and file log sinks plus RFLogEvent, the fan-out RFLogger keeps per
 * channel. Producers may call Append and Clear from any thread. Each sink guards its pending queue
 * with lock(this). Where a sink is throttled, a WinForms Timer drains that queue on the UI
 * thread's Tick. Constructors register with RFLogger.Instance by default and Dispose unregisters,
 * so a sink only receives lines between those two calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Text;


namespace DradaVo.Core.Logging
{
    // custom targets

    public class RFLogTarget_CMD : ILogTarget, IDisposable
    {
        bool myPendingClear = false;
        List<string> myPendingItems = new List<string>();
        /// <summary>
        /// Non-null exactly while throttled; IsThrottled and FlushInterval both derive their answer
        /// from it.
        /// </summary>
        Timer myTimer = null;

        /// <summary>
        /// flushInterval is in milliseconds; 0 or a negative value leaves the target unthrottled,
        /// so every Append writes at once.
        /// </summary>
        public RFLogTarget_CMD(int flushInterval = 0, bool autoRegister = true)
        {
            if(autoRegister)
                RFLogger.Instance.AddLogTarget(this);
            initTimer(flushInterval);
        }


        /// <summary>
        /// deinitTimer already flushes when a timer existed; the extra Flush makes sure queued
        /// lines are written before the target leaves RFLogger.
        /// </summary>
        public void Dispose()
        {
            deinitTimer();
            Flush();
            RFLogger.Instance.RemoveLogTarget(this);
        }

        public bool IsLogging { get { return true; } }

        public void Clear()
        {
           
        }

        public void Append(string line)
        {
            // Unthrottled lines skip both the queue and the lock and reach the console on the
            // caller's thread.
            if(!IsThrottled)
            {
                directWrite(line);
            }
            else
            {
                lock(this)
                {
                    myPendingItems.Add(line);
                }
            }
        }

        public void Append(string[] lines)
        {
            if(!IsThrottled)
            {
                directWrite(lines);
            }
            else
            {
                lock(this)
                {
                    myPendingItems.AddRange(lines);
                }
            }
        }

        /// <summary>
        /// Calling deinitTimer first writes out anything queued under the old timer, so changing
        /// the interval loses no line; e.g. FlushInterval = 0 flushes the queue and switches to
        /// direct writes.
        /// </summary>
        void initTimer(int flushInterval)
        {
            deinitTimer();
            if(flushInterval > 0)
            {
                myTimer = new Timer();
                myTimer.Interval = flushInterval;
                myTimer.Tick += OnGuiTimer;
                myTimer.Start();
            }
        }

        void deinitTimer()
        {
            if(myTimer != null)
            {
                myTimer.Stop();
                myTimer.Dispose();
                myTimer = null;
                Flush();
            }
        }

        /// <summary>
        /// Tick runs on the thread owning the WinForms message loop; the lock stops Append on other
        /// threads from changing the list during the foreach.
        /// </summary>
        void OnGuiTimer(object sender, EventArgs e)
        {
            lock(this)
            {
                if(myPendingClear)
                {
                    myPendingClear = false;
                }


                if(myPendingItems.Count > 0)
                {
                    foreach(string it in myPendingItems)
                    {
                        Console.WriteLine(it);
                    }
                    myPendingItems.Clear();
                }
            }
        }

        public bool IsThrottled { get { return myTimer != null; } }

        public int FlushInterval
        {
            // Reports 0 when unthrottled, the same value that disables throttling in initTimer.
            get { return !IsThrottled ? 0 : myTimer.Interval; }

            set { initTimer(value); }
        }

        public void Flush()
        {
            lock(this)
            {
                if(myPendingClear)
                {
                    myPendingClear = false;
                }

                if(myPendingItems.Count > 0)
                {
                    // Writes a snapshot array and empties the queue while holding the lock, so
                    // lines appended meanwhile wait on the lock and go out in the next flush.
                    directWrite(myPendingItems.ToArray());
                    myPendingItems.Clear();
                }
            }
        }

        static void directWrite(string[] lines)
        {
            foreach(var it in lines)
            {
                directWrite(it);
            }
        }

        static void directWrite(string line)
        {
            Console.WriteLine(line);
        }

    }

    /// <summary>
    /// Queues every line and moves the queue into the ListBox on a fixed 100 ms timer, so producers
    /// on other threads never touch the control.
    /// </summary>
    public class RFLogTarget_ListBox : ILogTarget, IDisposable
    {
        bool myPendingClear = false;
        ListBox myListBox = null;
        List<string> myPendingItems = new List<string>();
        Timer myTimer = null;
        bool myAutoRegister;

        /// <summary>
        /// The timer is created here, so ticks fire only if this runs on a thread with a WinForms
        /// message loop.
        /// </summary>
        public RFLogTarget_ListBox(ListBox lb, bool autoRegister = true)
        {
            myListBox = lb;
            myAutoRegister = autoRegister;
            initTimer();

            if(myAutoRegister)
            {
                RFLogger.Instance.AddLogTarget(this);
            }
        }

        /// <summary>
        /// Unregisters and stops the timer without draining the queue; lines still pending are
        /// never added to the ListBox.
        /// </summary>
        public void Dispose()
        {
            RFLogger.Instance.RemoveLogTarget(this);
            deinitTimer();
        }

        public bool IsLogging { get { return myListBox != null; } }

        public void Append(string line)
        {
            lock(this)
            {
                myPendingItems.Add(line);
            }
        }

        public void Append(string[] lines)
        {
            lock(this)
            {
                myPendingItems.AddRange(lines);
            }
        }

        /// <summary>
        /// Drops queued lines and defers the control clear to the next tick, where the ListBox is
        /// touched on the UI thread.
        /// </summary>
        public void Clear()
        {
            lock(this)
            {
                myPendingItems.Clear();
                myPendingClear = true;
            }
        }

        /// <summary>
        /// Reads the control's items without the lock, so queued lines are missing; each item is
        /// cast to string, which matches what this class adds.
        /// </summary>
        public string GetText()
        {
            StringBuilder sb = new StringBuilder();
            foreach(var it in myListBox.Items)
            {
                sb.AppendLine((string)it);
            }

            return sb.ToString();
        }


        void initTimer()
        {
            myTimer = new Timer();
            myTimer.Interval = 100;
            myTimer.Tick += OnGuiTimer;
            myTimer.Start();
        }

        void deinitTimer()
        {
            if(myTimer != null)
            {
                myTimer.Stop();
                myTimer.Dispose();
                myTimer = null;
            }
        }

        void OnGuiTimer(object sender, EventArgs e)
        {
            lock(this)
            {
                // Auto-scroll rule, taken before any clear or add: follow the tail only if the
                // list was empty or its last row was selected. With 5 rows and index 4 selected,
                // adding 3 lines selects index 7; with index 2 selected the selection stays.
                bool updateSelection = myListBox.Items.Count == 0 || myListBox.SelectedIndex == (myListBox.Items.Count - 1);
                if(myPendingClear)
                {
                    myListBox.Items.Clear();
                    myPendingClear = false;
                }


                if(myPendingItems.Count > 0)
                {
                    foreach(string it in myPendingItems)
                    {
                        myListBox.Items.Add(it);
                    }
                    myPendingItems.Clear();

                    if(updateSelection && myListBox.Items.Count > 0)
                        myListBox.SelectedIndex = myListBox.Items.Count - 1;
                }
            }
        }
    }

    /// <summary>
    /// Buffers lines and appends them to a text file every three seconds and on Dispose; Clear
    /// truncates the file at the next flush unless ignoreClear is set.
    /// </summary>
    public class RFLogTarget_File : ILogTarget, IDisposable
    {
        bool myPendingClear = false;
        /// <summary>
        /// When set, Clear never truncates the file and a marker line is queued instead.
        /// </summary>
        bool myIgnoreClear = false;
        bool myAutoRegister;
        string myFilePath = null;
        List<string> myPendingItems = new List<string>();
        Timer myTimer = null;

        public RFLogTarget_File(string filePath, bool autoRegister = true, bool ignoreClear = false)
        {
            myFilePath = filePath;
            myIgnoreClear = ignoreClear;
            myAutoRegister = autoRegister;

            if(myAutoRegister)
                RFLogger.Instance.AddLogTarget(this);

            initTimer();
        }

        /// <summary>
        /// Stops the timer and then flushes, so lines queued before disposal still reach the file.
        /// </summary>
        public void Dispose()
        {
            RFLogger.Instance.RemoveLogTarget(this);
            deinitTimer();
            Flush();
        }

        public void Flush()
        {
            lock(this)
            {
                // Truncating before the append means lines logged after a Clear land in the
                // emptied file instead of being wiped with it.
                if(myPendingClear)
                {
                    if(!myIgnoreClear)
                        directClear();
                    myPendingClear = false;
                }

                if(myPendingItems.Count > 0)
                {
                    directWrite(myPendingItems);
                    // The queue is emptied even when directWrite could not write, so a failed
                    // batch is not retried.
                    myPendingItems.Clear();
                }
            }
        }

        public bool IsLogging { get { return !String.IsNullOrEmpty(myFilePath); } }

        public void Append(string line)
        {
            lock(this)
            {
                myPendingItems.Add(line);
            }
        }

        public void Append(string[] lines)
        {
            lock(this)
            {
                myPendingItems.AddRange(lines);
            }
        }

        /// <summary>
        /// With ignoreClear the request only queues a 'Clear Ignored' line and keeps earlier queued
        /// lines; otherwise the queue is dropped and truncation waits for Flush.
        /// </summary>
        public void Clear()
        {
            lock(this)
            {
                if(myIgnoreClear)
                {
                    myPendingItems.Add("Clear Ignored");
                    return;
                }

                myPendingItems.Clear();
                myPendingClear = true;
            }
        }

        /// <summary>
        /// Returns the file as last flushed, without queued lines; the lock keeps this instance
        /// from reading mid-flush, and any read error yields an empty string.
        /// </summary>
        public string GetText()
        {
            lock(this)
            {
                try
                {
                    return File.ReadAllText(myFilePath);
                }
                catch(Exception)
                {
                    return String.Empty;
                }
            }
        }


        void initTimer()
        {
            myTimer = new Timer();
            myTimer.Interval = 3 * 1000;
            myTimer.Tick += OnGuiTimer;
            myTimer.Start();
        }

        void deinitTimer()
        {
            if(myTimer != null)
            {
                myTimer.Stop();
                myTimer.Dispose();
                myTimer = null;
            }
        }


        void OnGuiTimer(object sender, EventArgs e)
        {
            Flush();
        }


        /// <summary>
        /// Truncates by writing empty content; failures are swallowed so Flush does not throw.
        /// </summary>
        void directClear()
        {
            try
            {
                File.WriteAllText(myFilePath, String.Empty);
            }
            catch
            {
            }
        }

        /// <summary>
        /// On any failure the parent directory is created and, if it then exists, the append is
        /// retried once; a second failure is swallowed.
        /// </summary>
        void directWrite(IEnumerable<string> lines)
        {
            try
            {
                File.AppendAllLines(myFilePath, lines);
            }
            catch
            {
                if(createLogDirectory())
                {
                    try
                    {
                        File.AppendAllLines(myFilePath, lines);
                    }
                    catch
                    {
                    }
                }
            }
        }

        bool createLogDirectory()
        {
            try
            {
                // create storage directory if missing
                String logDirPath = Path.GetDirectoryName(myFilePath);
                Directory.CreateDirectory(logDirPath);
                // Success means the directory exists afterwards; a bare file name gives an empty
                // directory part, CreateDirectory throws, and the result is false.
                return Directory.Exists(logDirPath);
            }
            catch
            {
                return false;
            }
        }
    }

    // utility class to fan-out one logger to zero or more may-dynamic other loggers
    class RFLogEvent : ILogEvent, ILogTarget
    {
        delegate void DLogClearEvent();
        delegate void DLogLineEvent(string line);
        delegate void DLogLinesEvent(string[] lines);

        /// <summary>
        /// One multicast event per ILogTarget member; RFLogger keeps one RFLogEvent per ELogType.
        /// </summary>
        event DLogClearEvent myEvClear;
        event DLogLineEvent myEvLine;
        event DLogLinesEvent myEvLines;

        /// <summary>
        /// Add and Remove change all three events together, so the clear event alone shows whether
        /// any target is attached.
        /// </summary>
        public bool IsLogging { get { return myEvClear != null; } }

        /// <summary>
        /// The Append method group binds to whichever overload matches each delegate. Adding the
        /// same target twice subscribes it twice, and it then receives every line twice.
        /// </summary>
        public void AddLogTarget(ILogTarget logTarget)
        {
            myEvClear += logTarget.Clear;
            myEvLine += logTarget.Append;
            myEvLines += logTarget.Append;
        }

        /// <summary>
        /// Removes one subscription per event; a target that was never added leaves the events
        /// unchanged.
        /// </summary>
        public void RemoveLogTarget(ILogTarget logTarget)
        {
            myEvClear -= logTarget.Clear;
            myEvLine -= logTarget.Append;
            myEvLines -= logTarget.Append;

        }

        public void Clear()
        {
            if(myEvClear != null)
                myEvClear();
        }

        public void Append(string line)
        {
            // With no subscribers the line is discarded.
            if(myEvLine != null)
                myEvLine(line);
        }

        public void Append(string[] lines)
        {
            if(myEvLines != null)
                myEvLines(lines);
        }
    }
}
