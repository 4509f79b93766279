/*
 * Reads a formula builder reply, with the sorted bar times in slot 0 and the columns keyed by
 * formula in slot 1. GetRowData takes the time at a row index and fills one value per requested
 * formula, in the order of the formulas array.
 */
using System;
using CU.ShMem;

namespace DORLABEX.Base.FormulaBuilder;

public readonly struct TFormulaBuilderReplyView {

  #region Private Fields(refreshable)

  private readonly TVarArrayView myResult;

  #endregion Private FieldsRefreshable)

  #region Constructors

  public TFormulaBuilderReplyView(FlatPtr     ptr) { myResult = new(ptr); }
  public TFormulaBuilderReplyView(FlatHandle   h) { myResult = new(h);   }

  #endregion Constructors

  #region Public Properties

  public FlatPtr    FlatPtr    => myResult.FlatPtr;
  public FlatHandle FlatHandle => myResult.FlatHandle;

  public bool    IsNull      => myResult.IsNull;

  public TSortedArrayView<DateTime, DateTime, DateTime>        Keys
    => new(myResult.GetHandleAt(0));
  public DataColumnSetViewT<DateTime, DateTime, DateTime>   Columns  
    => new(myResult.GetHandleAt(1));
  public int RowCount    => (int)Keys   .Count;
  public int ColumnCount => (int)Columns.Count;

  #endregion Public Properties

  #region Public Methods

  public object?[]? GetRowData(int rowIndex, TStringArrayView formulas) {
    // The array is sized to the formula list, and null is returned in its place when the row index
    // is out of range.
    var rowData = new object?[formulas.Count];

    return GetRowData(rowIndex, formulas, rowData) ?
      rowData :
      null;
  }

  public bool GetRowData(int rowIndex, TStringArrayView formulas, object?[] rowData) {
    if (rowIndex < 0 || rowIndex >= RowCount) {
      return false;
    }

    var rowKey = Keys.GetAt((uint)rowIndex);
    for (uint i = 0; i < formulas.Count; i++) {
      var formula     = formulas.GetStringViewAt(i);
      var columnView  = Columns.Get(formula);
      // Cells are matched by bar time, not by position, so columns with different key sets still
      // line up in one row.
      var cellVarView = columnView.Map.GetValueVarView(rowKey);
      var value       = cellVarView.ToValueObject();

      rowData[i] = value;
    }

    return true;
  }

  #endregion Public Methods

}
