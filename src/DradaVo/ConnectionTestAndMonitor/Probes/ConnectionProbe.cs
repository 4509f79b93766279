/*
 * Probes one connection target and records the outcome in a ConnectionTestResult. ProbeAsync picks
 * a probe by connection key or URL scheme: a raw TCP connect for ELJ, a JSON POST for SSO, a
 * WebSocket handshake, or an HTTP HEAD with a GET fallback. The HTTP paths share ReadHttpResponse
 * and HandleWebException, which count any HTTP response, whatever its status, as reachable and
 * store a masked, truncated body. Unless the probe was skipped, a second TCP connect to the
 * target's host on PingPort follows and fills the ping fields. ELJ's address comes from the target
 * itself or, when that is absent, from the ProbeContext session parameters and workspace, but only
 * after its parent probe succeeded.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using DradaVo.ConnectionTestAndMonitor.Models;
using ProbeContext = DradaVo.ConnectionDiagnostics.Models.ProbeContext;

namespace DradaVo.ConnectionTestAndMonitor.Probes
{
    public static class ConnectionProbe
    {
        /// <summary>
        /// Each timeout bounds one attempt: an HTTP request, the ELJ connect, or the whole
        /// WebSocket connect-and-close. The HEAD-then-GET path can therefore take about twice
        /// HTTP_TIMEOUT_MS.
        /// </summary>
        private const int HTTP_TIMEOUT_MS = 10000;
        private const int TCP_TIMEOUT_MS = 10000;
        private const int MAX_RESPONSE_LENGTH = 512;
        private const int PING_TIMEOUT_MS = 5000;

        /// <summary>
        /// Runs once before the class is first used. It changes process-wide ServicePointManager
        /// settings, which every HttpWebRequest in the process shares.
        /// </summary>
        static ConnectionProbe()
        {
            ServicePointManager.Expect100Continue = true;
            // When the protocol is SystemDefault the OS choice is left alone; otherwise TLS 1.2 is
            // OR-ed into the protocols already enabled rather than replacing them.
            if (ServicePointManager.SecurityProtocol != SecurityProtocolType.SystemDefault)
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
        }

        /// <summary>
        /// ctx supplies the live SSO values, the session parameters and the workspace; parentResult
        /// is read only by the ELJ probe.
        /// </summary>
        public static async Task<ConnectionTestResult> ProbeAsync(
            ConnectionTarget target, ConnectionTestOptions options,
            ConnectionTestResult parentResult, ProbeContext ctx, CancellationToken ct)
        {
            ConnectionTestResult result;

            if (target.ConnectionKey == "ELJ")
                result = await ProbeEljAsync(target, parentResult, ctx, ct);
            else if (target.ConnectionKey == "SSO")
                result = await ProbeSsoAsync(target, options, ctx.SsoCredentials, ctx.SsoAppKey, ct);
            else if (target.ConnectionKey == "WELSALIO" || IsWebSocketUrl(target.Url))
                result = await ProbeWebSocketAsync(target, ctx.SsoToken, ct);
            else
                result = await ProbeHttpHeadAsync(target, ct);

            // TCP ping pass on the target's host
            if (!result.Skipped)
            {
                // Unreachable results still get a ping, which gives a separate TCP reading; only
                // skipped ones do not. A null host (no Url, an unparsable Url, or no resolvable
                // ELJ address) means no ping, and PingResult stays null.
                string pingHost = ResolveHostForPing(target, ctx);
                if (!string.IsNullOrEmpty(pingHost))
                    await RunPingAsync(result, pingHost, target.PingPort);
            }

            return result;
        }

        /// <summary>
        /// For ELJ the host comes from ResolveEljEndpoint's session or workspace lookup, and its
        /// port is discarded because the ping always uses PingPort. Other targets use the host part
        /// of an absolute Url; a relative or malformed Url makes the Uri constructor throw and
        /// yields null.
        /// </summary>
        private static string ResolveHostForPing(ConnectionTarget target, ProbeContext ctx)
        {
            if (target.ConnectionKey == "ELJ")
                return ResolveEljEndpoint(ctx, target.Port ?? 2812).Item1;

            if (!string.IsNullOrEmpty(target.Url))
            {
                try { return new Uri(target.Url).Host; }
                catch { return null; }
            }

            return null;
        }

        /// <summary>
        /// Never throws. Success stores the connect time in both PingResult and PingElapsedMs,
        /// while a timeout or an error only sets PingResult text, so PingElapsedMs stays 0 for
        /// them. The wait is not tied to any cancellation token.
        /// </summary>
        private static async Task RunPingAsync(ConnectionTestResult result, string host, int port)
        {
            try
            {
                var sw = Stopwatch.StartNew();
                using (var tcp = new TcpClient())
                {
                    var connectTask = tcp.ConnectAsync(host, port);
                    // If the connect has not finished after PING_TIMEOUT_MS, a timeout is reported
                    // and the using block disposes the TcpClient.
                    var completed = await Task.WhenAny(connectTask, Task.Delay(PING_TIMEOUT_MS));
                    if (completed == connectTask)
                    {
                        await connectTask; // surface any exception
                        sw.Stop();
                        result.PingResult = $"TCP OK port {port} ({sw.ElapsedMilliseconds} ms)";
                        result.PingElapsedMs = sw.ElapsedMilliseconds;
                    }
                    else
                    {
                        result.PingResult = $"TCP timeout port {port} (>{PING_TIMEOUT_MS} ms)";
                    }
                }
            }
            catch (Exception ex)
            {
                // Socket errors often arrive wrapped, so the inner message is preferred when there
                // is one.
                result.PingResult = $"TCP error port {port}: {ex.InnerException?.Message ?? ex.Message}";
            }
        }

        /// <summary>
        /// Records the reply the same way as the HTTP probes do; Elapsed also includes the
        /// credential lookup.
        /// </summary>
        private static async Task<ConnectionTestResult> ProbeSsoAsync(
            ConnectionTarget target, ConnectionTestOptions options,
            string liveSsoCredentials, string liveSsoAppKey, CancellationToken ct)
        {
            var result = new ConnectionTestResult { Target = target, TestedAt = DateTime.UtcNow };
            var sw = Stopwatch.StartNew();

            try
            {
                ct.ThrowIfCancellationRequested();

                // StartAppSession body needs an appKey + a credentials blob.
                // Prefer the live SSO values; only fall back to reading config
                // when they are not available.
                string appKey = string.Empty;
                string credentials = string.Empty;
                // Anonymous leaves both appKey and credentials empty, so the POST carries blank
                // values. A live pair with either half empty is discarded as a whole, and both
                // values then come from settings.
                if (!options.Anonymous)
                {
                    if (!string.IsNullOrEmpty(liveSsoCredentials) && !string.IsNullOrEmpty(liveSsoAppKey))
                    {
                        credentials = liveSsoCredentials;
                        appKey = liveSsoAppKey;
                    }
                    else
                    {
                        try
                        {
                            var mgr = CommonUtility.FSSettingsManager.Instance;
                            if (mgr?.FSSettings != null)
                                credentials = mgr.FSSettings.SSOCredentials ?? string.Empty;
                            // appKey is set only after the settings read, so if
                            // FSSettingsManager.Instance throws, the catch leaves appKey empty as
                            // well as credentials.
                            appKey = "iceXL";
                        }
                        catch { /* non-fatal */ }
                    }
                }

                // TrimEnd avoids a double slash when Url ends in '/'. A null Url throws here and
                // lands in the general catch as an Error.
                var ssoUrl = target.Url.TrimEnd('/') + "/api/startAppSession";
                var body = "{ \"appKey\": \"" + appKey + "\", \"credentials\": \"" + credentials + "\" }";

                var request = (HttpWebRequest)WebRequest.Create(ssoUrl);
                request.Method = "POST";
                request.ContentType = "application/json";
                request.Timeout = HTTP_TIMEOUT_MS;
                request.AllowAutoRedirect = false;

                var bodyBytes = System.Text.Encoding.UTF8.GetBytes(body);
                // ContentLength is the UTF-8 byte count, not the character count; the two differ
                // once the body holds non-ASCII characters.
                request.ContentLength = bodyBytes.Length;

                // The request stream is disposed before the response is requested, which completes
                // the upload. Apart from the check at the start, the token reaches only this
                // write.
                using (var reqStream = await Task.Factory.FromAsync(
                    request.BeginGetRequestStream, request.EndGetRequestStream, null))
                    await reqStream.WriteAsync(bodyBytes, 0, bodyBytes.Length, ct);

                await ReadHttpResponse(request, result);
            }
            catch (WebException wex)
            {
                // Non-success statuses arrive as a WebException that carries the response, and
                // HandleWebException still counts them as reachable.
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

            sw.Stop();
            result.Elapsed = sw.Elapsed;
            return result;
        }

        /// <summary>
        /// Redirects are not followed, so the recorded status belongs to this Url itself.
        /// </summary>
        private static async Task<ConnectionTestResult> ProbeHttpHeadAsync(ConnectionTarget target, CancellationToken ct)
        {
            var result = new ConnectionTestResult { Target = target, TestedAt = DateTime.UtcNow };
            var sw = Stopwatch.StartNew();

            try
            {
                // This is the only cancellation check; once the request starts, it runs until it
                // completes or times out.
                ct.ThrowIfCancellationRequested();

                var request = (HttpWebRequest)WebRequest.Create(target.Url);
                request.Method = "HEAD";
                request.Timeout = HTTP_TIMEOUT_MS;
                request.AllowAutoRedirect = false;

                await ReadHttpResponse(request, result);
            }
            catch (WebException wex)
            {
                // A WebException with a response (e.g. 405 Method Not Allowed on HEAD) is still a live endpoint
                if (wex.Response != null)
                {
                    HandleWebException(wex, result);
                }
                else
                {
                    // No response at all — could be DNS failure, refused, timeout
                    // Try a GET as fallback in case HEAD is blocked
                    try
                    {
                        // A HEAD timeout thrown by ReadHttpResponse has no Response, so it also
                        // ends up here. For example, a silent host costs 10000 ms for HEAD and
                        // another 10000 ms for GET before it is recorded as failed.
                        var request = (HttpWebRequest)WebRequest.Create(target.Url);
                        request.Method = "GET";
                        request.Timeout = HTTP_TIMEOUT_MS;
                        request.AllowAutoRedirect = false;
                        await ReadHttpResponse(request, result);
                    }
                    catch (WebException innerWex)
                    {
                        // If the GET also fails, its outcome alone is recorded; the HEAD error is
                        // not kept.
                        HandleWebException(innerWex, result);
                    }
                    catch (Exception innerEx)
                    {
                        result.Reachable = false;
                        result.Error = innerEx.Message;
                    }
                }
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

            sw.Stop();
            result.Elapsed = sw.Elapsed;
            return result;
        }

        /// <summary>
        /// zephyrResult is the parent probe's result and matters only when the target has no Url of
        /// its own.
        /// </summary>
        private static async Task<ConnectionTestResult> ProbeEljAsync(
            ConnectionTarget target, ConnectionTestResult zephyrResult,
            ProbeContext ctx, CancellationToken ct)
        {
            var result = new ConnectionTestResult { Target = target, TestedAt = DateTime.UtcNow };

            string host;
            int port;

            // A Url bypasses both the parent check and the context lookup. Without "://", or if
            // the Url does not parse, the whole string is taken as the host, so a bare host name
            // works.
            if (!string.IsNullOrWhiteSpace(target.Url))
            {
                // Direct endpoint given on the target; a URL with a scheme gives its host
                host = target.Url.Contains("://") && Uri.TryCreate(target.Url, UriKind.Absolute, out Uri eljUri)
                    ? eljUri.Host : target.Url;
                // The raw connect uses Port, falling back to 2812; PingPort is used only by the
                // separate ping pass.
                port = target.Port ?? 2812;
            }
            else
            {
                // Skipped results return with Elapsed at zero and get no ping pass in ProbeAsync.
                if (zephyrResult == null || !zephyrResult.Reachable)
                {
                    result.Skipped = true;
                    result.SkipReason = "Zephyr not reachable — ELJ address unknown";
                    return result;
                }

                (host, port) = ResolveEljEndpoint(ctx, target.Port ?? 2812);
                // ResolveEljEndpoint returns a null host when neither the session parameters nor
                // the workspace give one.
                if (string.IsNullOrEmpty(host))
                {
                    result.Skipped = true;
                    result.SkipReason = "ELJ host could not be resolved from Zephyr session parameters or workspace";
                    return result;
                }
            }

            var sw = Stopwatch.StartNew();
            try
            {
                // Raw TCP connect
                using (var client = new TcpClient())
                {
                    var connectTask = client.ConnectAsync(host, port);
                    // Cancelling ct ends this delay early, and WhenAny does not throw for that. A
                    // cancel during the connect is therefore reported as a timeout, unless the
                    // connect had already failed.
                    var timeoutTask = Task.Delay(TCP_TIMEOUT_MS, ct);
                    var completed = await Task.WhenAny(connectTask, timeoutTask);

                    // The first branch needs the connect to have won the race and succeeded. A
                    // connect that has faulted by the time WhenAny returns is reported with its
                    // own error, even if the timeout won.
                    if (completed == connectTask && !connectTask.IsFaulted)
                    {
                        result.Reachable = true;
                        result.ResponseBody = $"TCP connected to {host}:{port}";
                    }
                    else if (connectTask.IsFaulted)
                    {
                        result.Reachable = false;
                        result.Error = connectTask.Exception?.InnerException?.Message ?? "Connection refused";
                    }
                    else
                    {
                        result.Reachable = false;
                        result.Error = "Connection timed out";
                    }
                }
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

            sw.Stop();
            result.Elapsed = sw.Elapsed;
            return result;
        }

        /// <summary>
        /// The scheme test ignores case; null or empty is not a WebSocket URL.
        /// </summary>
        private static bool IsWebSocketUrl(string url)
        {
            return !string.IsNullOrEmpty(url) &&
                   (url.StartsWith("wss://", StringComparison.OrdinalIgnoreCase) ||
                    url.StartsWith("ws://", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The linked source gives connect and close together one TCP_TIMEOUT_MS budget and still
        /// honours the caller's token. Both outcomes surface as OperationCanceledException, hence
        /// the shared message.
        /// </summary>
        private static async Task<ConnectionTestResult> ProbeWebSocketAsync(
            ConnectionTarget target, string liveSsoToken, CancellationToken ct)
        {
            var result = new ConnectionTestResult { Target = target, TestedAt = DateTime.UtcNow };
            var sw = Stopwatch.StartNew();

            try
            {
                ct.ThrowIfCancellationRequested();

                using (var ws = new System.Net.WebSockets.ClientWebSocket())
                {
                    // The cookie is sent only when a live token exists; otherwise the handshake is
                    // attempted without it.
                    if (!string.IsNullOrEmpty(liveSsoToken))
                        ws.Options.SetRequestHeader("Cookie", "iceSsoCookie=" + liveSsoToken);

                    var cts = CancellationTokenSource.CreateLinkedTokenSource(ct);
                    cts.CancelAfter(TCP_TIMEOUT_MS);

                    await ws.ConnectAsync(new Uri(target.Url), cts.Token);

                    // Reachable is set before the close, so if CloseAsync throws, the catch sets
                    // it back to false and records the close error.
                    result.Reachable = true;
                    result.ResponseBody = $"WebSocket connected (state: {ws.State})";

                    await ws.CloseAsync(
                        System.Net.WebSockets.WebSocketCloseStatus.NormalClosure,
                        "probe", cts.Token);
                }
            }
            catch (System.Net.WebSockets.WebSocketException wsex)
            {
                result.Reachable = false;
                result.Error = wsex.Message;
            }
            catch (OperationCanceledException)
            {
                result.Reachable = false;
                result.Error = "Cancelled or timed out";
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
        /// HttpWebRequest.Timeout does not apply to BeginGetResponse, so the wait is bounded here
        /// by racing a delay of the same length.
        /// </summary>
        private static async Task ReadHttpResponse(HttpWebRequest request, ConnectionTestResult result)
        {
            var responseTask = Task.Factory.FromAsync(
                request.BeginGetResponse, request.EndGetResponse, null);
            if (await Task.WhenAny(responseTask, Task.Delay(request.Timeout)) != responseTask)
            {
                // Abort makes the pending task fault, and the OnlyOnFaulted continuation reads its
                // exception so it is not left unobserved. The thrown WebException carries no
                // Response, which callers treat as a failure and the HEAD probe treats as a reason
                // to retry with GET.
                request.Abort();
                _ = responseTask.ContinueWith(t => t.Exception, TaskContinuationOptions.OnlyOnFaulted);
                throw new WebException("The operation has timed out", WebExceptionStatus.Timeout);
            }
            var response = (HttpWebResponse)await responseTask;

            using (response)
            {
                // Any response that gets here counts as reachable; the body read below may fail
                // without changing that.
                result.Reachable = true;
                result.HttpStatus = (int)response.StatusCode;

                try
                {
                    using (var reader = new System.IO.StreamReader(response.GetResponseStream()))
                    {
                        var body = await reader.ReadToEndAsync();
                        result.ResponseBody = MaskAndTruncate(body);
                    }
                }
                catch { /* body read is best-effort */ }
            }
        }

        // Prefers Zephyr session parameters; falls back to workspace keys.
        private static (string host, int port) ResolveEljEndpoint(ProbeContext ctx, int defaultPort)
        {
            string host = null;
            int port = defaultPort;

            if (ctx.ZephyrSessionParameters != null)
            {
                // The value is used as the host as it stands, without URI parsing; an empty value
                // or "none" counts as absent.
                if (ctx.ZephyrSessionParameters.TryGetValue("conn.dflt.url", out var url) &&
                    !string.IsNullOrEmpty(url) && url != "none")
                {
                    host = url;
                }

                // A session port applies even when the session url is absent, and an unparsable
                // port keeps the default.
                if (ctx.ZephyrSessionParameters.TryGetValue("conn.dflt.port", out var portStr) &&
                    int.TryParse(portStr, out var parsedPort))
                {
                    port = parsedPort;
                }
            }

            // The workspace is consulted only while host is still empty, and its server.port then
            // overrides any session port. For example, a session url of "none" with port 3000 and
            // a workspace port of 4000 gives 4000; with no workspace port, 3000 stays. A missing
            // server.address leaves host null.
            if (string.IsNullOrEmpty(host) && ctx.LiveWorkspace != null)
            {
                ctx.LiveWorkspace.TryGetValue("server.address", out host);
                if (ctx.LiveWorkspace.TryGetValue("server.port", out var wsPort) &&
                    int.TryParse(wsPort, out var parsedWsPort))
                {
                    port = parsedWsPort;
                }
            }

            return (host, port);
        }

        /// <summary>
        /// Shared by the HTTP probes. A response inside the exception, such as a 404 or 500, means
        /// the server answered, so the target is reachable with that status. Without one (DNS
        /// failure, refusal, timeout), the message becomes Error. Here the body is read
        /// synchronously.
        /// </summary>
        private static void HandleWebException(WebException wex, ConnectionTestResult result)
        {
            // A response was returned — server is alive regardless of status code
            if (wex.Response is HttpWebResponse httpResponse)
            {
                result.Reachable = true;
                result.HttpStatus = (int)httpResponse.StatusCode;

                try
                {
                    using (var reader = new System.IO.StreamReader(httpResponse.GetResponseStream()))
                    {
                        var body = reader.ReadToEnd();
                        result.ResponseBody = MaskAndTruncate(body);
                    }
                }
                catch { /* best-effort body read */ }
            }
            else
            {
                result.Reachable = false;
                result.Error = wex.Message;
            }
        }

        /// <summary>
        /// Masking runs before truncation, so a secret that straddles the 512 boundary is already
        /// replaced. Each pattern matches a quoted key, optional spaces, a colon and a quoted
        /// value, and rewrites it in compact form: "token" : "abc" becomes
        /// "token":"&lt;REDACTED&gt;". Null or empty input is returned as is.
        /// </summary>
        private static string MaskAndTruncate(string body)
        {
            if (string.IsNullOrEmpty(body)) return body;

            // Mask common token/credential patterns
            body = Regex.Replace(body,
                @"""token""\s*:\s*""[^""]*""",
                @"""token"":""<REDACTED>""");
            body = Regex.Replace(body,
                @"""credentials""\s*:\s*""[^""]*""",
                @"""credentials"":""<REDACTED>""");

            // For example, a 600-character body keeps its first 512 characters plus "...", 515 in
            // all.
            if (body.Length > MAX_RESPONSE_LENGTH)
                body = body.Substring(0, MAX_RESPONSE_LENGTH) + "...";

            return body;
        }
    }
}
