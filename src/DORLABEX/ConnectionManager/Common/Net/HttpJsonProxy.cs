/*
 * Posts JSON to a base URL joined with a method name and turns the reply into T with Json.NET.
 * Post sends the request and, on any exception, stores its message in Error and rethrows. SafePost
 * wraps Post, turning a failure into a log message, a default result and a null response text.
 * Subclasses set the URL through the constructor or through Initialize, which must run before the
 * first post.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using DORLABEX.ConnectionManager.Common.Loggers;

namespace DORLABEX.ConnectionManager.Common.Net
{
    public class HttpJsonProxy
    {
        /// <summary>
        /// Read on each request; volatile, so a URL changed by Initialize on one thread is seen by
        /// posts on other threads.
        /// </summary>
        private volatile string _url;
        private readonly TrafficLogger _logger;

        protected TrafficLogger Logger
        {
            get { return _logger; }
        }

        public string Error { get; protected set; }

        public HttpJsonProxy(string url, TrafficLogger logger = null)
            : this(logger)
        {
            Initialize(url);
        }

        public HttpJsonProxy(TrafficLogger logger = null)
        {
            _logger = logger;
        }

        protected void Initialize(string url)
        {
            _url = url;
        }

        /// <summary>
        /// On failure it returns default(T), such as null for a reference type or 0 for int, and
        /// sets jsonResponse to null. The log message uses the Error text that Post recorded, and
        /// goes to the traffic logger when one was given, otherwise to ErrorLogger together with
        /// the exception.
        /// </summary>
        protected T SafePost<T>(string method, string jsonRequest, out string jsonResponse)
        {
            try
            {
                return Post<T>(method, jsonRequest, out jsonResponse);
            }
            catch (Exception ex)
            {
                string message = String.Format("Unable to post \"{0}\" request: \"{1}\". Reason: {2}",
                    method, jsonRequest, Error);

                if (_logger != null)
                {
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
            // Cleared first so that Error reflects only this call.
            Error = null;

            try
            {
                // The method name is appended with no separator, so _url must already end with
                // whatever separator the service expects.
                var request = (HttpWebRequest)HttpWebRequest.Create(String.Format("{0}{1}", _url, method));

                request.Method = "POST";

                var data = new UTF8Encoding().GetBytes(jsonRequest);

                request.ContentLength = data.Length;
                request.ContentType = "application/json";

                using (var stream =  request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }

                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    using (var reader = new StreamReader(response.GetResponseStream()))
                    {
                        jsonResponse = reader.ReadToEnd();

                        // A reply that Json.NET cannot turn into T also lands in the catch below
                        // and sets Error.
                        return JsonConvert.DeserializeObject<T>(jsonResponse);
                    }
                }
            }
            catch (Exception ex)
            {
                Error = ex?.Message;

                // A bare throw keeps the original stack trace for SafePost or another caller.
                throw;
            }
        }
    }
}
