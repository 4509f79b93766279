/*
 * Authenticates against an IPA server over HTTP, either with a username and password or by
 * checking an existing token, and reports server and transport failures as an
 * IPAAuthenticationResult rather than an exception. Both synchronous methods build a WebClientEx
 * with a 5-second timeout and POST to an endpoint derived from the base address. They then map
 * error replies, transport errors, malformed replies and missing tokens to failure messages. The
 * async variants run the synchronous calls on a background thread and post the result through
 * MessageQueuePoster. The callback they post to sits in one shared field, which
 * CancelAsyncAuthentication clears.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using CommonUtility;
using DORLABEX.IPA.Interfaces;
using RenviRio;
using DalleZo.Utility;
using System.Collections;

namespace DORLABEX.IPA.Data
{
    /// <summary>
    /// Handles IPA authentication
    /// </summary>
    public class IPAAuthenticator : IIPAAuthenticator
    {
        /// <summary>
        /// One logger shared by all instances and by both the password and the token path.
        /// </summary>
        static private readonly Logger logger = LoggerFactory.GetLogger(typeof(IPAAuthenticator));

        /// <summary>
        /// Authenticate
        /// </summary>
        /// <param name="address"></param>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="proxySettings"></param>
        /// <returns></returns>
        public IIPAAuthenticationResult Authenticate(string address, string username, string password, ProxySettings proxySettings)
        {
            logger.info("Authenticating through username / password");
            
            //define http request
            WebClientEx webClient = new WebClientEx();
            if (proxySettings != null)
                webClient.Proxy = proxySettings.CreateProxy();

            // WebClientEx applies this to each WebRequest it creates in GetWebRequest, so a server
            // that does not answer within 5000 ms ends in a WebException handled below as a
            // communication error.
            webClient.Timeout = 5000;  // Set Timeout to 5 seconds
            webClient.KeepAlive = false;  // Turn off http connectionstatus

            if (!address.Trim().EndsWith("/"))
                address += "/openapi/authenticate";
            else
                address += "authenticate";

            // Built outside the try block, so a malformed address throws to the caller instead of
            // producing a failed result.
            Uri uri = new Uri(address);
            webClient.Headers[HttpRequestHeader.ContentType] = "application/json";
            webClient.Headers[HttpRequestHeader.Accept] = "application/json";

            Dictionary<string, string> requestVars = new Dictionary<string, string>();
            requestVars["userName"] = username;
            requestVars["password"] = password;

            // Serializes the two entries as a JSON object such as
            // {"userName":"...","password":"..."}, which becomes the POST body.
            string requestJson = fastJSON.JSON.Instance.ToJSON(requestVars);

            string response;
            try
            {
                // UploadData throws WebException for HTTP error statuses, which is why
                // server-reported failures are read from the exception below rather than from
                // response.
                byte[] data = webClient.UploadData(uri, "POST", Encoding.UTF8.GetBytes(requestJson));
                response = Encoding.UTF8.GetString(data);
            }
            catch (WebException e)
            {
                // ProtocolError means the server replied with an error status, so a body may be
                // available; other statuses such as timeouts or name resolution failures go
                // straight to the communication error.
                if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    string jsonerr;
                    try
                    {
                        jsonerr = new StreamReader(e.Response.GetResponseStream()).ReadToEnd();
                    }
                    catch
                    {
                        // If the error body cannot be read, the failure is reported as bad
                        // credentials without being logged.
                        return new IPAAuthenticationResult(false, "Wrong Username or Password", null);
                    }
                    logger.error("Login Error response:" + jsonerr);

                    if (!string.IsNullOrWhiteSpace(jsonerr))
                    {
                        try
                        {
                            // Expects a body like
                            // {"errorDetails":{"errorCode":...,"errorDescription":...}}; if the
                            // body is not a JSON object or errorDetails is not an object, the null
                            // access throws and the empty catch falls through to the status-code
                            // check.
                            var jsonResult = fastJSON.JSON.Instance.Parse(jsonerr) as Dictionary<string, object>;
                            if (jsonResult.ContainsKey("errorDetails"))
                            {
                                var errorDetails = jsonResult["errorDetails"] as Dictionary<string, object>;
                                string errorCode = errorDetails.ContainsKey("errorCode") ? errorDetails["errorCode"].ToString() : "";
                                string errorDescription = errorDetails.ContainsKey("errorDescription") ? errorDetails["errorDescription"].ToString() : "";
                                logger.error("Login error: " + errorCode + " (" + errorDescription + ")");
                                // The server's description becomes the message; it is an empty
                                // string when the field is absent.
                                return new IPAAuthenticationResult(false, errorDescription, null);
                            }
                        }
                        catch
                        {
                        }
                    }

                    logger.error("Login exception: " + e.ToString());
                    HttpWebResponse resp = e.Response as HttpWebResponse;
                    // Reached when the body held no usable errorDetails; a 401 maps to the
                    // credentials message, and any other status falls through to the generic
                    // communication error.
                    if (resp != null && resp.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        return new IPAAuthenticationResult(false, "Wrong Username or Password", null);
                    }
                }
                // The full exception text, stack trace included, becomes the message handed to the
                // caller.
                return new IPAAuthenticationResult(false, "Communication error: " + (e.ToString()), null);
            }
            catch (Exception ex)
            {
                logger.error("Login exception: " + ex.ToString());
                return new IPAAuthenticationResult(false, "Communication error: " + (ex.ToString()), null);
            }
            finally
            {
                // Runs on every return path above, including the early failure returns, and before
                // the response is parsed.
                webClient.Dispose();
            }

            Dictionary<string, object> jsonObj;
            try
            {
                // The as cast yields null when the reply is valid JSON but not an object; a parse
                // failure is reported together with the raw response text.
                jsonObj = fastJSON.JSON.Instance.Parse(response) as Dictionary<string, object>;
            }
            catch (Exception)
            {
                logger.error("Malformed authenticate response: " + response);
                return new IPAAuthenticationResult(false, "Authentication error: Malformaed response: " + response, null);
            }

            // Responses
            if (!jsonObj.ContainsKey("token") || string.IsNullOrEmpty(jsonObj["token"] as string))
            {
                // Lists the keys that did arrive, to show what the server sent instead of a token.
                logger.error("Did not receive token (" + string.Join(", ", jsonObj.Keys) + ")");
                return new IPAAuthenticationResult(false, "Authentication error: No Token received", null);
            }

            string token = jsonObj["token"] as string;

            // The earlier check rejects only null or empty strings; this one also rejects a token
            // made only of whitespace, such as " ".
            if (string.IsNullOrWhiteSpace(token))
            {
                logger.error("Received an empty token");
                return new IPAAuthenticationResult(false, "Authentication error: Empty Token received", null);
            }

            logger.info("Received Token");
            // Success carries an empty message and the token exactly as received.
            return new IPAAuthenticationResult(true, "", token);
        }

        /// <summary>
        /// AuthenticateToken
        /// </summary>
        /// <param name="address"></param>
        /// <param name="token"></param>
        /// <param name="proxySettings"></param>
        /// <returns></returns>
        public IIPAAuthenticationResult AuthenticateToken(string address, string token, ProxySettings proxySettings)
        {
            logger.info("Authenticating through token");

            //define http request
            WebClientEx webClient = new WebClientEx();
            if (proxySettings != null)
                webClient.Proxy = proxySettings.CreateProxy();

            webClient.Timeout = 5000;  // Set Timeout to 5 seconds 
            webClient.KeepAlive = false;  // Turn off http connectionstatus

            if (!address.Trim().EndsWith("/"))
                address += "/openapi/authenticateToken";
            else
                address += "authenticateToken";


            Uri uri = new Uri(address);
            webClient.Headers[HttpRequestHeader.ContentType] = "application/json";
            webClient.Headers[HttpRequestHeader.Accept] = "application/json";
            // The token travels only in the iceSSOToken header; the body is an empty string, so
            // UploadData sends zero bytes.
            webClient.Headers["iceSSOToken"] = token;

            string requestJson = "";

            string response;
            try
            {
                byte[] data = webClient.UploadData(uri, "POST", Encoding.UTF8.GetBytes(requestJson));
                response = Encoding.UTF8.GetString(data);
            }
            catch (WebException e)
            {
                // Logged here for every WebException and again below before the status check, so
                // protocol errors appear twice in the log.
                logger.error("Login exception: " + e.ToString());
                if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    string jsonerr;
                    try
                    {
                        jsonerr = new StreamReader(e.Response.GetResponseStream()).ReadToEnd();
                    }
                    catch
                    {
                        // Same fallback as the password path, worded for a token.
                        return new IPAAuthenticationResult(false, "Token not accepted", null);
                    }
                    logger.error("Login Error response:" + jsonerr);

                    if (!string.IsNullOrWhiteSpace(jsonerr))
                    {
                        try
                        {
                            var jsonResult = fastJSON.JSON.Instance.Parse(jsonerr) as Dictionary<string, object>;
                            if (jsonResult.ContainsKey("errorDetails"))
                            {
                                // Unlike Authenticate, this reply's errorDetails is read as an
                                // array and only its first entry is used. An empty array skips to
                                // the status check, and a missing or non-array value throws inside
                                // the try and is swallowed.
                                var errorDetails = jsonResult["errorDetails"] as ArrayList;
                                if (errorDetails.Count > 0)
                                {
                                    var errorInfo = errorDetails[0] as Dictionary<string, object>;
                                    string errorCode = errorInfo.ContainsKey("errorCode") ? errorInfo["errorCode"].ToString() : "";
                                    string errorDescription = errorInfo.ContainsKey("errorDescription") ? errorInfo["errorDescription"].ToString() : "";
                                    logger.error("Login error: " + errorCode + " (" + errorDescription + ")");
                                    return new IPAAuthenticationResult(false, errorDescription, null);
                                }
                            }
                        }
                        catch
                        {
                        }
                    }

                    logger.error("Login exception: " + e.ToString());
                    HttpWebResponse resp = e.Response as HttpWebResponse;
                    // A 401 without usable errorDetails is reported as an invalid token.
                    if (resp != null && resp.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        return new IPAAuthenticationResult(false, "Invalid Token", null);
                    }

                }
                return new IPAAuthenticationResult(false, "Communication error: " + (e.ToString()), null);
            }
            catch (Exception ex)
            {
                logger.error("Login exception: " + ex.ToString());
                return new IPAAuthenticationResult(false, "Communication error: " + (ex.ToString()), null);
            }
            finally
            {
                webClient.Dispose();
            }

            Dictionary<string, object> jsonObj;
            try
            {
                jsonObj = fastJSON.JSON.Instance.Parse(response) as Dictionary<string, object>;
            }
            catch (Exception)
            {
                logger.error("Malformed authenticate response: " + response);
                return new IPAAuthenticationResult(false, "Authentication error: Malformed response: " + response, null);
            }

            // Responses
            if (!jsonObj.ContainsKey("token") || string.IsNullOrEmpty(jsonObj["token"] as string))
            {
                logger.error("Did not receive token (" + string.Join(", ", jsonObj.Keys) + ")");
                return new IPAAuthenticationResult(false, "Authentication error: No Token Received", null);
            }

            logger.info("Verified authentication token");
            // The reply must contain a non-empty token, but the result carries the caller's token
            // rather than the one in the reply.
            return new IPAAuthenticationResult(true, "", token);
        }

        /// <summary>
        /// AuthenticateAsync
        /// </summary>
        /// <param name="address"></param>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="proxySettings"></param>
        /// <param name="callback"></param>
        public void AuthenticateAsync(string address, string username, string password, ProxySettings proxySettings, Action<IIPAAuthenticationResult> callback)
        {
            // Overwrites the single shared callback, so if another async call starts before this
            // one finishes, both results go to the newer callback.
            this.myCallback = callback;

            // Runs the blocking Authenticate call off the caller's thread; this method returns as
            // soon as the thread starts.
            var thread = new Thread(() =>
            {
                IIPAAuthenticationResult result = this.Authenticate(address, username, password, proxySettings);

                // Reads the field when authentication finishes, not when it started, so a
                // CancelAsyncAuthentication call in between suppresses the post.
                if (myCallback != null)
                    MessageQueuePoster.Post(myCallback, result);

                return;

            })
            {
                // A background thread does not keep the process alive if the application exits
                // during a request.
                IsBackground = true,
                Name = "IPAAuthThread"
            };

            thread.Start();
        }

        /// <summary>
        /// AuthenticateTokenAsync
        /// </summary>
        /// <param name="address"></param>
        /// <param name="token"></param>
        /// <param name="proxySettings"></param>
        /// <param name="callback"></param>
        public void AuthenticateTokenAsync(string address, string token, ProxySettings proxySettings, Action<IIPAAuthenticationResult> callback)
        {
            // Shares myCallback with AuthenticateAsync, so starting either kind of request
            // replaces the other's pending callback.
            this.myCallback = callback;

            var thread = new Thread(() =>
            {
                IIPAAuthenticationResult result = this.AuthenticateToken(address, token, proxySettings);

                if (myCallback != null)
                    MessageQueuePoster.Post(myCallback, result);

                return;

            })
            {
                IsBackground = true,
                Name = "IPAAuthThread"
            };

            thread.Start();
        }

        /// <summary>
        /// The one callback slot used by both async methods and cleared by cancellation.
        /// </summary>
        Action<IIPAAuthenticationResult> myCallback;

        /// <summary>
        /// CancelAsyncAuthentication
        /// </summary>
        public void CancelAsyncAuthentication()
        {
            // Does not stop the request or the thread; it only clears the callback, so a running
            // authentication still finishes and its result is dropped.
            this.myCallback = null;
        }

    }
}
