/*
 * Reads a table stored as a four-slot variable array holding name, sorted keys, column set and
 * error map, the layout TDataTable writes. GetRecordData copies one key's value from every column
 * into a caller's array starting at a running offset, so several tables can fill one record side
 * by side. The ITableReader members treat the table keys as rows and the columns by position. A
 * cell is found by taking the row's key from the table keys and searching for it in that column's
 * own keys.
 */
using CU.Core;
using System;

namespace CU.ShMem
{
  public struct TDataTableView<TKey,TKeyView,TXKey> : ICoreDataTableViewT<TXKey>
    , ITableReader
    where TKey : unmanaged
    where TKeyView : unmanaged
  {
    public TDataTableView(FlatPtr ptr)
    {
      myResult = new TVarArrayView(ptr);
    }
    public TDataTableView(FlatHandle h)
    {
      myResult = new TVarArrayView(h);
    }

    public FlatPtr FlatPtr
      => myResult.FlatPtr;

    public FlatHandle FlatHandle
      => myResult.FlatHandle;

    public bool IsNull
      => myResult.IsNull;

    public bool NotNull
      => myResult.NotNull;

    /// <summary>
    /// Requires room for every column after colOffset. Example: 3 columns with offset 2 need a
    /// length of at least 5; slots 2 to 4 are filled and colOffset becomes 5. On failure nothing is
    /// written and the offset is unchanged.
    /// </summary>
    public bool GetRecordData(TXKey key, TVarView[] recordData, ref uint colOffset)
    {
      var columns = Columns;
      if(recordData == null || recordData.Length < columns.Count + colOffset)
      {
        return false;
      }

      uint count = columns.Count;
      for(uint i = 0; i < count; ++i)
      {
        var col = columns.GetAt(i);
        recordData[colOffset + i] = col.Map.GetValueVarView(key);
      }
      colOffset += count;
      return true;
    }

    public bool GetRecordData(TXKey key, object[] recordData, ref uint colOffset)
    {
      var columns = Columns;
      if(recordData == null || recordData.Length < columns.Count + colOffset)
      {
        return false;
      }

      uint count = columns.Count;
      for(uint i = 0; i < count; ++i)
      {
        var col = columns.GetAt(i);
        // Same as the TVarView overload, except each value is turned into an object through
        // ToValueObject.
        recordData[colOffset + i] = col.Map.GetValueVarView(key).ToValueObject(false, false);
      }
      colOffset += count;
      return true;
    }

    public TStringView Name
      => new TStringView(myResult.GetHandleAt(0));

    public TSortedArrayView<TKey,TKeyView,TXKey> Keys
      => new TSortedArrayView<TKey,TKeyView,TXKey>(myResult.GetHandleAt(1));

    public DataColumnSetViewT<TKey,TKeyView,TXKey> Columns
      => new DataColumnSetViewT<TKey,TKeyView,TXKey>(myResult.GetHandleAt(2));

    public FlatMapViewTT<FlatHandle,TStringView,string,FlatHandle,TErrorView,Error> ErrorColumns
      => new FlatMapViewTT<FlatHandle,TStringView,string,FlatHandle,TErrorView,Error>(myResult.GetHandleAt(3));

    string ICoreDataTableView.Name
      => Name.GetString();

    ICoreSortedArrayView ICoreDataTableView.Keys
      => (ICoreSortedArrayView)Keys;

    ICoreDataColumnSetView ICoreDataTableView.Columns
      => (ICoreDataColumnSetView)Columns;

    ICoreSortedArrayViewT<TXKey> ICoreDataTableViewT<TXKey>.Keys
      => (ICoreSortedArrayViewT<TXKey>)Keys;

    ICoreDataColumnSetViewT<TXKey> ICoreDataTableViewT<TXKey>.Columns
      => (ICoreDataColumnSetViewT<TXKey>)Columns;

    int ITableReader.ColumnCount
      => (int)Columns.Count;

    int ITableReader.HeaderColumnCount
      => (int)Columns.Count;

    int ITableReader.RowCount
      => (int)Keys.Count;

    int ITableReader.IndexOfColumnName(string columnName)
      => Columns.IndexOf(columnName);

    string ITableReader.GetColumnNameAt(int colIndex)
      => Columns.GetNameAt((uint)colIndex);

    /// <summary>
    /// The type comes from the value type of the column's map and is then converted to a FlatType.
    /// </summary>
    FlatType ITableReader.GetColumnTypeAt(int colIndex)
      => FlatType.FromSystemValueType(
           CoreMapView.GetValueType((ICoreMapView)Columns.GetAt((uint)colIndex)));

    TVarView ITableReader.GetCellAt(int rowIndex, int colIndex)
      => getVarViewAt(rowIndex, colIndex);

    TVarView ITableReader.GetCell(int rowIndex, string colName)
    {
      var colIndex = Columns.IndexOf(colName);
      return getVarViewAt(rowIndex, colIndex);
    }

    private TVarView getVarViewAt(int rowIndex, int colIndex)
    {
      // Any negative or too-large row or column index returns TVarView.Null instead of reading.
      if(rowIndex < 0 || rowIndex >= Keys.Count
        || colIndex < 0 || colIndex >= Columns.Count)
      {
        return TVarView.Null;
      }

      var col = Columns.GetAt((uint)colIndex);
      TKey key = Keys.GetAt((uint)rowIndex);
      // Each column keeps its own sorted keys, so the row position in the table keys is not a
      // position in the column; the key is searched for again there.
      int index = col.Keys.IndexOfEQ(key);
      return col.Values.GetVarViewAt((uint)index);
    }

    private TVarArrayView myResult;
  }
}
