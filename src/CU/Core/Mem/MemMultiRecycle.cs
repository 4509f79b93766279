using System;

namespace CU.Core.Mem {
	/// <summary>
	/// MemMultiRecycle creates one instance of MemSingleRecycle for each block size.
	/// </summary>
	unsafe class MemMultiRecycle {
		/// <summary>
		/// The cap keeps the recycler array from exceeding the global size-class range, so a file
		/// can pass a larger index without harm.
		/// </summary>
		public MemMultiRecycle(byte maxSizeIndex = MemSizeUtil.MaxSizeIndex) {
			myMaxSizeIndex = Math.Min(MemSizeUtil.MaxSizeIndex, maxSizeIndex);
			myList = new MemSingleRecycle[myMaxSizeIndex + 1];
			for (byte i = 0; i <= myMaxSizeIndex; ++i) {
				myList[i]=new MemSingleRecycle();
			}
		}

		/// <summary>
		/// Allocates memory block.
		/// </summary>
		public MemBlock* Alloc(byte sizeIndex) {
			if (sizeIndex > myMaxSizeIndex) {
				return null;
			}
			var blk = myList[sizeIndex].Alloc();
			if(blk != null) {
				// myCount counts blocks held for reuse, so taking one out of the recycler lowers
				// it.
				--myCount;
			}
			return blk;
		}

		/// <summary>
		/// Returns memory block for reuse.
		/// </summary>
		public void Free(MemBlock* blk) {
			if (blk == null) {
				DebugUtil.Failed("blk is null");
				return;
			}
			// Rejecting an oversized index here keeps myList from being indexed out of range.
			if (blk->BlockSizeIndex > myMaxSizeIndex) {
				DebugUtil.Failed($"sizeIndex {blk->BlockSizeIndex} > MaxSizeIndex {myMaxSizeIndex}");
				return;
			}
			myList[blk->BlockSizeIndex].Free(blk);
			++myCount;
		}

		/// <summary>
		/// Releases all recycled blocks.
		/// </summary>
		public void Reset() {
			// This skips the walk over every size class when nothing has been handed back since
			// the last reset.
			if (myCount == 0) {
				return;
			}
			foreach (var t in myList) {
				t.Reset();
			}
			myCount = 0;
		}

		public int Count {
			get { return myCount; }
		}

		MemSingleRecycle[] myList;
		int myCount;
		readonly byte myMaxSizeIndex;
	}
}
