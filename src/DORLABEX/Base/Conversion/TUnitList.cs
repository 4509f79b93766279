/*
 * Builds a unit list in flat shared memory: a table keyed by integer ID with code, description,
 * unit type, IsOK and IsUsed columns, and a map from code to ID, placed in that order in one
 * parent container. AddNew advances to the next ID and adds it as a row key. The chained setters
 * then fill cells of that row, returning null if no row has been added yet or the write fails.
 * Only SetCode updates the map, a code already present keeps its first ID, and RemoveAll clears
 * both and restarts the IDs.
 */
using System;
using CU.ShMem;

namespace DORLABEX.Base.Conversion;

public class TUnitList : TFlatObjectProxyT<TUnitListView> {

  #region Public Fields (immutable reference type)

  public readonly TDataColumn<int, int, int, FlatHandle, TStringView, string> Code;
  public readonly TDataColumn<int, int, int, FlatHandle, TStringView, string> Description;
  public readonly TDataColumn<int, int, int, FlatHandle, TStringView, string> UnitType;
  public readonly TDataColumn<int, int, int,       bool,            bool, bool> IsOK;
  public readonly TDataColumn<int, int, int,       bool,            bool, bool> IsUsed;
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

  public TUnitList() : base(null, false) {
    Code        = new ("Code");
    Description = new ("Description");
    UnitType    = new ("UnitType");
    IsOK        = new ("IsOK");
    IsUsed      = new ("IsUsed");
    Table       = new ("UnitList");
    Table.Columns.AppendList([ 
        Code
      , Description
      , UnitType
      , IsOK
      , IsUsed
    ]);

    NameIndexer = new();
    // Table goes in first and NameIndexer second, so a reader finds them at slots 0 and 1.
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

  public TUnitList AddNew() {
    myCurrentID += 1;
    // The ID stays advanced on failure: after rows 0 and 1, a failed AddNew uses 2 and the next
    // AddNew tries 3.
    if (Table.Keys.ReplaceX(myCurrentID) < 0) {
      return null;
    }
    return this;
  }

  public TUnitList SetCode(TStringParam value) => Set(Code, value, isIndexed: true);
  public TUnitList SetDescription(TStringParam value) => Set(Description, value);
  public TUnitList SetUnitType(TStringParam value) => Set(UnitType, value);
  public TUnitList SetIsOK(bool value = true) => Set(IsOK, value);
  public TUnitList SetIsUsed(bool value = true) => Set(IsUsed, value);

  #endregion Public Methods

  #region Private Methods

  private void UpdateNameIndexer(TStringParam value) {
      var key = value.FlatHandle;
      if (NameIndexer.Contains(key)) {
        return;
      }

      // For example, setting code "kg" on row 0 and again on row 3 leaves "kg" mapped to 0.
      NameIndexer.Replace(key, myCurrentID);
  }

  private TUnitList Set(TDataColumn<int, int, int, FlatHandle, TStringView, string> col, TStringParam value, bool isIndexed = false) {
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

    // The map is touched only after the cell write has succeeded, so a failed write leaves it
    // unchanged.
    if (isIndexed) { 
      UpdateNameIndexer(value);
    }

    return this;
  }

  private TUnitList Set(TDataColumn<int, int, int, bool, bool, bool> col, bool value) {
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
