using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using CU.Core;
using DORLABEX.CScreen.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RenviRio;
using ServerInfoConfigurations;
using ValraTix;

namespace CommonUtility
{
    /// <summary>
    /// Loads and saves the publisher's settings (FSSettings, ZE, CScreen, IPA, proxy and
    /// Black-Scholes) as one XML file in the data folder, keeps the key file the settings classes
    /// encrypt their passwords with, keeps the SAML connection info of the last sign-in, and tests
    /// connection parameters before they are stored.
    /// </summary>
    public class FSSettingsManager
    {
        private const string SettingsFileName = "FSParameters.xml";
        private const string KeyFileName = "FSParameters.key";
        private const string SAMLFileName = "SAMLConnectionInfo.dat";
        // The application key the connection manager (086) signs in to SSO with.
        private const string ApplicationKey = "YOUR_APP_KEY";
        private const int ZETestTimeout = 30000;

        private static readonly FSSettingsManager ourInstance = new FSSettingsManager();
        private static readonly RenviRio.Logger logger = LoggerFactory.GetLogger(typeof(FSSettingsManager));
        private readonly object myLock = new object();

        public static FSSettingsManager Instance { get { return ourInstance; } }

        /// <summary>
        /// Set by the /silentsetup start: the environment, LORRETOR preference and the TestAuto
        /// credentials given to the process replace the stored ones after each load.
        /// </summary>
        public static bool AutomationMode { get; set; }
        public static string OverrideEnvironment { get; set; }
        public static bool? OverridePreferLORRETOR { get; set; }

        public event ConnectionTestedResult FSConnectionTested;
        public event ConnectionTestedResult ZEConnectionTested;

        private FSSettingsManager()
        {
            FSSettings = FSSettings.CreateDefault();
            ZESettings = ZESettings.CreateDefaults();
            CSSettings = CscreenSettings.CreateDefaults();
            IPASettings = IPASettings.CreateDefaults();
            ProxySettings = ProxySettings.CreateDefault();
            BSSettings = BSSettings.CreateDefault();
        }

        public string kPath { get { return Branding.Folder.GetDataFilePath(KeyFileName); } }

        private string SettingsPath { get { return Branding.Folder.GetDataFilePath(SettingsFileName); } }

        private string SAMLPath { get { return Branding.Folder.GetDataFilePath(SAMLFileName); } }

        public FSSettings FSSettings { get; set; }
        public ZESettings ZESettings { get; set; }
        public CscreenSettings CSSettings { get; set; }
        public IPASettings IPASettings { get; set; }
        public ProxySettings ProxySettings { get; set; }
        public BSSettings BSSettings { get; set; }

        #region Load / Save

        /// <summary>
        /// Reads the settings file. Every part missing from the file, or the whole file when there
        /// is none yet, takes its defaults. Returns false only when the file exists but cannot be
        /// read; the defaults are in place then too.
        /// </summary>
        public bool LoadSettings()
        {
            lock (myLock)
            {
                bool result = true;
                FSSettings fs = null;
                ZESettings ze = null;
                CscreenSettings cs = null;
                IPASettings ipa = null;
                ProxySettings proxy = null;
                BSSettings bs = null;
                try
                {
                    if (File.Exists(SettingsPath))
                    {
                        XElement root = XElement.Load(SettingsPath);
                        XElement node;
                        if ((node = root.Element("FSSettings")) != null) fs = FSSettings.Deserialize(node);
                        if ((node = root.Element("ZESettings")) != null) ze = ZESettings.Deserialize(node);
                        if ((node = root.Element("CscreenSettings")) != null) cs = CscreenSettings.Deserialize(node);
                        if ((node = root.Element("IPASettings")) != null) ipa = IPASettings.Deserialize(node);
                        if ((node = root.Element("ProxySettings")) != null) proxy = ProxySettings.Deserialize(node);
                        if ((node = root.Element("BSSettings")) != null) bs = BSSettings.Deserialize(node);
                    }
                }
                catch (Exception ex)
                {
                    logger.error("Unable to load settings: " + ex.Message);
                    result = false;
                }

                FSSettings = fs ?? FSSettings.CreateDefault();
                ZESettings = ze ?? ZESettings.CreateDefaults();
                CSSettings = cs ?? CscreenSettings.CreateDefaults();
                IPASettings = ipa ?? IPASettings.CreateDefaults();
                ProxySettings = proxy ?? ProxySettings.CreateDefault();
                BSSettings = bs ?? BSSettings.CreateDefault();

                if (AutomationMode)
                    applyAutomationOverrides();

                return result;
            }
        }

