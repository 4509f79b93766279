using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CommonUtility
{
    /// <summary>
    /// Keeps the publisher's settings (FS, CScreen, Black-Scholes, proxy, ZE, IPA) in one file in
    /// the data folder, FSParameters.xml, with the key file (kPath) that encrypts their passwords, and
    /// the SAML connection info of the last sign-in beside them.
    /// </summary>
    public partial class FSSettingsManager
    {
        private const string SETTINGS_FILE_NAME = "FSParameters.xml";
        private const string KEY_FILE_NAME = "FSParameters.key";
        private const string SAML_FILE_NAME = "SAMLConnectionInfo.dat";
        private const int KEY_SIZE = 32;

        private static readonly Lazy<FSSettingsManager> ourInstance = new Lazy<FSSettingsManager>(() => new FSSettingsManager());
        private readonly object myLock = new object();

        public static FSSettingsManager Instance
        {
            get { return ourInstance.Value; }
        }

        /// <summary>Set by an automated run (the /silentsetup switch): TESTAUTO_ICEXL_USERNAME and
        /// TESTAUTO_ICEXL_PASSWORD, when both are set, replace the stored user and password.</summary>
        public static bool AutomationMode { get; set; }

        /// <summary>When set, replaces the stored environment on each load.</summary>
        public static string OverrideEnvironment { get; set; }

        /// <summary>When set, replaces the stored PreferLORRETOR on each load.</summary>
        public static bool? OverridePreferLORRETOR { get; set; }

        private FSSettingsManager()
        {
            BSSettings = BSSettings.CreateDefault();
        }

        public FSSettings FSSettings { get; set; }
        public CscreenSettings CSSettings { get; set; }
        public BSSettings BSSettings { get; set; }
        public ProxySettings ProxySettings { get; set; }
        public ZESettings ZESettings { get; set; }
        public IPASettings IPASettings { get; set; }

        private static string Folder
        {
            get { return CU.Core.Branding.Folder.Data; }
        }

        private static string SettingsPath
        {
            get { return Path.Combine(Folder, SETTINGS_FILE_NAME); }
        }

        private static string SAMLPath
        {
            get { return Path.Combine(Folder, SAML_FILE_NAME); }
        }

        /// <summary>The key file the settings passwords are encrypted with.</summary>
        public string kPath
        {
            get { return Path.Combine(Folder, KEY_FILE_NAME); }
        }

        /// <summary>
        /// Reads the settings file. On first run (no file yet) the FS settings take their defaults.
        /// False when the file is unreadable: the settings in memory stay as they were. A section
        /// missing from the file is null afterwards (Black-Scholes keeps its defaults).
        /// </summary>
        public bool LoadSettings()
        {
            lock (myLock)
            {
                XElement root;
                try
                {
                    if (!File.Exists(SettingsPath))
                    {
                        FSSettings = FSSettings ?? FSSettings.CreateDefault();
                        ApplyOverrides(FSSettings);
                        return true;
                    }
                    root = XDocument.Load(SettingsPath).Root;
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.TraceError($"[Error]: Unable to read settings {SettingsPath}. Reason: {ex.Message}.");
                    return false;
                }

                var fs = Read(root, "FSSettings", FSSettings.Deserialize);
                if (fs == null)
                    return false;
                FSSettings = fs;
                CSSettings = Read(root, "CSSettings", CscreenSettings.Deserialize);
                ZESettings = Read(root, "ZESettings", ZESettings.Deserialize);
                IPASettings = Read(root, "IPASettings", IPASettings.Deserialize);
                ProxySettings = Read(root, "ProxySettings", ProxySettings.Deserialize);
                BSSettings = Read(root, "BSSettings", BSSettings.Deserialize) ?? BSSettings;
                ApplyOverrides(fs);
                // The server-info entries take the loaded Zephyr, ZE, CScreen and IPA settings (DradaVo.ConnectionManager reads those).
                ServerInfoConfigurations.ServerInfoConfigurationManager.SetFSSettingsOverrides();
                return true;
            }
        }

        private static T Read<T>(XElement root, string name, Func<XElement, T> deserialize) where T : class
        {
            var element = root.Element(name);
            if (element == null)
                return null;
            try
            {
                return deserialize(element);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError($"[Error]: Unable to read {name}. Reason: {ex.Message}.");
                return null;
            }
        }

        private static void ApplyOverrides(FSSettings settings)
        {
            if (!string.IsNullOrEmpty(OverrideEnvironment))
                settings.Environment = OverrideEnvironment;
            if (OverridePreferLORRETOR.HasValue)
                settings.PreferLORRETOR = OverridePreferLORRETOR.Value;
            if (AutomationMode)
            {
                string user = System.Environment.GetEnvironmentVariable("TESTAUTO_ICEXL_USERNAME");
                string password = System.Environment.GetEnvironmentVariable("TESTAUTO_ICEXL_PASSWORD");
                if (!string.IsNullOrEmpty(user) && !string.IsNullOrEmpty(password))
                {
                    settings.Username = user;
                    settings.Password = password;
                }
            }
        }

        /// <summary>Writes the settings in memory to the settings file (creating the key file first).</summary>
        public void SaveSettings()
        {
            lock (myLock)
            {
                Directory.CreateDirectory(Folder);
                EnsureKey();
                var root = new XElement("FSParameters");
                if (FSSettings != null) root.Add(FSSettings.Serialize());
                if (CSSettings != null) root.Add(CSSettings.Serialize());
                if (ZESettings != null) root.Add(ZESettings.Serialize());
                if (IPASettings != null) root.Add(IPASettings.Serialize());
                if (ProxySettings != null) root.Add(ProxySettings.Serialize());
                if (BSSettings != null) root.Add(BSSettings.Serialize());
                new XDocument(root).Save(SettingsPath);
            }
        }

        private byte[] EnsureKey()
        {
            if (File.Exists(kPath))
                return File.ReadAllBytes(kPath);
            var key = new byte[KEY_SIZE];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(key);
            File.WriteAllBytes(kPath, key);
            return key;
        }

        #region SAML connection info

        /// <summary>The SAML connection info of the last sign-in, or null when none is stored.</summary>
        public Dictionary<string, object> LoadSAMLConnectionInfo()
        {
            lock (myLock)
            {
                try
                {
                    if (!File.Exists(SAMLPath) || !File.Exists(kPath))
                        return null;
                    string json = EncryptionManager.DecryptPassword(File.ReadAllBytes(SAMLPath), File.ReadAllBytes(kPath));
                    return ToDictionary(JObject.Parse(json));
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.TraceError($"[Error]: Unable to read SAML connection info. Reason: {ex.Message}.");
                    return null;
                }
            }
        }

        public void SaveSAMLConnectionInfo(Dictionary<string, object> connInfo)
        {
            lock (myLock)
            {
                if (connInfo == null)
                {
                    ResetSAMLConnectionInfo();
                    return;
                }
                Directory.CreateDirectory(Folder);
                byte[] key = EnsureKey();
                File.WriteAllBytes(SAMLPath, EncryptionManager.EncryptPassword(JsonConvert.SerializeObject(connInfo), key));
            }
        }

        public void ResetSAMLConnectionInfo()
        {
            lock (myLock)
            {
                if (File.Exists(SAMLPath))
                    File.Delete(SAMLPath);
            }
        }

        /// <summary>
        /// Puts a new session key ("auth.key" of the "dataserver" part) into the stored SAML
        /// connection info; false when none is stored or it cannot be written.
        /// </summary>
        public bool UpdateSAMLAuthKey(string newAuthKey)
        {
            lock (myLock)
            {
                var info = LoadSAMLConnectionInfo();
                var dataServer = info == null ? null : (info.TryGetValue("dataserver", out var d) ? d as Dictionary<string, object> : null);
                if (dataServer == null)
                    return false;
                dataServer["auth.key"] = newAuthKey;
                try
                {
                    SaveSAMLConnectionInfo(info);
                    return true;
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.TraceError($"[Error]: Unable to save SAML connection info. Reason: {ex.Message}.");
                    return false;
                }
            }
        }

        /// <summary>Objects become Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;, values their .NET value.</summary>
        private static Dictionary<string, object> ToDictionary(JObject o)
        {
            return o.Properties().ToDictionary(p => p.Name, p => ToPlain(p.Value));
        }

        private static object ToPlain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object: return ToDictionary((JObject)token);
                case JTokenType.Array: return token.Select(ToPlain).ToList();
                default: return ((JValue)token).Value;
            }
        }

        #endregion
    }
}
