using System;
using System.IO;
using System.Xml.Linq;

namespace CommonUtility
{
    /// <summary>
    /// CScreen sign-in settings stored as one XML element, with the recurring device refresh
    /// frequency in milliseconds. The password is encrypted with the key read from the file at
    /// FSSettingsManager.Instance.kPath.
    /// </summary>
    public class CscreenSettings
    {
        public const int DefaultRecurringRefreshFrequency = 10000;

        public string Username { get; set; }
        public string Password { get; set; }
        public string ServerURL { get; set; }
        public bool OverrideSSO { get; set; }
        public int RecurringRefreshFrequency { get; set; } = DefaultRecurringRefreshFrequency;

        public readonly Version SettingsVersion = new Version(0, 1, 0, 0);

        public XElement Serialize()
        {
            byte[] encryptionKey = null;
            if (File.Exists(FSSettingsManager.Instance.kPath))
                encryptionKey = File.ReadAllBytes(FSSettingsManager.Instance.kPath);

            string cipher = string.IsNullOrEmpty(Password) ? string.Empty : (encryptionKey != null ? Convert.ToBase64String(EncryptionManager.EncryptPassword(Password, encryptionKey)) : string.Empty);

            return new XElement("CscreenSettings",
                new XAttribute("Version", SettingsVersion),
                new XAttribute("Username", Username ?? string.Empty),
                new XAttribute("Password", cipher),
                new XAttribute("ServerURL", ServerURL ?? string.Empty),
                new XAttribute("OverrideSSO", OverrideSSO.ToString()),
                new XAttribute("RecurringRefreshFrequency", RecurringRefreshFrequency));
        }

        public static CscreenSettings CreateDefaults()
        {
            return new CscreenSettings
            {
                Username = string.Empty,
                Password = string.Empty,
                ServerURL = string.Empty,
                OverrideSSO = false,
                RecurringRefreshFrequency = DefaultRecurringRefreshFrequency
            };
        }

        public CscreenSettings CreateCopy()
        {
            return new CscreenSettings
            {
                Username = Username,
                Password = Password,
                ServerURL = ServerURL,
                OverrideSSO = OverrideSSO,
                RecurringRefreshFrequency = RecurringRefreshFrequency
            };
        }

        /// <summary>
        /// Returns null when the Username attribute is missing; a missing or unparsable frequency
        /// keeps the default.
        /// </summary>
        public static CscreenSettings Deserialize(XElement elementNode)
        {
            byte[] encryptionKey = null;
            if (File.Exists(FSSettingsManager.Instance.kPath))
                encryptionKey = File.ReadAllBytes(FSSettingsManager.Instance.kPath);

            Param.Check(elementNode.Name == "CscreenSettings", "Invalid Node");

            var settings = new CscreenSettings();
            XAttribute attribute = elementNode.Attribute("Username");
            if (attribute == null)
                return null;
            settings.Username = attribute.Value;

            attribute = elementNode.Attribute("Password");
            settings.Password = (attribute == null || string.IsNullOrEmpty(attribute.Value) || encryptionKey == null)
                ? string.Empty
                : EncryptionManager.DecryptPassword(Convert.FromBase64String(attribute.Value), encryptionKey);

            settings.ServerURL = elementNode.Attribute("ServerURL")?.Value ?? string.Empty;

            bool overrideSSO;
            if (bool.TryParse(elementNode.Attribute("OverrideSSO")?.Value, out overrideSSO))
                settings.OverrideSSO = overrideSSO;

            int frequency;
            if (int.TryParse(elementNode.Attribute("RecurringRefreshFrequency")?.Value, out frequency))
                settings.RecurringRefreshFrequency = frequency;

            return settings;
        }

        public override bool Equals(object obj)
        {
            if (obj is CscreenSettings == false)
                return base.Equals(obj);

            var other = obj as CscreenSettings;
            return Username.Equals(other.Username) && Password.Equals(other.Password) && ServerURL.Equals(other.ServerURL)
                && OverrideSSO == other.OverrideSSO && RecurringRefreshFrequency == other.RecurringRefreshFrequency;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 17 * 23 + Username.GetHashCode();
                hash = hash * 23 + Password.GetHashCode();
                hash = hash * 23 + ServerURL.GetHashCode();
                hash = hash * 23 + OverrideSSO.GetHashCode();
                hash = hash * 23 + RecurringRefreshFrequency;
                return hash;
            }
        }
    }
}
