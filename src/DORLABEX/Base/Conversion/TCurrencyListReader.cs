/*
 * Walks a currency list reply with a cursor that is itself the current item. The constructors take
 * a reference on the flat data and place the cursor before the first row. MoveNext and the Find
 * methods move the cursor, and the properties read the row under it through TCurrencyListView.
 * Dispose releases that reference and leaves a null view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using CU.ShMem;

namespace DORLABEX.Base.Conversion;

public class TCurrencyListReader : IDisposable, ICurrencyInfo, IEnumerator<ICurrencyInfo> {
  #region Constructors

  public TCurrencyListReader(FlatPtr   ptr) {
    myView = new(ptr.AddRef());
    Reset();
  }

  public TCurrencyListReader(FlatHandle h) {
    myView = new(h.AddRef());
    Reset();
  }

  public void Dispose() {
    myView.FlatPtr.Release();
    myView = TCurrencyListView.Null;
  }

  #endregion Constructors

  #region Properties

  [Pure] public bool             IsCurrentValid => 0 <= myCurrentIndex && myCurrentIndex < myView.Count;
  [Pure] public ICurrencyInfo            Current => this;
  [Pure] object IEnumerator.        Current      => Current;
  /// <summary>
  /// GetIDAt gives -1 when the cursor is off the list, so Code and the other fields then look up ID
  /// -1, which has no row.
  /// </summary>
  [Pure] public int                         ID => myView.GetIDAt(myCurrentIndex);
  [Pure] public string                    Code => myView.GetCode(ID);
  [Pure] public string             Description => myView.GetDescription(ID);
  [Pure] public string                 Country => myView.GetCountry(ID);
  [Pure] public bool                    IsIDFX => myView.GetIsIDFX(ID);

  #endregion Properties

  #region Public Methods

  // IEnumerator
  public void   Reset()   => myCurrentIndex = -1;
  public bool MoveNext() {
    myCurrentIndex += 1;
    return IsCurrentValid;
  }

  // MoveX
  public bool FindByName(string name) {
    // Returns false whenever the index that the code lookup gives is outside the list.
    myCurrentIndex = myView.IndexOfName(name);
    return IsCurrentValid;
  }

  public bool FindByID(int id) {
    myCurrentIndex = myView.IndexOfID(id);
    return IsCurrentValid;
  }
  #endregion Public Methods

  #region Private Fields

  private TCurrencyListView                myView;
  private int                  myCurrentIndex;

  #endregion Private Fields
}
