/*
 * Resolves settings for a named connection from two layers of connection → environment → key
 * tables, all matched case-insensitively. The default layer is parsed once from an embedded JSON
 * resource in the static constructor. The override layer is read from settings services through
 * Helpers.ReadFileConfiguration and refreshed on every GetServerInfo call. Each key is asked of
 * the overrides first and then of the defaults, and within each layer the requested environment is
 * tried before the DEFAULT entry. Read, parse and lookup failures end as empty text or null rather
 * than exceptions.
 */
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common.Processors;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using CommonUtility;

namespace DORLABEX.ConnectionManager.ServerInfoConfigurations
{
    public static class ServerInfoConfigurationManager
    {
        private const string WEB_CONFIGURATION_FILE_URL = "https://download.vendor.example/products/install";
        private const string CONFIGURATION_FILE_NAME = "DordazoServerInfoConfig.json";
        private const string DEBUG_CONFIGURATION_FILE_NAME = "DebugDordazoServerInfoConfig.json";
        private const string RESOURCE_FILE = "ServerInfoConfigurations.Resources.DordazoServerInfoConfig.json";
        /// <summary>
        /// Fallback environment name inside each connection. It is also the only environment under
        /// which local overrides are stored.
        /// </summary>
        public const string DEFAULT_KEY = "DEFAULT";

