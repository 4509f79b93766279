/*
 * Loads a layered server configuration once, before the manager is first used, and answers lookups
 * of single connection settings from it. The static constructor tries a forced local file, then a
 * web file, then the cached local file, and finally an embedded resource. Each of the first three
 * is accepted only if it parses, is active, has keys and carries a version at least as high as the
 * embedded resource's; the embedded resource is taken without that check. Accepted JSON is rebuilt
 * as case-insensitive nested dictionaries of connection, environment and setting name. User
 * settings can be laid over this base as overrides, which lookups consult first unless told to
 * skip them, and JSON accepted at the web stage is also saved as the local file.
 */
using CommonUtility;
using CU.Core;
using Newtonsoft.Json;
using DradaVo.Utility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;

namespace ServerInfoConfigurations
{
    /// <summary>
    /// Mirrors the JSON document: Active and Version decide whether it is used, Configuration maps
    /// connection to environment to setting name to value, and ConnectionTestEndpoints is passed
    /// through unchanged.
    /// </summary>
    public class ServerInfoSerializationHelper
    {
        public bool Active { get; set; }
        public string Version { get; set; }
        public Dictionary<string, Dictionary<string, Dictionary<string, string>>> Configuration { get; set; }
        public Dictionary<string, string> ConnectionTestEndpoints { get; set; }
    }

    public static class ServerInfoConfigurationManager
    {
        private const string WEB_CONFIGURATION_FILE_URL = "https://download.dataservices.example/products/addin";
        private const string ALT_WEB_CONFIGURATION_FILE_URL = "https://download.pt.dataservices.example/products/addin";
        /// <summary>
        /// Only the existence of this file in the data folder matters; when it is present, the
        /// constructor fetches from the alternate web address instead of the primary one.
        /// </summary>
        private const string ALT_CONFIG_SWITCH_FILE_NAME = "UsePTConfig";
        private const string CONFIGURATION_FILE_NAME = "ServerInfoConfig.json";
        private const string FORCED_CONFIGURATION_FILE_NAME = "ForcedServerInfoConfig.json";
        private const string RESOURCE_FILE = "CommonUtility.ServerInfoConfigurations.Resources.DordazoServerInfoConfig.json";
        /// <summary>
        /// Environment name used as the fallback when a setting is missing for the requested
        /// environment, and the environment that SetFSSettingsOverrides writes to.
        /// </summary>
        public const string DEFAULT_KEY = "DEFAULT";

        /// <summary>
        /// Base configuration; stays null if no stage produced usable JSON, in which case every
        /// lookup returns null.
        /// </summary>
        private static Dictionary<string, Dictionary<string, Dictionary<string, string>>> _defaultConfiguration;
        /// <summary>
        /// Override layer, filled only through AddOrEditLocalConfigurationKey; nothing here loads
        /// it from disk or saves it.
        /// </summary>
        private static Dictionary<string, Dictionary<string, Dictionary<string, string>>> _localOverridesConfiguration = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// Replaced by whatever the last parsed configuration carried, which can be null.
        /// </summary>
        private static Dictionary<string, string> _connectionTestEndpoints = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// Records the last loading stage the constructor entered; it is set even when that stage
        /// finds nothing usable.
        /// </summary>
        private static ServerInfoConfigurationSource _defaultConfigurationSource = default;

