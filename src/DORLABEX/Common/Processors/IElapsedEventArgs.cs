using System;

namespace DORLABEX.Common.Processors
{
    /// <summary>
    /// Interface used by the timer event handler to identify the timer owner and the current change tick number
    /// </summary>
    public interface IElapsedEventArgs
    {
        /// <summary>
        /// This is a tick count that tells handlers which change the timer signalled.
        /// </summary>
        int SignalTick { get; }
        DateTime SignalTime { get; }
    }
}
