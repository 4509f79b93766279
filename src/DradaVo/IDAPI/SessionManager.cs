/*
 * Keeps one process-wide IDAPI data source behind a singleton with a private constructor.
 * Initialize calls Deinitialize, builds a new data source from the server URL, list manager URL
 * and token, and returns it, because the data source itself serves as the connection status.
 * Reconnect and Dispose replace or release the same shared field, and GetFields and DataSource
 * read it.
 */
using CommonUtility;
using DORLABEX.IDAPI;
using DORLABEX.IDAPI.Data;
using DORLABEX.IDAPI.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DradaVo.IDAPI
{
    public class SessionManager : IDisposable
    {
        /// <summary>
        /// Created by the static initializer before first use, so Instance never returns null.
        /// </summary>
        private static readonly SessionManager _instance = new SessionManager();
        /// <summary>
        /// Volatile because Reconnect and Dispose replace it while other callers may be reading it.
        /// </summary>
        private volatile IDAPIDataSource _dataSource = null;
        private bool _disposedValue = false; // To detect redundant calls

        internal static SessionManager Instance
        {
            get
            {
                return _instance;
            }
        }

        private SessionManager()
        { }

        internal IConnectionStatus Initialize(string serverURL, string listMgrURL, string token)
        {
            Deinitialize();

            _dataSource = new IDAPIDataSource(serverURL, listMgrURL, token);

            return _dataSource;
        }

        internal void Reconnect(string serverURL, string listMgrURL, string token)
        {
            var oldDataSource = _dataSource;
            // The new source is published before the old one is disposed, so a reader never sees
            // null during the swap.
            _dataSource = new IDAPIDataSource(serverURL, listMgrURL, token);
            oldDataSource?.Dispose();
        }

        internal void Deinitialize()
        {
        }

        public IEnumerable<IIDAPIField> GetFields()
        {
            // Returns an empty sequence instead of null when no data source exists, either before
            // Initialize or after Dispose.
            return _dataSource?.AllFields ?? Enumerable.Empty<IIDAPIField>();
        }

        private class IDAPIConnectionStatus : IConnectionStatus
        {
            public IDAPIConnectionStatus()
            {
                // The parameterless constructor starts in the Connected state with matching text.
                ConnectionStatus = EConnectionStatus.Connected;
                ConnectionStatusDescription = "IDAPI: Connected";
                ConnectionStatusString = "IDAPI: Connected";
            }

            public IDAPIConnectionStatus(EConnectionStatus status, string description, string statusString)
            {
                ConnectionStatus = status;
                ConnectionStatusDescription = description;
                ConnectionStatusString = statusString;
            }

            public event ConnectionStatusChangedEvent ConnectionStatusChanged;

            public EConnectionStatus ConnectionStatus { get; set; }

            public string ConnectionStatusDescription { get; set; }

            public string ConnectionStatusString { get; set; }

            public void SetReconnecting()
            {
                ConnectionStatusString = "IDAPI: Connecting";
                ConnectionStatusDescription = "IDAPI: Connecting";
                // The strings and the state are all set before FireStatusChanged, so handlers that
                // read the object see the Connecting values.
                ConnectionStatus = EConnectionStatus.Connecting;

                FireStatusChanged();
            }

            public void FireStatusChanged()
            {
                ConnectionStatusChanged?.Invoke(this, ConnectionStatus);
            }
        }

        public IIDAPIDataSource DataSource
        {
            get
            {
                return _dataSource;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    if (_dataSource != null)
                    {
                        _dataSource.Dispose();
                        // Cleared after disposal, so GetFields falls back to an empty sequence and
                        // DataSource returns null.
                        _dataSource = null;
                    }
                }

                _disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
    }
}
