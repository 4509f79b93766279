using System;
using System.Collections.Generic;
using CU.Core;
using CU.ShMem;

namespace DORLABEX.Base.Quotes;

/// <summary>
/// Support for working with list of INodeSvc quote cell services (QuoteCellSvc)
/// Support implementing a listener on a list of cell services (Zipper technique)
/// </summary>
public class QuoteCellSvcList : IDisposable {

  /// <summary>
  /// Applies to every cell created by this list; it cannot be changed after construction.
  /// </summary>
  private readonly bool myIsSnapshot;

  /// <summary>
  /// Keyed by symbol and field, both compared ignoring case under the invariant culture, so
  /// "ibm"/"last" and "IBM"/"LAST" are the same cell.
  /// </summary>
  private NodeSvcMap2<string, string, QuoteCellSvc> mySvcMap = new NodeSvcMap2<string, string, QuoteCellSvc>(KeyComparer, KeyComparer);


  public QuoteCellSvcList(bool isSnapshot) {
    myIsSnapshot = isSnapshot;
    mySvcMap.CompositeStatusChanged += onCompositeStatusChanged;
  }

  public QuoteCellSvcList(bool isSnapshot, IEnumerable<string> symbolList, IEnumerable<string> fieldList) {
    myIsSnapshot = isSnapshot;
    AddList(symbolList, fieldList);
    mySvcMap.CompositeStatusChanged += onCompositeStatusChanged;
  }


  public void Dispose() {
    mySvcMap.CompositeStatusChanged -= onCompositeStatusChanged;
    Clear();
  }



  public bool IsSnapshot => myIsSnapshot;




  #region Adding and removing cell services

  /// <summary>
  /// Returns false for a duplicate pair without creating a service. A cell is constructed only for
  /// a pair the list does not already hold.
  /// </summary>
  public bool Add(string symbol, string field) {
    if (mySvcMap.Contains(symbol, field))
      return false;
    var s = QuoteCellSvc.Construct(symbol, field, myIsSnapshot);
    bool res = mySvcMap.Add(symbol, field, s);
    return res;
  }


  /// <summary>
  /// Adds services corresponding to the list of symbols and fields, returns true if everything is ok
  /// </summary>
  public bool AddList(IEnumerable<string> symbolList, IEnumerable<string> fieldList) {
    bool res = true;
    foreach (var symbol in symbolList)
      foreach (var field in fieldList)
        if (!Add(symbol, field))
          res = false;
    return res;
  }

  public bool AddList(IEnumerable<string> symbolList, string field) {
    bool res = true;
    foreach (var symbol in symbolList)
      if (!Add(symbol, field))
        res = false;
    return res;
  }

  public bool AddList(string symbol, IEnumerable<string> fieldList) {
    bool res = true;
    foreach (var field in fieldList)
      if (!Add(symbol, field))
        res = false;
    return res;
  }


  public bool Remove(string symbol, string field)
    => mySvcMap.Remove(symbol, field);


  public void Clear()
    => mySvcMap.Clear();


  #endregion


  /// <summary>
  /// Returns the composite map's result after waiting up to toutMs milliseconds.
  /// </summary>
  public bool WaitForAll(int toutMs)
    => mySvcMap.WaitForResult(toutMs);


  public TSvcStatus Status => mySvcMap.Status;

  public TSvcStatusList StatusList => mySvcMap.StatusList;

  public int Count => mySvcMap.Count;

  public bool Contains(string symbol, string field) => mySvcMap.Contains(symbol, field);

  public int IndexOf(string symbol, string field) => mySvcMap.IndexOf(symbol, field);

  public QuoteCellSvc GetSvcAt(int index) => mySvcMap.GetAt(index);

  /// <summary>
  /// Null returned when can't find the cell service
  /// </summary>
  public object GetObjValueAt(int index) => GetSvcAt(index)?.ObjValue;

  /// <summary>
  /// Null returned when can't find the cell service
  /// </summary>
  public QuoteCellSvc GetSvc(string symbol, string field) => mySvcMap.GetSvc(symbol, field);

  /// <summary>
  /// Null returned when can't find the cell service
  /// </summary>
  public object GetObjValue(string symbol, string field) => GetSvc(symbol, field)?.ObjValue;



  #region Events

  /// <summary>
  /// Composite status changed
  /// </summary>
  public event Action CompositeStatusChanged;

  void onCompositeStatusChanged() {
    CompositeStatusChanged?.Invoke();
  }
  #endregion





  class StringEqualityComparerCI : IEqualityComparer<string> {

    /// <summary>
    /// Throws on a null x, because Equals is called on x.
    /// </summary>
    public bool Equals(string x, string y) {
      return x.Equals(y, StringComparison.InvariantCultureIgnoreCase);
    }

    public int GetHashCode(string obj) {
      return System.StringComparer.InvariantCultureIgnoreCase.GetHashCode(obj);
    }

  }

  static StringEqualityComparerCI KeyComparer = new StringEqualityComparerCI();

}
