/*
 * Builds a reply holding a sorted list of bar times and a set of columns, one per formula, each
 * mapping bar times to values. The keys sit at slot 0 and the columns at slot 1 of the flat result
 * that TFormulaBuilderReplyView reads. Merge calls write cells and delete calls remove them, with
 * a null or NaN value turning a merge into a delete, and each change that succeeds marks the
 * builder dirty. When applyInnerChanges runs on a dirty builder, the key list is rebuilt from the
 * columns according to the EKeyMerge mode, while mode None keeps the keys given through
 * SetExternalTimeline.
 */
using System;
using System.Collections.Generic;
using CU.ShMem;

namespace DORLABEX.Base.FormulaBuilder;

public class TFormulaBuilderReplyBuilder : TFlatObjectProxyT<TFormulaBuilderReplyView> {

  #region Private Fields

  private EKeyMerge  myKeyMerge;
  /// <summary>
  /// Set by each successful edit and cleared after Reindex, so the keys are recomputed once per
  /// applyInnerChanges call and not once per edit.
  /// </summary>
  private bool       myIsDirty;

  private readonly   TSortedArray<DateTime> myKeys    = [];

  private readonly   TDataColumnSet myColumns = new(ColumnFactory);

  private static readonly TDataColumnFactory<DateTime, DateTime, DateTime> ColumnFactory = new();

  private readonly VarArrayBuilder myResult = [];

  #endregion Private Fields

  #region Constructors

  public TFormulaBuilderReplyBuilder() : this(EKeyMerge.None) { }

  public TFormulaBuilderReplyBuilder(EKeyMerge keyMerge) : base(null, false) {
    myIsDirty  = false;
    myKeyMerge = keyMerge;

    myResult.Append(myKeys);
    myResult.Append(myColumns);

    SetInner(myResult);
  }

  #endregion Constructors

  #region Delete Public Methods

  public bool DeleteCell(string formula, DateTime barTime) {
    var col = getColumn(formula);
    if (col is null) {
      return false;
    }

    // A false result from RemoveX leaves the builder clean and is passed on to the caller.
    if (!col.RemoveX(barTime)) {
      return false;
    }

    myIsDirty = true;
    return true;
  }

  public bool DeleteCells(string formula, IEnumerable<DateTime> barTimes) {
    var col = getColumn(formula);
    if (col is null) {
      return false;
    }

    // One removal out of many counts as success, and false comes back only when nothing was
    // removed.
    if (col.RemoveListX(barTimes) == 0) {
      return false;
    }

    myIsDirty = true;
    return true;
  }

  public bool DeleteCells(string formula) {
    var col = getColumn(formula);
    if (col is null || col.Count == 0) {
      return false;
    }

    col.RemoveAll();
    myIsDirty = true;
    return true;
  }
  public void DeleteAllCells() {
    // In mode None, Reindex does not touch the keys, so the timeline survives this call.
    myColumns.RemoveAll();
    myIsDirty = true;
  }

  #endregion Delete Public Methods

  #region Merge Public Methods

  public bool MergeCell(string formula, DateTime barTime, object? value) {
    // Null and double NaN count as undefined, so MergeCell(f, t, double.NaN) deletes the cell at t
    // instead of storing NaN.
    if (IsUndefined(value)) {
      return DeleteCell(formula, barTime);
    }

    var valueType = value!.GetType();
    // The value's runtime type is passed along in case the column has to be created.
    var col = getOrAppendColumn(formula, valueType);
    if (col is null) {
      return false;
    }

    if (!col.ReplaceXT(barTime, value)) {
      return false;
    }

    myIsDirty = true;
    return true;
  }

