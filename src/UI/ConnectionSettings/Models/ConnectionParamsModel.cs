/*
 * Shows the current connection parameters and status without editing them. The constructor starts
 * two services, and they report back through OnConnectionParams and OnConnectionStatus. The first
 * callback copies named values onto matching properties through ReadOnlyModel.Initialize. The
 * second sets ConnectedAt and builds a text summary of the boolean status entries. Each setter
 * raises PropertyChanged only when the value actually differs.
 */
using CommonUtility;
using CU.Core;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common;
using DORLABEX.Common.Services;
using System;
using System.Linq;
using static UI.ConnectionSettings.Common.Constants;

namespace UI.ConnectionSettings.Models
{
    public class ConnectionParamsModel : ReadOnlyModel
    {
        public string Url { get => _url; set => SetValue(ref _url, value); }

        public string User { get => _user; set => SetValue(ref _user, value); }

        public string Password { get => _password; set => SetValue(ref _password, value); }

        public string DeviceID { get => _deviceID; set => SetValue(ref _deviceID, value); }

        public string SSOToken { get => _ssoToken; set => SetValue(ref _ssoToken, value); }

        public string OtpCode { get => _otpCode; set => SetValue(ref _otpCode, value); }

        public object? ProxySettings
        {
            get => _proxySettings;
            // The incoming value is turned into text and parsed with ProxySettings.Deserialize
            // before it is stored, so Initialize can pass the raw record object here. A null value
            // reaches Deserialize as null.
            set => SetValue(ref _proxySettings, CommonUtility.ProxySettings.Deserialize(value?.ToString()));
        }

        public long ConnectionType { get => _connectionType; set => SetValue(ref _connectionType, value); }

        public long Port { get => _port; set => SetValue(ref _port, value); }

        public DateTime? ConnectedAt { get => _connectedAt; set => SetValue(ref _connectedAt, value); }

        public string? ConnectionDescription { get => _connDescription; set => SetValue(ref _connDescription, value); }

        public ConnectionParamsModel() : base()
        {
            // Both request objects are disposed when the constructor ends, and only the two
            // services are kept. The status service is created first.
            using var statusParams = new XLConnectionStatusParams();
            statusParams.IsSnapshot.Set(false);
            _readConnStatusSvc = new ConnectionStatusService(statusParams, OnConnectionStatus);

            using var connParams = new XLReadConnectionParams();
            connParams.IsSnapshot.Set(false);
            _readConnParamsSvc = new ReadConnectionParamsService(connParams, OnConnectionParams);
        }

        /// <summary>
        /// Both services are released first, then the base class marks the instance disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            _readConnParamsSvc?.Dispose();
            _readConnStatusSvc?.Dispose();
            base.Dispose(disposing);
        }

        private void OnConnectionParams(INodeSvcT<XLReadConnectionParamsView, TConnectionParamsView> svc)
        {
            if (svc.IsError)
            {
                Initialize(svc.ErrorView);
                return;
            }

            Initialize(svc.RpView);
        }

        private void OnConnectionStatus(INodeSvcT<XLConnectionStatusParamsView, TVarRecordView> svc)
        {
            if (svc.IsError)
            {
                Initialize(svc.ErrorView);
                return;
            }

            var rpView = svc.RpView;
            // A null entry clears ConnectedAt. Otherwise the value goes through
            // DateTime.ToLocalTime, which treats Unspecified and Utc kinds as UTC and leaves a
            // Local kind as it is.
            ConnectedAt = !rpView.GetValue(PARAM_KEY_CONNECTEDAT).IsNull
                ? rpView.GetValue(PARAM_KEY_CONNECTEDAT).GetDateTime().ToLocalTime()
                : null;

            // Only boolean entries are listed, ordered by name with one entry per line. For
            // example, IsServerOK=true and IsActive=false give "IsActive" with the fail mark, then
            // "IsServerOK" with the ok mark. ConnectedAt and other non-boolean entries are
            // skipped. A null name array leaves the previous description unchanged.
            var keys = rpView.Names.GetStringArray();
            if (keys is not null)
            {
                var view = keys
                    .Select(it => new { Name = it, Value = rpView.GetValue(it) })
                    .Where(it => it.Value.IsBool)
                    .OrderBy(it => it.Name);

                ConnectionDescription = string.Join(Environment.NewLine, view.Select(it => $"{it.Name}: {(it.Value.GetBool() ? PARAM_OK : PARAM_FAIL)}"));
            }
        }

        private string _url;

        private string _user;

        private string _password;

        private string _deviceID;

        private string _ssoToken;

        private string _otpCode;

        private CommonUtility.ProxySettings _proxySettings;

        private long _connectionType;

        private long _port;

        private DateTime? _connectedAt;

        private string? _connDescription;

        private readonly ConnectionStatusService _readConnStatusSvc;

        private readonly ReadConnectionParamsService _readConnParamsSvc;
    }
}