        /// <summary>
        /// Writes all settings to the file, creating the data folder and the key file first when
        /// they are missing. Returns false when the file cannot be written.
        /// </summary>
        public bool SaveSettings()
        {
            lock (myLock)
            {
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(SettingsPath));
                    ensureKey();

                    var root = new XElement("FSParameters");
                    foreach (var node in new[] { FSSettings?.Serialize(), ZESettings?.Serialize(), CSSettings?.Serialize(),
                        IPASettings?.Serialize(), ProxySettings?.Serialize(), BSSettings?.Serialize() })
                    {
                        if (node != null)
                            root.Add(node);
                    }
                    root.Save(SettingsPath);
                    return true;
                }
                catch (Exception ex)
                {
                    logger.error("Unable to save settings: " + ex.Message);
                    return false;
                }
            }
        }

        private void applyAutomationOverrides()
        {
            if (!string.IsNullOrEmpty(OverrideEnvironment))
                FSSettings.Environment = OverrideEnvironment;
            if (OverridePreferLORRETOR.HasValue)
                FSSettings.PreferLORRETOR = OverridePreferLORRETOR.Value;

            string user = System.Environment.GetEnvironmentVariable("TESTAUTO_ICEXL_USERNAME");
            string password = System.Environment.GetEnvironmentVariable("TESTAUTO_ICEXL_PASSWORD");
            if (!string.IsNullOrEmpty(user) && !string.IsNullOrEmpty(password))
            {
                FSSettings.Username = user;
                FSSettings.Password = password;
            }
        }

        private byte[] ensureKey()
        {
            if (File.Exists(kPath))
                return File.ReadAllBytes(kPath);

            Directory.CreateDirectory(Path.GetDirectoryName(kPath));
            var key = new byte[32];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(key);
            File.WriteAllBytes(kPath, key);
            return key;
        }

        #endregion

        #region SAML connection info

        /// <summary>
        /// The connection info of the last SAML sign-in, or null when none is stored or it cannot
        /// be read. Nested objects come back as dictionaries, as ZephyrLoginHandler expects them.
        /// </summary>
        public Dictionary<string, object> LoadSAMLConnectionInfo()
        {
            lock (myLock)
            {
                try
                {
                    if (!File.Exists(SAMLPath) || !File.Exists(kPath))
                        return null;
                    string json = EncryptionManager.DecryptPassword(File.ReadAllBytes(SAMLPath), File.ReadAllBytes(kPath));
                    return toDictionary(JObject.Parse(json));
                }
                catch (Exception ex)
                {
                    logger.error("Unable to load SAML connection info: " + ex.Message);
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
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(SAMLPath));
                    File.WriteAllBytes(SAMLPath, EncryptionManager.EncryptPassword(JsonConvert.SerializeObject(connInfo), ensureKey()));
                }
                catch (Exception ex)
                {
                    logger.error("Unable to save SAML connection info: " + ex.Message);
                }
            }
        }

        public void ResetSAMLConnectionInfo()
        {
            lock (myLock)
            {
                try
                {
                    if (File.Exists(SAMLPath))
                        File.Delete(SAMLPath);
                }
                catch (Exception ex)
                {
                    logger.error("Unable to reset SAML connection info: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Replaces the session's auth.key in the stored SAML connection info. Returns false when
        /// no info is stored.
        /// </summary>
        public bool UpdateSAMLAuthKey(string newAuthKey)
        {
            lock (myLock)
            {
                var connInfo = LoadSAMLConnectionInfo();
                var session = connInfo?.ContainsKey("dataserver") == true ? connInfo["dataserver"] as Dictionary<string, object> : null;
                if (session == null)
                    return false;
                session["auth.key"] = newAuthKey;
                SaveSAMLConnectionInfo(connInfo);
                return File.Exists(SAMLPath);
            }
        }

        private static Dictionary<string, object> toDictionary(JObject obj)
        {
            var result = new Dictionary<string, object>();
            foreach (var property in obj.Properties())
                result[property.Name] = property.Value is JObject child ? toDictionary(child) : (object)(property.Value as JValue)?.Value?.ToString();
            return result;
        }

        #endregion

        #region Credentials

        /// <summary>
        /// Asks SSO to make credentials for the application from a session token, so a restarted
        /// process can sign in again. Returns null when SSO gives none.
        /// </summary>
        public string GenerateCredentials(string token)
        {
            try
            {
                string env = string.IsNullOrEmpty(FSSettings?.SSOEnvironment) || FSSettings.SSOEnvironment == "Default" ? "DEFAULT" : FSSettings.SSOEnvironment;
                string url = ServerInfoConfigurationManager.GetServerInfo("SSO", env, false).Url + "/api/makeCredentials";
                var request = new JObject(
                    new JProperty("token", token),
                    new JProperty("requests", new JArray(new JObject(new JProperty("permissions", ApplicationKey)))));
                using (var client = new WebClient())
                {
                    if (ProxySettings != null)
                        client.Proxy = ProxySettings.CreateProxy();
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";
                    var response = JObject.Parse(client.UploadString(url, request.ToString(Formatting.None)));
                    return (string)response.SelectToken("result.data[0].credentials");
                }
            }
            catch (Exception ex)
            {
                logger.error("Unable to generate credentials: " + ex.Message);
                return null;
            }
        }

        #endregion

        #region Connection tests

        /// <summary>
        /// Tests the server with a one-factor login. The result arrives through FSConnectionTested.
        /// </summary>
        public void TestFSConnection(ProxySettings proxySettings, string username, string password, string ServerURL, string Source,
            string SSOEnvironment = null, bool isBackgroundTest = false)
        {
            TestFSConnection(proxySettings, username, password, false, null, null, ServerURL, Source, SSOEnvironment, isBackgroundTest);
        }

        /// <summary>
        /// Tests the server with an SSO login, with the stored device ids and, when given, a
        /// two-factor code. Without a server URL the Zephyr server of the SSO environment is used.
        /// The result arrives through FSConnectionTested, on a worker thread.
        /// </summary>
        public void TestFSConnection(ProxySettings proxySettings, string username, string password, bool useICESSO, string deviceIds,
            string TFACode = null, string ServerURL = null, string Source = null, string SSOEnvironment = null, bool isBackgroundTest = false)
        {
            Task.Run(() =>
            {
                EConnectionTestResult result;
                string userKey = null;
                string message;
                Dictionary<string, string> ssoAttributes = null;
                try
                {
                    string url = ServerURL;
                    if (string.IsNullOrWhiteSpace(url))
                        url = ServerInfoConfigurationManager.GetServerInfo("Zephyr", string.IsNullOrEmpty(SSOEnvironment) ? "Default" : SSOEnvironment, true).Url;

                    var handler = new ZephyrLoginHandler();
                    bool connected = handler.Connect(url, username, password, useICESSO, deviceIds, null, TFACode, proxySettings);
                    ssoAttributes = handler.ICESSOAttributes;
                    var parameters = handler.LoginParameters;
                    int code = 0;
                    if (!connected)
                    {
                        result = EConnectionTestResult.ECTRNetworkError;
                        message = "Unable to reach " + url;
                    }
                    else if (parameters != null && parameters.ContainsKey("success") && parameters["success"].ToLower() == "true")
                    {
                        result = EConnectionTestResult.ECTRSuccess;
                        userKey = handler.Token;
                        message = "Connection succeeded";
                    }
                    else if (ssoAttributes != null && ssoAttributes.ContainsKey("code") && int.TryParse(ssoAttributes["code"], out code) && code == -32100)
                    {
                        result = EConnectionTestResult.ECTRRequireTFACode;
                        message = ssoAttributes.ContainsKey("message") ? ssoAttributes["message"] : "Two-factor code required";
                    }
                    else
                    {
                        result = EConnectionTestResult.ECTRInvalidParameters;
                        message = ssoAttributes != null && ssoAttributes.ContainsKey("message") ? ssoAttributes["message"] : "Invalid credentials";
                    }
                }
                catch (Exception ex)
                {
                    result = EConnectionTestResult.ECTRError;
                    message = ex.Message;
                }

                if (!isBackgroundTest)
                    logger.info($"{Source}: connection test {result}: {message}");
                FSConnectionTested?.Invoke(result, userKey, message, ssoAttributes);
            });
        }

        /// <summary>
        /// Connects a ZE kit with the parameters and waits up to 30 s for it to report connected.
        /// </summary>
        public bool TestZEConnection(string queryURL, string username, string password, string clientID, out string resultMessage)
        {
            if (string.IsNullOrWhiteSpace(queryURL) || string.IsNullOrWhiteSpace(username) || string.IsNullOrWhiteSpace(password) || string.IsNullOrWhiteSpace(clientID))
            {
                resultMessage = "All ZE parameters are required";
                return false;
            }

            var done = new ManualResetEvent(false);
            EConnectionStatus status = EConnectionStatus.Connecting;
            ConnectionStatusChangedEvent onStatus = (source, newStatus) =>
            {
                if (newStatus != EConnectionStatus.Connecting)
                {
                    status = newStatus;
                    done.Set();
                }
            };

            var kit = new JalriVia(queryURL, clientID, username, password);
            try
            {
                kit.ConnectionStatusChanged += onStatus;
                kit.Connect();
                if (!done.WaitOne(ZETestTimeout))
                {
                    resultMessage = "Timed out";
                    return false;
                }
                resultMessage = status.ToString();
                return status == EConnectionStatus.Connected;
            }
            catch (Exception ex)
            {
                resultMessage = ex.Message;
                return false;
            }
            finally
            {
                kit.ConnectionStatusChanged -= onStatus;
                kit.Dispose();
            }
        }

        /// <summary>
        /// Runs TestZEConnection on a worker thread; the result arrives through ZEConnectionTested.
        /// </summary>
        public void TestZEConnectionAsync(string username, string password, string clientID, string queryURL, string source)
        {
            Task.Run(() =>
            {
                string message;
                bool passed = TestZEConnection(queryURL, username, password, clientID, out message);
                logger.info($"{source}: ZE connection test {(passed ? "passed" : "failed")}: {message}");
                ZEConnectionTested?.Invoke(passed ? EConnectionTestResult.ECTRSuccess : EConnectionTestResult.ECTRInvalidParameters, null, message, null);
            });
        }

        public bool TestCSConnection(string serverURL, string username, string password, out string resultMessage)
        {
            try
            {
                bool passed = CSApiConnection.TestConnectionParams(serverURL, username, password);
                resultMessage = passed ? "Connection succeeded" : "Login failed";
                return passed;
            }
            catch (Exception ex)
            {
                resultMessage = ex.Message;
                return false;
            }
        }

        #endregion
    }
}
