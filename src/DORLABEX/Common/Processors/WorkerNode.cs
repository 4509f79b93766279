/*
 * Runs actions on the thread of the shared ProviderNode. Post queues an action through
 * ProviderNode.Invoke without waiting. ExecuteSync runs the action inline when the caller is
 * already on the provider thread; otherwise it posts the action and polls a ManualResetEvent in
 * 100 ms slices until the action signals, the timeout or cancellation ends the wait, or the worker
 * is disposed. The nested Timer starts its NodeTimer on the provider thread, waiting through
 * ExecuteSync when needed, and raises Elapsed on each tick until it sees the worker disposed. The
 * two static fields pair a UTC time with a tick count so that tick values can be turned into
 * times.
 */
using CU.ShMem;
using System;
using System.Diagnostics;
using System.Threading;

namespace DORLABEX.Common.Processors
{
    using DCommand = TCallback0.DCallback;

    /// <summary>
    /// Represents a worker node that posts actions to the provider thread.
    /// </summary>
    public sealed class WorkerNode : IWorker
    {
        /// <summary>
        /// Captured together in the static constructor so that a TickCount value can be mapped to
        /// UTC by its offset from this pair (see SignalTime).
        /// </summary>
        private static readonly DateTime _initialDateTime;
        private static readonly int _initialTickCount;

        public ProviderNode ProviderNode { get; }

        public WorkerNode()
        {
            ProviderNode = ProviderNode.Instance;
        }

        static WorkerNode()
        {
            _initialDateTime = DateTime.UtcNow;
            _initialTickCount = Environment.TickCount;
        }

        public bool IsPostingThread => ProviderNode.IsProviderThread;
        public bool IsDisposed => _isDisposed;
        public ITimer GetTimer(int interval)
        {
            return new Timer(this, interval);
        }

        public void Post(Action action)
        {           
            // Returns at once and does not check _isDisposed, unlike ExecuteSync.
            ProviderNode.Invoke(new DCommand(()=>action()));
        }

        public bool ExecuteSync(Action action, int timeout, CancellationTokenSource cancellationToken)
        {
            if (_isDisposed)
            {
                return false;
            }

            // On the provider thread the action runs inline and returns true, with no event or
            // wait.
            if (IsPostingThread)
            {
                action.Invoke();
                return true;
            }

            // The event is disposed when ExecuteSync returns; an action that finishes later gets
            // ObjectDisposedException from Set, which is caught below and traced.
            using var isReady = new ManualResetEvent(false);
            // Captured by the closure: it holds -1 until the action is posted, then the
            // milliseconds counted so far, which the late-run warning reports.
            var timestamp = -1;
            var task = new Action(() =>
            {
                action.Invoke();
                try
                {
                    isReady.Set();
                }
                catch (ObjectDisposedException)
                {
                    Trace.TraceWarning($"[WARNING]: Action is executed too late. Timeout ({timestamp} milliseconds) has expired.");
                }
            });
            Post(task);
            
            timestamp = 0;
            // Time is counted as 100 ms per wait rather than measured, so timeout 250 waits at 0,
            // 100 and 200, roughly 300 ms in all; a timeout of 0 or less returns false at once,
            // though the action remains posted.
            while (timestamp < timeout)
            {
                // Cancellation or timeout only ends the wait; the posted action is not withdrawn
                // and may still run.
                if (cancellationToken?.IsCancellationRequested == true)
                {
                    break;
                }

                if (isReady.WaitOne(100))
                {
                    return true;
                }
                if (_isDisposed)
                {
                    return false;
                }
                timestamp += 100;
            }
            return false;
        }

        #region IDisposable Implementation

        private volatile bool _isDisposed;

        /// <summary>
        /// Only sets the flag, so ExecuteSync returns false from then on and each Timer disposes
        /// itself on its next tick.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }
            _isDisposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
        } 
        #endregion

        private sealed class Timer : ITimer
        {
            private readonly IWorker _worker;
            /// <summary>
            /// May be assigned inside the closure run on the provider thread while the constructor
            /// waits on another thread.
            /// </summary>
            private volatile CU.ShMem.NodeTimer _timer;
            private bool _isRunning;

            public int Interval { get; set; }
            public event ElapsedEventHandler Elapsed;

            public Timer(IWorker worker, int interval)
            {
                Interval = interval;
                _worker = worker;
                // If the 60000 ms wait runs out, the constructor returns with _timer null and
                // _isRunning false, and the posted action may set both later.
                if (worker.IsPostingThread)
                {
                    _isRunning = (_timer = CU.ShMem.NodeTimer.StartAutoReset(OnTimerTick, interval, false)) is not null;
                    return;
                }
                worker.ExecuteSync(()=> 
                {
                    _isRunning = (_timer = CU.ShMem.NodeTimer.StartAutoReset(OnTimerTick, interval, false)) is not null;
                }, 60000);
            }

            /// <summary>
            /// 타이머가 작동할 때 마다 호출되는 function
            /// </summary>
            /// <param name="source"></param>
            private void OnTimerTick(CU.ShMem.NodeTimer source)
            {
                // Once the owning worker is disposed, the tick disposes the timer and raises no
                // event.
                if (_worker.IsDisposed)
                {
                    Dispose();
                    return;
                }
                Elapsed?.Invoke(this, new ElapsedEventArgs(this));
            }

            private sealed class ElapsedEventArgs : EventArgs, IElapsedEventArgs
            {
                private readonly Timer _timer;

                public int SignalTick
                {
                    // Current tick minus the interval, e.g. TickCount 10500 with Interval 1000
                    // gives 9500.
                    get { return Environment.TickCount - _timer.Interval; }
                }

                public DateTime SignalTime
                {
                    // Offsets the captured UTC time by the tick distance, e.g. initial tick 5000
                    // and SignalTick 9500 give 4500 ms after _initialDateTime.
                    get { return _initialDateTime.AddMilliseconds(SignalTick - _initialTickCount); }
                }

                public ElapsedEventArgs(Timer timer)
                {
                    _timer = timer;
                }
            }

            /// <summary>
            /// 타이머를 시작합니다.
            /// </summary>
            public bool Start()
            {
                // Calling Start on a running timer returns true without restarting it.
                if (!_isRunning)
                {
                    // Restarts the existing NodeTimer; after a failed construction there is none,
                    // so Start reports false.
                    _isRunning = _timer?.Start(OnTimerTick, Interval, true) == true;
                }
                return _isRunning;
            }

            public bool Stop()
            {
                // Returns true only when a running timer was stopped; _isRunning is true only
                // after a NodeTimer was created, so _timer is set here.
                if (_isRunning)
                {
                    _timer.Stop();
                    _isRunning = false;
                    return true;
                }

                return false;
            }

            #region IDisposable Implementation

            private volatile bool _isDisposed;

            private void Dispose(bool disposing)
            {
                // Repeated Dispose calls return early, so the NodeTimer is disposed at most once.
                if (_isDisposed)
                {
                    return;
                }

                if (disposing)
                {
                    _timer?.Dispose();
                }

                _isDisposed = true;
            }

            public void Dispose()
            {
                Dispose(true);
            }
            #endregion
        }
    }
}
