/*
 * Worker contract: actions are queued with Post or run with ExecuteSync under a timeout and
 * optional cancellation, and GetTimer supplies ITimer instances.
 */
using System;
using System.Threading;

namespace DORLABEX.Common.Processors
{
    public interface IWorker : IDisposable
    {
        bool IsPostingThread { get; }
        bool IsDisposed { get; }

        void Post(Action action);
        bool ExecuteSync(Action action, int timeout = 60000, CancellationTokenSource cancellationToken = null);
        ITimer GetTimer(int interval);
    }
}
