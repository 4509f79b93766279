/*
 * Runs the SSO connection lifecycle and exposes it through Output. Connect starts the main app
 * session, checks permissions and, when CQ access is granted, starts a second CQ session; each
 * stage is published as an Output.Status change that notifies listeners. Step is the periodic
 * driver: from Idle it connects, while Connected it heartbeats once HeartbeatTimeout milliseconds
 * have passed, and other non-Error states go to the base class. A failed main heartbeat moves the
 * status to TokenExpired, while a failed CQ heartbeat renews the CQ session and raises
 * CQTokenChanged. Every API call goes through the one SSOApiHandler, whose Error text carries over
 * between calls.
 */
using System;
using CU.Core;
using CU.ShMem;
using DORLABEX.ConnectionManager.Factory.CloudQuant;
using DORLABEX.ConnectionManager.Factory.Common;
using DradaVo.ConnectionManager.Common;
using DradaVo.ConnectionManager.Common.Interfaces;
using DradaVo.ConnectionManager.Common.Loggers;
using DradaVo.ConnectionManager.SSO.Entities;
using DradaVo.ConnectionManager.SSO.Interfaces;
using DradaVo.ConnectionManager.SSO.Proxy;

namespace DradaVo.ConnectionManager.SSO
{
    public class SSOConnectionManager : Common.ConnectionManager, ISSOConnectionManager, DORLABEX.ConnectionManager.Factory.SSO.ISSOConnector
    {
        /// <summary>
        /// Runs once per process. It adds TLS 1.2 to the enabled protocols with |= instead of
        /// replacing them and turns on Expect100Continue; both are process-wide ServicePointManager
        /// settings.
        /// </summary>
        static SSOConnectionManager()
        {
            System.Net.ServicePointManager.Expect100Continue = true;
            System.Net.ServicePointManager.SecurityProtocol |=
                System.Net.SecurityProtocolType.Tls12;
        }

        /// <summary>
        /// 10 * 60 * 1000 = 600000 milliseconds.
        /// </summary>
        public const int DEFAULT_HEARTBEAT_TIMEOUT = 10 * 60 * 1000; // 10 minutes

        private readonly Input _input;
        private readonly Output _output;
        private readonly TrafficLogger _logger;
        private readonly SSOApiHandler _ssoProxy;

        private volatile bool _isDisposed;

        public Input Input
        {
            get { return _input; }
        }

        public Output Output
        {
            get { return _output; }
        }

        public override bool IsConnected
        {
            // True only in Connected itself; HeartbeatSending, HeartbeatSent and
            // ReauthenticationAdvised all read false, so the value dips during every heartbeat.
            get { return Output?.Status == Status.Connected; }
        }

        public string Error
        {
            get { return _ssoProxy?.Error; }
        }

        /// <summary>
        /// Starts at construction, so the first heartbeat is due HeartbeatTimeout after the manager
        /// is built, not after Connect finishes.
        /// </summary>
        private volatile int _lastHeartbeatTimestamp = Environment.TickCount;

        /// <summary>
        /// The logger and Output both receive this. The proxy needs the Input and the logger, so
        /// those two are created before it.
        /// </summary>
        public SSOConnectionManager(string url, string ssoCredentials, string appKey, string cqAppKey, bool isStandalone, int heartbeatTimeout = DEFAULT_HEARTBEAT_TIMEOUT)
        {
            _logger = new TrafficLogger(this);
            _input = new Input(url, ssoCredentials, appKey, cqAppKey, isStandalone, heartbeatTimeout);
            _output = new Output(this);
            _ssoProxy = new SSOApiHandler(_input, _logger);
        }

