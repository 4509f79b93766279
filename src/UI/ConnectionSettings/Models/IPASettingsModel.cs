/*
 * Holds IPA connection settings for editing. The update settings' content is handed to the base
 * model, and a read service started in the constructor fills the model when stored settings or an
 * error arrive. SaveModel sends the settings through an update service. Dispose releases the read
 * service, then the update settings, then the base model.
 */
using CommonUtility;
using DORLABEX.Base;
using DORLABEX.Common;
using DORLABEX.Common.Services;
using CU.ShMem;
using System.Windows;

namespace UI.ConnectionSettings.Models
{
	public class IPASettingsModel : UpdateModel
	{
		private readonly XLUpdateIPASettings _settings;
		private readonly ReadIPASettingsService _readSettingsSvc;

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

		public bool OverrideSSO
		{
			get { return GetValue<bool>(nameof(OverrideSSO)); }
			set { SetValue(value, nameof(OverrideSSO)); }
		}
		#endregion


		public IPASettingsModel() : this(new XLUpdateIPASettings())
		{ }


		private IPASettingsModel(XLUpdateIPASettings settings) : base(settings.Content)
		{
			_settings = settings;

			// The read parameters are disposed when the using block ends, so they are only in
			// scope while the service is being built.
			using (var readParam = new XLReadIPASettings())
			{
				readParam.IsSnapshot.Set(false);
				_readSettingsSvc = new ReadIPASettingsService(readParam, OnSettings);
			}
		}

		private void OnSettings(INodeSvcT<XLReadFileView, TIPASettingsView> svc)
		{
            if (svc.IsError)
            {
				Initialize(svc.ErrorView);
				return;
            }

			Initialize(svc.RpView);
		}// OnSettings

		protected override int SaveModel()
		{
			// Saving does not wait: the service disposes itself in its reply callback, and 0 is
			// returned before that reply arrives.
			new UpdateIPASettingsService(_settings, svc => svc.Dispose());
			return 0;
		}


		protected override void Dispose(bool disposing)
		{
			_readSettingsSvc?.Dispose();

			_settings?.Dispose();

			base.Dispose(disposing);
		}
	}
}
