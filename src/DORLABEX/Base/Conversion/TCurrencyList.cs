/*
 * Builds the currency list reply in flat shared memory: a table keyed by integer ID with code,
 * description, country and IsIDFX columns, plus a map from code to ID, both held in one parent
 * container. Rows are written by calling AddNew, which advances the current ID, and then the
 * chained setters, which fill cells of that row. A setter returns null when no row has been added
 * yet or a cell write fails. Only the code is indexed, and the first row to use a given code keeps
 * it in the map.
 */
using System;
using CU.ShMem;

namespace DORLABEX.Base.Conversion;

public class TCurrencyList : TFlatObjectProxyT<TCurrencyListView> {

  #region Public Fields (immutable reference type)

  public readonly TDataColumn<int, int, int, FlatHandle, TStringView, string> Code;
  public readonly TDataColumn<int, int, int, FlatHandle, TStringView, string> Description;
  public readonly TDataColumn<int, int, int, FlatHandle, TStringView, string> Country;
  public readonly TDataColumn<int, int, int,       bool,            bool, bool> IsIDFX;
  public readonly TDataTable<int>                                              Table;

  public readonly TFlatMap<
    FlatHandle, TStringView, string
  , int
  , int
  , int
  > NameIndexer;

  #endregion Public Fields (immutable reference type)

  #region Private Fields

  private TFlatParent myResult;
  /// <summary>
  /// Stays at -1 until the first AddNew, and every setter refuses to write while it is below 0.
  /// </summary>
  private int myCurrentID = -1;

  #endregion Private Fields

  #region Constructors

  public TCurrencyList() : base(null, false) {
    Code        = new ("Code");
    Description = new ("Description");
    Country     = new ("Country");
    IsIDFX      = new ("IsIDFX");
    Table       = new ("CurrencyList");
    Table.Columns.AppendList([ 
        Code
      , Description
      , Country
      , IsIDFX]);

    NameIndexer = new();
    // Table goes in first and NameIndexer second, which are the slots 0 and 1 that
    // TCurrencyListView reads them from.
    myResult    = new (0, true);
    myResult.AppendList([
        Table
      , NameIndexer
    ]);
    SetInner(myResult);
  }

  #endregion Constructors

  #region Public Methods

  /// <summary>
  /// Empties the table and the name index, and restarts the IDs from 0.
  /// </summary>
  public void RemoveAll() {
    Table.RemoveAll();
    NameIndexer.RemoveAll();
    myCurrentID = -1;
  }

  public TCurrencyList AddNew() {
    myCurrentID += 1;
    // The ID stays advanced even when ReplaceX fails, so the next AddNew moves on to the following
    // number.
    if (Table.Keys.ReplaceX(myCurrentID) < 0) {
      return null;
    }
    return this;
  }

  public TCurrencyList SetCode(TStringParam value) => Set(Code, value, isIndexed: true);
  public TCurrencyList SetDescription(TStringParam value) => Set(Description, value);
  public TCurrencyList SetCountry(TStringParam value) => Set(Country, value);
  public TCurrencyList SetIsIDFX(bool value = true) => Set(IsIDFX, value);

  #endregion Public Methods

  #region Private Methods

  private void UpdateNameIndexer(TStringParam value) {
      var key = value.FlatHandle;
      if (NameIndexer.Contains(key)) {
        return;
      }

      // The map is keyed by the string's flat handle, so a repeated code leaves the earlier ID in
      // place.
      NameIndexer.Replace(key, myCurrentID);
  }

  private TCurrencyList Set(TDataColumn<int, int, int, FlatHandle, TStringView, string> col, TStringParam value, bool isIndexed = false) {
    if (!VerifyCurrentID()) {
      return null;
    }

    var sts = Table.MergeCellVV(
        myCurrentID
      , col
      , value.FlatHandle.AddRef()
    );
    if (!VerifySetStatus(sts)) {
      return null;
    }

    if (isIndexed) { 
      UpdateNameIndexer(value);
    }

    return this;
  }

  private TCurrencyList Set(TDataColumn<int, int, int, bool, bool, bool> col, bool value) {
    if (!VerifyCurrentID()) {
      return null;
    }

    var sts = Table.MergeCell(myCurrentID, col, value);

    if (!VerifySetStatus(sts)) {
      return null;
    }
    return this;
  }

  private bool VerifyCurrentID() { 
    if(myCurrentID < 0) { 
      return false;
    }
    return true;
  }

  private bool VerifySetStatus(bool sts) { 
    if(!sts) { 
      return false;
    }
    return true;
  }

  #endregion Private Methods
}
