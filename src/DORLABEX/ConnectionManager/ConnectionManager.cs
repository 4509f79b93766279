/*
 * Runs a lazily created singleton that owns one connector per service interface and brings them up
 * in a dependency chain driven by status events. A shared ticker calls Step every STEP_INTERVAL
 * milliseconds. Each Step creates the three settings-file watchers once the configuration-file
 * service is registered, then steps every stored connector. The Zephyr settings callback starts
 * the launcher connector. The launcher status decides whether SSO is initialized, and SSO status
 * drives Zephyr, CScreen and IPA. A connected Zephyr drives ELJ and ESignal, and a market
 * subscription drives Recognition. Get creates connectors on demand through a type switch, caches
 * them in a concurrent dictionary and forwards their log and status events to this manager's
 * listeners.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common.Attributes;
using DORLABEX.Common.Processors;
using DORLABEX.Common.Services;
using DORLABEX.ConnectionManager.Common;
using DORLABEX.ConnectionManager.Common.Interfaces;
using DORLABEX.ConnectionManager.SSO;
using DORLABEX.ConnectionManager.SSO.Interfaces;
using DORLABEX.ConnectionManager.MELVORIX;
using DORLABEX.ConnectionManager.MELVORIX.Interfaces;
using DORLABEX.ConnectionManager.Launcher;
using DORLABEX.ConnectionManager.Launcher.Interfaces;
using ZephyrConnectionManager = DORLABEX.ConnectionManager.Zephyr.ZephyrConnectionManager;
using DORLABEX.ConnectionManager.Zephyr.Interfaces;
using DORLABEX.ConnectionManager.ESignal;
using DORLABEX.ConnectionManager.ESignal.Interfaces;
using DORLABEX.ConnectionManager.Recognition;
using DORLABEX.ConnectionManager.Recognition.Interfaces;
using DORLABEX.ConnectionManager.Kit;
using DORLABEX.ConnectionManager.Kit.Interfaces;
using DORLABEX.ConnectionManager.ServerInfoConfigurations;
using DORLABEX.ConnectionManager.CScreen;
using DORLABEX.ConnectionManager.IPA;
using DORLABEX.ConnectionManager.CScreen.Interfaces;
using DORLABEX.ConnectionManager.IPA.Interfaces;
using LauncherStatus = DORLABEX.ConnectionManager.Launcher.Entities.Status;
using SSOStatus = DORLABEX.ConnectionManager.SSO.Entities.Status;
using ZephyrStatus = DORLABEX.ConnectionManager.Zephyr.Entities.Status;
using ELJStatus = DORLABEX.ConnectionManager.MELVORIX.Entities.Status;

namespace DORLABEX.ConnectionManager
{
    /// <summary>
    /// Implements both connector interfaces by forwarding to the same private Get, TryGet and
    /// GetAll, so callers through either interface reach the same connector dictionary.
    /// </summary>
    public class ConnectionManager : Common.ConnectionManager,
        Interfaces.IConnector,
        Factory.IConnector
    {
        #region constructor

        /// <summary>
        /// Interval in milliseconds handed to StartTicker in the constructor; each tick ends in a
        /// call to Step.
        /// </summary>
        public const int STEP_INTERVAL = 1000;

        /// <summary>Singleton instance.</summary>
        private static readonly Lazy<ConnectionManager> _instance;

        /// <summary>True means this instance object is already initialized.</summary>
        private volatile bool _isInitialized;

        /// <summary>
        /// Worker handed to the launcher, MELVORIX, CScreen, IPA and proxy kit connectors when they
        /// are created, and disposed after all connectors in Dispose.
        /// </summary>
        private readonly IWorker _connectionProcessor;

        /// <summary>
        /// Ticker whose callback, OnStepTimer, drives Step; Dispose disposes it before the
        /// connectors.
        /// </summary>
        private SharedNodeTicker _stepTimer;

        /// <summary>
        /// Maps each requested interface type to its connector. One connector can sit under several
        /// keys, because TryGet stores a match it found by scanning under the newly asked key as
        /// well.
        /// </summary>
        private readonly ConcurrentDictionary<System.Type, IConnector> _connectionManagers;

        /// <summary>
        /// Zephyr settings object and its local service. Both stay null until Step finds the
        /// configuration-file service registered, and the null service is what limits their
        /// creation to one time.
        /// </summary>
        private volatile XLReadZephyrSettings _zephyrFileConfigurationData;
        /// <summary>
        /// Its change callback, OnZephyrFileConfigurationRpChanged, is the path by which the
        /// launcher connector is first initialized.
        /// </summary>
        private volatile ISMService _zephyrFileConfiguration;

        /// <summary>
        /// CScreen settings object and service, created once by the same null check and
        /// service-registration test as the Zephyr pair.
        /// </summary>
        private volatile XLReadCScreenSettings _cScreenFileConfigurationData;
        private volatile ISMService _cScreenFileConfiguration;

        /// <summary>
        /// IPA settings object and service, created once by the same null check and
        /// service-registration test as the Zephyr pair.
        /// </summary>
        private volatile XLReadIPASettings _ipaFileConfigurationData;
        private volatile ISMService _ipaFileConfiguration;

        /// <summary>
        /// Returns true of false if it was launcher manager connected or not. 
        /// True shows that launcher manager was connected and creates sso and zephyr managers if needed;
        /// False shows that launcher manager wasn't connected, and not creates sso and zephyr managers.
        /// Null shows that this property wasn't really initialized.
        /// OnLauncherManagerStatusChanged event fires a lot of times, but we don't need to work with it every time,
        /// we need to work with it once a status of launcher changes to a (launcher authenticated or not) to create
        /// or disconnect dependent managers. We control it with this variable.
        /// </summary>
        private bool? wasLauncherManagerConnected;

        /// <summary>
        /// Returns true of false if it was sso manager connected or not. 
        /// True shows that sso manager was connected and creates zephyr managers if needed;
        /// False shows that sso manager wasn't connected and not creates zephyr managers.
        /// Null shows that this property wasn't really initialized.
        /// OnSSOManagerStatusChanged event fires a lot of times, but we don't need to work with it every time,
        /// we need to work with it once a status of sso changes to a good (authenticated) to create or disconnect
        /// dependent zephyr manager. We control it with this variable.
        /// </summary>
        private bool? wasSSOManagerConnected;

        /// <summary>
        /// Returns true of false if it was zephyr manager connected or not. 
        /// True shows that zephyr manager was connected and creates eljkit manager if needed;
        /// False shows that zephyr manager wasn't connected and not creates eljkit manager.
        /// Null shows that this property wasn't really initialized.
        /// OnZephyrManagerStatusChanged event fires a lot of times, but we don't need to work with it every time,
        /// we need to work with it once a status of zephyr changes to a good (authenticated) to create or disconnect
        /// dependent eljkit manager. We control it with this variable.
        /// </summary>
        private bool? wasZephyrManagerConnected;

        /// <summary>
        /// Set at the end of Dispose(true), so a second disposing call does nothing.
        /// </summary>
        private volatile bool _disposedValue;

        /// <summary>
        /// Runs once, before first use of the class. It prepares the lazy singleton and changes
        /// process-wide ServicePointManager settings, which apply to every HTTP connection in the
        /// process and not only to these connectors.
        /// </summary>
        static ConnectionManager()
        {
            // The true argument makes the Lazy thread-safe, so concurrent first reads of Instance
            // build a single ConnectionManager.
            _instance = new Lazy<ConnectionManager>(() => new ConnectionManager(), true);
            System.Net.ServicePointManager.Expect100Continue = true;
            // The |= adds TLS 1.2 to the protocols already enabled instead of replacing them.
            System.Net.ServicePointManager.SecurityProtocol |= System.Net.SecurityProtocolType.Tls12;
        }

        #endregion

        #region singleton

        /// <summary>Singleton instance of <see cref="ConnectionManager"/>.</summary>
        public static ConnectionManager Instance
        {
            // The first read runs the private constructor, which starts the ticker; from then on
            // Step runs on every tick.
            get { return _instance.Value; }
        }

        /// <summary>
        /// Reports whether Instance has been read, without creating the singleton the way reading
        /// Instance would.
        /// </summary>
        public static bool IsCreated
        {
            get { return _instance.IsValueCreated; }
        }

        #endregion

        /// <summary>
        /// Set by Initialize and cleared by Deinitialize; IsConnected returns the same flag.
        /// </summary>
        protected override bool IsInitialized
        {
            get { return _isInitialized; }
        }

        #region Constructor

        /// <summary>
        /// The dictionary is assigned before the ticker starts, because every tick's Step
        /// enumerates it.
        /// </summary>
        private ConnectionManager()
        {
            _connectionManagers = new ConcurrentDictionary<System.Type, IConnector>();
            _stepTimer = SharedNode.Provider.StartTicker(OnStepTimer, STEP_INTERVAL);
            _connectionProcessor = new WorkerNode();
        }

        #endregion

        #region initialize

        /// <summary>
        /// Called by Connect and by the SSO and Zephyr handlers once their part of the chain has
        /// been handled; listeners receive this manager as the sender.
        /// </summary>
        protected override void Initialize()
        {
            _isInitialized = true;
            NotifyStatusListeners(this);
        }

        /// <summary>
        /// Puts every connector to sleep instead of disconnecting or disposing it, so they stay in
        /// the dictionary and Connect can wake them again.
        /// </summary>
        private void Deinitialize()
        {
            _isInitialized = false;

            if (_connectionManagers != null)
                foreach (IConnector connectionManager in _connectionManagers.Values)
                    connectionManager.Sleep();

            NotifyStatusListeners(this);
        }

        #endregion

        #region Timers event handler

        /// <summary>
        /// Adapts the ticker callback to the OnStep signature by wrapping the ticker in
        /// ElapsedEventArgs.
        /// </summary>
        private void OnStepTimer(SharedNodeTicker ticker)
        {
            OnStep(ticker, new ElapsedEventArgs(ticker));
        }

        private void OnStep(object sender, IElapsedEventArgs e)
        {
            // Passes the computed tick on to Step, which hands it to every connector.
            Step(e.SignalTick);
        }

        #endregion

        /// <summary>
        /// Derives the time a tick was due as one interval before the moment the args are built.
        /// </summary>
        private class ElapsedEventArgs : IElapsedEventArgs
        {
            public ElapsedEventArgs(SharedNodeTicker ticker)
            {
                // For example, with TickCount at 50000 and an interval of 1000, SignalTick is
                // 49000.
                SignalTick = System.Environment.TickCount - ticker.Interval;
                // Converts the tick to wall-clock time by offsetting from the ticker's creation.
                // With CreationTickCount 10000 and SignalTick 49000, SignalTime is
                // CreationDateTime plus 39000 ms.
                SignalTime = ticker.CreationDateTime.AddMilliseconds(SignalTick - ticker.CreationTickCount);
            }

            public int SignalTick { get; private set; }
            public System.DateTime SignalTime { get; private set; }
        }

        #region Launcher

        /// <summary>
        /// Removes the handler before Initialize and adds it back afterwards. Repeated calls
        /// therefore never stack a second handler, and no status raised during Initialize reaches
        /// this handler.
        /// </summary>
        private void InitializeLauncherManager()
        {
            ILauncherConnector launcherManager = Get<ILauncherConnector>();
            launcherManager.OnStatusChanged -= OnLauncherManagerStatusChanged;
            launcherManager.Initialize();
            launcherManager.OnStatusChanged += OnLauncherManagerStatusChanged;
        }

        private void OnLauncherManagerStatusChanged(IConnector sender)
        {
            ILauncherConnector launcherManager = Get<ILauncherConnector>();

            // && binds tighter than ||, so Connected is always handled, while LauncherNotFound and
            // Connecting are handled only while wasLauncherManagerConnected is null or
            // true. Once a handled status finds the launcher not connected, those two are ignored
            // until Connected comes again.
            if (launcherManager.Output.Status == LauncherStatus.Connected
                || launcherManager.Output.Status == LauncherStatus.LauncherNotFound && wasLauncherManagerConnected != false
                || launcherManager.Output.Status == LauncherStatus.Connecting && wasLauncherManagerConnected != false)
            {
                // Taken from IsConnected rather than from the status, so a Connected status with
                // IsConnected false still sets the latch to false.
                wasLauncherManagerConnected = launcherManager.IsConnected;

                // InitializeSSOManager returns false unless the launcher is Connected. In that
                // case Zephyr, CScreen and IPA are tried here directly; when SSO is set up, its
                // status handler starts them instead.
                if (!InitializeSSOManager())
                {
                    InitializeZephyrManager();
                    InitializeCScreenManager();
                    InitializeIPAManager();
                }

                // Remove-then-add keeps a single market subscription handler, even though this
                // branch runs on every handled launcher status.
                launcherManager.OnSubscribedToMarkets -= OnLauncherManagerSubscribedToMarkets;
                launcherManager.OnSubscribedToMarkets += OnLauncherManagerSubscribedToMarkets;
            }
        }

        /// <summary>
        /// Each market subscription event reruns the Recognition setup, which disconnects
        /// Recognition if the launcher no longer reports a subscription.
        /// </summary>
        private void OnLauncherManagerSubscribedToMarkets(object sender, ICE.Launcher.SDK.Data.MessageEventArgs e)
        {
            InitializeRecognitionManager();
        }

        /// <summary>
        /// Returns true after (re)initializing SSO from the launcher's environment, credentials,
        /// user and app key. Otherwise it disconnects any existing SSO connector and returns false.
        /// </summary>
        private bool InitializeSSOManager()
        {
            // The ?. makes a launcher without output count as not Connected.
            if (Get<ILauncherConnector>().Output?.Status == LauncherStatus.Connected)
            {
                ISSOConnector ssoManager = Get<ISSOConnector>();
                // The SSO server entry is chosen by the launcher environment's ToString value.
                ServerInfo serverInfo = ServerInfoConfigurationManager.GetServerInfo("sso", Get<ILauncherConnector>().Output.Environment.ToString());

                // Remove-then-add around Initialize keeps exactly one SSO status handler attached.
                ssoManager.OnStatusChanged -= OnSSOManagerStatusChanged;
                ssoManager.Initialize(serverInfo.Url, 
                                      Get<ILauncherConnector>().Output.Credentials,
                                      Get<ILauncherConnector>().Output.User,
                                      Get<ILauncherConnector>().Output.AppKey);
                ssoManager.OnStatusChanged += OnSSOManagerStatusChanged;
                return true;
            }

            ISSOConnector oldSSOManager;
            // TryGet is used instead of Get, so a missing SSO connector is not created just to be
            // disconnected.
            if (TryGet(out oldSSOManager))
                oldSSOManager.Disconnect();

            return false;
        }

        private void OnSSOManagerStatusChanged(IConnector sender)
        {
            ISSOConnector ssoManager = Get<ISSOConnector>();

            // Because && binds tighter than ||, Authenticated is always handled. Permissions,
            // Permissionless and Unknown are handled only while wasSSOManagerConnected is null or
            // true.
            if (ssoManager.Output.Status == SSOStatus.Authenticated
                || (ssoManager.Output.Status == SSOStatus.Permissions || ssoManager.Output.Status == SSOStatus.Permissionless
                    || ssoManager.Output.Status == SSOStatus.Unknown) && wasSSOManagerConnected != false)
            {
                wasSSOManagerConnected = ssoManager.IsConnected;

                // When Zephyr cannot be initialized, the manager marks itself initialized here.
                // When it can, OnZephyrManagerStatusChanged calls Initialize once Zephyr reports
                // Connected or Error.
                if (!InitializeZephyrManager())
                    Initialize();

                // CScreen and IPA are rerun on every handled SSO status, whatever the Zephyr
                // outcome, so each can move between the SSO token and its Default credentials.
                InitializeCScreenManager();
                InitializeIPAManager();
            }
            else if (ssoManager.Output.Status == SSOStatus.PreviousAppKeyTransition && wasSSOManagerConnected == true)
            {
                // PreviousAppKeyTransition is acted on only after SSO was seen connected. The
                // latch is refreshed and the launcher is asked to authenticate again.
                wasSSOManagerConnected = ssoManager.IsConnected;
                ILauncherConnector connectionManager = Get<ILauncherConnector>();
                connectionManager.Authenticate();
            }
        }

        /// <summary>
        /// Step calls this on every tick. It returns true only on the one call that creates the
        /// watcher, which needs the configuration-file service to be registered.
        /// </summary>
        private bool InitializeZephyrFileConfigurationReadingIfNeeded()
        {
            if (_zephyrFileConfiguration == null && ServiceProcessor.Instance.IsServiceRegistered(ServiceType.KIT_CONF_FILES_SERVICE))
            {
                _zephyrFileConfigurationData = new XLReadZephyrSettings();
                _zephyrFileConfigurationData.IsSnapshot.Set(false);
                // The change callback passed here is where the launcher connector gets started.
                _zephyrFileConfiguration = new LocalService<XLReadZephyrSettings>(_zephyrFileConfigurationData, OnZephyrFileConfigurationRpChanged);
                
                return true;
            }
            return false;
        }

        /// <summary>
        /// On a settings change, a missing or Disconnected launcher is (re)initialized, which
        /// restarts the chain. Otherwise, only a Zephyr connector that already exists is
        /// reinitialized with the new settings.
        /// </summary>
        private void OnZephyrFileConfigurationRpChanged(LocalService<XLReadZephyrSettings> svc)
        {
            ILauncherConnector connManager;
            // When TryGet fails, connManager is null, but || short-circuits before its Output is
            // read.
            if (!TryGet(out connManager) || connManager.Output.Status == LauncherStatus.Disconnected)
            {
                InitializeLauncherManager();
                return;
            }

            IZephyrConnector zephyrManager;
            if (TryGet(out zephyrManager))
            {
                InitializeZephyrManager();
            }
        }

        #endregion

        #region Zephyr

        private bool InitializeZephyrManager()
        {
            ILauncherConnector launcherManager = Get<ILauncherConnector>();
            IZephyrConnector zephyrManager;
            string userName;
            string token;
            string password;
            ServerInfo serverInfo;

            // Zephyr credentials are tried in this order: configured "Default" credentials while
            // the launcher is only Connecting, LauncherNotFound or Idle; then the SSO
            // token when the SSO grants LorreTorAuthorized; then the "Default" credentials whatever
            // the launcher status. If none applies, an existing Zephyr connector is disconnected
            // and false is returned.
            if (launcherManager.Output?.Status == LauncherStatus.Connecting ||
                launcherManager.Output?.Status == LauncherStatus.LauncherNotFound ||
                launcherManager.Output?.Status == LauncherStatus.Idle)
            {
                serverInfo = ServerInfoConfigurationManager.GetServerInfo("Zephyr", "Default");

                userName = serverInfo.Username;
                token = serverInfo.Token;
                password = serverInfo.Password;

                // Default credentials need a user name plus a token or a password. For example,
                // user "u" with an empty token and password "p" passes, while "u" with neither
                // token nor password fails.
                if (!string.IsNullOrWhiteSpace(userName) && (!string.IsNullOrWhiteSpace(token) || !string.IsNullOrWhiteSpace(password)))
                {
                    // Remove-then-add around Initialize keeps one Zephyr status handler attached,
                    // whichever branch initializes it.
                    zephyrManager = Get<IZephyrConnector>();
                    zephyrManager.OnStatusChanged -= OnZephyrManagerStatusChanged;
                    zephyrManager.Initialize(serverInfo.Url,
                                             userName, token, password, serverInfo.DeviceId, serverInfo.OtpCode, serverInfo.ProxySettings);
                    zephyrManager.OnStatusChanged += OnZephyrManagerStatusChanged;
                    return true;
                }
            }

            ISSOConnector ssoManager;
            if (TryGet(out ssoManager) && ssoManager != null && ssoManager.Output.Permissions.LorreTorAuthorized)
            {
                zephyrManager = Get<IZephyrConnector>();

                // The SSO path takes the user from the launcher and the token from SSO. It passes
                // no password and sends SSODeviceIds where the Default paths send DeviceId.
                userName = launcherManager.Output.User;
                token = ssoManager?.Output.Token;

                // The server entry comes from the launcher's environment, not from the "Default"
                // entry that the configured-credential paths use.
                serverInfo = ServerInfoConfigurationManager.GetServerInfo("Zephyr", launcherManager?.Output.Environment.ToString());

                zephyrManager.OnStatusChanged -= OnZephyrManagerStatusChanged;
                zephyrManager.Initialize(serverInfo.Url,
                                         userName, token, null, serverInfo.SSODeviceIds, serverInfo.OtpCode, serverInfo.ProxySettings);
                zephyrManager.OnStatusChanged += OnZephyrManagerStatusChanged;
                return true;
            }

            // Reached when SSO grants no Zephyr access and the first Default attempt either did
            // not apply to the launcher status or failed its credential check; the "Default" entry
            // is read again here.
            serverInfo = ServerInfoConfigurationManager.GetServerInfo("Zephyr", "Default");

            userName = serverInfo.Username;
            token = serverInfo.Token;
            password = serverInfo.Password;

            if (!string.IsNullOrWhiteSpace(userName) && (!string.IsNullOrWhiteSpace(token) || !string.IsNullOrWhiteSpace(password)))
            {
                zephyrManager = Get<IZephyrConnector>();
                zephyrManager.OnStatusChanged -= OnZephyrManagerStatusChanged;
                zephyrManager.Initialize(serverInfo.Url,
                                         userName, token, password, serverInfo.DeviceId, serverInfo.OtpCode, serverInfo.ProxySettings);
                zephyrManager.OnStatusChanged += OnZephyrManagerStatusChanged;
                return true;
            }

            // TryGet is used instead of Get, so no Zephyr connector is created only to be
            // disconnected.
            if (TryGet(out zephyrManager))
            {
                zephyrManager.Disconnect();
            }

            return false;
        }

        private void OnZephyrManagerStatusChanged(IConnector sender)
        {
            IZephyrConnector zephyrManager = Get<IZephyrConnector>();

            // && binds tighter than ||, so Connected is always handled, while Error is
            // handled only while wasZephyrManagerConnected is null or true.
            if (zephyrManager.Output.Status == ZephyrStatus.Connected
                || zephyrManager.Output.Status == ZephyrStatus.Error
                && wasZephyrManagerConnected != false)
            {
                // If IsConnected is false here, later Error statuses are ignored until Connected
                // arrives.
                wasZephyrManagerConnected = zephyrManager.IsConnected;

                // ELJ and ESignal each check Zephyr's IsConnected themselves, so after an Error
                // they disconnect rather than connect.
                InitializeELJManager();

                InitializeESignalManager();

                // Initialize runs on both Connected and Error, so listeners are notified whichever
                // way Zephyr ended.
                Initialize();
            }
        }

        /// <summary>
        /// Feeds the Zephyr session string and the init, login and session parameters to ELJ. The
        /// connection type comes from the Zephyr server entry for the launcher's environment.
        /// </summary>
        private bool InitializeELJManager()
        {
            IZephyrConnector zephyrManager = Get<IZephyrConnector>();

            if (zephyrManager.IsConnected)
            {
                IELJConnector eljManager = Get<IELJConnector>();
                // With a null Environment, the ?. hands GetServerInfo a null environment name.
                ServerInfo serverInfo = ServerInfoConfigurationManager.GetServerInfo("Zephyr", Get<ILauncherConnector>().Output.Environment?.ToString());

                // Remove-then-add around Initialize keeps one ELJ status handler attached.
                eljManager.OnStatusChanged -= OnELJManagerStatusChanged;
                eljManager.Initialize(zephyrManager.Output.SessionString, zephyrManager.Output.InitParameters,
                     zephyrManager.Output.LoginParameters, zephyrManager.Output.SessionParameters, serverInfo.ServerConnectionType);
                eljManager.OnStatusChanged += OnELJManagerStatusChanged;
                return true;
            }

            IELJConnector oldEljManager;
            if (TryGet(out oldEljManager))
            {
                oldEljManager.Disconnect();
            }

            return false;
        }

        private void OnELJManagerStatusChanged(IConnector sender)
        {
            // Each ELJ Connected status reruns InitializeZephyrManager, with the same credential
            // order described there.
            if (Get<IELJConnector>().Output.Status == ELJStatus.Connected)
            {
                InitializeZephyrManager();
            }
        }

        /// <summary>
        /// Unlike the other chained connectors, ESignal has no chain handler here; its status still
        /// reaches listeners through the forwarding handler added in CreateConnectionManager.
        /// </summary>
        private bool InitializeESignalManager()
        {
            IZephyrConnector zephyrManager = Get<IZephyrConnector>();

            if (zephyrManager.IsConnected)
            {
                IESignalConnector esignalManager = Get<IESignalConnector>();
                esignalManager.Initialize(zephyrManager.Output.InitParameters);
                return true;
            }

            IESignalConnector oldEsignalManager;
            if (TryGet(out oldEsignalManager))
            {
                oldEsignalManager.Disconnect();
            }
            return false;
        }

        #endregion

        #region Recognition

        /// <summary>
        /// Runs only while the launcher reports a market subscription.
        /// </summary>
        private bool InitializeRecognitionManager()
        {
            ILauncherConnector launcherManager = Get<ILauncherConnector>();

            if (launcherManager.Output.IsSubscribedToMarkets)
            {
                IRecognitionConnector recManager = Get<IRecognitionConnector>();
                // The quote dispatcher is cast explicitly to QuoteMessageProvider, so a dispatcher
                // of any other type throws InvalidCastException here.
                recManager.Initialize(launcherManager.Output.IsSubscribedToMarkets,
                                      launcherManager.Output.Environment,
                                      launcherManager.Output.User,
                                      (DORLABEX.Recognition.Data.QuoteMessageProvider)launcherManager.Output.QuoteDispatcher);
                return true;
            }

            IRecognitionConnector oldRecManager;
            if (TryGet(out oldRecManager))
            {
                oldRecManager.Disconnect();
            }

            return false;
        }

        #endregion

        #region CScreen

        /// <summary>
        /// Same once-only watcher setup as for Zephyr, applied to CScreen settings; Step calls it
        /// on every tick.
        /// </summary>
        private bool InitializeCScreenFileConfigurationReadingIfNeeded()
        {
            if (_cScreenFileConfiguration == null && ServiceProcessor.Instance.IsServiceRegistered(ServiceType.KIT_CONF_FILES_SERVICE))
            {
                _cScreenFileConfigurationData = new XLReadCScreenSettings();
                _cScreenFileConfigurationData.IsSnapshot.Set(false);
                _cScreenFileConfiguration = new LocalService<XLReadCScreenSettings>(_cScreenFileConfigurationData, OnCScreenFileConfigurationRpChanged);
                return true;
            }

            return false;
        }

        private void OnCScreenFileConfigurationRpChanged(LocalService<XLReadCScreenSettings> svc)
        {
            ICScreenConnector connectionManager;

            // Reacts only when a CScreen connector already exists and is not using a token; a
            // connector on an SSO token ignores settings-file changes.
            if (TryGet(out connectionManager) && !connectionManager.Input.UseToken)
            {
                InitializeCScreenManager();
            }
        }

        /// <summary>
        /// Tries the SSO token first, when SSO grants CScreen access, then Default credentials. If
        /// neither applies, it disconnects any existing CScreen connector and returns false.
        /// </summary>
        private bool InitializeCScreenManager()
        {
            ICScreenConnector cScreenManager;
            ISSOConnector ssoManager;
            string username;
            string password;
            string url;

            if (TryGet(out ssoManager))
            {
                // The ?. together with ?? false treats missing SSO output as no permission.
                if (ssoManager.Output?.Permissions.CScreenAuthorized ?? false)
                {
                    ILauncherConnector launcherManager = Get<ILauncherConnector>();
                    string userName = launcherManager.Output.User;
                    string token = ssoManager.Output.Token;
                    ServerInfo ssoServerInfo = ServerInfoConfigurationManager.GetServerInfo("CScreen", launcherManager.Output.Environment.ToString());

                    cScreenManager = Get<ICScreenConnector>();
                    // The SSO call passes true, the user and the token with a null password. The
                    // Default call below passes false, the user name and the password with a null
                    // token.
                    cScreenManager.Initialize(ssoServerInfo.Url,
                                              true, userName, token, null, false);
                    return true;
                }
            }

            ServerInfo cScreenServerInfo = ServerInfoConfigurationManager.GetServerInfo("CScreen", "Default");

            url = cScreenServerInfo.Url;
            username = cScreenServerInfo.Username;
            password = cScreenServerInfo.Password;

            // Unlike Zephyr, no token alternative is accepted: URL, user name and password must
            // all be non-blank, so an entry with an empty password is rejected.
            if (!string.IsNullOrWhiteSpace(url) && !string.IsNullOrWhiteSpace(username) && !string.IsNullOrWhiteSpace(password))
            {
                cScreenManager = Get<ICScreenConnector>();
                cScreenManager.Initialize(url, false, username, null, password, true);
                return true;
            }

            if (TryGet(out cScreenManager))
            {
                cScreenManager.Disconnect();
            }

            return false;
        }
        #endregion

        #region IPA

        /// <summary>
        /// Same once-only watcher setup as for Zephyr, applied to IPA settings.
        /// </summary>
        private bool InitializeIPAFileConfigurationReadingIfNeeded()
        {
            if (_ipaFileConfiguration == null && ServiceProcessor.Instance.IsServiceRegistered(ServiceType.KIT_CONF_FILES_SERVICE))
            {
                _ipaFileConfigurationData = new XLReadIPASettings();
                _ipaFileConfigurationData.IsSnapshot.Set(false);
                _ipaFileConfiguration = new LocalService<XLReadIPASettings>(_ipaFileConfigurationData, OnIPAFileConfigurationRpChanged);
                
                return true;
            }
            return false;
        }

        private void OnIPAFileConfigurationRpChanged(LocalService<XLReadIPASettings> svc)
        {
            IIPAConnector connectionManager;

            // As with CScreen, only an existing IPA connector that is not using a token is
            // reinitialized on a settings change.
            if (TryGet(out connectionManager) && !connectionManager.Input.UseToken)
            {
                InitializeIPAManager();
            }
        }

        /// <summary>
        /// Same order as CScreen: the SSO token when IPAAuthorized is granted, then Default
        /// credentials with all three values present, otherwise disconnection; the Initialize call
        /// here takes no trailing flag.
        /// </summary>
        private bool InitializeIPAManager()
        {
            IIPAConnector ipaManager;
            ISSOConnector ssoManager;
            string username;
            string password;
            string url;

            if (TryGet(out ssoManager))
            {
                if (ssoManager.Output?.Permissions.IPAAuthorized ?? false)
                {
                    ILauncherConnector launcherManager = Get<ILauncherConnector>();
                    string userName = launcherManager.Output.User;
                    string token = ssoManager.Output.Token;
                    ServerInfo ssoServerInfo = ServerInfoConfigurationManager.GetServerInfo("IPA", launcherManager.Output.Environment.ToString());

                    ipaManager = Get<IIPAConnector>();
                    ipaManager.Initialize(ssoServerInfo.Url,
                                          true, userName, token, null);
                    return true;
                }
            }

            ServerInfo ipaServerInfo = ServerInfoConfigurationManager.GetServerInfo("IPA", "Default");

            url = ipaServerInfo.Url;
            username = ipaServerInfo.Username;
            password = ipaServerInfo.Password;

            if (!string.IsNullOrWhiteSpace(url) && !string.IsNullOrWhiteSpace(username) && !string.IsNullOrWhiteSpace(password))
            {
                ipaManager = Get<IIPAConnector>();
                ipaManager.Initialize(url, false, username, null, password);
                return true;
            }

            if (TryGet(out ipaManager))
            {
                ipaManager.Disconnect();
            }

            return false;
        }
        #endregion

        #region IConnector implementation

        /// <summary>
        /// Reports only this manager's own initialized flag, not whether any connector is
        /// connected.
        /// </summary>
        public override bool IsConnected => _isInitialized;

        public DORLABEX.ConnectionManager.Entities.Input Input { get; } = new DORLABEX.ConnectionManager.Entities.Input();

        public DORLABEX.ConnectionManager.Entities.Output Output { get; } = new DORLABEX.ConnectionManager.Entities.Output();

        /// <summary>This event proxies all LogChanged events from all connection manager's instances</summary>
        private void OnConnectionManagerLogUpdated(IConnector sender, string message)
        {
            NotifyLogListeners(message, sender);
        }

        /// <summary>This event proxies all StatusChanged events from all connection manager's instances</summary>
        private void OnConnectionManagerStatusChanged(IConnector sender)
        {
            NotifyStatusListeners(sender);
        }

        public override void Step(int tickCount)
        {
            // Each call is a no-op once its watcher exists, so after the service appears these
            // lines cost only a null check per tick.
            InitializeZephyrFileConfigurationReadingIfNeeded();
            InitializeCScreenFileConfigurationReadingIfNeeded();
            InitializeIPAFileConfigurationReadingIfNeeded();

            // Every stored connector receives the same tick count.
            foreach (IConnector item in _connectionManagers.Values)
            {
                item.Step(tickCount);
            }
        }

        public override void Connect()
        {
            // The manager is marked initialized and its listeners notified before any connector is
            // woken.
            Initialize();

            if (_connectionManagers != null)
                foreach (IConnector connectionManager in _connectionManagers.Values)
                    connectionManager.WakeUp();
        }

        public override void WakeUp()
        {
            // Waking is the same as connecting.
            Connect();
        }

        public override void Disconnect()
        {
            // Disconnect and Sleep both only deinitialize: connectors are put to sleep but stay
            // registered, and none of them is disconnected.
            Deinitialize();
        }

        public override void Sleep()
        {
            Deinitialize();
        }

        public override string GetStatus()
        {
            // This manager exposes no status text of its own.
            return string.Empty;
        }

        private T Get<[IsInterface] T>()
        {
            Type type = typeof(T);
            T connectionManager;
            // TryGet also returns a stored connector that implements T under a different key,
            // caching it under T.
            if (TryGet(type, out connectionManager))
                return connectionManager;

            // Because the update function returns the stored value, AddOrUpdate never replaces a
            // connector that is already registered. A type no connector serves is not kept.
            IConnector created = _connectionManagers.AddOrUpdate(type, CreateConnectionManager, ReuseOrCreateConnectionManager);
            // CreateConnectionManager returns null for a type it does not know, and AddOrUpdate
            // has stored that null. It is removed here, and the caller receives null.
            if (created == null)
                _connectionManagers.TryRemove(type, out created);
            return (T)(object)created;
        }

        /// <summary>
        /// Looks up the exact key first, then scans for any connector that implements T. For
        /// example, asking for another interface that LauncherConnectionManager implements returns
        /// the launcher connector and stores it under that interface too.
        /// </summary>
        private bool TryGet<[IsInterface] T>(Type type, out T connectionManager)
        {
            IConnector value;
            if (_connectionManagers.TryGetValue(type, out value))
            {
                connectionManager = (T)value;
                return true;
            }
            // A concurrent dictionary has no defined enumeration order, so when two connectors
            // implement T, either one may be chosen.
            value = _connectionManagers.Values.FirstOrDefault(it => it is T);
            if (value != null)
            {
                _connectionManagers[type] = value;
                connectionManager = (T)value;
                return true;
            }
            connectionManager = default(T);
            return false;
        }

        /// <summary>
        /// Overload keyed by typeof(T); the IConnector constraint lets it serve the chain methods'
        /// TryGet(out x) calls.
        /// </summary>
        private bool TryGet<[IsInterface] T>(out T connectionManager) where T : IConnector
        {
            return TryGet(typeof(T), out connectionManager);
        }

        /// <summary>
        /// The explicit interface members forward to the private lookups, so callers through either
        /// interface share one set of connectors.
        /// </summary>
        T DORLABEX.ConnectionManager.Interfaces.IConnector.Get<[IsInterface] T>()
        {
            return Get<T>();
        }

        bool DORLABEX.ConnectionManager.Interfaces.IConnector.TryGet<[IsInterface] T>(out T connectionManager)
        {
            return TryGet(out connectionManager);
        }

        T DORLABEX.ConnectionManager.Factory.IConnector.Get<[IsInterface] T>()
        {
            return Get<T>();
        }

        bool DORLABEX.ConnectionManager.Factory.IConnector.TryGet<[IsInterface] T>(out T connectionManager)
        {
            return TryGet(typeof(T), out connectionManager);
        }

        public IEnumerable<IConnector> GetAll()
        {
            // Distinct removes the repeats that TryGet creates when it caches one connector under
            // several keys.
            return _connectionManagers.Values.Distinct();
        }

        IEnumerable<DORLABEX.ConnectionManager.Factory.Common.IConnector> DORLABEX.ConnectionManager.Factory.IConnector.GetAll()
        {
            // Each connector is cast to the factory's connector type; one that does not implement
            // it throws InvalidCastException when enumerated.
            return GetAll().Select(it => (DORLABEX.ConnectionManager.Factory.Common.IConnector)it);
        }

        /// <summary>
        /// Chooses the concrete connector by exact interface match, or by the requested type being
        /// assignable from the concrete class. The checks run in the order written and the first
        /// match wins.
        /// </summary>
        private IConnector CreateConnectionManager(Type type)
        {
            IConnector result = null;

            // A request for LauncherConnectionManager itself, or for any interface it implements,
            // matches here before SSO is checked.
            if (type == typeof(ILauncherConnector) || type.IsAssignableFrom(typeof(LauncherConnectionManager)))
            {
                result = new LauncherConnectionManager(_connectionProcessor, 5000, 3600000);
            }
            else if (type == typeof(ISSOConnector) || type.IsAssignableFrom(typeof(SSOConnectionManager)))
            {
                result = new SSOConnectionManager(600000);
            }
            else if (type == typeof(IZephyrConnector) || type.IsAssignableFrom(typeof(ZephyrConnectionManager)))
            {
                result = new ZephyrConnectionManager(3600000);
            }
            else if (type == typeof(IELJConnector) || type.IsAssignableFrom(typeof(MELVORIXConnectionManager)))
            {
                result = new MELVORIXConnectionManager(_connectionProcessor);
            }
            else if (type == typeof(IESignalConnector) || type.IsAssignableFrom(typeof(ESignalConnectionManager)))
            {
                result = new ESignalConnectionManager();
            }
            else if (type == typeof(IRecognitionConnector) || type.IsAssignableFrom(typeof(RecognitionConnectionManager)))
            {
                result = new RecognitionConnectionManager();
            }
            else if (type == typeof(ICScreenConnector) || type.IsAssignableFrom(typeof(CScreenConnectionManager)))
            {
                result = new CScreenConnectionManager(_connectionProcessor);
            }
            else if (type == typeof(IIPAConnector) || type.IsAssignableFrom(typeof(IPAConnectionManager)))
            {
                result = new IPAConnectionManager(_connectionProcessor);
            }
            else if (type == typeof(IKitConnector) || type.IsAssignableFrom(typeof(ProxyKitConnectionManager)))
            {
                // Building the proxy kit first gets, or creates, the ELJ connector through a
                // nested Get.
                result = new ProxyKitConnectionManager(Get<IELJConnector>(), _connectionProcessor);
            }

            // Only real connectors get the forwarding handlers, which route their log and status
            // events to this manager's listeners; Dispose detaches them again.
            if (result != null)
            {
                result.OnLogUpdated += OnConnectionManagerLogUpdated;
                result.OnStatusChanged += OnConnectionManagerStatusChanged;
            }

            return result;
        }

        private IConnector ReuseOrCreateConnectionManager(Type type, IConnector connManager)
        {
            // Returning the stored connector unchanged means a second Get for the same type reuses
            // the first instance.
            return connManager;
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// As in the base class, the connectors are torn down only when disposing: the finalizer
        /// thread has no node to unsubscribe them through.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposedValue && disposing)
            {
                // The settings services and their data objects are disposed before the ticker and
                // the connectors.
                _zephyrFileConfiguration?.Dispose();

                _zephyrFileConfigurationData?.Dispose();

                _cScreenFileConfiguration?.Dispose();

                _cScreenFileConfigurationData?.Dispose();

                _ipaFileConfiguration?.Dispose();

                _ipaFileConfigurationData?.Dispose();

                _stepTimer?.Dispose();

                // TryGet is used so that disposal never creates a connector just to unsubscribe
                // from it.
                if (TryGet(out IELJConnector eljkitConnectionManager))
                {
                    eljkitConnectionManager.OnStatusChanged -= OnELJManagerStatusChanged;
                }

                if (TryGet(out IZephyrConnector zephyrConnectionManager))
                {
                    zephyrConnectionManager.OnStatusChanged -= OnZephyrManagerStatusChanged;
                }

                if (TryGet(out ISSOConnector ssoConnectionManager))
                {
                    ssoConnectionManager.OnStatusChanged -= OnSSOManagerStatusChanged;
                }

                if (TryGet(out ILauncherConnector launcherConnectionManager))
                {
                    launcherConnectionManager.OnStatusChanged -= OnLauncherManagerStatusChanged;
                    launcherConnectionManager.OnSubscribedToMarkets -= OnLauncherManagerSubscribedToMarkets;
                }


                // After the chain handlers, the forwarding handlers are removed from each
                // connector before it is disposed, so events it raises while shutting down do not
                // reach listeners.
                if (_connectionManagers != null)
                    foreach (IConnector connectionManager in _connectionManagers.Values)
                    {
                        connectionManager.OnStatusChanged -= OnConnectionManagerStatusChanged;
                        connectionManager.OnLogUpdated -= OnConnectionManagerLogUpdated;
                        connectionManager.Dispose();
                    }

                // The worker goes last because the launcher, MELVORIX, CScreen, IPA and proxy kit
                // connectors were built with it.
                _connectionProcessor?.Dispose();

                _disposedValue = true;
            }
        }

        ~ConnectionManager()
        {
            // Passes false, so the finalizer skips every step of this class's cleanup.
            Dispose(false);
        }

        #endregion
    }
}
