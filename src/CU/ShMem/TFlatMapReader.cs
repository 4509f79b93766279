/*
 * Two cursor readers over a flat map: one untyped over FlatMapView and one generic over
 * FlatMapViewTT. Both keep a map view and a current index that starts at -1, so MoveNext must be
 * called before the first item is read. Find, FindGE and FindLE place the cursor through a search
 * and report whether it landed on an entry. Link swaps in a new map and resets the cursor; Unlink,
 * which Dispose calls, releases the map's pointer and installs a null view. The generic reader is
 * its own item: Current returns this.
 */
using System;

namespace CU.ShMem
{
  public class TFlatMapReader : IDisposable
  {
    public TFlatMapReader(FlatHandle h)
      => Link(h);
    public TFlatMapReader(FlatPtr ptr)
      => Link(ptr);
    public void Dispose()
      => Unlink();
    public void Link(FlatHandle h)
    {
      myMap = new FlatMapView(h);
      Reset();
    }
    public void Link(FlatPtr ptr)
    {
      myMap = new FlatMapView(ptr);
      Reset();
    }
    public void Unlink()
    {
      // The pointer is released before the view is replaced, so the reader no longer refers to the
      // released map.
      myMap.FlatPtr.Release();
      myMap = new FlatMapView(FlatPtr.Null);
      Reset();
    }

    public int Count
      => (int)myMap.Count;

    /// <summary>
    /// False before the first MoveNext and once the cursor runs past the end.
    /// </summary>
    public bool HasCurrent
      => myIndex >= 0 && myIndex < myMap.Count;

    public void Reset()
      => myIndex = -1;

    /// <summary>
    /// Example with Count 2: the index goes -1 to 0 (true), 1 (true), then 2 (false). Further calls
    /// keep incrementing the index.
    /// </summary>
    public bool MoveNext()
      => ++myIndex < Count;

    /// <summary>
    /// Any index is stored as given; an out-of-range index stays current but returns false.
    /// </summary>
    public bool MoveTo(int index)
    {
      myIndex = index;
      return HasCurrent;
    }

    public bool Find(TVarView key)
      => MoveTo(myMap.IndexOf(key));

    public bool FindGE(TVarView key)
      => MoveTo(myMap.IndexOfGE(key));

    public bool FindLE(TVarView key)
      => MoveTo(myMap.IndexOfLE(key));
    
    public TVarView GetKeyVarViewAt(int index)
      => myMap.GetKeyVarViewAt((uint)index);

    public TVarView GetValueVarViewAt(int index)
      => myMap.GetValueVarViewAt((uint)index);

    /// <summary>
    /// Reads at the cursor without checking HasCurrent.
    /// </summary>
    public TVarView CurrentVarKey
      =>GetKeyVarViewAt(myIndex);

    public TVarView CurrentVarValue
      => GetValueVarViewAt(myIndex);

    public bool IsKeyType<TKey>()
      => false;

    private FlatMapView myMap;
    private int myIndex;
  }

