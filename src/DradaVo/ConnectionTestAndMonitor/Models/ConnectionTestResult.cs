/*
 * Outcome of probing one target. Skipped with SkipReason marks a target that was not probed;
 * otherwise reachability, HTTP status, response text or Error, timing and a separate TCP ping
 * outcome are filled.
 */
using System;

namespace DradaVo.ConnectionTestAndMonitor.Models
{
    public class ConnectionTestResult
    {
        public ConnectionTarget Target { get; set; }
        public bool Reachable { get; set; }
        public bool Skipped { get; set; }
        public string SkipReason { get; set; }
        public int HttpStatus { get; set; }
        public string ResponseBody { get; set; }
        public string Error { get; set; }
        public TimeSpan Elapsed { get; set; }
        public DateTime TestedAt { get; set; }
        public string PingResult { get; set; }
        public long PingElapsedMs { get; set; }
    }
}
