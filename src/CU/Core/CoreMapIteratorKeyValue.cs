/*
 * Acts as a movable cursor over a map made of sorted keys and parallel values, storing just the
 * view and an integer position. Position -1 means before the first entry and Count means after the
 * last. Every move only sets the position and reports whether it now lies on an entry, so
 * out-of-range positions are kept rather than clamped. Find locates a position by sorted search
 * over the keys. Clones share the view but move independently.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace CU.Core {

  public class CoreMapIterator<TKey, TValue>
  : ICoreMapIteratorTT<TKey, TValue>
  {
    ICoreMapViewTT<TKey, TValue> myView;
    int myIndex;
    /// <summary>
    /// The default index of -1 starts before the first entry, so the first MoveNext lands on 0.
    /// </summary>
    public CoreMapIterator(ICoreSortedArrayViewT<TKey> keys, ICoreArrayViewT<TValue> values, int index = -1)
    {
      myView = new CoreMapView<TKey, TValue>(keys, values);
      myIndex = index;
    }
    public CoreMapIterator(ICoreMapViewTT<TKey, TValue> view, int index = -1)
    {
      myView = view;
      myIndex = index;
    }
    /// <summary>
    /// The view reference is shared, so only the position is independent of the source.
    /// </summary>
    public CoreMapIterator(CoreMapIterator<TKey, TValue> other)
    {
      myView = other.myView;
      myIndex = other.myIndex;
    }
    void IDisposable.Dispose()
    {
      // Count, the validity checks and the current key and value all dereference myView, so none
      // of them work after Dispose.
      myView = null;
    }
    public Type GetKeyType() { return typeof(TKey); }
    public Type GetValueType() { return typeof(TValue); }

    public int Count { get { return myView.Keys.Count; } }
    public int CurrentIndex { get { return myIndex; } }
    public bool IsCurrentValid { get { return 0 <= myIndex && myIndex < myView.Keys.Count; } }
    public bool IsBeforeFirst { get { return myIndex < 0; } }
    public bool IsAfterLast { get { return myIndex >= myView.Keys.Count; } }

    public void Reset()
    {
      myIndex = -1;
    }
    /// <summary>
    /// Any index is stored. With Count 3, MoveTo(5) returns false and IsAfterLast becomes true.
    /// </summary>
    public bool MoveTo(int index)
    {
      myIndex = index;
      return IsCurrentValid;
    }

    public bool MoveFirst() { return MoveTo(0); }
    /// <summary>
    /// On an empty map Count - 1 is -1, so this leaves the cursor before first and returns false.
    /// </summary>
    public bool MoveLast() { return MoveTo(Count - 1); }
    public bool MoveNext() { return MoveTo(myIndex + 1); }
    public bool MovePrev() { return MoveTo(myIndex - 1); }
    public void MoveBeforeFirst() { MoveTo(-1); }
    public void MoveAfterLast() { MoveTo(Count); }

    public bool Find(TKey key, ECoreCompare cc = ECoreCompare.EQ)
    {
      // Whatever position the sorted search returns for comparison cc is used as the new index.
      int pos = CoreArrayView.SortedIndexOf<TKey>(myView.Keys, key, cc, null);
      return MoveTo(pos);
    }
    public bool Find(object objKey, ECoreCompare cc = ECoreCompare.EQ)
    {
      int index = CoreArrayView.SortedIndexOf<object>((ICoreArrayView)myView.Keys, objKey, cc, null);
      return MoveTo(index);
    }

    public ICoreMapIteratorTT<TKey, TValue> Clone()
    {
      return new CoreMapIterator<TKey, TValue>(this);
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
    ICoreIteratorT<ICoreKeyValueTT<TKey, TValue>> ICoreIteratorT<ICoreKeyValueTT<TKey, TValue>>.Clone()
    {
      return Clone();
    }
    ICoreIterator ICoreIterator.Clone()
    {
      return Clone();
    }

    /// <summary>
    /// Reads at myIndex without a range check, so check IsCurrentValid first.
    /// </summary>
    public TKey CurrentKey { get { return myView.Keys.GetAt(myIndex); } }
    public object CurrentObjKey { get { return CurrentKey; } }
    public TValue CurrentValue { get { return myView.Values.GetAt(myIndex); } }
    public object CurrentObjValue { get { return CurrentValue; } }

    /// <summary>
    /// Builds a new pair on every read.
    /// </summary>
    public ICoreKeyValueTT<TKey, TValue> Current { get { return new CoreKeyValue<TKey, TValue>(CurrentKey, CurrentValue); } }
    ICoreKeyValueT<TKey> IEnumerator<ICoreKeyValueT<TKey>>.Current { get { return Current; } }
    ICoreKeyValue IEnumerator<ICoreKeyValue>.Current { get { return Current; } }
    object IEnumerator.Current { get { return Current; } }

  }
}
