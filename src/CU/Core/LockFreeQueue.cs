namespace CU.Core {
	/// <summary>
	/// A list of LockFreeQueueChunks acting as a FIFO Queue list element. Each chunk can be immediately extended by one
	/// other chunk. If that other chunk is full, a new chunk is created and placed at the end of the chunk list.
	/// Due to the limited size of chunks Enqueue/Dequeue is not exactly O(1) but as the refcounter of each invidual chunk use atomic, interlocked operators 
	/// </summary>
	public class LockFreeQueue<T> {
		#region Private
		private LockFreeQueueChunk<T>	myWrHead;
		private LockFreeQueueChunk<T>	myRdHead;
		private volatile int			myWrCount;
		private volatile int			myRdCount;
		#endregion // Private
		/// <summary>
		/// Max number of elements in an individual chunk
		/// </summary>
		const int ChunkCapacity = 8192;
		#region Construction
		public LockFreeQueue() {
			myWrHead	= new LockFreeQueueChunk<T>(ChunkCapacity);
			myRdHead	= myWrHead;
		}
		#endregion // Construction
		#region Methods
		/// <summary>
		/// When the write chunk is full, a new chunk is linked after it and becomes the write head.
		/// </summary>
		public bool	Enqueue(T item)
		{
			bool result = innerEnqueue(item);
			if(result) {
				// These totals are kept apart from the chunk counters. Count is WrCount minus
				// RdCount.
				myWrCount++;
			}
			return result;
		}
		public bool	TryDequeue(out T item)
		{
			bool result = innerTryDequeue(out item);
			if (result) {
				myRdCount++;
			}
			return result;
		}
		#endregion // Methods
		#region props
		/// <summary>
		/// The next chunk is also checked, because the read head only moves forward during a
		/// dequeue.
		/// </summary>
		public bool	CanDequeue { get { return myRdHead.CanDequeue || (myRdHead.HasNextChunk && myRdHead.GetNextChunk().CanDequeue); } }
		public int	RdCount { get { return myRdCount; } }
		public int	WrCount { get { return myWrCount; } }
		public int	Count { get { return myWrCount - myRdCount; } }
		#endregion // props
		#region impl
		private bool innerEnqueue(T item)
		{
			if(myWrHead.TryEnqueue(item)) {
				return true; // General case --->
			}
			// Current head is full. So create the next chunk
			var next	= new LockFreeQueueChunk<T>(ChunkCapacity);
			if(next == null || !next.TryEnqueue(item)) {
				DebugUtil.Failed("Error initializing next chunk");
				return false; // -->
			}
			myWrHead.SetNextChunk(next);
			myWrHead	= next;
			return true;
		}
		private bool innerTryDequeue(out T item)
		{
			if (myRdHead.TryDequeue(out item)) {
				return true;
			}
			var next = myRdHead.GetNextChunk();
			if (next == null) {
				return false;
			}
			// Once the read chunk is empty, it is left behind and reading goes on in the next
			// chunk.
			myRdHead = next;
			if(!myRdHead.TryDequeue(out item)) {
				DebugUtil.Failed("Error reading from next chunk");
				return false;
			}
			return true;
		}
		#endregion // impl
	} // LockFreeQueue

} // CU.Core
