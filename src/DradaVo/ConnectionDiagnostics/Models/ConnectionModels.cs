using System;
using System.Collections.Generic;

namespace DradaVo.ConnectionDiagnostics.Models
{
    // ------------------------------------------------------------------ //
    // Primary target descriptor used by all actions                        //
    // ------------------------------------------------------------------ //
    public class ConnectionTarget
    {
        /// <summary>Human-readable connection key  (e.g. "Zephyr", "ELJ", "SSO")</summary>
        public string ConnectionKey { get; set; }

        /// <summary>Environment name  (e.g. "Production", "QA")  — null if not environment-specific</summary>
        public string Environment { get; set; }

        /// <summary>Full URL that will be probed (e.g. "http://localhost:2818/api")</summary>
        public string Url { get; set; }

        /// <summary>Derived port — may be null if URL does not encode one</summary>
        public int? Port { get; set; }

        /// <summary>True for endpoints that can only be reached if a parent connection succeeded first</summary>
        public bool RequiresParent { get; set; }

        /// <summary>Key of the parent ConnectionTarget that must be Reachable first (e.g. "Zephyr" for ELJ/SSO)</summary>
        public string ParentKey { get; set; }

        /// <summary>Friendly display string used as tab title</summary>
        public string DisplayName
        {
            // Shows the URL when one is set, else the port, e.g. "ELJ (port 2812)". A null Port
            // renders as "(port )".
            get
            {
                if (!string.IsNullOrEmpty(Url))
                    return $"{ConnectionKey} — {Url}";
                return $"{ConnectionKey} (port {Port})";
            }
        }

        /// <summary>TCP port to use for the post-probe ping. Defaults to 443 (HTTPS/WELSALIO).</summary>
        public int PingPort { get; set; } = 443;
    }

    // ------------------------------------------------------------------ //
    // Options — controls for a single test run                            //
    // ------------------------------------------------------------------ //
    public class ConnectionTestOptions
    {
        /// <summary>
        /// When true, SSO login request will be sent with an empty / anonymous payload.
        /// Default: false (use the live session or stored credentials)
        /// </summary>
        public bool Anonymous { get; set; }
    }

    // ------------------------------------------------------------------ //
    // Single result record                                                 //
    // ------------------------------------------------------------------ //
    public class ConnectionTestResult
    {
        public ConnectionTarget Target { get; set; }
        /// <summary>
        /// True whenever the host answered at all: any HTTP status, a WebSocket handshake or a
        /// successful follow-up ping. It can be true while Error is set.
        /// </summary>
        public bool Reachable { get; set; }
        /// <summary>
        /// When true, no probe traffic and no ping happened, and Elapsed is zero.
        /// </summary>
        public bool Skipped { get; set; }
        public string SkipReason { get; set; }
        /// <summary>
        /// 0 means no HTTP response was received.
        /// </summary>
        public int HttpStatus { get; set; }
        public string ResponseBody { get; set; }
        public string Error { get; set; }
        public TimeSpan Elapsed { get; set; }
        public DateTime TestedAt { get; set; }
        public string PingResult { get; set; }
        /// <summary>
        /// Written only on a successful ping; stays 0 on timeout or error, so read it together with
        /// PingResult.
        /// </summary>
        public long PingElapsedMs { get; set; }
    }

    // ------------------------------------------------------------------ //
    // Snapshot — captured from the live Forms app BEFORE tests run        //
    // ------------------------------------------------------------------ //
    public class ConnectionTestSnapshot
    {
        /// <summary>Connection key → status string, e.g. "Zephyr" → "Online"</summary>
        public Dictionary<string, string> Statuses { get; set; } = new Dictionary<string, string>();

        public DateTime CapturedAt { get; set; }

        /// <summary>True when the app is running — false when falling back to static/disk values.</summary>
        public bool LiveInstance { get; set; }
    }
}
