/*
 * Tests whether configured endpoints can be reached and records each outcome in a
 * ConnectionTestResult. ProbeAsync picks one probe from the connection key and URL scheme: a TCP
 * connect for ELJ targets, a JSON POST for SSO, a WebSocket handshake for WELSALIO or ws/wss URLs,
 * and an HTTP HEAD with a GET retry for everything else. Unless the probe was skipped, it then
 * runs a TCP ping to a host taken from the URL or the ProbeContext. The HTTP probes share response
 * reading, error mapping, body masking and a linked token source that aborts the request after a
 * timeout. ProbeConfigDownloadAsync is a separate GET probe that runs its own ping.
 */
using DradaVo.ConnectionDiagnostics.Models;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace DradaVo.ConnectionDiagnostics.Probes
{
    public static class ConnectionProbe
    {
        /// <summary>
        /// Each HTTP request and each WebSocket attempt, including its close handshake, gets 10
        /// seconds before the linked token source aborts or cancels it.
        /// </summary>
        private const int HTTP_TIMEOUT_MS = 10000;
        /// <summary>
        /// Only the ELJ TCP connect in ProbeEljAsync races against this delay.
        /// </summary>
        private const int TCP_TIMEOUT_MS = 10000;
        /// <summary>
        /// Masked response bodies longer than this many characters are cut to this length, followed
        /// by "...".
        /// </summary>
        private const int MAX_RESPONSE_LENGTH = 512;
        /// <summary>
        /// The post-probe TCP ping gives up after 5 seconds and records a timeout message rather
        /// than an error.
        /// </summary>
        private const int PING_TIMEOUT_MS = 5000;

        /// <summary>
        /// Runs once, before ConnectionProbe is first used. Both settings are process-wide, so they
        /// affect every HttpWebRequest in the process, not just these probes.
        /// </summary>
        static ConnectionProbe()
        {
            ServicePointManager.Expect100Continue = true;
            // OR-ing keeps any protocols that were already enabled and adds TLS 1.2 alongside
            // them.
            ServicePointManager.SecurityProtocol = ServicePointManager.SecurityProtocol
                | SecurityProtocolType.Tls12;
        }

        /// <summary>
        /// The parentResult is read only by the ELJ path, and options only by the SSO path. ctx is
        /// dereferenced on the SSO and WebSocket paths and when ELJ addresses are resolved, so pass
        /// ProbeContext.Empty rather than null.
        /// </summary>
        public static async Task<ConnectionTestResult> ProbeAsync(
            ConnectionTarget target, ConnectionTestOptions options,
            ConnectionTestResult parentResult, ProbeContext ctx, CancellationToken ct)
        {
            ConnectionTestResult result;

            // ELJ matching is exact and case-sensitive. "ELJ", or a key that starts with "ELJ - "
            // such as "ELJ - QA", takes the TCP path; "elj" or "ELJ-QA" falls through to the later
            // checks.
            bool isElj = target.ConnectionKey == "ELJ"
                      || target.ConnectionKey.StartsWith("ELJ - ", StringComparison.Ordinal);

            if (isElj)
                result = await ProbeEljAsync(target, parentResult, ctx, ct);
            else if (target.ConnectionKey == "SSO")
                result = await ProbeSsoAsync(target, options, ctx.SsoCredentials, ctx.SsoAppKey, ct);
            else if (target.ConnectionKey == "WELSALIO" || IsWebSocketUrl(target.Url))
                result = await ProbeWebSocketAsync(target, ctx.SsoToken, ct);
            else
                result = await ProbeHttpHeadAsync(target, ct);

            // Post-handshake: attempt a TCP ping to the resolved host and port.
            // Runs after every probe that was not skipped, regardless of outcome — provides
            // connectivity evidence even when HTTP/handshake is not reachable.
            if (!result.Skipped)
            {
                // Resolving the ping host can overwrite target.PingPort for ws/wss URLs, so the
                // port is read only after this call returns.
                string pingHost = ResolveHostForPing(target, ctx);
                // When no host is found, such as for a non-ELJ target without a URL, PingResult
                // stays unset.
                if (!string.IsNullOrEmpty(pingHost))
                    await RunPingAsync(result, pingHost, target.PingPort);
            }

            return result;
        }

        /// <summary>
        /// Returns a bare host name for the ping, or null when none can be found, and may set
        /// target.PingPort as a side effect. The branches are tried in this order: a ws/wss URL, an
        /// ELJ target with a URL, an ELJ target resolved from context, then any other URL.
        /// </summary>
        private static string ResolveHostForPing(ConnectionTarget target, ProbeContext ctx)
        {
            // WebSocket / WELSALIO probes target wss:// / ws:// URLs.
            // Strip the scheme to get the host and set PingPort from the scheme.
            if (IsWebSocketUrl(target.Url))
            {
                try
                {
                    string wsUrl = target.Url;
                    if (wsUrl.StartsWith("wss://", StringComparison.OrdinalIgnoreCase))
                    {
                        wsUrl = wsUrl.Substring(6);
                        // For WebSocket URLs the scheme alone decides the ping port, replacing
                        // whatever value the target held.
                        target.PingPort = 443;
                    }
                    else if (wsUrl.StartsWith("ws://", StringComparison.OrdinalIgnoreCase))
                    {
                        wsUrl = wsUrl.Substring(5);
                        target.PingPort = 80;
                    }
                    int slashIdx = wsUrl.IndexOf('/');
                    if (slashIdx > 0) wsUrl = wsUrl.Substring(0, slashIdx);
                    int colonIdx = wsUrl.IndexOf(':');
                    // Both cuts require the separator to sit past index 0, so a string that starts
                    // with '/' or ':' is left uncut.
                    if (colonIdx > 0) wsUrl = wsUrl.Substring(0, colonIdx);
                    // A URL made of only the scheme leaves an empty string, which is returned as
                    // null so that no ping runs.
                    return string.IsNullOrEmpty(wsUrl) ? null : wsUrl;
                }
                catch { /* fall through */ }
            }

            bool isElj = target.ConnectionKey == "ELJ"
                      || target.ConnectionKey.StartsWith("ELJ - ", StringComparison.Ordinal);

            // ELJ URLs are parsed by hand rather than through Uri, so a value without a scheme,
            // such as "srv:2812", still yields "srv".
            if (isElj && !string.IsNullOrEmpty(target.Url))
            {
                // ELJ server URLs are stored as http://server:port/ — parse directly.
                string raw = target.Url;
                if (raw.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    raw = raw.Substring(8);
                    // PingPort changes only when it is 0. With its default of 443, an http ELJ URL
                    // is still pinged on 443 unless the caller set the port to 0 or to another
                    // value.
                    if (target.PingPort == 0) target.PingPort = 443;
                }
                else if (raw.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
                {
                    raw = raw.Substring(7);
                    if (target.PingPort == 0) target.PingPort = 80;
                }
                int slashIdx = raw.IndexOf('/');
                if (slashIdx > 0) raw = raw.Substring(0, slashIdx);
                int colonIdx = raw.IndexOf(':');
                if (colonIdx > 0) raw = raw.Substring(0, colonIdx);
                return string.IsNullOrEmpty(raw) ? null : raw;
            }

            // An ELJ target without a URL uses the same session and workspace lookup as
            // ProbeEljAsync, but only the host is kept. The ping still goes to PingPort, not to
            // the resolved ELJ port.
            if (isElj)
                return ResolveEljEndpoint(ctx, target.Port ?? 2812).host;

            if (!string.IsNullOrEmpty(target.Url))
            {
                try
                {
                    // Uri.Host drops the scheme, port and path. If the constructor throws on a
                    // relative or malformed URL, the raw URL string is returned as the host
                    // instead.
                    return new Uri(target.Url).Host;
                }
                catch
                {
                    return target.Url;
                }
            }

            // A non-ELJ target with no URL has nothing to ping.
            return null;
        }

        /// <summary>
        /// Resolve the ELJ server address and port from the available context.
        /// Priority:
        ///   1. ctx.ZephyrSessionParameters  — conn.dflt.url / conn.dflt.port
        ///   2. ctx.LiveWorkspace             — server.address / server.port
        ///   3. defaultPort fallback
        /// </summary>
        private static (string host, int port) ResolveEljEndpoint(ProbeContext ctx, int defaultPort)
        {
            // host stays null until some source supplies it, and callers treat null or empty as
            // unresolved.
            string host = null;
            int    port = defaultPort;

            // Priority 1: Zephyr session parameters
            if (ctx.ZephyrSessionParameters != null)
            {
                // The literal "none" is treated like a missing address, which lets the workspace
                // lookup run.
                if (ctx.ZephyrSessionParameters.TryGetValue("conn.dflt.url", out string sessionUrl) &&
                    !string.IsNullOrEmpty(sessionUrl) && sessionUrl != "none")
                    host = sessionUrl;

                // The session port is applied even when the session host is missing, but a
                // workspace port read below can replace it.
                if (ctx.ZephyrSessionParameters.TryGetValue("conn.dflt.port", out string sessionPort) &&
                    int.TryParse(sessionPort, out int sp))
                    port = sp;
            }

            // Priority 2: workspace variables (live app context)
            if (string.IsNullOrEmpty(host) && ctx.LiveWorkspace != null)
            {
                // TryGetValue sets host to null when the key is absent, so the result can still
                // come back unresolved.
                ctx.LiveWorkspace.TryGetValue("server.address", out host);

                // Example: the session gives port "2813" but no host, and the workspace gives
                // server.address "srv" and server.port "2900"; the result is ("srv", 2900). A
                // non-numeric port string is ignored and the earlier port is kept.
                if (ctx.LiveWorkspace.TryGetValue("server.port", out string wsPort) &&
                    int.TryParse(wsPort, out int wp))
                    port = wp;
            }

            return (host, port);
        }

        /// <summary>
        /// Records TCP reachability of host:port in PingResult and PingElapsedMs and leaves Elapsed
        /// untouched. Its only time limit is the 5-second race below.
        /// </summary>
        private static async Task RunPingAsync(ConnectionTestResult result, string host, int port)
        {
            try
            {
                var sw = Stopwatch.StartNew();
                using (var tcp = new TcpClient())
                {
                    var connectTask = tcp.ConnectAsync(host, port);
                    // Task.Delay does not stop the connect attempt. When the delay wins, the using
                    // block disposes the TcpClient while the connect is still pending.
                    var winner = await Task.WhenAny(connectTask, Task.Delay(PING_TIMEOUT_MS));
                    if (winner == connectTask)
                    {
                        // Awaiting the finished task rethrows a connection failure, which the
                        // catch below turns into a "TCP error" message.
                        await connectTask;
                        sw.Stop();
                        result.PingResult    = string.Format("TCP OK port {0} ({1} ms)", port, sw.ElapsedMilliseconds);
                        result.PingElapsedMs = sw.ElapsedMilliseconds;

                        // If the probe did not reach the host, mark it reachable —
                        // the host is definitively reachable via TCP even if the
                        // protocol-level handshake failed.
                        if (!result.Reachable)
                        {
                            // A successful TCP connect overrides a failed probe. Reachable becomes
                            // true and ResponseBody is replaced, while Error and HttpStatus keep
                            // the probe's values, so a result can be reachable and carry an error
                            // at the same time.
                            result.Reachable = true;
                            result.ResponseBody = string.Format(
                                "Reachable via TCP ping to {0}:{1}", host, port);
                        }
                    }
                    else
                    {
                        result.PingResult = string.Format(
                            "TCP timeout port {0} (>{1} ms)", port, PING_TIMEOUT_MS);
                    }
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is used when there is one; otherwise the outer
                // message is used.
                result.PingResult = string.Format("TCP error port {0}: {1}", port, ex.InnerException?.Message ?? ex.Message);
            }
        }

        /// <summary>
        /// POSTs an app-session request to the SSO endpoint. Any HTTP answer, including 401 or 403,
        /// marks the target reachable, because HandleWebException counts a returned error response
        /// as proof that the server replied.
        /// </summary>
        private static async Task<ConnectionTestResult> ProbeSsoAsync(
            ConnectionTarget target,
            ConnectionTestOptions options,
            string liveSsoCredentials,
            string liveSsoAppKey,
            CancellationToken ct)
        {
            var result = new ConnectionTestResult { Target = target, TestedAt = DateTime.Now };
            var sw = Stopwatch.StartNew();

            try
            {
                ct.ThrowIfCancellationRequested();

                // Credentials come from the live app session — never stored on disk.
                // If the app is offline the request will fail with 401/403 which is
                // the expected behaviour: the endpoint is reachable but unauthenticated.
                string appKey = string.Empty;
                string credentials = string.Empty;

                // With Anonymous set, appKey and credentials stay empty strings and the request is
                // still sent.
                if (!options.Anonymous)
                {
                    // Priority 1: real SSO credentials + app key from the live app session
                    if (!string.IsNullOrEmpty(liveSsoCredentials) && !string.IsNullOrEmpty(liveSsoAppKey))
                    {
                        credentials = liveSsoCredentials;
                        appKey      = liveSsoAppKey;
                    }
                    else
                    {
                        // Priority 2: FSSettings — static access, no dependency on
                        // Zephyr being running.
                        try
                        {
                            var settings = CommonUtility.FSSettingsManager.Instance;
                            if (settings?.FSSettings != null)
                                credentials = settings.FSSettings.SSOCredentials ?? string.Empty;
                            // This fallback pairs the stored credentials with a fixed app key. If
                            // reading the settings throws first, both stay empty; if FSSettings is
                            // null, only the app key is set.
                            appKey = "iceXL";
                        }
                        catch { }
                    }
                }

                // TrimEnd avoids a double slash when the configured URL already ends in '/'.
                string url = target.Url.TrimEnd('/') + "/api/startAppSession";
                string body = "{ \"appKey\": \"" + appKey + "\", \"credentials\": \"" + credentials + "\" }";
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Method            = "POST";
                request.ContentType       = "application/json";
                request.Timeout           = HTTP_TIMEOUT_MS;
                // Redirects are not followed, so the recorded status belongs to the configured
                // endpoint itself.
                request.AllowAutoRedirect = false;

                byte[] bodyBytes = Encoding.UTF8.GetBytes(body);
                // ContentLength must be set before the request stream is opened. It counts UTF-8
                // bytes, not characters.
                request.ContentLength = bodyBytes.Length;

                // The abort window covers both the body upload and the response read. An abort
                // surfaces as a WebException without a response, so a timeout is reported with
                // that exception's message rather than "Cancelled".
                using (AbortOnTimeoutOrCancel(request, ct))
                {
                    using (var reqStream = await Task.Factory.FromAsync(
                        request.BeginGetRequestStream, request.EndGetRequestStream, null))
                    {
                        // The write also honours ct directly, so a cancellation here can raise
                        // OperationCanceledException and land in the "Cancelled" branch.
                        await reqStream.WriteAsync(bodyBytes, 0, bodyBytes.Length, ct);
                    }

                    await ReadHttpResponse(request, result);
                }
            }
            catch (WebException wex)
            {
                HandleWebException(wex, result);
            }
            catch (OperationCanceledException)
            {
                result.Reachable = false;
                result.Error = "Cancelled";
            }
            catch (Exception ex)
            {
                result.Reachable = false;
                result.Error = ex.Message;
            }

            // Elapsed covers the settings lookup, upload and response read, whatever the outcome.
            sw.Stop();
            result.Elapsed = sw.Elapsed;
            return result;
        }

        /// <summary>
        /// Lightweight HTTP HEAD probe — used for non-ELJ, non-SSO, non-WebSocket targets
        /// that expose a bare HTTP/HTTPS endpoint.
        /// </summary>
        private static async Task<ConnectionTestResult> ProbeHttpHeadAsync(
            ConnectionTarget target, CancellationToken ct)
        {
            var result = new ConnectionTestResult { Target = target, TestedAt = DateTime.Now };
            var sw = Stopwatch.StartNew();

            try
            {
                ct.ThrowIfCancellationRequested();

                // HEAD asks for headers only, so the body read in ReadHttpResponse normally yields
                // an empty string.
                var request = (HttpWebRequest)WebRequest.Create(target.Url);
                request.Method            = "HEAD";
                request.Timeout           = HTTP_TIMEOUT_MS;
                request.AllowAutoRedirect = false;

                using (AbortOnTimeoutOrCancel(request, ct))
                    await ReadHttpResponse(request, result);
            }
            catch (WebException wex)
            {
                // HEAD might not be allowed — try GET as a fallback
                if (wex.Response == null)
                {
                    // The GET retry runs only when the HEAD failure carried no HTTP response, such
                    // as a refused connection, a DNS failure or an abort. An HTTP error status
                    // such as 405 does carry a response and goes to HandleWebException as it is.
                    try
                    {
                        var fallback = (HttpWebRequest)WebRequest.Create(target.Url);
                        fallback.Method            = "GET";
                        fallback.Timeout           = HTTP_TIMEOUT_MS;
                        fallback.AllowAutoRedirect = false;
                        // The retry gets its own 10-second abort window, so a target that times
                        // out on both attempts takes about 20 seconds.
                        using (AbortOnTimeoutOrCancel(fallback, ct))
                            await ReadHttpResponse(fallback, result);
                    }
                    catch (WebException wex2)
                    {
                        HandleWebException(wex2, result);
                    }
                    catch (Exception ex2)
                    {
                        // Any other failure of the retry, including cancellation, is recorded with
                        // its exception message.
                        result.Reachable = false;
                        result.Error = ex2.Message;
                    }
                }
                else
                {
                    HandleWebException(wex, result);
                }
            }
            catch (OperationCanceledException)
            {
                // In this try, only ThrowIfCancellationRequested raises this exception; an abort
                // during the request arrives as a WebException instead.
                result.Reachable = false;
                result.Error = "Cancelled";
            }
            catch (Exception ex)
            {
                result.Reachable = false;
                result.Error = ex.Message;
            }

            sw.Stop();
            result.Elapsed = sw.Elapsed;
            return result;
        }

        /// <summary>
        /// Combined ELJ server probe.
        /// Step 1: Use the target URL when one is supplied; otherwise resolve host/port
        ///         from Zephyr live session parameters, falling back to
        ///         server.address/server.port from the live workspace.
        /// Step 2: TCP connect — confirms the server process is accepting connections.
        ///
        /// No ELJ handshake is attempted here.
        /// </summary>
        private static async Task<ConnectionTestResult> ProbeEljAsync(
            ConnectionTarget target,
            ConnectionTestResult zephyrResult,
            ProbeContext ctx,
            CancellationToken ct)
        {
            // TestedAt is set at the start. Skipped results return with Elapsed still at zero,
            // because the stopwatch starts only at the TCP step.
            var result = new ConnectionTestResult { Target = target, TestedAt = DateTime.Now };

            // ----------------------------------------------------------------
            // If the target carries an explicit user-supplied URL (custom endpoint),
            // use it directly as the TCP host/port — no Zephyr/workspace lookup needed.
            // ----------------------------------------------------------------
            string sessionHost;
            int    sessionPort;

            // The URL's host is the TCP host; a value without a scheme is used whole. Port
            // precedence is PingPort when positive, then Port,
            // then 2812; with PingPort's 443 default a custom target connects to 443 unless
            // PingPort is changed.
            if (!string.IsNullOrWhiteSpace(target.Url))
            {
                // Custom endpoint provided by the user — use it directly.
                sessionHost = target.Url.Contains("://") && Uri.TryCreate(target.Url, UriKind.Absolute, out Uri eljUri)
                    ? eljUri.Host : target.Url;
                sessionPort = target.PingPort > 0 ? target.PingPort : (target.Port ?? 2812);
            }
            else
            {
                // Normal path — resolve from Zephyr/workspace
                if (zephyrResult == null || !zephyrResult.Reachable)
                {
                    // Without a URL, the ELJ address comes from the Zephyr session. A missing or
                    // unreachable parent result therefore skips the probe, and ProbeAsync then
                    // skips the ping as well.
                    result.Skipped    = true;
                    result.SkipReason = "Zephyr not reachable — ELJ address unknown";
                    return result;
                }

                (sessionHost, sessionPort) =
                    ResolveEljEndpoint(ctx, target.Port ?? 2812);

                // Reached when Zephyr was reachable but neither the session nor the workspace
                // supplied an address.
                if (string.IsNullOrEmpty(sessionHost))
                {
                    result.Skipped    = true;
                    result.SkipReason = "ELJ host could not be resolved from Zephyr session parameters or workspace";
                    return result;
                }
            }

            // ----------------------------------------------------------------
            // TCP connect — confirms the ELJ server process is running and
            // accepting connections on the declared port.
            // ----------------------------------------------------------------
            var sw = System.Diagnostics.Stopwatch.StartNew();
            try
            {
                using (var tcp = new System.Net.Sockets.TcpClient())
                {
                    var connectTask = tcp.ConnectAsync(sessionHost, sessionPort);
                    // Cancelling ct completes timeoutTask as cancelled. WhenAny returns it without
                    // throwing, so unless the connect has already faulted, a cancellation lands in
                    // the timed-out branch rather than the catch.
                    var timeoutTask = Task.Delay(TCP_TIMEOUT_MS, ct);
                    var winner      = await Task.WhenAny(connectTask, timeoutTask);

                    // Success requires the connect to have won without faulting. A connect that
                    // faults before the delay ends also wins the race, so the fault check comes
                    // next.
                    if (winner == connectTask && !connectTask.IsFaulted)
                    {
                        result.Reachable    = true;
                        result.ResponseBody = string.Format("TCP connected to {0}:{1}", sessionHost, sessionPort);
                    }
                    else if (connectTask.IsFaulted)
                    {
                        // The inner exception holds the socket error; "Connection refused" is only
                        // fallback text for when no message is available.
                        result.Reachable = false;
                        result.Error     = connectTask.Exception?.InnerException?.Message
                                        ?? "Connection refused";
                    }
                    else
                    {
                        result.Reachable = false;
                        result.Error     = "Connection timed out";
                    }
                }
            }
            catch (OperationCanceledException)
            {
                result.Reachable = false;
                result.Error     = "Cancelled";
            }
            catch (Exception ex)
            {
                result.Reachable = false;
                result.Error     = ex.Message;
            }

            sw.Stop();
            result.Elapsed = sw.Elapsed;
            return result;
        }

        // -----------------------------------------------------------------
        // WebSocket probe — connects to a WSS endpoint
        // -----------------------------------------------------------------
        private static bool IsWebSocketUrl(string url)
        {
            // The scheme match is case-insensitive, and a null or empty URL is never treated as a
            // WebSocket URL.
            return !string.IsNullOrEmpty(url) && (
                url.StartsWith("wss://", StringComparison.OrdinalIgnoreCase) ||
                url.StartsWith("ws://",  StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Performs the TLS and HTTP Upgrade handshake and then closes at once; no messages are
        /// exchanged.
        /// </summary>
        private static async Task<ConnectionTestResult> ProbeWebSocketAsync(
            ConnectionTarget target, string liveSsoToken, CancellationToken ct)
        {
            var result = new ConnectionTestResult { Target = target, TestedAt = DateTime.Now };
            var sw = Stopwatch.StartNew();

            try
            {
                ct.ThrowIfCancellationRequested();

                using (var ws = new ClientWebSocket())
                {
                    // Cookie carries the live SSO token — allows authenticated WebSocket handshake.
                    // This probe confirms the WSS connection is accepted at the
                    // TLS + HTTP Upgrade level.
                    if (!string.IsNullOrEmpty(liveSsoToken))
                        ws.Options.SetRequestHeader("Cookie", "iceSsoCookie=" + liveSsoToken);

                    var cts = CancellationTokenSource.CreateLinkedTokenSource(ct);
                    // The connect and the close handshake share one 10-second budget.
                    cts.CancelAfter(HTTP_TIMEOUT_MS);

                    await ws.ConnectAsync(new Uri(target.Url), cts.Token);

                    result.Reachable    = true;
                    result.ResponseBody = string.Format(
                        "WebSocket connected (state: {0})", ws.State);

                    // If the close handshake fails, the catches below still run and set Reachable
                    // back to false, even though the connect succeeded.
                    await ws.CloseAsync(
                        WebSocketCloseStatus.NormalClosure, "probe", cts.Token);
                }
            }
            catch (WebSocketException wsex)
            {
                result.Reachable = false;
                result.Error     = wsex.Message;
            }
            catch (OperationCanceledException)
            {
                // When either the linked timeout or ct surfaces as OperationCanceledException, the
                // two cases cannot be told apart, so the message names both.
                result.Reachable = false;
                result.Error     = "Cancelled or timed out";
            }
            catch (Exception ex)
            {
                result.Reachable = false;
                result.Error     = ex.Message;
            }

            sw.Stop();
            result.Elapsed = sw.Elapsed;
            return result;
        }

        // -----------------------------------------------------------------
        // Shared HTTP helpers
        // -----------------------------------------------------------------
        /// <summary>
        /// The async Begin/End calls ignore request.Timeout, so the request is aborted once the
        /// timeout has passed or ct is cancelled, until the returned object is disposed.
        /// </summary>
        private static IDisposable AbortOnTimeoutOrCancel(HttpWebRequest request, CancellationToken ct)
        {
            // Linking to ct lets either the caller's cancellation or the 10-second timer fire the
            // same token. The registered callback then aborts the request, which makes the pending
            // Begin/End call fail with a WebException.
            var cts = CancellationTokenSource.CreateLinkedTokenSource(ct);
            cts.Token.Register(request.Abort);
            cts.CancelAfter(HTTP_TIMEOUT_MS);
            // Disposing the returned source stops its timer, so callers must keep all request work
            // inside its using block.
            return cts;
        }

        /// <summary>
        /// Only a successful response reaches the body read. An HTTP error status makes
        /// EndGetResponse throw a WebException, which the caller passes to HandleWebException.
        /// </summary>
        private static async Task ReadHttpResponse(HttpWebRequest request, ConnectionTestResult result)
        {
            using (var response = (HttpWebResponse)await Task.Factory
                .FromAsync(request.BeginGetResponse, request.EndGetResponse, null))
            {
                // Reachable and HttpStatus are set before the body is read, so a body-read
                // failure, which is swallowed below, leaves them set and ResponseBody unset.
                result.Reachable  = true;
                result.HttpStatus = (int)response.StatusCode;

                try
                {
                    using (var reader = new StreamReader(response.GetResponseStream()))
                    {
                        string body = await reader.ReadToEndAsync();
                        result.ResponseBody = MaskAndTruncate(body);
                    }
                }
                catch { }
            }
        }

        private static void HandleWebException(WebException wex, ConnectionTestResult result)
        {
            // A WebException with an HTTP response means the server answered with an error status,
            // which still counts as reachable.
            var errResponse = wex.Response as HttpWebResponse;
            if (errResponse != null)
            {
                result.Reachable  = true;
                result.HttpStatus = (int)errResponse.StatusCode;

                try
                {
                    using (var reader = new StreamReader(errResponse.GetResponseStream()))
                        result.ResponseBody = MaskAndTruncate(reader.ReadToEnd());
                }
                catch { }
            }
            else
            {
                // No response means no HTTP exchange took place, for example a DNS failure, a
                // refused connection, a TLS failure or an abort.
                result.Reachable = false;
                result.Error     = wex.Message;
            }
        }

        /// <summary>
        /// Redaction runs before truncation, so a secret that crosses the 512-character cut is
        /// still replaced. Example: {"token" : "abc"} becomes {"token":"&lt;REDACTED&gt;"}, and a
        /// 600-character body becomes its first 512 characters plus "...", 515 characters in all.
        /// </summary>
        private static string MaskAndTruncate(string body)
        {
            // Null or empty bodies are returned unchanged, so ResponseBody may end up null.
            if (string.IsNullOrEmpty(body)) return body;

            // Only double-quoted string values are matched, and the key names are case-sensitive.
            body = Regex.Replace(body, @"""token""\s*:\s*""[^""]*""", @"""token"":""<REDACTED>""");
            body = Regex.Replace(body, @"""credentials""\s*:\s*""[^""]*""", @"""credentials"":""<REDACTED>""");

            if (body.Length > MAX_RESPONSE_LENGTH)
                body = body.Substring(0, MAX_RESPONSE_LENGTH) + "...";

            return body;
        }

        // -----------------------------------------------------------------
        // Config download probe
        // -----------------------------------------------------------------
        /// <summary>
        /// Performs a GET request to the ELJ config download URL.
        /// A successful response (HTTP 200 with non-empty body) confirms the
        /// server process is running and serves its config JSON.
        /// </summary>
        public static async Task<ConnectionTestResult> ProbeConfigDownloadAsync(
            ConnectionTarget target, CancellationToken ct)
        {
            // ProbeAsync does not call this method, so it performs its own ping using the URL's
            // port and ignores target.PingPort.
            var result = new ConnectionTestResult { Target = target, TestedAt = DateTime.Now };
            var sw = System.Diagnostics.Stopwatch.StartNew();
            try
            {
                ct.ThrowIfCancellationRequested();

                var request = (HttpWebRequest)WebRequest.Create(target.Url);
                request.Method            = "GET";
                request.Timeout           = HTTP_TIMEOUT_MS;
                // Unlike the other HTTP probes, this one follows redirects, so the result
                // describes the final document served.
                request.AllowAutoRedirect = true;

                using (AbortOnTimeoutOrCancel(request, ct))
                using (var response = (HttpWebResponse)await Task.Factory
                    .FromAsync(request.BeginGetResponse, request.EndGetResponse, null))
                {
                    // HttpStatus is set before the body is read, but Reachable only after a full
                    // read. A failed read therefore leaves the status in place, with Reachable
                    // false and the exception message as Error.
                    result.HttpStatus = (int)response.StatusCode;
                    using (var reader = new System.IO.StreamReader(response.GetResponseStream()))
                    {
                        string body = await reader.ReadToEndAsync();

                        result.Reachable = true;

                        if (string.IsNullOrWhiteSpace(body))
                        {
                            result.ResponseBody = string.Format("Downloaded but empty ({0} bytes)", body?.Length ?? 0);
                        }
                        else
                        {
                            // Config file is valid JSON with "Active" and "Version" keys
                            bool isValidConfig = body.Contains("\"Active\"")
                                              && body.Contains("\"Version\"");

                            // The config check is a plain substring test: the quoted keys "Active"
                            // and "Version" must both appear somewhere in the text, and the JSON
                            // is not parsed.
                            result.ResponseBody = isValidConfig
                                ? string.Format("Downloaded OK ({0} bytes, valid config JSON)", body.Length)
                                : string.Format("Downloaded ({0} bytes, unexpected content)", body.Length);
                        }
                    }
                }
            }
            catch (WebException wex)
            {
                HandleWebException(wex, result);
            }
            catch (OperationCanceledException)
            {
                result.Reachable = false;
                result.Error     = "Cancelled";
            }
            catch (Exception ex)
            {
                result.Reachable = false;
                result.Error     = ex.Message;
            }

            sw.Stop();
            result.Elapsed = sw.Elapsed;

            // Post-probe TCP ping: parse host and port directly from the
            // config download URL. The ping confirms the port is open and
            // provides a latency figure for the tab header.
            try
            {
                // The ping runs after every outcome, including errors and cancellation. If Uri
                // cannot parse the URL, the constructor throws and the ping is skipped silently.
                var uri = new Uri(target.Url);
                string pingHost = uri.Host;
                // IsDefaultPort is true when the URL gives no port or the scheme's own default. An
                // https URL without a port pings 443, a URL ending in ":8080" pings 8080, and any
                // other scheme at its default port pings 80.
                int    pingPort = uri.IsDefaultPort
                    ? (uri.Scheme.Equals("https", StringComparison.OrdinalIgnoreCase) ? 443 : 80)
                    : uri.Port;
                if (!string.IsNullOrEmpty(pingHost))
                    await RunPingAsync(result, pingHost, pingPort);
            }
            catch { }

            return result;
        }
    }
}
