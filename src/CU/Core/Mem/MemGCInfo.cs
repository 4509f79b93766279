using System.Threading;

namespace CU.Core.Mem {
	/// <summary>
	/// Incapsulates shared memory layout and access
	/// </summary>
	unsafe partial struct MemGCInfo {
		/// <summary>
		/// Layout of MemGCInfo
		////////////////////////////////////////
		///             Counters             ///
		////////////////////////////////////////
		///            Queue Begin           ///
		////////////////////////////////////////
		///       Queue: 1024 x uint         ///
		///  Each element contains a block   ///
		///   relative addr in shared memory ///
		////////////////////////////////////////
		///   Safety Threshold: 128 x uint   ///
		/////////// Queue End //////////////////
		/// </summary>
		public const int QueueBeginOffset = 64;

		// using constants instead of parameters to enable compiler optimizations
		public const int QueueCapacity   = 1024;
		/// <summary>
		/// The mask works only because QueueCapacity is a power of two. A ring index is counter
		/// &amp; QueueIndexMask, for example 1030 &amp; 1023 = 6.
		/// </summary>
		public const int QueueIndexMask  = QueueCapacity - 1;
		public const int QueueCapacityInBytes = QueueCapacity * sizeof(uint);

		/// <summary>
		/// Appends stop at 896 of 1024 entries, leaving 128 slots of headroom for writers that race
		/// past the check.
		/// </summary>
		public const int QueueSafetyThreshold = QueueCapacity / 8;
		public const int QueueSafeCapacity = QueueCapacity - QueueSafetyThreshold;

		public const int TotalSize = QueueBeginOffset + MemGCInfo.QueueCapacityInBytes;

		#region public members

		/// <summary>
		/// The two 64-bit counters together with OverrunCount and the reserved fields fill exactly
		/// QueueBeginOffset, which is 64 bytes, so QueueBegin starts one cache line in.
		/// </summary>
		public long  InCounter;
		public long  OutCounter;
		public int OverrunCount;

		int  Reserved2;
		long Reserved3;
		long Reserved4;
		long Reserved5;
		long Reserved6;
		long Reserved7;

		// ----- Queue Start Here ------
		uint QueueBegin;

		static uint* GetQueueBeginPtr(MemGCInfo* gcInfo) {
			return &gcInfo->QueueBegin;
		}

		static MemRange GetTotalRange(MemGCInfo* gcInfo) {
			return new MemRange(gcInfo, MemGCInfo.TotalSize);
		}

		static MemRangeT<uint> GetQueueRange(MemGCInfo* gcInfo) {
			return new MemRangeT<uint>(MemGCInfo.GetQueueBeginPtr(gcInfo), QueueCapacity);
		}

		static long IncrementInCounter(MemGCInfo* gcInfo) {
			return Interlocked.Increment(ref gcInfo->InCounter);
		}

		static long ReadInCounter(MemGCInfo* gcInfo) {
			return Volatile.Read(ref gcInfo->InCounter);
		}

		static long IncrementOutCounter(MemGCInfo* gcInfo) {
			return Interlocked.Increment(ref gcInfo->OutCounter);
		}

		static long AddToOutCounter(MemGCInfo* gcInfo, long count) {
			return Interlocked.Add(ref gcInfo->OutCounter, count);
		}

		static long ReadOutCounter(MemGCInfo* gcInfo) {
			return Volatile.Read(ref gcInfo->OutCounter);
		}

		static int ReadCurrentQueueCount(MemGCInfo* gcInfo) {
			// The pending count is OutCounter minus InCounter, so in this code appends advance
			// OutCounter and collection advances InCounter.
			return (int)(ReadOutCounter(gcInfo) - ReadInCounter(gcInfo));
		}

		static bool CanAppendToQueue(MemGCInfo* gcInfo) {
			return ReadCurrentQueueCount(gcInfo) <= QueueSafeCapacity;
		}

		static int IncrementOverrunCount(MemGCInfo* gcInfo) {
			return Interlocked.Increment(ref gcInfo->OverrunCount);
		}

		static int DecrementOverrunCount(MemGCInfo* gcInfo) {
			return Interlocked.Decrement(ref gcInfo->OverrunCount);
		}

