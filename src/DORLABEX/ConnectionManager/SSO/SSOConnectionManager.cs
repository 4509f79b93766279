using System;
using System.Linq;
using DORLABEX.ConnectionManager.Common.Loggers;
using DORLABEX.ConnectionManager.Common.Net;
using DORLABEX.ConnectionManager.SSO.Entities;
using DORLABEX.ConnectionManager.SSO.Interfaces;
using Newtonsoft.Json.Linq;
using Proxy = DradaVo.ConnectionManager.SSO.Proxy;

namespace DORLABEX.ConnectionManager.SSO
{
    /// <summary>
    /// Single sign-on session driven by Step: starts an app session from the launcher's credentials,
    /// reads the permissions the server grants, and heartbeats the session while signed in.
    /// </summary>
    public class SSOConnectionManager : Common.ConnectionManager, ISSOConnector, Factory.SSO.ISSOConnector
    {
        static SSOConnectionManager()
        {
            System.Net.ServicePointManager.Expect100Continue = true;
            System.Net.ServicePointManager.SecurityProtocol |= System.Net.SecurityProtocolType.Tls12;
        }

        private readonly TrafficLogger _logger;
        private readonly SSOProxy _proxy;
        private volatile int _lastHeartbeatTimestamp = Environment.TickCount;

        public Input Input { get; }
        public Output Output { get; }

        public override bool IsConnected
        {
            get
            {
                var status = Output.Status;
                return !string.IsNullOrEmpty(Output.Token)
                    && (status == Status.Authenticated || status == Status.Permissions
                        || status == Status.Permissionless || status == Status.Unknown);
            }
        }

        protected override bool IsInitialized => Input.IsInitialized;

        public SSOConnectionManager(int heartbeatTimeout)
        {
            _logger = new TrafficLogger(this);
            _proxy = new SSOProxy(_logger);
            Input = new Input(heartbeatTimeout);
            Output = new Output(this);
        }

        public void Initialize(string url, string credentials, string user, string appKey)
        {
            // A session opened with earlier credentials is ended before the new ones are used.
            Disconnect();
            Input.Initialize(url, credentials, user, appKey);
            _proxy.SetUrl(url);
            Initialize();
        }

        protected override void Initialize()
        {
            Output.Status = Status.Initializing;
        }

        public override void Connect()
        {
            if (!IsInitialized)
            {
                return;
            }

            Output.Status = Status.Connecting;

            var (token, user) = _proxy.StartAppSession(Input.AppKey, Input.Credentials);
            if (_proxy.Error != null || string.IsNullOrWhiteSpace(token))
            {
                _logger.AppendError(_proxy.Error ?? "SSO returned no token.");
                Output.Status = Status.Error;
                return;
            }

            Output.Token = token;
            Output.User = string.IsNullOrEmpty(user) ? Input.User : user;
            _lastHeartbeatTimestamp = Environment.TickCount;

            var granted = _proxy.CheckPermissions(token);
            if (granted == null)
            {
                Output.Permissions = new Permissions();
                Output.Status = Status.Unknown;
                return;
            }

            // Requested in this order: CSCREEN, LORRETOR, CONNECTFLEX, BNDNLYTCS. IPA needs both of
            // the last two.
            Output.Permissions = new Permissions
            {
                CScreenAuthorized = granted[0],
                LorreTorAuthorized = granted[1],
                IPAAuthorized = granted[2] && granted[3]
            };
            Output.Status = granted.All(it => it) ? Status.Authenticated
                : granted.Any(it => it) ? Status.Permissions
                : Status.Permissionless;
        }

        public override void Disconnect()
        {
            if (Output.Status == Status.Disconnected || Output.Status == Status.Unknown && Output.Token == null)
            {
                return;
            }

            Output.Status = Status.Disconnecting;
            if (!string.IsNullOrEmpty(Output.Token))
            {
                _proxy.EndAppSession(Output.Token, Input.AppKey, Output.User);
            }
            Output.Token = null;
            Output.User = null;
            Output.Permissions = new Permissions();
            Output.Status = Status.Disconnected;
        }

        public override void WakeUp()
        {
            if (!IsDisposed && IsInitialized)
            {
                Output.Status = Status.Initializing;
            }
        }

        public override void Sleep()
        {
            Disconnect();
        }

        public override string GetStatus() => Output.Status.ToString();

        public override void Step(int tickCount)
        {
            switch (Output.Status)
            {
                case Status.Initializing:
                    Connect();
                    break;
                case Status.Authenticated:
                case Status.Permissions:
                case Status.Permissionless:
                case Status.Unknown:
                    if (IsConnected && tickCount - _lastHeartbeatTimestamp >= Input.HeartbeatTimeout)
                    {
                        _lastHeartbeatTimestamp = tickCount;
                        if (_proxy.HeartbeatAppSession(Output.Token, Input.AppKey, Output.User) == true)
                        {
                            Output.Status = Status.PreviousAppKeyTransition;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// The SSO server's JSON API.
        /// </summary>
        private class SSOProxy : HttpJsonProxy
        {
            private static readonly string[] PERMISSIONS = { "CSCREEN", "LORRETOR", "CONNECTFLEX", "BNDNLYTCS" };

            public SSOProxy(TrafficLogger logger) : base(logger)
            {
            }

            public void SetUrl(string url) => Initialize(url);

            private T Call<T>(string method, JObject request, string loggedRequest = null) where T : class
            {
                var response = SafePost<Proxy.Response<T>>(method, request.ToString(Newtonsoft.Json.Formatting.None), out string jsonResponse);
                Logger.Append(method, "ICEXL", loggedRequest ?? request.ToString(Newtonsoft.Json.Formatting.None), "SSO", jsonResponse, true);
                if (Error == null)
                {
                    Error = response?.error?.ToString();
                }
                return response?.result;
            }

            public (string token, string user) StartAppSession(string appKey, string credentials)
            {
                var request = new JObject { ["appKey"] = appKey, ["credentials"] = credentials };
                var logged = new JObject { ["appKey"] = appKey, ["credentials"] = "***" };
                var data = Call<Proxy.StartedAppSession>("/api/startAppSession", request, logged.ToString(Newtonsoft.Json.Formatting.None))?.data;
                return (data?.token, data?.user);
            }

            /// <summary>
            /// One flag per PERMISSIONS entry ("0" means granted), or null when the server gave no answer.
            /// </summary>
            public bool[] CheckPermissions(string token)
            {
                var request = new JObject
                {
                    ["token"] = token,
                    ["permissionChecks"] = new JArray(PERMISSIONS.Select(it => new JObject { ["permissions"] = it }))
                };
                var checks = Call<Proxy.CheckedPermissions>("/api/checkPermissions", request)?.data?.permissionChecks;
                if (checks == null || checks.Count == 0)
                {
                    return null;
                }
                return PERMISSIONS.Select((it, index) => index < checks.Count && "0".Equals(checks[index]?.code)).ToArray();
            }

            public void EndAppSession(string token, string appKey, string user)
            {
                Call<Proxy.EndedAppSession>("/api/endAppSession", new JObject { ["token"] = token, ["appKey"] = appKey, ["userId"] = user });
            }

            public bool? HeartbeatAppSession(string token, string appKey, string user)
            {
                return Call<Proxy.HeartbeatedAppSession>("/api/heartbeatAppSession",
                    new JObject { ["token"] = token, ["appKey"] = appKey, ["userId"] = user })?.data?.reauthenticationAdvised;
            }
        }
    }
}
