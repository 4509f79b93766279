/*
 * Starts a LocalService for a read-file request and waits for its callback to set a ready event,
 * polling in 100 ms slices up to the timeout. On success the caller receives the running service
 * and must dispose it. On timeout the service is disposed here and null is returned.
 */
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common.Processors;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace DORLABEX.ConnectionManager
{
    /// <summary>
    /// A set of 'static' methods, that may be used only from within the assembly
    /// </summary>
    internal class Helpers
    {
        public static async Task<LocalService<T>> ReadFileConfiguration<T>(T data, int timeout = 5000) where T : XLReadFileConfiguration
        {
            using (ManualResetEvent svcIsReady = new ManualResetEvent(false))
            {
                data.IsSnapshot.Set(true);

                bool executed = false;
                var svc = new LocalService<T>(data, (s) =>
                {
                    try
                    {
                        if (!executed)
                        {
                            svcIsReady.Set();
                        }
                    }
                    catch (ObjectDisposedException) { Trace.TraceWarning("[WARNING]: Response is received too late."); }
                });

                try
                {
                    if (await Task.Run(() =>
                    {
                        // With the default 5000 the loop makes at most 50 waits of 100 ms. A
                        // timeout of 0 or less returns false at once.
                        for (int i = 0; i < timeout; i += 100)
                        {
                            if (svcIsReady.WaitOne(100)) return true;
                        }
                        return false;
                    }).ConfigureAwait(true))
                    {
                        executed = true;

                        return svc;
                    }
                    else
                    {
                        return null;
                    }
                }
                finally
                {
                    // The service is disposed only when it was not handed to the caller, so
                    // ownership passes exactly once.
                    if (!executed)
                    {
                        svc.Dispose();
                    }
                }

            }
        }
    }
}
