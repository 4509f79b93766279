using System;
using System.IO;
using System.Linq;
using System.Text;
using DradaVo.ConnectionDiagnostics.Models;

namespace DradaVo.ConnectionDiagnostics.Reporting
{
    /// <summary>
    /// Generates and saves connection test reports.
    /// </summary>
    public static class ConnectionTestReporter
    {
        public static string GenerateReport(
            ConnectionTestSnapshot snapshot,
            System.Collections.Generic.IEnumerable<ConnectionTestResult> results,
            ConnectionTestOptions options)
        {
            var sb = new StringBuilder();
            var divider = "=======================================================";

            sb.AppendLine(divider);
            sb.AppendLine("  XL Add-in — Connection Diagnostics Report");
            sb.AppendLine($"  Generated  : {DateTime.Now:yyyy-MM-dd HH:mm:ss}");
            sb.AppendLine($"  Machine    : {Environment.MachineName}");
            sb.AppendLine($"  OS User    : {Environment.UserDomainName}\\{Environment.UserName}");
            sb.AppendLine($"  Anonymous  : {(options?.Anonymous == true ? "Yes" : "No")}");
            sb.AppendLine(divider);
            sb.AppendLine();

            sb.AppendLine("--- Live Connection State (at time of test) ---");
            if (snapshot.LiveInstance)
            {
                sb.AppendLine("  Source   : Live ConnectionManager.Instance");
                foreach (var kvp in snapshot.Statuses)
                {
                    sb.AppendLine($"  {kvp.Key,-8} : {kvp.Value}");
                }
            }
            else
            {
                sb.AppendLine("  Source   : Not running");
            }
            sb.AppendLine();

            sb.AppendLine("--- Probe Results ---");
            sb.AppendLine();

            foreach (var result in results)
            {
                sb.AppendLine($"[{result.TestedAt:HH:mm:ss.fff}]  {result.Target.ConnectionKey} ({result.Target.Environment})");
                if (result.Skipped)
                {
                    sb.AppendLine("  Skipped    : YES");
                    sb.AppendLine("  Reason     : " + result.SkipReason);
                }
                else
                {
                    // Only the key exactly "ELJ" is reported as TCP; "ELJ - " targets fall to the
                    // URL branch below.
                    if (result.Target.ConnectionKey == "ELJ")
                    {
                        string elHost = null;
                        // Falls back to the configured port, then to 2812, when the response text
                        // gives no port.
                        int elPort = result.Target.Port ?? 2812;
                        if (!string.IsNullOrEmpty(result.ResponseBody) &&
                            result.ResponseBody.StartsWith("TCP connected to "))
                        {
                            var elAddr = result.ResponseBody.Substring("TCP connected to ".Length);
                            // LastIndexOf so the port is taken after the final colon; "TCP
                            // connected to host:2812" gives host "host", port 2812. A colon at
                            // index 0 keeps the whole text as host.
                            var elColon = elAddr.LastIndexOf(':');
                            if (elColon > 0)
                            {
                                elHost = elAddr.Substring(0, elColon);
                                if (int.TryParse(elAddr.Substring(elColon + 1), out var elp))
                                {
                                    elPort = elp;
                                }
                            }
                            else
                            {
                                elHost = elAddr;
                            }
                        }
                        sb.AppendLine($"  Host       : {elHost ?? "unknown"}");
                        sb.AppendLine($"  Port       : {elPort}");
                        sb.AppendLine("  Probe      : TCP connect");
                    }
                    else
                    {
                        sb.AppendLine("  URL        : " + result.Target.Url);
                        if (result.Target.ConnectionKey == "SSO")
                        {
                            sb.AppendLine("  Probe      : POST /api/startAppSession");
                        }
                        else if (result.Target.ConnectionKey == "WELSALIO" ||
                                 (result.Target.Url?.StartsWith("wss://", StringComparison.OrdinalIgnoreCase) ?? false) ||
                                 (result.Target.Url?.StartsWith("ws://", StringComparison.OrdinalIgnoreCase) ?? false))
                        {
                            sb.AppendLine("  Probe      : WebSocket connect");
                        }
                        else
                        {
                            sb.AppendLine("  Probe      : HEAD /");
                        }
                    }
                    sb.AppendLine("  Reachable  : " + (result.Reachable ? "YES" : "NO"));
                    if (result.HttpStatus > 0)
                    {
                        sb.AppendLine($"  HTTP       : {result.HttpStatus}");
                    }
                    sb.AppendLine($"  Elapsed    : {result.Elapsed.TotalMilliseconds:F0} ms");
                    if (!string.IsNullOrEmpty(result.Error))
                    {
                        sb.AppendLine("  Error      : " + result.Error);
                    }
                    if (!string.IsNullOrEmpty(result.ResponseBody))
                    {
                        sb.AppendLine("  Response   : " + result.ResponseBody);
                    }
                    if (!string.IsNullOrEmpty(result.PingResult))
                    {
                        sb.AppendLine("  TCP Ping   : " + result.PingResult);
                    }
                }
                sb.AppendLine();
            }

            var list = results.ToList();
            // Skipped results count only as skipped, never as reachable or failed.
            int reachable = list.Count(r => r.Reachable && !r.Skipped);
            int failed = list.Count(r => !r.Reachable && !r.Skipped);
            int skipped = list.Count(r => r.Skipped);
            // Sum of each probe's elapsed time, not wall-clock time of the run.
            double totalSeconds = list.Sum(r => r.Elapsed.TotalSeconds);

            sb.AppendLine("--- Summary ---");
            sb.AppendLine($"  Targets    : {list.Count}");
            sb.AppendLine($"  Reachable  : {reachable}");
            sb.AppendLine($"  Unreachable: {failed}");
            sb.AppendLine($"  Skipped    : {skipped}");
            sb.AppendLine($"  Total time : {totalSeconds:F1} s");
            sb.AppendLine(divider);
            sb.AppendLine("--- Network Details ---");
            sb.AppendLine(NetworkInfo.Collect());

            return sb.ToString();
        }

        public static string SaveReport(string report)
        {
            string dir = Path.Combine(CU.Core.Branding.Folder.Log, "ConnectionDiagnostics");
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            // Names have one-second resolution, so two saves in the same second overwrite each
            // other.
            string fileName = $"ConnectionTestRun_{DateTime.Now:yyyyMMdd_HHmmss}.txt";
            string filePath = Path.Combine(dir, fileName);
            File.WriteAllText(filePath, report, Encoding.UTF8);

            return filePath;
        }

        public static string GetLastReportPath()
        {
            string dir = Path.Combine(CU.Core.Branding.Folder.Log, "ConnectionDiagnostics");
            if (!Directory.Exists(dir)) { return null; }

            // Picks by last write time over every .txt in the folder, not only files named by
            // SaveReport.
            return Directory.GetFiles(dir, "*.txt")
                .Select(f => new FileInfo(f))
                .OrderByDescending(f => f.LastWriteTime)
                .FirstOrDefault()?.FullName;
        }
    }
}
