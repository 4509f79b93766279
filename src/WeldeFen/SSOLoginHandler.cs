using System;
using System.Net;
using CommonUtility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WeldeFen
{
    /// <summary>
    /// Signs in to SSO directly with a username and password (and, on the second try, the
    /// two-factor code), asking SSO to make the application's credentials in the same call, as
    /// the SSO proxy's makeCredentials does for a token. Result code -32100 means a two-factor code
    /// is required.
    /// </summary>
    public class SSOLoginHandler
    {
        // The application key the connection manager (DradaVo.ConnectionManager) signs in to SSO with.
        private const string ApplicationKey = "YOUR_APP_KEY";

        public string Credentials { get; private set; }
        public string DeviceId { get; private set; }
        public int ResultCode { get; private set; }
        public string ResultMessage { get; private set; }

        /// <summary>
        /// True when SSO returned credentials. Otherwise ResultCode and ResultMessage carry SSO's
        /// error, or -1 and the exception message when SSO could not be reached.
        /// </summary>
        public bool Connect(string ssoURL, string username, string password, string deviceIds, string tfaCode, ProxySettings proxySettings)
        {
            Credentials = null;
            DeviceId = null;
            ResultCode = 0;
            ResultMessage = null;

            var request = new JObject(
                new JProperty("username", username),
                new JProperty("password", password),
                new JProperty("requests", new JArray(new JObject(new JProperty("permissions", ApplicationKey)))));
            if (!string.IsNullOrEmpty(deviceIds))
                request.Add("deviceId", deviceIds);
            if (!string.IsNullOrEmpty(tfaCode))
                request.Add("otp", tfaCode);

            try
            {
                JObject response;
                using (var client = new WebClient())
                {
                    if (proxySettings != null)
                        client.Proxy = proxySettings.CreateProxy();
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";
                    response = JObject.Parse(client.UploadString(ssoURL.TrimEnd('/') + "/makeCredentials", request.ToString(Formatting.None)));
                }

                var error = response["error"] as JObject;
                if (error != null && (error["code"] != null || error["message"] != null))
                {
                    int code;
                    ResultCode = int.TryParse((string)error["code"], out code) ? code : -1;
                    ResultMessage = (string)error["message"];
                    return false;
                }

                Credentials = (string)response.SelectToken("result.data[0].credentials");
                DeviceId = (string)response.SelectToken("result.deviceId");
                if (string.IsNullOrEmpty(Credentials))
                {
                    ResultCode = -1;
                    ResultMessage = (string)response.SelectToken("result.data[0].message") ?? "No credentials returned";
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                ResultCode = -1;
                ResultMessage = ex.Message;
                return false;
            }
        }
    }
}
