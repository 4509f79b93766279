/*
 * Owns one reference to a memory block through a MemPtr and gives it object semantics. Link adopts
 * a pointer's reference and releases the one held before; Unlink hands the held reference back
 * without releasing it. Reserve and Separate replace a block that is shared or too small with a
 * clone, and release the old one only after the clone succeeds.
 */
namespace CU.Core.Mem
{
    public class MemObject : ICoreRefCounted, System.IDisposable
	{
		#region ICoreRefCounted

		private MemPtr myPtr;

		public static implicit operator MemPtr(MemObject ptr)
        {
			return ptr.myPtr;
        }

		public unsafe static implicit operator MemBlock*(MemObject ptr)
        {
			return ptr.myPtr.BlockPtr;
		}

		public MemObject()
		{
			myPtr = MemPtr.Null;
		}

		public MemObject(uint dataCapacity)
		{
			myPtr = MemPtr.Alloc(dataCapacity);
		}

		public MemObject(MemObject other)
		{
			// Shares the other object's block and takes an extra reference.
			myPtr = other.myPtr.AddRef();
		}

		public void Dispose()
		{
			Release();
		}

        public void Link(MemPtr ptr)
        {
			// Relinking the pointer already held must not release it, or the reference being kept
			// would be lost.
			if (myPtr.Equals(ptr))
				return;

            myPtr.Release();
			// The new pointer is adopted without AddRef, so the caller's reference now belongs to
			// this object.
			myPtr = ptr;
		}

		public unsafe void Link(MemBlock *blk)
        {
            var ptr = new MemPtr(blk);
			Link(ptr);
		}

        public MemPtr Unlink()
		{
            var ret = myPtr;
			myPtr = MemPtr.Null;
            return ret;
		}

		public void AddRef()
        {
			myPtr.AddRef();
		}

		public void Release()
		{
			myPtr.Release();
		}

		public ushort RefCount => myPtr.RefCount;

		public bool IsNull => myPtr.IsNull;

		public bool NotNull => myPtr.NotNull;

		public bool Alloc(uint dataCapacity)
        {
            MemPtr ptr = MemPtr.Alloc(dataCapacity);
			Link(ptr);
            return NotNull;
        }

		public bool Reserve(uint dataCapacity, uint dataCopySize = 0)
		{
			if (IsNull)
				return Alloc(dataCapacity);

            // A separated block that is big enough is used as it is. Otherwise a clone of
            // dataCapacity bytes is made, with dataCopySize bytes copied into it, 0 by default.
            if (IsSeparated && DataCapacity >= dataCapacity)
                return true;

            MemPtr ptr = myPtr.Clone(dataCapacity, dataCopySize);
			if (ptr.IsNull)
				return false;

			myPtr.Release();

			myPtr = ptr;

			return true;
		}

		public bool IsSeparated 
            => myPtr.IsSeparated;

		public bool Separate(uint dataCopySize)
        {
            if (IsSeparated)
                return true;
            MemPtr ptr = myPtr.Clone(DataCapacity, dataCopySize);
            if (ptr.IsNull)
                return false;

            myPtr.Release();
            myPtr = ptr;

            return true;
        }

        public bool Separate()
        {
            return Separate(DataCapacity);
        }

        public unsafe void* DataPtr => myPtr.DataPtr;

        public unsafe void* DataPtrAt(uint offset) => myPtr.DataPtrAt(offset);

        public unsafe void* DataPtrEnd => myPtr.DataPtrEnd;

        public uint DataCapacity => myPtr.DataCapacity;

		public ushort TypeID => myPtr.TypeID;

		internal void SetTypeInfo(ushort typeID, bool hasDestructor)
		{
			myPtr.SetTypeInfo(typeID, hasDestructor);
		}

        #endregion ICoreRefCounted
    }
}
