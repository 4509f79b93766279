/*
 * Holds one process-wide session: authenticator, data source and a shared connection-status
 * object. Initialize tears down any previous session, creates the status as Connecting and a data
 * source bound to that status, then starts asynchronous authentication. OnAuthenticated passes the
 * token to the data source and updates the status before raising its change event. Reconnect
 * reuses the existing objects, while Deinitialize cancels authentication, clears the references
 * and disposes the data source.
 */
using CommonUtility;
using System;
using System.Linq;
using System.Collections.Generic;
using DORLABEX.IPA.Data;
using DORLABEX.IPA.Interfaces;

namespace DORLABEX.IPA
{
    public class SessionManager:IDisposable
    {
        public static SessionManager Instance { get; } = new SessionManager();

        private volatile IPAAuthenticator _authenticator;
        private volatile IPADataSource _dataSource;
        private volatile IPAConnectionStatus _connStatus;
        private SessionManager()
        {

        }

        public IConnectionStatus Initialize(string serverURL, string token)
        {
            Deinitialize();
            _authenticator = new IPAAuthenticator();
            // The callback reads _dataSource and _connStatus, so authentication starts once they are assigned.
            _connStatus = new IPAConnectionStatus(EConnectionStatus.Connecting, "BA: Connecting", "BA: Connecting");
            _dataSource = new IPADataSource(serverURL, token, _connStatus, null);
            _authenticator.AuthenticateTokenAsync(serverURL, token, null, OnAuthenticated);
            return _connStatus;
        }

        public IConnectionStatus Initialize(string serverURL, string username, string password)
        {
            Deinitialize();
            _authenticator = new IPAAuthenticator();
            _connStatus = new IPAConnectionStatus(EConnectionStatus.Connecting, "BA: Connecting", "BA: Connecting");
            // No token yet; OnAuthenticated hands it to the data source once sign-in succeeds.
            _dataSource = new IPADataSource(serverURL, (string)null, _connStatus, null);
            _authenticator.AuthenticateAsync(serverURL, username, password, null, OnAuthenticated);
            return _connStatus;
        }

        /// <summary>
        /// Reuses the authenticator, data source and status from the last Initialize, so Initialize
        /// must have been called first.
        /// </summary>
        public void Reconnect(string serverURL, string token)
        {
            _authenticator.AuthenticateTokenAsync(serverURL, token, null, OnAuthenticated);
        }

        public void Reconnect(string serverURL, string username, string password)
        {
            _authenticator.AuthenticateAsync(serverURL, username, password, null, OnAuthenticated);
        }

        private void OnAuthenticated(IIPAAuthenticationResult authResult)
        {
            if(authResult.Authenticated)
            {
                // The token is set before the status event fires, so listeners reacting to
                // Connected see a data source that holds it.
                _dataSource.Token = authResult.Token;
                _connStatus.ConnectionStatus = EConnectionStatus.Connected;
                _connStatus.ConnectionStatusDescription = "BA: Connected";
                _connStatus.ConnectionStatusString = "BA: Connected";
                _connStatus.FireStatusChanged();
            }
            else
            {
                _connStatus.ConnectionStatus = EConnectionStatus.NotConnected;
                // The description carries the authenticator's message, while the short string
                // stays generic.
                _connStatus.ConnectionStatusDescription = "BA: " + authResult.Message;
                _connStatus.ConnectionStatusString = "BA: Not Connected";
                _connStatus.FireStatusChanged();
            }
        }


        public void Deinitialize()
        {
            _authenticator?.CancelAsyncAuthentication();

            // References are cleared before disposal so DataSource returns null instead of a data
            // source being disposed.
            var dataSource = _dataSource;
            _dataSource = null;
            _connStatus = null;
            
            if(dataSource != null)
            {
                dataSource.Dispose();
            }
        }


        public IEnumerable<IIPAField> GetFields()
        {
            var res = _dataSource?.GetFields();
            // With no session, an empty sequence is returned instead of null.
            return res ?? Enumerable.Empty<IIPAField>();

        }

        public DORLABEX.IPA.Data.IIPADataSource DataSource => _dataSource;

        /// <summary>
        /// Mutable holder shared by the data source and this manager. The setters raise nothing, so
        /// each group of updates ends with an explicit FireStatusChanged.
        /// </summary>
        private class IPAConnectionStatus : IIPAConnectionStatus
        {
            public IPAConnectionStatus()
            {
                ConnectionStatus = EConnectionStatus.Connected;
                ConnectionStatusDescription = "BA: Connected";
                ConnectionStatusString = "BA: Connected";
            }

            public IPAConnectionStatus(EConnectionStatus status, string description, string statusString)
            {
                ConnectionStatus = status;
                ConnectionStatusDescription = description;
                ConnectionStatusString = statusString;
            }

            public EConnectionStatus ConnectionStatus { get; set; }

            public string ConnectionStatusDescription { get; set; }

            public string ConnectionStatusString { get; set; }

            public event ConnectionStatusChangedEvent ConnectionStatusChanged;

            public void SetReconnecting()
            {
                ConnectionStatusString = "BA: Connecting";
                ConnectionStatusDescription = "BA: Connecting";
                ConnectionStatus = EConnectionStatus.Connecting;
                FireStatusChanged();
            }

            public void FireStatusChanged()
            {
                ConnectionStatusChanged?.Invoke(this, ConnectionStatus);
            }
        }

        #region IDisposable Support
        private bool _disposedValue = false; 

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    Deinitialize();
                }
                _disposedValue = true;
            }
        }
        /// <summary>
        /// Runs Deinitialize once; later calls do nothing.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