        /// <summary>
        /// Null when the resource is missing, unreadable, malformed or not Active. Lookups against
        /// a null table throw inside Get and are caught as a miss.
        /// </summary>
        private static Dictionary<string, Dictionary<string, Dictionary<string, string>>> _defaultConfiguration;
        /// <summary>
        /// Entries are only added or replaced, never removed, so overrides collected by earlier
        /// GetServerInfo calls persist.
        /// </summary>
        private static Dictionary<string, Dictionary<string, Dictionary<string, string>>> _localOverridesConfiguration = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>(System.StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Set to ZeroConfiguration by the static constructor whether or not the resource loads,
        /// and copied into every ServerInfo.
        /// </summary>
        private static ServerInfoConfigurationSource _defaultConfigurationSource;

        /// <summary>
        /// Runs once before first use. _defaultConfiguration has no initializer, so the guard is
        /// true here and the embedded resource is read and parsed a single time.
        /// </summary>
        static ServerInfoConfigurationManager()
        {
            string resource = string.Empty;

            if (_defaultConfiguration == null || !_defaultConfiguration.Keys.Any())
            {
                _defaultConfigurationSource = ServerInfoConfigurationSource.ZeroConfiguration;
                resource = ReadConfigurationFileFromRecources(RESOURCE_FILE);
                // A failed read yields an empty string and leaves _defaultConfiguration null.
                if (!string.IsNullOrWhiteSpace(resource))
                {
                    _defaultConfiguration = DeSerializeJsonConfiguration(resource);
                }
            }
        }

        /// <summary>
        /// Builds a ServerInfo for one connection and environment. Each missing key leaves its
        /// property null, and an unknown or null connection yields an object with only Source set.
        /// </summary>
        public static ServerInfo GetServerInfo(string connection, string environment)
        {
            if (string.IsNullOrWhiteSpace(environment))
            {
                // The tables ignore case, so "Default" matches DEFAULT_KEY entries and a blank
                // environment reads the DEFAULT values directly.
                environment = "Default";
            }

            // Blocks on up to three settings reads, each allowed about five seconds, before any
            // lookup is made.
            LoadLocalOveride();

            ServerInfo result = new ServerInfo
            {
                Source = _defaultConfigurationSource
            };

            result.Url = Get(connection, environment, "url");
            // Port stays null unless the text parses as an int. An override "0", stored when
            // OverrideSSO is set but the record has no port, parses to 0 and hides any default
            // port.
            if (int.TryParse(Get(connection, environment, "port"), out int port))
            {
                result.Port = port;
            }
            result.Protocol = Get(connection, environment, "protocol");
            result.Username = Get(connection, environment, "username");
            result.Password = Get(connection, environment, "password");
            result.ClientID = Get(connection, environment, "clientid");
            result.Token = Get(connection, environment, "token");
            result.SSODeviceIds = Get(connection, environment, "ssoDeviceIds");
            result.ProxySettings = ProxySettings.Deserialize(Get(connection, environment, "proxySettings"));
            result.OtpCode = Get(connection, environment, "otpCode");
            result.DeviceId = Get(connection, environment, "deviceId");
            // Enum.TryParse accepts member names or numeric text. On failure, including null text,
            // the property keeps its default enum value.
            if (Enum.TryParse(Get(connection, environment, "serverConnectionType"), out EServerConnectionType type))
            {
                result.ServerConnectionType = type;
            }

            return result;
        }

        /// <summary>
        /// A non-blank override wins, otherwise the default table answers. Any exception in either
        /// layer, such as a null connection key or a null default table, counts as a miss rather
        /// than an error.
        /// </summary>
        private static string Get(string connection, string environment, string key)
        {
            try
            {
                if (_localOverridesConfiguration != null)
                {
                    string value = Get(_localOverridesConfiguration, connection, environment, key);
                    if (!string.IsNullOrWhiteSpace(value))
                    {
                        return value;
                    }
                }
            }
            catch (Exception) { }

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
        /// Within one connection the requested environment is tried first, then DEFAULT_KEY. For
        /// example, with environment "Prod" and url present only under DEFAULT, the DEFAULT url is
        /// returned.
        /// </summary>
        private static string Get(
            Dictionary<string, Dictionary<string, Dictionary<string, string>>> configuration,
            string connection,
            string environment,
            string key)
        {
            if (configuration.TryGetValue(connection, out Dictionary<string, Dictionary<string, string>> allParamsForConnectionType))
            {
                //first task environment specific key
                var value = Get(allParamsForConnectionType, environment, key);
                if (!string.IsNullOrWhiteSpace(value)) return value;

                //next try to get key that is environment agnostic
                return Get(allParamsForConnectionType, DEFAULT_KEY, key);
            }
            // An unknown connection returns null, which lets the caller fall through to the next
            // layer.
            return null;
        }

        /// <summary>
        /// A value is returned only when the environment and the key both exist and the stored
        /// value is not blank. Blank stored values count as absent, so DEFAULT or the next layer
        /// can supply them.
        /// </summary>
        private static string Get(
            Dictionary<string, Dictionary<string, string>> allParamsForConnectionType,
            string environment,
            string key)
        {
            if (allParamsForConnectionType.TryGetValue(environment, out Dictionary<string, string> paramsForEnv)
                && paramsForEnv.TryGetValue(key, out string value)
                && !string.IsNullOrWhiteSpace(value))
            {
                return value;
            }
            return null;
        }

        /// <summary>
        /// Returns the file text, or an empty string when the file does not exist or reading it
        /// throws.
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
        /// Requests the URL with a one-second timeout. Any failure, including an HTTP error status
        /// that GetResponse raises as WebException, yields an empty string.
        /// </summary>
        private static string LoadWebConfigurationFile(string url)
        {
            try
            {
                string result = string.Empty;

                WebRequest req = WebRequest.Create(url);
                req.Timeout = 1000;
                WebResponse response = req.GetResponse();
                using (Stream responseStream = response.GetResponseStream())
                {
                    result = new StreamReader(responseStream).ReadToEnd();
                }
                response.Close();

                return result;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The manifest name is prefixed with the assembly name, for example
        /// "&lt;AssemblyName&gt;.ServerInfoConfigurations.Resources.DordazoServerInfoConfig.json".
        /// A missing resource makes the reader throw, which returns an empty string.
        /// </summary>
        private static string ReadConfigurationFileFromRecources(string resource)
        {
            try
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                string nameSpace = assembly.GetName().Name;
                using (Stream stream = assembly.GetManifestResourceStream(nameSpace + "." + resource))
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
        /// Rebuilds every level of the parsed dictionaries with OrdinalIgnoreCase, since Newtonsoft
        /// fills them with default case-sensitive comparers. The result is null when the JSON is
        /// invalid, Active is false, or Configuration or an environment entry is null. It is also
        /// null when two keys differ only by case, such as "url" and "URL" under one environment,
        /// because the rebuild then throws and the exception is swallowed.
        /// </summary>
        private static Dictionary<string, Dictionary<string, Dictionary<string, string>>> DeSerializeJsonConfiguration(string json)
        {
            try
            {
                ServerInfoSerializationDto serverInfoSerializationDto = JsonConvert.DeserializeObject<ServerInfoSerializationDto>(json);
                if (serverInfoSerializationDto.Active)
                {
                    return serverInfoSerializationDto
                        .Configuration
                        .Select(c =>
                           new KeyValuePair<string, Dictionary<string, Dictionary<string, string>>>(
                               c.Key,
                               c.Value.Select(a => new KeyValuePair<string, Dictionary<string, string>>(
                                   a.Key,
                                   new Dictionary<string, string>(a.Value, System.StringComparer.OrdinalIgnoreCase))).ToDictionary(x => x.Key, x => x.Value, System.StringComparer.OrdinalIgnoreCase))).ToDictionary(x => x.Key, x => x.Value, System.StringComparer.OrdinalIgnoreCase);

                }
            }
            catch (Exception)
            {

            }
            return null;
        }

        /// <summary>
        /// Reads three settings records and copies selected fields into the overrides under
        /// DEFAULT_KEY. Zephyr gets username, password and token, while CScreen and IPA get
        /// username and password. The url, plus the port for Zephyr, is copied only when the
        /// record's OverrideSSO field is a true boolean. Each read blocks on .Result, and a null
        /// service after a timeout skips that record.
        /// </summary>
        private static void LoadLocalOveride()
        {
            string environment = DEFAULT_KEY;

            using (XLReadZephyrSettings data = new XLReadZephyrSettings())
            {
                // The using statement accepts a null service and disposes the service that
                // ReadFileConfiguration hands over.
                using (var svc = Helpers.ReadFileConfiguration(data).Result)
                {
                    if (svc != null)
                    {
                        // The response record is read field by field through RpData. Absent fields
                        // pass null, which AddOrEditLocalConfigurationKey ignores.
                        var responseData = new TVarRecordView(((NodeSvcLink)svc).RpData);
                        // A missing, non-bool or false OverrideSSO leaves url and port to come
                        // from the default table.
                        if (responseData.TryGetValue("OverrideSSO", out TVarView @overrideSSO) && @overrideSSO.IsBool && @overrideSSO.GetBool())
                        {
                            AddOrEditLocalConfigurationKey("Zephyr", environment, "url", responseData.TryGetValue("url", out TVarView v) ? v.GetString() : null);
                            // A missing port becomes the text "0". It is not blank, so it is
                            // stored as an override.
                            AddOrEditLocalConfigurationKey("Zephyr", environment, "port", (responseData.TryGetValue("port", out v) ? v.GetInt() : 0).ToString());
                        }
                        // Credentials are copied regardless of OverrideSSO, with the record's
                        // "user" field mapped to the "username" key.
                        AddOrEditLocalConfigurationKey("Zephyr", environment, "username", responseData.TryGetValue("user", out TVarView user) ? user.GetString() : null);
                        AddOrEditLocalConfigurationKey("Zephyr", environment, "password", responseData.TryGetValue("password", out TVarView password) ? password.GetString() : null);
                        // The record's SSOToken field is stored under the "token" key.
                        AddOrEditLocalConfigurationKey("Zephyr", environment, "token", responseData.TryGetValue("SSOToken", out TVarView token) ? token.GetString() : null);
                    }
                }

                using (XLReadCScreenSettings data2 = new XLReadCScreenSettings())
                {
                    using (var svc = Helpers.ReadFileConfiguration(data2).Result)
                    {
                        if (svc != null)
                        {
                            var responseData = new TVarRecordView(((NodeSvcLink)svc).RpData);
                            if (responseData.TryGetValue("OverrideSSO", out TVarView @overrideSSO) && @overrideSSO.IsBool && @overrideSSO.GetBool())
                            {
                                AddOrEditLocalConfigurationKey("CScreen", environment, "url", responseData.TryGetValue("url", out TVarView v) ? v.GetString() : null);
                            }
                            AddOrEditLocalConfigurationKey("CScreen", environment, "username", responseData.TryGetValue("user", out TVarView user) ? user.GetString() : null);
                            AddOrEditLocalConfigurationKey("CScreen", environment, "password", responseData.TryGetValue("password", out TVarView password) ? password.GetString() : null);
                        }
                    }

                    using (XLReadCScreenSettings data1 = new XLReadCScreenSettings( ))
                    {
                        using (var svc = Helpers.ReadFileConfiguration(data1).Result)
                        {
                            if (svc != null)
                            {
                                var responseData = new TVarRecordView(((NodeSvcLink)svc).RpData);
                                if (responseData.TryGetValue("OverrideSSO", out TVarView @overrideSSO) && @overrideSSO.IsBool && @overrideSSO.GetBool())
                                {
                                    AddOrEditLocalConfigurationKey("IPA", environment, "url", responseData.TryGetValue("url", out TVarView v) ? v.GetString() : null);
                                }
                                AddOrEditLocalConfigurationKey("IPA", environment, "username", responseData.TryGetValue("user", out TVarView user) ? user.GetString() : null);
                                AddOrEditLocalConfigurationKey("IPA", environment, "password", responseData.TryGetValue("password", out TVarView password) ? password.GetString() : null);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inserts or replaces one override, creating case-insensitive connection and environment
        /// tables on first use. Blank values return early and never erase an earlier override, so a
        /// password stored by one call survives a later call whose record lacks it.
        /// </summary>
        private static void AddOrEditLocalConfigurationKey(string connection, string environment, string key, string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return;

            if (!_localOverridesConfiguration.TryGetValue(connection, out Dictionary<string, Dictionary<string, string>> paramsForConnection))
            {
                paramsForConnection = new Dictionary<string, Dictionary<string, string>>(System.StringComparer.OrdinalIgnoreCase);
                _localOverridesConfiguration.Add(connection, paramsForConnection);
            }

            if (!paramsForConnection.TryGetValue(environment, out Dictionary<string, string> paramsForEnv))
            {
                paramsForEnv = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);
                paramsForConnection.Add(environment, paramsForEnv);
            }

            if (!paramsForEnv.ContainsKey(key))
            {
                paramsForEnv.Add(key, value);
            }
            else
            {
                paramsForEnv[key] = value;
            }
        }
    }
}