        public override void Connect()
        {
            // Already connected: no requests are sent and no status events fire.
            if (Output.Status == Status.Connected)
            {
                return;
            }
            // Both values are published in turn, so listeners see Connecting and then
            // TokenRequested.
            Output.Status = Status.Connecting;
            Output.Status = Status.TokenRequested;
            (Output.Token, Output.User, Output.SSOGlobalId) = _ssoProxy.StartAppSession();
            // A fault from startAppSession, or one left recorded by an earlier call, ends in Error
            // with the proxy text as StatusDescription.
            if (_ssoProxy.IsFault)
            {
                Output.StatusDescription = _ssoProxy.Error;
                Output.Status = Status.Error;
                return;
            }
            // No fault but a blank token ends in TokenNotRetrieved, which Step then passes to
            // base.Step rather than reconnecting.
            if (String.IsNullOrWhiteSpace(Output.Token))
            {
                Output.Status = Status.TokenNotRetrieved;
                return;
            }
            else
            {
                Output.Status = Status.TokenRetrieved;
            }

            bool cscreenAuthorized,
                lorretorAuthorized,
                connectFlexAuthorized,
                baAuthorized,
                welsalioAuthorized,
                idapiAuthorized,
                icertdAuthorized,
                isWebICERTDHandler,
                cqAuthorized;

            cscreenAuthorized = lorretorAuthorized = connectFlexAuthorized = baAuthorized = welsalioAuthorized = idapiAuthorized = icertdAuthorized = isWebICERTDHandler = cqAuthorized = false;

            Output.Status = Status.PermissionsChecking;
            _ssoProxy.CheckPermissions(out cscreenAuthorized, out lorretorAuthorized, out connectFlexAuthorized, out baAuthorized, out welsalioAuthorized, out idapiAuthorized, out icertdAuthorized, out isWebICERTDHandler, out cqAuthorized, Output.Token);

            // The flags are copied before the fault check, so Output.Permissions holds this call's
            // values even when the status ends in Error.
            Output.Permissions.CScreenAuthorized = cscreenAuthorized;
            Output.Permissions.LorreTorAuthorized = lorretorAuthorized;
            Output.Permissions.ConnectFlexAuthorized = connectFlexAuthorized;
            Output.Permissions.BAAuthorized = baAuthorized;
            Output.Permissions.WELSALIOAuthorized = welsalioAuthorized;
            Output.Permissions.IDAPIAuthorized = idapiAuthorized;
            Output.Permissions.ICERTDAuthorized = icertdAuthorized;
            Output.Permissions.IsWebICERTDHandler = isWebICERTDHandler;
            Output.Permissions.CQAuthorized = cqAuthorized;

            if (_ssoProxy.IsFault)
            {
                Output.StatusDescription = _ssoProxy.Error;
                Output.Status = Status.Error;
                return;
            }

            {
                // CQ setup does not block the connection: when a fault is set or no credentials
                // come back, the step is skipped and Connected is still reached with the CQ fields
                // as they were. CQConnector is built with whatever StartCQAppSession returned,
                // which may be null.
                if (cqAuthorized)
                {
                    string cqCredentials = _ssoProxy.MakeCQCredentials(Input.CQAppKey, Output.Token);
                    if (!_ssoProxy.IsFault && !String.IsNullOrEmpty(cqCredentials))
                    {
                        Output.CQToken = _ssoProxy.StartCQAppSession(Input.CQAppKey, cqCredentials);
                        Output.CQUsername = _ssoProxy.CQUsername;
                        Output.CQDataURL = _ssoProxy.CQDataURL;
                        Output.CQConnector = new CQConnector(Output.CQToken, Output.CQUsername, Output.CQDataURL);
                    }
                }
            }

            // Listeners see PermissionsChecked and then Connected.
            Output.Status = Status.PermissionsChecked;
            Output.Status = Status.Connected;
        }

        public event Action<string> CQTokenChanged;

        public override void Disconnect()
        {
            // Output keeps its token and CQ values after Disconnect; only the status changes.
            if (Output.Status == Status.Disconnected)
            {
                return;
            }
            
            Output.Status = Status.Disconnecting;
            // A standalone manager does not end the server session but still goes through the
            // fault check below, so an error already recorded by the proxy ends it in Error
            // instead of Disconnected.
            if (!Input.IsStandalone)
                _ssoProxy.EndAppSession(Output.Token);
            if (_ssoProxy.IsFault)
            {
                Output.Status = Status.Error;
                return;
            }
            Output.Status = Status.Disconnected;
        }

        public override string GetStatus()
        {
            return Output.Status.ToString();
        }

        public override string GetStatusDescription()
        {
            // Gives the proxy's error text when the current status is Error and the fixed stage
            // text otherwise.
            return Output.Status.GetDescription(this);
        }

        /// <summary>
        /// The marker acts once: if it exists, the token is hidden and the marker deleted, so only
        /// the heartbeat made right after finding it goes out with an empty token.
        /// </summary>
        private void ExpireTokenIfNeeded()
        {
            if (GlobalStore.ExpireTokenFile.Exists)
            {
                Output.DropToken();
                GlobalStore.ExpireTokenFile.Delete();
            }
        }

