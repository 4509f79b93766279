using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CommonUtility;
using DalleZo.Utility;
using static CU.Core.Branding;
using DradaVo.ConnectionManager.Zephyr.Entities;

namespace DradaVo.ConnectionManager
{
    // Posts a form-encoded request to the current backend's api/adminMessages/list endpoint. The
    // request goes to the Zephyr server when a Zephyr session is in effect, otherwise to the SSO
    // server (if one is configured).
    //
    // One shared HttpClient handles every call. For the SSO path the iceSsoCookie is sent as a
    // per-request header, since the SSO cookie shouldn't be alive outside of our communication with
    // the SSO server.
    internal class NotificationsRequester
    {
        // Dependencies
        private readonly ConnectionManager myConnectionManager;

        // Cancel + timeout enforced via CancellationTokenSource passed to SendAsync. 10 seconds.
        private const int RequestTimeoutSeconds = 10;
        private const string NotificationsListEndpoint = "api/adminMessages/list";
        private const string SsoCookieName = "iceSsoCookie";

        // One client for the lifetime of the process. Each request is given a fully-formed URL
        // (server address + endpoint path), so no BaseAddress is configured here.
        //
        // HttpClient.Timeout is set to Timeout.InfiniteTimeSpan because the per-request 10 s
        // deadline is enforced via CancellationTokenSource rather than HttpClient.Timeout.
        //
        // UseCookies is disabled so the platform cookie container can't pick up extra cookies
        // that account servers may attach to the response.
        private static readonly HttpClient ourHttpClient;

        // Request bookkeeping
        //
        // myLock guards myNextId + myRequests. Each request gets a unique integer ID and a
        // CancellationTokenSource, which is registered immediately so the consumer can cancel
        // it before the network call has even started. The entry is removed in ExecuteAsync's
        // finally block once the request completes or times out.
        private readonly object myLock = new object();
        /// <summary>
        /// Starts at 1 so that a valid request ID is always positive; -1 is returned by PostRequest
        /// when no request was scheduled.
        /// </summary>
        private int myNextId = 1;
        private readonly Dictionary<int, ActiveRequest> myRequests = new Dictionary<int, ActiveRequest>();

        // Constructor

        public NotificationsRequester(ConnectionManager cm)
        {
            // The requester cannot pick a target without the connection manager, so a null one
            // fails at construction rather than on the first post.
            myConnectionManager = cm ?? throw new ArgumentNullException(nameof(cm));
        }

        // Public API

