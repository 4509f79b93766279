/*
 * Reads a column set stored as a two-slot variable array: slot 0 holds an indexed string array of
 * column names and slot 1 an array of column views. Names and columns are matched by position. A
 * name lookup first finds the index in the names array and then fetches the column, or its handle,
 * at that index from the columns array. The explicit interface members convert between the uint
 * indexes used here and the int indexes of the core interfaces. The nested AsValueType wraps a set
 * and builds value-typed columns from the same handles.
 */
using System;
using CU.Core;

namespace CU.ShMem
{
  public struct DataColumnSetViewT<TKey,TKeyView,TXKey> : ICoreDataColumnSetViewT<TXKey>
    where TKey:unmanaged
    where TKeyView:unmanaged
  {
    public DataColumnSetViewT(FlatHandle h)
    {
      myResult = new TVarArrayView(h);
    }
    public DataColumnSetViewT(FlatPtr ptr)
    {
      myResult = new TVarArrayView(ptr);
    }

    public uint Count
      => Columns.Count;

    public bool Contains(string name)
      => ColumnNames.Contains(name);

    public bool Contains(TStringView name)
      => ColumnNames.Contains(name);

    public int IndexOf(string name)
      => ColumnNames.IndexOf(name);

    public int IndexOf(TStringView name)
      => ColumnNames.IndexOf(name);

    public string GetNameAt(uint index)
      => ColumnNames.GetStringAt(index);

    public TStringView GetNameViewAt(uint index)
      => ColumnNames.GetStringViewAt(index);

    public FlatHandle GetHandleAt(uint index)
      => Columns.GetHandleAt(index);

    /// <summary>
    /// The name's position in slot 0 is used as the column position in slot 1, so both arrays must
    /// keep the same order.
    /// </summary>
    public FlatHandle GetHandle(string name)
      => GetHandleAt((uint)IndexOf(name));

    public FlatHandle GetHandle(TStringView name)
      => GetHandleAt((uint)IndexOf(name));

    public DataColumnViewT<TKey,TKeyView,TXKey> GetAt(uint index)
      => Columns.GetAt(index);

    public DataColumnViewT<TKey,TKeyView,TXKey> Get(string name)
      => GetAt((uint)IndexOf(name));

    public DataColumnViewT<TKey,TKeyView,TXKey> Get(TStringView name)
      => GetAt((uint)IndexOf(name));

    /// <summary>
    /// Tests the flat type stored on the set's own array, not the type of any single column.
    /// </summary>
    public bool IsValueType<TXValue>()
      => myResult.FlatPtr.FlatType.IsSystemValueType<TXValue>();

    /// <summary>
    /// Each access builds a new view over slot 0 and nothing is cached, so the struct's only state
    /// is myResult.
    /// </summary>
    public TIndexedStringArrayView ColumnNames
      => new TIndexedStringArrayView(myResult.GetHandleAt(0));

    /// <summary>
    /// Slot 1 is read the same way as slot 0; a column's position here is its name's position in
    /// ColumnNames.
    /// </summary>
    public TVarArrayViewT<DataColumnViewT<TKey,TKeyView,TXKey>> Columns
      => new TVarArrayViewT<DataColumnViewT<TKey,TKeyView,TXKey>>(myResult.GetHandleAt(1));

    int ICoreDataColumnSetView.Count => (int)Count;
    int ICoreDataColumnSetView.IndexOf(string colName)
      => IndexOf(colName);

    string ICoreDataColumnSetView.GetNameAt(int colIndex)
      => GetNameAt((uint)colIndex);

    bool ICoreDataColumnSetView.Contains(string colName)
      => Contains(colName);

    ICoreDataColumnView ICoreDataColumnSetView.Get(string colName)
      => (ICoreDataColumnView)Get(colName);
    ICoreDataColumnView ICoreDataColumnSetView.GetAt(int colIndex)
      => (ICoreDataColumnView)GetAt((uint)colIndex);

    ICoreDataColumnViewT<TXKey> ICoreDataColumnSetViewT<TXKey>.Get(string colName)
      => (ICoreDataColumnViewT<TXKey>)Get(colName);
    ICoreDataColumnViewT<TXKey> ICoreDataColumnSetViewT<TXKey>.GetAt(int colIndex)
      => (ICoreDataColumnViewT<TXKey>)GetAt((uint)colIndex);

    /// <summary>
    /// Copying this struct copies only this view.
    /// </summary>
    private TVarArrayView myResult;

    /// <summary>
    /// Lets a caller choose the value type when reading and get DataColumnViewTT objects from the
    /// wrapped set's column handles. Nothing here compares TValue with the type the column actually
    /// stores.
    /// </summary>
    public struct AsValueType<TValue,TValueView,TXValue>
      where TValue:unmanaged
      where TValueView:unmanaged
    {
      public AsValueType(DataColumnSetViewT<TKey,TKeyView,TXKey> set)
        => mySet = set;
      /// <summary>
      /// Every typed getter goes through here, so each call builds a fresh typed view over the
      /// handle.
      /// </summary>
      private static DataColumnViewTT<TKey,TKeyView,TXKey,TValue,TValueView,TXValue> Construct(FlatHandle h)
        => new DataColumnViewTT<TKey,TKeyView,TXKey,TValue,TValueView,TXValue>(h);
      public DataColumnViewTT<TKey, TKeyView, TXKey, TValue, TValueView, TXValue> GetAt(uint index)
        => Construct(mySet.GetHandleAt(index));
      public DataColumnViewTT<TKey, TKeyView, TXKey, TValue, TValueView, TXValue> Get(string name)
        => Construct(mySet.GetHandle(name));
      public DataColumnViewTT<TKey, TKeyView, TXKey, TValue, TValueView, TXValue> Get(TStringView name)
        => Construct(mySet.GetHandle(name));

      private DataColumnSetViewT<TKey,TKeyView,TXKey> mySet;
    }
  }
}
