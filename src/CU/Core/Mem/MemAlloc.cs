namespace CU.Core.Mem {
	unsafe class MemAlloc {

		/// <summary>
		/// Allocates memory block that can accommodate at least minDataCapacity bytes.
		/// </summary>
		public static MemBlock* Alloc(uint minDataCapacity) {
			if (MemSizeUtil.VerifySize(minDataCapacity) == false) {
				return null;
			}
			byte index = MemSizeUtil.CalcIndexGE(minDataCapacity);
			return getMultiAlloc().Alloc(index);
		}

		/// <summary>
		/// Used to maks data private (becoming copy-on-write).
		/// </summary>
		public static void AddRef(MemBlock* blk) {
			if (blk != null) {
				MemBlock.IncrementRefCount(blk);
			}
		}

		/// <summary>
		/// If no one holds the block, either:
		/// 1) frees it through the owning allocator of the current thread or
		/// 2) appends it to the shared-memory queue for release by its owner
		/// </summary>
		public static void Release(MemBlock* blk) {
			if (blk == null) {
				return;
			}
			// Only the caller that drops the last reference triggers the release path.
			if(MemBlock.DecrementRefCount(blk) == 0) {
				OnReleased(blk);
			}
		}

		static bool OnReleased(MemBlock* blk) {
			// Blocks from another thread's files are never freed here. They are queued in the
			// owning file's shared memory so the owner collects them.
			if (IsOwned(blk)) {
				return getMultiAlloc().OnReleased(blk);
			}
			return MemGCInfo.GCAppend(blk);
		}

		static void OnDestruct(MemBlock* blk) {
			// callback upon destruction of each block
		}

		public static bool IsMyThread {
			get { return getMultiAlloc().IsMyThread;  }
		}

		public static bool IsOwned(MemBlock* blk) {
			// This never creates an allocator, so a thread that has not allocated yet treats every
			// block as foreign.
			return ourMultiAlloc != null && ourMultiAlloc.IsOwned(blk);
		}

		/// <summary>
		/// Each thread has per-thread instance to avoid expensive thread locking
		/// </summary>
		static MemMultiFileAlloc getMultiAlloc() {
			// Each thread lazily builds its own allocator through ThreadStatic, so the methods
			// here take no locks.
			if (ourMultiAlloc == null) {
				// NOTE: default capacity of each file is 2 Mb; will not allocate until the first Alloc
				ourMultiAlloc = new MemMultiFileAlloc(DefaultFileSize, null);
			}
			return ourMultiAlloc;
		}

		// this static will be initialized at first use in each thread
		[System.ThreadStatic] static MemMultiFileAlloc ourMultiAlloc;
		const uint DefaultFileSize = 2 * 1024 * 1024;
	}
}
