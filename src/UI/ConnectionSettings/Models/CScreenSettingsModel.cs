/*
 * Edits the CScreen server settings. The four properties read and write an XLUpdateCScreenSettings
 * record through UpdateModel, and a ReadCScreenSettingsService fills that record when settings
 * arrive. SaveModel sends the record through UpdateCScreenSettingsService. The read service and
 * the update record both stay alive until Dispose releases them.
 */
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common;
using DORLABEX.Common.Services;
using UI.ConnectionSettings.Common;
using static UI.ConnectionSettings.Common.Constants;

namespace UI.ConnectionSettings.Models
{
    public class CScreenSettingsModel : UpdateModel
    {
        public string Url
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public string User
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public string Password
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public bool OverrideSSO
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        // needed by the xaml designer
        public CScreenSettingsModel() : this(new XLUpdateCScreenSettings()) { }

        /// <summary>
        /// Content is passed to the base so every property getter and setter works on it; the
        /// record itself is kept for SaveModel and Dispose.
        /// </summary>
        private CScreenSettingsModel(XLUpdateCScreenSettings settings) : base(settings.Content)
        {
            _settings = settings;

            // The request object is only needed while the service is built and is disposed when
            // the constructor ends. IsSnapshot is set before the service is created because the
            // service receives the request in its constructor.
            using var readSettings = new XLReadCScreenSettings();
            readSettings.IsSnapshot.Set(false);

            _readSettingsSvc = new ReadCScreenSettingsService(readSettings, OnSettings);
        }

        protected override void Dispose(bool disposing)
        {
            _readSettingsSvc?.Dispose();
            _settings?.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// An error view only sets Error. A result view copies each named value into the record
        /// through UpdateModel.Initialize, which leaves IsChanged unchanged.
        /// </summary>
        private void OnSettings(INodeSvcT<XLReadFileView, TCScreenSettingsView> svc)
        {
            if (svc.IsError)
            {
                Initialize(svc.ErrorView);
                return;
            }

            Initialize(svc.RpView);
        }

        /// <summary>
        /// The service's callback only disposes the service. ERR_OK is returned as soon as the
        /// service is created, so Save clears IsChanged without waiting for the outcome.
        /// </summary>
        protected override int SaveModel()
        {
            _ = new UpdateCScreenSettingsService(_settings, svc => svc.Dispose());
            return ERR_OK;
        }

        private readonly XLUpdateCScreenSettings _settings;

        private readonly ReadCScreenSettingsService? _readSettingsSvc;
    }
}
