/*
 * Keeps the connection view's URL, user, password and single-sign-on override in step with the
 * stored IPA settings held by FSSettingsManager. OnSettingsChanged reloads the settings and copies
 * each differing tracked property into storage. Other properties go through SetValue. If any
 * tracked field changed, it saves and exits the application. Update copies stored values into the
 * model by reflecting over the settings' property names and returns the result of UpdateSettings.
 */
using CommonUtility;
using DORLABEX.Base;
using DORLABEX.Common.Services;
using System;
using System.Linq;
using System.Windows.Forms;

namespace NorneNex.ConnectionSettings
{
    class IPA_Settings : BaseSettings<XLUpdateIPASettings, XLReadIPASettings, ReadIPASettingsService, TIPASettingsView, UpdateIPASettingsService>
    {
        protected override void OnSettingsChanged()
        {
            // If the reload fails, the view's changes are neither compared nor stored.
            if (FSSettingsManager.Instance.LoadSettings())
            {
                bool restart = false;
                var oldpars = FSSettingsManager.Instance.IPASettings;
                TIPASettingsView newpars = this;

                foreach (string name in Properties)
                {
                    switch (name)
                    {
                        case nameof(TIPASettingsView.Url):
                            // URL and user name are compared ignoring case, with null treated as
                            // empty, so a change only in letter case causes no restart.
                            if (!string.Equals(oldpars.ServerURL ?? string.Empty, newpars.Url ?? string.Empty, StringComparison.OrdinalIgnoreCase))
                            {
                                oldpars.ServerURL = newpars.Url;
                                restart = true;
                            }
                            break;
                        case nameof(TIPASettingsView.User):
                            if (!string.Equals(oldpars.Username ?? string.Empty, newpars.User ?? string.Empty, StringComparison.OrdinalIgnoreCase))
                            {
                                oldpars.Username = newpars.User;
                                restart = true;
                            }
                            break;
                        case nameof(TIPASettingsView.Password):
                            // The password is compared ordinally, so a change only in letter case
                            // does count and triggers a save and exit.
                            if (!string.Equals(oldpars.Password ?? string.Empty, newpars.Password ?? string.Empty, StringComparison.Ordinal))
                            {
                                oldpars.Password = newpars.Password;
                                restart = true;
                            }
                            break;
                        case nameof(TIPASettingsView.OverrideSSO):
                            if (oldpars.OverrideSSO != newpars.OverrideSSO)
                            {
                                oldpars.OverrideSSO = newpars.OverrideSSO;
                                restart = true;
                            }
                            break;
                        default:
                            // Untracked names are handed to SetValue with the view first and the
                            // stored settings second, and they never set restart. SaveSettings
                            // therefore runs for them only when a tracked field also changed in
                            // the same pass.
                            SetValue(newpars, (object)oldpars, name);
                            break;
                    }
                }
                if (restart)
                {
                    // The save must come before Application.Exit, or the copied values would be
                    // lost.
                    FSSettingsManager.Instance.SaveSettings();
                    Application.Exit();
                }
            }
        }
        public UpdateIPASettingsService Update(bool loadSettings)
        {
            // With loadSettings false, the in-memory settings are used; the result is null when
            // loading fails or no IPA settings exist.
            if (!loadSettings || FSSettingsManager.Instance.LoadSettings())
            {
                var iPASettings = FSSettingsManager.Instance.IPASettings;
                if (iPASettings == null)
                    return null;

                XLUpdateIPASettings model = this;
                // The loop walks the public property names of the settings' runtime type. The four
                // names whose view fields are named differently are mapped by hand. Every other
                // name goes to SetValue with the arguments reversed, settings first and model
                // second.
                foreach (string prop in iPASettings.GetType().GetProperties().Select(it => it.Name))
                    switch (prop)
                    {
                        case nameof(IPASettings.ServerURL):
                            model.Url = iPASettings.ServerURL;
                            break;
                        case nameof(IPASettings.Username):
                            model.User = iPASettings.Username;
                            break;
                        case nameof(IPASettings.Password):
                            model.Password = iPASettings.Password;
                            break;
                        case nameof(IPASettings.OverrideSSO):
                            model.OverrideSSO = iPASettings.OverrideSSO;
                            break;
                        default:
                            SetValue(iPASettings, model, prop);
                            break;
                    }

                return UpdateSettings();
            }

            return null;
        }
    }
}
