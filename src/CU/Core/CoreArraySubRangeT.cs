/*
 * Typed counterpart of the untyped window: a slice of count elements starting at offset in an
 * ICoreArrayRangeT<T>, with reads and writes shifted by the offset. Bad arguments are reported
 * through DebugUtil.Failed and leave an empty range with a null inner array.
 */
using System;
using System.Linq;

namespace CU.Core;

public class CoreArraySubRangeT<T> : CoreNotRefCounted, ICoreArrayRangeT<T>
{
    ICoreArrayRangeT<T> myInner;
    int myOffset;
    int myCount;
    #region Constructors
    public CoreArraySubRangeT(ICoreArrayRangeT<T> inner, int offset, int count)
    {
        // The window must fit inside inner: offset + count may equal inner.Count but not exceed
        // it.
        if (inner == null || offset < 0 || count < 0 || offset + count > inner.Count)
        {
            DebugUtil.Failed(inner == null ? "Null argument" : "Invalid range");
            myInner = null;
            myOffset = 0;
            myCount = 0;
        }
        else
        {
            myInner = inner;
            myOffset = offset;
            myCount = count;
        }
    }

    public static CoreArraySubRangeT<T> Mid(ICoreArrayRangeT<T> arr, int offset, int count)
    {
        return new CoreArraySubRangeT<T>(arr, offset, count);
    }
    public static CoreArraySubRangeT<T> Mid(ICoreArrayRangeT<T> arr, int offset)
    {
        // Without a count the slice runs to the end, e.g. offset 2 on 7 elements gives count 5.
        return new CoreArraySubRangeT<T>(arr, offset, arr.Count - offset);
    }
    public static CoreArraySubRangeT<T> Left(ICoreArrayRangeT<T> arr, int count)
    {
        return new CoreArraySubRangeT<T>(arr, 0, count);
    }
    public static CoreArraySubRangeT<T> Right(ICoreArrayRangeT<T> arr, int count)
    {
        return new CoreArraySubRangeT<T>(arr, arr.Count - count, count);
    }
    #endregion Constructors
    #region ICoreArrayView
    public Type GetItemType()
    {
        return myInner?.GetItemType();
    }
    public int Count => myCount;

    #endregion ICoreArrayView
    #region ICoreArrayViewT
    public T GetAt(int index)
    {
        return myInner.GetAt(myOffset + index);
    }
    /// <summary>
    /// Writes outside 0..count-1 are dropped before reaching inner, so a slice cannot write past
    /// its own window.
    /// </summary>
    public void SetAt(int index, T value)
    {
        if (index < 0 || index >= myCount)
            return;
        myInner.SetAt(myOffset + index, value);
    }

    /// <summary>
    /// Goes through GetAt, so the value is boxed when T is a value type.
    /// </summary>
    public object GetObjAt(int index)
    {
        return GetAt(index);
    }

    public void SetObjAt(int index, object objValue)
    {
        if (index < 0 || index >= myCount)
            return;
        myInner.SetObjAt(myOffset + index, objValue);
    }
    #endregion ICoreArrayViewT
}
