/*
 * Runs work items tagged with string IDs on the .NET ThreadPool while capping how many run at once
 * at the number given to the constructor. Items wait in myRequestQueue, and queueItems moves them
 * into myInProc and submits them until the cap is reached. Each finished item removes itself from
 * myInProc and calls queueItems again to start the next one. Every change to the queue and the
 * list is made between myCriticalSection.Lock and Unlock.
 */
using System;
using System.Collections;
using System.Threading;
using DalleZo.Utility;

namespace com.dallezo.jmafkit.marketcenter.liberator.data
{
    public class LiberatorThreadPool
    {
        int myMaxThreadsInUse = 1;
        Queue myRequestQueue = new Queue();
        ArrayList myInProc = new ArrayList();
        CriticalSection myCriticalSection = new CriticalSection();

        public LiberatorThreadPool(int maxThreadsInUse)
        {
            myMaxThreadsInUse = maxThreadsInUse;
        }

        /// <summary>
        /// Drops only items that are still waiting; items already moved to myInProc keep running.
        /// The queue is rebuilt in its original order without the matches, so with A, B, A waiting
        /// and ID A, it becomes B and true is returned.
        /// </summary>
        public bool RemoveQueuedItemsByID(string itemID)
        {
            myCriticalSection.Lock();

            bool idFound = false;

            foreach (InternalRequestItem item in myRequestQueue)
            {
                if (item.ItemID == itemID)
                {
                    idFound = true;
                    break;
                }
            }

            if (idFound)
            {
                Queue newQueue = new Queue();
                foreach (InternalRequestItem item in myRequestQueue)
                {
                    if (item.ItemID != itemID)
                    {
                        newQueue.Enqueue(item);
                    }
                }

                myRequestQueue = newQueue;
            }

            myCriticalSection.Unlock();

            return idFound;
        }

        /// <summary>
        /// Always returns true. IDs need not be unique, and the item starts at once if a slot is
        /// free.
        /// </summary>
        public bool QueueUserWorkItem(string itemID, WaitCallback waitCallback)
        {
            InternalRequestItem item = new InternalRequestItem(this, itemID, waitCallback);
            myCriticalSection.Lock();
            myRequestQueue.Enqueue(item);
            queueItems();
            myCriticalSection.Unlock();
            return true;
        }

        private class InternalRequestItem
        {
            LiberatorThreadPool myParent;
            string myItemID;
            WaitCallback myExternalWaitCallback;
            private bool myIsQueued;
            bool myIsCompleted;

            public InternalRequestItem(LiberatorThreadPool parent, string itemID, WaitCallback waitCallback)
            {
                myParent = parent;
                myItemID = itemID;
                myExternalWaitCallback = waitCallback;
                myIsQueued = false;
                myIsCompleted = false;
            }

            /// <summary>
            /// myIsQueued stops the same item from being submitted twice. The item ID is passed as
            /// the state object, so the external callback receives it as its argument.
            /// </summary>
            public void Queue()
            {
                if (!myIsQueued)
                {
                    myIsQueued = true;
                    ThreadPool.QueueUserWorkItem(ThreadProc, myItemID);
                }
            }

            public bool IsQueued
            {
                get { return myIsQueued; }
            }

            public bool IsCompleted
            {
                get { return myIsCompleted; }
            }

            public string ItemID
            {
                get { return myItemID; }
            }

            void ThreadProc(Object obj)
            {
                // The completion steps below run even if the callback throws, so the slot
                // is always freed and waiting requests can start.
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

        }

        /// <summary>
        /// Runs on the worker thread after the callback finishes. Freeing the slot and then calling
        /// queueItems is what starts the next waiting item.
        /// </summary>
        private void RequestItemCompletedCallback(InternalRequestItem item)
        {
            myCriticalSection.Lock();
            int itemIndex = myInProc.IndexOf(item);
            if (itemIndex >= 0)
                myInProc.RemoveAt(itemIndex);
            queueItems();
            myCriticalSection.Unlock();
        }

        private void queueItems()
        {
            // With a cap of 2, two items running and three waiting, nothing starts, and each
            // completion then starts one more. A cap of zero or less never starts anything.
            while (myRequestQueue.Count > 0 && myInProc.Count < myMaxThreadsInUse)
            {
                InternalRequestItem item = myRequestQueue.Dequeue() as InternalRequestItem;

                if (item != null)
                {
                    myInProc.Add(item);
                    item.Queue();
                }
            }
        }

    }
}
