/*
 * Builds ICoreArrayRangeT<T> views over arrays, lists, get/set delegates or a slice of another
 * range, and adds extension helpers to slice, swap and reverse them. Construct picks a backing
 * class, and each backing class supplies only getCount, getValueAt and setValueAt to
 * CoreArrayRangeBase, whose SetAt does the index check. The slicing helpers get a start and count
 * from SelectIndexCalc and wrap the source in CoreArrayRange_Select. No view copies its data
 * except the IEnumerable overload, so writes through a view land in the caller's array, list or
 * setter delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CU.Core;

public static class CoreArrayRange
{

    /// <summary>
    /// The array is wrapped as is, so SetAt on the range writes into the caller's array and its
    /// Length is read on every Count.
    /// </summary>
    public static ICoreArrayRangeT<T> Construct<T>(T[] items)
    {
        return new CoreArrayRange_Array<T>(items);
    }
    /// <summary>
    /// The list is held by reference and its Count is read on each call, so the range grows and
    /// shrinks with the list.
    /// </summary>
    public static ICoreArrayRangeT<T> Construct<T>(IList<T> items)
    {
        return new CoreArrayRange_List<T>(items);
    }
    public static ICoreArrayRangeT<T> Construct<T>(IEnumerable<T> items)
    {
        // Copies the items once into an array, so later changes to the source sequence are not
        // seen.
        var array = items.ToArray();
        // array is typed T[], so this call goes to the array overload rather than back into this
        // one.
        return Construct(array);
    }
    /// <summary>
    /// The count is fixed here and never re-read, so the delegates must answer for indices
    /// 0..count-1 for as long as the range is used.
    /// </summary>
    public static ICoreArrayRangeT<T> Construct<T>(int count, Func<int, T> dGetValueAt, Action<int, T> dSetValueAt)
    {
        return new CoreArrayRange_GetSetValue<T>(count, dGetValueAt, dSetValueAt);
    }

    /// <summary>
    /// Each slicing helper returns a view that shares storage with src; writing to the slice writes
    /// to src at the shifted index.
    /// </summary>
    public static ICoreArrayRangeT<T> Mid<T>(this ICoreArrayRangeT<T> src, int fromIndex, int count)
    {
        return CoreArrayRange_Select<T>.Mid(src, fromIndex, count);
    }
    public static ICoreArrayRangeT<T> Mid<T>(this ICoreArrayRangeT<T> src, int fromIndex)
    {
        return CoreArrayRange_Select<T>.Mid(src, fromIndex);
    }
    public static ICoreArrayRangeT<T> Left<T>(this ICoreArrayRangeT<T> src, int count)
    {
        return CoreArrayRange_Select<T>.Left(src, count);
    }
    public static ICoreArrayRangeT<T> Right<T>(this ICoreArrayRangeT<T> src, int count)
    {
        return CoreArrayRange_Select<T>.Right(src, count);
    }


    public static ICoreArrayRangeT<T> TrimLeft<T>(this ICoreArrayRangeT<T> src, int count)
    {
        return CoreArrayRange_Select<T>.TrimLeft(src, count);
    }
    public static ICoreArrayRangeT<T> TrimRight<T>(this ICoreArrayRangeT<T> src, int count)
    {
        return CoreArrayRange_Select<T>.TrimRight(src, count);
    }

    public static void Swap<T>(this ICoreArrayRangeT<T> src, int i, int j)
    {
        // Both values are read before either is written, so tmp keeps the old value at i while j's
        // value is copied over it.
        T tmp = src.GetAt(i);
        src.SetAt(i, src.GetAt(j));
        src.SetAt(j, tmp);
    }
    public static void Reverse<T>(this ICoreArrayRangeT<T> src)
    {
        int left = 0;
        int right = src.Count - 1;
        // Swaps the outer pairs inward. For a count of 5 this swaps (0,4) and (1,3) and leaves the
        // middle in place.
        while(left < right)
            src.Swap(left++, right--);
    }
}

#region CoreArrayRange_List
internal class CoreArrayRange_List<T> : CoreArrayRangeBase<T>
{
    #region Abstract methods
    IList<T> myItems;
    public CoreArrayRange_List(IList<T> items)
    {
        myItems = items;
    }
    protected override int getCount()
    {
        // A null list counts as empty, so Count is 0 and no valid index reaches getValueAt.
        if (myItems != null)
            return myItems.Count;
        return 0;
    }
    protected override T getValueAt(int index)
    {
        return myItems[index];
    }
    protected override void setValueAt(int index, T value)
    {
        myItems[index] = value;
    }
    #endregion Abstract methods
}
#endregion CoreArrayRange_List

#region CoreArrayRange_Array
internal class CoreArrayRange_Array<T> : CoreArrayRangeBase<T>
{
    #region Abstract methods
    T[] myItems;
    public CoreArrayRange_Array(T[] items) 
    {
        myItems = items;
    }
    protected override int getCount()
    {
        // A null array behaves as an empty range, the same as a null list.
        if (myItems != null)
            return myItems.Length;
        return 0;
    }
    protected override T getValueAt(int index)
    {
        return myItems[index];
    }

    protected override void setValueAt(int index, T value)
    {
        myItems[index] = value;
    }
    #endregion Abstract methods
}

#endregion CoreArrayRange_Array

#region CoreArrayRange_GetSetValue
internal class CoreArrayRange_GetSetValue<T> : CoreArrayRangeBase<T>
{
    Func<int, T> myDGetValueAt;
    Action<int, T> myDSetValueAt;
    int myCount;
    public CoreArrayRange_GetSetValue(int count, Func<int, T> dGetValueAt, Action<int, T> dSetValueAt)
    {
        myCount = count;
        myDGetValueAt = dGetValueAt;
        myDSetValueAt = dSetValueAt;
    }
    #region Abstract methods
    protected override int getCount()
    {
        return myCount;
    }
    protected override T getValueAt(int index)
    {
        return myDGetValueAt(index);
    }

    protected override void setValueAt(int index, T value)
    {
        myDSetValueAt(index, value);
    }
    #endregion Abstract methods
}

#endregion CoreArrayRange_GetSetValue

#region CoreArrayRange_Select
internal class CoreArrayRange_Select<T> : CoreArrayRangeBase<T>
{
    ICoreArrayRangeT<T> mySrc;
    int myFromIndex;
    int myCount;

    #region Constructors
    public static CoreArrayRange_Select<T> Mid(ICoreArrayRangeT<T> src, int fromIndex, int count)
    {
        // SelectIndexCalc returns the start and count relative to src, and the view stores them
        // unchanged.
        var (fi, cnt) = SelectIndexCalc.Mid(src.Count, fromIndex, count);
        return new CoreArrayRange_Select<T>(src, fi, cnt);
    }
    public static CoreArrayRange_Select<T> Mid(ICoreArrayRangeT<T> src, int fromIndex)
    {
        var (fi, cnt) = SelectIndexCalc.Mid(src.Count, fromIndex);
        return new CoreArrayRange_Select<T>(src, fi, cnt);
    }
    public static CoreArrayRange_Select<T> Left(ICoreArrayRangeT<T> src, int count)
    {
        var (fi, cnt) = SelectIndexCalc.Left(src.Count, count);
        return new CoreArrayRange_Select<T>(src, fi, cnt);
    }
    public static CoreArrayRange_Select<T> Right(ICoreArrayRangeT<T> src, int count)
    {
        var (fi, cnt) = SelectIndexCalc.Right(src.Count, count);
        return new CoreArrayRange_Select<T>(src, fi, cnt);
    }
    public static CoreArrayRange_Select<T> TrimLeft(ICoreArrayRangeT<T> src, int count)
    {
        var (fi, cnt) = SelectIndexCalc.TrimLeft(src.Count, count);
        return new CoreArrayRange_Select<T>(src, fi, cnt);
    }
    public static CoreArrayRange_Select<T> TrimRight(ICoreArrayRangeT<T> src, int count)
    {
        var (fi, cnt) = SelectIndexCalc.TrimRight(src.Count, count);
        return new CoreArrayRange_Select<T>(src, fi, cnt);
    }
    private CoreArrayRange_Select(ICoreArrayRangeT<T> src, int fromIndex, int count) : base()
    {
        mySrc = src;
        myFromIndex = fromIndex;
        myCount = count;
        // Selecting from a selection points straight at the root source and adds up the offsets,
        // so nested views do not stack up.
        if (src is CoreArrayRange_Select<T> select)
        {
            mySrc = select.mySrc;
            // E.g. taking Mid(1, 3) of a view that starts at 2 gives a view on the root source
            // starting at 3, with count 3.
            myFromIndex += select.myFromIndex;
        }
    }
    #endregion Constructors

    #region Abstract methods
    protected override int getCount()
    {
        // Count is stored as the number of elements in the view, independent of the start offset.
        return myCount;
    }
    protected override T getValueAt(int index)
    {
        // Indices are relative to the view. Bounds against the source are checked only by SetAt in
        // the base class.
        return mySrc.GetAt(index + myFromIndex);
    }
    /// <summary>
    /// The base SetAt has already checked index against this view's count; the root source's SetAt
    /// then sees the shifted index.
    /// </summary>
    protected override void setValueAt(int index, T value)
    {
        mySrc.SetAt(index + myFromIndex, value);
    }
    #endregion Abstract methods
}
#endregion CoreArrayRange_Select
