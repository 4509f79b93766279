/*
 * Supplies connection parameters (url, user, password, device id, SSO token, OTP code, proxy
 * settings, port, connection type) to read-connection-params service requests. The first request
 * creates a local settings service and subscribes to the SSO and Zephyr connectors' connect
 * events, and those events and settings-response changes run Initialize again. Each request gets a
 * snapshot or an ongoing service object, and both are handed ProvideConfiguration as a delegate.
 * Credentials come from the SSO connector when it is connected and authorized, otherwise from the
 * settings view; the other values come from the settings view. Dispose releases the settings
 * service and its data and drops the subscriptions.
 */
using System;
using System.Collections.Generic;
using DORLABEX.Base;
using DORLABEX.Common;
using DORLABEX.Common.Attributes;
using DORLABEX.Common.Processors;
using DORLABEX.Common.Services;
using DORLABEX.ConnectionManager.Factory.Common;
using DORLABEX.ConnectionManager.Factory.SSO;
using DORLABEX.ConnectionManager.Factory.Zephyr;
using DORLABEX.Providers.Common;
using DORLABEX.Providers.CompositeProvider.Services;
using CU.ShMem;

namespace DORLABEX.Providers.CompositeProvider
{
    using ConnectionManager = DORLABEX.ConnectionManager.Factory.ConnectionManager;

    public class ConnectionParamsProvider : Provider
    {
        public ConnectionParamsProvider() : base(true)
        {
            Initialize();
        }

        #region HK / Codes

        /// <summary>
        /// Url
        /// </summary>
        public const string HK_SERVER_URL = "url";
        /// <summary>
        /// Username
        /// </summary>
        public const string HK_USERNAME = "user";
        /// <summary>
        /// Password
        /// </summary>
        public const string HK_PASSWORD = "password";
        /// <summary>
        /// DeviceId
        /// </summary>
        public const string HK_DEVICE_ID = "deviceID";
        /// <summary>
        /// SSOToken
        /// </summary>
        public const string HK_SSO_TOKEN = "ssoToken";
        /// <summary>
        /// OTPCode
        /// </summary>
        public const string HK_OTP_CODE = "otpCode";
        /// <summary>
        /// ProxySettings
        /// </summary>
        public const string HK_PROXY_SETTINGS = "proxySettings";
        /// <summary>
        /// ConnectionType
        /// </summary>
        public const string HK_CONNECTION_TYPE = "connectionType";
        /// <summary>
        /// Port
        /// </summary>
        public const string HK_PORT = "port";

        /// <summary>
        /// Iterator: nothing runs until the result is enumerated, and each enumeration re-reads the
        /// current SSO and settings state. It yields nine pairs in a fixed order, using null for
        /// values that are missing.
        /// </summary>
        private IEnumerable<KeyValuePair<string, object>> ProvideConfiguration()
        {
            // Stays null until ReadConnectionParams has created the settings service and that
            // service has non-null response data.
            TZephyrSettingsView? configValues = null;
            if (_zephyrFileConfiguration != null)
            {
                var varSvcData = _zephyrFileConfiguration.RpData;
                if (varSvcData.NotNull)
                {
                    // Open View if VarSvc succeeded Open
                    configValues = (TZephyrSettingsView)TViewFactory<TVarRecordView>.ConstructRpView(_zephyrFileConfiguration.RqData, _zephyrFileConfiguration.RpData);
                }
            }

            string url;
            string user;
            string pass;
            string ssoToken;
            // The single-sign-on session wins only when it is connected and its output reports
            // LorreTorAuthorized as exactly true; a null output or permissions falls through to the
            // settings file.
            if (ConnectionManager.Instance.TryGet(out ISSOConnector ssoConnector) && ssoConnector.IsConnected && ((dynamic)ssoConnector).Output?.Permissions?.LorreTorAuthorized == true)
            {
                dynamic sso = ssoConnector;
                url = sso?.Input?.Url;
                user = sso?.Input?.User;
                ssoToken = sso?.Output?.Token;
                // The SSO path supplies a token instead of a password, so the password is left
                // null.
                pass = null;

            }
            else
            {
                // With no settings view, these four values are all null.
                url = configValues?.Url;
                user = configValues?.User;
                ssoToken = configValues?.SSOToken;
                pass = configValues?.Password;
            }

            yield return new KeyValuePair<string, object>(HK_SERVER_URL, url);
            yield return new KeyValuePair<string, object>(HK_USERNAME, user);
            yield return new KeyValuePair<string, object>(HK_PASSWORD, pass);
            yield return new KeyValuePair<string, object>(HK_DEVICE_ID, configValues?.DeviceID);
            yield return new KeyValuePair<string, object>(HK_SSO_TOKEN, ssoToken);
            yield return new KeyValuePair<string, object>(HK_OTP_CODE, configValues?.OtpCode);
            yield return new KeyValuePair<string, object>(HK_PROXY_SETTINGS, configValues?.ProxySettings);
            yield return new KeyValuePair<string, object>(HK_PORT, configValues?.Port);
            // Connection type falls back to 0 when there is no view or the view has no
            // ConnectionType entry, and the ContainsName check keeps GetValue from being reached
            // in those cases. For example, a view holding ConnectionType reports its GetInt value,
            // and a view without it reports 0.
            yield return new KeyValuePair<string, object>(HK_CONNECTION_TYPE, !configValues.HasValue || !((TVarRecordView)configValues.Value).ContainsName("ConnectionType") ? 0 : ((TVarRecordView)configValues.Value).GetValue("ConnectionType").GetInt());
        }

