/*
 * Two cursors over a map view. One is untyped and reads the view's object key and value arrays;
 * the other is typed by key. Each holds the view and an integer position, where -1 means before
 * the first entry and Count means after the last. Every move sets the position and then reports
 * whether it landed on an entry, so positions outside the range are kept rather than clamped.
 * Current builds a new key/value pair on each read.
 */
using System;
using System.Collections.Generic;

namespace CU.Core
{
///////////////////////////////////////
// CoreMapIterator

public class CoreMapIterator : ICoreMapIterator
{
  public CoreMapIterator(ICoreMapView view, Int32 index = -1)
  {
    myView = view;
    // The default of -1 makes the first MoveNext land on index 0.
    myIndex = index;
  }

  void IDisposable.Dispose()
  {
    // Only the view reference is dropped, and the position is kept.
    myView = null;
  }

  public Type GetKeyType()
  {
    return CoreMapView.GetKeyType(myView);
  }

  public Type GetValueType()
  {
    return CoreMapView.GetValueType(myView);
  }

  public Object CurrentObjKey
  {
    // Nothing checks validity here, so the index is handed to the view as it is.
    get { return myView.ObjKeys.GetObjAt(myIndex); }
  }

  public Object CurrentObjValue
  {
    get { return myView.ObjValues.GetObjAt(myIndex); }
  }

  public Int32 Count
  {
    get { return myView.ObjKeys.Count; }
  }

  public Int32 CurrentIndex
  {
    get { return myIndex; }
  }

  public Boolean IsCurrentValid
  {
    get { return 0 <= myIndex && myIndex < myView.ObjKeys.Count; }
  }

  public Boolean IsBeforeFirst
  {
    get { return myIndex < 0; }
  }

  public Boolean IsAfterLast
  {
    get { return myIndex >= myView.ObjKeys.Count; }
  }

  public void Reset()
  {
    myIndex = -1;
  }

  public Boolean MoveTo(Int32 index)
  {
    // An invalid index is kept. With Count 3 at index 2, MoveNext gives 3 and then 4, returns
    // false each time, and IsAfterLast stays true.
    myIndex = index;
    return IsCurrentValid;
  }

  public Boolean MoveFirst()
  {
    return MoveTo(0);
  }

  public Boolean MoveLast()
  {
    // On an empty view this moves to -1, which is before the first entry, and returns false.
    return MoveTo(Count-1);
  }

  public Boolean MoveNext()
  {
    return MoveTo(myIndex+1);
  }

  public Boolean MovePrev()
  {
    return MoveTo(myIndex-1);
  }

  public void MoveBeforeFirst()
  {
    MoveTo(-1);
  }

  public void MoveAfterLast()
  {
    MoveTo(Count);
  }

  public ICoreMapIterator Clone()
  {
    return new CoreMapIterator(myView, myIndex);
  }

  ICoreIteratorT<ICoreKeyValue> ICoreIteratorT<ICoreKeyValue>.Clone()
  {
    return Clone();
  }

  ICoreIterator ICoreIterator.Clone()
  {
    return Clone();
  }

  public Boolean Find(Object key, ECoreCompare cc = ECoreCompare.EQ)
  {
    Int32 index = myView.ObjKeys.IndexOfObj(key, cc);
    // A negative index leaves the cursor before the first entry and returns false.
    return MoveTo(index);
  }

  public ICoreKeyValue Current
  {
    // A new pair is built on each access, so two reads give two separate objects.
    get { return new CoreKeyValue(CurrentObjKey, CurrentObjValue); }
  }

  ICoreKeyValue System.Collections.Generic.IEnumerator<ICoreKeyValue>.Current
  {
    get { return Current; }
  }

  Object System.Collections.IEnumerator.Current
  {
    get { return Current; }
  }

  private ICoreMapView myView;
  private Int32 myIndex;
}

///////////////////////////////////////

public class CoreMapIterator<TKey> : ICoreMapIteratorT<TKey>
{
  public CoreMapIterator(ICoreMapViewT<TKey> view, Int32 index = -1)
  {
    myView = view;
    myIndex = index;
  }

