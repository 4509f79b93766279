using System;

namespace CU.Core.Mem
{
	/// <summary>
	/// Native Memory Pointer
	/// </summary>
	public unsafe struct MemPtr : IComparable<MemPtr>, IEquatable<MemPtr>
	{
		/// <summary>
		/// The only field; copies of the struct share the block, so the reference count, not the
		/// struct, tracks ownership.
		/// </summary>
		private MemBlock* myBlk;

		// Nullptr
		public static readonly MemPtr Null = new MemPtr(null);

		// C link - implicit conversions
		public static implicit operator MemBlock* (MemPtr ptr)
		{
			return ptr.myBlk;
		}

		public static implicit operator MemHandle (MemPtr ptr)
		{
			return ptr.GetHandle();
		}

		// Ctors - implicit copy constructor
		public MemPtr (MemBlock* ptr)
		{
			myBlk = ptr;
		}

		public MemPtr (MemPtr other)
		{
			myBlk = other.myBlk;
		}

		public MemPtr (MemHandle h)
		{
			// resolve handle into raw memory pointer
			myBlk = (MemBlock*)MemFileThreadManager.Instance.ResolvePtr(h.FileID, h.Offset);
		}

		// Create new memory pointer with given capacity
		public static MemPtr Alloc (uint dataCapacity)
		{
			return new MemPtr(MemAlloc.Alloc(dataCapacity));
		}

		// Create new memory pointer with given capacity or throw on failure
		public static MemPtr AllocOrThrow (uint dataCapacity)
		{
			MemPtr p = Alloc(dataCapacity);
			if (p.IsNull)
			{
				throw new OutOfMemoryException(String.Format("Error allocating MemPtr, data capacity {0}", dataCapacity));
			}
			return p;
		}

		// Copy header
		public bool CopyHeaderTo (MemPtr dst)
		{
			return MemBlock.CopyHeader(myBlk, dst);
		}

		// Copy data
		public bool CopyDataTo (MemPtr dst, uint dataCopySize)
		{
			return MemBlock.CopyData(myBlk, dst, dataCopySize);
		}

		public bool CopyDataTo (MemPtr dst)
		{
			return MemBlock.CopyData(myBlk, dst);
		}

		// Create a deep copy
		public MemPtr Clone (uint nextDataCapacity, uint dataCopySize = 0)
		{
			MemPtr dstPtr = MemPtr.Alloc(nextDataCapacity);

			if (CopyHeaderTo(dstPtr) &&
				CopyDataTo(dstPtr, dataCopySize))
			{
				return dstPtr;
			}

			// The freshly allocated block is released so a failed header or data copy leaks
			// nothing; Release on a null allocation does nothing.
			DebugUtil.Failed("MemPtr Copy failed");
			dstPtr.Release();
			return MemPtr.Null;
		}

		// Create a deep copy
		public MemPtr Clone(uint nextDataCapacity )
		{
			// Copies the whole source capacity, so nextDataCapacity smaller than the source's
			// DataCapacity can make the data copy fail and return Null.
			return Clone(nextDataCapacity, DataCapacity);
		}

		// Increase reference count
		public MemPtr AddRef ()
		{
			if (myBlk != null)
			{
				MemAlloc.AddRef(myBlk);
			}
			// Returns a copy of this pointer so the added reference can be handed on in one
			// expression.
			return this;
		}

		// Release Reference, free block memory when lost
		public void Release ()
		{
			if (myBlk != null)
			{
				MemAlloc.Release(myBlk);
				// Clearing the field only affects this copy; other copies still hold the old
				// address and must not release it again.
				myBlk = null;
			}
		}

		/// field properties
		public ushort RefCount
		{
			get
			{
				if (!IsNull)
				{
					return MemBlock.GetRefCount(myBlk);
				}
				return 0;
			}
		}

		// Block not owned by anyone else but this reference
		public bool IsSeparated
		{
			get
			{
				// True only when the count is exactly 1; a null pointer reports 0 and so is never
				// separated.
				return RefCount == 1;
			}
		}

		// Nullptr check
		public bool IsNull
		{
			get
			{
				return myBlk == null;
			}
		}

		public bool NotNull
		{
			get
			{
				return myBlk != null;
			}
		}

