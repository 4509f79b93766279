/*
 * Declares array types for the Mem layer. The untyped interface works with object items, and the
 * generic one adds typed access to items of type T. Calls that can change the item count take a
 * MemObject, while reads and in-place writes take a MemPtr.
 */
using System;

namespace CU.Core.Mem
{
    public interface IMemArrayType : IMemType
    {
        Type ItemType { get; }

        MemPtr Construct(int minCount);
        MemPtr Construct(object objItems);

        int GetMaxCount(MemPtr ptr);
        int GetCount   (MemPtr ptr);
        bool Reserve(MemObject dst, int minCount);
        void Clear(MemPtr dst);

        object GetObjAt(MemPtr ptr, int index);
        bool SetObjAt(MemPtr ptr, int index, object objValue);

        bool AppendObj(MemObject dst, object objValue);
        bool InsertObjAt(MemObject dst, int index, object objValue);
        bool RemoveAt(MemObject dst, int index);
        bool RemoveAt(MemObject dst, int index, int count);

    } // end of interface IMemArrayType

    public interface IMemArrayType<T> : IMemArrayType
    {
        MemPtr Construct(T[] items);

        /// <summary>
        /// The Try form reports failure through its bool result and passes the item out through
        /// value, where GetAt has only its plain return.
        /// </summary>
        bool TryGetAt(MemPtr ptr, int index, out T value);
        T GetAt(MemPtr ptr, int index);
        bool SetAt(MemPtr ptr, int index, T value);

        bool Append(MemObject dst, T value);
        bool InsertAt(MemObject dst, int index, T value);
    } // end of interface IMemArrayType<T>

} // end of namespace CU.Core.Mem
