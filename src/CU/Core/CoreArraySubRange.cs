/*
 * Exposes a window of count elements starting at offset in another untyped range, reading and
 * writing through to it with the offset added. Invalid arguments are reported through
 * DebugUtil.Failed and produce an empty range with no inner array, which the null-conditional
 * calls handle by returning null or doing nothing.
 */
using System;
using System.Linq;

namespace CU.Core;

public class CoreArraySubRange : CoreNotRefCounted, ICoreArrayRange
{
    ICoreArrayRange myInner;
    int myOffset;
    int myCount;
    #region Constructors
    public CoreArraySubRange(ICoreArrayRange inner, int offset, int count)
    {
        // Example: an inner Count of 5 with offset 3 and count 3 fails, because 3 + 3 > 5.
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

    public static CoreArraySubRange Mid(ICoreArrayRange arr, int offset, int count)
    {
        return new CoreArraySubRange(arr, offset, count);
    }
    public static CoreArraySubRange Mid(ICoreArrayRange arr, int offset)
    {
        return new CoreArraySubRange(arr, offset, arr.Count - offset);
    }
    public static CoreArraySubRange Left(ICoreArrayRange arr, int count)
    {
        return new CoreArraySubRange(arr, 0, count);
    }
    /// <summary>
    /// Right(arr, 3) on 10 elements gives offset 7; a count above arr.Count gives a negative offset
    /// and so an empty range.
    /// </summary>
    public static CoreArraySubRange Right(ICoreArrayRange arr, int count)
    {
        return new CoreArraySubRange(arr, arr.Count - count, count);
    }
    #endregion Constructors
    #region ICoreArrayView
    public Type GetItemType()
    {
        return myInner?.GetItemType();
    }
    public int Count => myCount;

    public object GetObjAt(int index)
    {
        // Index is passed on as offset + index without a check against Count.
        return myInner?.GetObjAt(myOffset + index);
    }

    public void SetObjAt(int index, object objValue)
    {
        myInner?.SetObjAt(myOffset + index, objValue);
    }
    #endregion ICoreArrayView

}
