/*
 * Provides extension methods for the core array interfaces. Sorting goes to CoreSort.QSort, and
 * the sorted set operations go to CoreJoin. The bulk methods append, insert or replace items from
 * enumerables or views, in typed and object forms, one item at a time. Each stops at the first
 * failed Append or Insert and returns false, leaving the items already added in place. The Set
 * methods clear and then append. View sources reserve their full count up front, while enumerable
 * sources reserve only when given a positive count hint.
 */
using System.Collections;
using System.Collections.Generic;

namespace CU.Core;

/// <summary>
/// Implements sorting algorithm
/// </summary>
public static class CoreArrayExt
{
  #region Core API

  /// <summary>
  /// The result is true regardless of what QSort does; a null comparer is passed through to QSort
  /// unchanged.
  /// </summary>
  public static bool Sort<T>(this ICoreArrayRangeT<T> rng, IComparer<T> comparer = null)
  {
    CoreSort.QSort(rng, comparer);
    return true;
  }

  public static bool Sort<T>(this ICoreArrayRangeT<T> rng, System.Func<T, T, int> cbCompare)
  {
    CoreSort.QSort(rng, cbCompare);
    return true;
  }


	#endregion

	#region Array manipulation

	/// <summary>
	/// Reserves room for appendCount more items beyond the current Count.
	/// </summary>
	public static bool PrepareAppend(this ICoreArray arr, int appendCount)
  { return arr.Reserve(arr.Count + appendCount); }

  public static bool PrepareAppend(this ICoreSortedArray arr, int appendCount)
  { return arr.Reserve(arr.Count + appendCount); }

  /// <summary>
  /// The hint only pre-allocates; if the enumerable yields more items, Append still grows the array
  /// as needed.
  /// </summary>
  public static bool AppendList<T>(this ICoreArrayT<T> arr, IEnumerable<T> values, int valuesCountHint = 0)
  {
    // Optionally: "allocate ahead"
    if( valuesCountHint > 0 )
      if( !arr.PrepareAppend(valuesCountHint) )
        return false;
    // Append values as many as we can
    foreach( var value in values )
      if( !arr.Append(value) )
        return false;
    return true;
  }

  /// <summary>
  /// Insert list of items at specified position
  /// </summary>
  public static bool InsertListAt<T>(this ICoreArrayT<T> arr, int index, IEnumerable<T> values, int valuesCountHint = 0)
  {
    // Optionally: "allocate ahead"
    if( valuesCountHint > 0 )
      if( !arr.PrepareAppend(valuesCountHint) )
        return false;
    // Insert values element by element 
    // NB: much harder to do in "array-clever" manner
    foreach( T value in values )
      if( !arr.InsertObjAt(index++, value) )
        return false;
    return true;
  }

  public static bool SetList<T>(this ICoreArrayT<T> arr, IEnumerable<T> values, int valuesCountHint = 0)
  {
    arr.Clear();
    return arr.AppendList<T>(values, valuesCountHint);
  }

  /// <summary>
  /// The whole size is reserved once, so the appends that follow need no further growth.
  /// </summary>
  public static bool AppendList<T>(this ICoreArrayT<T> arr, ICoreArrayViewT<T> values)
  {
    if( !arr.Reserve(arr.Count + values.Count) )
      return false;
    for( int i = 0; i < values.Count; ++i )
      if( !arr.Append( values.GetAt(i) ) )
        return false;
    return true;
  }

  /// <summary>
  /// Using index + i keeps the source order; inserting [x, y] at 2 puts x at 2, pushes the old item
  /// there to 4, and puts y at 3.
  /// </summary>
  public static bool InsertListAt<T>(this ICoreArrayT<T> arr, int index, ICoreArrayViewT<T> values)
  {
    if( !arr.Reserve(arr.Count + values.Count) )
      return false;
    for( int i = 0; i < values.Count; ++i )
      if( !arr.InsertAt(index + i, values.GetAt(i) ) )
        return false;
    return true;
  }

  public static bool SetList<T>(this ICoreArrayT<T> arr, ICoreArrayViewT<T> values)
  {
    arr.Clear();
    return arr.AppendList<T>(values);
  }

  /// <summary>
  /// This is the untyped counterpart; each element is type-checked by AppendObj, so an element of
  /// the wrong type stops the loop with false.
  /// </summary>
  public static bool AppendObjList(this ICoreArray arr, ICoreArrayView objValues)
  {
    if( !arr.Reserve(arr.Count + objValues.Count) )
      return false;
    for( int i = 0; i < objValues.Count; ++i )
      if( !arr.AppendObj(objValues.GetObjAt(i) ) )
        return false;
    return true;
  }

  public static bool InsertObjListAt(this ICoreArray arr, int index, ICoreArrayView objValues)
  {
    if( !arr.Reserve(arr.Count + objValues.Count) )
      return false;
    for( int i = 0; i < objValues.Count; ++i )
      if( !arr.InsertObjAt(index + i, objValues.GetObjAt(i) ) )
        return false;
    return true;
  }

  public static bool SetObjList(this ICoreArray arr, ICoreArrayView objValues)
  {
    arr.Clear();
    return arr.AppendObjList(objValues);
  }

  /// <summary>
  /// Enumerables have no known length, so nothing is reserved ahead and each AppendObj grows the
  /// array as needed.
  /// </summary>
  public static bool AppendObjList(this ICoreArray arr, IEnumerable objValues)
  {
    foreach( var value in objValues )
      if( !arr.AppendObj(value) )
        return false;
    return true;
  }

  public static bool InsertObjListAt(this ICoreArray arr, int index, IEnumerable objValues)
  {
    foreach( object value in objValues )
      if( !arr.InsertObjAt(index++, value) )
        return false;
    return true;
  }

  public static bool SetObjList(this ICoreArray arr, IEnumerable objValues)
  {
    arr.Clear();
    return arr.AppendObjList(objValues);
  }

  #endregion

  #region Set operations on sorted inputs

  /// <summary>
  /// Each input view is expected to be sorted already, and the merging is done by CoreJoin into the
  /// result builder.
  /// </summary>
  public static bool SortedUnion<T>(this ICoreArrayBuilderT<T> result, IEnumerable<ICoreArrayViewT<T>> inputs, IComparer<T> comparer = null)
  { return CoreJoin.SortedUnion(result, inputs, comparer); }

  public static bool SortedIntersection<T>(this ICoreArrayBuilderT<T> result, IEnumerable<ICoreArrayViewT<T>> inputs, IComparer<T> comparer = null)
  { return CoreJoin.SortedIntersection(result, inputs, comparer); }

  #endregion
};
