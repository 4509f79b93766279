using System;
using System.IO;
using System.Xml.Linq;
using RenviRio;

namespace CommonUtility
{
    /// <summary>
    /// The publisher's own connection and logging settings, stored as one XML element. Password,
    /// SSO token and SSO credentials are encrypted with the key read from the file at
    /// FSSettingsManager.Instance.kPath, like the other settings classes.
    /// </summary>
    public class FSSettings
    {
        public readonly Version SettingsVersion = new Version(0, 1, 0, 0);

        public string ServerURL { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string SSOToken { get; set; }
        public string SSOCredentials { get; set; }
        public string SSODeviceIds { get; set; }
        public string Environment { get; set; }
        public string SSOEnvironment { get; set; }
        public EServerConnectionType ConnectionType { get; set; }
        public ECredentialsSource LastCredentialsSource { get; set; }
        public bool UseICESSO { get; set; }
        public bool SSOOverride { get; set; }
        public bool ExternalSSOCredentials { get; set; }
        public bool PreferLORRETOR { get; set; }
        public bool UseLauncher { get; set; }
        public bool IsAutoConnect { get; set; }
        public bool IsAutoMinimize { get; set; }
        public bool IsShowBaloonTips { get; set; }
        public bool IsLoggingEnabled { get; set; }
        public CommonUtility.Logger.Level LogLevel { get; set; }
        public bool IsConnLoggingEnabled { get; set; }
        public ELogLevel ConnLogLevel { get; set; }
        public bool DisableUT { get; set; }
        public bool WELSALIOUseSystemPrices { get; set; }
        public bool WELSALIOUseSystemBlockPrices { get; set; }

        public static FSSettings CreateDefault()
        {
            return new FSSettings()
            {
                ServerURL = string.Empty,
                Username = string.Empty,
                Password = string.Empty,
                SSOToken = string.Empty,
                SSOCredentials = string.Empty,
                SSODeviceIds = string.Empty,
                Environment = "Default",
                SSOEnvironment = "Default",
                UseLauncher = true,
                IsAutoConnect = true,
                IsAutoMinimize = true,
                LogLevel = CommonUtility.Logger.Level.Error,
                ConnLogLevel = ELogLevel.ELLError
            };
        }

        public FSSettings CreateCopy()
        {
            return (FSSettings)MemberwiseClone();
        }

        public XElement Serialize()
        {
            byte[] key = null;
            if (File.Exists(FSSettingsManager.Instance.kPath))
                key = File.ReadAllBytes(FSSettingsManager.Instance.kPath);

            return new XElement("FSSettings",
                new XAttribute("Version", SettingsVersion),
                new XAttribute("ServerURL", ServerURL ?? string.Empty),
                new XAttribute("Username", Username ?? string.Empty),
                new XAttribute("Password", encrypt(Password, key)),
                new XAttribute("SSOToken", encrypt(SSOToken, key)),
                new XAttribute("SSOCredentials", encrypt(SSOCredentials, key)),
                new XAttribute("SSODeviceIds", SSODeviceIds ?? string.Empty),
                new XAttribute("Environment", Environment ?? string.Empty),
                new XAttribute("SSOEnvironment", SSOEnvironment ?? string.Empty),
                new XAttribute("ConnectionType", ConnectionType),
                new XAttribute("LastCredentialsSource", LastCredentialsSource),
                new XAttribute("UseICESSO", UseICESSO),
                new XAttribute("SSOOverride", SSOOverride),
                new XAttribute("ExternalSSOCredentials", ExternalSSOCredentials),
                new XAttribute("PreferLORRETOR", PreferLORRETOR),
                new XAttribute("UseLauncher", UseLauncher),
                new XAttribute("IsAutoConnect", IsAutoConnect),
                new XAttribute("IsAutoMinimize", IsAutoMinimize),
                new XAttribute("IsShowBaloonTips", IsShowBaloonTips),
                new XAttribute("IsLoggingEnabled", IsLoggingEnabled),
                new XAttribute("LogLevel", LogLevel),
                new XAttribute("IsConnLoggingEnabled", IsConnLoggingEnabled),
                new XAttribute("ConnLogLevel", ConnLogLevel),
                new XAttribute("DisableUT", DisableUT),
                new XAttribute("WELSALIOUseSystemPrices", WELSALIOUseSystemPrices),
                new XAttribute("WELSALIOUseSystemBlockPrices", WELSALIOUseSystemBlockPrices));
        }

        /// <summary>
        /// Attributes that are missing or cannot be parsed keep their default values. Encrypted
        /// values load as empty when the key file is missing.
        /// </summary>
        public static FSSettings Deserialize(XElement elementNode)
        {
            Param.Check(elementNode.Name == "FSSettings", "Invalid Node");

            byte[] key = null;
            if (File.Exists(FSSettingsManager.Instance.kPath))
                key = File.ReadAllBytes(FSSettingsManager.Instance.kPath);

            var s = CreateDefault();
            s.ServerURL = text(elementNode, "ServerURL", s.ServerURL);
            s.Username = text(elementNode, "Username", s.Username);
            s.Password = decrypt(text(elementNode, "Password", null), key);
            s.SSOToken = decrypt(text(elementNode, "SSOToken", null), key);
            s.SSOCredentials = decrypt(text(elementNode, "SSOCredentials", null), key);
            s.SSODeviceIds = text(elementNode, "SSODeviceIds", s.SSODeviceIds);
            s.Environment = text(elementNode, "Environment", s.Environment);
            s.SSOEnvironment = text(elementNode, "SSOEnvironment", s.SSOEnvironment);
            s.ConnectionType = value(elementNode, "ConnectionType", s.ConnectionType);
            s.LastCredentialsSource = value(elementNode, "LastCredentialsSource", s.LastCredentialsSource);
            s.UseICESSO = flag(elementNode, "UseICESSO", s.UseICESSO);
            s.SSOOverride = flag(elementNode, "SSOOverride", s.SSOOverride);
            s.ExternalSSOCredentials = flag(elementNode, "ExternalSSOCredentials", s.ExternalSSOCredentials);
            s.PreferLORRETOR = flag(elementNode, "PreferLORRETOR", s.PreferLORRETOR);
            s.UseLauncher = flag(elementNode, "UseLauncher", s.UseLauncher);
            s.IsAutoConnect = flag(elementNode, "IsAutoConnect", s.IsAutoConnect);
            s.IsAutoMinimize = flag(elementNode, "IsAutoMinimize", s.IsAutoMinimize);
            s.IsShowBaloonTips = flag(elementNode, "IsShowBaloonTips", s.IsShowBaloonTips);
            s.IsLoggingEnabled = flag(elementNode, "IsLoggingEnabled", s.IsLoggingEnabled);
            s.LogLevel = value(elementNode, "LogLevel", s.LogLevel);
            s.IsConnLoggingEnabled = flag(elementNode, "IsConnLoggingEnabled", s.IsConnLoggingEnabled);
            s.ConnLogLevel = value(elementNode, "ConnLogLevel", s.ConnLogLevel);
            s.DisableUT = flag(elementNode, "DisableUT", s.DisableUT);
            s.WELSALIOUseSystemPrices = flag(elementNode, "WELSALIOUseSystemPrices", s.WELSALIOUseSystemPrices);
            s.WELSALIOUseSystemBlockPrices = flag(elementNode, "WELSALIOUseSystemBlockPrices", s.WELSALIOUseSystemBlockPrices);
            return s;
        }

        private static string encrypt(string plain, byte[] key)
        {
            return !string.IsNullOrEmpty(plain) && key != null ? Convert.ToBase64String(EncryptionManager.EncryptPassword(plain, key)) : string.Empty;
        }

        private static string decrypt(string cipher, byte[] key)
        {
            return !string.IsNullOrEmpty(cipher) && key != null ? EncryptionManager.DecryptPassword(Convert.FromBase64String(cipher), key) : string.Empty;
        }

        private static string text(XElement node, string name, string fallback)
        {
            return node.Attribute(name)?.Value ?? fallback;
        }

        private static bool flag(XElement node, string name, bool fallback)
        {
            bool result;
            return bool.TryParse(node.Attribute(name)?.Value, out result) ? result : fallback;
        }

        private static T value<T>(XElement node, string name, T fallback) where T : struct
        {
            T result;
            return Enum.TryParse(node.Attribute(name)?.Value, out result) ? result : fallback;
        }
    }
}
