/*
 * Runs a snapshot session that registers itself in RTDSessionContainer on each Initialize, so
 * SessionManager's Suspend and Resume reach it. Suspend unsubscribes the handle, keeps it and
 * clears Value. Resume unregisters the kept handle and resubscribes with the stored sort order.
 * While the manager is suspended, data callbacks are dropped with a warning.
 */
namespace DORLABEX.CScreen.Sessions
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

    using DORLABEX.CScreen.Interfaces;

    internal class AutoRefreshableSession : SnapshotSession, IRTDSession<object>, IRTDSession
    {
        /// <summary>
        /// The base constructor does not take a sort order, so it is kept here for Resume.
        /// </summary>
        private readonly string[] _sortOrder;

        public AutoRefreshableSession(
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
            WriteMatrixDelegate callback) : base(workbookName, worksheet, cellAddress, fields, underlyingFilter, strategyFilter, precision, sessionId, creationString, callback)
        {
            _sortOrder = sortOrder;
        }

        object IRTDSession<object>.this[int i, int j]
        {
            // Cell indexing through this interface always throws.
            get { throw new NotSupportedException("AutoRefreshableSession does not support indexing."); }
        }

        public override Session Initialize()
        {
            base.Initialize();
            // Registration uses the session's current Handle, and its sign decides which map holds
            // the session.
            RTDSessionContainer.Instance.Register(this);
            return this;
        }

        public override Session Initialize(int handle)
        {
            base.Initialize(handle);
            RTDSessionContainer.Instance.Register(this);
            return this;
        }

        public override void NotifyExcel(long updateIndex, long insertIndex, IEnumerable<object[]> rows, int length)
        {
            if (SessionManager.Instance.IsSuspended)
            {
                Trace.TraceWarning("Data provider has called callback alhought session was suspended.");
            }
            else
            {
                base.NotifyExcel(updateIndex, insertIndex, rows, length);
            }
        }

        private int? _prevHandle;

        void IRTDSession.Suspend()
        {
            _prevHandle = Handle;
            SessionManager.Instance.UnsubscribeFrom(Handle);
            Value = null;
        }

        void IRTDSession.Resume()
        {
            if (_prevHandle.HasValue)
            {
                // With no session given, Unegister removes nothing for a negative handle; a
                // non-negative handle's entry is removed.
                RTDSessionContainer.Instance.Unegister(_prevHandle.Value, session: null);
                _prevHandle = null;
            }

            SessionManager.Instance.SubscribeTo(this, _sortOrder);
        }

        private volatile bool _isDisposed;

        protected override void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    // A suspended session is unregistered under the handle kept by Suspend;
                    // otherwise its current handle is used.
                    RTDSessionContainer.Instance.Unegister(_prevHandle.HasValue ? _prevHandle.Value : Handle, session: null);
                }

                _isDisposed = true;
            }

            base.Dispose(disposing);
        }
    }
}
