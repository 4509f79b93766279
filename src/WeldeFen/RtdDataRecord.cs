/*
 * One RTD topic subscription. It wraps a time-series value link built from a kit and topic string,
 * and re-raises the link's value and status changes as events carrying the caller's handle.
 * Dispose detaches both handlers and releases the link; after that, Value returns null and Refresh
 * does nothing.
 */
using System;
using DalleZo.Avalanche;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.Utility;

namespace WeldeFen {
internal class RtdDataRecord : IDisposable {
  #region Fields

  /// <summary>
  /// Caller-chosen identifier, passed back unchanged in every event so listeners can tell records
  /// apart.
  /// </summary>
  private uint myHandle;
  private IValueLink myLink;

  #endregion

  #region Properties

  public event RtdValueChangedEv EvValueChanged;

  public string Topic {
    get {
      return myLink.CreationString;
    }
  }
  public uint Handle { get { return myHandle; } }
  public object Value {
    get {
      return myLink == null ? null : myLink.Value;
    }
  }

  #endregion

  /// <summary>
  /// The link must also be a StatusSource, or the cast throws InvalidCastException after the value
  /// handler is already attached.
  /// </summary>
  public RtdDataRecord(Kit kit, string topic, uint handle) {
    myHandle = handle;
    myLink = CommonExpressionEngineValueLinkFactory.CreateTimeSeriesValueLink(kit, topic, false);
    myLink.ValueChangedEvent += OnValueChanged;
    ((StatusSource)myLink).StatusChangedEvent += OnStatusChanged;
  }

  public void Refresh() {
    if (myLink != null)
      myLink.Refresh();
  }

  private void OnValueChanged(IValueLink link) {
    if (EvValueChanged != null)
      EvValueChanged(myHandle, link.Value);
  }

  private void OnStatusChanged(StatusSource source) {
    // Every status change resends the current value (StatusCode has no Unknown state), so
    // listeners see status changes as value updates.
    if (EvValueChanged != null)
      EvValueChanged(myHandle, myLink.Value);
  }

  #region Implementation of IDisposable

  public void Dispose() {
    if (myLink != null) {
      // Handlers are detached before disposing, so a late callback from the link cannot reach this
      // record.
      myLink.ValueChangedEvent -= OnValueChanged;
      ((StatusSource)myLink).StatusChangedEvent -= OnStatusChanged;
      myLink.Dispose();
      myLink = null;
    }
  }

  #endregion
}
}
