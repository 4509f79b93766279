/*
 * Holds one fixed-size ring buffer of queue items plus a link to the next chunk. The read and
 * write counters only count up, and each is mapped to a slot by masking with capacity minus one.
 * The chunk is empty when the counters are equal and full when writes lead reads by the capacity.
 */
using System;
using System.Linq;
using System.Threading;

namespace CU.Core {
	internal class LockFreeQueueChunk<T> {
		#region Private
		private const int				MinCapacity = 1024;		// Is used to align array capacity
		private T[]						myItems;
		private readonly int			myCapacity;
		private readonly int			myCapacityMask;
		private int						myRdCounter;
		private int						myWrCounter;
		private volatile LockFreeQueueChunk<T> myNextChunk;	// When set it always points to the next chunk in the chain
		#endregion // Private
		#region Construction
		public LockFreeQueueChunk(int capacity) {
			// Set a minimum capacity where mod is possible via cheap and operations
			myCapacity		= Math.Max(IntUtil.AlignUpPow2(capacity), MinCapacity);
			// The mask stands in for a modulo when the capacity is a power of two. With a capacity
			// of 8192, counter 8193 maps to slot 1.
			myCapacityMask	= myCapacity - 1;
			myItems			= new T[myCapacity];
			myRdCounter		= 0;
			myWrCounter		= 0;
		}
		#endregion // Construction
		#region Access
		public int						Capacity { get { return myCapacity; } }
		public int						Count { get { return myWrCounter - myRdCounter; } }	// Current number of elements held in the queue
		private int						RdCounter
		{
			// CompareExchange with 0 and 0 leaves the field unchanged, so it serves as an atomic
			// read.
			get { return Interlocked.CompareExchange(ref myRdCounter, 0, 0); }
		}
		private int						WrCounter
		{
			get { return Interlocked.CompareExchange(ref myWrCounter, 0, 0); }
		}
		private int						IncrementRdCounter()
		{
			return Interlocked.Increment(ref myRdCounter);
		}
		private int						IncrementWrCounter()
		{
			return Interlocked.Increment(ref myWrCounter);
		}
		private int						RdIndex { get { return  RdCounter & myCapacityMask; } }
		private int						WrIndex { get { return  WrCounter & myCapacityMask;} } 
		public bool						IsEmpty { get { return RdCounter == WrCounter; } }
		public bool						IsFull { get { return RdCounter + myCapacity == WrCounter; } }
		public bool						CanEnqueue { get { return !IsFull; } }
		public bool						CanDequeue { get { return !IsEmpty; } }
		#endregion // Access
		#region Chunk access
		public bool						TryEnqueue(T item)
		{
			if(IsFull) {
				return false;
			}
			// The item is stored before the write counter moves, so the slot is filled by the time
			// the chunk stops reporting itself as empty.
			myItems[WrIndex]	= item;
			IncrementWrCounter();
			return true;
		}
		public bool						TryDequeue(out T item)
		{
			if (IsEmpty) {
				item = default(T);
				return false;
			}
			int index			= RdIndex;
			item				= myItems[index];
			// The slot is reset to the default so the chunk no longer holds a reference to the
			// dequeued item.
			myItems[index]		= default(T);
			IncrementRdCounter();
			return true;
		}
		public LockFreeQueueChunk<T>	GetNextChunk() { return myNextChunk; }
		public bool						HasNextChunk { get { return myNextChunk != null; } }
		public bool						SetNextChunk(LockFreeQueueChunk<T> nextChunk)
		{
			// A chunk is linked only once. A second link is refused and reported until
			// ClearNextChunk resets it.
			if(myNextChunk != null) {
				DebugUtil.Failed("Next chunk already exists");
				return false;	// -->
			}
			myNextChunk = nextChunk;
			return true;
		}
		public void						ClearNextChunk()
		{
			myNextChunk	= null;
		}
		#endregion // Chunk access
	} // LockFreeQueueChunk

} // namespace CU.Core
