namespace CU.Core.Mem {
	unsafe class MemCacheLineAligner {

		/// <summary>
		/// Clearing the low six bits rounds down to a 64-byte boundary, for example 0x1047 becomes
		/// 0x1040.
		/// </summary>
		public static void* CacheLineBegin(void* ptr) {
			// NOTE: address of the beginning of the cache line containing given ptr
			return (void*)((ulong)ptr & unchecked((ulong)CacheLineAddrMask64));
		}

		/// <summary>
		/// For 0x1047 this gives 0x1080. For a pointer already on a boundary it still moves a full
		/// line ahead, which is why CacheLineAlignUp checks the boundary first.
		/// </summary>
		public static void* CacheLineEnd(void* ptr) {
			// NOTE: address of the beginning of the next cache line
			return (void*)(((ulong)ptr & unchecked((ulong)CacheLineAddrMask64)) + CacheLineSize);
		}

		public static bool IsCacheLineBoundary(void* ptr) {
			return ptr == CacheLineBegin(ptr);
		}

		public static void* CacheLineAlignUp(void* ptr) {
			return IsCacheLineBoundary(ptr) ? ptr : CacheLineEnd(ptr);
		}

		public static void* CacheLineAlignDown(void* ptr) {
			return IsCacheLineBoundary(ptr) ? ptr : CacheLineBegin(ptr);
		}

		public const long CacheLineSize = 64;
		public const long CacheLineOffsetMask64 = 64 - 1;
		public const long CacheLineAddrMask64 = ~CacheLineOffsetMask64;
	}
}
