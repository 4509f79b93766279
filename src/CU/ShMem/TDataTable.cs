/*
 * Assembles an owned table object with four children in fixed slots: name, sorted keys, a column
 * set built through a shared column factory, and a map from column name to error. MergeCell writes
 * a value into one column and adds the key to the table keys only after the column accepts it.
 * Reindex rebuilds the table keys by merging in every column's keys. TDataTableView reads the same
 * layout through slots 0 to 3. The single-parameter subclass uses one scalar type for the key, its
 * view and its X form.
 */
using CU.Core;
using System;
using System.Linq;
using System.Text;

namespace CU.ShMem
{
  public class TDataTable<TKey,TKeyView,TXKey> : TFlatObjectProxyT<TDataTableView<TKey,TKeyView,TXKey>>
    , IDataTable<TKey,TKeyView,TXKey>
    where TKey : unmanaged
    where TKeyView : unmanaged
  {
    public TDataTable(TStringParam name)
      : base(null, false)
    {
      // When the parameter already has a string view, the name is built from that view; otherwise
      // it is built from the plain string.
      myName = name.IsHandleReady ? new TString(name.StringView)
                                  : new TString(name.String);

      myKeys = new TSortedArray<TKey,TKeyView,TXKey>();
      myColumns = new TDataColumnSet(ColumnFactory);
      myErrorColumns = new TFlatMap<FlatHandle,TStringView,string,FlatHandle,TErrorView,Error>();

      myResult = new TFlatParent(0, true);
      // Slots 0 to 3 in this order are what TDataTableView reads as Name, Keys, Columns and
      // ErrorColumns, so reordering breaks every view.
      myResult.AppendList( new IFlatObject[]
        {
           myName,
           myKeys,
           myColumns,
           myErrorColumns,
        });

      SetInner(myResult, true);

    }
    public TDataTable()
      : this(TStringParam.Null)
    {
    }

    public TStringView NameView
      => myName.GetView();

    public string Name
      => NameView.GetString();

    public TSortedArray<TKey,TKeyView,TXKey> Keys
      => myKeys;

    public TDataColumnSet Columns
      => myColumns;
    
    public TFlatMap<FlatHandle,TStringView,string,FlatHandle,TErrorView,Error> ErrorColumns
      => myErrorColumns;
    
    /// <summary>
    /// Merges keys from all columns to this.key.
    /// </summary>
    public bool Reindex()
    {
      // A table with no columns has its keys cleared and reports success.
      if(Columns.Count == 0)
      {
        myKeys.RemoveAll();
        return true;
      }

      // Stops at the first failed Union and returns false, keeping whatever keys earlier columns
      // already merged in.
      for(uint i = 0; i < Columns.Count; ++i)
      {
        var col = Columns.GetAt(i);
        var tcol = col as IDataColumnT<TKey,TKeyView,TXKey>;
        if(myKeys.Union(tcol.Keys) == false)
        {
          return false;
        }
      }
      return true;
    }
   
    /// <summary>
    /// Being static in a generic class, one factory exists for each closed key-type combination and
    /// is shared by all of its tables.
    /// </summary>
    static TDataColumnFactory<TKey,TKeyView,TXKey> ColumnFactory
      = new TDataColumnFactory<TKey, TKeyView, TXKey>();

    public bool MergeCell<TTValue>(TXKey key, IDataColumn col, TTValue value)
    {
      // The column is written first; if it refuses the value, the table keys stay unchanged.
      if(col.ReplaceTT(key,value) == false)
      {
        return false;
      }

      // The key is added, or replaced if present, after a successful write; the result of ReplaceX
      // is not checked.
      Keys.ReplaceX(key);
      return true;
    }
    public bool MergeCell<TTValue>(TXKey key, uint colIndex, TTValue value)
    {
      var col = Columns.GetAt(colIndex);
      if(col == null)
      {
        return false;
      }

      return MergeCell(key, col, value);
    }

    public bool MergeCell<TTValue>(TXKey key, string colName, TTValue value)
    {
      var col = Columns.Get(colName);
      if(col == null)
      {
        return false;
      }

      return MergeCell(key, col, value);
    }

    public bool MergeCellVV(TVarValueView key, IDataColumn col, TVarValueView value)
    {
      if(col.ReplaceVV(key, value) == false)
      {
        return false;
      }

      Keys.ReplaceV(key);
      return true;
    }

    public bool MergeCellVV(TVarValueView key, uint colIndex, TVarValueView value)
    {
      var col = Columns.GetAt(colIndex);
      if(col == null)
      {
        return false;
      }

      return MergeCellVV(key, col, value);
    }

    public bool MergeCellVV(TVarValueView key, string colName, TVarValueView value)
    {
      var col = Columns.Get(colName);
      if(col == null)
      {
        return false;
      }
      return MergeCellVV(key, col, value);
    }

    /// <summary>
    /// Error entries are keyed by column name and kept apart from the column set.
    /// </summary>
    public bool IsColumnError(string colName)
      => myErrorColumns.ContainsX(colName);

    public bool MergeColumnError(string colName, Error error)
      => myErrorColumns.ReplaceXX(colName, error);

    /// <summary>
    /// Clears keys, columns and errors but keeps the name.
    /// </summary>
    public void RemoveAll()
    {
      myKeys.RemoveAll();
      myColumns.RemoveAll();
      myErrorColumns.RemoveAll();
    }

    private TString myName;

    private TSortedArray<TKey,TKeyView,TXKey> myKeys;

    private TDataColumnSet myColumns;
    
    private TFlatMap<FlatHandle,TStringView,string,FlatHandle,TErrorView,Error> myErrorColumns;

    private TFlatParent myResult;
  }

  /// <summary>
  /// Example: TDataTable&lt;int&gt; uses int as key, key view and X key.
  /// </summary>
  public class TDataTable<TScalar>
    : TDataTable<TScalar,TScalar,TScalar>
      where TScalar : unmanaged
  {
    public TDataTable(string name = null)
      : base(name)
    {
    }
  }
}
