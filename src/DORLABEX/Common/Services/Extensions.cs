#define TRACE

using System;
using System.Threading.Tasks;
using System.Threading;
using CU;
using CU.ShMem;
using CU.Core;

namespace DORLABEX.Common.Services
{
    public static class Extensions
    {
        /// <summary>
        /// Sends rqData on svc and waits up to timeout milliseconds for the reply. Returns RpView
        /// on success, or default on timeout, cancellation or svc.IsError.
        /// </summary>
        public static async Task<TRpView> GetRpViewAsync<TRq, TRqView, TRpView>(this NodeSvcT<TRq, TRqView, TRpView> svc,
            TRq rqData,
            CancellationTokenSource cancellationToken = null,
            int timeout = 60000,
            bool continueOnCapturedContext = false,
            bool disposeSvcOnExecuted = true)
            where TRq : IFlatObject, IStrLoadSave
        {
            int milliseconds;

            try
            {
                using (var servicesIsReady = new ManualResetEvent(false))
                {
                    // -1 marks that the wait loop has not started yet, so a late reply logged
                    // before the loop runs shows -1.
                    milliseconds = -1;

                    // The callback can arrive after the using block has disposed the event. Set
                    // then throws ObjectDisposedException, which is caught here and logged
                    // instead.
                    Action<INodeSvcT<TRqView, TRpView>> unblockWaitOne = (c) =>
                    {
                        try
                        {
                            servicesIsReady.Set();
                        }
                        catch (ObjectDisposedException)
                        {
                            System.Diagnostics.Trace.TraceWarning($"[WARNING]: Response is received too late. Timeout ({milliseconds} milliseconds) has expired.");
                        }
                    };

                    // Polls in 100 ms steps so cancellation is seen within about 100 ms. For
                    // example, timeout 60000 gives at most 600 polls.
                    var timeoutTask = Task.Run(() =>
                    {
                        milliseconds = 0;

                        while (milliseconds < timeout && cancellationToken?.IsCancellationRequested != true)
                        {
                            if (servicesIsReady.WaitOne(100))  // Waits till the protocol is complete (raises servicesIsReady.Set)
                                return true;

                            milliseconds += 100;
                        }

                        return false;
                    });

                    // The wait task is started before Init, so a reply that comes back at once
                    // still finds the event ready to be set.
                    svc.Init(rqData, unblockWaitOne, null);

                    // IsError is read only after the wait has ended. A reply that is marked as an
                    // error gives default, just like a timeout does.
                    if (await timeoutTask.ConfigureAwait(continueOnCapturedContext) && svc.IsError == false)  // True if servicesIsReady.Set()
                    {
                        // Protocol is complete.
                        return svc.RpView;
                    }

                    return default;
                }
            }
            finally
            {
                // When svc is kept, its OnChanged handlers are cleared so that this call's
                // callback does not fire on later replies.
                if (disposeSvcOnExecuted)
                {
                    svc?.Dispose();
                }
                else
                {
                    svc.OnChanged.Clear();
                }
            }
        }

        /// <summary>
        /// Sends rqData on svc, which stays alive with onChanged as its change callback, and waits
        /// up to timeout milliseconds for the first reply. With reloadIfReplyPending false, a
        /// service already sent its request and still waiting for the reply is left as it is and
        /// default is returned at once. Returns RpView on success, or default on timeout or
        /// svc.IsError.
        /// </summary>
        public static async Task<TRpView> GetRpViewAsync<TRq, TRqView, TRpView>(this NodeSvcT<TRq, TRqView, TRpView> svc,
            TRq rqData,
            Action<INodeSvcT<TRqView, TRpView>> onChanged,
            bool reloadIfReplyPending = true,
            int timeout = 60000)
            where TRq : IFlatObject, IStrLoadSave
        {
            if (!reloadIfReplyPending && svc.IsInitialized && !svc.IsReady)
                return default;

            var replied = new TaskCompletionSource<bool>();
            svc.Init(rqData, c =>
            {
                replied.TrySetResult(true);
                onChanged?.Invoke(c);
            }, null);

            if (await Task.WhenAny(replied.Task, Task.Delay(timeout)).ConfigureAwait(false) == replied.Task && svc.IsError == false)
                return svc.RpView;

            return default;
        }
    }
}