        // Schedules an asynchronous POST to the appropriate server with the form-encoded request
        // body and returns a unique request ID that can be used with CancelRequest. The callback
        // is invoked once on the calling thread's message queue when the request settles.
        public int PostRequest(Dictionary<string, object> parameters, Action<int, string, string> callback)
        {
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            // A null parameter set is treated as empty, so the body still carries clientAppVersion
            // and, on the Zephyr path, the credentials.
            if (parameters == null)
            {
                parameters = new Dictionary<string, object>();
            }

            // Bake in the client app version the bundled alerts code expects.
            // Copy so we don't mutate the caller's (transient) parameters dictionary.
            Dictionary<string, object> body = new Dictionary<string, object>(parameters);
            // A caller-supplied clientAppVersion wins; the product version is only filled in when
            // the key is absent.
            if (!body.ContainsKey("clientAppVersion"))
            {
                body["clientAppVersion"] = CU.Core.Branding.Product.Version.MajorMinorRevision;
            }

            // Route to the Zephyr server when a Zephyr session is in effect. Zephyr trumps SSO, so we
            // check it first: every Zephyr-driven connection sets an URL, even LORRETOR, whereas the
            // SSO notifications URL stays empty outside SAML login.
            // For session-based auth, it falls back to the SSO server if one is configured, otherwise the
            // request fails with "no server URL" back to the callback.
            string zephyrUrl = myConnectionManager.ZephyrConnectionManager?.Input?.Url;
            // Both a non-blank URL and a Connected status are required; a Zephyr URL with any
            // other status falls through to the SSO path.
            if (!string.IsNullOrWhiteSpace(zephyrUrl) &&
                myConnectionManager.ZephyrConnectionManager.Output.Status == DradaVo.ConnectionManager.Zephyr.Entities.Status.Connected)
            {
                // The value is read and discarded; only the property getter runs here, before the
                // credentials below are read.
                _ = myConnectionManager.ZephyrConnectionManager.Output.ZephyrHandler.SessionParameters;
                string user   = myConnectionManager.ZephyrConnectionManager?.Output?.AuthUsername;
                string key    = myConnectionManager.ZephyrConnectionManager?.Output?.AuthKey;
                string cbid   = myConnectionManager.ZephyrConnectionManager?.Output?.CobrandId;
                // All three values must be present; if any is blank the callback gets the error
                // and no request is scheduled.
                if (string.IsNullOrWhiteSpace(user) || string.IsNullOrWhiteSpace(key) || string.IsNullOrWhiteSpace(cbid))
                {
                    // The failure callback is still posted through the message queue, so callers
                    // see the same delivery path as for network errors, with request ID -1.
                    MessageQueuePoster.Post(callback, -1, null, "Zephyr server URL is available but session credentials (username, key, cbid) are missing.");
                    return -1;
                }

                // These assignments overwrite any username or key the caller passed in the
                // parameters.
                body["username"] = user;
                body["key"] = key;
                // CBID isn't used by the adminMessages/list endpoint, but it's specified in the API contract
                body["cbid"] = cbid;

                string zephyrTarget = zephyrUrl.TrimEnd('/') + "/" + NotificationsListEndpoint;
                string zephyrFormBody = BuildFormBody(body);
                return ScheduleRequest(zephyrTarget, zephyrFormBody, cookieHeader: null, callback);
            }

            // Reached only when the Zephyr branch did not apply, so SSO is the fallback and never
            // overrides a connected Zephyr session.
            Uri ssoUri = myConnectionManager.GetSSONotificationsURL();
            if (ssoUri != null && !string.IsNullOrWhiteSpace(ssoUri.AbsoluteUri))
            {
                string ssoToken = myConnectionManager.SSOConnectionManager?.Output?.Token;
                if (string.IsNullOrWhiteSpace(ssoToken))
                {
                    MessageQueuePoster.Post(callback, -1, null, "SSO notifications URL is available but SSO token is missing.");
                    return -1;
                }
                // Unlike the Zephyr path, no credentials are added to the body; authentication
                // rides only on the cookie header built below.
                string target = ssoUri.AbsoluteUri.TrimEnd('/') + "/" + NotificationsListEndpoint;
                string formBody = BuildFormBody(body);
                return ScheduleRequest(target, formBody, SsoCookieName + "=" + ssoToken, callback);
            }

            // Neither server is available; the callback gets the error and -1 is returned, which
            // CancelRequest will never find.
            MessageQueuePoster.Post(callback, -1, null, "No server address available for notifications (no Zephyr session and no SSO notifications URL).");
            return -1;
        }

        // Cancels an in-flight request scheduled by PostRequest. Returns true if the request was
        // known to the requester (whether it had already started executing or was still queued)
        // and its CancellationTokenSource has now been cancelled. Returns false if the ID was
        // never issued or the request has already completed and been cleaned up.
        public bool CancelRequest(int requestId)
        {
            ActiveRequest state;
            lock (myLock)
            {
                // The lookup happens under the lock, but Cancel is called outside it so callbacks
                // registered on the token do not run while the lock is held.
                if (!myRequests.TryGetValue(requestId, out state))
                {
                    return false;
                }
            }

            // The entry may be removed by ExecuteAsync between the lookup and this call;
            // cancelling a source whose request already settled has no effect on the result
            // already posted.
            state.Cts.Cancel();
            return true;
        }

        // Internal helpers

        // Allocates a request ID, registers an active request entry, and kicks off the async POST.
        private int ScheduleRequest(string url, string formBody, string cookieHeader, Action<int, string, string> callback)
        {
            int id;
            CancellationTokenSource cts;

            lock (myLock)
            {
                id = myNextId++;
                // The timeout is armed on the source at creation, so the 10 s deadline counts from
                // scheduling, not from when SendAsync starts.
                cts = new CancellationTokenSource(TimeSpan.FromSeconds(RequestTimeoutSeconds));
                myRequests[id] = new ActiveRequest(cts);
            }

            // Fire-and-forget: ExecuteAsync catches every exception and reports it through the
            // callback, so the discarded task never faults unobserved.
            _ = ExecuteAsync(id, url, formBody, cookieHeader, callback, cts.Token);
            return id;
        }

