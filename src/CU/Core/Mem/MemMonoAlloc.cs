/*
 * Carves blocks out of one cache-line-aligned address range by bumping a pointer. Alloc advances
 * myCurrent by the size that MemSizeUtil gives for the index and stamps the block header with this
 * file's ID and a reference count of 1. Blocks lie back to back, so RecallNext and Collect walk
 * them by adding each header's BlockSize. Reset only rewinds the pointer.
 */
namespace CU.Core.Mem {
	unsafe class MemMonoAlloc {
		public MemMonoAlloc(void* begin, void* end, ushort fileID) {
			// Begin rounds up and end rounds down, so the range holds only whole lines; with
			// 64-byte lines, a begin of 0x1010 becomes 0x1040.
			myBegin   = (byte*)MemCacheLineAligner.CacheLineAlignUp(begin);
			myCurrent = myBegin;
			myEnd     = (byte*)MemCacheLineAligner.CacheLineAlignDown(end);
			myCount   = 0;
			myFileID  = fileID;
		}

		/// <summary>
		/// Allocates memory block.
		/// </summary>
		public MemBlock* Alloc(byte sizeIndex) {
			var   blockSize = MemSizeUtil.CalcSize(sizeIndex);
			byte* newCurr   = myCurrent + blockSize;
			// A block that would cross myEnd is refused with null, leaving myCurrent and myCount
			// unchanged.
			if (newCurr > myEnd) {
				return null;
			}
			++myCount;
			var blk = (MemBlock*)myCurrent;
			myCurrent = newCurr;

			blk->InUse          = true;
			blk->BlockSizeIndex = sizeIndex;
			blk->Tag            = 0;
			blk->TypeID         = 0;
			blk->FileID         = myFileID;
			MemBlock.SetRefCount(blk, 1);

			return blk;
		}

		public void Reset() {
			myCurrent = myBegin;
			myCount   = 0;
		}

		public MemBlock* RecallFirst() {
			if (myBegin >= myCurrent) {
				return null;
			}
			return (MemBlock*)myBegin;
		}

		public MemBlock* RecallNext(MemBlock* prev = null) {
			if (prev == null) {
				return RecallFirst();
			}
			// The step is only correct if every header up to myCurrent still holds a valid
			// BlockSize.
			byte* nextBlock = (byte*)prev + prev->BlockSize;
			return (nextBlock >= myCurrent) ? null : (MemBlock*)nextBlock;
		}

		public void RecallAll(DMemBlock cbRecall) {
			for (var blk = RecallFirst(); blk != null; blk = RecallNext(blk)) {
				cbRecall(blk);
			}
		}

		public int Collect(DMemBlock cbFree) {
			int        count = 0;
			for (byte* curr  = myBegin; curr < myCurrent;) {
				MemBlock* blk = (MemBlock*)curr;
				// The header is read again after cbFree to find the next block, so the callback
				// must leave BlockSize readable.
				if (blk->InUse && blk->RefCount == 0) {
					cbFree(blk);
					count++;
				}
				curr += blk->BlockSize;
			}
			return count;
		}

		public bool Contains(void* ptr) {
			return (myBegin <= ptr) && (ptr < myEnd);
		}

		public uint RemCapacity {
			get { return (uint)(myEnd - myCurrent); }
		}

		public uint FullCapacity {
			get { return (uint)(myEnd - myBegin); }
		}

		public bool IsExausted {
			get { return myCurrent == myEnd; }
		}

		public bool IsReset {
			get { return myCurrent == myBegin; }
		}

		public int Count {
			get { return myCount; }
		}

		/// <summary>
		/// The offset is measured from myBegin and is not range-checked.
		/// </summary>
		public MemBlock* UnsafeBlockAt(uint offset) {
			return (MemBlock*)(myBegin + offset);
		}

		byte*  myBegin;
		byte*  myCurrent;
		byte*  myEnd;
		int    myCount;
		ushort myFileID;
	}
}
