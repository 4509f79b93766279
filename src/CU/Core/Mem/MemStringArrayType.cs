/*
 * An array of strings kept in shared memory: the array itself is a MemArrayType<MemHandle>, and
 * each string is a separate MemString allocation whose handle fills one slot. Reads follow the
 * slot's handle and decode the string. Writes first allocate the string, then hand its handle to
 * the inner array, and release that handle if the array rejects it. The type is a lazily created
 * singleton, and it also exposes raw handle operations through explicit IMemArrayType<MemHandle>
 * members.
 */
using System;
using System.Collections.Generic;

namespace CU.Core.Mem
{
    public class MemStringArrayType : MemTypeBase, IMemArrayType<string>, IMemArrayType<MemHandle>
    {
        private MemArrayType<MemHandle> myInner;
        private MemStringType myItemType = MemStringType.Instance;

        private static Lazy<MemStringArrayType> ourInstance = new Lazy<MemStringArrayType>(() => new MemStringArrayType());

        private MemStringArrayType() : base(MemTypeID.StringArray, "StringArray")
        {
            // The inner handle array is given the StringArray id rather than VarArray.
            myInner = new MemArrayType<MemHandle>(MemTypeID.StringArray);
        }

        /// <summary>
        /// The registry indexes array types by this item type, so an array lookup for string
        /// resolves to this class.
        /// </summary>
        public Type ItemType => typeof(string);

        /// <summary>
        /// With neither a count nor items, nothing is allocated.
        /// </summary>
        public override MemPtr Construct() => MemPtr.Null;

        public MemPtr Construct(int minCount) => myInner.Construct(minCount);

        public MemPtr Construct(MemHandle[] itemHandles) => myInner.Construct(itemHandles);

        public MemPtr Construct(string[] items) => Construct(allocItemHandles(items));

        public MemPtr Construct(IEnumerable<string> items) => Construct(allocItemHandles(items));

        /// <summary>
        /// Only string[] and List&lt;string&gt; are accepted; any other object, null included,
        /// gives MemPtr.Null.
        /// </summary>
        public MemPtr Construct(object objItems)
        {
            if (objItems is string[] sArray)
            {
                return Construct(sArray);
            }
            else if (objItems is List<string> sList)
            {
                return Construct((IEnumerable<string>) sList);
            }
            else
            {
                return MemPtr.Null;
            }
        }

        public int GetMaxCount(MemPtr ptr) => myInner.GetMaxCount(ptr);

        public int GetCount(MemPtr ptr) => myInner.GetCount(ptr);

        public bool Reserve(MemObject dst, int minCount) => myInner.Reserve(dst, minCount);

        public void Clear(MemPtr dst) => myInner.Clear(dst);

        public bool RemoveAt(MemObject dst, int index) => myInner.RemoveAt(dst, index);

        public bool RemoveAt(MemObject dst, int index, int count) => myInner.RemoveAt(dst, index, count);

        /// <summary>
        /// Fails with null when the index read fails, or when the slot's handle is null or points
        /// to a record whose type id is not String.
        /// </summary>
        public bool TryGetAt(MemPtr ptr, int index, out string value)
        {
            if (!myInner.TryGetAt(ptr, index, out MemHandle h))
            {
                value = null;
                return false;
            }
            else
            {
                var itemPtr = new MemPtr(h);
                return myItemType.TryGetValue(itemPtr, out value);
            }
        }

        /// <summary>
        /// Every failure becomes null, so a bad index and a null element look the same.
        /// </summary>
        public string GetAt(MemPtr ptr, int index)
        {
            TryGetAt(ptr, index, out string value);
            return value;
        }

        public bool SetAt(MemPtr ptr, int index, string value)
        {
            // The string is allocated before the array call; if the call fails, its handle is
            // released so the new string is not left referenced.
            var h = allocItemHandle(value);
            if (myInner.SetAt(ptr, index, h))
            {
                return true;
            }

            h.Release();
            return false;
        }

        public bool Append(MemObject dst, string value)
        {
            var h = allocItemHandle(value);
            if (myInner.Append(dst, h))
            {
                return true;
            }

            h.Release();
            return false;
        }

        public bool InsertAt(MemObject dst, int index, string value)
        {
            var h = allocItemHandle(value);
            if (myInner.InsertAt(dst, index, h))
            {
                return true;
            }

            h.Release();
            return false;
        }

        public object GetObjAt(MemPtr ptr, int index) => GetAt(ptr, index);

        public bool SetObjAt(MemPtr ptr, int index, object objValue)
        {
            if (objValue is string s)
            {
                return SetAt(ptr, index, s);
            }

            DebugUtil.Failed("Type Mismatch");
            return false;
        }

        public bool AppendObj(MemObject dst, object objValue)
        {
            if (objValue is string s)
            {
                return Append(dst, s);
            }

            DebugUtil.Failed("Type Mismatch");
            return false;
        }

        public bool InsertObjAt(MemObject dst, int index, object objValue)
        {
            if (objValue is string s)
            {
                return InsertAt(dst, index, s);
            }

            DebugUtil.Failed("Type Mismatch");
            return false;
        }

        /// <summary>
        /// A null string goes through MemStringType.Construct, which returns MemPtr.Null for it.
        /// </summary>
        private MemHandle allocItemHandle(string s) => myItemType.Construct(s).GetHandle();

        /// <summary>
        /// Strings are allocated one at a time in enumeration order, and their handles are gathered
        /// into an array for the inner Construct.
        /// </summary>
        private MemHandle[] allocItemHandles(IEnumerable<string> sList)
        {
            var hList = new List<MemHandle>();
            foreach (var s in sList)
            {
                hList.Add(allocItemHandle(s));
            }
            return hList.ToArray();
        }

        private MemHandle[] allocItemHandles(string[] sList)
        {
            int n = sList.Length;
            var hList = new MemHandle[n];
            for (int i = 0; i < n; i++)
            {
                hList[i] = allocItemHandle(sList[i]);
            }
            return hList;
        }

        /// <summary>
        /// These pass handles through unchanged: no string is allocated or released, so reference
        /// management is left to the caller.
        /// </summary>
        bool IMemArrayType<MemHandle>.TryGetAt(MemPtr ptr, int index, out MemHandle value) =>
            myInner.TryGetAt(ptr, index, out value);

        MemHandle IMemArrayType<MemHandle>.GetAt(MemPtr ptr, int index) => myInner.GetAt(ptr, index);
        bool IMemArrayType<MemHandle>.SetAt(MemPtr ptr, int index, MemHandle value) => myInner.SetAt(ptr, index, value);

        bool IMemArrayType<MemHandle>.Append(MemObject dst, MemHandle value) => myInner.Append(dst, value);

        bool IMemArrayType<MemHandle>.InsertAt(MemObject dst, int index, MemHandle value) =>
            myInner.InsertAt(dst, index, value);

        public static MemStringArrayType Instance => ourInstance.Value;
    }

    internal class MemStringArray
    {
    }
}
