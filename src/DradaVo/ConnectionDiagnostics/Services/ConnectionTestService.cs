using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DradaVo.ConnectionDiagnostics.Interfaces;
using DradaVo.ConnectionDiagnostics.Models;
using DradaVo.ConnectionDiagnostics.Probes;
using DradaVo.ConnectionDiagnostics.Providers;
using DradaVo.ConnectionDiagnostics.Reporting;
using DradaVo.ConnectionManager;

namespace DradaVo.ConnectionDiagnostics.Services
{
    /// <summary>
    /// Orchestrates connection tests — delegates probing to <see cref="ConnectionProbe"/>
    /// and reporting to <see cref="ConnectionTestReporter"/>.
    /// </summary>
    public class ConnectionTestService : IConnectionTestRun
    {
        private readonly ConnectionManager.ConnectionManager _connectionManager;
        /// <summary>
        /// Starts empty and is replaced only when CaptureCurrentState succeeds with a live manager,
        /// so single-target tests before a full run probe without live credentials.
        /// </summary>
        private ProbeContext _probeContext = ProbeContext.Empty;

        public event Action<ConnectionTestResult> OnResultAvailable;
        public event Action<string> OnLogLine;

        public ConnectionTestService(ConnectionManager.ConnectionManager connectionManager = null)
        {
            _connectionManager = connectionManager;
        }

        public IEnumerable<ConnectionTarget> GetAvailableTargets()
        {
            return ConnectionTargetProvider.GetAvailableTargets();
        }

        public ConnectionTestSnapshot CaptureCurrentState()
        {
            var snapshot = new ConnectionTestSnapshot { CapturedAt = DateTime.UtcNow };
            // Without a manager the snapshot has no statuses and the probe context from any
            // earlier capture is kept.
            if (_connectionManager == null) { snapshot.LiveInstance = false; return snapshot; }

            try
            {
                snapshot.LiveInstance = true;
                snapshot.Statuses["SSO"] = _connectionManager.SSOConnectionManager?.GetStatus() ?? "N/A";
                snapshot.Statuses["Zephyr"] = _connectionManager.ZephyrConnectionManager?.GetStatus() ?? "N/A";
                snapshot.Statuses["CScreen"] = _connectionManager.CScreenConnectionManager?.GetStatus() ?? "N/A";
                snapshot.Statuses["ELJ"] = _connectionManager.ELJConnectionManager?.GetStatus() ?? "N/A";
                snapshot.Statuses["WELSALIO"] = (_connectionManager.WELSALIOConnectionManager as DradaVo.ConnectionManager.Common.Interfaces.IConnectionManager)?.GetStatus() ?? "N/A";
                snapshot.Statuses["IDAPI"] = (_connectionManager.IDAPIConnectionManager as DradaVo.ConnectionManager.Common.Interfaces.IConnectionManager)?.GetStatus() ?? "N/A";

                Dictionary<string, string> workspace = null;
                // Each live read is guarded on its own so one failing manager leaves the other
                // values in place.
                try { workspace = _connectionManager.ZephyrConnectionManager?.GetWorkspace(); } catch { }

                string ssoCred = null, ssoAppKey = null, ssoToken = null;
                try
                {
                    ssoCred = _connectionManager.SSOConnectionManager?.Input?.SSOCredentials;
                    ssoAppKey = _connectionManager.SSOConnectionManager?.Input?.AppKey;
                    ssoToken = _connectionManager.SSOConnectionManager?.Output?.Token;
                }
                catch { }

                Dictionary<string, string> zephyrSessionParameters = null;
                try { zephyrSessionParameters = _connectionManager.ZephyrConnectionManager?.Output?.SessionParameters; }
                catch { }

                // Session credentials and token are held for the probes only; the snapshot and
                // report carry just the status strings.
                _probeContext = new ProbeContext
                {
                    LiveWorkspace = workspace,
                    ZephyrSessionParameters = zephyrSessionParameters,
                    SsoCredentials = ssoCred,
                    SsoAppKey = ssoAppKey,
                    SsoToken = ssoToken
                };
            }
            catch { snapshot.LiveInstance = false; }

            return snapshot;
        }

