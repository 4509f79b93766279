using System;
using System.Collections.Generic;

namespace CU.Core.Mem {
	unsafe class MemMultiFileAlloc : IDisposable {
		/// <summary>
		/// Collection of allocator instances for a thread.
		/// </summary>
		public MemMultiFileAlloc(uint minCapacity, DMemBlock cbDestructor = null) {
			myCBDestructor = cbDestructor;
			// NOTE: during program startup call come in load, sometimes a lot of allocations too
			// if we allocate default small files (say, 2 Mb), it would create inactive file pool,
			// where each subsequent alloc op would look for a free alloc. if unsuccessful, it will allocate new world file.
			// minCapacity should be set as appropriate, or zero to allow dynamic proportionate allocation
			myActive = new MemSingleFileAlloc(minCapacity, myCBDestructor);
			myPrevCapacity = myActive.Capacity;
			ThreadID = SystemUtil.CurrentThreadID;
		}

		public void Dispose() {
			if (myActive != null) {
				myActive.Dispose();
				myActive = null;
			}
			foreach (var it in myInactive.Values) {
				it.Dispose();
			}
			myInactive.Clear();
		}

		public MemBlock* Alloc(byte sizeIndex) {
			if(sizeIndex > MemSizeUtil.MaxSizeIndex) {
				DebugUtil.Failed($"Invalid allocation size: sizeIndex {sizeIndex} > MemSizeUtil.MaxSizeIndex {MemSizeUtil.MaxSizeIndex}");
				return null;
			}
			// try the current file
			MemBlock* blk = myActive.Alloc(sizeIndex);
			if(blk != null) {
				return blk;
			}

			// look for allocation from inactive files
			foreach (var kv in myInactive) {
				var single = kv.Value;
				var blk1 = single.Alloc(sizeIndex);
				if (blk1 != null) {
					myInactive.Remove(single.ID);
					myInactive.Add(myActive.ID, myActive);
					myActive = single;
					return blk1;
				}
			}

			// create a large enough new file
			uint desiredCapacity = Math.Max(MemSizeUtil.CalcSize(sizeIndex), myPrevCapacity * 2);
			var create = new MemSingleFileAlloc(desiredCapacity, myCBDestructor);
			// If file creation fails, null is returned and the current active file stays in place.
			if(create.IsInitialized == false) {
				create.Dispose();
				return null;
			}
			myPrevCapacity = desiredCapacity;
			myInactive.Add(myActive.ID, myActive);
			myActive = create;
			return myActive.Alloc(sizeIndex);
		}

		internal bool OnReleased(MemBlock* blk) {
			// Blocks whose FileID matches none of this thread's files are reported as not freed.
			var ptr = findOwner(blk);
			if (ptr == null) {
				return false;
			}
			return ptr.Free(blk);
		}

		/// <summary>
		/// Whether the block is owned by any of allocators
		/// </summary>
		public bool IsOwned(MemBlock* blk) {
			if (blk->FileID == myActive.ID) {
				return true;
			}
			return myInactive.ContainsKey(blk->FileID);
		}

		MemSingleFileAlloc findOwner(MemBlock* blk) {
			if(myActive.ID == blk->FileID) {
				return myActive;
			}
			MemSingleFileAlloc instance;
			if (myInactive.TryGetValue(blk->FileID, out instance)) {
				return instance;
			}
			return null;
		}

		public bool IsMyThread {
			get { return ThreadID == SystemUtil.CurrentThreadID; }
		}

		private MemSingleFileAlloc myActive;
		private Dictionary<ushort, MemSingleFileAlloc> myInactive = new Dictionary<ushort, MemSingleFileAlloc>();
		DMemBlock myCBDestructor;
		uint myPrevCapacity;
		public readonly int ThreadID;
	}
}
