/*
 * Batches IRequest objects and disposes them once they report Done. PostRequest adds a request to
 * myRequests and registers the timer when the list was empty; each tick disposes and drops pending
 * requests that are done, then moves the newly posted requests into the pending list. When the
 * pending list is empty, stopping the timer is deferred through MessageQueuePoster and happens
 * only if both lists are still empty by then. Dispose and AnnounceDispose dispose requests from
 * both lists; AnnounceDispose does this only for one symbol, compared ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.dallezo.jmaf.charts;
using DalleZo.Utility;
using com.dallezo.jmaf;
using com.dallezo.util;

namespace com.dallezo.jmafkit.marketcenter
{
    /// <summary>
    /// Class that uses timer to schedule requests.
    /// </summary>
    internal class AdditionalRecordValuesRequestScheduler : SynchronizedTimerListener
    {
        //Fields.
        private readonly List<AbstractAdditionalRecordFieldValuesProvider.IRequest> myRequests;
        /// <summary>
        /// Requests moved here from myRequests on a tick; they stay until they report Done.
        /// </summary>
        private readonly List<AbstractAdditionalRecordFieldValuesProvider.IRequest> myPendingRequests;
        /// <summary>
        /// Scratch list reused on each tick, so finished requests are removed only after the
        /// pending list has been enumerated.
        /// </summary>
        private readonly List<AbstractAdditionalRecordFieldValuesProvider.IRequest> myFinishedRequests;
        private readonly SynchronizedTimer myTimer;
        private readonly SynchronizedTimerListener myTimerListener;

        //Constructor.
        public AdditionalRecordValuesRequestScheduler()
        {
            myRequests = new List<AbstractAdditionalRecordFieldValuesProvider.IRequest>();
            myPendingRequests = new List<AbstractAdditionalRecordFieldValuesProvider.IRequest>();
            myFinishedRequests = new List<AbstractAdditionalRecordFieldValuesProvider.IRequest>();
            myTimer = SynchronizedTimer.DefaultTimer;
            myTimerListener = this;
        }

        //Methods.

        /// <summary>
        /// Used to post request.
        /// </summary>
        /// <param name="request"></param>
        public virtual AbstractAdditionalRecordFieldValuesProvider.IRequest PostRequest(
            AbstractAdditionalRecordFieldValuesProvider.IRequest request)
        {
            // The timer is registered only when the list goes from empty to non-empty; StartTimer
            // also checks IsAlreadyAdded, so it is never registered twice.
            bool startTimer = myRequests.Count == 0;
            myRequests.Add(request);
            if (startTimer)
                StartTimer();
            return request;
        }

        /// <summary>
        /// Used to dispose.
        /// </summary>
        public virtual void Dispose()
        {
            foreach (AbstractAdditionalRecordFieldValuesProvider.IRequest request in myRequests)
                request.Dispose();
            myRequests.Clear();
            foreach (AbstractAdditionalRecordFieldValuesProvider.IRequest request in myPendingRequests)
                request.Dispose();
            myPendingRequests.Clear();
            StopTimer();
        }
        
        /// <summary>
        /// Used to announce dispose.
        /// </summary>
        /// <param name="symbol"></param>
        public virtual void AnnounceDispose(string symbol)
        {
            // The true argument makes the symbol comparison ignore case; ToHashSet takes a copy,
            // so myRequests can be changed inside the loop.
            HashSet<AbstractAdditionalRecordFieldValuesProvider.IRequest> removedRequests =
                myRequests.Where(rq => string.Compare(rq.Symbol, symbol, true) == 0).ToHashSet();
            if (removedRequests.Count > 0)
            {
                foreach (AbstractAdditionalRecordFieldValuesProvider.IRequest removedRequest in removedRequests)
                {
                    removedRequest.Dispose();
                    myRequests.Remove(removedRequest);
                }
            }

            removedRequests = myPendingRequests.Where(rq => string.Compare(rq.Symbol, symbol, true) == 0).ToHashSet();
            if (removedRequests.Count > 0)
            {
                foreach (AbstractAdditionalRecordFieldValuesProvider.IRequest removedRequest in removedRequests)
                {
                    removedRequest.Dispose();
                    myPendingRequests.Remove(removedRequest);
                }
            }

            // The timer is stopped only when neither list holds a request for any symbol.
            if (myRequests.Count == 0 && myPendingRequests.Count == 0)
                StopTimer();
        }
        
        private void StartTimer()
        {
            if (!myTimer.IsAlreadyAdded(myTimerListener))
                myTimer.AddListener(myTimerListener, 50);
        }
        
        private void StopTimer()
        {
            if (myTimer.IsAlreadyAdded(myTimerListener))
                myTimer.RemoveListener(myTimerListener);
        }
        
        /// <summary>
        /// Implementation of interface SynchronizedTimerListener.
        /// </summary>
        public void OnTimerTick()
        {
            // Done is checked before new requests are moved in, so a request posted since the last
            // tick is first checked on the following tick.
            foreach (AbstractAdditionalRecordFieldValuesProvider.IRequest request in myPendingRequests)
            {
                if (request.Done)
                {
                    request.Dispose();
                    myFinishedRequests.Add(request);
                }
            }

            foreach (AbstractAdditionalRecordFieldValuesProvider.IRequest request in myFinishedRequests)
                myPendingRequests.Remove(request);
            myFinishedRequests.Clear();

            foreach (AbstractAdditionalRecordFieldValuesProvider.IRequest request in myRequests)
                myPendingRequests.Add(request);
            myRequests.Clear(); 

            // The stop runs later through MessageQueuePoster and checks both lists again, so a
            // request posted before it runs keeps the timer registered.
            if (myPendingRequests.Count == 0)
                MessageQueuePoster.Post((Action)(() =>
                {
                    if (myRequests.Count == 0 && myPendingRequests.Count == 0)
                        StopTimer();
                }));
        }
    }
}