  public class TFlatMapReader<TKey,TKeyView,TXKey,TValue,TValueView,TXValue> : IDisposable
    , IFlatMapItem<TKey,TKeyView,TXKey,TValue,TValueView,TXValue>
    where TKey:unmanaged
    where TKeyView : unmanaged
    where TValue : unmanaged
    where TValueView : unmanaged
  {

    private class TKeyReader : TFlatArrayReader<TKey,TKeyView,TXKey>
    {
      public TKeyReader(FlatPtr ptr) : base(ptr) {}
      public TKeyReader(FlatHandle h) : base(h) { }
    }
    private class TValueReader : TFlatArrayReader<TValue,TValueView,TXValue>
    {
      public TValueReader(FlatPtr ptr) : base(ptr) { }
      public TValueReader(FlatHandle h) : base(h) { }
    }

    public TFlatMapReader(FlatHandle h)
      => Link(h);
    public TFlatMapReader(FlatPtr ptr)
      => Link(ptr);
    public void Dispose()
      => Unlink();
    public void Link(FlatHandle h)
    {
      myMap = new FlatMapViewTT<TKey,TKeyView,TXKey,TValue,TValueView,TXValue>(h);
      Reset();
    }
    public void Link(FlatPtr ptr)
    {
      myMap = new FlatMapViewTT<TKey,TKeyView,TXKey,TValue,TValueView,TXValue>(ptr);
      Reset();
    }
    public void Unlink()
    {
      myMap.FlatPtr.Release();
      myMap = new FlatMapViewTT<TKey,TKeyView,TXKey,TValue,TValueView,TXValue>(FlatPtr.Null);
      Reset();
    }

    public int Count
      => (int)myMap.Count;

    public bool HasCurrent
      => myIndex >= 0 && myIndex < myMap.Count;

    public void Reset()
      => myIndex = -1;

    public bool MoveNext()
      => ++myIndex < Count;

    public bool MoveTo(int index)
    {
      myIndex = index;
      return HasCurrent;
    }

    /// <summary>
    /// Same cursor logic as the untyped reader, but searches use the map's VV overloads, which take
    /// a TVarView key.
    /// </summary>
    public bool Find(TVarView key)
      => MoveTo(myMap.IndexOfVV(key));

    public bool FindGE(TVarView key)
      => MoveTo(myMap.IndexOfGEVV(key));

    public bool FindLE(TVarView key)
      => MoveTo(myMap.IndexOfLEVV(key));

    public TVarView GetKeyVarViewAt(int index)
      => myMap.GetKeyVarViewAt((uint)index);

    public TVarView GetValueVarViewAt(int index)
      => myMap.GetValueVarViewAt((uint)index);

    /// <summary>
    /// Returns the reader itself, so the item is live: its values change whenever the cursor moves.
    /// </summary>
    public IFlatMapItem<TKey, TKeyView, TXKey, TValue, TValueView, TXValue> Current
      => this;

    /// <summary>
    /// These helpers read the map's Keys and Values arrays at a position, and the item properties
    /// below call them with the cursor.
    /// </summary>
    private TKey getKeyAt(uint index)
      => myMap.Keys.GetAtT<TKey>(index);
    private TKeyView getKeyViewAt(uint index)
      => myMap.Keys.GetViewAt(index);
    private TXKey getXKeyAt(uint index)
      => myMap.Keys.GetAtX(index);
    private TVarView getKeyVarViewAt(uint index)
      => myMap.Keys.GetVarViewAt(index);
    private TValue getValueAt(uint index)
      => myMap.Values.GetAt(index);
    private TValueView getValueViewAt(uint index)
      => myMap.Values.GetViewAt(index);
    private TXValue getXValueAt(uint index)
      => myMap.Values.GetXAt(index);
    private TVarView getValueVarViewAt(uint index)
      => myMap.Values.GetVarViewAt(index);

    /// <summary>
    /// Every item property casts the current index to uint and reads at that position.
    /// </summary>
    TKey IFlatMapItem<TKey, TKeyView, TXKey>.Key 
      => getKeyAt((uint)myIndex);
    TKeyView IFlatMapItem<TKey, TKeyView, TXKey>.KeyView 
      => getKeyViewAt((uint)myIndex);
    TXKey IFlatMapItem<TKey, TKeyView, TXKey>.XKey 
      => getXKeyAt((uint)myIndex);
    TVarView IFlatMapItem.KeyVarView
      => getKeyVarViewAt((uint)myIndex);
    TValue IFlatMapItem<TKey, TKeyView, TXKey, TValue, TValueView, TXValue>.Value
      => getValueAt((uint)myIndex);
    TValueView IFlatMapItem<TKey, TKeyView, TXKey, TValue, TValueView, TXValue>.ValueView
      => getValueViewAt((uint)myIndex);
    TXValue IFlatMapItem<TKey, TKeyView, TXKey, TValue, TValueView, TXValue>.XValue
      => getXValueAt((uint)myIndex);
    TVarView IFlatMapItem.ValueVarView
      => getValueVarViewAt((uint)myIndex);

    public TVarView CurrentVarKey
      => GetKeyVarViewAt(myIndex);

    public TVarView CurrentVarValue
      => GetValueVarViewAt(myIndex);

    private FlatMapViewTT<TKey,TKeyView,TXKey,TValue,TValueView,TXValue> myMap;
    private int myIndex;
  }

}
