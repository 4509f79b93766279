using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using DORLABEX.CScreen.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ServerInfoConfigurations;
using ValraTix;

namespace CommonUtility
{
    /// <summary>
    /// The connection tests the settings dialogs run before they store connection parameters, and
    /// the SSO credentials a restart signs in with. The settings themselves are kept by
    /// FSSettingsManager.cs.
    /// </summary>
    public partial class FSSettingsManager
    {
        // The application key the connection manager (DradaVo.ConnectionManager) signs in to SSO with.
        private const string ApplicationKey = "YOUR_APP_KEY";
        private const int ZETestTimeout = 30000;

        private static readonly RenviRio.Logger ourTestLogger = RenviRio.LoggerFactory.GetLogger(typeof(FSSettingsManager));

        public event ConnectionTestedResult FSConnectionTested;
        public event ConnectionTestedResult ZEConnectionTested;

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
                ourTestLogger.error("Unable to generate credentials: " + ex.Message);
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
                    ourTestLogger.info($"{Source}: connection test {result}: {message}");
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
                ourTestLogger.info($"{source}: ZE connection test {(passed ? "passed" : "failed")}: {message}");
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
