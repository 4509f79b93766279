/*
 * Drives one IPA connection through a session manager singleton. The constructor wraps any loggers
 * already registered for the authenticator and data source types in proxies tied to this manager,
 * stores the inputs and binds the output to the singleton. Connect starts token or password login
 * and keeps the returned status in Output, and the manager then watches that status so it can log
 * in again when it turns Connecting. Step connects while no status exists and otherwise expires
 * cached data.
 */
using DORLABEX.ConnectionManager.Factory.IPA;
using DORLABEX.IPA;
using DORLABEX.IPA.Data;
using RenviRio;
using DradaVo.ConnectionManager.Common;
using DradaVo.ConnectionManager.Common.Loggers;
using System;

namespace DradaVo.ConnectionManager.IPA
{
    public class IPAConnectionManager : Common.ConnectionManager, Interfaces.IIPAConnectionManager
    {
        private readonly Entities.Input _input;
        private readonly Entities.Output _output;
        private volatile bool _isDisposed;

        public Entities.Input Input
        {
            get { return _input; }
        }

        public Entities.Output Output
        {
            get { return _output; }
        }

        public override bool IsConnected
        {
            get
            {
                // False when Output or its status is null, and for every state other than
                // Connected, including Connecting.
                return Output?.Status?.ConnectionStatus == CommonUtility.EConnectionStatus.Connected;
            }
        }

        public IPAConnectionManager(string url, bool useToken, string username, string token, string password)
        {
            // The logger already registered for the type, or null when none is, is passed to the
            // proxy that replaces it.
            LoggerFactory.RegisterLogger(typeof(IPAAuthenticator), new ProxyLogger(this, LoggerFactory.IsRegistered(typeof(IPAAuthenticator)) ? LoggerFactory.GetLogger(typeof(IPAAuthenticator)) : null));
            LoggerFactory.RegisterLogger(typeof(IPADataSource), new ProxyLogger(this, LoggerFactory.IsRegistered(typeof(IPADataSource)) ? LoggerFactory.GetLogger(typeof(IPADataSource)) : null));
            _input = new Entities.Input(url, useToken, username, token, password);
            _output = new Entities.Output(this) { SessionManager = DORLABEX.IPA.SessionManager.Instance };
        }

        public override void Connect()
        {
            if (Input.UseToken)
            {
                // Setting Status already hooks Output's forwarder and reports the first state by a
                // direct call rather than the event, and this handler is added afterwards, so the
                // initial Connecting does not reach Status_ConnectionStatusChanged and start a
                // Reconnect.
                Output.Status = Output.SessionManager.Initialize(Input.Url, Input.Token);
                Output.Status.ConnectionStatusChanged += Status_ConnectionStatusChanged;
                return;
            }
            Output.Status = Output.SessionManager.Initialize(Input.Url, Input.Username, Input.Password);
            Output.Status.ConnectionStatusChanged += Status_ConnectionStatusChanged;
        }

        private void Status_ConnectionStatusChanged(CommonUtility.IConnectionStatus source, CommonUtility.EConnectionStatus status)
        {
            // Events from a status object that has since been replaced are ignored; only
            // Connecting leads to a new login, with the same credential set the first Connect
            // used.
            if (ReferenceEquals(source, Output.Status) && (status == CommonUtility.EConnectionStatus.Connecting))
            {
                if (Input.UseToken)
                {
                    Output.SessionManager.Reconnect(Input.Url, Input.Token);
                    return;
                }
                Output.SessionManager.Reconnect(Input.Url, Input.Username, Input.Password);
            }
        }

        public override void Disconnect()
        {
            var status = Output.Status;
            // Only this manager's handler is removed here; Output's forwarder stays attached until
            // Output is disposed.
            if (status != null) status.ConnectionStatusChanged -= Status_ConnectionStatusChanged;
            Output.SessionManager.Deinitialize();
        }

        public override string GetStatus()
        {
            return Output.Status?.ConnectionStatusString;
        }

        public override string GetStatusDescription()
        {
            return Output.Status?.ConnectionStatusDescription;
        }

        public override void Step(int now)
        {
            if(Output.Status == null)
            {
                Connect();
                return;
            }
            DataProvider.Instance.InvalidateExpired(now);
        }

        protected override void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                // Disconnect runs before Output is disposed, so Output still forwards status
                // changes while the session is torn down; base.Dispose runs on every call,
                // repeated ones included.
                if (disposing)
                {
                    this.Disconnect();
                    ((IDisposable)Output)?.Dispose();
                }
                _isDisposed = true;
            }
            base.Dispose(disposing);
        }

        public DORLABEX.IPA.SessionManager GetSessionManager()
        {
            return DORLABEX.IPA.SessionManager.Instance;
        }

        public DataProvider GetDataProvider()
        {
            return DataProvider.Instance;
        }
    }
}
