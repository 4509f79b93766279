/*
 * Holds the inputs and live output of one IDAPI connection manager. Input keeps the service URL,
 * field catalog URL and token it is given at construction. Output keeps the current connection
 * status and session manager. It passes each status change of the status object it holds to the
 * owning manager's status listeners, as an integer.
 */
using CommonUtility;
using DORLABEX.IDAPI;
using DORLABEX.IDAPI.Data;
using DORLABEX.IDAPI.Interfaces;
using DradaVo.ConnectionManager.Common.Interfaces;
using DradaVo.ConnectionManager.IDAPI.Interfaces;
using System;

namespace DradaVo.ConnectionManager.IDAPI.Entities
{
    public class Input : IInput
    {
        public string Url { get; private set; }
        public string FieldCatalogUrl { get; private set; }
        public string Token { get; private set; }

        internal Input(string url, string fieldCatalogUrl, string token)
        {
            Url = url;
            FieldCatalogUrl = fieldCatalogUrl;
            Token = token;
        }
    }

    public class Output : IOutput, IDisposable
    {
        private readonly IDAPIConnectionManager _connectionManager;
        /// <summary>
        /// Volatile so that a status swapped on one thread is seen by readers on others. The setter
        /// and Dispose copy it to a local first, so they unsubscribe from the same object they
        /// tested.
        /// </summary>
        private volatile IConnectionStatus _status = null;

        public IConnectionStatus Status
        {
            get => _status;
            internal set
            {
                var tmps = _status;
                if (tmps != null)
                {
                    tmps.ConnectionStatusChanged -= OnConnectionStatusChanged;
                }
                this._status = value;

                if (_status != null)
                {
                    _status.ConnectionStatusChanged += OnConnectionStatusChanged;

                    // With no previous status, tmps?.ConnectionStatus is null and never equals the
                    // new value, so the first assignment always notifies listeners. Replacing a
                    // Connected status with another Connected one stays silent.
                    if (tmps?.ConnectionStatus != _status.ConnectionStatus)
                    {
                        OnConnectionStatusChanged(_status, _status.ConnectionStatus);
                    }
                }
            }
        }
        public IIDAPIDataSource DataSource
        {
            get
            {
                return SessionManager.DataSource;
            }
        }
        public DORLABEX.IDAPI.SessionManager SessionManager { get; internal set; }

        internal Output(IDAPIConnectionManager connectionManager)
        {
            _connectionManager = connectionManager;
        }

        private void OnConnectionStatusChanged(IConnectionStatus source, EConnectionStatus status)
        {
            _connectionManager.NotifyStatusListeners((int)status);
        }

        void IDisposable.Dispose()
        {
            var tmps = _status;
            if (tmps != null)
            {
                tmps.ConnectionStatusChanged -= OnConnectionStatusChanged;
            }
        }
    }
}
