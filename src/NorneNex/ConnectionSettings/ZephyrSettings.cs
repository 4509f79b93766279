/*
 * Keeps the Zephyr connection view in step with the stored server, single-sign-on and proxy
 * settings held by FSSettingsManager. OnSettingsChanged reloads the settings and walks the
 * inherited Properties names, copying each differing value into storage. The proxy is compared
 * field by field after its JSON text is deserialized. Any difference saves and exits the
 * application. Update fills the model from storage, turning the connection type into a number and
 * the proxy into JSON, then returns the result of UpdateSettings. UpdateZephyrFile separately
 * wraps a file view's name and content entries in an update-file service.
 */
using CommonUtility;
using DORLABEX.Base;
using DORLABEX.Common.Services;
using System;
using System.Linq;
using System.Windows.Forms;
using CU.ShMem;

namespace NorneNex.ConnectionSettings
{
    class ZephyrSettings : BaseSettings<XLUpdateZephyrSettings, XLReadZephyrSettings, ReadZephyrSettingsService, TZephyrSettingsView, UpdateZephyrSettingsService>
    {
        protected override void OnSettingsChanged()
        {
            // The comparison uses freshly loaded values; when loading fails the method does
            // nothing.
            if (FSSettingsManager.Instance.LoadSettings())
            {
                bool restart = false;
                // Server and sign-on values live in FSSettings, while the proxy is read from the
                // manager's separate ProxySettings object.
                var oldpars = FSSettingsManager.Instance.FSSettings;
                TZephyrSettingsView newpars = this;

                foreach (string name in Properties)
                {
                    switch (name)
                    {
                        case nameof(TZephyrSettingsView.Url):
                            // URL, user name, device IDs and token are compared ignoring case,
                            // with null treated as empty, so null versus "" is no change.
                            if (!string.Equals(oldpars.ServerURL ?? string.Empty, newpars.Url ?? string.Empty, StringComparison.OrdinalIgnoreCase))
                            {
                                oldpars.ServerURL = newpars.Url;
                                restart = true;
                            }
                            break;
                        case nameof(TZephyrSettingsView.User):
                            if (!string.Equals(oldpars.Username ?? string.Empty, newpars.User ?? string.Empty, StringComparison.OrdinalIgnoreCase))
                            {
                                oldpars.Username = newpars.User;
                                restart = true;
                            }
                            break;
                        case nameof(TZephyrSettingsView.Password):
                            // The password alone uses ordinal comparison, so a change only in
                            // letter case triggers a save and exit.
                            if (!string.Equals(oldpars.Password ?? string.Empty, newpars.Password ?? string.Empty, StringComparison.Ordinal))
                            {
                                oldpars.Password = newpars.Password;
                                restart = true;
                            }
                            break;
                        case nameof(TZephyrSettingsView.DeviceID):
                            if (!string.Equals(oldpars.SSODeviceIds ?? string.Empty, newpars.DeviceID ?? string.Empty, StringComparison.OrdinalIgnoreCase))
                            {
                                oldpars.SSODeviceIds = newpars.DeviceID;
                                restart = true;
                            }
                            break;
                        case nameof(TZephyrSettingsView.SSOToken):
                            if (!string.Equals(oldpars.SSOToken ?? string.Empty, newpars.SSOToken ?? string.Empty, StringComparison.OrdinalIgnoreCase))
                            {
                                oldpars.SSOToken = newpars.SSOToken;
                                restart = true;
                            }
                            break;
                        case nameof(TZephyrSettingsView.ProxySettings):
                            {
                                // The view holds the proxy as JSON text written by Update. A null
                                // view value or text that deserializes to null leaves the stored
                                // proxy untouched.
                                TVarView prxSttView = newpars.ProxySettings;
                                if (!prxSttView.IsNull)
                                {
                                    var ss = CommonUtility.ProxySettings.Deserialize(prxSttView.GetString());
                                    if (ss != null)
                                    {
                                        var ps = FSSettingsManager.Instance.ProxySettings;
                                        // Each proxy field is compared and copied on its own, so
                                        // every differing field is updated and any one of them
                                        // sets restart.
                                        if (ps.ProxyType != ss.ProxyType)
                                        {
                                            ps.ProxyType = ss.ProxyType;
                                            restart = true;
                                        }
                                        if (!string.Equals(ps.ProxyAddress ?? string.Empty, ss.ProxyAddress ?? string.Empty, StringComparison.OrdinalIgnoreCase))
                                        {
                                            ps.ProxyAddress = ss.ProxyAddress;
                                            restart = true;
                                        }
                                        if (ps.ProxyPort != ss.ProxyPort)
                                        {
                                            ps.ProxyPort = ss.ProxyPort;
                                            restart = true;
                                        }
                                        if (ps.CredentialsType != ss.CredentialsType)
                                        {
                                            ps.CredentialsType = ss.CredentialsType;
                                            restart = true;
                                        }
                                        if (!string.Equals(ps.ProxyUsername ?? string.Empty, ss.ProxyUsername ?? string.Empty, StringComparison.OrdinalIgnoreCase))
                                        {
                                            ps.ProxyUsername = ss.ProxyUsername;
                                            restart = true;
                                        }
                                        // As with the server password, the proxy password is
                                        // compared case-sensitively, while the address, user and
                                        // domain ignore case.
                                        if (!string.Equals(ps.ProxyPassword ?? string.Empty, ss.ProxyPassword ?? string.Empty, StringComparison.Ordinal))
                                        {
                                            ps.ProxyPassword = ss.ProxyPassword;
                                            restart = true;
                                        }
                                        if (!string.Equals(ps.ProxyDomain ?? string.Empty, ss.ProxyDomain ?? string.Empty, StringComparison.OrdinalIgnoreCase))
                                        {
                                            ps.ProxyDomain = ss.ProxyDomain;
                                            restart = true;
                                        }
                                    }
                                }
                            }
                            break;
                        case nameof(TZephyrSettingsView.ConnectionType):
                            // The view stores the connection type as a number, which is cast to
                            // EServerConnectionType here; Update writes it back as a long.
                            if (oldpars.ConnectionType != (EServerConnectionType)newpars.ConnectionType)
                            {
                                oldpars.ConnectionType = (EServerConnectionType)newpars.ConnectionType;
                                restart = true;
                            }
                            break;
                        case nameof(TZephyrSettingsView.OverrideSSO):
                            if (oldpars.SSOOverride != newpars.OverrideSSO)
                            {
                                oldpars.SSOOverride = newpars.OverrideSSO;
                                restart = true;
                            }
                            break;
                        default:
                            // Untracked names go to SetValue with view then settings and never set
                            // restart, so they are saved here only when a tracked field also
                            // changed.
                            SetValue(newpars, (object)oldpars, name);
                            break;
                    }
                }
                if (restart)
                {
                    // The save must precede Application.Exit so the updated values reach storage
                    // before the process ends.
                    FSSettingsManager.Instance.SaveSettings();
                    Application.Exit();
                }
            }
        }

