/*
 * Keeps the live RTD sessions in two thread-safe maps chosen by the sign of each session's handle.
 * A non-negative handle holds exactly one session, and registering it again replaces that session;
 * a negative handle holds a set of sessions. Register and Unegister route by that sign,
 * GetAllSessions merges both maps so SessionManager's Suspend and Resume reach every session, and
 * GetValue and GetSession look only at the non-negative map. One static instance is shared by all
 * callers.
 */
namespace DORLABEX.CScreen
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;

    using DORLABEX.CScreen.Interfaces;

    /// <summary>
    /// Represents a container for all currently alive <see cref="IRTDSession"/> instances.
    /// </summary>
    public class RTDSessionContainer : IDisposable
    {
        public static RTDSessionContainer Instance { get; } = new RTDSessionContainer();

        private volatile bool _disposedValue = false;

        /// <summary>
        /// Keyed by the handle cast to uint, which is only done after the handle has been checked
        /// to be non-negative.
        /// </summary>
        private readonly ConcurrentDictionary<uint, IRTDSession> _sessions = new ConcurrentDictionary<uint, IRTDSession>();

        /// <summary>
        /// Several sessions can share one negative handle, so each is kept in a set instead of
        /// overwriting the others.
        /// </summary>
        private readonly ConcurrentDictionary<int, HashSet<IRTDSession>> _inactiveSessions = new ConcurrentDictionary<int, HashSet<IRTDSession>>();

        private RTDSessionContainer()
        {
        }

        internal void Register(IRTDSession session)
        {
            // The handle is read once, so the sign test and the key use the same value.
            var handle = session.Handle;
            if (handle < 0)
            {
                // The update delegate changes a plain HashSet in place, so it locks the set
                // against concurrent Register or Unegister calls on the same handle.
                _inactiveSessions.AddOrUpdate(handle, (_) => new HashSet<IRTDSession> { session }, (_, value) =>
                {
                    lock (value)
                    {
                        value.Add(session);
                    }
                    return value;
                });
            }
            else
            {
                _sessions[(uint)handle] = session;
            }
        }

        internal void Unegister(int handle, IRTDSession session = null)
        {
            if (handle < 0)
            {
                // With a negative handle and no session given, nothing is removed, so only the
                // named session leaves its set; the set stays in the map even when it becomes
                // empty.
                if (session != null && _inactiveSessions.TryGetValue(handle, out var sessions))
                {
                    lock (sessions)
                    {
                        sessions.Remove(session);
                    }
                }
            }
            else
            {
                _sessions.TryRemove((uint)handle, out var _);
            }
        }

        internal IEnumerable<IRTDSession> GetAllSessions()
        {
            if (_inactiveSessions.Count > 0)
            {
                // When negative-handle sets exist, both maps are copied into one array; otherwise
                // only the non-negative sessions are returned.
                return _sessions.Values.Concat(_inactiveSessions.SelectMany(it => it.Value)).ToArray();
            }
            else
            {
                return _sessions.Values;
            }
        }

        public IValueLink GetValue(int handle, int row, int column)
        {
            var session = GetSession(handle);
            // Yields null when the handle is negative or unknown; otherwise the session's indexer
            // supplies the cell's value link.
            return session?[row, column];
        }

        public IRTDSession<IValueLink> GetSession(int handle)
        {
            IRTDSession session;
            if (handle >= 0 && _sessions.TryGetValue((uint)handle, out session))
            {
                // The cast throws InvalidCastException if the stored session does not implement
                // IRTDSession<IValueLink>.
                return (IRTDSession<IValueLink>)session;
            }

            return null;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    // Only sessions with a non-negative handle are disposed; the sessions in the
                    // negative-handle sets are left untouched.
                    foreach (var session in _sessions.Values)
                    {
                        session.Dispose();
                    }
                }

                _disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
