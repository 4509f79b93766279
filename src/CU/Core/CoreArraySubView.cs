/*
 * Read-only window over an ICoreArrayView: count elements starting at offset, with each read
 * forwarded as offset + index. Invalid arguments are reported through DebugUtil.Failed and give an
 * empty view with a null inner, for which GetItemType and GetObjAt return null.
 */
using System;
using System.Linq;

namespace CU.Core;

public class CoreArraySubView : CoreNotRefCounted, ICoreArrayView
{
    ICoreArrayView myInner;
    int myOffset;
    int myCount;
    #region Constructors
    public CoreArraySubView(ICoreArrayView inner, int offset, int count)
    {
        // Negative values or a window that ends past inner.Count are rejected.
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

    public static CoreArraySubView Mid(ICoreArrayView arr, int offset, int count)
    {
        return new CoreArraySubView(arr, offset, count);
    }
    /// <summary>
    /// Runs from offset to the end of arr, e.g. offset 4 on 6 elements gives count 2.
    /// </summary>
    public static CoreArraySubView Mid(ICoreArrayView arr, int offset)
    {
        return new CoreArraySubView(arr, offset, arr.Count - offset);
    }
    public static CoreArraySubView Left(ICoreArrayView arr, int count)
    {
        return new CoreArraySubView(arr, 0, count);
    }
    public static CoreArraySubView Right(ICoreArrayView arr, int count)
    {
        return new CoreArraySubView(arr, arr.Count - count, count);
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
        return myInner?.GetObjAt(myOffset + index);
    }
    #endregion ICoreArrayView
}
