/*
 * Coalesces topic update notices before calling Excel's UpdateNotify. A notice starts a 100 ms
 * timer unless one is already active, and when the timer fires the callback runs on a thread-pool
 * thread. The callback object is set, cleared and used under the same lock, so clearing it waits
 * for a notify in progress, and a notice after termination calls nothing.
 */
using Microsoft.Office.Interop.Excel;

using System.Threading;

using CU.ShMem;

namespace XL.Rtd
{
    class RtdUpdateEvent
    {
        IRTDUpdateEvent myCallbackObject;

        NodeTimer myThrottleTimer;

        public RtdUpdateEvent()
        {
            myCallbackObject = null;
            myThrottleTimer = new NodeTimer();

        }

        public void OnServerStart(IRTDUpdateEvent callbackObject)
        {
            lock (this)
            {
                myCallbackObject = callbackObject;
            }
        }

        public void OnServerTerminate()
        {
            lock (this)
            {
                myCallbackObject = null;
            }
        }

        public void OnUpdateNotify()
        {
            if (myThrottleTimer.IsActive)
            {
                return;
            }

            myThrottleTimer.Start(onThrottleTimer, 100, false);
        }

        private void onThrottleTimer(NodeTimer src)
        {
            ThreadPool.QueueUserWorkItem(updateNotify);
        }

        private void updateNotify(object state)
        {
            lock (this)
            {
                try
                {
                    myCallbackObject?.UpdateNotify();
                }
                catch
                {
                }
            }
        }


    }
}
