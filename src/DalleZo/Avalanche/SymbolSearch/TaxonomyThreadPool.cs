/*
 * Throttles work items so that at most maxThreadsInUse of them run on the .NET thread pool at once
 * while the rest wait in FIFO order. QueueUserWorkItem enqueues an item and starts as many waiting
 * items as there are free slots. Each running item frees its slot when its callback returns or
 * throws, which starts the next waiting item. One critical section guards both the waiting queue
 * and the in-process list.
 */
using System.Collections;
using System.Threading;
using DalleZo.Utility;

namespace DalleZo.Avalanche.SymbolSearch
{
	/// <summary>
	/// Limits the number of concurrently running taxonomy requests on the system thread pool
	/// </summary>
	public class TaxonomyThreadPool
	{
      #region Construction
      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="maxThreadsInUse">Specifies maximum number of concurrent thread pool threads</param>
      /// <param name="serviceURL">Service URL serviced by this class</param>
      public TaxonomyThreadPool(int maxThreadsInUse, string serviceURL)
      {
         myMaxThreadsInUse = maxThreadsInUse;
         myServiceURL = serviceURL;

         int workerThreads, completionPortThreads;
         System.Threading.ThreadPool.GetMaxThreads( out workerThreads, out completionPortThreads);
         // The pool's worker maximum is only raised to the requested limit, never lowered.
         if ( myMaxThreadsInUse > workerThreads)
            System.Threading.ThreadPool.SetMaxThreads( myMaxThreadsInUse, completionPortThreads);
      }
      #endregion

      /// <summary>
      /// Only items still waiting are removed; running items are unaffected, the remaining order is
      /// kept, and the result says whether any item matched.
      /// </summary>
      public bool RemoveQueuedItemsByID(string itemID)
		{
			myCriticalSection.Lock();
			bool result = false;
			foreach(object item in myRequestQueue)
			{
				if (((InternalRequestItem)item).ItemID == itemID)
				{
					result = true;
					break;
				}
			}
			if (result)
			{
				Queue newQueue = new Queue();
				foreach(InternalRequestItem item in myRequestQueue)
				{
					if (item.ItemID != itemID)
					{
						newQueue.Enqueue(item);
					}
				}
				myRequestQueue = newQueue;
			}
			myCriticalSection.Unlock();
			return result;
		}

		/// <summary>
		/// The item may start right away or wait for a free slot; the result is always true.
		/// </summary>
		public bool QueueUserWorkItem(string itemID, WaitCallback waitCallback)
		{
			InternalRequestItem item = new InternalRequestItem(this, itemID, waitCallback);
			myCriticalSection.Lock();
			myRequestQueue.Enqueue(item);
			QueueItems();
			myCriticalSection.Unlock();
			return true;
		}

		private void RequestItemCompletedCallback(InternalRequestItem item)
		{
			myCriticalSection.Lock();
			int indx = myInProc.IndexOf(item);
			if (indx >= 0)
			{
				myInProc.RemoveAt(indx);
			}
			QueueItems();
			myCriticalSection.Unlock();
		}

		/// <summary>
		/// Called with the lock held; stops when the queue is empty or the limit is reached, so
		/// with a limit of 10 and 10 running, a new item waits until one completes.
		/// </summary>
		private void QueueItems()
		{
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

		#region Private fields
		private readonly string myServiceURL;

		private int myMaxThreadsInUse = 1;
		private Queue myRequestQueue = new Queue();
		private ArrayList myInProc = new ArrayList();
		private CriticalSection myCriticalSection = new CriticalSection();

		#endregion

		/// <summary>
		/// Wraps a caller's callback so that finishing it reports back to the owning pool.
		/// </summary>
		private class InternalRequestItem
		{
			#region Private fields
			TaxonomyThreadPool myParent;
			string myItemID;
			bool myIsQueued = false;
			bool myIsCompleted = false;
			WaitCallback myExternalWaitCallback = null;
			#endregion 
			public InternalRequestItem(TaxonomyThreadPool parent, string itemID, WaitCallback waitCallback)
			{
				myParent = parent;
				myItemID = itemID;
				myExternalWaitCallback = waitCallback;
				myIsQueued = false;
				myIsCompleted = false;
			}

			public void Queue()
			{
				// The flag ensures an item is handed to the thread pool at most once.
				if (!myIsQueued)
				{
					myIsQueued = true;
					// This overload passes null as the state, so the caller's callback receives
					// null.
					System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(ThreadProc));
				}
			}

			public bool IsQueued {get { return myIsQueued; }}
			public bool IsCompleted {get { return myIsCompleted; }}
			public string ItemID {get { return myItemID; }}

			private void ThreadProc(object obj)
			{
				// The completion call runs even when the callback throws, so its slot is
				// always freed.
				try
				{
					myExternalWaitCallback(obj);
				}
				finally
				{
					myIsCompleted = true;
					myParent.RequestItemCompletedCallback(this);
				}
			}
		}
	}
}