  public bool MergeCells(
      string formula
    , IEnumerable<DateTime> barTimes
    , IEnumerable<object?> values
  ) {
    // Only the first defined value picks the column type, and if every value is null or NaN the
    // call turns into deleting those times.
    var val = firstDefined(values);
    if (val is null) {
      return DeleteCells(formula, barTimes);
    }

    var valueType = val.GetType();
    var col = getOrAppendColumn(formula, valueType);
    if (col is null) {
      return false;
    }

    col.ReplaceListXT(barTimes, values);
    myIsDirty = true;
    return true;
  }

  #endregion Merge Public Methods

  #region Public Methods

  public bool SetExternalTimeline(IEnumerable<DateTime> keys) {
    // Outside mode None the keys are derived from the columns, so an external timeline is refused.
    return myKeyMerge != EKeyMerge.None 
      ? false 
      : myKeys.SetX(keys);
  }

  #endregion Public Methods

  #region Protected Methods

  protected override void applyInnerChanges() {
    if (!myIsDirty) {
      return;
    }

    Reindex();
    myIsDirty = false;
  }

  #endregion Protected Methods

  #region Internal Methods

  public void Reindex() {
    switch (myKeyMerge) {
      case EKeyMerge      .None      : {
        
        return;
      }

      // Here SetExternalTimeline would return false because the mode is not None, so the keys from
      // column 0 are set directly. Without a column the keys are cleared.
      case EKeyMerge.External   : {
        var col0   = getColumnAt(0);
        if (col0 is null) {
          myKeys.RemoveAll();
          return;
        }
        var keys0  = col0.Keys.GetArray();
        myKeys.SetX(keys0);
        return;
      }

      case EKeyMerge       .Union      : {
        myKeys.RemoveAll();
        // The keys start empty and gain each column's times, so {1,2} and {2,5} give {1,2,5}.
        for (uint i = 0; i < myColumns.Count; i++) {
          IDataColumnT<DateTime, DateTime, DateTime> col   = getColumnAt(i);
          myKeys.Union(col.Keys);
        }
        return;
      }

      // The keys start from column 0 and are cut to the times that every column has. For example,
      // {1,2,3} and {2,3,4} give {2,3}. Without a column the keys are cleared.
      case EKeyMerge    .FirstInter   : {
        IDataColumnT<DateTime, DateTime, DateTime> col0  = getColumnAt(0);
        if (col0 is null) {
          myKeys.RemoveAll();
          return;
        }
        myKeys.Set(col0.Keys);
        for (uint i = 1; i < myColumns.Count; i++) {
          IDataColumnT<DateTime, DateTime, DateTime> col = getColumnAt(i);
          myKeys.Intersection(col.Keys);
        }
        return;
      }
    }
  }

  #endregion Internal Methods

  #region Private Field Methods

  private IDataColumnT<DateTime, DateTime, DateTime> getColumnAt(uint index) 
    => myColumns.GetAt(index) as IDataColumnT<DateTime, DateTime, DateTime>;
  private IDataColumnT<DateTime, DateTime, DateTime> getColumn(string formula) 
    => myColumns.Get(formula) as IDataColumnT<DateTime, DateTime, DateTime>;
  private IDataColumnT<DateTime, DateTime, DateTime> appendColumn(string formula, Type itemType) 
    => myColumns.Append(formula, itemType) as IDataColumnT<DateTime, DateTime, DateTime>;
  private IDataColumnT<DateTime, DateTime, DateTime> getOrAppendColumn(string formula, Type itemType) 
    => myColumns.GetOrAppend(formula, itemType) as IDataColumnT<DateTime, DateTime, DateTime>;

  /// <summary>
  /// Only null and double NaN count as undefined, so a boxed float NaN is kept as a value.
  /// </summary>
  private static bool IsUndefined(object? value) {
      if (value is null) {
        return true;
      }

      if (value is not double doubleVal) {
        return false;
      }

      return double.IsNaN(doubleVal);
  }

  private static object? firstDefined(IEnumerable<object?> values) {
    foreach (var value in values) {
      if(!IsUndefined(value)) {
        return value;
      }
    }
    return null;
  }

  #endregion Private Methods

}
