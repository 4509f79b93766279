/*
 * Defines the contract for one connection test run: list the targets, capture a snapshot of
 * current statuses, probe one target or many, then build a report string from a snapshot, results
 * and options and pass it to SaveReport, which returns a string. Subscribers receive results and
 * log lines through the two events.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using DradaVo.ConnectionTestAndMonitor.Models;

namespace DradaVo.ConnectionTestAndMonitor.Interfaces
{
    public interface IConnectionTestRun
    {
        IEnumerable<ConnectionTarget> GetAvailableTargets();

        ConnectionTestSnapshot CaptureCurrentState();

        Task<ConnectionTestResult> TestTargetAsync(ConnectionTarget target, ConnectionTestOptions options, CancellationToken ct);

        Task<IEnumerable<ConnectionTestResult>> TestAllAsync(
            IEnumerable<ConnectionTarget> targets, ConnectionTestOptions options, CancellationToken ct);

        string GenerateReport(
            ConnectionTestSnapshot snapshot,
            IEnumerable<ConnectionTestResult> results,
            ConnectionTestOptions options);

        string SaveReport(string report);

        event Action<ConnectionTestResult> OnResultAvailable;
        event Action<string> OnLogLine;
    }
}
