/*
 * Asks a routing server for a stream connection by POSTing the username, key and cbid as form
 * fields to "/getstreamconnection". It tries the main URL up to three times, then the backup URL
 * up to three times if that URL differs from the main one ignoring case. A successful JSON
 * response passes the connection address and protocols to OnSuccessfulRoutingResponse; if every
 * attempt fails, or the server returns error code -1 or -2, OnRoutingFailure is invoked instead.
 * InvokeCmRouting ignores calls while a previous run is still in progress.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using RenviRio;
using fastJSON;

namespace com.dallezo.jmafkit.marketcenter
{
    public class CmRouting
    {
        /// <summary>
        /// A single static client is shared by all instances and requests.
        /// </summary>
        private static readonly HttpClient httpClient = new HttpClient();

        private readonly string myServerUrl;
        private readonly string myBackupServerUrl;
        private readonly string myUsername;
        private readonly string myKey;
        private readonly long myCbid;
        public Action<string, string> OnSuccessfulRoutingResponse;
        public Action<string> OnRoutingFailure;
        private bool myCmRoutingRequestInProgress;
        private volatile bool myRequestTimedOut;
        private const int CM_ROUTING_ERROR_NOT_AUTHORIZED = -1;
        private const int CM_ROUTING_ERROR_NOT_ENABLED  = -2;

        private static readonly Logger logger = LoggerFactory.GetLogger(typeof(CmRouting));

        public CmRouting(string serverUrl, string backupServerUrl, string username, string key, long cbid)
        {
            // The trailing slash is trimmed, so appending "/getstreamconnection" does not produce
            // a double slash.
            myServerUrl = serverUrl?.TrimEnd('/');
            myBackupServerUrl = backupServerUrl?.TrimEnd('/');
            myUsername = username;
            myKey = key;
            myCbid = cbid;
        }

        public void InvokeCmRouting()
        {
            if (myCmRoutingRequestInProgress)
                return; // Ignore if already marked as in-progress
            myCmRoutingRequestInProgress = true;
            // The task is not awaited, so InvokeCmRouting returns at once; the in-progress flag is
            // cleared when the run succeeds or fails.
            SendCmRoutingRequestAsync();
        }

        private async Task SendCmRoutingRequestAsync()
        {
            if (myServerUrl != null)
            {
                // Attempts follow one another with no delay, and each is limited by the 5-second
                // timeout in SendRequestAsync.
                for (int attempt = 0; attempt < 3; attempt++)
                {
                    logger.info($"[Main] Attempt {attempt + 1} to {myServerUrl}");
                    if (await SendRequestAsync(myServerUrl + "/getstreamconnection"))
                    {
                        myCmRoutingRequestInProgress = false;
                        return;
                    }
                }
            }

            // The backup is also tried when the main URL is null; it is skipped when it equals the
            // main URL ignoring case, so the same server is not tried three more times.
            if (myBackupServerUrl != null && !string.Equals(myServerUrl, myBackupServerUrl, StringComparison.OrdinalIgnoreCase))
            {
                for (int attempt = 0; attempt < 3; attempt++)
                {
                    logger.info($"[Backup] Attempt {attempt + 1} to {myBackupServerUrl}");
                    if (await SendRequestAsync(myBackupServerUrl + "/getstreamconnection"))
                    {
                        myCmRoutingRequestInProgress = false;
                        return;
                    }
                }
            }

            logger.error("CmRouting: All attempts failed.");
            OnRoutingFailure?.Invoke("All attempts to retrieve ELJ address from CM server failed.");
            myCmRoutingRequestInProgress = false; // Reset flag on failure
        }

        protected virtual async Task<bool> SendRequestAsync(string urlString)
        {
            try
            {
                var values = new Dictionary<string, string>
                {
                    { "username", myUsername },
                    { "key", myKey },
                    { "cbid", myCbid.ToString() }
                };

                using (var content = new FormUrlEncodedContent(values))
                {
                    var tokenSource = new CancellationTokenSource();
                    // After 5000 ms the token cancels PostAsync, which then throws; the catch
                    // below logs the exception and returns false, so the attempt counts as failed.
                    tokenSource.CancelAfter(5000);
                    using (var response = await httpClient.PostAsync(urlString, content, tokenSource.Token))
                    {
                        if (tokenSource.IsCancellationRequested)
                        {
                            logger.error("Request timed out.");
                            tokenSource.Dispose();
                            return false;
                        }
                        
                        tokenSource.Dispose();
                        if (response.IsSuccessStatusCode)
                        {
                            var responseString = await response.Content.ReadAsStringAsync();
                            // Returns true only when HandleCmRoutingResponse accepts the body,
                            // either as a success or as an error that stops retrying.
                            return responseString != null && HandleCmRoutingResponse(responseString);
                        }
                        else
                        {
                            logger.error($"Server returned non-success status code: {response.StatusCode}");
                            return false;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                logger.error("Exception during POST request", e);
                return false;
            }
        }

        private bool HandleCmRoutingResponse(string response)
        {
            try
            {
                // The cast throws if the JSON root is not an object, and the catch below turns
                // that into a failed attempt.
                var jsonResponse = (Dictionary<string, object>)JSON.Instance.Parse(response);

                if (jsonResponse.ContainsKey("success") && (bool)jsonResponse["success"])
                {
                    var connection = (Dictionary<string, object>)jsonResponse["connection"];
                    var address = connection["address"]?.ToString();
                    var protocols = connection["protocols"]?.ToString();
                    
                    OnSuccessfulRoutingResponse?.Invoke(address, protocols);
                    return true;
                }
                else
                {
                    var errorDict  = (Dictionary<string, object>)jsonResponse["error"];
                    // An error without a code is treated as -1, so it stops retrying and is
                    // reported through OnRoutingFailure.
                    var errorCode = errorDict.ContainsKey("code") ? Convert.ToInt32(errorDict["code"]) : CM_ROUTING_ERROR_NOT_AUTHORIZED;
                    var errorMessage = errorDict.ContainsKey("message") ? errorDict["message"]?.ToString() : "Unknown error";
                    logger.error($"CM Routing request returned error({errorCode}): {errorMessage}");
                    
                    // These errors count as handled: they are reported through OnRoutingFailure,
                    // and returning true stops all retries.
                    if (errorCode == CM_ROUTING_ERROR_NOT_AUTHORIZED || errorCode == CM_ROUTING_ERROR_NOT_ENABLED) // Not authorized or not enabled
                    {
                        OnRoutingFailure?.Invoke($"CM Routing request returned error({errorCode}): {errorMessage}");
                        return true;
                    }
                    // Any other error code returns false, so the caller goes on to the next
                    // attempt.
                    return false;
                }
            }
            catch (Exception e)
            {
                logger.error($"Error processing cm routing response: {response}", e);
                return false;
            }
        }
    }
}
