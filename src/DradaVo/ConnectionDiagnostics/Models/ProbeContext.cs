namespace DradaVo.ConnectionDiagnostics.Models
{
    /// <summary>
    /// Carries real application state into all probe calls.
    /// All fields are optional — probes degrade gracefully to empty/fallback values.
    /// </summary>
    public class ProbeContext
    {
        /// <summary>
        /// Live workspace variables from the running app instance.
        /// Contains e.g. server.address, server.port.
        /// Null if app is offline.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> LiveWorkspace { get; set; }

        /// <summary>
        /// Zephyr session parameters.
        ///
        /// Key entries:
        ///   "conn.dflt.url"  = ELJ server host address
        ///   "conn.dflt.port" = ELJ server port          (e.g. "2812")
        ///
        /// Null if app is offline.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> ZephyrSessionParameters { get; set; }

        /// <summary>
        /// Real SSO credentials from the active app session.
        /// Never stored on disk — lives in memory for the duration of the test run only.
        /// </summary>
        public string SsoCredentials { get; set; }

        /// <summary>
        /// App key from the active app session.
        /// </summary>
        public string SsoAppKey { get; set; }

        /// <summary>
        /// Live SSO token, sent as a cookie on the WebSocket probe.
        /// </summary>
        public string SsoToken { get; set; }

        /// <summary>
        /// One shared instance used wherever no context exists, since ProbeAsync dereferences ctx
        /// without a null check. Its properties are settable, so nothing should assign to them.
        /// </summary>
        public static readonly ProbeContext Empty = new ProbeContext();
    }
}
