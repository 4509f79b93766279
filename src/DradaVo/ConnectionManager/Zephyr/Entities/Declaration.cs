/*
 * Defines the data passed into and read out of a Zephyr connection. Input holds the login
 * settings, fixed once built. Output exposes live state: a Status whose changes are logged and
 * pushed to the owning ZephyrConnectionManager's listeners, plus values read on every access from
 * the ZephyrLoginHandler's dictionaries. Those values stay null until the handler exists and holds
 * data. Descriptions turns a Status into readable text.
 */
using System;
using System.Collections.Generic;
using CommonUtility;
using RenviRio;
using DalleZo.Avalanche.Authentication;
using DradaVo.ConnectionManager.Common.Interfaces;

namespace DradaVo.ConnectionManager.Zephyr.Entities
{
    /// <summary>
    /// Read-only after construction: every setter is private and the constructor is internal, so
    /// outside code can neither build nor change an instance.
    /// </summary>
    public class Input : IInput
    {
        /// <summary>
        /// When non-null, ZephyrConnectionManager.Connect takes the SAML path and skips the URL and
        /// credential login.
        /// </summary>
        public Dictionary<String, Object> SAMLConnectionInfo { get; private set;}
        public bool OverrideSSO {get; private set;}
        public String Url { get; private set; }
        public bool UseToken { get; private set; }
        public String Username { get; private set; }
        public String Token { get; private set; }
        public String Password { get; private set; }
        public String DeviceId { get; private set; }
        public String OtpCode { get; private set; }
        public ProxySettings ProxySettings { get; private set; }
        public bool IsConnectFlex { get; private set; }
        public bool IsICERTD { get; private set; }

        internal Input(Dictionary<String, Object> SAMLConnectionInfo,bool overrideSSO, String url, bool useToken, String username, String token, String password,
                       String deviceId, String otpCode, ProxySettings proxySettings, bool isConnectFlex, bool isICERTD)
        {
            this.SAMLConnectionInfo = SAMLConnectionInfo;
            OverrideSSO = overrideSSO;
            Url = url;
            UseToken = useToken;
            Username = username;
            Token = token;
            Password = password;
            DeviceId = deviceId;
            OtpCode = otpCode;
            ProxySettings = proxySettings;
            IsConnectFlex = isConnectFlex;
            IsICERTD = isICERTD;
        }
    }

    public class Output : IOutput
    {
        /// <summary>
        /// Volatile so a status written on one thread is seen by readers on another; besides its
        /// initializer it is assigned only in the Status setter below.
        /// </summary>
        private volatile Status _status = Status.Idle;
        /// <summary>
        /// Created on the first read of AuthHandler from the InitParameters present at that moment;
        /// later reads reuse that same instance.
        /// </summary>
        private readonly Lazy<ELJAuthenticationHandler> _authHandler;
        private readonly int _defaultHeartbeatTimeout;
        private readonly ZephyrConnectionManager _connectionManager;

        public ZephyrLoginHandler ZephyrHandler { get; internal set; }

        public Status Status
        {
            get { return _status; }
            internal set
            {
                // Assigning the current value again does nothing, so repeated assignments neither
                // log nor notify. Listeners receive the enum's number, e.g. Connected arrives as
                // 2.
                if (_status != value)
                {
                    ZephyrConnectionManager.logger.info($"Status changed from {_status} to {value}");
                    _status = value;
                    _connectionManager.NotifyStatusListeners((Int32) _status);
                }
            }
        }

        public Dictionary<String, String> Workspace
        {
            get { return ZephyrHandler?.Workspace; }
        }

        public Dictionary<String, String> LoginParameters
        {
	        get {
                return ZephyrHandler?.LoginParameters;
            }
        }

        public Dictionary<String, String> SessionParameters
        {
            get
            {
                return ZephyrHandler?.SessionParameters;
            }
        }

        public Dictionary<String, String> InitParameters
        {
            get
            {
                return ZephyrHandler?.InitParameters;
            }
        }

        public String WebServer
        {
            get { return LoginParameters?.SafeGetString("webserver"); }
        }

