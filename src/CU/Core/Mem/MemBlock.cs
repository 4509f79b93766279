/*
 * Defines the 8-byte header that starts every block: a packed flags byte, a tag, a type ID, a
 * 16-bit reference count and a file ID, with the data right after it. MemBlockFlags packs in-use,
 * has-destructor and a 6-bit size index into one byte, and each setter rebuilds the whole byte
 * from the other two fields. Static helpers turn a MemHandle into a header pointer through the
 * calling thread's MemFileThreadManager, and derive the data pointers and capacity from the size
 * index. Reference-count changes are lock-free and retry until they win.
 */
using System.Threading;

namespace CU.Core.Mem
{
    /// <summary>
    /// Packed block flags. No atomicity
    /// </summary>
    public struct MemBlockFlags
    {
        private byte myValue;

        private const int InUseMask = 0x80;
      
        private const int HasDestructorMask = 0x40;

        /// <summary>
        /// Six bits give a size index from 0 to 63; a larger value such as 70 is stored as 70 &amp;
        /// 0x3F = 6.
        /// </summary>
        private const int SizeIndexMask = 0x3F;

		public MemBlockFlags(byte value)
        {
			myValue = value;
        }

		public MemBlockFlags(MemBlockFlags other)
        {
			myValue = other.myValue;
        }

		public MemBlockFlags(bool inUse, bool hasDestructor, byte sizeIndex)
        {
			myValue = join(inUse, hasDestructor, sizeIndex);
        }

		public void Clear()
        {
			myValue = 0;
        }

		public byte SizeIndex
        {
			get => getSizeIndex(myValue);
			set => myValue = join(getInUse(myValue), getHasDestructor(myValue), value);
        }

        public bool InUse
        {
	        get => getInUse(myValue);
	        set => myValue = join(value, getHasDestructor(myValue), getSizeIndex(myValue));
        }

        public bool HasDestructor
        {
	        get => getHasDestructor(myValue);
	        set => myValue = join(getInUse(myValue), value, getSizeIndex(myValue));
        }
        
#region BitOps

        private static int inUseValue(bool inUse)
        {
			return inUse ? InUseMask : 0;
        }

		/// <summary>
		/// Supplies the 0x40 bit that join uses for the hasDestructor argument.
		/// </summary>
		private static int isArrayValue(bool isArray)
        {
			return isArray ? HasDestructorMask : 0;
        }

		private static int sizeIndexValue(byte sizeIndex)
        {
			return sizeIndex & SizeIndexMask;
        }

		private static byte join(bool inUse, bool hasDestructor, byte sizeIndex)
        {
			return (byte)(inUseValue(inUse) | isArrayValue(hasDestructor) | sizeIndexValue(sizeIndex));
        }

		private static byte getSizeIndex(byte flags)
        {
			return (byte)(flags & SizeIndexMask);
        }

		private static bool getInUse(byte flags)
        {
			return (flags & InUseMask) != 0;
        }

		private static bool getHasDestructor(byte flags)
        {
			return (flags & HasDestructorMask) != 0;
        }

#endregion BitOps
    }

	/// <summary>
	/// MemBlock (8 bytes) - MemFile memory block header
	/// </summary>
	public struct MemBlock
    {
        /// <summary>
        /// The field sizes 1 + 1 + 2 + 2 + 2 add up to this, and the data starts right after the
        /// header, so GetDataPtr returns blk + 8.
        /// </summary>
        public const int HeaderSize = 8;

		/// <summary>
		/// (byte) BlockSizeIndex [0:5]; hasDestructorFlag [6]; inUseFlag [7]
		/// </summary>
		private MemBlockFlags myFlags;

        /// <summary>
        /// (byte) MemBlockHeader tag
        /// </summary>
        public byte Tag;

        /// <summary>
        /// (uint16_t) TypeID
        /// </summary>
        public ushort TypeID;

        /// <summary>
        /// This field must sit right before FileID: the count routines take the low 16 bits of the
        /// int at this address as the count and keep the high 16 bits.
        /// </summary>
        private ushort myRefCount;

        /// <summary>
        /// (ushort) MemFile ID
        /// </summary>
        public ushort FileID;

        /// <summary>
        /// Counts at or above this value are locked; for example, incrementing 0xFEFF gives 0xFF00,
        /// which then stays fixed.
        /// </summary>
        private const ushort MaxRefCount = 0xFF00;

		public static unsafe MemBlock* Resolve(MemHandle h)
        {
			// Resolution goes through the current thread's manager and gives null when the file
			// cannot be resolved.
			return (MemBlock*)MemFileThreadManager.Instance.ResolvePtr(h.FileID, h.Offset);
		}

		public static unsafe MemBlock* ResolveIfTypeID(MemBlock *blk, ushort typeID)
        {
			// A null block or a different type ID gives null.
			return blk == null || blk->TypeID != typeID ? null : blk;
		}

		public static unsafe MemBlock* ResolveIfTypeID(MemHandle h, ushort typeID)
        {
			return ResolveIfTypeID(Resolve(h), typeID);
        }

		/// <summary>
		/// Clear the flags, tag, type ID, reference count and file ID
		/// </summary>
		public void Clear()
        {
			myFlags.Clear();
			Tag = 0;
            TypeID = 0;
			myRefCount = 0;
			FileID = 0;
		}

