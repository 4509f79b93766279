/*
 * Runs ExpiredFutureRequest objects on a dedicated low-priority background thread. OfferRequest
 * may be called from any thread and only appends to a locked queue. On each pass, Run moves queued
 * requests into the pending set and calls ExecuteRequest(null) on each. It then sleeps 10 ms and
 * disposes and drops the requests that report Finished. StopWorker ends the loop, after which
 * every remaining request is disposed and myIsStopped is set.
 */
using com.dallezo.jmaf.tuple;
using RenviRio;
using System;
using System.Collections.Generic;
using System.Threading;

namespace com.dallezo.jmaf.tuple
{
    class ProviderWorker: IDisposable
    {
        public ProviderWorker()
        {
            myThread = new Thread(new ThreadStart(Run));
            myThread.Name = ("ExpiredFuturesProvider");
            myThread.IsBackground = (true);
            myThread.Priority = (ThreadPriority.Lowest);
        }

        private readonly List<ExpiredFutureRequest> myRequestsQueue = new List<ExpiredFutureRequest>();
        /// <summary>
        /// Touched only by the worker thread, so it is not locked; because it is a set, a request
        /// offered twice is held once.
        /// </summary>
        private readonly HashSet<ExpiredFutureRequest> myPendingRequests = new HashSet<ExpiredFutureRequest>();
        private readonly List<ExpiredFutureRequest> myForRemoveRequests = new List<ExpiredFutureRequest>();

        private Thread myThread;
        private bool myIsRunning;
        private bool myIsStopped;

        public virtual void StopWorker()
        {
            myIsRunning = false;
        }

        public virtual void StartWorker()
        {
            // The thread can be started only once; a second StartWorker throws
            // ThreadStateException.
            myThread.Start();
        }

        public virtual void Dispose()
        {
            myIsRunning = false;
            // Waits at most 100 × 10 ms, about one second, for Run to finish its cleanup; it does
            // not join the thread. If the thread never started, the full wait elapses.
            for (int i = 0; i < 100; ++i)
            {
                if (myIsStopped)
                {
                    break;
                }
                Thread.Sleep(10);
            }
            myThread = null;
        }

        public virtual void OfferRequest(ExpiredFutureRequest request)
        {
            lock (myRequestsQueue)
            {
                myRequestsQueue.Add(request);
            }
        }

        public virtual void Run()
        {
            myIsRunning = true;
            while (myIsRunning)
            {
                PrepareRequestForExecution();
                try
                {
                    Thread.Sleep(10);
                }
                catch (Exception)
                {
                }
                DisposeAllFinishedRequests();
            }
            DisposeAllRequests();
            myIsStopped = true;
        }

        private void PrepareRequestForExecution()
        {
            lock (myRequestsQueue)
            {
                myPendingRequests.UnionWith(myRequestsQueue);
                myRequestsQueue.Clear();
            }
            foreach (ExpiredFutureRequest request in myPendingRequests)
            {
                // Called on every pass, but each request posts work only on its first call because
                // of its own running flag.
                request.ExecuteRequest(null);
            }
        }

        private void DisposeAllFinishedRequests()
        {
            foreach (ExpiredFutureRequest request in myPendingRequests)
            {
                if (request.Finished )
                {
                    request.Dispose();
                    // Removal is deferred until after the loop because changing a HashSet while
                    // enumerating it throws InvalidOperationException.
                    myForRemoveRequests.Add(request);
                }
            }
            myPendingRequests.RemoveWhere(x=> { return myForRemoveRequests.Contains(x); });
            myForRemoveRequests.Clear();
        }

        private void DisposeAllRequests()
        {
            lock (myRequestsQueue)
            {
                foreach (ExpiredFutureRequest request in myRequestsQueue)
                {
                    request.Dispose();
                }
                foreach (ExpiredFutureRequest request in myPendingRequests)
                {
                    request.Dispose();
                }
                myRequestsQueue.Clear();
                myPendingRequests.Clear();
            }
        }

        public virtual void PrintStatistics(Logger logger)
        {
            logger.debug("Request queue: " + myRequestsQueue.Count.ToString() + ", Pending queue: " + myPendingRequests.Count.ToString());
        }

    }
}
