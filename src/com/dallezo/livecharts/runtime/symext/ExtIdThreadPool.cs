/*
 * Caps how many callbacks run at once on the .NET ThreadPool, tagging each request with a string
 * ID. QueueUserWorkItem appends a request to a FIFO queue, and queueItems moves requests from that
 * queue into the in-process list and onto the ThreadPool while fewer than the limit are running.
 * When a callback ends, RequestItemCompletedCallback frees its slot and runs queueItems again,
 * which starts the next waiting request. Every access to the queue and the list happens between
 * Lock and Unlock on one CriticalSection. Requests that are still waiting can be dropped by ID.
 */
using System.Collections;
using System.Threading;

using DalleZo.Utility;

namespace com.dallezo.livecharts.runtime.symext
{
    public class ExtIdThreadPool
    {
        public ExtIdThreadPool(int maxThreadsInUse)
        {
            // A cap of zero or less means no request ever starts, because the loop condition in
            // queueItems can never be true.
            myMaxThreadsInUse = maxThreadsInUse;
        }

        /// <summary>
        /// Only waiting requests are affected; requests already in myInProc keep running. A first
        /// pass checks for a match, and the queue is rebuilt only if one exists. The rebuilt queue
        /// keeps the remaining requests in their original order, and the method returns true when
        /// any were dropped.
        /// </summary>
        public bool RemoveQueuedItemsByID(string itemID)
        {
            myCriticalSection.Lock();
            bool atLeastOneFound = false;
            foreach (InternalRequestItem iri in myRequestQueue)
            {
                if (iri.ItemID == itemID)
                {
                    atLeastOneFound = true;
                    break;
                }
            }
            if (atLeastOneFound)
            {
                Queue newQueue = new Queue();
                foreach (InternalRequestItem iri in myRequestQueue)
                {
                    if (iri.ItemID != itemID)
                    {
                        newQueue.Enqueue(iri);
                    }
                }

                myRequestQueue = newQueue;
            }

            myCriticalSection.Unlock();

            return atLeastOneFound;
        }

        public bool QueueUserWorkItem(string itemID, WaitCallback waitCallback)
        {
            InternalRequestItem iri = new InternalRequestItem(this, itemID, waitCallback);

            myCriticalSection.Lock();
            myRequestQueue.Enqueue(iri);    // add it to the queue
            queueItems();                   // attempt to queue it to the ThreadPool
            myCriticalSection.Unlock();

            // Every request is accepted, so the result is always true.
            return true;
        }

        private void RequestItemCompletedCallback(InternalRequestItem item)
        {
            myCriticalSection.Lock();

            // InternalRequestItem does not override Equals, so IndexOf finds the exact object that
            // finished.
            int index = myInProc.IndexOf(item);
            if (index >= 0)
            {
                myInProc.RemoveAt(index);
            }

            // The freed slot lets a waiting request start. For example, with a cap of 2 and three
            // requests queued, the third starts as soon as either of the first two finishes.
            queueItems();

            myCriticalSection.Unlock();
        }

        private void queueItems()
        {
            // Starts requests until the queue is empty or the cap is reached. For example, with a
            // cap of 10, 3 running and 12 waiting, 7 are started and 5 stay queued.
            while (myRequestQueue.Count > 0 && myInProc.Count < myMaxThreadsInUse)
            {
                if (myRequestQueue.Dequeue() is InternalRequestItem iri)
                {
                    // The request is counted as running before it is handed to the ThreadPool, so
                    // the completion path finds it in myInProc and can remove it.
                    myInProc.Add(iri);
                    iri.Queue();
                }
            }
        }

        class InternalRequestItem
        {
            public InternalRequestItem(ExtIdThreadPool parent,
                                       string itemID,
                                       WaitCallback waitCallback)
            {
                myParent = parent;
                myItemID = itemID;
                myExternalWaitCallback = waitCallback;
                myIsQueued = false;
                myIsCompleted = false;
            }

            public void Queue()
            {
                // The myIsQueued flag posts each request to the ThreadPool at most once.
                if (!myIsQueued)
                {
                    myIsQueued = true;
                    // The request's ID is passed as the state object, so the user callback
                    // receives the ID as its argument.
                    ThreadPool.QueueUserWorkItem(new WaitCallback(ThreadProc), myItemID);
                }
            }

            public bool IsQueued
            {
                get
                {
                    return myIsQueued;
                }
            }

            public bool IsCompleted
            {
                get
                {
                    return myIsCompleted;
                }
            }

            public string ItemID
            {
                get
                {
                    return myItemID;
                }
            }


            /// <summary>
            /// The completion callback comes after the user callback and runs even if it throws,
            /// so the slot is always freed.
            /// </summary>
            private void ThreadProc(object obj)
            {
                try
                {
                    myExternalWaitCallback.Invoke(obj);
                }
                finally
                {
                    myIsCompleted = true;
                    myParent.RequestItemCompletedCallback(this);
                }
            }

            private ExtIdThreadPool myParent;
            private string myItemID;
            private WaitCallback myExternalWaitCallback;
            private bool myIsQueued;
            private bool myIsCompleted;
        }

        /// <summary>
        /// This default is replaced by the constructor argument.
        /// </summary>
        private int myMaxThreadsInUse = 1;
        private Queue myRequestQueue = new Queue();
        private ArrayList myInProc = new ArrayList();
        private CriticalSection myCriticalSection = new CriticalSection();
    }
}
