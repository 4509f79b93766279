/*
 * Posts JSON bodies over HTTP and deserializes the JSON replies with Json.NET for subclasses. Post
 * reports a failure by throwing and storing its message in Error. SafePost turns any failure into
 * a log entry, a null response text and default(T). Logging goes through the optional
 * TrafficLogger, with the shared ErrorLogger as fallback.
 */
using Newtonsoft.Json;
using DradaVo.ConnectionManager.Common.Loggers;
using System;
using System.IO;
using System.Net;
using System.Text;

namespace DradaVo.ConnectionManager.Common.Net
{
    public class HttpJsonProxy
    {
        public HttpJsonProxy(string url, TrafficLogger logger = null)
        {
            _url = url;
            _logger = logger;
        }

        protected T SafePost<T>(string method, string jsonRequest, out string jsonResponse)
        {
            try
            {
                var response = Post<T>(method, jsonRequest, out jsonResponse);
                return response;
            }
            catch (Exception ex)
            {
                var message = $"Unable to post \"{method}\" request: \"{jsonRequest}\". Reason: {Error}";
                if (_logger != null)
                {
                    // AppendError also forwards the message to the connection manager's log
                    // listeners; the fallback keeps the exception details.
                    _logger.AppendError(message);
                }
                else
                {
                    ErrorLogger.Instance.Append(message, ex);
                }
            }
            jsonResponse = null;
            return default(T);
        }

        protected T Post<T>(string method, string jsonRequest, out string jsonResponse)
        {
            // Clears both properties so they reflect only this call.
            Error = null;
            ResponseError = null;
            try
            {
                // The method is appended with no separator, so a base ending in "/" plus "status"
                // forms "/status", while a base without the slash fuses the two segments.
                var apiTestRequest = (HttpWebRequest)WebRequest.Create($"{_url}{method}");
                apiTestRequest.Method = "POST";
                byte[] dataBytes = new UTF8Encoding().GetBytes(jsonRequest);
                // The length counts encoded bytes, not characters, so non-ASCII text still matches
                // the body.
                apiTestRequest.ContentLength = dataBytes.Length;
                apiTestRequest.ContentType = "application/json";
                using (var stream = apiTestRequest.GetRequestStream())
                {
                    stream.Write(dataBytes, 0, dataBytes.Length);
                }
                // GetResponse throws WebException for error status codes, so those go to the catch
                // and no body is read.
                using (var response = (HttpWebResponse)apiTestRequest.GetResponse())
                {
                    using (var sr = new StreamReader(response.GetResponseStream()))
                    {
                        jsonResponse = sr.ReadToEnd();
                        // A reply that is not valid JSON for T throws here and is handled like a
                        // transport failure.
                        return JsonConvert.DeserializeObject<T>(jsonResponse);
                    }
                }
            }
            catch (Exception ex)
            {
                // `throw;` rethrows with the original stack trace after recording the message.
                Error = ex?.Message;
                throw;
            }
        }

        protected TrafficLogger Logger => _logger;

        public string Error { get; protected set; }
        public string ResponseError { get; protected set; }

        private readonly string _url;
        private readonly TrafficLogger _logger;
    }
}
