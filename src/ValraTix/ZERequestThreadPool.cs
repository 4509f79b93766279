/*
 * Limits how many callbacks run at once on the .NET ThreadPool. Requests wait in myRequestQueue.
 * queueItems moves them into myInProc and hands them to the pool while fewer than
 * myMaxThreadsInUse are running, and each finishing item removes itself and calls queueItems
 * again. Every change to the queue and the list happens inside myCriticalSection. For example,
 * with a limit of 2 and three requests, two start at once and the third starts when either one
 * finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DalleZo.Utility;

namespace ValraTix
{
    public class ZERequestThreadPool
    {
        private class InternalRequestItem
        {
            private ZERequestThreadPool myParent;
            private int myItemID;
            private WaitCallback myExternalWaitCallback;
            private bool myIsQueued;
            private bool myIsCompleted;

            public InternalRequestItem(ZERequestThreadPool parent, int itemID, WaitCallback waitCallback)
            {
                myParent=parent;
                myItemID=itemID;
                myExternalWaitCallback=waitCallback;
                myIsQueued=false;
                myIsCompleted=false;
            }

            public void Queue()
            {
                // Keeps the same item from being handed to the pool twice.
                if(!myIsQueued)
                {
                    myIsQueued=true;
                    // This overload passes a null state, so the external callback receives null.
                    ThreadPool.QueueUserWorkItem(new WaitCallback(ThreadProc));
                }
            }

            public bool IsQueued { get { return myIsQueued; } }
            public bool IsCompleted { get { return myIsCompleted; } }
            public int ItemID { get { return myItemID; } }

            /// <summary>
            /// Runs on a pool thread. The parent is told after the callback returns or throws, so
            /// the slot in myInProc is always freed.
            /// </summary>
            private void ThreadProc(object obj)
            {
                try
                {
                    myExternalWaitCallback.Invoke(obj);
                }
                finally
                {
                    myIsCompleted=true;
                    myParent.RequestItemCompletedCallback(this);
                }
            }
        }

        private int myMaxThreadsInUse=1;
        private Queue myRequestQueue=new Queue();
        /// <summary>
        /// Items handed to the pool and not yet finished; their count is compared with the limit.
        /// </summary>
        private ArrayList myInProc=new ArrayList();
        private CriticalSection myCriticalSection=new CriticalSection();

        public ZERequestThreadPool(int maxThreadsInUse)
        {
            myMaxThreadsInUse=maxThreadsInUse;
            int maxWorkers=0;
            int maxIOC=0;
            ThreadPool.GetMaxThreads(out maxWorkers, out maxIOC);
            // Raises the process-wide worker maximum only when the requested limit exceeds it, and
            // keeps the I/O completion maximum unchanged.
            if(myMaxThreadsInUse>maxWorkers)
            {
                ThreadPool.SetMaxThreads(myMaxThreadsInUse, maxIOC);
            }
        }

        /// <summary>
        /// Removes only waiting items; running ones finish. Every waiting item with the ID goes,
        /// the rest keep their order, and the result tells whether any matched.
        /// </summary>
        public bool RemoveQueuedItemsByID(int itemID)
        {
            myCriticalSection.Lock();

            bool atLeastOneRemoved=false;
            foreach(InternalRequestItem item in myRequestQueue)
            {
                if(item.ItemID==itemID)
                {
                    atLeastOneRemoved=true;
                    break;
                }
            }

            if(atLeastOneRemoved)
            {
                Queue providersToAddBack=new Queue();
                foreach(InternalRequestItem item in myRequestQueue)
                {
                    if(item.ItemID!=itemID)
                    {
                        providersToAddBack.Enqueue(item);
                    }
                }
                myRequestQueue=providersToAddBack;
            }

            myCriticalSection.Unlock();

            return atLeastOneRemoved;
        }

        /// <summary>
        /// Duplicate IDs are allowed, and the result is always true.
        /// </summary>
        public bool QueueUserWorkItem(int itemID, WaitCallback waitCallback)
        {
            InternalRequestItem newItem=new InternalRequestItem(this, itemID, waitCallback);

            myCriticalSection.Lock();
            myRequestQueue.Enqueue(newItem);
            queueItems();
            myCriticalSection.Unlock();

            return true;
        }

        void RequestItemCompletedCallback(InternalRequestItem item)
        {
            myCriticalSection.Lock();
            // Runs on the pool thread after the callback. Freeing the slot lets the next waiting
            // item start.
            int completingItemIndex=myInProc.IndexOf(item);
            if(completingItemIndex>=0)
            {
                myInProc.RemoveAt(completingItemIndex);
            }
            queueItems();
            myCriticalSection.Unlock();
        }

        private void queueItems()
        {
            // The caller must hold myCriticalSection.
            while(myRequestQueue.Count>0 && myInProc.Count<myMaxThreadsInUse)
            {
                InternalRequestItem nextItem=myRequestQueue.Dequeue() as InternalRequestItem;
                if(nextItem!=null)
                {
                    myInProc.Add(nextItem);
                    nextItem.Queue();
                }
            }
        }
    }
}