        static ServerInfoConfigurationManager()
        {
            // These ServicePointManager settings are process-wide and are made before any web
            // request; TLS 1.2 is added to the allowed protocols rather than replacing them.
            ServicePointManager.Expect100Continue = true;
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
            bool useAltConfig = new FileInfo(Path.Combine(Branding.Folder.Data, ALT_CONFIG_SWITCH_FILE_NAME)).Exists;
            // Minimum version every candidate must reach, taken from the embedded resource. If the
            // resource is missing, 1.0.0 stays; if it exists but fails to parse,
            // DeserializeJsonConfiguration yields 0.0.0 and every candidate version passes.
            Version currentVersion = new Version("1.0.0");
            string newFileContent = null;
            string neededVersion = string.Empty;
            string json = ReadConfigurationFileFromRecources(RESOURCE_FILE);
            if (!string.IsNullOrWhiteSpace(json))
            {
                (var nvv, var nv, var nce) = DeserializeJsonConfiguration(json);
                neededVersion = nvv;
            }
            if (!string.IsNullOrEmpty(neededVersion))
            {
                currentVersion = new Version(neededVersion);
            }
            _defaultConfigurationSource = ServerInfoConfigurationSource.ForcedLocalFile;
            // Stage one: a forced configuration file in the data folder.
            json = ReadLocalConfigurationFile(Path.Combine(Branding.Folder.Data, FORCED_CONFIGURATION_FILE_NAME));
            // Left at 1.0.0 when the forced file is absent; the null configuration then sends
            // control to the web stage regardless.
            Version newCfgVersion = new Version("1.0.0");
            if (!string.IsNullOrWhiteSpace(json))
            {
                (var cvv, var cv, var cce) = DeserializeJsonConfiguration(json);
                newFileContent = cvv;
                _defaultConfiguration = cv;
                _connectionTestEndpoints = cce;
                newCfgVersion = new Version(newFileContent);
            }
            // Example: a resource version of 2.1.0 and a forced file version of 2.0.0 make
            // currentVersion greater, so the forced result is dropped and the web file is tried.
            if (_defaultConfiguration == null || !_defaultConfiguration.Keys.Any() || currentVersion > newCfgVersion)
            {
                _defaultConfigurationSource = ServerInfoConfigurationSource.WebFile;
                // A failed request yields an empty string, so the next block is skipped.
                json = LoadWebConfigurationFile($"{(useAltConfig ? ALT_WEB_CONFIGURATION_FILE_URL : WEB_CONFIGURATION_FILE_URL)}/{CONFIGURATION_FILE_NAME}");
            }
            // When the forced file was accepted, json still holds its text, so that text is parsed
            // again here and may be copied to the local cache file.
            if (!string.IsNullOrWhiteSpace(json))
            {
                (var cvv, var cv, var cce) = DeserializeJsonConfiguration(json);
                newFileContent = cvv;
                _defaultConfiguration = cv;
                _connectionTestEndpoints = cce;
                newCfgVersion = new Version(newFileContent);
                // Only a usable copy that is new enough is cached, so an outdated web file never
                // overwrites the local one.
                if (_defaultConfiguration != null && _defaultConfiguration.Keys.Any() && newCfgVersion >= currentVersion)
                    UpdateLocalConfigurationIfNeeded(json);
            }
            if (_defaultConfiguration == null || !_defaultConfiguration.Keys.Any() || currentVersion > newCfgVersion)
            {
                // Stage three: the cached local file, reached when both earlier stages failed or
                // were too old.
                _defaultConfigurationSource = ServerInfoConfigurationSource.LocalFile;
                json = ReadLocalConfigurationFile(Path.Combine(Branding.Folder.Data, CONFIGURATION_FILE_NAME));
                if (!string.IsNullOrWhiteSpace(json))
                {
                    (var cvv, var cv, var cce) = DeserializeJsonConfiguration(json);
                    newFileContent = cvv;
                    _defaultConfiguration = cv;
                    _connectionTestEndpoints = cce;
                    newCfgVersion = new Version(newFileContent);
                }
            }
            if (_defaultConfiguration == null || !_defaultConfiguration.Keys.Any() || currentVersion > newCfgVersion)
            {
                // Last stage: no version check is made, because currentVersion was itself taken
                // from this resource.
                _defaultConfigurationSource = ServerInfoConfigurationSource.ZeroConfiguration;
                json = ReadConfigurationFileFromRecources(RESOURCE_FILE);
                if (!string.IsNullOrWhiteSpace(json))
                {
                    (var _, var cv, var cce) = DeserializeJsonConfiguration(json);
                    _defaultConfiguration = cv;
                    _connectionTestEndpoints = cce;
                }
            }
        }

