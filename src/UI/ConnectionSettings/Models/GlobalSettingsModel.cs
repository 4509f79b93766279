/*
 * Edits the global settings record. Each property reads and writes an XLUpdateGlobalSettings
 * record under its own name through UpdateModel. The four date and time setters check the format
 * first and report failures through INotifyDataErrorInfo instead of storing the value. A
 * ReadGlobalSettingsService fills the record when settings arrive, and SaveModel sends it through
 * UpdateGlobalSettingsService. The read service and the update record stay alive until Dispose.
 */
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common;
using DORLABEX.Common.Services;
using UI.ConnectionSettings.Common;
using static UI.ConnectionSettings.Common.Constants;

namespace UI.ConnectionSettings.Models
{
    public class GlobalSettingsModel : UpdateModel
    {
        /// <summary>
        /// Each property's name is its record key through CallerMemberName, so renaming a property
        /// changes which record entry it reads and writes.
        /// </summary>
        public bool ShowBalloonTooltips
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public bool AddInLogging
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public bool ConnectionLogging
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public bool UseQAProtocol
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public long RecurringRefreshFrequency
        {
            get => GetValue<long>();
            set => SetValue(value);
        }

        public bool IsQBStopped
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public bool ShowDescription
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public bool ShowSearchAutoSuggest
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public bool ShowEmpty
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public bool OverrideServerSettings
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        /// <summary>
        /// GetValue&lt;T&gt; uses a type test and no conversion. If the record holds a long here,
        /// the getter returns 0.0 instead of the number.
        /// </summary>
        public double InterestRate
        {
            get => GetValue<double>();
            set => SetValue(value);
        }

        public double DividendRate
        {
            get => GetValue<double>();
            set => SetValue(value);
        }

        public string OptionsPrice
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public string UnderlyingPrice
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public string QuotesDate
        {
            get => GetValue<string>();
            set
            {
                // An invalid value is not stored, so the previous value stays. The message is
                // appended to this property's error list, so repeated bad input adds it again. A
                // later valid value is stored and then removes all of this property's errors.
                if (!Helpers.IsValidDateFormat(value))
                {
                    SetError(PARAM_ERR_DATE_FORMAT, nameof(QuotesDate));
                    return;
                }

                SetValue(value);
                ClearErrors(nameof(QuotesDate));
            }
        }

        public string QuotesTime
        {
            get => GetValue<string>();
            set
            {
                // This follows the QuotesDate pattern, using the time-only check and message.
                if (!Helpers.IsValidTimeFormat(value))
                {
                    SetError(PARAM_ERR_TIME_FORMAT, nameof(QuotesTime));
                    return;
                }

                SetValue(value);
                ClearErrors(nameof(QuotesTime));
            }
        }

        public string TimelineIntraday
        {
            get => GetValue<string>();
            set
            {
                // This property needs a full date and time. TimelineDWM below accepts a date alone
                // and uses the date message.
                if (!Helpers.IsValidDateTimeFormat(value))
                {
                    SetError(PARAM_ERR_DATETIME_FORMAT, nameof(TimelineIntraday));
                    return;
                }

                SetValue(value);
                ClearErrors(nameof(TimelineIntraday));
            }
        }

        public string TimelineDWM
        {
            get => GetValue<string>();
            set
            {
                if (!Helpers.IsValidDateFormat(value))
                {
                    SetError(PARAM_ERR_DATE_FORMAT, nameof(TimelineDWM));
                    return;
                }

                SetValue(value);
                ClearErrors(nameof(TimelineDWM));
            }
        }

        public long UpdateFrequency
        {
            get => GetValue<long>();
            set => SetValue(value);
        }

        public long MaxFrequent
        {
            get => GetValue<long>();
            set => SetValue(value);
        }

        public long MaxRecent
        {
            get => GetValue<long>();
            set => SetValue(value);
        }

        // needed by the xaml designer
        public GlobalSettingsModel() : this(new XLUpdateGlobalSettings()) { }

        /// <summary>
        /// This follows the CScreenSettingsModel pattern: Content goes to the base, and the record
        /// is kept for saving and disposal.
        /// </summary>
        private GlobalSettingsModel(XLUpdateGlobalSettings settings) : base(settings.Content)
        {
            _settings = settings;

            // The request is disposed when the constructor ends. IsSnapshot must be set before the
            // service is built, because the service receives the request in its constructor.
            using var readSettings = new XLReadGlobalSettings();
            readSettings.IsSnapshot.Set(false);

            _readSettingsSvc = new ReadGlobalSettingsService(readSettings, OnSettings);
        }

        protected override void Dispose(bool disposing)
        {
            _readSettingsSvc?.Dispose();
            _settings?.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// An error view sets only Error. A result view loads every named value into the record
        /// without marking IsChanged.
        /// </summary>
        private void OnSettings(INodeSvcT<XLReadFileView, TGlobalSettingsView> svc)
        {
            if (svc.IsError)
            {
                Initialize(svc.ErrorView);
                return;
            }

            Initialize(svc.RpView);
        }

        /// <summary>
        /// ERR_OK is returned once the update service is created, so IsChanged is cleared before
        /// the outcome is known. The callback only disposes the service.
        /// </summary>
        protected override int SaveModel()
        {
            _ = new UpdateGlobalSettingsService(_settings, svc => svc.Dispose());
            return ERR_OK;
        }

        private readonly XLUpdateGlobalSettings _settings;

        private readonly ReadGlobalSettingsService? _readSettingsSvc;
    }
}
