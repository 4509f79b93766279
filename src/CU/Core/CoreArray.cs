/*
 * Implements a growable array: items live in a backing T[] whose length, the capacity, may exceed
 * myCount, the number of used slots. Growth goes through Reserve, which sizes a new array with
 * IntUtil.AlignUpPow2 and copies the used items across. Bad indexes do not throw: GetAt returns
 * default, SetAt, RemoveAt and Swap do nothing, and InsertAt returns false. The object-typed
 * methods check the runtime type and report a mismatch through CoreUtil.NotifyInvalidCast. The
 * builder Add and AddObj methods forward to Append and AppendObj.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CU.Core;

/// <summary>
/// Implementation of growable arrays
/// Used internally by collections
/// Does NOT implement IDisposable since it is NOT ref counted
/// </summary>
public class CoreArray<T> : ICoreArrayT<T>, ICoreArrayBuilderT<T>
{

  #region Construction and Destruction

  /// <summary>
  /// Allocate an empty array
  /// </summary>
  public CoreArray()
  {
    myItems = null;
    myCount = 0;
  }

  /// <summary>
  /// The caller's array becomes the backing store itself, not a copy, so writes through SetAt show
  /// up in it until growth replaces it.
  /// </summary>
  public CoreArray(T[] items)
  {
    myItems = items;
    myCount = myItems.Length;
  }

  public CoreArray(IEnumerable<T> items)
  {
    myItems = items.ToArray();
    myCount = myItems.Length;
  }

  public CoreArray(ICoreArrayViewT<T> view)
  {
    myCount = view.Count;
    myItems = new T[view.Count];
    for( int i = 0; i < myCount; ++i )
      myItems[i] = view.GetAt(i);
  }

  #endregion

  #region ICoreArray API

  public Type GetItemType() { return typeof(T); }

  public bool IsReadOnly { get { return false; } }

  public int Capacity { get { return myItems == null ? 0 : myItems.Length; } }

  /// <summary>
  /// For example, when a full array of capacity 4 gets an Append, Reserve(5) allocates
  /// calcCapacity(5) slots and copies the 4 items, so later appends skip reallocation until that
  /// capacity is used up.
  /// </summary>
  public bool Reserve(int minCapacity)
  {
    // If we already have capacity, return true
    if( minCapacity <= Capacity )
      return true;
    // Allocate a new array
    T[] newItems = new T[calcCapacity(minCapacity)];
    if( newItems == null )
      return false;
    // Initialize with old items
    for( int i = 0; i < myCount; ++i )
      newItems[i] = myItems[i];
    // Switch to the new array
    myItems = newItems;
    return true;
  }

  #endregion

  #region ICoreArrayRange API

  public int Count { get { return myCount; } }

  /// <summary>
  /// Only the count is reset; old items stay in the backing array and the capacity is kept for
  /// reuse.
  /// </summary>
  public void Clear()
  {
    myCount = 0;
  }

  #endregion

  #region ICoreArrayRangeT<T> API

  public T GetAt(int index)
  {
    if( !verifyIndex(index) )
      return default(T);
    return myItems[index];
  }

  public void SetAt(int index, T value)
  {
    if( !verifyIndex(index) )
      return;
    myItems[index] = value;
  }

  #endregion

  #region ICoreArrayT<T> API

  public bool Append(T value)
  {
    if( !Reserve(myCount + 1) )
      return false;
    myItems[myCount++] = value;
    return true;
  }

  public bool InsertAt(int index, T value)
  {
    if( !verifyIndexExt(index) )
      return false;
    if( !Reserve(myCount + 1) )
      return false;
    // Items are shifted from the end backward so that each one moves before its slot is
    // overwritten; inserting at 1 into [a, b, c] moves c to 3, then b to 2, then writes slot 1.
    for( int i = myCount; i > index; --i )
      myItems[i] = myItems[i-1];
    myItems[index] = value;
    ++myCount;
    return true;
  }

  public void RemoveAt(int index)
  {
    if( !verifyIndex(index) )
      return;
    for( int i = index+1; i < myCount; i++ )
      myItems[i-1] = myItems[i];
    --myCount;
    // Clears the vacated last slot so the backing array no longer references the removed item.
    myItems[myCount] = default(T); ;
  }

  public void Swap(int i, int j)
  {
    if( !verifyIndex(i) || !verifyIndex(j) )
      return;
    T tmp = myItems[i];
    myItems[i] = myItems[j];
    myItems[j] = tmp;
  }

  #endregion

  #region ICoreArray API

  public object GetObjAt(int index) { return GetAt(index); }

  public void SetObjAt(int index, object objValue)
  {
    if( objValue is T )
      SetAt(index, (T)objValue);
    else
      CoreUtil.NotifyInvalidCast<T>(objValue);
  }

  public bool AppendObj(object objValue)
  {
    if( objValue is T )
      return Append( (T)objValue );
    else
      CoreUtil.NotifyInvalidCast<T>(objValue);
    return false;
  }

  public bool InsertObjAt(int index, object objValue)
  {
    if( objValue is T )
      return InsertAt(index, (T)objValue);
    else
      CoreUtil.NotifyInvalidCast<T>(objValue);
    return false;
  }

  #endregion

  #region Private logic

  // Extends a bit the supplied capacity
  static int calcCapacity(int size)
  {
    return IntUtil.AlignUpPow2(size);
  }

  /// <summary>
  /// Checks array bounds
  /// </summary>
  bool verifyIndex(int index)
  {
    if( index < 0 || index >= myCount )
      return false;
    return true;
  }

  /// <summary>
  /// Includes also insert postion into array
  /// </summary>
  bool verifyIndexExt(int index)
  {
    // Allows index equal to myCount, so inserting there works as an append.
    if( index < 0 || index > myCount )
      return false;
    return true;
  }

  #endregion

  #region Private Implementation

  /// <summary>
  /// Used memory for the items
  /// </summary>
  T[] myItems;

  /// <summary>
  /// The number of items used
  /// </summary>
  int myCount;

  #endregion

  bool ICoreArrayBuilderT<T>.Add(T value) 
  { return Append(value); }

  bool ICoreArrayBuilder.AddObj(object objValue) 
  { return AppendObj(objValue); }

};