        /// <summary>
        /// Copies the user's saved settings into the override layer, under the DEFAULT environment
        /// of four connections. Url and port are written only when the matching override flag is
        /// set, while credentials are passed on unconditionally. AddOrEditLocalConfigurationKey
        /// drops blank values, so a null settings object or an empty field adds nothing and leaves
        /// any earlier override in place.
        /// </summary>
        public static void SetFSSettingsOverrides()
        {
            FSSettings fsSettings = FSSettingsManager.Instance.FSSettings;
            ZESettings zeSettings = FSSettingsManager.Instance.ZESettings;
            CscreenSettings cscreenSettings = FSSettingsManager.Instance.CSSettings;
            IPASettings ipaSettings = FSSettingsManager.Instance.IPASettings;
            string DEFAULT_KEY = ServerInfoConfigurations.ServerInfoConfigurationManager.DEFAULT_KEY;
            if (fsSettings != null && fsSettings.SSOOverride)
            {
                ServerInfoConfigurations.ServerInfoConfigurationManager.AddOrEditLocalConfigurationKey("Zephyr", DEFAULT_KEY, "url", fsSettings?.ServerURL);
                ServerInfoConfigurations.ServerInfoConfigurationManager.AddOrEditLocalConfigurationKey("Zephyr", DEFAULT_KEY, "port", PluginHelper.GetEnumDescription(fsSettings.ConnectionType));
            }
            ServerInfoConfigurations.ServerInfoConfigurationManager.AddOrEditLocalConfigurationKey("Zephyr", DEFAULT_KEY, "username", fsSettings?.Username);
            ServerInfoConfigurations.ServerInfoConfigurationManager.AddOrEditLocalConfigurationKey("Zephyr", DEFAULT_KEY, "password", fsSettings?.Password);
            // Stored as the output of bool.ToString (True or False), which GetServerInfo parses
            // back with bool.TryParse; because that text is never blank, a non-null settings
            // object always overwrites usetoken.
            ServerInfoConfigurations.ServerInfoConfigurationManager.AddOrEditLocalConfigurationKey("Zephyr", DEFAULT_KEY, "usetoken", fsSettings != null ? fsSettings.UseICESSO.ToString() : null);
            ServerInfoConfigurations.ServerInfoConfigurationManager.AddOrEditLocalConfigurationKey("Zephyr", DEFAULT_KEY, "token", fsSettings?.SSOToken);
            if (zeSettings != null && zeSettings.UseZE)
            {
                ServerInfoConfigurations.ServerInfoConfigurationManager.AddOrEditLocalConfigurationKey("ZE", DEFAULT_KEY, "url", zeSettings?.QueryURL);
            }
            ServerInfoConfigurations.ServerInfoConfigurationManager.AddOrEditLocalConfigurationKey("ZE", DEFAULT_KEY, "username", zeSettings?.Username);
            ServerInfoConfigurations.ServerInfoConfigurationManager.AddOrEditLocalConfigurationKey("ZE", DEFAULT_KEY, "password", zeSettings?.Password);
            ServerInfoConfigurations.ServerInfoConfigurationManager.AddOrEditLocalConfigurationKey("ZE", DEFAULT_KEY, "clientid", zeSettings?.ClientID);
            if (cscreenSettings != null && cscreenSettings.OverrideSSO)
            {
                ServerInfoConfigurations.ServerInfoConfigurationManager.AddOrEditLocalConfigurationKey("CScreen", DEFAULT_KEY, "url", cscreenSettings?.ServerURL);
            }
            ServerInfoConfigurations.ServerInfoConfigurationManager.AddOrEditLocalConfigurationKey("CScreen", DEFAULT_KEY, "username", cscreenSettings?.Username);
            ServerInfoConfigurations.ServerInfoConfigurationManager.AddOrEditLocalConfigurationKey("CScreen", DEFAULT_KEY, "password", cscreenSettings?.Password);
            if (ipaSettings != null && ipaSettings.OverrideSSO)
            {
                ServerInfoConfigurations.ServerInfoConfigurationManager.AddOrEditLocalConfigurationKey("IPA", DEFAULT_KEY, "url", ipaSettings?.ServerURL);
            }
            ServerInfoConfigurations.ServerInfoConfigurationManager.AddOrEditLocalConfigurationKey("IPA", DEFAULT_KEY, "username", ipaSettings?.Username);
            ServerInfoConfigurations.ServerInfoConfigurationManager.AddOrEditLocalConfigurationKey("IPA", DEFAULT_KEY, "password", ipaSettings?.Password);
        }

        /// <summary>
        /// Writes newConfig to the local cache file unless the file already holds exactly the same
        /// text. A missing or unreadable file reads as an empty string, which never equals
        /// non-empty JSON, so the write goes ahead. Write errors are swallowed, so true means a
        /// write was attempted.
        /// </summary>
        private static bool UpdateLocalConfigurationIfNeeded(string newConfig)
        {
            string oldConfig = ReadLocalConfigurationFile(Path.Combine(Branding.Folder.Data, CONFIGURATION_FILE_NAME));
            if (oldConfig != null && oldConfig == newConfig)
                return false; //if we are not outdated and no need to write json, then return false (no update made)
            try
            {
                File.WriteAllText(Path.Combine(Branding.Folder.Data, CONFIGURATION_FILE_NAME), newConfig);
            }
            catch { }
            return true; //return true if new config has been written to disk
        }

