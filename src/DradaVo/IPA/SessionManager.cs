/*
 * Singleton that owns one IPA session at a time: an authenticator, a data source and a mutable
 * status object that is also the source of status-change events. Initialize builds all three,
 * starts an asynchronous login and returns the status while it is still Connecting. The login
 * callback later sets it to Connected or NotConnected and raises the event. Reconnect runs login
 * again on the same authenticator and status, so subscribers stay attached. Dispose cancels any
 * pending login.
 */
using DORLABEX.IPA;
using DORLABEX.IPA.Data;
using DORLABEX.IPA.Interfaces;
using CommonUtility;
using System;
using System.Linq;
using System.Collections.Generic;

namespace DradaVo.IPA
{
    public class SessionManager : IDisposable
    {
        private static readonly SessionManager _instance = new SessionManager();

        private volatile IPAAuthenticator _authenticator;
        private volatile IPADataSource _dataSource;
        private volatile IPAConnectionStatus _connStatus;
        private bool _disposedValue = false;

        internal static SessionManager Instance { get { return _instance; } }

        private SessionManager()
        {
        }

        /// <summary>
        /// Its fields are changed in place and FireStatusChanged reports the current state to
        /// subscribers, so one object serves a session until the next Initialize.
        /// </summary>
        private class IPAConnectionStatus : IIPAConnectionStatus, IConnectionStatus
        {
            public IPAConnectionStatus() : this(EConnectionStatus.Connected, "IPA: Connected", "IPA: Connected")
            {
            }

            public IPAConnectionStatus(EConnectionStatus status, string description, string statusString)
            {
                this.ConnectionStatus = status;
                this.ConnectionStatusDescription = description;
                this.ConnectionStatusString = statusString;
            }
            public EConnectionStatus ConnectionStatus { get; set; }

            public string ConnectionStatusDescription { get; set; }

            public string ConnectionStatusString { get; set; }

            public event ConnectionStatusChangedEvent ConnectionStatusChanged;

            /// <summary>
            /// Switches to Connecting and raises the event; a subscriber that reacts to Connecting,
            /// such as one that calls Reconnect, then starts a new login.
            /// </summary>
            public void SetReconnecting()
            {
                this.ConnectionStatusString = "IPA: Connecting";
                this.ConnectionStatusDescription = "IPA: Connecting";
                this.ConnectionStatus = EConnectionStatus.Connecting;
                FireStatusChanged();
            }

            public void FireStatusChanged()
            {
                ConnectionStatusChanged?.Invoke(this, this.ConnectionStatus);
            }
        }

        internal IConnectionStatus Initialize(string serverURL, string token)
        {
            Deinitialize();
            _authenticator = new IPAAuthenticator();
            // Authentication starts once _connStatus and _dataSource are assigned: a callback arriving
            // before them saw the previous or null fields (the status stayed Connecting).
            _connStatus = new IPAConnectionStatus(EConnectionStatus.Connecting, "IPA: Connecting", "IPA: Connecting");
            _dataSource = new IPADataSource(serverURL, token, _connStatus, null);
            _authenticator.AuthenticateTokenAsync(serverURL, token, null, OnAuthenticated);
            // The status is returned while still Connecting; the result of the login arrives later
            // through OnAuthenticated.
            return _connStatus;
        }

        internal IConnectionStatus Initialize(string serverURL, string username, string password)
        {
            Deinitialize();
            _authenticator = new IPAAuthenticator();
            _connStatus = new IPAConnectionStatus(EConnectionStatus.Connecting, "IPA: Connecting", "IPA: Connecting");
            // No token exists yet, so the data source gets null and receives the token from
            // OnAuthenticated after a successful login.
            _dataSource = new IPADataSource(serverURL, (string)null, _connStatus, null);
            _authenticator.AuthenticateAsync(serverURL, username, password, null, OnAuthenticated);
            return _connStatus;
        }

        internal void Reconnect(string serverURL, string token)
        {
            // Must follow Initialize, which creates the authenticator; the existing status and
            // data source are reused, so their subscribers need not register again.
            _authenticator.AuthenticateTokenAsync(serverURL, token, null, OnAuthenticated);
        }

        internal void Reconnect(string serverURL, string username, string password)
        {
            _authenticator.AuthenticateAsync(serverURL, username, password, null, OnAuthenticated);
        }

        private void OnAuthenticated(IIPAAuthenticationResult authResult)
        {
            // Every field is updated before the event fires, so handlers read a consistent status;
            // for example, a failed login with message m leaves NotConnected, the string IPA: Not
            // Connected and the description IPA: m.
            if (authResult.Authenticated)
            {
                // Each successful login gives the data source a new token, which replaces any
                // token passed at Initialize.
                _dataSource.Token = authResult.Token;
                _connStatus.ConnectionStatus = EConnectionStatus.Connected;
                _connStatus.ConnectionStatusDescription = "IPA: Connected";
                _connStatus.ConnectionStatusString = "IPA: Connected";
                _connStatus.FireStatusChanged();
            }
            else
            {
                _connStatus.ConnectionStatus = EConnectionStatus.NotConnected;
                _connStatus.ConnectionStatusDescription = "IPA: " + authResult.Message;
                _connStatus.ConnectionStatusString = "IPA: Not Connected";
                _connStatus.FireStatusChanged();
            }
        }

        internal void Deinitialize()
        {
        }

        public IEnumerable<IIPAField> GetFields()
        {
            // Returns an empty sequence, never null, when no data source exists yet or the data
            // source yields null.
            var fields = _dataSource?.GetFields();
            return fields == null ? Enumerable.Empty<IIPAField>() : fields;
        }

        /// <summary>
        /// Null until the first Initialize.
        /// </summary>
        public IIPADataSource DataSource { get { return _dataSource; } }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeat calls do nothing; the pending login is cancelled only on the
            // disposing path.
            if (!this._disposedValue)
            {
                if (disposing)
                {
                    _authenticator?.CancelAsyncAuthentication();
                }

                _disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
        }
    }
}
