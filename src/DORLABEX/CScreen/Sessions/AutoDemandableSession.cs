/*
 * Runs a session that, once initialized, joins a static set that one background thread refreshes
 * at SessionManager's recurring interval. A static counter tracks how many sessions are attached.
 * On the first attach the shared Refresher is replaced by one that starts the thread if auto
 * refresh is enabled at that moment, and on the last detach it is disposed so the thread exits.
 * Suspend detaches, unsubscribes and remembers the handle. Resume removes that handle's
 * registration and resubscribes through SessionManager, whose Initialize(handle) call attaches the
 * session again.
 */
namespace DORLABEX.CScreen.Sessions
{
    using System;
    using System.Collections.Concurrent;
    using System.Diagnostics;
    using System.Threading;

    using DORLABEX.CScreen.Interfaces;

    internal class AutoDemandableSession : OnDemandSession, IRTDSession
    {
        /// <summary>
        /// Starts as a Refresher built without a thread, so disposing it on the first attach only
        /// sets its flag.
        /// </summary>
        private static volatile Refresher _refresher = new Refresher();

        /// <summary>
        /// Counts attached sessions; the change from 0 to 1 starts a new Refresher and the change
        /// from 1 to 0 stops it.
        /// </summary>
        private static long refCounter = 0;

        public AutoDemandableSession(
            string workbookName,
            string worksheet,
            string cellAddress,
            string[] fields,
            string[] underlyingFilter,
            string[] strategyFilter,
            int precision,
            int? sessionId,
            string creationString,
            string[] sortOrder,
            WriteMatrixDelegate callback) : base(workbookName, worksheet, cellAddress, fields, underlyingFilter, strategyFilter, precision, sessionId, creationString, sortOrder, callback)
        {
        }

        internal class Refresher : IDisposable
        {
            private const string _THREAD_NAME = " AutoDemandable_Thread";

            /// <summary>
            /// Static, so the set of attached sessions survives when _refresher is replaced by a
            /// new instance.
            /// </summary>
            private static readonly ConcurrentDictionary<AutoDemandableSession, object> _sessions = new ConcurrentDictionary<AutoDemandableSession, object>();

            private readonly SessionManager _sessionManager;

            private volatile bool _isDisposed;

            public Refresher()
            {
            }

            public Refresher(SessionManager sessionManager)
            {
                _sessionManager = sessionManager;
                // Checked once, at construction; a later change to auto refresh only takes effect
                // when a new Refresher is created on the next change from 0 to 1.
                if (_sessionManager.IsAutoRefreshEnabled)
                {
                    var thread = new Thread(() =>
                    {
                        try
                        {
                            do
                            {
                                // Sleeps in 500 ms slices so Dispose is noticed within about half
                                // a second. At 10000 ms this is 20 slices; at 1200 ms the loop
                                // runs 3 slices, so the wait is 1500 ms.
                                for (var i = 0; i < _sessionManager.RecurringRefreshFrequency && !_isDisposed; i += 500)
                                {
                                    Thread.Sleep(500);
                                }

                                if (_isDisposed)
                                {
                                    break;
                                }

                                // A failing refresh is logged and the loop goes on; a thread abort
                                // or interrupt is not caught here and reaches the outer handler,
                                // which ends the thread.
                                try
                                {
                                    Refresh();
                                }
                                catch (Exception ex) when (!(ex is ThreadAbortException || ex is ThreadInterruptedException))
                                {
                                    Trace.TraceError($"Refresher (thread name: {_THREAD_NAME}) failed to refresh sessions: {ex}");
                                }
                            } while (!_isDisposed);
                        }
                        catch (Exception ex) when (ex is ThreadAbortException || ex is ThreadInterruptedException)
                        {
                            Trace.TraceInformation($"Refresher (thread name: {_THREAD_NAME}) has been aborted/interrupted.");
                        }
                    })
                    {
                        // A background thread does not keep the process alive at shutdown.
                        Name = _THREAD_NAME,
                        IsBackground = true
                    };

                    thread.Start();
                }
            }

            /// <summary>
            /// Static, so SessionManager.Refresh can run it on demand on its own thread; sessions
            /// already flagged as disposed are skipped.
            /// </summary>
            internal static void Refresh()
            {
                foreach (var session in _sessions.Keys)
                {
                    if (!session._isDisposed)
                    {
                        session.Refresh();
                    }
                }
            }

            public bool Attach(AutoDemandableSession session)
            {
                // Returns false when the session is already attached, which lets AttachToRefresher
                // undo its increment.
                return _sessions.TryAdd(session, 0);
            }

            public bool Detach(AutoDemandableSession session)
            {
                object tmp;
                return _sessions.TryRemove(session, out tmp);
            }

            public void Dispose()
            {
                _isDisposed = true;
            }
        }

        private void AttachToRefresher()
        {
            // Only the first attached session replaces the Refresher: the counter going from 0 to
            // 1 swaps it, while going from 1 to 2 keeps the running one.
            if (Interlocked.Increment(ref refCounter) == 1)
            {
                _refresher.Dispose();
                _refresher = new Refresher(SessionManager.Instance);
            }

            // When the session is attached already, for example after a second Initialize, the
            // increment is undone so the counter keeps matching the size of the set.
            if (!_refresher.Attach(this))
            {
                Interlocked.Decrement(ref refCounter);
            }
        }

        private void DetachFromRefresher()
        {
            // The counter drops only when this session was really removed, so a Suspend followed
            // by Dispose does not decrement it twice.
            if (_refresher.Detach(this) && Interlocked.Decrement(ref refCounter) == 0)
            {
                _refresher.Dispose();
            }
        }

        public override Session Initialize()
        {
            base.Initialize();

            AttachToRefresher();

            return this;
        }

        public override Session Initialize(int handle)
        {
            base.Initialize(handle);

            AttachToRefresher();

            return this;
        }

        private int? _prevHandle;

        /// <summary>
        /// Detaching first stops the background thread from refreshing this session while it has no
        /// subscription.
        /// </summary>
        void IRTDSession.Suspend()
        {
            DetachFromRefresher();

            // The handle is kept so that Resume can remove its registration from
            // RTDSessionContainer.
            _prevHandle = Handle;
            SessionManager.Instance.UnsubscribeFrom(Handle);
            Value = null;
        }

        void IRTDSession.Resume()
        {
            if (_prevHandle.HasValue)
            {
                RTDSessionContainer.Instance.Unegister(_prevHandle.Value, session: this);
                // Clearing the handle makes a second Resume skip the unregister step.
                _prevHandle = null;
            }

            SessionManager.Instance.SubscribeTo(this, SortOrder);
        }

        public override void Refresh()
        {
            // While SessionManager is suspended, a refresh is only logged.
            if (SessionManager.Instance.IsSuspended)
            {
                Trace.TraceInformation("It is tried to refresh state alhought session has been suspended.");
            }
            else
            {
                base.Refresh();
            }
        }

        private volatile bool _isDisposed;

        protected override void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    // The flag is set before detaching, so a Refresher pass already under way
                    // skips this session; base.Dispose runs on every call.
                    _isDisposed = true;
                    DetachFromRefresher();
                }
            }

            base.Dispose(disposing);
        }
    }
}