        /// <summary>
        /// Fetches the web file from the primary address and caches it when it is usable and its
        /// version is at least currentVersion. Returns false when the download fails, the JSON is
        /// unusable or older, or the file already matches. Only the file on disk changes; the
        /// in-memory configuration loaded by the static constructor is not reloaded.
        /// </summary>
        public static bool CheckForNewConfiguration(Version currentVersion)
        {
            string newFile = LoadWebConfigurationFile($"{WEB_CONFIGURATION_FILE_URL}/{CONFIGURATION_FILE_NAME}");
            if (!string.IsNullOrWhiteSpace(newFile))
            {
                (var nvv, var ncv, var _) = DeserializeJsonConfiguration(newFile);
                Version neededVersion = new Version(nvv);
                if (ncv != null && ncv.Keys.Any() && neededVersion >= currentVersion)
                    return UpdateLocalConfigurationIfNeeded(newFile);
            }
            return false;
        }

        /// <summary>
        /// Each field is resolved independently, so the url can come from the overrides while the
        /// port comes from the base configuration. Source reports the base loading stage even when
        /// overrides supplied values, and passing skipOverrides as true reads the base
        /// configuration only.
        /// </summary>
        public static ServerInfo GetServerInfo(string connection, string environment, bool skipOverrides = false)
        {
            ServerInfo serverInfo = new ServerInfo
            {
                Source = _defaultConfigurationSource,
                Url = Get(connection, environment, "url", skipOverrides),
                Port = Get(connection, environment, "port", skipOverrides),
                Protocol = Get(connection, environment, "protocol", skipOverrides),
                Username = Get(connection, environment, "username", skipOverrides),
                Password = Get(connection, environment, "password", skipOverrides),
                ClientID = Get(connection, environment, "clientid", skipOverrides),
                Token = Get(connection, environment, "token", skipOverrides)
            };
            // A missing, blank or unparsable usetoken value gives false.
            serverInfo.UseToken = bool.TryParse(Get(connection, environment, "usetoken", skipOverrides), out bool useToken) ? useToken : false;
            return serverInfo;
        }

        /// <summary>
        /// Lists only the environment names of the base configuration, including DEFAULT if
        /// present; environments that exist only as overrides are not returned, and an unknown
        /// connection or an unloaded configuration gives an empty array.
        /// </summary>
        public static string[] GetEnvironmentsForConnection(string connection)
        {
            if (_defaultConfiguration == null || !_defaultConfiguration.ContainsKey(connection))
            {
                return new string[0];
            }
            return _defaultConfiguration[connection].Keys.ToArray();
        }

        /// <summary>
        /// Returns the shared dictionary itself, so callers who change it alter the manager's
        /// state; it is null when the last parsed JSON lacked endpoints or failed to parse.
        /// </summary>
        public static Dictionary<string, string> GetConnectionTestEndpoints()
        {
            return _connectionTestEndpoints;
        }

