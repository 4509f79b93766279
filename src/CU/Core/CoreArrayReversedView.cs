using System;


namespace CU.Core;

/// <summary>
/// Implementation of reversed read-only view
/// </summary>
public class CoreArrayReversedView<T> : CoreNotRefCounted, ICoreArrayViewT<T>
{

  /// <summary>
  /// Create reversed view on the underlying view
  /// </summary>
  public CoreArrayReversedView(ICoreArrayViewT<T> view)
  {
    myInner = view;
  }

  #region ICoreArrayView API

  public Type GetItemType() { return myInner.GetItemType(); }

  public int Count { get { return myInner.Count; } }

  public T GetAt(int index) 
  {
    int k = reversedIndex(index);
    return myInner.GetAt(k); 
  }

  public object GetObjAt(int index) { return GetAt(index); }

  #endregion

  #region Private

  int reversedIndex(int index)
  {
    // Computed from the current inner Count on every call, so the view follows growth, e.g. Count
    // 5 maps index 0 to 4.
    return myInner.Count - 1 - index;
  }

  ICoreArrayViewT<T> myInner;

  #endregion
};
