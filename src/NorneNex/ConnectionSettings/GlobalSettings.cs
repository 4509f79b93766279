/*
 * Keeps the global settings view and the stored settings held by FSSettingsManager in step, in
 * both directions. OnSettingsChanged reloads the stored settings and walks the inherited
 * Properties names. For each tracked name that differs, it copies the view's value into the stored
 * settings; if anything changed, it saves and exits the application. Update copies stored values
 * into the model and returns the result of UpdateSettings. Rates travel as nullable values in
 * storage but as plain numbers in the view. The refresh frequency is stored in milliseconds but
 * shown in seconds.
 */
using CommonUtility;
using DORLABEX.Base;
using DORLABEX.Common.Services;
using System;
using System.Windows.Forms;

namespace NorneNex.ConnectionSettings
{
    class GlobalSettings : BaseSettings<XLUpdateGlobalSettings, XLReadGlobalSettings, ReadGlobalSettingsService, TGlobalSettingsView, UpdateGlobalSettingsService>
    {
        protected override void OnSettingsChanged()
        {
            // Comparisons are made against freshly loaded values; if loading fails, nothing is
            // compared, saved or exited.
            if (FSSettingsManager.Instance.LoadSettings())
            {
                // This stays false unless at least one tracked value really differs, so an edit
                // that restores the stored value causes no save or exit.
                bool restart = false;
                var oldpars = FSSettingsManager.Instance.BSSettings;
                TGlobalSettingsView newpars = this;

                foreach (string name in Properties)
                {
                    switch (name)
                    {
                        case nameof(TGlobalSettingsView.OverrideServerSettings):
                            if (oldpars.OverrideServerSetting != newpars.OverrideServerSettings)
                            {
                                oldpars.OverrideServerSetting = newpars.OverrideServerSettings;
                                restart = true;
                            }
                            break;
                        case nameof(TGlobalSettingsView.InterestRate):
                            // A stored null and a view value of 0 count as equal, because Update
                            // shows null as 0; for example, old null and new 0 skip the copy,
                            // while old null and new 0.5 store 0.5 and set restart.
                            if (oldpars.InterestRate != newpars.InterestRate && !(!oldpars.InterestRate.HasValue && newpars.InterestRate == 0))
                            {
                                oldpars.InterestRate = newpars.InterestRate;
                                restart = true;
                            }
                            break;
                        case nameof(TGlobalSettingsView.DividendRate):
                            if (oldpars.DividendRate != newpars.DividendRate && !(!oldpars.DividendRate.HasValue && newpars.DividendRate == 0))
                            {
                                oldpars.DividendRate = newpars.DividendRate;
                                restart = true;
                            }
                            break;
                        case nameof(TGlobalSettingsView.OptionsPrice):
                            // Field names are compared ignoring case, with null treated as empty,
                            // so null versus "" or "Bid" versus "BID" is no change.
                            if (!string.Equals(oldpars.OptionPriceField ?? string.Empty, newpars.OptionsPrice ?? string.Empty, StringComparison.OrdinalIgnoreCase))
                            {
                                oldpars.OptionPriceField = newpars.OptionsPrice;
                                restart = true;
                            }
                            break;
                        case nameof(TGlobalSettingsView.UnderlyingPrice):
                            if (!string.Equals(oldpars.UnderlyingPriceField ?? string.Empty, newpars.UnderlyingPrice ?? string.Empty, StringComparison.OrdinalIgnoreCase))
                            {
                                oldpars.UnderlyingPriceField = newpars.UnderlyingPrice;
                                restart = true;
                            }
                            break;
                        case nameof(TGlobalSettingsView.RecurringRefreshFrequency):
                            var cSSettings = FSSettingsManager.Instance.CSSettings;
                            // The view value is in seconds and is stored in milliseconds, so 5
                            // becomes 5000 before it is compared.
                            var refreshFrequency = 1000 * (int)newpars.RecurringRefreshFrequency;
                            if (cSSettings.RecurringRefreshFrequency != refreshFrequency)
                            {
                                cSSettings.RecurringRefreshFrequency = refreshFrequency;
                                restart = true;
                            }
                            break;
                    }
                }
                if (restart)
                {
                    // Saving comes before Application.Exit so the changed values are persisted
                    // before the process ends.
                    FSSettingsManager.Instance.SaveSettings();
                    Application.Exit();
                }
            }
        }
        public UpdateGlobalSettingsService Update(bool loadSettings)
        {
            // With loadSettings false, the settings already in memory are used; the result is null
            // when loading fails or no BSSettings exist.
            if (!loadSettings || FSSettingsManager.Instance.LoadSettings())
            {
                var bSSettings = FSSettingsManager.Instance.BSSettings;
                if (bSSettings == null)
                    return null;

                XLUpdateGlobalSettings model = this;
                model.OverrideServerSettings = bSSettings.OverrideServerSetting;
                // Null rates are shown as 0, which is why OnSettingsChanged treats null and 0 as
                // the same value.
                model.InterestRate = bSSettings.InterestRate.GetValueOrDefault();
                model.DividendRate = bSSettings.DividendRate.GetValueOrDefault();
                model.OptionsPrice = bSSettings.OptionPriceField;
                model.UnderlyingPrice = bSSettings.UnderlyingPriceField;
                // When CSSettings is null, the model's refresh frequency is left as it was;
                // otherwise milliseconds become seconds, so 5000 shows as 5.
                var refreshFrequency = FSSettingsManager.Instance.CSSettings?.RecurringRefreshFrequency;
                if (refreshFrequency != null)
                    model.RecurringRefreshFrequency = refreshFrequency.Value / 1000;
                return UpdateSettings();
            }

            return null;
        }

    }
}