        /// <summary>
        /// With loadSettings false, the settings already held in memory are used. It returns null
        /// when loading fails or no settings exist.
        /// </summary>
        public UpdateZephyrSettingsService Update(bool loadSettings)
        {
            if (!loadSettings || FSSettingsManager.Instance.LoadSettings())
            {
                var fsSettings = FSSettingsManager.Instance.FSSettings;
                if (fsSettings == null)
                    return null;

                XLUpdateZephyrSettings model = this;
                model.Url = fsSettings.ServerURL;
                model.User = fsSettings.Username;
                model.Password = fsSettings.Password;
                model.DeviceID = fsSettings.SSODeviceIds;
                model.SSOToken = fsSettings.SSOToken;
                // The enum is stored as a long so that OnSettingsChanged's cast back to
                // EServerConnectionType yields the same value.
                model.ConnectionType = (long)fsSettings.ConnectionType;
                model.OverrideSSO = fsSettings.SSOOverride;
                // The proxy travels as the JSON text OnSettingsChanged reads back.
                var proxySettings = FSSettingsManager.Instance.ProxySettings;
                // When the manager has no proxy settings, the model's proxy value is left as it
                // was.
                if (proxySettings != null)
                    model.ProxySettings = proxySettings.SerializeToJson();
                return UpdateSettings();
            }

            return null;
        }

        /// <summary>
        /// Returns null when the file view has no content. Otherwise it copies the file name and
        /// each named content value handle into a new XLUpdateFileConfiguration. It then
        /// initializes an UpdateFileConfigurationService with that model and a callback that
        /// disposes whatever service it is given.
        /// </summary>
        private static UpdateFileConfigurationService UpdateZephyrFile(XLUpdateFileView settings)
        {
            var content = settings.Content;
            if (!content.IsNull)
            {
                using (var model = new XLUpdateFileConfiguration())
                {
                    model.Name.Set(settings.Name.Value);
                    content = settings.Content;
                    // A null name array from GetStringArray is replaced by an empty sequence, so
                    // no content entries are copied.
                    foreach (var item in content.Names.GetStringArray() ?? Enumerable.Empty<string>())
                        model.Content.Set(item, settings.Content.GetValueHandle(item));
                    var s = new UpdateFileConfigurationService();
                    s.Init(model, svc => { svc.Dispose(); }, null);
                    return s;
                }
            }
            return null;
        }
    }
}
