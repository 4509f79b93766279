/*
 * Holds the session manager and current connection status for a CScreenConnectionManager and
 * forwards each status change to the manager's listeners as an int. Assigning Status moves the
 * event subscription to the new object; Dispose removes it and disposes the session manager.
 */
using System;

using CommonUtility;

using DORLABEX.CScreen;

using DradaVo.ConnectionManager.Common.Interfaces;

namespace DradaVo.ConnectionManager.CScreen.Entities
{
    public class Output : IOutput, IDisposable
    {
        private volatile IConnectionStatus _status;

        private readonly CScreenConnectionManager _connectionManager;

        public IConnectionStatus Status
        {
            get { return _status; }
            internal set
            {
                IConnectionStatus previousStatus = _status;

                // if already registered, unregister for status changed notifications
                if (previousStatus != null)
                {
                    previousStatus.ConnectionStatusChanged -= OnConnectionStatusChanged;
                }

                _status = value;

                // if status is set, register for status changed notifications
                if (_status != null)
                {
                    _status.ConnectionStatusChanged += OnConnectionStatusChanged;

                    // notify for the new status
                    if (previousStatus?.ConnectionStatus != _status.ConnectionStatus)
                    {
                        OnConnectionStatusChanged(_status, _status.ConnectionStatus);
                    }
                }
            }
        }
        public SessionManager SessionManager { get; internal set; }

        internal Output(CScreenConnectionManager connectionManager)
        {
            _connectionManager = connectionManager;
        }

        private void OnConnectionStatusChanged(IConnectionStatus source, EConnectionStatus status)
        {
            // Passes the enum's numeric value to the manager's status listeners.
            _connectionManager.NotifyStatusListeners((int) status);
        }

        #region IDispose

        void IDisposable.Dispose()
        {
            // if registered, unregister for status changed notifications
            IConnectionStatus status = _status;
            // Unhooks from the last status so it no longer calls back into the manager; a null
            // SessionManager is then skipped by the null-conditional.
            if (status != null)
            {
                status.ConnectionStatusChanged -= OnConnectionStatusChanged;
            }

            ((IDisposable)SessionManager)?.Dispose();
        }

        #endregion IDispose
    }
}