        public String
            BackupWebServer
        {
            get { return LoginParameters?.SafeGetString("backupwebserver"); }
        }

        public String CobrandId
        {
            get { return LoginParameters?.SafeGetString("cbid"); }
        }

        public String AuthUsername
        {
            get { return SessionParameters?.SafeGetString("auth.username"); }
        }

        public String AuthKey
        {
            // Returns auth.key only when auth.valid reads as true; a missing or false flag gives
            // null even if a key is stored.
            get { return SessionParameters?.SafeGetBool("auth.valid", false) == true? SessionParameters?.SafeGetString("auth.key") : null; }
            // Writes straight into the handler's SessionParameters dictionary; with no handler or
            // no parameters the value is dropped silently.
            set
            {
                if (SessionParameters != null)
                {
                    SessionParameters["auth.key"] = value;
                }
            }
        }

        public String EncKey
        {
            get { return InitParameters?.SafeGetString("EKNECY", String.Empty); }
        }

        public Int32 HeartbeatTimeout
        {
            // Uses the constructor's default (1,800,000 ms from the public manager constructor,
            // Int32.MaxValue for the credential check) when InitParameters is null, and otherwise
            // hands that default to SafeGetInt for a missing key.
            get { return InitParameters == null ? _defaultHeartbeatTimeout : InitParameters.SafeGetInt("fsxl.heartbeatinterval", _defaultHeartbeatTimeout); }
        }

        public String DeviceId
        {
            get
            {
                // Prefers the handler's own DeviceId and falls back to the deviceId entry of its
                // SSO attributes.
                return ZephyrHandler?.DeviceId ?? ZephyrHandler?.ICESSOAttributes?.SafeGetString("deviceId");
            }
        }

        public String Token
        {
            get
            {
                // Three sources in order: handler token, SSO attribute token, then the token the
                // manager was built with, so a caller-supplied token is returned even before any
                // login.
                return ZephyrHandler?.Token ?? ZephyrHandler?.ICESSOAttributes?.SafeGetString("token") ?? _connectionManager.Input?.Token;
            }
        }

        public String Message
        {
            get
            {
                return ZephyrHandler?.ICESSOAttributes?.SafeGetString("message");
            }
        }

        public String Code
        {
            get
            {
                return ZephyrHandler?.ICESSOAttributes?.SafeGetString("code");
            }
        }

        public String OtpCode
        {
            get { return ZephyrHandler?.OtpCode; }
        }

        public String SessionString
        {
            get { return ZephyrHandler?.SessionString; }
        }

        public ELJAuthenticationHandler AuthHandler
        {
            get { return _authHandler?.Value; }
        }

        internal Output(ZephyrConnectionManager connectionManager, Int32 defaultHeartbeatTimeout)
        {
            _defaultHeartbeatTimeout = defaultHeartbeatTimeout;
            _connectionManager = connectionManager;
            _authHandler = new Lazy<ELJAuthenticationHandler>(() =>
                                                                  {
                                                                      return new ELJAuthenticationHandler(
                                                                          InitParameters);
                                                                  });
        }
    }

    /// <summary>
    /// Numbered from Error = -1, so Idle is 0 and InvalidSessionToken is 8; these numbers are what
    /// status listeners get. ZephyrConnectionManager.Step retries FailedToConnect and leaves Error
    /// alone.
    /// </summary>
    public enum Status
    {
        Error = -1,
        Idle,
        Connecting,
        Connected,
        ParametersInitializing,
        ParametersInitialized,
        Disconnecting,
        Disconnected,
        FailedToConnect,
        InvalidSessionToken,
    }

    internal static class Descriptions
    {
        /// <summary>
        /// Gives wording for three statuses; every other one, Error included, falls back to its
        /// enum name.
        /// </summary>
        public static String GetDescription(this Status status)
        {
            switch (status)
            {
                case Status.ParametersInitializing:
                    return "Parameters are being initialized";
                case Status.ParametersInitialized:
                    return "Parameters are initialized";
                case Status.FailedToConnect:
                    return "It was not able to connect to the server";
                default:
                    return status.ToString();
            }
        }
    }
}
