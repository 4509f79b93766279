using CommonUtility;
using DalleZo.Utility.NetworkProxies;

namespace DradaVo.ConnectionManager.Entities
{
    /// <summary>
    /// Connection settings produced by InputBuilder. Most values are fixed after construction; only
    /// the credential and WELSALIO flags have public setters.
    /// </summary>
    public class Input: Common.Interfaces.IInput
    {

        #region Properties

        // The device identifier (GUID) to be used when connecting to the backend.
        // Will block the connection until the device is validated.
        public string DeviceId { get; private set; }

        // The one-time password (optional highest security option)
        public string OtpCode { get; private set; }

        // Settings for the proxy to be used
        public ProxySettings ProxySettings { get; private set; }

        // Whether to forcibly override the SSO system for credentials and server URL
        public bool OverrideSSO { get; private set; }

        // Which server connection type is to be used
        public EServerConnectionType ConnectionType { get; private set; }

        // Whether to use the new protocol for connection between DRM and the backend
        public bool UseNewProtocol { get; private set; }

        // The network proxy to use for all ICE kits
        public NetworkProxyHandler NetworkProxy { get; private set; }

        // After how long should we fall asleep (seconds). Value of 0 means never.
        public int FallAsleepTimeout { get; private set; }

        // The environment to be used
        public string Environment { get; private set; }

        // The SSO environment to be used
        public string SSOEnvironment { get; private set; }


        // The username
        public string Username { get; private set; }

        // The SSO credentials that can be used
        public string SSOCredentials { get; private set; }


        // Whether the credentials will be externally initialized (e.g. the external initialize credentials code is to be used). 
        public bool ExternalCredentials { get; set; }
        // Whether to prefer LORRETOR over everything else. 
        public bool PreferLORRETOR { get; set; }

        // Whether to use the prices found in the WELSALIO system prices database
        public bool WELSALIOIncludeSystemPrices { get; set; }

        // Whether to use the prices found in the WELSALIO block system prices database
        public bool WELSALIOIncludeBlockSystemPrices { get; set; }

        #endregion

        #region Construction

        // INTERNAL: Initializing instances of this class from outside is disabled by design.
        // Please use the provided InputBuilder to create instances of this class.
        internal Input(string deviceId, string otpCode, ProxySettings proxySettings, bool overrideSSO, EServerConnectionType connType, bool useNewProtocol, NetworkProxyHandler networkProxy, int fallAsleepTimeout, string username = null, bool externalCredentials = false, bool preferLORRETOR = false, string ssoCredentials = null, string environment = null, string ssoEnvironment = null, bool includeWELSALIOSystemPrices = true, bool includeWELSALIOBlockSystemPrices = false)
        {
            // Values are stored as given, with no validation; null strings and a negative
            // FallAsleepTimeout are kept unchanged.
            DeviceId = deviceId;
            OtpCode = otpCode;
            ProxySettings = proxySettings;
            OverrideSSO = overrideSSO;
            ConnectionType = connType;
            UseNewProtocol = useNewProtocol;
            NetworkProxy = networkProxy;
            FallAsleepTimeout = fallAsleepTimeout;
            Username = username;
            ExternalCredentials = externalCredentials;
            PreferLORRETOR = preferLORRETOR;
            SSOCredentials = ssoCredentials;
            Environment = environment;
            SSOEnvironment = ssoEnvironment;
            // The WELSALIO system-price flag defaults to true and the block system-price flag to false
            // when not passed.
            WELSALIOIncludeSystemPrices = includeWELSALIOSystemPrices;
            WELSALIOIncludeBlockSystemPrices = includeWELSALIOBlockSystemPrices;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Resets the SSO-related values to empty strings rather than null, and turns off external
        /// credentials, leaving device, proxy, and environment settings untouched.
        /// </summary>
        internal void ClearSSOConnectionInfo()
        {
            ExternalCredentials = false;
            SSOCredentials = string.Empty;
            SSOEnvironment = string.Empty;
        }

        #endregion
    }
}