        /// <summary>
        /// Does nothing beyond the expire check unless the status is Connected. On success the
        /// status goes through HeartbeatSending and HeartbeatSent, then back to Connected or on to
        /// ReauthenticationAdvised; a reply error ends in TokenExpired and skips the CQ session.
        /// Once in either of those end states, Step stops heartbeating and hands the state to
        /// base.Step.
        /// </summary>
        public void SendHeartbeat()
        {
            ExpireTokenIfNeeded();
            var oldStatus = Output.Status;
            if (oldStatus == Status.Connected)
            {
                Output.Status = Status.HeartbeatSending;
                bool? mfAdvised = null;
                _ssoProxy.HeartbeatAppSession(out mfAdvised, Output.Token);
                if (_ssoProxy.IsResponseFault)
                {
                    Output.Status = Status.TokenExpired;
                    return;
                }
                Output.Status = Status.HeartbeatSent;
                // A null advice, meaning the reply had no data, is treated like false.
                if (mfAdvised == true)
                {
                    Output.Status = Status.ReauthenticationAdvised;
                }
                else
                {
                    Output.Status = oldStatus;
                }
                // The CQ heartbeat also runs when reauthentication was advised, and the advice it
                // returns does not affect Status.
                if (!String.IsNullOrEmpty(Output.CQToken))
                {
                    _ssoProxy.HeartbeatCQAppSession(out mfAdvised, Output.CQUsername, Output.CQToken);
                    // On a CQ heartbeat reply error the CQ session is rebuilt from the main token.
                    // CQConnector exists here because CQToken first gets a value in Connect's
                    // block that also creates the connector. The connector is updated in place so
                    // its holders see the new token, and then CQTokenChanged is raised.
                    if (_ssoProxy.IsResponseFault)
                    {
                        string cqCredentials = _ssoProxy.MakeCQCredentials(Input.CQAppKey, Output.Token);
                        if (!_ssoProxy.IsFault && !String.IsNullOrEmpty(cqCredentials))
                        {
                            Output.CQToken = _ssoProxy.StartCQAppSession(Input.CQAppKey, cqCredentials);
                            Output.CQUsername = _ssoProxy.CQUsername;
                            Output.CQDataURL = _ssoProxy.CQDataURL;
                            Output.CQConnector.CQToken = Output.CQToken;
                            CQTokenChanged?.Invoke(Output.CQToken);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// now uses the same millisecond scale as Environment.TickCount. Example: with a last
        /// timestamp of 1000 and a timeout of 600000, now 600999 skips and now 601000 sends.
        /// </summary>
        public override void Step(int now)
        {
            switch (Output.Status)
            {
                case Status.Idle:
                    Connect();
                    break;
                case Status.Connected:
                   if (_lastHeartbeatTimestamp + Input.HeartbeatTimeout <= now)
                    {
                        SendHeartbeat();
                        // Rescheduled from now whatever the heartbeat outcome, so a late Step does
                        // not cause back-to-back heartbeats.
                        _lastHeartbeatTimestamp = now; // schedule next
                    }
                    break;
                // Step makes no further calls in Error; leaving it needs a direct call such as
                // Connect.
                case Status.Error:
                    break;
                default:
                    base.Step(now);
                    break;
            }
        }

        /// <summary>
        /// The flag makes the cleanup run once, while base.Dispose is called on every invocation.
        /// The Disconnect here may send an endAppSession request.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    Disconnect();
                    _logger?.Dispose();
                }
                _isDisposed = true;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Holds the CQ token, username and data URL for ICQConnector consumers; its lifecycle
        /// methods do nothing, IsConnected reports false and GetStatus returns an empty string.
        /// </summary>
        private class CQConnector : ICQConnector
        {
            public CQConnector(string token, string username, string dataUrl)
            {
                CQToken = token;
                CQUsername = username;
                CQDataURL = dataUrl;
            }
            public string CQToken { get; set; }
            public string CQUsername { get; set; }
            public string CQDataURL { get; set; }

            public bool IsConnected => false;

            public event DORLABEX.ConnectionManager.Factory.Common.StatusChanged OnStatusChanged;
            public event DORLABEX.ConnectionManager.Factory.Common.StatusChanged OnConnected;

            public void Connect() { }
            public void Disconnect() { }
            public void Dispose() { }
            public string GetStatus() => "";
            public void Sleep() { }
            public void Step(int tickCount) { }
            public void WakeUp() { }
        }

    }

}
