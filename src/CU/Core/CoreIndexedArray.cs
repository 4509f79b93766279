/*
 * CoreArrayWithListeners wraps a CoreArray and passes each change to a listener set and to linked
 * lists or arrays. BeginUpdate and EndUpdate nest through a counter, so only the outermost pair is
 * passed on. CoreIndexedArray adds a primary key indexer built over the array itself. Inserts of a
 * key that is already present are refused, and Remove, Replace and Merge find their item through
 * that key. Further keys and sort orders are more indexers over the same array; a non-unique sort
 * order is given the primary key as a second comparer.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CU.Core
{
public class CoreArrayWithListeners<T> : ICoreArrayWithListeners<T>
{
  public CoreArrayWithListeners()
  {
    // These replace the instances created by the field initializers, so the listener set is
    // attached to the array that actually holds the items.
    myItems = new CoreArray<T>();
    myListeners = new CoreArrayListenerSet<T>();
    myListeners.Attach(myItems);
  }

  public void AddListener(ICoreArrayListenerT<T> listener)
  {
    myListeners.AddListener(listener);
  }

  public void RemoveListener(ICoreArrayListenerT<T> listener)
  {
    myListeners.RemoveListener(listener);
  }

  public Boolean AddLink(IList<T> dstList)
  {
    return myLinkedCollection.AddLink(dstList, this);
  }

  public Boolean RemoveLink(IList<T> dstList)
  {
    return myLinkedCollection.RemoveLink(dstList);
  }

  public Boolean AddLink(ICoreArrayT<T> dstArray)
  {
    return myLinkedCollection.AddLink(dstArray, this);
  }

  public Boolean RemoveLink(ICoreArrayT<T> dstArray)
  {
    return myLinkedCollection.RemoveLink(dstArray);
  }

  public void BeginUpdate()
  {
    ++myBeginUpdateCounter;
    // Only the outermost BeginUpdate is passed on. For Begin, Begin, End, End, listeners and links
    // are told on the first Begin and on the last End.
    if (myBeginUpdateCounter == 1)
    {
      myListeners.OnBeginUpdate();
      myLinkedCollection.BeginWrite();
    }
  }

  public void EndUpdate()
  {
    --myBeginUpdateCounter;
    // An unmatched EndUpdate trips the check, and the counter still goes below zero.
    DebugUtil.Verify(myBeginUpdateCounter >= 0);
    if (myBeginUpdateCounter == 0)
    {
      myListeners.OnEndUpdate();
      myLinkedCollection.EndWrite();
    }
  }

  public Boolean IsUpdating
  {
    get
    {
      return myBeginUpdateCounter > 0;
    }
  }

  public Int32 Count
  {
    get { return myItems.Count; }
  }

  public T GetAt(Int32 index)
  {
    return myItems.GetAt(index);
  }

  public void Clear()
  {
    myItems.Clear();
    myListeners.OnCleared();
    myLinkedCollection.Clear();
  }

  public virtual Boolean Append(T value)
  {
    Boolean result = myItems.Append(value);
    // Listeners and links hear nothing when the underlying append fails.
    if (result)
    {
      // After the append, the new item sits at Count-1.
      myListeners.OnInserted(myItems.Count-1);
      myLinkedCollection.InsertAt(myItems.Count-1, value);
    }
    return result;
  }

  public virtual Boolean InsertAt(Int32 index, T value)
  {
    Boolean result = myItems.InsertAt(index, value);
    if (result)
    {
      myListeners.OnInserted(index);
      myLinkedCollection.InsertAt(index, value);
    }
    return result;
  }

  public void RemoveAt(Int32 index)
  {
    // OnRemoving runs while the item is still present. The item is read before RemoveAt so the
    // links can be given the removed value.
    myListeners.OnRemoving(index);
    T removedItem = myItems.GetAt(index);
    myItems.RemoveAt(index);
    myListeners.OnRemoved(index);
    myLinkedCollection.RemoveAt(index, removedItem);
  }
  
  public void Swap(Int32 i, Int32 j)
  {
    // Both values are read before the swap so the links receive the values that were originally at
    // i and j.
    T iValue = GetAt(i);
    T jValue = GetAt(j);
    myItems.Swap(i,j);
    myListeners.OnSwapped(i,j);
    myLinkedCollection.Swap(i,j,iValue,jValue);
  }

  public virtual void SetAt(Int32 index, T value)
  {
    // Listeners are told before the write, and the old value is read before it is overwritten, so
    // the links get both the old and the new value.
    myListeners.OnChanging(index);
    T oldValue = GetAt(index);
    myItems.SetAt(index,value);
    myListeners.OnChanged(index);
    myLinkedCollection.SetAt(index,oldValue,value);
  }

  /// <summary>
  /// Reserving capacity changes no items, so nothing is notified.
  /// </summary>
  public Boolean Reserve(Int32 minCapacity)
  {
    return myItems.Reserve(minCapacity);
  }

  Boolean ICoreArray.AppendObj(Object objValue)
  {
    // The check is false for null, so null goes to NotifyInvalidCast and false is returned.
    if (objValue is T)
    {
      T value = (T)objValue;
      return Append(value);
    }
    CoreUtil.NotifyInvalidCast<T>(objValue);
    return false;
  }

  Boolean ICoreArray.InsertObjAt(Int32 index, Object objValue)
  {
    if (objValue is T)
    {
      T value = (T)objValue;
      return InsertAt(index, value);
    }
    CoreUtil.NotifyInvalidCast<T>(objValue);
    return false;
  }

  void ICoreArrayRange.SetObjAt(Int32 index, Object objValue)
  {
    if (objValue is T)
    {
      T value = (T)objValue;
      SetAt(index, value);
      return;
    }
    CoreUtil.NotifyInvalidCast<T>(objValue);
  }

  Type ICoreArrayView.GetItemType()
  {
    return myItems.GetItemType();
  }

  Object ICoreArrayView.GetObjAt(Int32 index)
  {
    return myItems.GetObjAt(index);
  }

  private Int32 myBeginUpdateCounter;
  private CoreArray<T> myItems = new CoreArray<T>();
  private CoreArrayLinkSetT<T> myLinkedCollection = new CoreArrayLinkSetT<T>();
  private CoreArrayListenerSet<T> myListeners = new CoreArrayListenerSet<T>();
}

///////////////////////////////////////

public class CoreIndexedArray<T> : CoreArrayWithListeners<T>, ICoreIndexedArray<T>
{
  public CoreIndexedArray(IComparer<T> primaryKeyComparer = null)
  {
    // The primary key is an indexer over this same array, created before any item can be added.
    PrimaryKey = CreateKey(primaryKeyComparer);
  }

  public CoreIndexedArray(Func<T,T,Int32> cbPrimaryKeyCompare)
  {
    PrimaryKey = CreateKey(cbPrimaryKeyCompare);
  }

  public ICoreArrayIndexer<T> PrimaryKey { get; private set; }

  public ICoreArrayIndexer<T> CreateKey(IComparer<T> comparer = null)
  {
    return new CoreArrayIndexer<T>(this, comparer, null);
  }

  public ICoreArrayIndexer<T> CreateKey(Func<T,T,Int32> cbCompare)
  {
    return new CoreArrayIndexer<T>(this, cbCompare, null);
  }

  public ICoreArrayIndexer<T> CreateSortOrder(IComparer<T> comparer, Boolean isUnique)
  {
    // PrimaryKey is itself an IComparer<T>. A non-unique order gets it as a second comparer, and a
    // unique order gets none.
    IComparer<T> primaryKeyComparer = isUnique ? null : PrimaryKey;
    return new CoreArrayIndexer<T>(this, comparer, primaryKeyComparer);
  }

  public ICoreArrayIndexer<T> CreateSortOrder(Func<T,T,Int32> cbCompare, Boolean isUnique)
  {
    IComparer<T> primaryKeyComparer = isUnique ? null : PrimaryKey;
    return new CoreArrayIndexer<T>(this, cbCompare, primaryKeyComparer);
  }

  public Boolean Contains(T value)
  {
    return PrimaryKey.Contains(value);
  }

  public Int32 IndexOf(T value, ECoreCompare cc = ECoreCompare.EQ)
  {
    return PrimaryKey.GetSrcIndexOf(value, cc);
  }

  public override Boolean Append(T value)
  {
    // A duplicate key returns false without touching the items, the listeners or the links.
    if (Contains(value))
      return false;
    return base.Append(value);
  }

  public override Boolean InsertAt(Int32 index, T value)
  {
    if (Contains(value))
      return false;
    return base.InsertAt(index, value);
  }

  public Boolean Remove(T value)
  {
    // The lookup returns a position in this array, which is what RemoveAt expects.
    Int32 iIndex = PrimaryKey.GetSrcIndexOf(value, ECoreCompare.EQ);
    if (iIndex < 0)
      return false;
    RemoveAt(iIndex);
    return true;
  }

  public override void SetAt(Int32 index, T value)
  {
    T oldValue = GetAt(index);
    // Writing a value with the same key as the old one is allowed. A different key is refused if
    // another item already has it.
    Int32 cCompare = PrimaryKey.Compare(value, oldValue);
    if (cCompare != 0 && PrimaryKey.Contains(value))
    {
      DebugUtil.Failed("Key already present");
      return;
    }
    base.SetAt(index, value);
  }

  public Boolean Replace(T value)
  {
    Int32 iIndex = IndexOf(value, ECoreCompare.EQ);
    if (iIndex < 0)
      return false;
    // base.SetAt skips the key check, because the found item's key equals the key of value.
    base.SetAt(iIndex, value);
    return true;
  }

  public Boolean Merge(T value)
  {
    Int32 iIndex = IndexOf(value, ECoreCompare.EQ);
    // base.Append skips the duplicate check, because IndexOf has just shown the key is absent.
    if (iIndex < 0)
      return base.Append(value);
    base.SetAt(iIndex, value);
    return true;
  }

  public Boolean Merge(IEnumerable<T> items)
  {
    Boolean result = true;
    // The whole batch is one update block. Because &= evaluates every Merge, all items are tried,
    // and the result is false if any of them fails.
    BeginUpdate();
    foreach (T item in items)
      result &= Merge(item);
    EndUpdate();
    return result;
  }

  class CompositeComparer : IComparer<T>
  {
    public CompositeComparer(IComparer<T> first, IComparer<T> second)
    {
      myFirst = first;
      mySecond = second;
    }

    /// <summary>
    /// The second comparer decides only when the first reports a tie.
    /// </summary>
    public int Compare(T x, T y)
    {
      Int32 diff = myFirst.Compare(x, y);
      if (diff == 0)
        diff = mySecond.Compare(x, y);
      return diff;
    }

    private IComparer<T> myFirst;
    private IComparer<T> mySecond;
  }

  public static void UnitTest()
  {
    // y - x gives descending order. For (2, 4) it returns 2, so 2 sorts after 4.
    Int32 reverseSort(Int32 x, Int32 y)
    {
      return y - x;
    };

    // primary key sorter
    CoreIndexedArray<Int32> cIndexedArray = new CoreIndexedArray<Int32>();
    Int32[] iInitialArray = { 2, 4, -3, 18, -7 };
    cIndexedArray.AppendList(iInitialArray);
    List<Int32> cLinkedDelegate = new List<Int32>();
    cIndexedArray.PrimaryKey.AddLink(cLinkedDelegate);

    Int32 iIndexOf_3 = cIndexedArray.IndexOf(-3, ECoreCompare.EQ);
    Int32 iIndexOf_18 = cIndexedArray.IndexOf(18, ECoreCompare.EQ);

    // naturally sorted array
    CoreArrayView.ToArray<Int32>(cIndexedArray.PrimaryKey);

    var revIndexer = cIndexedArray.CreateKey(reverseSort);
    CoreArrayView.ToArray<Int32>(revIndexer);

    Int32 iIndexOf_4 = cIndexedArray.IndexOf(4, ECoreCompare.EQ);
    Int32 iIndexOf_55 = cIndexedArray.IndexOf(55, ECoreCompare.EQ);

    Boolean bresult = cIndexedArray.Remove(2);

    CoreArrayView.ToArray<Int32>(cIndexedArray.PrimaryKey);
    CoreArrayView.ToArray<Int32>(revIndexer);

    Int32[] iMergedArray = { 1, 2, 3, 4, 5, 22 };
    // After 2 is removed the items are {4,-3,18,-7}. Key 4 is overwritten in place, and 1, 2, 3, 5
    // and 22 are appended, giving 9 items.
    cIndexedArray.Merge(iMergedArray);
    CoreArrayView.ToArray<Int32>(cIndexedArray.PrimaryKey);
    CoreArrayView.ToArray<Int32>(revIndexer);

    Int32[] iLinked = cLinkedDelegate.ToArray();

    cIndexedArray.Clear();
    CoreArrayView.ToArray<Int32>(cIndexedArray);
    Int32[] iLinkedCleared = cLinkedDelegate.ToArray();
  }
}
}
