/*
 * Reports the state of the link to the quote provider for UI buttons. Icons, tooltips and a
 * disable flag are read from named fields of the reply record. A status text combines those fields
 * with the node's connection flag. The request-taking constructor copies that flag from NodeEvents
 * and subscribes to its Connection event, each event refreshes the flag, and Deinit drops the
 * subscription.
 */
using CU;
using CU.ShMem;
using DORLABEX.Base.ProviderKit;
using System;
using System.Text;

namespace DORLABEX.Base.Connection
{
  /// <summary>
  /// Информация о состоянии соединения с quote-сервером (quote-провайдером).  
  /// </summary>
  public class ConnectionInfoSvc : NodeSvcTT<ConnectionInfoSvc, TFlatNull, TFlatNullView, TVarRecordView, TFlatNullView>
  {
    public static readonly TSvcType SvcType = new TSvcType(278);
    public ConnectionInfoSvc() : base(SvcType) { }
    /// <summary>
    /// Only this constructor subscribes to node events; the parameterless one leaves myIsConnected
    /// false, so its status text stays "No Publisher".
    /// </summary>
    public ConnectionInfoSvc(TFlatNull rq, Action<ConnectionInfoSvc> onChanged = null, Action<ConnectionInfoSvc> onInfo = null) : base(SvcType, rq, onChanged, onInfo) { initNodeEvents(); }
    
    public override void Deinit()
    {
      deinitNodeEvents();
      base.Deinit();
    }

    /// <summary>
    /// Returns icon for UI's setting button.
    /// </summary>
    public int SettingsIcon { get { return RpView.GetValue((TStringParam)"SettingsIcon").GetInt(); } }
    /// <summary>
    /// Returns tooltip for UI's setting button.
    /// </summary>
    public string SettingsTooltip { get { return RpView.GetValue((TStringParam)"SettingsText").GetString(); } }
    /// <summary>
    /// Returns icon for UI's reference data button.
    /// </summary>
    public int RefDataIcon { get { return RpView.GetValue((TStringParam)"RefDataIcon").GetInt(); } }

    /// <summary>
    /// Returns tooltip for UI's reference data button.
    /// </summary>
    public string RefDataTooltip { get { return RpView.GetValue((TStringParam)"RefDataText").GetString(); } }

    public bool DisableAllButtons { get { return RpView.GetValue((TStringParam)"DisableAllButtons").GetBool(); } }

    public string ConnStsText { get { return getConnStsText(); } }

    private string getConnStsText()
    {
      // The checks run in this order so that the reply's SettingsIcon is read only once the node
      // is connected and the service is ready. For example, connected and ready with icon 2 gives
      // "Warning", while icon 7 falls through to the default text.
      if (!myIsConnected)
        return "No Publisher";
      if (!IsReady)
        return "Waiting...";

      int settingsIcon = SettingsIcon;
      switch (settingsIcon)
      {
        case 0:
          return "Normal";
        case 1:
          return "Hibernating";
        case 2:
          return "Warning";
        case 3:
          return "Error";
        case 4:
          return "TokenExpiring";
        default:
          return string.Format("Unknown SettingsIcon value {0}", settingsIcon);
      }
    }
    void initNodeEvents()
    {
      myIsConnected = NodeEvents.Instance.IsConnected;
      NodeEvents.Instance.Connection += OnNodeConnectionChanged;
      // Raised once, right after subscribing, so observers see the initial connection state
      // without waiting for an event.
      FireChanged();
    }
    void deinitNodeEvents() { NodeEvents.Instance.Connection -= OnNodeConnectionChanged; }
    void OnNodeConnectionChanged()
    {
      bool oldIsConnected = myIsConnected;
      myIsConnected = NodeEvents.Instance.IsConnected;
      // Observers are notified only when the flag actually flips, not on repeated events that
      // report the same state.
      if (myIsConnected != oldIsConnected)
        FireChanged();
    }

    private bool myIsConnected = false;
  }
  public class ConnectionInfoSvcLinkBase : TProviderLinkBase<TFlatNullView, TVarRecord, TFlatNull>
  {
    public const string SvcLinkName = "ConnectionInfoSvcLink";
    protected ConnectionInfoSvcLinkBase(NodeSvcLink link) : base(link, SvcLinkName) { }
  }
}