  /// <summary>
  /// The copy shares the view but keeps its own position, so moving one copy does not move the
  /// other.
  /// </summary>
  public CoreMapIterator(CoreMapIterator<TKey> other)
  {
    myView = other.myView;
    myIndex = other.myIndex;
  }

  void IDisposable.Dispose()
  {
    myView = null;
  }

  public Type GetKeyType()
  {
    return typeof(TKey);
  }

  public Type GetValueType()
  {
    // The key type is fixed by TKey, while the value type still comes from the view.
    return CoreMapView.GetValueType(myView);
  }

  public Int32 Count
  {
    get { return myView.Keys.Count; }
  }

  public Int32 CurrentIndex
  {
    get { return myIndex; }
  }

  public Boolean IsCurrentValid
  {
    get { return 0 <= myIndex && myIndex < myView.Keys.Count; }
  }

  public Boolean IsBeforeFirst
  {
    get { return myIndex < 0; }
  }

  public Boolean IsAfterLast
  {
    get { return myIndex >= myView.Keys.Count; }
  }

  public void Reset()
  {
    myIndex = -1;
  }

  public Boolean MoveTo(Int32 index)
  {
    myIndex = index;
    return IsCurrentValid;
  }

  public Boolean MoveFirst()
  {
    return MoveTo(0);
  }

  public Boolean MoveLast()
  {
    return MoveTo(Count-1);
  }

  public Boolean MoveNext()
  {
    return MoveTo(myIndex+1);
  }

  public Boolean MovePrev()
  {
    return MoveTo(myIndex-1);
  }

  public void MoveBeforeFirst()
  {
    MoveTo(-1);
  }

  public void MoveAfterLast()
  {
    MoveTo(Count);
  }

  public Boolean Find(TKey key, ECoreCompare cc = ECoreCompare.EQ)
  {
    Int32 index = CoreArrayView.SortedIndexOf<TKey>(myView.Keys, key, cc);
    return MoveTo(index);
  }

  public Boolean Find(Object objKey, ECoreCompare cc = ECoreCompare.EQ)
  {
    // Casting Keys to the untyped view lets an Object key be searched in the same key array.
    Int32 index = CoreArrayView.SortedIndexOf<Object>((ICoreArrayView)myView.Keys, objKey, cc);
    return MoveTo(index);
  }

  public ICoreMapIteratorT<TKey> Clone()
  {
    return new CoreMapIterator<TKey>(this);
  }

  ICoreMapIteratorT<TKey> ICoreMapIteratorT<TKey>.Clone()
  {
    return Clone();
  }

  ICoreMapIterator ICoreMapIterator.Clone()
  {
    return Clone();
  }

  ICoreIteratorT<ICoreKeyValue> ICoreIteratorT<ICoreKeyValue>.Clone()
  {
    return Clone();
  }

  ICoreIteratorT<ICoreKeyValueT<TKey>> ICoreIteratorT<ICoreKeyValueT<TKey>>.Clone()
  {
    return Clone();
  }

  ICoreIterator ICoreIterator.Clone()
  {
    return Clone();
  }

  public TKey CurrentKey
  {
    get { return myView.Keys.GetAt(myIndex); }
  }

  public Object CurrentObjKey
  {
    get { return CurrentKey; }
  }

  public Object CurrentObjValue
  {
    // The value is read untyped even though the key is typed.
    get { return myView.ObjValues.GetObjAt(myIndex); }
  }

  public ICoreKeyValueT<TKey> Current
  {
    get { return new CoreKeyValue<TKey>(CurrentKey, CurrentObjValue); }
  }

  ICoreKeyValueT<TKey> System.Collections.Generic.IEnumerator<ICoreKeyValueT<TKey>>.Current
  {
    get { return Current; }
  }

  ICoreKeyValue System.Collections.Generic.IEnumerator<ICoreKeyValue>.Current
  {
    get { return Current; }
  }

  Object System.Collections.IEnumerator.Current
  {
    get { return Current; }
  }

  private ICoreMapViewT<TKey> myView;
  private Int32 myIndex;
}
}