		// Raw system pointer
		public MemBlock* BlockPtr
		{
			get
			{
				return myBlk;
			}
		}

		// Pointer into data area
		public void* DataPtr
		{
			get
			{
				return MemBlock.GetDataPtr(myBlk);
			}
		}

		// Pointer into data area, offset aligned
		public void* DataPtrAt (uint offset)
		{
			return MemBlock.GetDataPtrAt(myBlk, offset);
		}

		// Pointer into data area end
		public void* DataPtrEnd
		{
			get
			{
				return MemBlock.GetDataPtrEnd(myBlk);
			}
		}

		// Pointer is within the data range
		public bool ContainsDataPtr (void * dataPtr)
		{
			return MemBlock.ContainsDataPtr(myBlk, dataPtr);
		}

		// Number of bytes available for data
		public uint DataCapacity
		{
			get
			{
				return MemBlock.GetDataCapacity(myBlk);
			}
		}

		// Get handle
		public MemHandle GetHandle ()
		{
			if (myBlk == null)
			{
				return MemHandle.Null;
			}

			// A handle is only the file ID and the block's offset in that file, so it stays valid
			// across address changes where the raw pointer would not.
			ushort fileID = myBlk->FileID;

			MemFileByID file = MemFileThreadManager.Instance.ResolveFile(fileID);
			// A block whose file cannot be resolved yields MemHandle.Null, the same as a null
			// pointer.
			if (file == null)
			{
				return MemHandle.Null;
			}

			uint offset = file.OffsetOf(myBlk);

			return new MemHandle(fileID, offset, 0);
		}

		// Convert pointer into integer
		int ToInt32 ()
		{
			// Note: it doesn't really matter if the pointer size is 32 or 64, or if it's big- or little- endian, it's just a unique and stable identifier
			return IntPtr.Size == 4 ? (int)myBlk : (int)(ulong)myBlk;
		}

		long ToInt64 ()
		{
			// Note: it doesn't really matter if the pointer size is 32 or 64, or if it's big- or little- endian, it's just a unique and stable identifier
			return (long)myBlk;
		}

		// Extern operator
		public static bool operator == (MemPtr ptr1, MemPtr ptr2)
		{
			return ptr1.Equals(ptr2);
		}

		public static bool operator != (MemPtr ptr1, MemPtr ptr2)
		{
			return !ptr1.Equals(ptr2);
		}

		// Object Basics
		public override bool Equals (Object obj)
		{
			if (obj is MemPtr)
			{
				MemPtr p = (MemPtr)obj;
				return (p.myBlk == myBlk);
			}
			return false;
		}

		public override int GetHashCode ()
		{
			return ToInt32();
		}

		public override string ToString ()
		{
			return IntPtr.Size == 4 ? ((int)myBlk).ToString("x4") : ((long)myBlk).ToString("x8");
		}

		// IComparable
		public int CompareTo (MemPtr other)
		{
			// Orders by raw address, so the order is stable only while the blocks stay where they
			// are.
			return ToInt64().CompareTo(other.ToInt64());
		}

		// Equals
		public bool Equals (MemPtr other)
		{
			return myBlk == other.myBlk;
		}

		// User Type
		public ushort TypeID
		{
			get
			{
				if (myBlk == null)
				{
					return 0;
				}
				return myBlk->TypeID;
			}
		}

		// Call destructor on free
		public bool HasDestructor
		{
			get
			{
				return myBlk != null && myBlk->HasDestructor;
			}
		}

		// This method determines if we can safely write instance data - owning the pointer, correct data size and type
		public bool CanWrite (uint dataSize, ushort typeID)
		{
			// Type ID 0 also matches a null pointer, but IsSeparated is false there, so the check
			// still fails.
			return IsSeparated && DataCapacity >= dataSize && TypeID == typeID;
		}

		internal void SetTypeInfo (ushort typeID, bool hasDestructor)
		{
			// No null check here; callers must hold a non-null block.
			myBlk->TypeID = typeID;
			myBlk->HasDestructor = hasDestructor;
		}

		// Resolve data boundaries
		public MemRange GetDataRange ()
		{
			return new MemRange(DataPtr, DataPtrEnd);
		}
	}
}
