/*
 * Relays status changes from the current connection status object to the owning connection
 * manager's status listeners, and exposes the shared session manager's data source. Assigning
 * Status moves the event subscription from the old status object to the new one. Dispose removes
 * the last subscription.
 */
using CommonUtility;
using DORLABEX.WELSALIO.Data;
using DradaVo.ConnectionManager.Common.Interfaces;
using System;

namespace DradaVo.ConnectionManager.WELSALIO.Entities
{
    public class Output : IOutput, IDisposable
    {
        private volatile IConnectionStatus _status;
        private readonly WELSALIOConnectionManager _connectionManager;

        public IConnectionStatus Status
        {
            get { return _status; }
            internal set
            {
                var currentStatus = _status;
                if (currentStatus != null)
                {
                    currentStatus.ConnectionStatusChanged -= OnConnectionStatusChanged;
                }
                _status = value;
                if (_status != null)
                {
                    _status.ConnectionStatusChanged += OnConnectionStatusChanged;
                    // Notifies on assignment only when the state differs. A null previous status
                    // makes the left side null, so the first non-null assignment always notifies;
                    // for example, null followed by Connected sends (int)Connected.
                    if (currentStatus?.ConnectionStatus != _status.ConnectionStatus) OnConnectionStatusChanged(_status, _status.ConnectionStatus);
                }
            }
        }

        public IITDSDataSource DataSource => SessionManager.DataSource;

        public DradaVo.WELSALIO.SessionManager SessionManager { get; internal set; }

        internal Output(WELSALIOConnectionManager connectionManager)
        {
            _connectionManager = connectionManager;
        }


        private void OnConnectionStatusChanged(IConnectionStatus source, EConnectionStatus status)
        {
            _connectionManager.NotifyStatusListeners((int)status);
        }

        void IDisposable.Dispose()
        {
            // Only the handler is detached here; the status object itself is not disposed.
            var currentStatus = _status;
            if (currentStatus != null)
            {
                currentStatus.ConnectionStatusChanged -= OnConnectionStatusChanged;
            }
        }
    }
}
