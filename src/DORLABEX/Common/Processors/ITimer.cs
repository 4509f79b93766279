using System;

namespace DORLABEX.Common.Processors
{
    /// <summary>
    /// Abstract interface for .Net Timer
    /// </summary>
    public interface ITimer : IDisposable
    {
        /// <summary>
        /// Handlers get IElapsedEventArgs, so timer implementations can be swapped.
        /// </summary>
        event ElapsedEventHandler Elapsed;

        int Interval { get; set; }
        /// <summary>
        /// Start and Stop return bool so a failed state change can be reported.
        /// </summary>
        bool Start();
        bool Stop();
    }
}
