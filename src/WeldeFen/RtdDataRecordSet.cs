/*
 * Keeps RTD subscriptions keyed by handle, all sharing one ProxyKit wrapped around the given kit,
 * and funnels every record's changes into a single event. Add publishes the current value at once.
 * Dispose removes and disposes every record before disposing the proxy kit.
 */
using System;
using System.Collections.Generic;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.ProxyKitSupport;

namespace WeldeFen {
internal class RtdDataRecordSet : IDisposable {
  #region Fields

  private Dictionary<uint, RtdDataRecord> myRecordsByHandle = new Dictionary<uint, RtdDataRecord>();

  #endregion

  #region Properties

  public int Count {
    get {
      return myRecordsByHandle.Count;
    }
  }

  #endregion
  /// <summary>
  /// Every record created by Add gets this proxy; Dispose disposes it and sets it to null.
  /// </summary>
  internal Kit myKit;

  public event RtdValueChangedEv EvValueChanged;

  public RtdDataRecordSet(Kit kitToUse) {
    myKit = new ProxyKit(kitToUse);
  }

  public bool Add(string topic, uint handle) {
    // A duplicate handle is rejected before any link is created, so the second topic is ignored
    // and the first subscription stays.
    if (myRecordsByHandle.ContainsKey(handle)) {
      return false;
    }
    RtdDataRecord record = new RtdDataRecord(myKit, topic, handle);
    record.EvValueChanged += OnValueChanged;
    myRecordsByHandle.Add(handle, record);
    // Publishes the initial value immediately, so a listener gets data without waiting for the
    // first change.
    OnValueChanged(handle, record.Value);
    return true;
  }

  public bool Remove(uint handle) {
    RtdDataRecord record = myRecordsByHandle.ContainsKey(handle) ? myRecordsByHandle[handle] : null;
    if (record == null)
      return false;

    myRecordsByHandle.Remove(handle);
    // Disposing the record detaches its link handlers, so no further events arrive for this
    // handle.
    record.Dispose();
    return true;
  }

  public void RemoveAll() {
    // Each record is unhooked and disposed before the dictionary is cleared, so none keeps raising
    // events afterwards.
    foreach (RtdDataRecord record in myRecordsByHandle.Values) {
      record.EvValueChanged -= OnValueChanged;
      record.Dispose();
    }
    myRecordsByHandle.Clear();
  }

  public void Refresh(uint[] handles) {
    // A null or empty array means refresh everything; otherwise unknown handles are skipped
    // silently.
    if (handles == null || handles.Length == 0) {
      foreach (RtdDataRecord record in myRecordsByHandle.Values) {
        record.Refresh();
      }
    }
    else {
      foreach (uint handle in handles) {
        RtdDataRecord record;
        myRecordsByHandle.TryGetValue(handle, out record);
        if (record != null)
          record.Refresh();
      }
    }
  }

  private void OnValueChanged(uint handle, object value) {
    if (EvValueChanged != null)
      EvValueChanged(handle, value);
  }

  #region Implementation of IDisposable

  public void Dispose() {
    RemoveAll();
    ((IDisposable)myKit).Dispose();
    myKit = null;
  }

  #endregion
}
}
