/*
 * Carries a connection's live results: the current status object and the session manager whose
 * data source it exposes. Assigning a status moves the change-event subscription to the new
 * object, and each change is forwarded to the owning manager's listeners as an int. Disposal
 * detaches from the last status assigned.
 */
using CommonUtility;
using DORLABEX.IPA.Data;
using System;

namespace DradaVo.ConnectionManager.IPA.Entities
{
    public class Output : Common.Interfaces.IOutput, IDisposable
    {
        private volatile IConnectionStatus _status;

        private readonly IPAConnectionManager _connectionManager;

        public IConnectionStatus Status
        {
            get { return _status; }
            internal set
            {
                var old = _status;
                if(old != null) old.ConnectionStatusChanged -= OnConnectionStatusChanged;
                _status = value;
                if (_status != null)
                {
                    _status.ConnectionStatusChanged += OnConnectionStatusChanged;
                    // Replays the state at once when it differs from the old one: old null and new
                    // Connecting gives null != Connecting, so Connecting is sent; swapping one
                    // Connected object for another sends nothing.
                    if (old?.ConnectionStatus != _status.ConnectionStatus)
                    {
                        OnConnectionStatusChanged(_status, _status.ConnectionStatus);
                    }
                }
            }
        }

        public IIPADataSource DataSource
        {
            get { return SessionManager.DataSource; }
        }

        public DORLABEX.IPA.SessionManager SessionManager { get; internal set; }

        internal Output(IPAConnectionManager connectionManager)
        {
            _connectionManager = connectionManager;
        }

        private void OnConnectionStatusChanged(CommonUtility.IConnectionStatus source, EConnectionStatus status)
        {
            _connectionManager.NotifyStatusListeners((int)status);
        }

        void IDisposable.Dispose()
        {
            var tmp = _status;
            if(tmp != null) tmp.ConnectionStatusChanged -= OnConnectionStatusChanged;
        }
    }
}