        // Performs the asynchronous POST and forwards the result through the message queue.
        private async Task ExecuteAsync(int id, string url, string formBody, string cookieHeader, Action<int, string, string> callback, CancellationToken ct)
        {
            try
            {
                HttpRequestMessage req = new HttpRequestMessage(HttpMethod.Post, url)
                {
                    Content = new StringContent(formBody, Encoding.ASCII, "application/x-www-form-urlencoded")
                };

                // Only the SSO path passes a cookie; a null or empty header means no Cookie header
                // is sent at all.
                if (!string.IsNullOrEmpty(cookieHeader))
                {
                    req.Headers.Add("Cookie", cookieHeader);
                }

                HttpResponseMessage response = await ourHttpClient.SendAsync(req, ct).ConfigureAwait(false);
                // The body is read even on failure status so the server's error text can be
                // included in the error string.
                string body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                if (!response.IsSuccessStatusCode)
                {
                    // Example: a 401 with body "denied" yields the error "HTTP 401: denied" and a
                    // null json argument.
                    MessageQueuePoster.Post(callback, id, null, $"HTTP {(int)response.StatusCode}: {body}");
                    return;
                }

                MessageQueuePoster.Post(callback, id, body, null);
            }
            catch (OperationCanceledException)
            {
                // Explicit cancellation and the 10 s timeout both arrive here and cannot be told
                // apart by the callback.
                MessageQueuePoster.Post(callback, id, null, "Request cancelled or timed out.");
            }
            catch (Exception ex)
            {
                MessageQueuePoster.Post(callback, id, null, ex.Message);
            }
            finally
            {
                // Removal runs on every outcome, so after the callback is posted CancelRequest
                // returns false for this ID.
                lock (myLock)
                {
                    myRequests.Remove(id);
                }
            }
        }

        // Builds an ICE-FormEncoded request body from the supplied parameters.
        // Values are stringified per the DRM wire convention: bools as "true"/"false",
        // doubles with InvariantCulture, everything else via ToString().
        private static string BuildFormBody(Dictionary<string, object> parameters)
        {
            StringBuilder sb = new StringBuilder();
            AppendParameters(sb, parameters);
            return sb.ToString();
        }

        private static void AppendParameters(StringBuilder sb, Dictionary<string, object> parameters)
        {
            if (parameters == null)
            {
                return;
            }

            foreach (KeyValuePair<string, object> kv in parameters)
            {
                // The separator goes before every pair except the first, e.g. {a=1, b=true}
                // becomes "a=1&b=true".
                if (sb.Length > 0)
                {
                    sb.Append('&');
                }

                // Keys and values are percent-escaped, which keeps the body within ASCII as the
                // content encoding requires.
                sb.Append(Uri.EscapeDataString(kv.Key));
                sb.Append('=');
                sb.Append(Uri.EscapeDataString(ValueToString(kv.Value)));
            }
        }

        private static string ValueToString(object value)
        {
            if (value == null)
            {
                // A null value still emits the key with an empty value, e.g. "key=".
                return string.Empty;
            }

            if (value is bool b)
            {
                // Lowercase literals instead of bool.ToString(), which would give "True"/"False".
                return b ? "true" : "false";
            }

            if (value is double d)
            {
                // Invariant culture keeps '.' as the decimal separator, e.g. 1.5 stays "1.5"
                // rather than "1,5" under a German locale. Other numeric types, such as float or
                // decimal, fall through to the culture-sensitive ToString below.
                return d.ToString(CultureInfo.InvariantCulture);
            }

            return value.ToString();
        }

        // Tracks the CTS for an in-flight request so it can be cancelled by ID
        private sealed class ActiveRequest
        {
            public readonly CancellationTokenSource Cts;

            public ActiveRequest(CancellationTokenSource cts)
            {
                Cts = cts;
            }
        }

        // One-time setup of the shared HttpClient. Runs on first use of the class.
        static NotificationsRequester()
        {
            // Disabling cookies on the handler means only the per-request Cookie header reaches
            // the server and response cookies are never stored.
            ourHttpClient = new HttpClient(new HttpClientHandler { UseCookies = false })
            {
                // With an infinite client timeout, the token source is the only deadline; lowering
                // this below 10 s would preempt it and raise the same cancellation exception.
                Timeout = Timeout.InfiniteTimeSpan
            };
        }
    }
}
