/*
 * Presents another range in reverse order without copying it: index i maps to Count - 1 - i on the
 * inner range, and reads and writes pass straight through.
 */
using System;


namespace CU.Core;

/// <summary>
/// Implementation of fixed size reversed array
/// </summary>
public class CoreArrayReversed<T> : CoreNotRefCounted, ICoreArrayRangeT<T>
{

  /// <summary>
  /// Create fixed size array based on another array's range
  /// </summary>
  public CoreArrayReversed(ICoreArrayRangeT<T> arr)
  {
    myInner = arr;
  }

  #region ICoreArray API

  public Type GetItemType() { return myInner.GetItemType(); }

  #endregion

  #region ICoreArrayRange API

  public int Count { get { return myInner.Count; } }

	#endregion

	#region ICoreArrayRangeT<T> API

	public T GetAt(int index) { return myInner.GetAt( reversedIndex(index) ); }

  public void SetAt(int index, T value) { myInner.SetAt( reversedIndex(index), value); }

  public object GetObjAt(int index) { return myInner.GetObjAt( reversedIndex(index) ); }

  public void SetObjAt(int index, object objValue) { myInner.SetObjAt( reversedIndex(index), objValue); }

  #endregion

  #region Private

  /// <summary>
  /// The inner Count is read on every call, so the mapping follows size changes; with Count 5,
  /// index 0 maps to 4.
  /// </summary>
  int reversedIndex(int index)
  {
    return myInner.Count - 1 - index;
  }

  ICoreArrayRangeT<T> myInner;
  
  #endregion
};
