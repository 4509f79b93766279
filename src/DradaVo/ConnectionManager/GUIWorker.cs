/*
 * Runs queued actions and polls its own timers on the thread that created it, driven by a Windows
 * Forms timer every sleepTimeout milliseconds, so that thread needs a message loop. Each tick
 * first lets each started Timer post its callback if due, then drains the action queue, so
 * callbacks posted in that tick run in the same tick. Post may be called from any thread;
 * ExecuteSync posts and waits until the action runs, the timeout passes, cancellation is requested
 * or the worker is disposed. Dispose stops the Forms timer and disposes all started timers.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using DORLABEX.Common.Processors;

namespace DradaVo.ConnectionManager
{
    public sealed class GUIWorker : IWorker
    {
        /// <summary>
        /// Filled by Post from any thread; drained only in OnStepTimerTick on the worker thread.
        /// </summary>
        private readonly ConcurrentQueue<Action> _actions = new ConcurrentQueue<Action>();
        /// <summary>
        /// Used as a concurrent set of started timers; the values are always null.
        /// </summary>
        private readonly ConcurrentDictionary<Timer, object> _timers = new ConcurrentDictionary<Timer, object>();

        public const int DEFAULT_SLEEP_TIMEOUT = 100;

        #region Private methods

        /// <summary>
        /// These two are captured together once per process so SignalTime can turn a TickCount into
        /// a DateTime.
        /// </summary>
        private static readonly DateTime _initialDateTime;
        private static readonly int _initialTickCount;

        static GUIWorker()
        {
            _initialDateTime = DateTime.UtcNow;
            _initialTickCount = Environment.TickCount;
        }

        private readonly int _sleepTimeout;
        private int? _workerId;
        private readonly System.Windows.Forms.Timer _workerTimer;
        private volatile bool _isDisposed;

        public bool IsDisposed => _isDisposed;

        public GUIWorker(int sleepTimeout = DEFAULT_SLEEP_TIMEOUT)
        {
            _sleepTimeout = sleepTimeout;
            // The constructing thread becomes the worker thread that IsPostingThread checks
            // against.
            _workerId = Environment.CurrentManagedThreadId;

            _workerTimer = new System.Windows.Forms.Timer();
            _workerTimer.Interval = _sleepTimeout;
            _workerTimer.Tick += OnStepTimerTick;
            _workerTimer.Start();
        }

        private void OnStepTimerTick(object sender, EventArgs e)
        {
            if (!_isDisposed && !_timers.IsEmpty)
            {
                // Read once so every timer in this pass is compared against the same tick count.
                int tickCount = Environment.TickCount;
                foreach (var timer in _timers.Keys)
                {
                    if (_isDisposed)
                        break;

                    timer.TryTick(tickCount);
                }
            }

            // Actions posted by the actions run here are also drained in this loop, so an action
            // that keeps reposting itself keeps the tick from returning.
            while (!_isDisposed && !_actions.IsEmpty)
            {
                Action action;
                if (_actions.TryDequeue(out action))
                    action();
            }
        }

        #endregion

        public bool IsPostingThread
        {
            get
            {
                int currentManagedThreadId = Environment.CurrentManagedThreadId;
                return currentManagedThreadId == _workerId;
            }
        }

        public ITimer GetTimer(int interval)
        {
            return new Timer(this, interval);
        }

        public void Post(Action action)
        {
            _actions.Enqueue(action);
        }

        public bool ExecuteSync(Action action, int timeout, CancellationTokenSource cancellationToken)
        {
            if (_isDisposed)
                return false;

            // On the worker thread the action runs inline, because waiting here would block the
            // very loop that has to run it.
            if (IsPostingThread)
            {
                action();
                return true;
            }

            using (var isReady = new ManualResetEvent(false))
            {
                int timestamp = -1;

                Action signallingAction = () =>
                {
                    action();
                    try
                    {
                        // If the waiter already gave up, the using block has disposed the event
                        // and Set throws; the action has still run, just late.
                        isReady.Set();
                    }
                    catch (ObjectDisposedException)
                    {
                        Trace.TraceWarning($"[WARNING]: Action is executed too late. Timeout ({timestamp} milliseconds) has expired.");
                    }
                };
                Post(signallingAction);

                timestamp = 0;
                // Time is counted in 100 ms slices: a timeout of 250 waits at 0, 100 and 200, so
                // up to 300 ms. A timeout of 0 returns false at once but leaves the action queued.
                // A null token counts as not cancelled.
                while (timestamp < timeout && cancellationToken?.IsCancellationRequested != true)
                {
                    if (isReady.WaitOne(DEFAULT_SLEEP_TIMEOUT))
                        return true;

                    if (_isDisposed)
                        return false;

                    timestamp += DEFAULT_SLEEP_TIMEOUT;
                }
                return false;
            }
        }

        #region IDisposable

        private void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    // Set first so a tick loop or ExecuteSync waiter that is running stops at its
                    // next check.
                    _isDisposed = true;

                    if (_workerTimer != null)
                    {
                        _workerTimer.Stop();
                        _workerTimer.Tick -= OnStepTimerTick;
                        _workerTimer.Dispose();
                    }

                    foreach (var timer in _timers.Keys)
                    {
                        timer.Dispose();
                    }
                    _timers.Clear();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion

        /// <summary>
        /// Has no clock of its own: it fires only when the worker's tick polls it, so its
        /// resolution is the worker's sleep interval.
        /// </summary>
        private sealed class Timer : ITimer
        {

            public int Interval { get; set; }

            public event ElapsedEventHandler Elapsed;

            /// <summary>
            /// Starts at the creation time, so the first poll after Start fires immediately.
            /// </summary>
            private volatile int _nextElapsedTime = Environment.TickCount;
            private readonly GUIWorker _worker;

            public Timer(GUIWorker worker, int interval)
            {
                Interval = interval;
                _worker = worker;
            }

            public void TryTick(int tickCount)
            {
                if (_worker.IsDisposed)
                    return;

                // The subtraction keeps working when TickCount wraps past int.MaxValue; for
                // example next 100 and tickCount 150 give -50, which fires.
                if (_nextElapsedTime - tickCount <= 0)
                {
                    // The next due time counts from the tick observed, not the previous due time,
                    // so late polls shift the schedule later.
                    _nextElapsedTime = Interval + tickCount;
                    _worker.Post(OnTick);
                }
            }

            private void OnTick()
            {
                Elapsed?.Invoke(this, new ElapsedEventArgs(this));
            }

            public bool Start()
            {
                // Returns false if the timer is already started.
                return _worker._timers.TryAdd(this, null);
            }

            public bool Stop()
            {
                return _worker._timers.TryRemove(this, out object obj);
            }

            public void Dispose()
            {
                Stop();
            }

            private class ElapsedEventArgs : EventArgs, IElapsedEventArgs
            {
                private readonly Timer _timer;

                public ElapsedEventArgs(Timer timer)
                {
                    _timer = timer;
                }

                /// <summary>
                /// Recovers the tick count seen when the firing was scheduled, correct only while
                /// Interval is unchanged and no later firing has been scheduled.
                /// </summary>
                public int SignalTick =>  _timer._nextElapsedTime - _timer.Interval;

                /// <summary>
                /// Example: with an initial tick count of 1000 and SignalTick 6000, the result is
                /// the initial UTC time plus 5000 ms.
                /// </summary>
                public DateTime SignalTime => _initialDateTime.AddMilliseconds(SignalTick - _initialTickCount);

            }
        }
    }
}
