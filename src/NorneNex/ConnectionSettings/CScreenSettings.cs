/*
 * Keeps the connection-screen settings held by FSSettingsManager and the node-service copy in
 * step, in both directions. When the read service reports a change, OnSettingsChanged reloads the
 * manager's settings and copies each reported property into them. A change to the URL, user,
 * password or SSO override saves the settings and exits the application, while other properties
 * are copied without doing either. Update goes the other way: it fills the pending update object
 * from the manager's settings and sends it through the base class's UpdateSettings.
 */
using CommonUtility;
using DORLABEX.Base;
using DORLABEX.Common;
using DORLABEX.Common.Services;
using System;
using System.Linq;
using System.Windows.Forms;

namespace NorneNex.ConnectionSettings
{
    internal class CScreenSettings : BaseSettings<XLUpdateCScreenSettings, XLReadCScreenSettings, ReadCScreenSettingsService, TCScreenSettingsView, UpdateCScreenSettingsService>
    {
        protected override void OnSettingsChanged()
        {
            if (FSSettingsManager.Instance.LoadSettings())
            {
                bool restartRequired = false;
                var settings = FSSettingsManager.Instance.CSSettings;
                var values = Values;
                // Property names come from the read record, so only the properties it reports are
                // compared.
                foreach (var propertyName in Properties) switch (propertyName)
                        {
                            case nameof(values.Url):
                                // Nulls count as empty and case is ignored, so null against an
                                // empty string, or a URL that differs only in letter case, leaves
                                // restartRequired unset.
                                if (string.Equals(settings.ServerURL ?? string.Empty, values.Url ?? string.Empty, StringComparison.OrdinalIgnoreCase) == false)
                                {
                                    settings.ServerURL = values.Url;
                                    restartRequired = true;
                                }
                                break;
                            case nameof(values.User):
                                if (string.Equals(settings.Username ?? string.Empty, values.User ?? string.Empty, StringComparison.OrdinalIgnoreCase) == false)
                                {
                                    settings.Username = values.User;
                                    restartRequired = true;
                                }
                                break;
                            case nameof(values.Password):
                                // The password comparison is case-sensitive, so a change only in
                                // letter case is applied.
                                if (string.Equals(settings.Password ?? string.Empty, values.Password ?? string.Empty, StringComparison.Ordinal) == false)
                                {
                                    settings.Password = values.Password;
                                    restartRequired = true;
                                }
                                break;
                            case nameof(values.OverrideSSO):
                                if (settings.OverrideSSO != values.OverrideSSO)
                                {
                                    settings.OverrideSSO = values.OverrideSSO;
                                    restartRequired = true;
                                }
                                break;
                            default:
                                // Other properties are copied by reflection when their values
                                // differ. They do not set restartRequired, so on their own they
                                // trigger neither a save nor an exit.
                                SetValue(values, settings, propertyName);
                                break;
                        }
                // Any change to the four connection fields first saves the manager's settings and
                // then exits the application.
                if (restartRequired)
                {
                    FSSettingsManager.Instance.SaveSettings();
                    Application.Exit();
                }
            }
        }
        public UpdateCScreenSettingsService Update(bool loadSettings)
        {
            // With loadSettings false the manager is not reloaded and its current CSSettings are
            // used. A failed load, or null CSSettings, returns null and creates no pending update.
            if (loadSettings == false || FSSettingsManager.Instance.LoadSettings())
            {
                var csSettings = FSSettingsManager.Instance.CSSettings;
                if (csSettings == null)
                {
                    return null;
                }
                // The implicit conversion returns the pending update object, creating it if
                // needed.
                XLUpdateCScreenSettings update = this;
                // Every public property of the manager's settings type is visited by name.
                var fi = csSettings.GetType().GetProperties().Select(it => it.Name);
                foreach (var propertyName in fi) switch (propertyName)
                    {
                        //keep originals
                        case nameof(csSettings.ServerURL):
                            // These four fields have different names in the update object, so they
                            // are assigned directly instead of through SetValue.
                            update.Url = csSettings.ServerURL;
                            break;
                        case nameof(csSettings.Username):
                            update.User = csSettings.Username;
                            break;
                        case nameof(csSettings.Password):
                            update.Password = csSettings.Password;
                            break;
                        case nameof(csSettings.OverrideSSO):
                            update.OverrideSSO = csSettings.OverrideSSO;
                            break;
                        //skip
                        case nameof(csSettings.RecurringRefreshFrequency):
                            break;
                        default:
                            // Remaining properties are written into the update content under their
                            // own names.
                            SetValue(csSettings, update, propertyName);
                            break;
                    }
                // Hands the filled object to a new update service and clears it from this
                // instance.
                return UpdateSettings();
            }
            return null;
        }
    }
}
