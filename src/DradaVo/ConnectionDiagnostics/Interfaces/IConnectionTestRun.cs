using DradaVo.ConnectionDiagnostics.Models;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace DradaVo.ConnectionDiagnostics.Interfaces
{
    /// <summary>
    /// Contract that drives a full Test Connections Run lifecycle.
    /// </summary>
    public interface IConnectionTestRun
    {
        /// <summary>
        /// Resolves available ConnectionTargets from configuration + in-memory state.
        /// Must never persist test state back into config files or diag.variables.
        /// </summary>
        IEnumerable<ConnectionTarget> GetAvailableTargets();

        /// <summary>
        /// Captures a snapshot of the current live application state before the test run begins.
        /// All downstream decisions must use this snapshot, not live Forms state.
        /// </summary>
        ConnectionTestSnapshot CaptureCurrentState();

        /// <summary>
        /// Runs a single probe against one target.
        /// Callers are responsible for CancellationToken lifecycle.
        /// </summary>
        Task<ConnectionTestResult> TestTargetAsync(
            ConnectionTarget target,
            ConnectionTestOptions options,
            CancellationToken ct);

        /// <summary>
        /// Probes all supplied targets, respecting dependency ordering.
        /// </summary>
        Task<IEnumerable<ConnectionTestResult>> TestAllAsync(
            IEnumerable<ConnectionTarget> targets,
            ConnectionTestOptions options,
            CancellationToken ct);

        /// <summary>
        /// Assembles a human-readable diagnostic report from snapshot + results.
        /// Returns the report as a string — callers decide whether to persist or copy to clipboard.
        /// </summary>
        string GenerateReport(
            ConnectionTestSnapshot snapshot,
            IEnumerable<ConnectionTestResult> results,
            ConnectionTestOptions options);

        /// <summary>
        /// Persists the supplied diagnostic report to disk.
        /// Returns absolute output path on success.
        /// </summary>
        string SaveReport(string report);

        /// <summary>
        /// Raised as each probe result becomes available — useful for streaming rows to UI.
        /// </summary>
        event Action<ConnectionTestResult> OnResultAvailable;

        /// <summary>
        /// Raised for append-only diagnostic log lines — useful for live console views.
        /// </summary>
        event Action<string> OnLogLine;
    }
}