        /// <summary>
        /// True in this block represents a non-free allocation
        /// </summary>
        public bool InUse
        {
	        get => myFlags.InUse;
	        set => myFlags.InUse = value;
        }

        public bool HasDestructor
        {
	        get => myFlags.HasDestructor;
	        set => myFlags.HasDestructor = value;
        }

        public byte BlockSizeIndex
        {
	        get => myFlags.SizeIndex;
	        set => myFlags.SizeIndex = value;
        }

        /// <summary>
        /// The byte size is not stored in the header; it comes from the size index through
        /// MemSizeUtil.
        /// </summary>
        public uint BlockSize => MemSizeUtil.CalcSize(BlockSizeIndex);

		public static unsafe uint GetBlockSize(MemBlock *blk)
        {
			if (blk == null)
				return 0;
			return blk->BlockSize;
		}

		/// <summary>
		/// The block size less the 8-byte header, which counts as part of the block.
		/// </summary>
		public uint DataCapacity => BlockSize - HeaderSize;

		public static unsafe uint GetDataCapacity(MemBlock* blk)
        {
			if (blk == null)
				return 0;
			return blk->DataCapacity;
		}

		public static unsafe void* GetDataPtr(MemBlock* blk)
        {
			if (blk == null)
				return null;

			return (byte*)blk + HeaderSize;
		}

		public static unsafe void* GetDataPtrAt(MemBlock* blk, uint offset)
        {
			if (blk == null)
				return null;

			return (byte*)blk + HeaderSize + offset;
		}

		public static unsafe void* GetDataPtrEnd(MemBlock* blk)
        {
			if (blk == null)
				return null;

			// The end of the whole block, which is also the end of its data.
			return (byte*)blk + blk->BlockSize;
		}

		public static unsafe bool ContainsDataPtr(MemBlock* blk, void* ptr)
        {
			var begin = (byte*)blk + HeaderSize;
			var end = (byte*)blk + GetBlockSize(blk);

			// The range is half-open: the first data byte is inside and the block's end is not.
			return begin <= ptr && ptr < end;
		}

#region RefCountOps

		public ushort RefCount => Volatile.Read(ref myRefCount);

        public bool IsRefCountLocked => myRefCount >= MaxRefCount;

        internal static unsafe ushort GetRefCount(MemBlock* hdr)
        {
          return hdr->RefCount;
        }

        /// <summary>
        /// The 16-bit count shares a 32-bit word with FileID, so it changes by compare-and-swap on
        /// that word. A count at MaxRefCount or above is locked: it no longer changes.
        /// </summary>
        internal static unsafe ushort IncrementRefCount(MemBlock* hdr) => changeRefCount(hdr, +1);
        internal static unsafe ushort DecrementRefCount(MemBlock* hdr) => changeRefCount(hdr, -1);

        /// <summary>
        /// Writes the count even when it is locked, and keeps the high half of the word.
        /// </summary>
        internal static unsafe ushort SetRefCount(MemBlock* hdr, ushort refCount)
        {
          int* word = (int*)&hdr->myRefCount;
          while (true) {
            int old = Volatile.Read(ref *word);
            if (Interlocked.CompareExchange(ref *word, (old & ~0xFFFF) | refCount, old) == old) return refCount;
          }
        }

        /// <summary>
        /// The loop retries until the compare-and-swap sees an unchanged word, so a change made by
        /// another thread in the meantime forces a reread. The new count wraps as a ushort:
        /// decrementing 0 gives 0xFFFF, which is at or above MaxRefCount and so stays locked.
        /// </summary>
        private static unsafe ushort changeRefCount(MemBlock* hdr, int delta)
        {
          int* word = (int*)&hdr->myRefCount;
          while (true) {
            int old = Volatile.Read(ref *word);
            ushort rc = (ushort)(old & 0xFFFF);
            // A locked count is returned unchanged and the word is not written.
            if (rc >= MaxRefCount) return rc;
            ushort next = (ushort)(rc + delta);
            if (Interlocked.CompareExchange(ref *word, (old & ~0xFFFF) | next, old) == old) return next;
          }
        }

#endregion RefCountOps

#region Block Operations

        internal static unsafe bool CopyHeader(MemBlock* src, MemBlock* dst)
        {
	        if (src == null || dst == null)
		        return false;
			*(long*)dst = *(long*)src;
			return true;
        }

        internal static unsafe bool CopyData(MemBlock* src, MemBlock* dst, uint dataSize)
        {
	        if (src == null || dst == null)
		        return false;
			// Both blocks must have room for dataSize bytes.
			if (src->DataCapacity < dataSize || dst->DataCapacity < dataSize)
				return false;

            var srcRange = new MemRange(GetDataPtr(src), dataSize);
            srcRange.UncheckedCopyTo(GetDataPtr(dst));
            return true;
        }

        internal static unsafe bool CopyData(MemBlock* src, MemBlock* dst)
        {
	        // Copies the whole data capacity of src, so it fails when dst is smaller than src.
	        return CopyData(src, dst, GetDataCapacity(src));
        }

#endregion Block Operations
    }
}
