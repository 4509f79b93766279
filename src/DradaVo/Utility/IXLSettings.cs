/*
 * Declares the shared settings contract: the publisher id, timing values, the null-display flag,
 * the disposal state, the lock object and an initializer.
 */
using System;

namespace DradaVo.Utility
{
    public interface IXLSettings : IDisposable
    {
        long PublisherId { get; set; }
        int Heartbeat { get; set; }
        int LongAction { get; set; }
        bool ShowEmptyStringInsteadOfNULL { get; set; }
        bool IsDisposed { get; }
        object SyncObj { get; }

        /// <summary>
        /// Initialize returns an IXLSettings, so a call can be chained straight onto construction.
        /// </summary>
        IXLSettings Initialize();
    }
}