        public async Task<ConnectionTestResult> TestTargetAsync(ConnectionTarget target, ConnectionTestOptions options, CancellationToken ct)
        {
            return await ConnectionProbe.ProbeAsync(target, options, parentResult: null, _probeContext, ct);
        }

        public async Task<IEnumerable<ConnectionTestResult>> TestAllAsync(IEnumerable<ConnectionTarget> targets, ConnectionTestOptions options, CancellationToken ct)
        {
            var snapshot = CaptureCurrentState();
            Log("--- Live connection state ---");
            if (snapshot.LiveInstance)
            {
                foreach (var kvp in snapshot.Statuses)
                {
                    Log($"  {kvp.Key}: {kvp.Value}");
                }
            }
            else
            {
                Log("  No live ConnectionManager — snapshot not available");
            }
            Log("");

            var results = new List<ConnectionTestResult>();

            // Order: SSO 0, Config Download 1, everything else 2, ELJ and "ELJ - " targets 3, so
            // Zephyr is probed before any ELJ target. OrderBy is stable, so provider order holds
            // within each group.
            var ordered = targets
                .OrderBy(t => t.ConnectionKey == "SSO" ? 0 :
                              t.ConnectionKey == "Config Download" ? 1 :
                              t.ConnectionKey == "ELJ" || t.ConnectionKey.StartsWith("ELJ - ", StringComparison.Ordinal) ? 3 : 2)
                .ToList();

            ConnectionTestResult zephyrResult = null;

            foreach (var target in ordered)
            {
                // Cancellation is checked only between targets, so a probe in progress runs to its
                // own end.
                ct.ThrowIfCancellationRequested();

                Log($"[{DateTime.Now:HH:mm:ss.fff}] Testing {target.DisplayName}...");

                ConnectionTestResult result;
                // Config Download has its own probe and never gets options or the probe context.
                if (target.ConnectionKey == "Config Download")
                {
                    result = await ConnectionProbe.ProbeConfigDownloadAsync(target, ct);
                }
                else
                {
                    result = await ConnectionProbe.ProbeAsync(
                        target, options,
                        parentResult: target.ConnectionKey == "ELJ" ? zephyrResult : null,
                        _probeContext, ct);
                }

                if (target.ConnectionKey == "Zephyr")
                {
                    zephyrResult = result;
                }

                results.Add(result);
                OnResultAvailable?.Invoke(result);

                if (result.Skipped)
                {
                    Log("  -> SKIPPED: " + result.SkipReason);
                }
                else if (result.Reachable)
                {
                    if (result.HttpStatus > 0)
                    {
                        Log($"  -> Reachable (HTTP {result.HttpStatus}, {result.Elapsed.TotalMilliseconds:F0} ms)");
                    }
                    else
                    {
                        Log($"  -> Reachable ({result.ResponseBody ?? "connected"}, {result.Elapsed.TotalMilliseconds:F0} ms)");
                    }
                }
                else
                {
                    Log($"  -> NOT reachable: {result.Error} ({result.Elapsed.TotalMilliseconds:F0} ms)");
                }
            }

            Log("");

            // The report is built and saved only when the loop finishes; cancelling part-way
            // writes no report.
            var report = GenerateReport(snapshot, results, options);
            var reportPath = SaveReport(report);
            Log("Report saved: " + reportPath);

            return results;
        }

        public string GenerateReport(ConnectionTestSnapshot snapshot, IEnumerable<ConnectionTestResult> results, ConnectionTestOptions options)
        {
            return ConnectionTestReporter.GenerateReport(snapshot, results, options);
        }

        public string SaveReport(string report)
        {
            return ConnectionTestReporter.SaveReport(report);
        }

        private void Log(string message)
        {
            OnLogLine?.Invoke(message);
        }
    }
}