        #endregion

        #region Fields

        /// <summary>
        /// Owned by this provider; Dispose releases it after the service that wraps it.
        /// </summary>
        private volatile XLReadZephyrSettings _zephyrFileConfigurationData;
        private volatile LocalService<XLReadZephyrSettings> _zephyrFileConfiguration;

        #endregion

        #region Initialization

        public override void Initialize()
        {
            Reinitialize();
        }

        /// <summary>
        /// Shared handler for both connectors, so a connect on either one re-runs Initialize.
        /// </summary>
        private void OnConnectionManagerConnected(IConnector sender)
        {
            Initialize();
        }

        private void OnZephyrFileConfigurationRpChanged(LocalService<XLReadZephyrSettings> svc)
        {
            // Reinitializes only for a non-null response whose var view is not an error; empty or
            // error responses are ignored.
            if (!svc.RpData.IsNull)
            {
                var varSvcData = svc.RpData.GetVarView();
                if (!varSvcData.IsError)
                {
                    Initialize();
                }
            }
        }

        private void InitializeConfiguration()
        {
            // The null check makes this setup a one-time step, so later requests skip it.
            if (_zephyrFileConfiguration == null)
            {
                _zephyrFileConfigurationData = new XLReadZephyrSettings();
                _zephyrFileConfigurationData.IsSnapshot.Set(false);
                _zephyrFileConfiguration = new LocalService<XLReadZephyrSettings>(_zephyrFileConfigurationData, OnZephyrFileConfigurationRpChanged);

                var sso = ConnectionManager.Instance.Get<ISSOConnector>();
                // Removing the handler before adding it keeps a single registration on each
                // connector even if this block runs again.
                sso.OnConnected -= OnConnectionManagerConnected;
                sso.OnConnected += OnConnectionManagerConnected;

                var zephyr = ConnectionManager.Instance.Get<IZephyrConnector>();
                zephyr.OnConnected -= OnConnectionManagerConnected;
                zephyr.OnConnected += OnConnectionManagerConnected;
            }
        }

        #endregion

        #region ReaderService

        [ServiceMethod(33)]
        public virtual ISMService ReadConnectionParams(NodeSvcLink svc)
        {
            // Settings are created lazily on the first request, because ProvideConfiguration reads
            // nothing from them until they exist.
            InitializeConfiguration();

            var varSvcData = svc.RqData;
            var view = new XLReadConnectionParamsView(varSvcData);
            // The request's snapshot flag selects the service type, and only the non-snapshot
            // service is also handed this provider.
            if (view.IsSnapshot.Value)
            {
                return new SnapshotReadConnectionParamsSvc(svc, ProvideConfiguration);
            }
            return new ReadConnectionParamsSvc(svc, ProvideConfiguration, this);
        }

        #endregion


        #region IDisposable Support

        private volatile bool _disposedValue;

        /// <summary>
        /// The flag limits cleanup to one run, while base.Dispose is still called on every call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    _zephyrFileConfiguration?.Dispose();
                    _zephyrFileConfigurationData?.Dispose();

                    // TryGet means only connectors the manager still holds are unsubscribed.
                    if (ConnectionManager.Instance.TryGet(out ISSOConnector sso))
                    {
                        sso.OnConnected -= OnConnectionManagerConnected;
                    }
                    if (ConnectionManager.Instance.TryGet(out IZephyrConnector zephyr))
                    {
                        zephyr.OnConnected -= OnConnectionManagerConnected;
                    }
                }

                _disposedValue = true;
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
