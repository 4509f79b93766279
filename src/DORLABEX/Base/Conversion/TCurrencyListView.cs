/*
 * Reads a currency list reply laid out by TCurrencyList, with the data table in slot 0 of the flat
 * array and the code-to-ID map in slot 1. A cell lookup takes the column's position from a private
 * TCurrencyList whose columns sit in the same order, then reads the cell by ID from that column's
 * map. IDs, row indexes and codes can be converted into one another, and enumeration hands out a
 * TCurrencyListReader.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CU.ShMem;

namespace DORLABEX.Base.Conversion;

using StringMap = FlatMapViewTT<FlatHandle, TStringView, string, int, int, int>;

public readonly struct TCurrencyListView : IEnumerable<ICurrencyInfo> {

  #region Public Static

  public static TCurrencyListView Null => new(FlatPtr.Null);

  #endregion Private Static

  #region Private FieldsRefreshable)

  private readonly TVarArrayView myResult;

  #endregion Private FieldsRefreshable)

  #region Private Static(immutable reference)

  /// <summary>
  /// Used here only for its columns' ParentIndex, which matches the column order in the reply.
  /// </summary>
  private static TCurrencyList ourList = new();

  #endregion Private Static(immutable reference)

  #region Constructors

  public TCurrencyListView(FlatPtr     ptr) { myResult = new(ptr); }
  public TCurrencyListView(FlatHandle   h) { myResult = new(h);   }

  #endregion Constructors

  #region Public Properties

  public FlatPtr    FlatPtr    => myResult.FlatPtr;
  public FlatHandle FlatHandle => myResult.FlatHandle;

  #endregion Public Properties

  #region Private Methods


  private TVarView      getValue(int fieldID, IDataColumn ourListColumn) {
    var idx            = ourListColumn.ParentIndex;
    // A column with a negative position yields a null value instead of an index into Columns.
    if (idx < 0) {
      return TVarView.Null;
    }
    // An ID that is not a table key, such as -1, also gives a null value.
    var exists         = Table.Keys.Contains(fieldID);
    return exists ?
        Table.Columns.GetAt((uint)idx).Map.GetValueVarView(fieldID)
      : TVarView.Null;
  }

  private string          getString(int fieldID, IDataColumn col) 
    => getValue(fieldID, col).GetString();

  private bool              getBool(int fieldID, IDataColumn col) 
    => getValue(fieldID, col).GetBool();

  #endregion Private Methods

  #region Public Methods

  public int                     Count => (int)Table.Keys.Count;
  public bool                IsValidIndex(int index)
    => 0 <= index && index < Count;
  public int                   GetIDAt(int index)
    => IsValidIndex(index) ? Table.Keys.GetAt((uint)index) : -1;
  public bool                 ContainsID(int    id) => Table.Keys.Contains(id);
  public bool               ContainsName(string name) => NameIndexer.ContainsX(name);

  public int                 IndexOfID(int    id) => Table.Keys.IndexOfEQ(id);
  public int               IndexOfName(string name) => NameIndexer.IndexOfX(name);


  public string                 GetCode(int id) => getString(id, ourList.Code);
  public string          GetDescription(int id) => getString(id, ourList.Description);
  public string              GetCountry(int id) => getString(id, ourList.Country);
  public bool                 GetIsIDFX(int id) => getBool  (id, ourList.IsIDFX);

  /// <summary>
  /// Each call builds a new reader holding its own reference, which is released when that reader is
  /// disposed.
  /// </summary>
  public TCurrencyListReader GetReader() => new(FlatPtr);

  #endregion Public Methods

  #region IEnumerable

    public IEnumerator<ICurrencyInfo> GetEnumerator()                    => GetReader();
    IEnumerator IEnumerable.GetEnumerator()                               => GetReader();

  #endregion IEnumerable


  #region Properties

  public TSortedArrayView<
      int
    , int
    , int
  > IDArray => Table.Keys;

  public TDataTableView<
      int
    , int
    , int
  > Table => new(myResult.GetHandleAt(0));

  public StringMap NameIndexer => new(myResult.GetHandleAt(1));

  #endregion Properties
}