        /// <summary>
        /// Lookup order is the override layer, then the base configuration, and within each the
        /// requested environment before DEFAULT, so an override under DEFAULT beats a base value
        /// for the exact environment. Example: with override Zephyr/DEFAULT/username = a and base
        /// Zephyr/PROD/username = b, Get("Zephyr", "PROD", "username") returns a.
        /// </summary>
        private static string Get(string connection, string environment, string key, bool skipOverrides = false)
        {
            try
            {
                if (_localOverridesConfiguration != null && !skipOverrides)
                {
                    string overrideResult = Get(_localOverridesConfiguration, connection, environment, key);
                    if (!string.IsNullOrWhiteSpace(overrideResult))
                        return overrideResult;
                }
            }
            catch (Exception) {; }
            // Exceptions from the override lookup, such as a null connection or environment, are
            // ignored and the base is tried; a null base configuration throws inside the call and
            // is reported as null.
            try
            {
                return Get(_defaultConfiguration, connection, environment, key);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Falls back from the requested environment to DEFAULT within this one configuration only.
        /// An unknown connection gives null, and a null configuration throws, which the caller
        /// catches.
        /// </summary>
        private static string Get(Dictionary<string, Dictionary<string, Dictionary<string, string>>> configuration, string connection, string environment, string key)
        {
            if (configuration.TryGetValue(connection, out Dictionary<string, Dictionary<string, string>> allParamsForConnectionType))
            {
                string specificResult = Get(allParamsForConnectionType, environment, key);
                if (!string.IsNullOrWhiteSpace(specificResult))
                    return specificResult;
                return Get(allParamsForConnectionType, DEFAULT_KEY, key);
            }
            return null;
        }

        /// <summary>
        /// Blank values count as missing, so a whitespace value in an environment lets the DEFAULT
        /// value show through.
        /// </summary>
        private static string Get(Dictionary<string, Dictionary<string, string>> allParamsForConnectionType, string environment, string key)
        {
            if (allParamsForConnectionType.TryGetValue(environment, out Dictionary<string, string> allParamsForEnvironment) &&
                allParamsForEnvironment.TryGetValue(key, out string resultValue) &&
                !string.IsNullOrWhiteSpace(resultValue))
            {
                return resultValue;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// A missing or unreadable file gives an empty string, never null, so callers test the
        /// result with IsNullOrWhiteSpace.
        /// </summary>
        private static string ReadLocalConfigurationFile(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    return File.ReadAllText(path);
                }
                else
                {
                    return string.Empty;
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The one-second timeout bounds the wait in GetResponse; any failure, including timeouts
        /// and HTTP errors, yields an empty string, which the constructor treats as no web
        /// configuration.
        /// </summary>
        private static string LoadWebConfigurationFile(string url)
        {
            try
            {
                var content = string.Empty;
                var req = WebRequest.Create(url);
                req.Timeout = 1000; //1000 milliseconds = 1 second
                var resp = req.GetResponse();
                using (var stream = resp.GetResponseStream())
                {
                    content = new StreamReader(stream).ReadToEnd();
                }
                resp.Close();
                return content;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// A missing resource makes GetManifestResourceStream return null; the StreamReader
        /// constructor then throws, and the catch yields an empty string.
        /// </summary>
        private static string ReadConfigurationFileFromRecources(string resource)
        {
            try
            {
                using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resource))
                using (StreamReader reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the version, the configuration rebuilt with case-insensitive comparers at all
        /// three levels, and the endpoints. An inactive document, a missing version, or any
        /// exception, such as malformed JSON, a null Configuration, or two keys that differ only by
        /// case, gives ("0.0.0", null, null).
        /// </summary>
        private static (string neededVersionValue,
                        Dictionary<string, Dictionary<string, Dictionary<string, string>>>,
                        Dictionary<string, string>) DeserializeJsonConfiguration(string json)
        {
            try
            {
                ServerInfoSerializationHelper helper = JsonConvert.DeserializeObject<ServerInfoSerializationHelper>(json);
                if (helper.Active && !string.IsNullOrEmpty(helper.Version))
                {
                    return (helper.Version, helper.Configuration.
                    Select(x => new KeyValuePair<string, Dictionary<string, Dictionary<string, string>>>(x.Key, x.Value.
                        Select(a => new KeyValuePair<string, Dictionary<string, string>>(a.Key, new Dictionary<string, string>(a.Value, StringComparer.InvariantCultureIgnoreCase)))
                        .ToDictionary(y => y.Key, y => y.Value, StringComparer.InvariantCultureIgnoreCase))).
                    ToDictionary(x => x.Key, x => x.Value, StringComparer.InvariantCultureIgnoreCase), helper.ConnectionTestEndpoints);
                }
            }
            catch (Exception) {; }
            return ("0.0.0", null, null);
        }

        /// <summary>
        /// Adds or replaces one override, creating case-insensitive dictionaries for a new
        /// connection or environment. Blank values are ignored, so this method cannot clear an
        /// override or set it to empty.
        /// </summary>
        public static void AddOrEditLocalConfigurationKey(string connection, string environment, string key, string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return;
            if (!_localOverridesConfiguration.TryGetValue(connection, out Dictionary<string, Dictionary<string, string>> allParamsForConnectionType))
            {
                allParamsForConnectionType = new Dictionary<string, Dictionary<string, string>>(StringComparer.InvariantCultureIgnoreCase);
                _localOverridesConfiguration.Add(connection, allParamsForConnectionType);
            }

            if (!allParamsForConnectionType.TryGetValue(environment, out Dictionary<string, string> allParamsForEnvironment))
            {
                allParamsForEnvironment = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                allParamsForConnectionType.Add(environment, allParamsForEnvironment);
            }

            if (!allParamsForEnvironment.ContainsKey(key))
            {
                allParamsForEnvironment.Add(key, value);
            }
            else
            {
                allParamsForEnvironment[key] = value;
            }
        }
    }
}
