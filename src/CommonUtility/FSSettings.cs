using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using RenviRio;

namespace CommonUtility
{
    /// <summary>
    /// The publisher's own settings: the Zephyr server and sign-in (user, password, SSO token and
    /// credentials), how it connects, logging and tray options. FSSettingsManager keeps them in the
    /// settings file; the secrets are stored encrypted with the settings key file, as the other
    /// settings classes do.
    /// </summary>
    public class FSSettings
    {
        public readonly Version SettingsVersion = new Version(0, 1, 0, 0);

        public string ServerURL { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string Environment { get; set; }
        public EServerConnectionType ConnectionType { get; set; }
        public bool IsAutoConnect { get; set; }
        public bool IsAutoMinimize { get; set; }
        public bool IsShowBaloonTips { get; set; }
        public bool IsLoggingEnabled { get; set; }
        public CommonUtility.Logger.Level LogLevel { get; set; }
        public bool IsConnLoggingEnabled { get; set; }
        public ELogLevel ConnLogLevel { get; set; }
        public bool DisableUT { get; set; }
        public bool PreferLORRETOR { get; set; }
        public bool UseLauncher { get; set; }
        public bool WELSALIOUseSystemPrices { get; set; }
        public bool WELSALIOUseSystemBlockPrices { get; set; }

        public bool UseICESSO { get; set; }
        public bool SSOOverride { get; set; }
        public bool ExternalSSOCredentials { get; set; }
        public string SSOEnvironment { get; set; }
        public string SSOToken { get; set; }
        public string SSOCredentials { get; set; }
        public string SSODeviceIds { get; set; }
        public ECredentialsSource LastCredentialsSource { get; set; }

        private static readonly string[] ourSecrets = { nameof(Password), nameof(SSOToken), nameof(SSOCredentials) };

        public static FSSettings CreateDefault()
        {
            return new FSSettings()
            {
                ServerURL = string.Empty,
                Username = string.Empty,
                Password = string.Empty,
                Environment = string.Empty,
            };
        }

        public FSSettings CreateCopy()
        {
            return (FSSettings)MemberwiseClone();
        }

        public XElement Serialize()
        {
            return SettingsAttributes.Serialize(this, "FSSettings", SettingsVersion, ourSecrets);
        }

        /// <summary>Null when the node carries no ServerURL or Username.</summary>
        public static FSSettings Deserialize(XElement elementNode)
        {
            Param.Check(elementNode.Name == "FSSettings", "Invalid Node");
            if (elementNode.Attribute(nameof(ServerURL)) == null || elementNode.Attribute(nameof(Username)) == null)
                return null;
            var result = new FSSettings();
            SettingsAttributes.Deserialize(result, elementNode, ourSecrets);
            return result;
        }
    }

    /// <summary>
    /// Writes a settings object's public read/write properties (strings, bools, numbers, enums) as
    /// attributes of one element and reads them back; the named secrets are encrypted with the
    /// settings key file (left empty when there is no key file, as the other settings classes do).
    /// </summary>
    internal static class SettingsAttributes
    {
        private static PropertyInfo[] Properties(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.CanWrite).ToArray();
        }

        private static byte[] ReadKey()
        {
            var path = FSSettingsManager.Instance.kPath;
            return File.Exists(path) ? File.ReadAllBytes(path) : null;
        }

        public static XElement Serialize(object settings, string name, Version version, string[] secrets)
        {
            byte[] key = ReadKey();
            var element = new XElement(name, new XAttribute("Version", version));
            foreach (var p in Properties(settings.GetType()))
            {
                object value = p.GetValue(settings, null);
                string text = value == null ? string.Empty : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
                if (secrets.Contains(p.Name))
                    text = string.IsNullOrEmpty(text) || key == null ? string.Empty : Convert.ToBase64String(EncryptionManager.EncryptPassword(text, key));
                element.Add(new XAttribute(p.Name, text));
            }
            return element;
        }

        /// <summary>Missing or unparsable attributes leave the property as it is.</summary>
        public static void Deserialize(object settings, XElement element, string[] secrets)
        {
            byte[] key = ReadKey();
            foreach (var p in Properties(settings.GetType()))
            {
                var attribute = element.Attribute(p.Name);
                if (attribute == null)
                    continue;
                string text = attribute.Value;
                try
                {
                    if (secrets.Contains(p.Name))
                        p.SetValue(settings, string.IsNullOrEmpty(text) || key == null ? string.Empty : EncryptionManager.DecryptPassword(Convert.FromBase64String(text), key), null);
                    else if (p.PropertyType.IsEnum)
                        p.SetValue(settings, Enum.Parse(p.PropertyType, text), null);
                    else
                        p.SetValue(settings, Convert.ChangeType(text, p.PropertyType, System.Globalization.CultureInfo.InvariantCulture), null);
                }
                catch (Exception ex) when (ex is FormatException || ex is ArgumentException || ex is InvalidCastException || ex is OverflowException || ex is System.Security.Cryptography.CryptographicException)
                {
                    System.Diagnostics.Trace.TraceWarning($"[Warning]: Unable to read setting {p.Name}. Reason: {ex.Message}.");
                }
            }
        }
    }
}
