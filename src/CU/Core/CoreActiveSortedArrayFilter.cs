/*
 * Keeps a sorted set of only those values that pass an accept predicate, stored in an inner
 * CoreActiveSortedArrayT. The filter is a link target: when a source array reports Set, InsertAt,
 * SetAt or RemoveAt, the values are re-tested and added to or removed from the sorted store.
 * Source indexes are ignored because the comparer decides each value's position. Reads,
 * comparisons and further links are forwarded to the inner array, so other arrays can be chained
 * off the filtered result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CU.Core;

public class CoreActiveSortedArrayFilter<T> : ICoreActiveSortedArrayFilterT<T>
{
  /// <summary>
  /// Allows specifying which elements to include and sorting order.
  /// NB: for case-insensitive sorting, comparer is required.
  /// I.e. the simplest choice is comparer = new CoreStringCompare(bCaseSensitive = false).
  /// </summary>
  public CoreActiveSortedArrayFilter(Func<T, bool> dAccept, IComparer<T> comparer = null)
  {
    // A null predicate is replaced by acceptAll, so myDAccept is never null and every value is
    // admitted.
    myDAccept = resolveAccept(dAccept);
    myItems = new CoreActiveSortedArrayT<T>(comparer);
  }

  public CoreActiveSortedArrayFilter(Func<T, bool> dAccept, Func<T, T, int> dCompare)
  {
    myDAccept = resolveAccept(dAccept);
    myItems = new CoreActiveSortedArrayT<T>(dCompare);
  }

  #region ICoreActiveSortedArray Core API

  public bool Accept(T value) { return myDAccept(value); }

  static bool acceptAll(T value) { return true; }
  static Func<T, bool> resolveAccept(Func<T, bool> dAccept)
  { return dAccept ?? acceptAll; }

  #endregion

  #region ICoreSortedArrayViewT<T> API

  public T GetAt(int index) { return myItems.GetAt(index); }

  public bool Contains(T value) { return myItems.Contains(value); }

  public int IndexOf(T value, ECoreCompare cc = ECoreCompare.EQ) { return myItems.IndexOf(value, cc); }

  #endregion

  #region ICoreArray[Sorted] Link API

  public bool AddLink(ICoreArrayT<T> dstArray, ICoreArrayViewT<T> srcArray)
  { return myItems.AddLink(dstArray, myItems); }

  public bool RemoveLink(ICoreArrayT<T> dstArray)
  { return myItems.RemoveLink(dstArray); }

  
  public bool AddLink(IList<T> dstList, ICoreArrayViewT<T> srcArray)
  { return myItems.AddLink(dstList, myItems); }

  public bool RemoveLink(IList<T> dstList)
  { return myItems.RemoveLink(dstList); }


  public bool AddLink(ICoreSortedArrayT<T> dstArray, ICoreArrayViewT<T> srcArray, Func<T, bool> dAccept = null)
  { return myItems.AddLink(dstArray, srcArray, dAccept); }

  public bool RemoveLink(ICoreSortedArrayT<T> dstArray)
  { return myItems.RemoveLink(dstArray); }

  #endregion

  #region ICoreArrayLinkT<T> API

  void ICoreArrayLinkT<T>.Clear()
  {
    myItems.Clear();
  }

  /// <summary>
  /// Rebuilds from scratch, clearing first and then adding each passing source value; for example,
  /// source [3, 8, 5] with accept x &gt; 4 leaves 5 and 8 in sorted order.
  /// </summary>
  void ICoreArrayLinkT<T>.Set(ICoreArrayViewT<T> values)
  {
    myItems.Clear();
    for( int i = 0; i < values.Count; ++i )
    {
      var value = values.GetAt(i);
      if( Accept(value) )
        myItems.Add(value);
    }
  }

  void ICoreArrayLinkT<T>.InsertAt(int index, T value)
  {
    if( !Accept(value) )
      return;
    myItems.Add(value);
  }

  /// <summary>
  /// The old value is removed only if it passes the predicate, because only such values were ever
  /// added; the new value is then added if it passes.
  /// </summary>
  void ICoreArrayLinkT<T>.SetAt(int index, T prevValue, T value)
  {
    if( Accept(prevValue) )
      myItems.Remove(prevValue);
    if( Accept(value) )
      myItems.Add(value);
  }

  void ICoreArrayLinkT<T>.RemoveAt(int index, T prevValue)
  {
    if( Accept(prevValue) )
      myItems.Remove(prevValue);
  }

  /// <summary>
  /// A swap moves values without changing the set of values, so the sorted contents stay as they
  /// are.
  /// </summary>
  void ICoreArrayLinkT<T>.Swap(int i, int j, T iValue, T jValue)
  {
  }

  #endregion

  #region ICoreWriter API

  void ICoreWriter.BeginWrite() { }

  void ICoreWriter.EndWrite() { }

  #endregion

  #region ICoreArrayView, ICoreSortedArrayView API

  Type ICoreArrayView.GetItemType() { return myItems.GetItemType(); }

  object ICoreArrayView.GetObjAt(int index) { return myItems.GetObjAt(index); }

  bool ICoreSortedArrayView.ContainsObj(object objValue) { return myItems.ContainsObj(objValue); }

  int ICoreSortedArrayView.IndexOfObj(object objValue, ECoreCompare cc = ECoreCompare.EQ) { return myItems.IndexOfObj(objValue, cc); }

  int IComparer<T>.Compare(T x, T y) { return myItems.Compare(x, y); }

  public int Count { get { return myItems.Count; } }

  #endregion

  #region Private Implementation

  /// <summary>
  /// Holds the filtered, sorted contents, and every read above is answered from it.
  /// </summary>
  CoreActiveSortedArrayT<T> myItems;

  Func<T, bool> myDAccept;

  #endregion
};
