/*
 * Manages one shared-memory file whose start holds a MemGCInfo header of TotalSize bytes, with
 * blocks carved after it. Alloc reuses recycled blocks first and bumps the mono allocator only
 * when no recycled block of that index exists. Free, called on the owning thread, runs the
 * destructor callback and recycles the block. Collect drains the offsets that other threads queued
 * in the header and falls back to a full scan when the queue overran. myInUseCount tracks
 * outstanding blocks, and a full scan that brings it to zero resets the whole file.
 */
using System;

using CU.Core.Mem;

namespace CU.Core.Mem {
	unsafe class MemSingleFileAlloc : IDisposable {
		public MemSingleFileAlloc(uint minCapacity, DMemBlock cbDestructor) {
			// The header takes the front of the file, so it is added on top of the requested block
			// capacity; MonoPtrBegin skips past it.
			var fileCapacity = minCapacity + (uint)MemGCInfo.TotalSize;
			myFile = MemFileThreadManager.Instance.Create(fileCapacity);
			// On failure the other fields stay unset, and IsInitialized reports false so the
			// caller can dispose.
			if (myFile == null) {
				DebugUtil.Failed($"Failed ShMem file allocation - fileCapacity {fileCapacity}");
				return;
			}
			myFileID = myFile.ID;
			myMono = new MemMonoAlloc(MonoPtrBegin, MonoPtrEnd, myFileID);
			// The recycler covers indexes one below the largest that CalcIndexLE reports for the
			// mono range.
			byte maxSizeIndex = (byte)(MemSizeUtil.CalcIndexLE(myMono.FullCapacity)-1);
			myRecycle = new MemMultiRecycle(maxSizeIndex);
			myCBDestructor = cbDestructor;
		}

		public void Dispose() {
			if (myFile != null) {
				// Clearing myFile makes IsInitialized false and Capacity 0.
				MemFileThreadManager.Instance.Unlock(myFile.ID);
				myFile = null;
				myMono = null;
				myRecycle = null;
				myInUseCount = 0;
				myFileID = 0;
			}
		}

		public MemBlock* Alloc(byte sizeIndex) {
			// first, alloc from recycler
			MemBlock* blk = myRecycle.Alloc(sizeIndex);
			if (blk != null) {
				++myInUseCount;
				return blk;
			}

			// using size-specific aligned alloc to account for cache line alignment
			switch (sizeIndex) {
				// Index 0 and 1 blocks are carved in groups, with the spares going straight to the
				// recycler.
				case 0:
					blk = alignedAlloc0();
					break;
				case 1:
					blk = alignedAlloc1();
					break;
				default:
					blk = myMono.Alloc(sizeIndex);
					break;
			}
			if (blk != null) {
				++myInUseCount;
				return blk;
			}

			return null;
		}

		public bool Free(MemBlock* blk) {
			if (blk == null) {
				DebugUtil.Failed("Freeing null block");
				return false;
			}
			if (!blk->InUse) {
				DebugUtil.Failed("Freeing unused block");
				return false;
			}
			// Blocks outside this file's mono range or carrying another FileID are refused, so a
			// block is never recycled into the wrong file.
			if (!myMono.Contains(blk)) {
				DebugUtil.Failed("Freeing unowned block");
				return false;
			}
			if (myFileID != blk->FileID) {
				DebugUtil.Failed("Freeing block with different FileID");
				return false;
			}

			if (myCBDestructor != null) {
				myCBDestructor(blk);
			}
			myRecycle.Free(blk);
			--myInUseCount;
			return true;
		}

		/// <summary>
		/// Recalls all allocated blocks (whether they are in use or not)
		/// </summary>
		public void RecallAll(DMemBlock cbRecall) {
			myMono.RecallAll(cbRecall);
		}

		/// <summary>
		/// Restores MemoryFile pool to initial state
		/// </summary>
		void Reset() {
			myMono.Reset();
			myRecycle.Reset();
		}
		
		MemBlock* alignedAlloc0() {
			// Four index-0 blocks are carved in a row; the caller gets the first, and the other
			// three wait in the recycler for the next index-0 requests.
			var first = myMono.Alloc(0);
			if (first == null) {
				return null;
			}
			var b2 = myMono.Alloc(0);
			var b3 = myMono.Alloc(0);
			var b4 = myMono.Alloc(0);
			myRecycle.Free(b4);
			myRecycle.Free(b3);
			myRecycle.Free(b2);
			return first;
		}

		MemBlock* alignedAlloc1() {
			var first = myMono.Alloc(1);
			if (first == null) {
				return null;
			}
			var second = myMono.Alloc(1);
			myRecycle.Free(second);
			return first;
		}

		void collectSingleFromOffset(uint offset) {
			MemBlock* blk = myMono.UnsafeBlockAt(offset);
			// Skipping blocks already marked unused keeps a repeated offset from being recycled
			// twice.
			if (blk->InUse == false) {
				return;
			}
			blk->InUse = false;
			if (myCBDestructor != null) {
				myCBDestructor(blk);
			}
			myRecycle.Free(blk);

			if (--myInUseCount < 0) {
				DebugUtil.Failed("Negative InUseCount");
			}
		}

		void destructAndRecycle(MemBlock* blk) {
			if (myCBDestructor != null) {
				myCBDestructor(blk);
			}
			myRecycle.Free(blk);
		}

		public int QuickCollect() {
			return MemGCInfo.GCCollect(GCInfoPtr, collectSingleFromOffset);
		}

		public int Collect() {
			// first, collect all blocks from shared-memory queue
			int shmCount = QuickCollect();

			// if shared-memory queue is overrun, collect all unreferenced blocks using O(N)
			if (MemGCInfo.IsOverrun(GCInfoPtr)) {
				// The queue counters are reset first, so queued offsets not yet drained are
				// dropped and the O(N) scan finds those blocks instead.
				MemGCInfo.ResetAll(GCInfoPtr);
				int myCount = myMono.Collect(destructAndRecycle);
				myInUseCount -= myCount;
				if (myInUseCount < 0) {
					DebugUtil.Failed("Negative InUseCount");
				}
				else if (myInUseCount == 0) {
					// With nothing in use, the bump pointer rewinds and the recycle lists are
					// emptied, since every block will be carved again.
					Reset();
				}
				return shmCount + myCount;
			}
			return shmCount;
		}

		/// <summary>
		/// InUseCount may include shared-memory blocks, that are freed by other processes
		/// </summary>
		public int InUseCount {
			get { return myInUseCount; }
		}

		public bool InUse {
			get { return myInUseCount > 0; }
		}

		public ushort ID {
			get { return myFileID; }
		}

		public bool IsInitialized {
			get { return myFile != null; }
		}

		public uint Capacity {
			get {
				if (IsInitialized == false) {
					return 0;
				}
				return myFile.Capacity;
			}
		}

		MemGCInfo* GCInfoPtr {
			// The GC header sits at offset 0 of the file.
			get { return (MemGCInfo*)myFile.PtrBegin; }
		}

		void* MonoPtrBegin {
			get { return myFile.PtrAt(MemGCInfo.TotalSize); }
		}

		void* MonoPtrEnd {
			get { return myFile.PtrEnd; }
		}

		MemFileByID myFile;
		MemMonoAlloc myMono;
		MemMultiRecycle myRecycle;
		DMemBlock myCBDestructor;
		int myInUseCount;
		ushort myFileID;
	}
}