		static long ExchangeOutCounter(MemGCInfo* gcInfo, long value) {
			return Interlocked.Exchange(ref gcInfo->OutCounter, value);
		}

		static int ExchangeOverrunCount(MemGCInfo* gcInfo, int value) {
			return Interlocked.Exchange(ref gcInfo->OverrunCount, value);
		}

		static void ResetOutCounter(MemGCInfo* gcInfo) {
			// Setting OutCounter equal to InCounter discards every pending entry. After that,
			// collection relies on the full sweep.
			Interlocked.Exchange(ref gcInfo->OutCounter, ReadInCounter(gcInfo));
		}

		/// <summary>
		/// Resolves MemFile by ID
		/// </summary>
		public static MemFileByID ResolveFile(ushort fileID) {
			return MemFileThreadManager.Instance.ResolveFile(fileID);
		}

		/// <summary>
		/// Resolves (and locks) MemFile by ID and returns its MemGCInfo.
		/// </summary>
		public static MemGCInfo* ResolveGCInfo(ushort fileID) {
			// The GC header sits at offset 0 of each shared-memory file.
			return (MemGCInfo*)(MemFileThreadManager.Instance.ResolvePtr(fileID, 0));
		}

		public static int ReadOverrunCount(MemGCInfo* gcInfo) {
			return Volatile.Read(ref gcInfo->OverrunCount);
		}

		public static bool IsOverrun(MemGCInfo* gcInfo) {
			return ReadOverrunCount(gcInfo) > 0;
		}

		public static void ClearOverrun(MemGCInfo* gcInfo) {
			ExchangeOverrunCount(gcInfo, 0);
		}

		public static void ResetAll(MemGCInfo* gcInfo) {
			ResetOutCounter(gcInfo);
			ClearOverrun(gcInfo);
		}

		public static void Clear(MemGCInfo* gcInfo) {
			// This zeroes the counters and the whole queue, TotalSize bytes written as longs.
			var total = new MemRange(gcInfo, MemGCInfo.TotalSize);
			total.FillT(0L);
		}
		#endregion

		#region public functions

		/// <summary>
		/// Queues a block's offset for its owner to collect; a full queue counts an overrun instead.
		/// Offsets are never 0 (blocks start after TotalSize), so 0 marks a slot not yet written.
		/// </summary>
		public static void GCAppend(MemGCInfo* gcInfo, uint offset) {
			if (!CanAppendToQueue(gcInfo)) {
				IncrementOverrunCount(gcInfo);
				return;
			}
			long index = IncrementOutCounter(gcInfo) - 1;
			var slot = (int*)(GetQueueBeginPtr(gcInfo) + (index & QueueIndexMask));
			Volatile.Write(ref *slot, (int)offset);
		}

		/// <summary>
		/// Hands every queued offset to cbCollect in order and returns how many were collected; stops at
		/// a slot whose writer has not finished yet.
		/// </summary>
		public static int GCCollect(MemGCInfo* gcInfo, System.Action<uint> cbCollect) {
			int count = 0;
			var queue = GetQueueBeginPtr(gcInfo);
			while (ReadCurrentQueueCount(gcInfo) > 0) {
				var slot = (int*)(queue + (ReadInCounter(gcInfo) & QueueIndexMask));
				var offset = (uint)Interlocked.Exchange(ref *slot, 0);
				if (offset == 0) {
					break;
				}
				IncrementInCounter(gcInfo);
				cbCollect(offset);
				++count;
			}
			return count;
		}

		public static void GCAppend(ushort fileID, uint offset) {
			var gc = MemGCInfo.ResolveGCInfo(fileID);
			if (gc == null) {
				DebugUtil.Failed($"Error resolving file by id {fileID}");
				return;
			}
			MemGCInfo.GCAppend(gc, offset);
		}

		public static bool GCAppend(MemBlock* blk) {
			if (blk == null) {
				return false;
			}
			var file = MemGCInfo.ResolveFile(blk->FileID);
			// If no file resolves for the block's FileID, the block is not queued and false is
			// returned.
			if(file== null) {
				return false;
			}
			var   gc  = (MemGCInfo*)file.PtrBegin;
			// NOTE: appending offset instead of pointer, because file may be remapped at a different address
			uint offset = file.SafeOffsetOf(blk);
			GCAppend(gc, offset);
			return true;
		}

		#endregion
	}
}
