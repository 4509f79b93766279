/*
 * Stores a growable array of unmanaged T values in one allocated memory block, laid out as a
 * 4-byte max count, then a 4-byte count, then the items. Public methods first check the block's
 * type ID against this type's ID, then use the read and write helpers, which address the header
 * and items by raw pointer. Growth goes through Reserve, which builds a larger block, copies the
 * used items and relinks the MemObject to it. When T is MemHandle the items hold references, so
 * removing, overwriting or clearing items releases their handles, and copying them into a new
 * block adds references.
 */
using System;
using System.Runtime.CompilerServices;

namespace CU.Core.Mem
{
    /// <summary>
    /// 
    /// IMPORTANT!!! Operations in this class are NOT thread-safe.
    /// Client should take care about thread safety of parameter objects.
    /// 
    /// </summary>
    public class MemArrayType<T> : MemTypeBase, IMemArrayType<T>
        where T : unmanaged
    {
        #region DataLayout

        /// <summary>
        /// readMaxCount reads data offset 0, readCount reads offset 4 and readPtrBegin starts at
        /// this size, so all three must change together with this layout.
        /// </summary>
        private const uint DataHeaderSize = 8; // {int capacity}{int count}[T0][T1][...]

        #endregion DataLayout

        #region Construction

        public MemArrayType(ushort id, string name) : base(id, name)
        {
        }

        /// <summary>
        /// DefaultName is typeof(T).Name followed by "Array", for example Int32Array for int.
        /// </summary>
        public MemArrayType(ushort id) : base(id, DefaultName)
        {
        }

        public override MemPtr Construct()
        {
            // An empty array allocates nothing here and stays a null pointer until
            // Construct(minCount) or Reserve allocates a block.
            return MemPtr.Null;
        }

        public MemPtr Construct(int minCount)
        {
            MemPtr ptr = MemPtr.AllocOrThrow(calcDataCapacity(minCount));
            ptr.SetTypeInfo(ID, HasDestructor);
            // Max count is derived from the capacity the block reports, not from minCount, so any
            // extra room can be used: a 56-byte data capacity for int gives (56 - 8) / 4 = 12
            // items.
            writeMaxCount(ptr, calcMaxItems(ptr));
            writeCount(ptr, 0);
            return ptr;
        }

        public unsafe MemPtr Construct(T[] items)
        {
            int count = items.Length;
            MemPtr dst = Construct(count);
            fixed (T* pSrc = items)
            {
                var range = new MemRangeT<T>(pSrc, count);
                range.CopyTo(readPtrBegin(dst));
                // The count is written only after the copy, so the header never counts items that
                // have not been copied yet.
                writeCount(dst, count);
            }
            return dst;
        }

        public MemPtr Construct(object objItems)
        {
            // The boxed input must be exactly a T[]; anything else reports a type mismatch and
            // returns a null pointer.
            if (objItems is T[] items)
            {
                return Construct(items);
            }
            DebugUtil.Failed("Type mismatch");
            return MemPtr.Null;
        }

        public override void Destruct(MemPtr ptr)
        {
            // Only handle arrays need work here; Clear releases each used handle and writes a
            // count of zero.
            if (!IsHandleArray)
                return;

            // Releases tradables if IsHandleArray. Leaves count intact
            Clear(ptr);
        }

        /// <summary>
        /// Ensures dst can hold minCount items. If its block already accepts that capacity under
        /// this type ID, it returns at once. Otherwise it builds a new block, copies the used items
        /// and links dst to it, which releases the pointer dst held before. Any exception is turned
        /// into false, and dst is unchanged in that case because Link is the last step.
        /// </summary>
        public unsafe bool Reserve(MemObject dst, int minCount)
        {
            try
            {
                if (CanWrite(dst, minCount))
                    return true;

                MemPtr src = Construct(minCount);

                // GetCount returns 0 for a block of another type, so nothing is copied from it.
                int count = GetCount(dst);
                if (count > 0)
                {
                    var range = new MemRangeT<T>(readPtrBegin(dst), count);
                    range.CopyTo(readPtrBegin(src));
                    writeCount(src, count);
                    // The new block holds its own copies of the handles, so each handle gets an
                    // extra reference before Link releases the old pointer.
                    addRef(range);
                }
                dst.Link(src);
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion Construction

        #region IMemType

        /// <summary>
        /// This must agree with the hasDestructor flag of blocks built here. Construct passes this
        /// value.
        /// </summary>
        public override bool HasDestructor => IsHandleArray;

        #endregion IMemType

        #region IMemArrayType

        public Type ItemType => typeof(T);

        /// <summary>
        /// The public accessors rely on this check; the private read helpers further down do not
        /// make it.
        /// </summary>
        public bool IsTypeMatch(MemPtr ptr)
        {
            return ptr.TypeID == ID;
        }

        public int GetMaxCount(MemPtr ptr)
        {
            if (!IsTypeMatch(ptr))
                return 0;

            return readMaxCount(ptr);
        }

        /// <summary>
        /// A block of another type reads as an empty array instead of failing.
        /// </summary>
        public int GetCount(MemPtr ptr)
        {
            if (!IsTypeMatch(ptr))
                return 0;

            return readCount(ptr);
        }

        public void Clear(MemPtr dst)
        {
            // Handles in the used range are released before the count drops to zero; for a T other
            // than MemHandle, only the count changes.
            MemRangeT<T> used = GetUsedRange(dst);
            release(used);
            writeCount(dst, 0);
        }

        public unsafe bool TryGetAt(MemPtr src, int index, out T value)
        {
            // GetPtrAt returns null only on a type mismatch; in that case value is default(T) and
            // the result is false.
            T* pTyped = GetPtrAt(src, index);
            if (pTyped == null)
            {
                value = default;
                return false;
            }
            else
            {
                value = *pTyped;
                return true;
            }
        }

        public T GetAt(MemPtr src, int index)
        {
            if (!TryGetAt(src, index, out T value))
                DebugUtil.Failed("Invalid index");
            // After DebugUtil.Failed, default(T) is still returned.
            return value;
        }

        public unsafe bool SetAt(MemPtr dst, int index, T value)
        {
            MemRangeT<T> range = GetUsedRange(dst);
            // Only existing slots can be overwritten: index must be below the current count, so
            // SetAt never grows the array.
            if (!range.ContainsIndex(index))
            {
                DebugUtil.Failed("Invalid index");
                return false;
            }

            // For handle arrays, the handle being overwritten loses its reference before the new
            // value takes its slot.
            release(range, index);
            var pT = range.PtrAt(index);
            *pT = value;
            return true;
        }

        public unsafe bool Append(MemObject dst, T value)
        {
            int count = GetCount(dst);

            if (!Reserve(dst, count + 1))
                return false;

            // Reserve may have moved dst to a new block, so the item pointer is read only after it
            // returns.
            T* pItem = readPtrAt(dst, count);
            *pItem = value;
            writeCount(dst, count + 1);
            return true;
        }

        public bool InsertAt(MemObject dst, int index, T value)
        {
            int count = GetCount(dst);

            if (!Reserve(dst, count + 1))
                return false;

            // The range is read from the block that Reserve may have replaced and still spans the
            // old count; the count goes up only if DirectInsert accepts the index.
            MemRangeT<T> range = readUsedRange(dst);
            if (!range.DirectInsert(index, value))
                return false;

            writeCount(dst, count + 1);
            return true;
        }

        public bool RemoveAt(MemObject dst, int index)
        {
            MemRangeT<T> range = GetUsedRange(dst);
            if (!range.ContainsIndex(index))
            {
                DebugUtil.Failed("Invalid index");
                return false;
            }

            // The release happens before the removal, while the slot still holds the outgoing
            // handle.
            release(range, index);
            range.DirectRemoveAt(index);

            // The stored count is taken back from the range after DirectRemoveAt.
            writeCount(dst, range.Count);

            return true;
        }

        public bool RemoveAt(MemObject dst, int fromIndex, int count)
        {
            MemRangeT<T> range = GetUsedRange(dst);
            MemRangeT<T> rm = range.Mid(fromIndex, count);

            // If Contains finds that the sub-range from Mid is not inside the used items, nothing
            // is released or removed.
            if (!range.Contains(rm))
            {
                DebugUtil.Failed("Invalid range");
                return false;
            }

            // Only the removed items lose their handle references.
            release(rm);
            range.DirectRemoveAt(fromIndex, count);

            writeCount(dst, range.Count);

            return true;
        }

        public object GetObjAt(MemPtr src, int index)
        {
            if (TryGetAt(src, index, out T value))
                return value;
            DebugUtil.Failed("Invalid index");
            return null;
        }

        public bool SetObjAt(MemPtr dst, int index, object objValue)
        {
            if (objValue is T typedValue)
                return SetAt(dst, index, typedValue);
            DebugUtil.Failed("Type mismatch");
            return false;
        }

        public bool AppendObj(MemObject dst, object objValue)
        {
            if (objValue is T typedValue)
                return Append(dst, typedValue);
            DebugUtil.Failed("Type mismatch");
            return false;
        }

        public bool InsertObjAt(MemObject dst, int index, object objValue)
        {
            if (objValue is T typedValue)
                return InsertAt(dst, index, typedValue);
            DebugUtil.Failed("Type mismatch");
            return false;
        }

        #endregion IMemArrayType

        #region Ptr

        /// <summary>
        /// True only when T is MemHandle; it decides HasDestructor and whether the reference-count
        /// helpers do anything.
        /// </summary>
        private static readonly bool IsHandleArray = typeof(T) == typeof(MemHandle);

        /// <summary>
        /// These Get* helpers return null on a type mismatch; the read* helpers below address the
        /// block without that check.
        /// </summary>
        private unsafe T* GetPtrBegin(MemPtr ptr)
        {
            if (!IsTypeMatch(ptr))
                return null;

            return readPtrBegin(ptr);
        }

        private unsafe T* GetPtrAt(MemPtr ptr, int index)
        {
            if (!IsTypeMatch(ptr))
                return null;

            return readPtrAt(ptr, index);
        }

        private unsafe T* GetPtrEnd(MemPtr ptr)
        {
            if (!IsTypeMatch(ptr))
                return null;

            return readPtrEnd(ptr);
        }

        private unsafe T* GetPtrMaxEnd(MemPtr ptr)
        {
            if (!IsTypeMatch(ptr))
                return null;

            return readPtrMaxEnd(ptr);
        }

        #endregion Ptr

        #region Range

        private unsafe MemRangeT<T> GetRange(MemPtr ptr, int fromIndex, int count)
        {
            if (!IsTypeMatch(ptr))
                return MemRangeT<T>.Null;

            return new MemRangeT<T>(readPtrAt(ptr, fromIndex), count);
        }

        private MemRangeT<T> GetUsedRange(MemPtr ptr)
        {
            return GetRange(ptr, 0, readCount(ptr));
        }
        private MemRangeT<T> GetMaxRange(MemPtr ptr)
        {
            return GetRange(ptr, 0, readMaxCount(ptr));
        }

        #endregion Range

        #region Handles

        private unsafe MemHandle GetHandleAt(MemPtr ptr, int index)
        {
            // The slot is reinterpreted as a MemHandle only when T is MemHandle; other arrays get
            // MemHandle.Null.
            if (!IsHandleArray)
                return MemHandle.Null;

            MemHandle* pHandle = (MemHandle*)GetPtrAt(ptr, index);

            if (pHandle == null)
                return MemHandle.Null;

            return *pHandle;
        }

        private MemRangeT<MemHandle> GetUsedHandleRange(MemPtr ptr)
        {
            if (!IsHandleArray)
                return MemRangeT<MemHandle>.Null;

            return GetUsedRange(ptr).AsRangeT<MemHandle>();
        }

        #endregion Handles

        #region PtrOps

        private bool CanWrite(MemPtr ptr, int itemCount)
        {
            // The capacity is in bytes: the header plus itemCount * sizeof(T).
            return ptr.CanWrite(calcDataCapacity(itemCount), ID);
        }
        private static unsafe int readMaxCount(MemPtr ptr)
        {
            int* pMaxCount = (int*)ptr.DataPtr;
            return *pMaxCount;
        }

        private static unsafe void writeMaxCount(MemPtr ptr, int capacity)
        {
            int* pMaxCount = (int*)ptr.DataPtr;
            *pMaxCount = capacity;
        }

        private static unsafe int readCount(MemPtr ptr)
        {
            int* pCount = (int*)ptr.DataPtrAt(4);
            return *pCount;
        }

        private static unsafe void writeCount(MemPtr ptr, int count)
        {
            int* pCount = (int*)ptr.DataPtrAt(4);
            *pCount = count;
        }

        private static unsafe T* readPtrBegin(MemPtr ptr)
        {
            return (T*)ptr.DataPtrAt(DataHeaderSize);
        }

        private static unsafe T* readPtrAt(MemPtr ptr, int index)
        {
            // Pointer arithmetic on T* moves sizeof(T) bytes per step: for T = long, index 3 lies
            // 8 + 24 = 32 bytes into the data.
            return readPtrBegin(ptr) + index;
        }

        private static unsafe T* readPtrEnd(MemPtr ptr)
        {
            // Points one past the last used item.
            return readPtrBegin(ptr) + MemArrayType<T>.readCount(ptr);
        }

        private static unsafe T* readPtrMaxEnd(MemPtr ptr)
        {
            // Points one past the last slot the block can hold.
            return readPtrBegin(ptr) + MemArrayType<T>.readMaxCount(ptr);
        }

        private static unsafe MemRangeT<T> readUsedRange(MemPtr ptr)
        {
            return new MemRangeT<T>(
                readPtrBegin(ptr),
                readCount(ptr));
        }
        private static unsafe MemRangeT<T> readMaxRange(MemPtr ptr)
        {
            return new MemRangeT<T>(
                readPtrBegin(ptr),
                readMaxCount(ptr));
        }

        #endregion PtrOps

        #region RefCount

        private unsafe void addRef(MemRangeT<T> range, int index)
        {
            if (!IsHandleArray)
                return;
            // The handle is copied into a local for AddRef, and the slot itself is not rewritten.
            var pHandle = (MemHandle*)range.PtrAt(index);
            var h = *pHandle;
            h.AddRef();
        }

        private unsafe void release(MemRangeT<T> range, int index)
        {
            if (!IsHandleArray)
                return;
            var pHandle = (MemHandle*)range.PtrAt(index);
            var h = *pHandle;
            h.Release();
        }

        private static void addRef(MemRangeT<T> range)
        {
            // The range is reinterpreted as MemHandle only after IsHandleArray confirms that T is
            // MemHandle.
            if (IsHandleArray)
                addRef(range.AsRangeT<MemHandle>());
        }

        private static void release(MemRangeT<T> range)
        {
            if (IsHandleArray)
                release(range.AsRangeT<MemHandle>());
        }

        private static void addRef(MemRangeT<MemHandle> range)
        {
            for (int i = 0; i < range.Count; ++i)
            {
                var h = range.GetAt(i);
                h.AddRef();
            }
        }

        private static void release(MemRangeT<MemHandle> range)
        {
            for (int i = 0; i < range.Count; ++i)
            {
                var h = range.GetAt(i);
                h.Release();
            }
        }

        #endregion RefCount

        #region Utils

        private static string DefaultName = typeof(T).Name + "Array";

        private static unsafe uint calcDataCapacity(int itemCount)
        {
            // For example, 10 ints need 8 + 10 * 4 = 48 bytes.
            return (uint)(DataHeaderSize + itemCount * sizeof(T));
        }

        private static unsafe int calcMaxItems(uint dataCapacity)
        {
            // This is the inverse of calcDataCapacity, rounded down: 50 bytes for int gives (50 -
            // 8) / 4 = 10 items.
            return (int)(dataCapacity - DataHeaderSize) / sizeof(T);
        }

        private static unsafe int calcMaxItems(MemPtr ptr)
        {
            // A null pointer has no capacity, so it reports zero items.
            return ptr.IsNull ? 0 : calcMaxItems(ptr.DataCapacity);
        }

        #endregion Utils
    }
}
