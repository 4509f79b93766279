/*
 * Each distinct value gets a dense position in order of arrival, stored in a dictionary from value
 * to position, so looking up a position is a hash lookup. Append hands out the next position.
 * Remove shifts every later position down by one by scanning all entries, so positions stay
 * 0..Count-1 with no gaps. The two-value version maps the first value to a dictionary keyed by the
 * second value, and all pairs share one position counter.
 */
using System;
using System.Collections.Generic;

namespace CU.Core
{
// the implementation tries to be
//  insert = O(1) in average case
//  remove = O(n)
//  index = O(1)
public class CoreStableOrder<T> : ICoreStableOrder<T>
{
  public CoreStableOrder()
  {
    myValueToIndex = new Dictionary<T,Int32>();
    myNextIndex = 0;
  }

  public CoreStableOrder(IEqualityComparer<T> valueComparer)
  {
    myValueToIndex = new Dictionary<T,Int32>(valueComparer);
    myNextIndex = 0;
  }

  public Int32 Count
  {
    get { return myNextIndex; }
  }

  public void Clear()
  {
    myValueToIndex.Clear();
    myNextIndex = 0;
  }

  public Int32 Append(T value)
  {
    Int32 iIndex = myNextIndex++;
    // Dictionary.Add throws ArgumentException when the value is already present.
    myValueToIndex.Add(value, iIndex);
    return iIndex;
  }

  public Boolean Remove(T value)
  {
    Int32 iIndex = IndexOf(value);
    if (iIndex < 0)
      return false;
    myValueToIndex.Remove(value);
    // A shift is needed only when the removed value was not last. Count still holds the old total
    // here. With a=0, b=1, c=2, removing b makes c 1 and Count 2.
    if (iIndex < Count-1)
      reindexGT(iIndex);
    myNextIndex--;
    return true;
  }

  public Int32 IndexOf(T value)
  {
    Int32 iIndex;
    if (!myValueToIndex.TryGetValue(value, out iIndex))
      return -1;
    return iIndex;
  }

  public Boolean Contains(T value)
  {
    return myValueToIndex.ContainsKey(value);
  }

  private void reindexGT(Int32 index)
  {
    // The keys are copied first so entries can be rewritten without changing the dictionary while
    // it is being enumerated.
    foreach (T value in new List<T>(myValueToIndex.Keys))
    {
      Int32 valueIndex = myValueToIndex[value];
      if (valueIndex > index)
        myValueToIndex[value] = valueIndex - 1;
    }
  }

  private Dictionary<T,Int32> myValueToIndex;
  private Int32 myNextIndex;
}

///////////////////////////////////////

// the implementation tries to be
//  insert = O(1) in average case
//  remove = O(n)
//  index = O(1)
public class CoreStableOrder<T1,T2> : ICoreStableOrder<T1,T2>
{
  public CoreStableOrder
    ( IEqualityComparer<T1> valueComparer1 = null
    , IEqualityComparer<T2> valueComparer2 = null)
  {
    myValueToIndex = CreateDictionary<T1,Dictionary<T2,Int32>>(valueComparer1);
    myValueComparer2 = valueComparer2;
    myNextIndex = 0;
  }

  public Int32 Count
  {
    get { return myNextIndex; }
  }

  public void Clear()
  {
    myValueToIndex.Clear();
    myNextIndex = 0;
  }

  public Int32 Append(T1 value1, T2 value2)
  {
    Int32 iIndex = myNextIndex++;
    Dictionary<T2,Int32> cValueToIndex2 = null;
    if (!myValueToIndex.TryGetValue(value1, out cValueToIndex2))
    {
      // The inner dictionary is created when a first value is seen for the first time, and it uses
      // the second comparer.
      cValueToIndex2 = CreateDictionary<T2,Int32>(myValueComparer2);
      myValueToIndex.Add(value1, cValueToIndex2);
    }
    cValueToIndex2.Add(value2, iIndex);
    return iIndex;
  }

  public Boolean Remove(T1 value1, T2 value2)
  {
    Int32 iIndex = IndexOf(value1, value2);
    if (iIndex < 0)
      return false;
    Dictionary<T2,Int32> cValueToIndex2 = myValueToIndex[value1];
    // When the pair is the last one under value1, the whole outer entry is removed, so no empty
    // inner dictionary is left behind.
    if (cValueToIndex2.Count == 1)
      myValueToIndex.Remove(value1);
    else
      cValueToIndex2.Remove(value2);
    if (iIndex < Count-1)
      reindexGT(iIndex);
    myNextIndex--;
    return true;
  }

  public Int32 IndexOf(T1 value1, T2 value2)
  {
    Dictionary<T2,Int32> iValueToIndex2 = null;
    if (!myValueToIndex.TryGetValue(value1, out iValueToIndex2))
      return -1;
    Int32 iIndex;
    if (!iValueToIndex2.TryGetValue(value2, out iIndex))
      return -1;
    return iIndex;
  }

  public Boolean Contains(T1 value1, T2 value2)
  {
    return IndexOf(value1, value2) >= 0;
  }

  private void reindexGT(Int32 index)
  {
    // Only inner dictionaries are changed, so enumerating the outer Values is unaffected, and each
    // inner key list is copied before its entries are rewritten.
    foreach (Dictionary<T2,Int32> valueToIndex in myValueToIndex.Values)
    {
      foreach (T2 value in new List<T2>(valueToIndex.Keys))
      {
        Int32 valueIndex = valueToIndex[value];
        if (valueIndex > index)
          valueToIndex[value] = valueIndex - 1;
      }
    }
  }

  private static Dictionary<T,TValue> CreateDictionary<T,TValue>(IEqualityComparer<T> valueComparer)
  {
    if (valueComparer == null)
      return new Dictionary<T,TValue>();
    return new Dictionary<T,TValue>(valueComparer);
  }

  private Dictionary<T1,Dictionary<T2,Int32>> myValueToIndex;
  private IEqualityComparer<T2> myValueComparer2;
  private Int32 myNextIndex;
}
}
