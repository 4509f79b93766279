/*
 * Stands in front of the real market-data kits as a proxy that connects on demand and can put the
 * connection to sleep. Most data requests first call WakeUpRealKitIfNeeded. When BaseKit is a
 * DummyKit placeholder, that call builds the ELJ kit and optionally a JalriVia kit, wraps them in
 * a UoMProxyKit and installs it as BaseKit. The ref-counted objects that requests return are
 * tracked in myObjects. The sleep timer, SuspendConnection and SetHibernationState swap the
 * placeholder back in once no such objects remain. Listeners follow these changes through
 * ConnectionStatusChanged, and cross-thread SSO and SAML changes are run on the message-queue
 * posting thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using DalleZo.Avalanche;
using DalleZo.Avalanche.HistoricRecord;

using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.Forex;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.ProxyKitSupport;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.Utility;
using System.Timers;
using DORLABEX.Common.Processors;
using DradaVo.ConnectionManager.Common.Interfaces;
using DradaVo.ConnectionManager.Zephyr.Entities;
using DradaVo.ConnectionManager.ELJ.Entities;
using DradaVo.ConnectionManager.ZE.Entities;
using DradaVo.ConnectionManager.SSO.Entities;
using System.Threading;
using CommonUtility;
using DradaVo.UsageTracking;
using DradaVo.UsageTracking.Data;

namespace DradaVo.ConnectionManager
{
  /// <summary>
  /// Starts asleep: the base kit handed to ProxyKit is a DummyKit, so no real connection exists
  /// until a data request or ResumeConnection wakes it. The type of BaseKit (DummyKit or not) is
  /// the sleep flag that every path here checks.
  /// </summary>
  public class FSPKit : ProxyKit, IConnectionStatus, com.dallezo.livecharts.runtime.ISymbolCountTracker, com.dallezo.jmaf.session.SessionStatisticsListener, EvbeRix.LocalIPProvider, SystemManagementFacet, InterestRatesFacet
  {
    /// <summary>
    /// Holds the underlying ref-counted objects handed out by the data methods. While it is
    /// non-empty, neither the sleep timer nor the unforced suspend paths will put the connection to
    /// sleep.
    /// </summary>
    private readonly HashSet<RefCountedStatusSource> myObjects = new HashSet<RefCountedStatusSource>();
    /// <summary>
    /// Marks a wake-up in progress. It is volatile because GetLocalIP polls it from other threads
    /// while the posting thread runs WakeUpRealKitIfNeeded.
    /// </summary>
    private volatile bool myInsideWakeUp;

    public event ConnectionStatusChangedEvent ConnectionStatusChanged;

    public event Action<string> OnDisconnected;

    /// <summary>
    /// Set to the subscription time when the RTD listener subscribes, and reset to
    /// DateTime.MinValue once the first usable value arrives.
    /// </summary>
    private DateTime mySubsTime = DateTime.MinValue;
    private EvbeRix.ELJKitParameters myELJKitParameters;
    private ValraTix.JalriViaParameters myJalriViaParameters;
    /// <summary>
    /// Counts sleep-timer ticks with nothing in use. OnSleepTimer_Tick suspends the connection at
    /// 180, and waking up or releasing the last tracked object resets it to 0.
    /// </summary>
    private int mySleepCounter;
    private ITimer mySleepTimer;
    private ITimer myUTAggregationTimer;
    private System.Timers.Timer myWSCheckerTimer;
    private RtdLibCLR.IRtdActiveSubscriberCLR myRtdClient;
    private Dictionary<string, string> myZEProps;
    private static RenviRio.Logger log = RenviRio.LoggerFactory.GetLogger(typeof(FSPKit));
    /// <summary>
    /// Limits automatic retries after NotConnected or NotConnectedTokenExpired. Only the two
    /// parameter setters reset it.
    /// </summary>
    private int myReconnectCount;
    private EvbeRix.ELJWebSocketServer myWSWebServer;

    private readonly ConnectionManager myConnectionManager;

    /// <summary>
    /// When an ELJ kit is supplied, it is linked back to this wrapper through ParentKit. The web
    /// socket server's port range is taken from the kit's init params when a kit exists and from
    /// fixed defaults otherwise.
    /// </summary>
    public FSPKit(ConnectionManager connectionManager, EvbeRix.ELJKit eljKit, ValraTix.JalriVia jalriVia, bool autoSleeping = false)
      : base(new DummyKit())
    {
      ELJKit = eljKit;
      JalriVia = jalriVia;
      if (eljKit != null)
        eljKit.ParentKit = this;
      myConnectionManager = connectionManager;
      int portFrom = ELJKit == null ? 57200 : ELJKit.InitParams.SafeGetInt("icexl.websocketservernew.portfrom", 57200);
      int portTo = null == ELJKit ? 57204 : ELJKit.InitParams.SafeGetInt("icexl.websocketservernew.portto", 57204);
      // The range must be ascending and at most 100 wide. For example, the defaults 57200..57204
      // pass with a width of 4, while a configured range of 57300..57200 skips the server entirely
      // and starts no checker timer either.
      if (portFrom < portTo && (portTo - portFrom <= 100))
      {
        int availableListeningPort = EvbeRix.ELJWebSocketServer.GetAvailableListeningPort(portFrom, portTo);
        // The server starts only when a free port was found. Otherwise the checker timer keeps
        // retrying the same search in OnWSCheckerTimer_Tick.
        if (availableListeningPort > 0)
        {
          myWSWebServer = new EvbeRix.ELJWebSocketServer(this, portFrom, portTo);
          myWSWebServer.StartWebServer();
        }
        else
        {
          log.error("Can't find available port for WSWebServer");
          StartWSCheckerTimer();
        }
      }
      // With autoSleeping, the idle sleep timer runs for the wrapper's whole life and is stopped
      // only in Dispose.
      if (autoSleeping)
        StartSleepTimer();

    }

    public bool AutoConnect { get; set; }

    public bool IsConnectFlex { get; set; }

    public bool IsICERTD { get; set; }

    public override string KitPrefix
    {
      get
      {
        // Suffixes are appended in a fixed order. With a base prefix of X, a kit that is both
        // ConnectFlex and ICERTD reports XCFIR, and one that is neither reports X.
        return base.KitPrefix + (IsConnectFlex ? "CF" : "") + (IsICERTD ? "IR" : "");
      }
    }

    public void RegisterAdditionalFieldsProvider(RecordFacet provider, DradaVo.ConnectionManager.Launcher.Interfaces.ILauncherConnectionManager launcherConnectionManager)
    {
      ELJKit?.RefreshFieldCollection();
    }

    /// <summary>
    /// Puts the connection to sleep silently and then wakes it, so that BaseKit is rebuilt around
    /// the kit that is current now. Each step keeps its own guards: with hibernation disallowed the
    /// suspend does nothing, and without AutoConnect the wake-up does nothing.
    /// </summary>
    public void HandleELJKitChange()
    {
      SuspendConnection(false);
      WakeUpRealKitIfNeeded(false);
    }

    /// <summary>
    /// Order matters. Timers and servers stop first, then the kits are closed, and the status
    /// handler is detached before the base kit is disposed. Listeners get Initializing before
    /// teardown finishes.
    /// </summary>
    public override void Dispose()
    {
      stopUTAggregationTimer();

      // Listeners of OnDisconnected are told before any timer, server or kit is torn down.
      OnDisconnected?.Invoke("Shutting down");
      StopWSCheckerTimer();
      if (null != myWSWebServer)
      {
        myWSWebServer.StopWebServer();
        myWSWebServer = null;
      }
      if (JalriVia != null)
        JalriVia.Dispose();
      if (ELJKit != null)
        ELJKit.Disconnect();
      // The status handler is attached only to a real kit built by WakeUpRealKitIfNeeded, so there
      // is nothing to detach while asleep.
      if (!(BaseKit is DummyKit))
        ((IConnectionStatus)BaseKit).ConnectionStatusChanged -= OnKitConnectionStatusChanged;
      // Listeners see Initializing while the RTD listener, the sleep timer and the base kit are
      // still alive.
      ConnectionStatusChanged?.Invoke(this, EConnectionStatus.Initializing);
      DestroyZERTDListener();
      StopSleepTimer();
      base.Dispose();
      myBaseKit.Dispose();
      ELJKit = null;
      JalriVia = null;
    }

    public void SetELJKitParameters(string serverURL, string username, string password, string ssoToken,
      EServerConnectionType connType, bool useNewProtocol)
    {
      // Rebuilds the parameter object on every call and pushes it into an existing ELJ kit. While
      // asleep, the stored copy is what WakeUpRealKitIfNeeded uses to build a kit locally when
      // there is no connection manager.
      myELJKitParameters = new EvbeRix.ELJKitParameters(
        serverURL, username, password, ssoToken, connType, null, useNewProtocol);
      if (ELJKit != null)
        ELJKit.KitParameters = myELJKitParameters;

      // New credentials re-enable wake-ups that had used up the retry limit.
      myReconnectCount = 0;
    }

    public void SetJalriViaParameters(bool useZE, string serverAddress,
      string clientID, string username, string password)
    {
      // If ZE is off or any of the four strings is null or empty, the stored parameters are
      // cleared and the method returns before the retry count is reset. An existing JalriVia keeps
      // its old parameters in that case.
      if (!useZE || String.IsNullOrEmpty(serverAddress) || String.IsNullOrEmpty(clientID) ||
        String.IsNullOrEmpty(username) || String.IsNullOrEmpty(password))
      {
        myJalriViaParameters = null;
        return;
      }
      else
      {
        myJalriViaParameters = new ValraTix.JalriViaParameters(serverAddress,
          clientID, username, password);
        if (JalriVia != null)
          JalriVia.KitParameters = myJalriViaParameters;
      }
      myReconnectCount = 0;
    }

    public string GetFlexFieldsList()
    {
      return ELJKit == null ? "" : null;
    }

    public override string GetMultiTimeRefList()
    {
      WakeUpRealKitIfNeeded();

      // The call above may have just built the kit. An empty string is returned when the kit still
      // does not exist, for example when credentials are missing.
      return ELJKit == null ? "" : ELJKit.GetMultiTimeRefList();
    }

    public override string GetAdditionalFieldsForSymbol(string symbol, string exchange)
    {
      WakeUpRealKitIfNeeded();

      return ELJKit == null ? "" : ELJKit.GetAdditionalFieldsForSymbol(symbol, exchange);
    }

    /// <summary>
    /// Empties three shared caches so that cached history, filled series and scale rates are not
    /// reused after the connection changes.
    /// </summary>
    private void ClearGarbageCollectors()
    {
      HistoricTimeRecordCache.Instance.Clear();
      FilledTimeSeriesCache.Instance.Clear();
      UnitScaleRatesCache.Instance.Clear();
    }

    /// <summary>
    /// Tries to go to sleep
    /// </summary>
    /// <returns> If anything is in use, the connection will not be put to sleep.</returns>
    public bool SuspendConnection()
    {
      // Returns false without side effects while any tracked object is alive or the connection is
      // already asleep. Otherwise it delegates a silent suspend, which still follows the
      // hibernation rule.
      if (myObjects.Count > 0)
        return false;

      if (BaseKit is DummyKit)
        return false;

      SuspendConnection(false);
      return true;
    }

    /// <summary>
    /// With force set to false, this refuses to sleep while any ref-counted object is alive, while
    /// already asleep, when not connected, or when hibernation is disallowed. With force set to
    /// true, it sleeps unless already asleep, even when hibernation is disallowed.
    /// </summary>
    public bool SuspendConnectionAndNotify(bool force)
    {
      if(!force)
      {
        if (myObjects.Count > 0)
          return false;

        if (BaseKit is DummyKit)
          return false;

        // The unforced path also requires a live, Connected ELJ kit and permission to hibernate.
        // The forced path, used by OnKitConnectionStatusChanged, skips all of these checks.
        if (ELJKit == null || ELJKit.ConnectionStatus != EConnectionStatus.Connected ||
          !myAllowHibernation)
        {
          return false;
        }
      }

      SuspendConnection(true, force);
      return true;
    }
    /// <summary>
    /// Puts the connection to sleep. The real kit is replaced with a DummyKit and then disposed,
    /// and the kit references are cleared. Nothing happens if already asleep or if hibernation is
    /// not allowed and force is not set. Handlers are detached before disposal, so the old kit
    /// cannot call back into this wrapper. Clearing ELJKit or JalriVia through their setters asks
    /// the connection manager to fall asleep as well.
    /// </summary>
    public void SuspendConnection(bool fireStatusChanged, bool force = false)
    {
      if (BaseKit is DummyKit)
        return;

      if (!myAllowHibernation && !force)
        return;

      // Listeners are told before the caches are cleared and the kit is replaced.
      OnDisconnected?.Invoke("Standing by");
      ClearGarbageCollectors();
      // Handlers are removed before oldKit.Dispose, so events raised during disposal do not reach
      // this wrapper.
      if (ELJKit != null && null != ELJKit.SymbolCountTracker)
        ELJKit.SymbolCountTracker.SymbolCountChanged -= OnSymbolCountChanged;
      ((IConnectionStatus)BaseKit).ConnectionStatusChanged -= OnKitConnectionStatusChanged;
      Kit oldKit = BaseKit;
      // The placeholder is installed before the old kit is disposed, so calls made during disposal
      // meet the DummyKit instead of a half-disposed kit.
      BaseKit = new DummyKit();
      oldKit.Dispose();
      // Clearing these references goes through the property setters. Each setter asks the
      // connection manager to fall asleep when its value changes to null.
      ELJKit = null;
      JalriVia = null;
      // Only callers passing true emit NotConnectedStandingBy. HandleELJKitChange and the
      // parameterless SuspendConnection suspend silently.
      if (fireStatusChanged && ConnectionStatusChanged != null)
        ConnectionStatusChanged(this, EConnectionStatus.NotConnectedStandingBy);
    }

    public void ResumeConnection()
    {
      // Resumes with forceLogin false, so nothing happens unless AutoConnect is set and the status
      // is not NotConnectedAltLogin.
      WakeUpRealKitIfNeeded();
    }

    public string ELJCurrentAuthUsername
    {
      get
      {
        return ELJKit != null ? ELJKit.AuthUsername : "";
      }
    }

    public string ELJCurrentServerAddress
    {
      get
      {
        return ELJKit != null ? ELJKit.CurrentServerAddress : "";
      }
    }

    public int ELJCurrentServerPort
    {
      get
      {
        // Reports 0 when no ELJ kit exists, for example while asleep.
        return ELJKit != null ? ELJKit.CurrentServerPort : 0;
      }
    }

    public com.dallezo.livecharts.runtime.SymbolCountTracker ELJSymbolCountTracker
    {
      get
      {
        return ELJKit != null ? ELJKit.SymbolCountTracker : null;
      }
    }

    private void StopSleepTimer()
    {
      if (null != mySleepTimer)
      {
        mySleepTimer.Stop();
        mySleepTimer.Dispose();
        mySleepTimer = null;
      }
    }

    private void StartSleepTimer()
    {
      // Each tick of this timer (created with 1000 as its argument) is handled by
      // OnSleepTimer_Tick, which counts idle ticks.
      mySleepTimer = myConnectionManager.Worker.GetTimer(1000);
      mySleepTimer.Elapsed += OnSleepTimer_Tick;
      mySleepTimer.Start();
    }

    private void StopWSCheckerTimer()
    {
      if (null != myWSCheckerTimer)
      {
        myWSCheckerTimer.Stop();
        myWSCheckerTimer.Dispose();
        myWSCheckerTimer = null;
      }
    }

    private void StartWSCheckerTimer()
    {
      // A System.Timers.Timer built with no interval fires every 100 milliseconds and auto-resets,
      // so the port search in OnWSCheckerTimer_Tick repeats at that rate until Dispose stops it.
      myWSCheckerTimer = new System.Timers.Timer();
      myWSCheckerTimer.Elapsed += OnWSCheckerTimer_Tick;
      myWSCheckerTimer.Start();
    }

    private void AddRefCounted(object o)
    {
      // Results that are not RefCountedStatusSource, including null, are ignored and never keep
      // the connection awake.
      RefCountedStatusSource refCounted = o as RefCountedStatusSource;

      if (null == refCounted)
        return;

      // The HashSet keeps a single entry per object no matter how often the same object is handed
      // out.
      if (!myObjects.Contains(refCounted))
        myObjects.Add(refCounted);
      // The Disposed callback is how objects leave myObjects. Releasing the last one is what
      // allows sleep again.
      refCounted.Disposed += OnRefCountedDisposed;
    }

    void OnRefCountedDisposed(DalleZo.Utility.RefCounted obj)
    {
      RefCountedStatusSource refCounted = obj as RefCountedStatusSource;

      if (null == refCounted)
        return;

      refCounted.Disposed -= OnRefCountedDisposed;

      if (myObjects.Contains(refCounted))
        myObjects.Remove(refCounted);

      // Restarts the idle count when the last object goes away, so that a full 180 idle ticks must
      // pass before the sleep timer suspends.
      if (myObjects.Count == 0)
        mySleepCounter = 0;
    }

    private void WakeUpRealKitIfNeeded(bool forceLogin = false)
    {
      // The manager is poked on every data request, including when already awake.
      myConnectionManager?.Poke();
      if (false == (BaseKit is DummyKit))
        return;

      // Automatic wake-ups need AutoConnect. forceLogin, as posted by GetLocalIP from other
      // threads, bypasses this check and the alternate-login block below it.
      if (!forceLogin && !AutoConnect)
        return;

      // After a login from another location, the placeholder holds NotConnectedAltLogin and only a
      // forced login reconnects.
      if (!forceLogin && (BaseKit as IConnectionStatus).ConnectionStatus == EConnectionStatus.NotConnectedAltLogin)
      {
        return;
      }

      // Prevents re-entry, for example when callbacks raised while building the kits call back
      // into data methods. Every return below this point clears the flag again.
      if (myInsideWakeUp)
        return;

      myInsideWakeUp = true;

      log.debug("Inside WakeUp");

      // Only retries after a plain disconnect or an expired token count toward the limit. With a
      // limit of 5, the sixth such wake-up returns without trying. SetELJKitParameters and
      // SetJalriViaParameters reset the count to zero.
      if ((BaseKit as IConnectionStatus).ConnectionStatus == EConnectionStatus.NotConnected ||
        (BaseKit as IConnectionStatus).ConnectionStatus == EConnectionStatus.NotConnectedTokenExpired)
      {
        // For example, with the count at 5, the sixth wake-up that starts from NotConnected
        // returns here, with no status change and no event.
        if (myReconnectCount >= 5)
        {
          myInsideWakeUp = false;
          return;
        }
        myReconnectCount++;
        System.Diagnostics.Trace.WriteLine("Reconnect count = " + myReconnectCount);
      }


      // The RTD listener for ZE aliases is created once on the first wake-up and kept across
      // sleeps until Dispose.
      CreateZERTDListener();
      ((DummyKit)BaseKit).SetConnectionStatus(EConnectionStatus.Connecting, "Connecting");
      ConnectionStatusChanged?.Invoke(this, EConnectionStatus.Connecting);
      // Starts a fresh idle period for the sleep timer.
      mySleepCounter = 0;

      List<Kit> kits = new List<Kit>();

      // When there is no ELJ kit, it is obtained from the connection manager when one exists.
      // Otherwise it is built locally, which requires a username, a password or SSO token, and a
      // server address.
      if (ELJKit == null)
      { 
        
        if (myConnectionManager != null)
        {
          // WakeUp(true) on the manager is expected to produce the kit. On success, the ELJKit
          // getter reads it from the manager's output below.
          if (!myConnectionManager.WakeUp(true))
          {
            //assuming credentials missing
            log.warn("WakeUp failed, assuming no credentials");

            // Chooses the placeholder's final text: an error on an ICERTD login, Connected
            // "Inactive" for an SSO user with none of the three permissions, and missing
            // parameters otherwise.
            if (myConnectionManager.ZephyrConnectionManager?.Input?.IsICERTD == true &&
              myConnectionManager.ZephyrConnectionManager?.Output?.Status == Zephyr.Entities.Status.Error)
            {
              ((DummyKit)BaseKit).SetConnectionStatus(EConnectionStatus.NotConnected, "Unable to connect");
            }
            else if (myConnectionManager.SSOConnectionManager != null && myConnectionManager.SSOConnectionManager.Output.Status == SSO.Entities.Status.Connected && myConnectionManager.SSOConnectionManager.Output.Permissions != null && (!myConnectionManager.SSOConnectionManager.Output.Permissions.LorreTorAuthorized &&
              !myConnectionManager.SSOConnectionManager.Output.Permissions.ICERTDAuthorized &&
              !myConnectionManager.SSOConnectionManager.Output.Permissions.ConnectFlexAuthorized))
            {
              ((DummyKit)BaseKit).SetConnectionStatus(EConnectionStatus.Connected, "Inactive");
            }
            else
            {
              ((DummyKit)BaseKit).SetConnectionStatus(EConnectionStatus.NotConnected, "Missing Connection Parameters");
            }
            // Listeners always get NotConnected here, even when the placeholder was just set to
            // Connected "Inactive".
            ConnectionStatusChanged?.Invoke(this, EConnectionStatus.NotConnected);
            myInsideWakeUp = false;
            return;
          }
        }
        else if (myELJKitParameters != null &&
          !String.IsNullOrWhiteSpace(myELJKitParameters.Username) &&
          (!String.IsNullOrWhiteSpace(myELJKitParameters.Password) || !String.IsNullOrWhiteSpace(myELJKitParameters.SSOToken)) &&
          !String.IsNullOrWhiteSpace(myELJKitParameters.ServerAddress))
        {
          // Workspace loading is skipped for kits built here. The workspace is set later from the
          // ZE data, the Zephyr output or the ELJ kit.
          ZephyrLoginHandler.SkipLoadingWorkspace = true;
          ELJKit = new EvbeRix.ELJKit(myELJKitParameters, ZephyrLoginHandler, true);
          ELJKit.ParentKit = this; // Make sure Publisher will use the Publisher Kit
        }
        else
        {
          log.warn("Missing Connection Parameters");
          ((DummyKit)BaseKit).SetConnectionStatus(EConnectionStatus.NotConnected, "Missing Connection Parameters"); // Disconnect
          ConnectionStatusChanged?.Invoke(this, EConnectionStatus.NotConnected);
          myInsideWakeUp = false;
          return;
        }
      }

      // The ELJ kit joins the kit list only when its status is neither Initializing nor NotConnectedTokenExpired.
      // Symbol-count and session-statistics listeners are attached here, and SuspendConnection
      // removes the symbol-count handler again.
      if (ELJKit != null && ELJKit.ConnectionStatus != EConnectionStatus.Initializing && ELJKit.ConnectionStatus != EConnectionStatus.NotConnectedTokenExpired)
      {
        if (null != ELJKit.SymbolCountTracker)
          ELJKit.SymbolCountTracker.SymbolCountChanged += OnSymbolCountChanged;
        if (ELJKit.SessionStatistics != null)
          ELJKit.SessionStatistics.AddActiveSessionStatisticsListener(this);
        ELJKit.ParentKit = this;
        kits.Add(ELJKit);
      }
      else if (ELJKit != null && ELJKit.ConnectionStatus == EConnectionStatus.NotConnectedTokenExpired)
      {
        ((DummyKit)BaseKit).SetConnectionStatus(EConnectionStatus.NotConnectedTokenExpired, "Token Expired"); // Invalid token
        ConnectionStatusChanged?.Invoke(this, EConnectionStatus.NotConnectedTokenExpired);
        myInsideWakeUp = false;
        return;
      }
      else
      {
        ((DummyKit)BaseKit).SetConnectionStatus(EConnectionStatus.NotConnected, "Unable to connect"); // Disconnect
        // The placeholder shows "Unable to connect" (NotConnected), but listeners receive
        // NotConnectedTokenExpired on this path.
        ConnectionStatusChanged?.Invoke(this, EConnectionStatus.NotConnectedTokenExpired);
        myInsideWakeUp = false;
        return;
      }
      // JalriVia may come from the connection manager's output, or it is created locally. The local
      // path runs only when ZE parameters were set and ZE connections are enabled.
      var jalriVia = JalriVia;
      if (jalriVia == null)
      {
        // A connection manager that owns a ZE manager takes priority. Its WakeUp is expected to
        // fill the output kit read on the next line, which may still be null.
        if (myConnectionManager != null && myConnectionManager.ZEConnectionManager != null)
        {
          myConnectionManager.WakeUp();
          jalriVia = myConnectionManager.ZEConnectionManager.Output?.Kit;
        }
        else if (myJalriViaParameters != null && EnablementsHandler.Instance.AllowZEConnection)
        {
          // A workspace is loaded for the ELJ kit only when no ZE properties have arrived over RTD
          // yet.
          if (myZEProps == null && ZephyrLoginHandler.LoadWorkspace())
            ELJKit.Workspace = ZephyrLoginHandler.Workspace;
          jalriVia = JalriVia = new ValraTix.JalriVia(myJalriViaParameters);
        }
      }

      if (jalriVia != null)
      {
        // Workspace priority: ZE properties received over RTD, then the Zephyr output workspace,
        // then the ELJ kit's own.
        jalriVia.Workspace = myZEProps ?? myConnectionManager?.ZephyrConnectionManager?.Output?.Workspace ?? ELJKit.Workspace;
        kits.Add(JalriVia);
      }

      // Two kits are merged into one multi-kit collection, and a single kit is wrapped directly.
      // In both cases UoMProxyKit sits outermost, and InitializeForexManager looks for it there.
      if (kits.Count > 1)
        BaseKit = new UoMProxyKit((Kit)MultiKitCreator.Create(typeof(DalleZo.MultiKitHandlers.MultiKitCollection), kits.ToArray()));
      else
        BaseKit = new UoMProxyKit(ELJKit);

      ((IConnectionStatus)BaseKit).ConnectionStatusChanged += OnKitConnectionStatusChanged;
      // Listeners get the new kit's current status, which may still be Connecting rather than
      // Connected.
      ConnectionStatusChanged?.Invoke(this, ((IConnectionStatus)BaseKit).ConnectionStatus);

      // Field consumers are told to refresh because the set of fields may change with the new kit.
      FireFieldsChanged();
      myInsideWakeUp = false;
    }

    public ZephyrLoginHandler ZephyrLoginHandler
    {
      // The manager's Zephyr handler wins whenever it is available. The private field is only a
      // fallback.
      get { return myConnectionManager?.ZephyrConnectionManager?.Output?.ZephyrHandler ?? myZephyrLoginHandler; }
      private set
      {
        myZephyrLoginHandler = value;
      }
    }

    ZephyrLoginHandler myZephyrLoginHandler;

    public bool OverrideSSO
    {
      get
      {
        // With no connection manager, SSO is always treated as overridden.
        return myConnectionManager == null || myConnectionManager.Input.OverrideSSO;
      }
      
    }

    public EvbeRix.ELJKit ELJKit
    {
      // The manager's kit takes priority over the locally built one, so after a successful manager
      // wake-up this getter no longer returns the local field.
      get { return myConnectionManager?.ELJConnectionManager?.Output?.Kit ?? myELJKit; }
      private set
      {
        // Assigning the same value does nothing. Only a change to null asks the manager to fall
        // asleep, and that request is passed false.
        if (myELJKit != value)
        {
          myELJKit = value;
          if (myELJKit == null)
            myConnectionManager?.FallAsleep(false);
        }
      }
    }

    public ValraTix.JalriVia JalriVia
    {
      get { return myConnectionManager?.ZEConnectionManager?.Output?.Kit ?? myJalriVia; }
      private set
      {
        if (myJalriVia != value)
        {
          myJalriVia = value;
          if (myJalriVia == null)
            myConnectionManager?.FallAsleep(false);
        }
      }
    }

    EvbeRix.ELJKit myELJKit;
    ValraTix.JalriVia myJalriVia;

    public EConnectionStatus ConnectionStatus
    {
      get
      {
        // Reads through myBaseKit, so while asleep these report the DummyKit placeholder's status
        // and text. Before any base kit exists they report Initializing or "Undefined".
        return (null != myBaseKit) ? ((IConnectionStatus)myBaseKit).ConnectionStatus : EConnectionStatus.Initializing;
      }
    }

    public string ConnectionStatusString
    {
      get
      {
        return (null != myBaseKit) ? ((IConnectionStatus)myBaseKit).ConnectionStatusString : "Undefined";
      }
    }

    public string ConnectionStatusDescription
    {
      get
      {
        return (null != myBaseKit) ? ((IConnectionStatus)myBaseKit).ConnectionStatusDescription : "Undefined";
      }
    }

    #region ISymbolCountTracker Members

    public event DalleZo.Utility.VoidFunction SymbolCountChanged;

    private void OnSymbolCountChanged()
    {
      // Forwards the ELJ tracker's notification. The subscription exists only between a successful
      // wake-up and the next suspend.
      if (SymbolCountChanged != null)
        SymbolCountChanged();
    }

    public int ActiveRecords
    {
      get
      {
        // Reports 0 without an ELJ kit. Otherwise it reads the kit's tracker, as the next three
        // counters do.
        if (ELJKit == null)
          return 0;
        return ELJKit.SymbolCountTracker.ActiveRecords;
      }
    }

    public int SnapshotRecords
    {
      get
      {
        if (ELJKit == null)
          return 0;
        return ELJKit.SymbolCountTracker.SnapshotRecords;
      }
    }

    public int RecordLimit
    {
      get
      {
        if (ELJKit == null)
          return 0;
        return ELJKit.SymbolCountTracker.RecordLimit;
      }
    }

    public int TotalRecords
    {
      get
      {
        if (ELJKit == null)
          return 0;
        return ELJKit.SymbolCountTracker.TotalRecords;
      }
    }
    #endregion

    #region Overridding some method

    public override Record GetRecordFor(SymbolName symbol)
    {
      // Wakes first so that the request reaches the real kit whenever a wake-up succeeds. While
      // asleep, the base call is answered by the DummyKit.
      WakeUpRealKitIfNeeded();

      Record re = base.GetRecordFor(symbol);
      Record fs = re;
      // Walks down the proxy chain to the innermost record. That object is the one ref-counted and
      // tracked, so different proxies over one record count as one use.
      while (fs is ProxyRecord)
        fs = (fs as ProxyRecord).BaseObject;

      AddRefCounted(fs);
      // Usage is recorded only when the underlying record's RefCount is 1. A second request for
      // the same live symbol, which raises the count to 2, adds no usage entry.
      if (1 == fs.RefCount)
        DoRecordUsageTracking(symbol, false);

      return re;
    }

    // The arg Symbol contains attributes, for example ^AAPL-{Blank,Blank,settings=...,one-bar-after-open=true} 
    public override Record GetRecordFor(SymbolName symbol, bool isSnapshot)
    {
      WakeUpRealKitIfNeeded();

      Record re = base.GetRecordFor(symbol, isSnapshot);
      Record fs = re;
      // The snapshot path can meet two wrapper kinds and unwraps either one until neither matches.
      while (fs is ProxyRecord || fs is RecordProxy)
      {
        if (fs is ProxyRecord)
          fs = ((ProxyRecord)fs).BaseObject;
        else
          fs = ((RecordProxy)fs).InnerObject;
      }

      AddRefCounted(fs);
      if (1 == fs.RefCount)
        DoRecordUsageTracking(symbol, isSnapshot);

      return re;
    }

    // The arg Symbol contains attributes, for example ^AAPL-{Blank,Blank,settings=...,one-bar-after-open=true} 
    public override Record GetHistoricRecordFor(SymbolName symbol, DateTime forWhen, Aggregation ag, bool exactTime)
    {
      WakeUpRealKitIfNeeded();

      Record re = base.GetHistoricRecordFor(symbol, forWhen, ag, exactTime);
      Record fs = re;
      while (fs is ProxyRecord)
        fs = (fs as ProxyRecord).BaseObject;
      // Historic requests keep the connection awake like live ones but record no usage.
      AddRefCounted(fs);
      return re;
    }

    // The arg Symbol contains only base name
    public override Record GetHistoricBidAskRecordFor(SymbolName symbol, Aggregation ag, DateTime forWhen, int index, bool fillForward)
    {
      WakeUpRealKitIfNeeded();

      Record re = base.GetHistoricBidAskRecordFor(symbol, ag, forWhen, index, fillForward);
      Record fs = re;
      while (fs is ProxyRecord)
        fs = (fs as ProxyRecord).BaseObject;
      AddRefCounted(fs);
      return re;

    }

    public override RecordField[] GetFields()
    {
      WakeUpRealKitIfNeeded();
      return base.GetFields();
    }

    // The arg Symbol contains only base name for now
    // Do timeSeriesProperties.ForceUnscaled to force unscaled mode(no SCAL applied to Live TimeSeries)

    public override TimeSeries GetTimeSeriesFor(SymbolName symbol, TimeSeriesProperties timeSeriesProperties)
    {
      WakeUpRealKitIfNeeded();

      TimeSeries re = base.GetTimeSeriesFor(symbol, timeSeriesProperties);
      TimeSeries fs = re;
      while (fs is ProxyTimeSeries)
        fs = (fs as ProxyTimeSeries).BaseObject;
      AddRefCounted(fs);
      // Recorded immediately rather than batched. The aggregation sets serve GetRecordFor only.
      if (1 == fs.RefCount)
        DoUsageTracking(symbol, "GetTimeSeriesFor", null, timeSeriesProperties, DateTime.MinValue, DateTime.MinValue, 0, null, null, null, null);

      return re;
    }

    // The arg Symbol contains only base name for now
    // Do timeSeriesProperties.ForceUnscaled to force unscaled mode(no SCAL applied to Live TimeSeries)

    public override HistoryTimeSeries GetHistoryTimeSeriesFor(SymbolName symbol, TimeSeriesProperties timeSeriesProperties, DateTime startTime, DateTime endTime, int nBars)
    {
      WakeUpRealKitIfNeeded();

      HistoryTimeSeries re = base.GetHistoryTimeSeriesFor(symbol, timeSeriesProperties, startTime, endTime, nBars);
      HistoryTimeSeries fs = re;
      while (fs is ProxyHistoryTimeSeries)
        fs = (fs as ProxyHistoryTimeSeries).BaseObject;
      AddRefCounted(fs);
      if (1 == fs.RefCount)
        DoUsageTracking(symbol, "GetHistoryTimeSeriesFor", null, timeSeriesProperties, startTime, endTime, nBars, null, null, null, null);

      return re;
    }

    public override WaterfallSeries GetWaterfallFor(SymbolName[] symbols, int nBars, TimeAndSalesFilter valueFilter)
    {
      WakeUpRealKitIfNeeded();
      WaterfallSeries re = base.GetWaterfallFor(symbols, nBars, valueFilter);
      WaterfallSeries fs = re;
      while (fs is ProxyWaterfallSeries)
        fs = (fs as ProxyWaterfallSeries).BaseObject;
      AddRefCounted(fs);
      return re;
    }

    public override DalleZo.Avalanche.MarketDepth.IMarketDepthInfo GetMarketDepthInfoFor(SymbolName symbol)
    {
      WakeUpRealKitIfNeeded();

      DalleZo.Avalanche.MarketDepth.IMarketDepthInfo re = base.GetMarketDepthInfoFor(symbol);
      // Market-depth results are tracked as returned, with no unwrapping step.
      AddRefCounted(re);
      return re;

    }

    public override DalleZo.Avalanche.MarketDepth.IMarketDepthData GetMarketDepthFor(SymbolName symbol,
      int sourceId, int typeId, int filterId, int view, int grouping, bool isClientAggregate)
    {
      WakeUpRealKitIfNeeded();

      DalleZo.Avalanche.MarketDepth.IMarketDepthData re = base.GetMarketDepthFor(symbol, sourceId, typeId, filterId, view, grouping, isClientAggregate);
      AddRefCounted(re);
      return re;
    }

    // The arg Symbol contains only base name for now

    public override ServerDataRange GetDataRangeFor(SymbolName symbol, Aggregation ag)
    {
      WakeUpRealKitIfNeeded();

      return base.GetDataRangeFor(symbol, ag);
    }

    public override TimeSeriesField[] GetFieldsFor(SymbolName symbol, TimeSeriesProperties timeSeriesProperties)
    {
      WakeUpRealKitIfNeeded();
      return base.GetFieldsFor(symbol, timeSeriesProperties);
    }

    public override TimeSeriesField GetDefaultFieldFor(SymbolName symbol, TimeSeriesProperties timeSeriesProperties)
    {
      WakeUpRealKitIfNeeded();
      return base.GetDefaultFieldFor(symbol, timeSeriesProperties);
    }

    public override SessionTimes GetSessionTimes(SymbolName symbol, int nSession)
    {
      WakeUpRealKitIfNeeded();
      return base.GetSessionTimes(symbol, nSession);
    }

    public override LiveFormatDef GetFormatDefFor(SymbolName s)
    {
      WakeUpRealKitIfNeeded();

      LiveFormatDef re = base.GetFormatDefFor(s);
      LiveFormatDef fs = re;
      while (fs is ProxyLiveFormatDef)
        fs = (fs as ProxyLiveFormatDef).BaseObject;
      AddRefCounted(fs);
      return re;
    }

    public override ErgonomicName GetErgonomicNameFor(SymbolName s)
    {
      WakeUpRealKitIfNeeded();

      ErgonomicName re = base.GetErgonomicNameFor(s);
      ErgonomicName fs = re;
      while (fs is ProxyErgonomicName)
        fs = (fs as ProxyErgonomicName).BaseObject;
      AddRefCounted(fs);
      return re;
    }

    public override TimeZoneOffset GetTimeZoneOffsetFor(SymbolName s)
    {
      WakeUpRealKitIfNeeded();

      TimeZoneOffset re = base.GetTimeZoneOffsetFor(s);
      TimeZoneOffset fs = re;
      while (fs is ProxyTimeZoneOffset)
        fs = (fs as ProxyTimeZoneOffset).BaseObject;
      AddRefCounted(fs);
      return re;
    }

    public override LiveFormatDef GetFormatDefFor(SymbolName s, bool isSnapshot)
    {
      WakeUpRealKitIfNeeded();

      LiveFormatDef re = base.GetFormatDefFor(s, isSnapshot);
      LiveFormatDef fs = re;
      while (fs is ProxyLiveFormatDef)
        fs = (fs as ProxyLiveFormatDef).BaseObject;
      AddRefCounted(fs);
      return re;
    }

    public override ErgonomicName GetErgonomicNameFor(SymbolName s, bool isSnapshot)
    {
      WakeUpRealKitIfNeeded();

      ErgonomicName re = base.GetErgonomicNameFor(s, isSnapshot);
      ErgonomicName fs = re;
      while (fs is ProxyErgonomicName)
        fs = (fs as ProxyErgonomicName).BaseObject;
      AddRefCounted(fs);
      return re;
    }

    public override TimeZoneOffset GetTimeZoneOffsetFor(SymbolName s, bool isSnapshot)
    {
      WakeUpRealKitIfNeeded();
      TimeZoneOffset re = base.GetTimeZoneOffsetFor(s, isSnapshot);
      TimeZoneOffset fs = re;
      while (fs is ProxyTimeZoneOffset)
        fs = (fs as ProxyTimeZoneOffset).BaseObject;
      AddRefCounted(fs);
      return re;
    }

    // Forward calls to BaseKit
    public override CurrencyCode GetCurrency(SymbolName s)
    {
      WakeUpRealKitIfNeeded();

      CurrencyCode re = base.GetCurrency(s);
      CurrencyCode fs = re;
      while (fs is ProxyCurrencyCode)
        fs = (fs as ProxyCurrencyCode).BaseObject;

      AddRefCounted(fs);
      return re;
    }

    public override TimeAndSalesSeries GetTimeAndSalesFor(SymbolName symbol, DateTime startTime, DateTime endTime, bool snapshot, bool combineTicks, int nBars)
    {
      // Forwards to the filtered overload with no filter, so both overloads share the tracking.
      return GetTimeAndSalesFor(symbol, startTime, endTime, snapshot, combineTicks, nBars, null);
    }

    public override TimeAndSalesSeries GetTimeAndSalesFor(SymbolName symbol, DateTime startTime, DateTime endTime, bool snapshot, bool combineTicks, int nBars, TimeAndSalesFilter valueFilter = null)
    {
      WakeUpRealKitIfNeeded();

      TimeAndSalesSeries re = base.GetTimeAndSalesFor(symbol, startTime, endTime, snapshot, combineTicks, nBars, valueFilter);
      TimeAndSalesSeries fs = re;
      while (fs is ProxyTimeAndSalesSeries)
        fs = (fs as ProxyTimeAndSalesSeries).BaseObject;

      AddRefCounted(fs);
      // Unlike the record and time-series methods, this records usage on every call, whatever the
      // reference count.
      DoUsageTracking(symbol, "GetTimeAndSalesFor", snapshot, null, startTime, endTime, nBars, valueFilter, null, null, null);
      return re;
    }

    public override ProxyRecordFacet RecordFacet
    {
      get { return base.RecordFacet; }
    }

    #endregion

    public override IFuturesChain GetFuturesChainFor(string root, bool liveOnly)
    {
      WakeUpRealKitIfNeeded();

      // Chain requests record usage before the base call, so the entry is written even when the
      // base call throws.
      DoUsageTracking(null, "GetFuturesChainFor", null, null, DateTime.MinValue, DateTime.MinValue, 0, null, root, liveOnly, null);

      return base.GetFuturesChainFor(root, liveOnly);
    }

    public override IFuturesChain GetWeatherListFor(string root)
    {
      WakeUpRealKitIfNeeded();

      DoUsageTracking(null, "GetWeatherListFor", null, null, DateTime.MinValue, DateTime.MinValue, 0, null, root, false, null);

      return base.GetWeatherListFor(root);
    }

    public override IOptionChain GetOptionChainFor(string root, EOptionChainType type)
    {
      WakeUpRealKitIfNeeded();

      DoUsageTracking(null, "GetOptionChainFor", null, null, DateTime.MinValue, DateTime.MinValue, 0, null, root, null, type);

      return base.GetOptionChainFor(root, type);
    }

    public override IForexManager GetForexConversion()
    {
      WakeUpRealKitIfNeeded();

      return base.GetForexConversion();
    }

    public override IUnitManager GetUnitConversion()
    {
      WakeUpRealKitIfNeeded();

      return base.GetUnitConversion();
    }

    public override LiveConditionFlags GetConditionFlags()
    {
      WakeUpRealKitIfNeeded();
      return base.GetConditionFlags();
    }

    public override ISymbolsList GetSymbolsListFor(string root, ESymbolsListType listType)
    {
      WakeUpRealKitIfNeeded();

      return base.GetSymbolsListFor(root, listType);
    }

    public override void RequestAliasesFor(IEnumerable<string> symbols, bool forRoots, Action<Dictionary<string, string>> callback)
    {
      WakeUpRealKitIfNeeded();
      base.RequestAliasesFor(symbols, forRoots, callback);
    }

    public void InitializeForexManager()
    {
      // Only acts when awake. While asleep, BaseKit is a DummyKit and the cast yields null.
      UoMProxyKit proxyKit = myBaseKit as UoMProxyKit;
      if (proxyKit != null)
        proxyKit.SetForexManager(ELJKit.GetForexConversion(), ELJKit.GetUnitConversion());

    }

    void CreateZERTDListener()
    {
      if (null == myRtdClient)
      {
        // Created once and reused. Both handlers stay attached until DestroyZERTDListener runs
        // from Dispose.
        myRtdClient = RtdLibProxy.Factory.CreateActiveClient(false, "FSPZE", "FSP ZE Listener", false) as RtdLibCLR.IRtdActiveSubscriberCLR;
        myRtdClient.EvConnected += OnRTDClient_Connected;
        myRtdClient.EvValue += OnRTDClient_Value;
      }
    }
    void DestroyZERTDListener()
    {
      if (null != myRtdClient)
      {
        myRtdClient.EvConnected -= OnRTDClient_Connected;
        myRtdClient.EvValue -= OnRTDClient_Value;
        myRtdClient.Dispose();
        myRtdClient = null;
      }
    }
    void OnRTDClient_Connected(RtdLibCLR.IRtdActiveClientCLR source)
    {
      // Handle 1 is the only subscription. OnRTDClient_Value ignores values on any other handle.
      myRtdClient.SendSubscribeRq(1, "*P(ZEAliases/f)");
      mySubsTime = DateTime.UtcNow;
    }

    void OnRTDClient_Value(RtdLibCLR.IRtdActiveSubscriberCLR source, uint subsHandle,
      RtdLibCLR.IVariantCLR value)
    {
      if (1 == subsHandle)
      {
        string val = value.AsString();
        // Null, empty, or Unknown-prefixed values are skipped and leave the previous ZE properties
        // in place.
        if (null != val && val.Length > 0 && val.StartsWith("Unknown") == false)
        {
          if (mySubsTime != DateTime.MinValue)
            mySubsTime = DateTime.MinValue;
          // A value with this prefix and suffix names a file in the temp directory that holds the
          // properties. Any other value is parsed as the properties themselves.
          if (val.StartsWith("ZEXferTmp") && val.EndsWith("$$$"))
          {
            FileInfo fi = new FileInfo(Path.GetTempPath() + val);
            if (fi.Exists)
            {
              try
              {
                StreamReader rdr = new StreamReader(fi.FullName);
                string props = rdr.ReadToEnd();
                rdr.Close();
                rdr.Dispose();
                Dictionary<string, string> p = new Dictionary<string, string>();
                p.Load(JavaPropertiesExtensions.ToStream(props), true);
                // Stored even while asleep, so the next wake-up applies these properties as
                // JalriVia's workspace.
                myZEProps = p;
                // The workspace is applied through the message queue, and JalriVia is checked again
                // there because the kit may have gone to sleep in the meantime.
                if (JalriVia != null)
                {
                  DalleZo.Utility.MessageQueuePoster.Post(new Action(() =>
                  {
                    if (JalriVia != null)
                      JalriVia.Workspace = myZEProps;
                  }));
                }
              }
              catch (Exception ex)
              {
                // Read or parse failures are only traced. myZEProps keeps its earlier value.
                System.Diagnostics.Trace.WriteLine("Error reading ZE Data file: " + ex.ToString());
              }
            }
          }
          else
          {
            // just in case
            try
            {
              Dictionary<string, string> p = new Dictionary<string, string>();
              p.Load(JavaPropertiesExtensions.ToStream(val), true);
              myZEProps = p;
              if (null != JalriVia)
              {
                DalleZo.Utility.MessageQueuePoster.Post(new Action(() =>
                {
                  if (JalriVia != null)
                    JalriVia.Workspace = myZEProps;
                }));
              }
            }
            catch (Exception ex)
            {
              System.Diagnostics.Trace.WriteLine("Error reading ZE RTD Data: " + ex.ToString());
            }
          }
        }
      }
    }

    void OnKitConnectionStatusChanged(IConnectionStatus source, EConnectionStatus status)
    {
      // A login elsewhere forces sleep. The forced suspend guarantees BaseKit is a DummyKit before
      // the cast, and the placeholder then keeps this status so that automatic wake-ups stop.
      if (status == EConnectionStatus.NotConnectedAltLogin)
      {
        SuspendConnectionAndNotify(true);
        ((DummyKit)BaseKit).SetConnectionStatus(EConnectionStatus.NotConnectedAltLogin, "Logged in from another location");
      }

      // An expired token likewise forces sleep, and the placeholder holds
      // NotConnectedTokenExpired. Wake-ups from that state count toward the retry limit of 5.
      if (status == EConnectionStatus.NotConnectedTokenExpired)
      {
        SuspendConnectionAndNotify(true);
        ((DummyKit)BaseKit).SetConnectionStatus(EConnectionStatus.NotConnectedTokenExpired, "Connection Token Expired");
      }

      // For the two cases above, listeners first get NotConnectedStandingBy from the suspend and
      // then this status.
      ConnectionStatusChanged?.Invoke(this, status);
        
    }

    void OnSleepTimer_Tick(Object sender, IElapsedEventArgs e)
    {
      // Ticks while anything is in use, or while already asleep, neither count nor reset, so the
      // counter resumes from its last value.
      if (myObjects.Count > 0)
        return;

      if (BaseKit is DummyKit)
        return;

      mySleepCounter++;
      // Sleeps once 180 consecutive counted ticks have passed since the last reset. The suspend
      // still requires hibernation to be allowed; otherwise the counter keeps climbing and every
      // later tick tries again.
      if (mySleepCounter >= 180)
      {
        SuspendConnection(true);
      }
    }

    void OnWSCheckerTimer_Tick(Object sender, ElapsedEventArgs e)
    {
      // Once a server exists, every later tick returns immediately, although the timer keeps
      // running.
      if (myWSWebServer != null)
        return;
      int portFrom = ELJKit == null ? 57200 : ELJKit.InitParams.SafeGetInt("icexl.websocketservernew.portfrom", 57200);
      int portTo = null == ELJKit ? 57204 : ELJKit.InitParams.SafeGetInt("icexl.websocketservernew.portto", 57204);
      if (portFrom < portTo && (portTo - portFrom <= 100))
      {
        int availableListeningPort = EvbeRix.ELJWebSocketServer.GetAvailableListeningPort(portFrom, portTo);
        if (availableListeningPort > 0)
        {
          myWSWebServer = new EvbeRix.ELJWebSocketServer(this, portFrom, portTo);
          myWSWebServer.StartWebServer();
        }
      }
    }

    #region UsageTracking

    /// <summary>
    /// Symbols collected between aggregation ticks, split into live and snapshot. The sets keep one
    /// entry per decoded symbol.
    /// </summary>
    HashSet<string> myUTLiveRecords = new HashSet<string>();
    HashSet<string> myUTSnapshotRecords = new HashSet<string>();

    public void DoRecordUsageTracking(SymbolName symbol, bool isSnapshot)
    {
      // The aggregation timer is started lazily on the first tracked record and runs until
      // Dispose.
      startUTAggregationTimer();
      if (isSnapshot)
        myUTSnapshotRecords.Add(symbol.Decoded);
      else
        myUTLiveRecords.Add(symbol.Decoded);
    }

    private void startUTAggregationTimer()
    {
      if (null != myUTAggregationTimer)
        return;
      myUTAggregationTimer = myConnectionManager.Worker.GetTimer(1000);
      myUTAggregationTimer.Elapsed += onUTAggregationTimer_Tick;
      myUTAggregationTimer.Start();
    }

    private void stopUTAggregationTimer()
    {
      if (null == myUTAggregationTimer)
        return;

      myUTAggregationTimer.Stop();
      myUTAggregationTimer.Dispose();
      myUTAggregationTimer = null;
    }

    private void onUTAggregationTimer_Tick(Object sender, IElapsedEventArgs e)
    {
      // Each tick sends at most one batch per set and then empties it. For example, AAPL and MSFT
      // first acquired live within one interval produce one GetRecordFor entry listing both.
      if (myUTLiveRecords.Count > 0)
      {
        DoRecordAggregatedUsageTracking(myUTLiveRecords.ToList(), "GetRecordFor", false);
        myUTLiveRecords.Clear();
      }
      if (myUTSnapshotRecords.Count > 0)
      {
        DoRecordAggregatedUsageTracking(myUTSnapshotRecords.ToList(), "GetRecordFor", true);
        myUTSnapshotRecords.Clear();
      }
    }

    /// <param name="symbol"> Main Symbol </param>
    /// <param name="method"> Method Invoked </param>
    /// <param name="isSnapshot"> Snapshot Flag </param>
    /// <param name="timeSeriesProperties"> Aggregation used in GetTimeSeriesFor </param>
    /// <param name="startTime"> Date Start </param>
    /// <param name="endTime"> Date End </param>
    /// <param name="nBars"> NBars </param>
    /// <param name="timeAndSalesValueFilter"> Additionjal Args in GetTimeAndSalesFor </param>
    /// <param name="futuresOptionsChainRoot"> Futures/Options Root </param>
    /// <param name="futuresChainLiveOnly"> Additionjal Args in GetFuturesChainFor </param>
    /// <param name="optionsChainType"> Additionjal Args in GetOptionsChainFor </param>
    public void DoUsageTracking(SymbolName? symbol, string method, bool? isSnapshot,
      TimeSeriesProperties timeSeriesProperties, DateTime startTime, DateTime endTime,
      int nBars, TimeAndSalesFilter timeAndSalesValueFilter, string futuresOptionsChainRoot, bool? futuresChainLiveOnly, EOptionChainType? optionsChainType)
    {
      // Sentinel arguments are turned into nulls in the entry: DateTime.MinValue times,
      // non-positive nBars and null enums. Any exception from logging is swallowed, so tracking
      // cannot fail the data request.
      try
      {
        DataCollector.Instance.AddLogEntry(new WeldeFenTrackingEntry(
          symbol != null ? new List<string>() { symbol.Value.Value } : null,
          method,
          isSnapshot,
          timeSeriesProperties == null ? null : timeSeriesProperties.Aggregation.ToString(),
          (startTime > DateTime.MinValue) ? startTime : (DateTime?)null,
          (endTime > DateTime.MinValue) ? endTime : (DateTime?)null,
          (nBars > 0) ? nBars : (int?)null,
          timeAndSalesValueFilter?.Key,
          futuresOptionsChainRoot,
          futuresChainLiveOnly,
          optionsChainType == null ? null : optionsChainType.Value.ToString()));
      }
      catch (Exception)
      {
      }
    }

    public void DoRecordAggregatedUsageTracking(List<string> symbols, string method, bool isSnapshot)
    {
      try
      {
         DataCollector.Instance.AddLogEntry(new WeldeFenTrackingEntry(symbols,
          method,
          isSnapshot, null));
      }
      catch (Exception)
      {
      }
    }

    public event Action<List<com.dallezo.jmaf.session.SessionStatisticsInfo>> SessionStatisticsChanged;

    public void OnSessionStatisticsChaged(com.dallezo.jmaf.session.SessionStatisticsInfo stats)
    {
      // Only samples with traffic are kept. The list is capped at 1000 by dropping the oldest, and
      // handlers receive the list itself, not a copy.
      if (stats.BytesDiffIn != 0 || stats.BytesDiffOut != 0)
      {
        myStats.Add(stats);
        if (myStats.Count > 1000)
          myStats.RemoveAt(0);
        SessionStatisticsChanged?.Invoke(myStats);
      }
      else
      {
        // A sample with no traffic in either direction is not stored, and handlers get null
        // instead of the list.
        SessionStatisticsChanged?.Invoke(null);
      }
    }

    List<com.dallezo.jmaf.session.SessionStatisticsInfo> myStats = new List<com.dallezo.jmaf.session.SessionStatisticsInfo>();

    #endregion

    #region IJavaConnection

    public string GetUserName()
    {
      return com.dallezo.jmafkit.marketcenter.McSession.LastUsedUsername;
    }

    public bool IsSSOConnected()
    {
      return myConnectionManager?.SSOConnectionManager?.Output?.Status == SSO.Entities.Status.Connected;
    }

    public string GetSSOGlobalId()
    {
      return myConnectionManager?.SSOConnectionManager?.Output?.SSOGlobalId;
    }

    public string GetSSOEndpoint()
    {
      return myConnectionManager?.SSOConnectionManager?.Input?.Url;
    }

    public string GetLocalEnvironment()
    {
      string rc = CommonUtility.FSSettingsManager.Instance.FSSettings.Environment;
      // A blank or missing environment setting is reported as Default.
      if (string.IsNullOrWhiteSpace(rc))
        return "Default";
      else
        return rc;
    }

    public string GetZephyrSSOAppKey()
    {
      var perm = myConnectionManager?.SSOConnectionManager?.Output?.Permissions;
      // ConnectFlex takes precedence when both permissions are granted. Null is returned without
      // permissions or when neither applies.
      if (perm == null)
        return null;
      else if (perm.ConnectFlexAuthorized)
        return "CONNECTFLEX";
      else if (perm.LorreTorAuthorized)
        return "LORRETOR";
      else
        return null;
    }

    private void WaitUntilNotConnecting()
    {
      DateTime startTime = DateTime.UtcNow;
      // Polls every 10 ms until the kit is past Connecting and reports a local IP, giving up after
      // 10 seconds of waiting.
      while (true)
      {
        if (ELJKit.ConnectionStatus != EConnectionStatus.Connecting &&
          ELJKit.GetLocalIP() != null)
        {
          break;
        }
        Thread.Sleep(10);
        if ((DateTime.UtcNow - startTime).TotalSeconds >= 10)
          break;
      }
    }

    public string GetLocalIP()
    {
      // Off the posting thread, the wake-up is posted with forceLogin true unless one is already
      // running, followed by a 100 ms pause. On the posting thread, it runs inline without force.
      if (!DalleZo.Utility.MessageQueuePoster.IsPostingThread)
      {
        if (!myInsideWakeUp)
        {
          log.debug("Trying to invoke WakeUp");
          DalleZo.Utility.MessageQueuePoster.Post(new Action<bool>(WakeUpRealKitIfNeeded), true);
          Thread.Sleep(100);
        }
        else
        {
          log.debug("Already inside WakeUp");
        }
      }
      else
      {
        WakeUpRealKitIfNeeded();
      }
      // Blocks until whichever wake-up is running has finished. The earlier pause gives the posted
      // wake-up time to set the flag before this loop reads it.
      while (myInsideWakeUp)
        Thread.Sleep(100);
      log.debug("Not InsideWakeUp anymore");

      if (ELJKit == null)
        return "";

      WaitUntilNotConnecting();
      log.debug("Not connecting anymore");

      // May still be null if the 10-second wait ran out before an IP appeared.
      return ELJKit.GetLocalIP();
    }

    public bool IsConnected()
    {
      if (ELJKit == null)
        return false;
      return ELJKit.ConnectionStatus == EConnectionStatus.Connected;
    }

    public bool IsAlternateLogin()
    {
      if (ELJKit == null)
        return false;
      return ELJKit.ConnectionStatus == EConnectionStatus.NotConnectedAltLogin;
    }

    public bool HasActiveObjects()
    {
      return myObjects.Count > 0;
    }

    #endregion

    #region ISAMLAuthenticator

    public string GetSAMLEnvironment()
    {
      // Null unless a live, Connected ELJ kit exists.
      if (ELJKit == null || ELJKit.ConnectionStatus != EConnectionStatus.Connected)
        return null;
      else
        return ELJKit.SAMLEnvironment;
    }

    /// <summary>
    /// Set while a call posted from another thread is pending. The waiting caller spins until the
    /// posted run clears it.
    /// </summary>
    bool myInsideSetSAMLConnectionInfo;
    bool myInsideSetSSOCredentials;

    public void SetSAMLConnectionInfo(Dictionary<string, object> connInfo)
    {
      // Marshals the call to the posting thread and blocks the caller, polling every 10 ms, until
      // the posted run clears the flag.
      if (!DalleZo.Utility.MessageQueuePoster.IsPostingThread)
      {
        myInsideSetSAMLConnectionInfo = true;
        DalleZo.Utility.MessageQueuePoster.Post(new Action<Dictionary<string, object>>(SetSAMLConnectionInfo), connInfo);
        while (true)
        {
          if (!myInsideSetSAMLConnectionInfo)
            break;
          Thread.Sleep(10);
        }
        return;
      }

      // Any earlier restart request is cancelled first. The two reconnect paths below set it
      // again, while the OverrideSSO exit leaves it false.
      myNeedRestart = false;
      
      if (myConnectionManager.ZephyrConnectionManager?.Input?.OverrideSSO == true)
      {
        myInsideSetSAMLConnectionInfo = false;
        return;
      }

      CommonUtility.FSSettingsManager.Instance.SaveSAMLConnectionInfo(connInfo);

      // Without a Zephyr manager or an ELJ kit, there is no live session to tear down, so the
      // manager is stopped, given the SAML info, connected and started.
      if (myConnectionManager.ZephyrConnectionManager == null || myConnectionManager.ELJConnectionManager?.Output?.Kit == null)
      {
        myNeedRestart = true;
        if (myConnectionManager?.ZephyrConnectionManager?.Output?.ZephyrHandler != null)
        {
          // When the Zephyr handler accepts the SAML parameters, its error state is cleared and it
          // reconnects before the manager restart below.
          if (myConnectionManager?.ZephyrConnectionManager?.Output?.ZephyrHandler.SetSAMLParameters(connInfo) == true)
          {
            myConnectionManager.ZephyrConnectionManager.ResetErrorStatus();
            myConnectionManager.ZephyrConnectionManager.Reconnect();
          }
        }
        myConnectionManager.Stop();

        myConnectionManager.SetSAMLConnectionInfo(connInfo);
        myConnectionManager.Connect();
        myConnectionManager.Start();
        
        CommonUtility.FSSettingsManager.Instance.FSSettings.UseICESSO = false;
        myInsideSetSAMLConnectionInfo = false;
        return;
      }

      // With a live session, the full sequence runs in this order: stop, disconnect, reinitialize,
      // apply SAML info, connect. Unlike the branch above, Start is not called.
      myNeedRestart = true;

      myConnectionManager.Stop();
      myConnectionManager.Disconnect();
      myConnectionManager.Reinitialize();
      myConnectionManager.SetSAMLConnectionInfo(connInfo);

      myConnectionManager.Connect();
      CommonUtility.FSSettingsManager.Instance.FSSettings.UseICESSO = false;
      myInsideSetSAMLConnectionInfo = false;
    }

    public void SetSSOConnectionInfo(string ssoGlobalId, string ssoEnvironment, string ssoCredentials, string remoteEnvironment )
    {
      if (!DalleZo.Utility.MessageQueuePoster.IsPostingThread)
      {
        myInsideSetSSOCredentials = true;
        DalleZo.Utility.MessageQueuePoster.Post(new Action<string, string, string, string>(SetSSOConnectionInfo), 
          ssoGlobalId, ssoEnvironment,ssoCredentials, remoteEnvironment);
        while (myInsideSetSSOCredentials)
        {
          Thread.Sleep(10);
        }
        return;
      }

      myNeedRestart = false;
      
      // SSO credentials replace any stored SAML info before the override check, so that reset also
      // happens when SSO is overridden.
      CommonUtility.FSSettingsManager.Instance.ResetSAMLConnectionInfo();

      if (myConnectionManager.ZephyrConnectionManager?.Input?.OverrideSSO == true)
      {
        myInsideSetSSOCredentials = false;
        return;
      }

      if (myConnectionManager.ZephyrConnectionManager == null || myConnectionManager.ELJConnectionManager?.Output?.Kit == null)
      {
        myNeedRestart = true;
        myConnectionManager.Stop();

        myConnectionManager.SetSSOConnectionInfo(ssoGlobalId, ssoEnvironment, ssoCredentials, remoteEnvironment);
        myConnectionManager.Connect();
        myConnectionManager.Start();
        // The settings are switched to external SSO only when the SSO manager actually reports
        // Connected after the restart.
        if (myConnectionManager?.SSOConnectionManager?.Output?.Status == SSO.Entities.Status.Connected)
        {
          CommonUtility.FSSettingsManager.Instance.FSSettings.ExternalSSOCredentials = true;
          CommonUtility.FSSettingsManager.Instance.FSSettings.SSOEnvironment = ssoEnvironment;
          CommonUtility.FSSettingsManager.Instance.FSSettings.Environment = remoteEnvironment;
          CommonUtility.FSSettingsManager.Instance.FSSettings.UseICESSO = true;
        }
        myInsideSetSSOCredentials = false;
        return;
      }
      myNeedRestart = true;

      myConnectionManager.Stop();
      myConnectionManager.Disconnect();
      myConnectionManager.Reinitialize();
      myConnectionManager.SetSSOConnectionInfo(ssoGlobalId, ssoEnvironment, ssoCredentials, remoteEnvironment);

      myConnectionManager.Connect();
      myConnectionManager.Start();

      if (myConnectionManager?.SSOConnectionManager?.Output?.Status == SSO.Entities.Status.Connected)
      {
        CommonUtility.FSSettingsManager.Instance.FSSettings.ExternalSSOCredentials = true;
        CommonUtility.FSSettingsManager.Instance.FSSettings.SSOEnvironment = ssoEnvironment;
        CommonUtility.FSSettingsManager.Instance.FSSettings.Environment = remoteEnvironment;
        CommonUtility.FSSettingsManager.Instance.FSSettings.UseICESSO = true;
      }

      myInsideSetSSOCredentials = false;
    }

    /// <summary>
    /// Set by the SSO and SAML setters when they reconnect. RestartApplicationIfNeeded acts on it.
    /// </summary>
    bool myNeedRestart;
    public void RestartApplicationIfNeeded()
    {
      // Off the posting thread, the call is only queued and returns at once without waiting.
      if(!DalleZo.Utility.MessageQueuePoster.IsPostingThread)
      {
        DalleZo.Utility.MessageQueuePoster.Post(new Action(RestartApplicationIfNeeded));
        return;
      }

      if (!myNeedRestart)
        return;

      // With external SSO credentials, the current SSO token is handed to the restarted process.
      // Otherwise null is passed.
      CommonUtility.ProcessUtility.ApplicationRestart(
        CommonUtility.FSSettingsManager.Instance.FSSettings.ExternalSSOCredentials ? 
        myConnectionManager?.SSOConnectionManager?.Output?.Token : null);
    }

    #endregion

    #region SystemHibernation

    /// <summary>
    /// Starts false, so unforced suspends, including those from the sleep timer, do nothing until
    /// SetHibernationState allows them.
    /// </summary>
    bool myAllowHibernation = false;
    public void SetHibernationState(bool allow, bool execute)
    {
      myAllowHibernation = allow;
      // Sleep happens only when both flags are true, nothing is in use and the connection is
      // awake. Allowing without executing just records the permission.
      if(myAllowHibernation & execute)
      {
        if (myObjects.Count == 0 && !(BaseKit is DummyKit))
        {
          if (myConnectionManager != null)
            myConnectionManager.FallAsleep(false);
          else
            SuspendConnection(true);
        }
      }
      else if (!myAllowHibernation)
      {
        // Disallowing hibernation also wakes the connection, through the manager when there is
        // one.
        if (myConnectionManager != null)
          myConnectionManager.WakeUp();
        else
          WakeUpRealKitIfNeeded();
      }
    }

    public bool GetHibernationState()
    {
      // True while asleep, meaning the DummyKit placeholder is the base kit.
      return myBaseKit is DummyKit;
    }

    #endregion

    #region InterestRatesFacet

    public event Action InterestRatesReady;

    public bool AreInterestReatesReady
    {
      // These interest-rate members read the locally built kit field, not the ELJKit property, so
      // a kit owned only by the connection manager is not consulted. Without a local kit they
      // return false or null.
      get { return myELJKit?.AreInterestReatesReady ?? false; }
    }
    
    public string[] AllCurrencies
    {
      get { return myELJKit?.AllCurrencies; }
    }

    public string[] AllExchanges
    {
      get { return myELJKit?.AllExchanges; }
    }

    public string DefaultCurrency
    {
      get { return myELJKit?.DefaultCurrency; }
    }

    public InterestRate GetInterestRateForCurrency(string currencyId)
    {
      return myELJKit?.GetInterestRateForCurrency(currencyId);

    }

    public InterestRate GetInterestRateForExchange(string exchange)
    {
      return myELJKit?.GetInterestRateForExchange(exchange);
    }

    public void FireInterestRatesReady()
    {
      // Raised only when FireInterestRatesReady is called; nothing in this wrapper calls it.
      InterestRatesReady?.Invoke();
    }

    #endregion
  }

}
