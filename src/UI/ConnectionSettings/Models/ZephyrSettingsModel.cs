/*
 * Holds Zephyr connection settings for editing, with proxy settings kept as a JSON string and a
 * save that blocks for the reply. The read service's callback loads stored values or the error
 * view through Initialize, which also raises change notifications for the proxy fields. When an
 * update fails, SaveModel reports the error against User and reloads the stored settings.
 */
using CommonUtility;
using DORLABEX.Base;
using DORLABEX.Common;
using DORLABEX.Common.Services;
using System.Text;
using CU.ShMem;
using System.Windows;
using System.Reflection;

namespace UI.ConnectionSettings.Models
{
	public class ZephyrSettingsModel : UpdateModel
	{
		private readonly XLUpdateZephyrSettings _settings;
		private readonly ReadZephyrSettingsService _readSettingsSvc;
		
		#region properties

		public string Url
		{
			get { return GetValue<string>(nameof(Url)); }
			set { SetValue(value, nameof(Url)); }
		}

		public string User
		{
			get { return GetValue<string>(nameof(User)); }
			set { SetValue(value, nameof(User)); }
		}

		public string Password
		{
			get { return GetValue<string>(nameof(Password)); }
			set { SetValue(value, nameof(Password)); }
		}

		public string DeviceID
		{
			get { return GetValue<string>(nameof(DeviceID)); }
			set { SetValue(value, nameof(DeviceID)); }
		}

		public string SSOToken
		{
			get { return GetValue<string>(nameof(SSOToken)); }
			set { SetValue(value, nameof(SSOToken)); }
		}

		public string OtpCode
		{
			get { return GetValue<string>(nameof(OtpCode)); }
			set { SetValue(value, nameof(OtpCode)); }
		}


		public long ConnectionType
		{
			get { return GetValue<long>(nameof(ConnectionType)); }
			set { SetValue(value, nameof(ConnectionType)); }
		}

		public bool OverrideSSO
		{
			get { return GetValue<bool>(nameof(OverrideSSO)); }
			set { SetValue(value, nameof(OverrideSSO)); }
		}

		public long Port
		{
			get { return GetValue<long>(nameof(Port)); }
			set { SetValue(value, nameof(Port)); }
		}

		public ProxySettings ProxySettings
		{
			// Values are kept as a JSON string. The getter deserializes that string on each read,
			// and the setter stores null when given null and then raises notifications for the
			// proxy fields.
			get { return ProxySettings.Deserialize(GetValue<string>(nameof(ProxySettings))); }
			set { SetValue(value?.SerializeToJson(), nameof(ProxySettings)); RaiseProxySettingsChanged(); }
		}
		#endregion


		public ZephyrSettingsModel() : this(new XLUpdateZephyrSettings())
		{ }


		private ZephyrSettingsModel(XLUpdateZephyrSettings settings) : base(settings.Content)
		{
			_settings = settings;

			using (var readParam = new XLReadZephyrSettings())
			{
				readParam.IsSnapshot.Set(false);
				_readSettingsSvc = new ReadZephyrSettingsService(readParam, OnSettings);
			}
		}

		private void OnSettings(INodeSvcT<XLReadFileView, TZephyrSettingsView> svc)
		{
			if (svc.IsError)
			{
                Initialize(svc.ErrorView);
				return;
			}

			Initialize(svc.RpView);
		}// OnSettings

        protected override void Initialize(TVarRecordView source)
        {
            base.Initialize(source);
            // Notifications for the proxy fields are raised only when the loaded record contains a
            // ProxySettings entry.
            if (source.ContainsName(nameof(ProxySettings)))
            {
				RaiseProxySettingsChanged();
            }
        }

		private void RaiseProxySettingsChanged()
        {
            var props = typeof(ProxySettings).GetProperties();
            if (props != null)
            {
                foreach (var p in props)
                {
					// Each public property name of ProxySettings is raised as a change on this
					// model, so bindings that use those names refresh.
					RaisePropertyChanged(p.Name);
                }
            }
        }

        protected override int SaveModel()
		{
			using (var svc = new UpdateZephyrSettingsService())
			{
				svc.Init(_settings);
				// Blocks until a reply arrives or the 2000 timeout passes; a timeout returns 1.
				if (NodeSvcUtil.WaitForReply(svc.InnerNodeSvc, 2000))
				{
					if(svc.IsError)
					{
						var error = svc.ErrorView.GetString();
						SetError(error, nameof(User));
						// After a failed update, the read service is refreshed so the model
						// reloads the stored settings; RpView.Value is still returned below.
						_readSettingsSvc.InnerNodeSvc.Refresh();
					}

					var rpSvc = svc.RpView;
					return rpSvc.Value;
				}
				else 
				{ 
					return 1; 
				}
				
			}
		}


		protected override void Dispose(bool disposing)
		{
			_readSettingsSvc?.Dispose();

			_settings?.Dispose();

			base.Dispose(disposing);
		}
	}
}
