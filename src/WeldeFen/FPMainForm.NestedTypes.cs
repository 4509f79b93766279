/*
 * Nested helper types for the main form. The first is a connection-settings holder whose four
 * authorization flags notify the enablements handler when they change. The second is a status
 * object that reports a disconnected status through the enum's description text. The third is an
 * asset-type enum whose members carry display labels. The flag setters notify only on a real
 * change, and they raise the notification on the parent control's UI thread.
 */
#region

using System;
using System.ComponentModel;
using System.Windows.Forms;
using CommonUtility;
using CU.Core.Misc;
using DalleZo.Avalanche;

#endregion

namespace WeldeFen {
public partial class FPMainForm : Form, ExternalCommandReceiver {
  #region Fields

  private class SSOSettings : IConnectionSettings {
    private Control myParent;

    /// <summary>
    /// Volatile, so a flag written on a worker thread is seen by readers on other threads without a
    /// lock.
    /// </summary>
    private volatile bool _ipaAuthorized;
    private volatile bool _cScreenAuthorized;
    private volatile bool _idapiAuthorized;
    private volatile bool _lorreTorAuthorized;

    /// <summary>
    /// The parent control decides which thread raises notifications, and it must be non-null,
    /// because every flag setter reads its InvokeRequired.
    /// </summary>
    public SSOSettings(Control parent) {
      myParent = parent;
    }

    public bool IPAAuthorized {
      get {
        return _ipaAuthorized;
      }
      // Assigning the current value does nothing. A new value is stored first, then
      // EnablementsChanged fires directly when already on the control's thread, or is queued with
      // BeginInvoke otherwise, so a worker-thread setter returns without waiting for the handler.
      set {
        if (_ipaAuthorized != value) {
          _ipaAuthorized = value;
          if (!myParent.InvokeRequired)
            EnablementsHandler.Instance.FireEnablementsChanged(this);
          else
            myParent.BeginInvoke(new Action<IConnectionSettings>(EnablementsHandler.Instance.FireEnablementsChanged), this);
        }
      }
    }
    public bool CScreenAuthorized {
      get {
        return _cScreenAuthorized;
      }
      // Same store-then-notify pattern as IPAAuthorized.
      set {
        if (_cScreenAuthorized != value) {
          _cScreenAuthorized = value;
          if (!myParent.InvokeRequired)
            EnablementsHandler.Instance.FireEnablementsChanged(this);
          else
            myParent.BeginInvoke(new Action<IConnectionSettings>(EnablementsHandler.Instance.FireEnablementsChanged), this);
        }
      }
    }

    public bool IDAPIAuthorized {
      get {
        return _idapiAuthorized;
      }
      set {
        if (_idapiAuthorized != value) {
          _idapiAuthorized = value;
          if (!myParent.InvokeRequired)
            EnablementsHandler.Instance.FireEnablementsChanged(this);
          else
            myParent.BeginInvoke(new Action<IConnectionSettings>(EnablementsHandler.Instance.FireEnablementsChanged), this);
        }
      }
    }

    public bool LorreTorAuthorized {
      get {
        return _lorreTorAuthorized;
      }
      set {
        if (_lorreTorAuthorized != value) {
          _lorreTorAuthorized = value;
          if (!myParent.InvokeRequired)
            EnablementsHandler.Instance.FireEnablementsChanged(this);
          else
            myParent.BeginInvoke(new Action<IConnectionSettings>(EnablementsHandler.Instance.FireEnablementsChanged), this);
        }
      }
    }

    /// <summary>
    /// Plain auto-properties: changing these raises no enablement notification, unlike the four
    /// authorization flags.
    /// </summary>
    public string Environment {
      get;
      set;
    }
    public string SSOToken {
      get;
      set;
    }
    public string Username {
      get;
      set;
    }

    public bool UseICESSOChanged {
      get;
      set;
    }
  }

  private class NotConnectedStatus : IConnectionStatus {
    private readonly EConnectionStatus myConnectionStatus;

    #region Implementation of IConnectionStatus

    public EConnectionStatus ConnectionStatus {
      get {
        return myConnectionStatus;
      }
    }
    public string ConnectionStatusString {
      get {
        // Uses the member's description text when TryGetDescription returns one, otherwise the
        // enum member name.
        return myConnectionStatus.TryGetDescription() ?? myConnectionStatus.ToString();
      }
    }
    /// <summary>
    /// Returns exactly the same text as ConnectionStatusString; there is no separate longer
    /// description.
    /// </summary>
    public string ConnectionStatusDescription {
      get {
        return ConnectionStatusString;
      }
    }

    #endregion

    public event ConnectionStatusChangedEvent ConnectionStatusChanged;
  }

  #endregion

  #region Properties

  /// <summary>
  /// The Description attributes hold each asset type's display label; for example,
  /// EFutureYieldBased carries "Future (Yield)".
  /// </summary>
  private enum EAssetType {
    [Description("Standard BS")]
    EStandardBlackScholes,
    [Description("Futures")]
    EFuture,
    [Description("Stocks")]
    EStock,
    [Description("Indices")]
    EIndex,
    [Description("Future (Yield)")]
    EFutureYieldBased

  }
  #endregion
}
}
