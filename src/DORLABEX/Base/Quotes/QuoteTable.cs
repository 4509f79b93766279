/*
 * Builds and reads a quote table keyed by symbol name, with one column per field name.
 * TQuoteTableReplyBuilder merges single cells and creates a column the first time a field name is
 * seen. It adds the symbol as a row key unless the keys were set ahead by ForceKeys.
 * TQuoteTableReplyView reads the same table, giving cells by symbol and field, and whole rows for
 * a list of field names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CU.ShMem;

namespace DORLABEX.Base.Quotes {
  public class TQuoteTableReplyBuilder : TFlatObjectProxyT<TQuoteTableReplyView>, IQuoteTableReplyBuilder {
    TDataTable<FlatHandle, TStringView, string> myTable;
    /// <summary>
    /// Set by ForceKeys; after that, MergeCell no longer adds row keys.
    /// </summary>
    bool myForcedKeys;

    public TQuoteTableReplyBuilder() : base(null, false) {
      myTable = new TDataTable<FlatHandle, TStringView, string>();
      SetInner(myTable, true);
    }
    public TQuoteTableReplyBuilder(TStringParam tableName) : base(null, false) {
      myTable = new TDataTable<FlatHandle, TStringView, string>(tableName);
      SetInner(myTable, true);
    }

    /// <summary>
    /// Null and NaN doubles count as no value; every other value, including a boxed float NaN,
    /// counts as defined.
    /// </summary>
    static bool IsUndefined(object value) {
      if (value == null)
        return true;
      if (value is double dvalue) {
        if (double.IsNaN(dvalue))
          return true;
      }
      return false;
    }
    /// <summary>
    /// Returns false only when the field has no column; the result of removing the symbol from the
    /// column is not checked.
    /// </summary>
    public bool DeleteCell(TStringParam symbolName, TStringParam fieldName) {
      var colX = this.myTable.Columns.Get(fieldName.StringView) as IDataColumnT<FlatHandle, TStringView, string>;
      if (colX == null)
        return false;
      colX.Remove(symbolName.FlatHandle);
      return true;
    }

    /// <summary>
    /// An undefined value removes the cell instead of storing it. A new column is typed by this
    /// value's runtime type. If no column of the symbol-keyed kind comes back, false is returned.
    /// </summary>
    public bool MergeCell(TStringParam symbolName, TStringParam fieldName, object value) {
      if (IsUndefined(value)) {
        return this.DeleteCell(symbolName, fieldName);
      }
      var colX = this.myTable.Columns.GetOrAppend(fieldName.String, value.GetType()) as IDataColumnT<FlatHandle, TStringView, string>;
      if (colX == null) {
        return false;
      }

      if (!myForcedKeys) {
        myTable.Keys.Replace(symbolName.FlatHandle);
      }
      colX.ReplaceT<object>(symbolName.FlatHandle, value);
      return true;
    }

    /// <summary>
    /// Sets all row keys at once from the handles and passes count through to Force; nothing in the
    /// builder clears the flag afterwards.
    /// </summary>
    public bool ForceKeys(IEnumerable<FlatHandle> keyHandles, int count = -1) {
      var ret = myTable.Keys.Force(keyHandles, count);
      myForcedKeys = true;
      return ret;
    }
  }

  public struct TQuoteTableReplyView {
    TDataTableView<FlatHandle, TStringView, string> myTableView;

    public TQuoteTableReplyView(FlatPtr ptr) {
      myTableView = new TDataTableView<FlatHandle, TStringView, string>(ptr);
    }

    public TQuoteTableReplyView(FlatHandle h) {
      myTableView = new TDataTableView<FlatHandle, TStringView, string>(h);
    }

    public FlatPtr FlatPtr { get { return myTableView.FlatPtr; } }
    public FlatHandle FlatHandle { get { return myTableView.FlatHandle; } }
    public bool IsNull { get { return myTableView.IsNull; } }
    public bool NotNull { get { return myTableView.NotNull; } }
    public TDataTableView<FlatHandle, TStringView, string> Table { get { return myTableView; } }
    public TSortedArrayView<FlatHandle, TStringView, string> SymbolNames { get { return myTableView.Keys; } }
    public int IndexOfSymbolName(TStringView symbolName) { return this.SymbolNames.IndexOfEQ(symbolName.FlatHandle); }
    public DataColumnSetViewT<FlatHandle, TStringView, string> Columns {
      get { return myTableView.Columns; }
    }
    public int IndexOfColumnName(TStringView fieldName) {
      return this.Columns.IndexOf(fieldName);
    }
    public DataColumnViewT<FlatHandle, TStringView, string> GetColumnAt(uint index) {
      return this.Columns.GetAt(index);
    }
    public DataColumnViewT<FlatHandle, TStringView, string> GetColumn(TStringView fieldName) {
      return this.Columns.Get(fieldName);
    }
    public int RowCount { get { return (int)myTableView.Keys.Count; } }
    public int ColumnCount { get { return (int)myTableView.Columns.Count; } }

    /// <summary>
    /// Returns Null when the field has no column or the column has no cell for the symbol; the row
    /// found in the column's key map indexes its values.
    /// </summary>
    TVarView getCellVarView(TStringView symbolName, TStringView fieldName) {
      var col = this.GetColumn(fieldName);
      if (col.IsNull)
        return TVarView.Null;
      var rx = col.Map.Keys.IndexOfEQT(symbolName);
      if (rx < 0)
        return TVarView.Null;
      return col.Values.GetVarViewAt((uint)rx);
    }

    public TVarView GetCellVarView(TStringParam symbolName, TStringParam fieldName) {
      return getCellVarView(symbolName.StringView, fieldName.StringView);
    }

    /// <summary>
    /// rowData needs at least as many slots as fieldNames, and slot ix gets the value of field ix.
    /// An unknown symbol clears every slot and returns false.
    /// </summary>
    public bool GetRowData(TStringView symbolName, TStringArrayView fieldNames, object[] rowData) {
      if (!this.Table.Keys.Contains(symbolName.FlatHandle)) {
        for (int ix = 0; ix < rowData.Length; ix++)
          rowData[ix] = null;
        return false;
      }

      for (uint ix = 0; ix < fieldNames.Count; ix++) {
        var name = fieldNames.GetStringViewAt(ix);
        var obj = this.GetCellVarView(symbolName, name).ToValueObject(false, false);
        rowData[ix] = obj;
      }
      return true;
    }
  }
}
