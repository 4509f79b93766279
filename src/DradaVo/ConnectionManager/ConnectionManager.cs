/*
 * Coordinates a group of per-service connection managers (launcher, SSO, Zephyr, ELJ, CScreen,
 * IPA, WELSALIO, IDAPI and ZE) behind one connector, creating each one lazily from credentials and
 * server-info entries. A shared-node ticker calls Step, and Step keeps calling Connect until one
 * pass reaches the end and sets _isInitialized. After that, Step forwards every tick to the
 * sub-managers, watches launcher and SSO status changes, and puts ELJ and ZE to sleep after a
 * period without activity. Credentials come from the launcher and SSO, from SSO credentials
 * supplied directly, or from "Default" server-info entries. Per-service status objects are merged
 * into Output.ConnectionStatusCombiner, and Get<T> maps connector interface types to the matching
 * sub-manager.
 */
namespace DradaVo.ConnectionManager
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using CU.ShMem;
    using CommonUtility;
    using DORLABEX.CScreen.Interfaces;
    using DORLABEX.ConnectionManager.Factory;
    using DORLABEX.ConnectionManager.Factory.Common;
    using DORLABEX.ConnectionManager.Factory.CScreen;
    using DORLABEX.ConnectionManager.Factory.ELJ;
    using DORLABEX.ConnectionManager.Factory.ESignal;
    using DORLABEX.ConnectionManager.Factory.IDAPI;
    using DORLABEX.ConnectionManager.Factory.IPA;
    using DORLABEX.ConnectionManager.Factory.WELSALIO;
    using DORLABEX.ConnectionManager.Factory.Kit;
    using DORLABEX.ConnectionManager.Factory.Launcher;
    using DORLABEX.ConnectionManager.Factory.Recognition;
    using DORLABEX.ConnectionManager.Factory.SSO;
    using DORLABEX.ConnectionManager.Factory.Zephyr;
    using DORLABEX.Common.Attributes;
    using DORLABEX.Common.Processors;
    using DORLABEX.IPA.Interfaces;
    using EvbeRix;
    using LanriLia;
    using RenviRio;
    using Logger = RenviRio.Logger;
    using DalleZo.Avalanche.Authentication;
    using DalleZo.Utility;
    using DalleZo.Utility.NetworkProxies;
    using DradaVo.ConnectionManager.Common;
    using DradaVo.ConnectionManager.Common.Loggers;
    using DradaVo.ConnectionManager.Common.Interfaces;
    using DradaVo.ConnectionManager.Entities;
    using DradaVo.ConnectionManager.Launcher;
    using DradaVo.ConnectionManager.SSO;
    using DradaVo.ConnectionManager.Zephyr;
    using DradaVo.ConnectionManager.ELJ;
    using DradaVo.ConnectionManager.CScreen;
    using DradaVo.ConnectionManager.IPA;
    using DradaVo.ConnectionManager.WELSALIO;
    using DradaVo.ConnectionManager.IDAPI;
    using DradaVo.ConnectionManager.ZE;
    using ServerInfoConfigurations;
    using IConnector = DORLABEX.ConnectionManager.Factory.Common.IConnector;

    /// <summary>
    /// Owns every sub-manager field below and must be driven from the shared-node thread. Several
    /// public methods re-enqueue themselves there when they are called from another thread.
    /// </summary>
    public class ConnectionManager : Common.ConnectionManager, Interfaces.IConnectionManager, DORLABEX.ConnectionManager.Factory.IConnector
    {
        #region Constants

        /// <summary>
        /// Upper bound in milliseconds for the step ticker period and the starting value of
        /// _stepInterval. SetRecurringRefreshFrequency can lower the period, but when it raises it
        /// again the result is capped at this value.
        /// </summary>
        public const int MAX_STEP_INTERVAL = 1000;

        /// <summary>
        /// 180000 ms, that is 3 minutes without a Poke before Step tries FallAsleep. It is the
        /// constructor default and is stored in Input.FallAsleepTimeout.
        /// </summary>
        public const int DEFAULT_FALL_ASLEEP_INTERVAL = 180000;
        
        #endregion

        #region Fields

        /// <summary>
        /// Built once in the constructor from the settings. Connect reads credentials,
        /// environments, device, OTP and proxy options from it.
        /// </summary>
        private readonly Input _input;

        /// <summary>
        /// Holds the combined status, the kit and the data sources that Connect and the status
        /// handlers publish.
        /// </summary>
        private readonly Output _output;

        /// <summary>
        /// Last launcher status that Connect or Step acted on. It stays null until Connect first
        /// reads the launcher, and Step compares it with the live status to detect the transitions
        /// that restart the application.
        /// </summary>
        private Launcher.Entities.Status?     _launcherManagerStatus;
        private LauncherConnectionManager     _launcherConnectionManager;
        /// <summary>
        /// Last SSO status recorded. In Step, a change to null or Disconnected asks the launcher to
        /// authenticate again.
        /// </summary>
        private SSO.Entities.Status?          _ssoManagerStatus;
        private SSOConnectionManager          _ssoConnectionManager;
        private ZephyrConnectionManager       _zephyrConnectionManager;
        private ELJConnectionManager          _eljConnectionManager;
        private CScreenConnectionManager      _cScreenConnectionManager;
        private IPAConnectionManager          _ipaConnectionManager;
        private WELSALIOConnectionManager         _welsalioConnectionManager;
        private IDAPIConnectionManager        _idapiConnectionManager;
        private ZEConnectionManager           _zeConnectionManager;
        /// <summary>
        /// Null when overrideSSO is set, so the Zephyr fallback at the end of Connect then relies
        /// on the "Default" entry credentials instead.
        /// </summary>
        private Dictionary<string, object>    _SAMLConnectionInfo;
        /// <summary>
        /// Set by SetSSOConnectionInfo and cleared by SetSAMLConnectionInfo. In Connect, these
        /// received values take precedence over the matching Input values.
        /// </summary>
        private string                        _receivedGlobalId;
        private string                        _receivedSSOCredentials;
        private string                        _receivedSSOEnvironment;
        private string                        _receivedEnvironment;

        /// <summary>
        /// Set by FallAsleep and cleared by WakeUp. While it is set, Step stops stepping ELJ and
        /// ZE.
        /// </summary>
        private volatile bool _isSleeping;
        /// <summary>
        /// Stays false until a Connect pass runs to the end. Until then every Step calls Connect
        /// again instead of stepping the sub-managers.
        /// </summary>
        private volatile bool _isInitialized;

        /// <summary>
        /// Environment.TickCount in milliseconds at the last activity. Poke and FallAsleep(int)
        /// reset it, and Step compares it with Input.FallAsleepTimeout.
        /// </summary>
        private volatile int _lastTickCount = Environment.TickCount;
        /// <summary>
        /// Current step ticker period in milliseconds, applied to _stepTimer whenever it changes.
        /// </summary>
        private volatile int _stepInterval = MAX_STEP_INTERVAL;

        /// <summary>
        /// Created in Start together with the ticker, exposed as Worker, and disposed in Dispose.
        /// </summary>
        private volatile IWorker _connectionProcessor;

        /// <summary>
        /// Null until the first Start, which creates it once. Later Start and Stop calls reuse the
        /// same ticker.
        /// </summary>
        private SharedNodeTicker _stepTimer;
        private readonly Logger _logger;

        /// <summary>
        /// Created on the first accepted PostNotificationsRequest and reused after that.
        /// </summary>
        private NotificationsRequester myNotificationsRequester;

        #endregion

        #region Properties

        public Input  Input     { get { return _input; } }
        public Output Output    { get { return _output; } }

        /// <summary>
        /// These properties return null until Connect creates the matching manager, and
        /// Reinitialize sets them back to null.
        /// </summary>
        public Launcher.Interfaces.ILauncherConnectionManager   LauncherConnectionManager   { get { return _launcherConnectionManager; } }
        public SSO.Interfaces.ISSOConnectionManager             SSOConnectionManager        { get { return _ssoConnectionManager; } }
        public Zephyr.Interfaces.IZephyrConnectionManager       ZephyrConnectionManager     { get { return _zephyrConnectionManager; } }
        public ELJ.Interfaces.IELJConnectionManager             ELJConnectionManager        { get { return _eljConnectionManager; } }
        public CScreen.Interfaces.ICScreenConnectionManager     CScreenConnectionManager    { get { return _cScreenConnectionManager; } }
        public IPA.Interfaces.IIPAConnectionManager             IPAConnectionManager        { get { return _ipaConnectionManager; } }
        public WELSALIO.Interfaces.IITDSConnectionManager           WELSALIOConnectionManager       { get { return _welsalioConnectionManager; } }
        public IDAPI.Interfaces.IIDAPIConnectionManager         IDAPIConnectionManager      { get { return _idapiConnectionManager; } }
        public ZE.Interfaces.IZEConnectionManager               ZEConnectionManager         { get { return _zeConnectionManager; } }

        public bool IsInitialized { get { return _isInitialized; } }

        /// <summary>
        /// Reports the initialization flag set by Connect, not whether the individual services are
        /// live.
        /// </summary>
        public override bool IsConnected { get { return _isInitialized; } }

        /// <summary>
        /// Null until Start has been called.
        /// </summary>
        public IWorker Worker { get { return _connectionProcessor; } }

        #endregion

        #region Constructors

        /// <summary>
        /// Runs once before the first use of the class. It registers a logger with LoggerFactory
        /// for each of these types from other libraries, using the logger that GetLogger returns
        /// for that same type.
        /// </summary>
        static ConnectionManager()
        {
            LoggerFactory.RegisterLogger(typeof(DORLABEX.CScreen.Data.CSApiConnection), LoggerFactory.GetLogger(typeof(DORLABEX.CScreen.Data.CSApiConnection)));
            LoggerFactory.RegisterLogger(typeof(DORLABEX.CScreen.Data.CScreenDataSource), LoggerFactory.GetLogger(typeof(DORLABEX.CScreen.Data.CScreenDataSource)));
            LoggerFactory.RegisterLogger(typeof(DORLABEX.IPA.Data.IPADataSource), LoggerFactory.GetLogger(typeof(DORLABEX.IPA.Data.IPADataSource)));
            LoggerFactory.RegisterLogger(typeof(DORLABEX.IPA.Data.IPAAuthenticator), LoggerFactory.GetLogger(typeof(DORLABEX.IPA.Data.IPAAuthenticator)));
            LoggerFactory.RegisterLogger(typeof(ELJKit), LoggerFactory.GetLogger(typeof(ELJKit)));
            LoggerFactory.RegisterLogger(typeof(ValraTix.JalriVia), LoggerFactory.GetLogger(typeof(ValraTix.JalriVia)));
            LoggerFactory.RegisterLogger(typeof(ZephyrLoginHandler), LoggerFactory.GetLogger(typeof(ZephyrLoginHandler)));
            LoggerFactory.RegisterLogger(typeof(ZephyrHeartbeatSender), LoggerFactory.GetLogger(typeof(ZephyrHeartbeatSender)));
        }

        /// <summary>
        /// Selects which credentials go into Input. The first two branches pass the same arguments:
        /// they apply when external SSO credentials are present, or when overrideSSO is set and
        /// both a username and SSO credentials exist. Otherwise username, SSO credentials and both
        /// environments are passed as null and ExternalCredentials as false. With overrideSSO
        /// false, Connect then takes the launcher path.
        /// </summary>
        public ConnectionManager(	Dictionary<string, object>  SAMLConnectionInfo,
                                    FSSettings                  	fsSettings,
                                    CscreenSettings             	csSettings,
                                    IPASettings                 	ipaSettings,
                                    ZESettings                      zeSettings,
                                    string                      	deviceId               = null,
                                    string                      	otpCode                = null,
                                    ProxySettings               	proxySettings          = null,
                                    bool                        	overrideSSO            = false,
                                    EServerConnectionType       	connType               = default(EServerConnectionType),
                                    bool                        	useNewProtocol         = false,
                                    NetworkProxyHandler         	networkProxy           = null, 
                                    int                         	fallAsleepTimeout      = DEFAULT_FALL_ASLEEP_INTERVAL
        )
        {
            // Wraps the class logger in a ProxyLogger and registers the proxy under this type, so
            // log output from this class goes through the wrapper.
            _logger = new ProxyLogger(this, LoggerFactory.GetLogger(typeof(ConnectionManager)));
            LoggerFactory.RegisterLogger(typeof(ConnectionManager), _logger);
            // With overrideSSO set, the SAML info is dropped here. SetSAMLConnectionInfo can still
            // set it later.
            _SAMLConnectionInfo = overrideSSO ? null : SAMLConnectionInfo;

            if (fsSettings.ExternalSSOCredentials && !string.IsNullOrEmpty(fsSettings.SSOCredentials))
            {
                _input = new Input(
                    deviceId, otpCode, proxySettings, overrideSSO, connType, useNewProtocol, networkProxy,
                    fallAsleepTimeout, fsSettings.Username, fsSettings.ExternalSSOCredentials,
                    fsSettings.PreferLORRETOR,
                    fsSettings.SSOCredentials, fsSettings.Environment, fsSettings.SSOEnvironment,
                    fsSettings.WELSALIOUseSystemPrices, fsSettings.WELSALIOUseSystemBlockPrices);
            }
            else if (overrideSSO && !string.IsNullOrEmpty(fsSettings.Username) && !string.IsNullOrEmpty(fsSettings.SSOCredentials))
            {
                _input = new Input(
                    deviceId, otpCode, proxySettings, overrideSSO, connType, useNewProtocol, networkProxy,
                    fallAsleepTimeout, fsSettings.Username, fsSettings.ExternalSSOCredentials,
                    fsSettings.PreferLORRETOR,
                    fsSettings.SSOCredentials, fsSettings.Environment, fsSettings.SSOEnvironment,
                    fsSettings.WELSALIOUseSystemPrices, fsSettings.WELSALIOUseSystemBlockPrices);
            }
            else
            {
                // No usable SSO credentials: username, ExternalCredentials, SSO credentials and
                // environments are all empty. Only the device, proxy, protocol, timeout and price
                // options are kept.
                _input = new Input(
                    deviceId, otpCode, proxySettings, overrideSSO, connType, useNewProtocol, networkProxy,
                    fallAsleepTimeout, null, false, fsSettings.PreferLORRETOR, null, null, null,
                    fsSettings.WELSALIOUseSystemPrices, fsSettings.WELSALIOUseSystemBlockPrices);
            }
            // Output receives this instance.
            _output = new Output(this);
        }

        #endregion
        #region Methods

        /// <summary>
        /// Switches to SAML credentials by clearing the SSO data in Input and every received SSO
        /// value. Existing sub-managers are left as they are, so the change only affects managers
        /// that Connect creates afterwards.
        /// </summary>
        public void SetSAMLConnectionInfo(Dictionary<string, object> connInfo)
        {
            _SAMLConnectionInfo = connInfo;
            _input.ClearSSOConnectionInfo();
            _receivedGlobalId = null;
            _receivedSSOEnvironment = null;
            _receivedSSOCredentials = null;
            _receivedEnvironment = null;
        }

        /// <summary>
        /// Stores SSO values received at run time and drops the SAML info. Connect prefers these
        /// values over Input, and a non-empty ssoGlobalId or ssoCredentials also selects the direct
        /// SSO path.
        /// </summary>
        public void SetSSOConnectionInfo(string ssoGlobalId, string ssoEnvironment, string ssoCredentials, string remoteEnvironment)
        {
            _receivedGlobalId = ssoGlobalId;
            _receivedSSOEnvironment = ssoEnvironment;
            _receivedSSOCredentials = ssoCredentials;
            _receivedEnvironment = remoteEnvironment;
            _SAMLConnectionInfo = null;
        }

        /// <summary>
        /// Runs on each Step until it reaches the end. Every sub-manager is created only while its
        /// field is null, so a repeated pass reuses the managers that already exist, except for the
        /// SSO manager on the direct SSO path. A return before the end leaves _isInitialized false,
        /// so the next Step tries again.
        /// </summary>
        public override void Connect()
        {
            // Filled from the launcher and SSO outputs, or from the "Default" Zephyr entry. They
            // are read again below to decide whether the kit can be created with Zephyr
            // credentials.
            string	ssoGlobalId		= null;
            string	ssoToken		= null;
            string	ssoPassword		= null;

            // Launcher path. It applies when SSO is not overridden, no SSO credentials were
            // received and no external credentials were configured.
            if (!Input.OverrideSSO && string.IsNullOrEmpty(_receivedSSOCredentials) && !Input.ExternalCredentials)
            {
				// The launcher manager is created and connected once. Later passes only read its
				// status.
				if(_launcherConnectionManager == null)
				{
					_launcherConnectionManager = new LauncherConnectionManager(this);
					_launcherConnectionManager.OnLogUpdated += OnLogUpdatedHandler;
					_launcherConnectionManager.Connect();
				}
				
				switch (_launcherConnectionManager.Output.Status)
				{
					// These states record the status and break out of the switch. Execution then
					// continues to the "Default" fallbacks below, so a pass can finish without the
					// launcher being connected.
					case Launcher.Entities.Status.Connecting:
					case Launcher.Entities.Status.Reauthenticating:
					case Launcher.Entities.Status.Disconnecting:
						_launcherManagerStatus = _launcherConnectionManager.Output.Status;
						break;

					case Launcher.Entities.Status.Connected:
						_launcherManagerStatus = Launcher.Entities.Status.Connected;

						// The SSO manager is built from the launcher's environment, credentials
						// and app keys, with isStandalone false and a heartbeat timeout of 600000
						// ms (10 minutes).
						if (_ssoConnectionManager == null)
						{
							ServerInfoConfigurations.ServerInfo	ssoServerInfo	= ServerInfoConfigurationManager.GetServerInfo("sso", _launcherConnectionManager.Output.Environment.ToString());

							_ssoConnectionManager				= new SSOConnectionManager(
								ssoServerInfo.Url, 
								_launcherConnectionManager.Output.Credentials,
								_launcherConnectionManager.Output.AppKey,
								_launcherConnectionManager.Output.CQAppKey,
								false,
								600000);
							_ssoConnectionManager.OnLogUpdated	+= OnLogUpdatedHandler;
							_ssoConnectionManager.CQTokenChanged += OnCQTokenChanged;
							_ssoConnectionManager.Connect();

							// Notifies the launcher as the credentials source right after starting
							// SSO, whatever the resulting SSO status.
							NotifyCredentialsSourceListeners((int)ECredentialsSource.ECSLauncher);
						}
						
						// As with the launcher, Connecting and Disconnecting break out and
						// continue to the fallbacks. Any other non-Connected status returns and
						// retries on the next Step.
						switch (_ssoConnectionManager.Output.Status)
						{
							case SSO.Entities.Status.Connecting:
							case SSO.Entities.Status.Disconnecting:
								_ssoManagerStatus = _ssoConnectionManager.Output.Status;
								break;

							case SSO.Entities.Status.Connected:
								_ssoManagerStatus				= SSO.Entities.Status.Connected;
								// At most one Zephyr manager exists, so the first matching branch
								// wins, in the order ConnectFlex, LorreTor, ICERTD. For example,
								// with both ConnectFlex and LorreTor allowed, PreferLORRETOR false
								// gives the "ZephyrCF" entry and PreferLORRETOR true gives
								// "Zephyr".
								if (_ssoConnectionManager.Output.Permissions.ConnectFlexAuthorized)
								{
									if (!_ssoConnectionManager.Output.Permissions.LorreTorAuthorized || !Input.PreferLORRETOR)
									{
										ssoGlobalId	= _launcherConnectionManager.Output.User;
										ssoToken	= _ssoConnectionManager.Output.Token;
										if (_zephyrConnectionManager == null)
										{
											ServerInfoConfigurations.ServerInfo	flexConnectServerInfo		= ServerInfoConfigurationManager.GetServerInfo("ZephyrCF", _launcherConnectionManager.Output.Environment.ToString());
											_zephyrConnectionManager    = new ZephyrConnectionManager(
                                                null, false, flexConnectServerInfo.Url, true, 
												ssoGlobalId, ssoToken, null, Input.DeviceId, Input.OtpCode, Input.ProxySettings, true);
											_zephyrConnectionManager.OnLogUpdated	+= OnLogUpdatedHandler;
											_zephyrConnectionManager.Connect();
										}
									}
								}
								if (_ssoConnectionManager.Output.Permissions.LorreTorAuthorized)
								{
									ssoGlobalId = _launcherConnectionManager.Output.User;
									ssoToken    = _ssoConnectionManager.Output.Token;
									if (_zephyrConnectionManager == null)
									{
										ServerInfoConfigurations.ServerInfo	zephyrServerInfo		= ServerInfoConfigurationManager.GetServerInfo("Zephyr", _launcherConnectionManager.Output.Environment.ToString());
										_zephyrConnectionManager    = new ZephyrConnectionManager(
                                            null, false, zephyrServerInfo.Url, true, 
											ssoGlobalId, ssoToken, null, Input.DeviceId, Input.OtpCode, Input.ProxySettings);
										_zephyrConnectionManager.OnLogUpdated	+= OnLogUpdatedHandler;
										_zephyrConnectionManager.Connect();
									}
								}

								// This is a separate if in the launcher path, but the null check
								// means it builds the "ZephyrIR" manager only when neither branch
								// above did. On this path it also marks the status combiner as
								// ICERTD.
								if (_ssoConnectionManager.Output.Permissions.ICERTDAuthorized)
								{
									ssoGlobalId = _launcherConnectionManager.Output.User;
									ssoToken    = _ssoConnectionManager.Output.Token;
									if (_zephyrConnectionManager == null)
									{
										ServerInfoConfigurations.ServerInfo	zephyrServerInfo		= ServerInfoConfigurationManager.GetServerInfo("ZephyrIR", _launcherConnectionManager.Output.Environment.ToString());
										_zephyrConnectionManager    = new ZephyrConnectionManager(
                                            null, false, zephyrServerInfo.Url, true, 
											ssoGlobalId, ssoToken, null, Input.DeviceId, Input.OtpCode, Input.ProxySettings, false, true);
                                        Output.ConnectionStatusCombiner.IsICERTD = true;
										_zephyrConnectionManager.OnLogUpdated	+= OnLogUpdatedHandler;
										_zephyrConnectionManager.Connect();
									}
								}
								// The CScreen, IPA, WELSALIO and IDAPI managers use the launcher
								// user and the SSO token, and their URLs come from entries for the
								// launcher environment.
								if (_ssoConnectionManager.Output.Permissions.CScreenAuthorized)
								{
									ssoGlobalId	= _launcherConnectionManager.Output.User;
									ssoToken	= _ssoConnectionManager.Output.Token;
									if (_cScreenConnectionManager == null)
									{
										ServerInfoConfigurations.ServerInfo	cScreenServerInfo		= ServerInfoConfigurationManager.GetServerInfo("CScreen", _launcherConnectionManager.Output.Environment.ToString());
										_cScreenConnectionManager   = new CScreenConnectionManager(cScreenServerInfo.Url, true, ssoGlobalId, ssoToken, null, true);
										_cScreenConnectionManager.OnLogUpdated	+= OnLogUpdatedHandler;
										_cScreenConnectionManager.Connect();
									}
								}

								if (_ssoConnectionManager.Output.Permissions.BAAuthorized)
								{
									ssoGlobalId	= _launcherConnectionManager.Output.User;
									ssoToken	= _ssoConnectionManager.Output.Token;
									if (_ipaConnectionManager == null)
									{
										// The IPA manager is built from the "BNDLYTCS" server
										// entry.
										ServerInfoConfigurations.ServerInfo	ipaServerInfo		= ServerInfoConfigurationManager.GetServerInfo("BNDLYTCS", _launcherConnectionManager.Output.Environment.ToString());
										_ipaConnectionManager   = new IPAConnectionManager(ipaServerInfo.Url, true, ssoGlobalId, ssoToken, null);
										_ipaConnectionManager.OnLogUpdated	+= OnLogUpdatedHandler;
										_ipaConnectionManager.Connect();
									}
								}

                                if (_ssoConnectionManager.Output.Permissions.WELSALIOAuthorized)
								{
									ssoGlobalId	= _launcherConnectionManager.Output.User;
									ssoToken	= _ssoConnectionManager.Output.Token;
									if (_welsalioConnectionManager == null)
									{
										ServerInfoConfigurations.ServerInfo	welsalioServerInfo		= ServerInfoConfigurationManager.GetServerInfo("WELSALIO", _launcherConnectionManager.Output.Environment.ToString());
										// WELSALIO receives only the token plus the two
										// system-price options from Input.
										_welsalioConnectionManager   = new WELSALIOConnectionManager(welsalioServerInfo.Url, ssoToken, Input.WELSALIOIncludeSystemPrices, Input.WELSALIOIncludeBlockSystemPrices);
										_welsalioConnectionManager.OnLogUpdated	+= OnLogUpdatedHandler;
										_welsalioConnectionManager.Connect();
									}
								} 

                                if (_ssoConnectionManager.Output.Permissions.IDAPIAuthorized)
								{
									ssoGlobalId = _launcherConnectionManager.Output.User;
									ssoToken    = _ssoConnectionManager.Output.Token;
									if (_idapiConnectionManager == null)
									{
										ServerInfoConfigurations.ServerInfo	idapiServerInfo		= ServerInfoConfigurationManager.GetServerInfo("IDAPI", _launcherConnectionManager.Output.Environment.ToString());
										// IDAPI needs two URLs, one from the IDAPI entry and one
										// from the FIELDCATALOG entry of the same environment.
										ServerInfoConfigurations.ServerInfo	icecatServerInfo		= ServerInfoConfigurationManager.GetServerInfo("FIELDCATALOG", _launcherConnectionManager.Output.Environment.ToString());	

										_idapiConnectionManager    = new IDAPIConnectionManager(idapiServerInfo.Url, icecatServerInfo.Url, ssoToken);
										_idapiConnectionManager.OnLogUpdated	+= OnLogUpdatedHandler;
										_idapiConnectionManager.Connect();
									}
								}
								break;

							default:
								return;
						}
						break;

					// Any other launcher status stops the pass. It is logged when the launcher
					// process is gone, and the pass is retried on the next Step.
					default:
						if (!_launcherConnectionManager.IsRunning())
						{
							_logger.info("Launcher has been closed.");
						}
                        return;
				}
			}
            else if (!string.IsNullOrEmpty(Input.Username) || !string.IsNullOrEmpty(_receivedGlobalId) || Input.ExternalCredentials)
            {
                if (!string.IsNullOrEmpty(Input.SSOCredentials) || !string.IsNullOrEmpty(_receivedSSOCredentials))
                {
                    // Received values win over Input. The Zephyr environment falls back to the SSO
                    // environment when it is empty or when the SSO environment is "Default". For
                    // example, Environment "X" with SSOEnvironment "Default" gives "Default".
                    string remoteEnv = !string.IsNullOrEmpty(_receivedSSOEnvironment) ? _receivedSSOEnvironment : Input.SSOEnvironment;
                    string environment = !string.IsNullOrEmpty(_receivedEnvironment) ? _receivedEnvironment : Input.Environment;
                    if (string.IsNullOrEmpty(environment) || remoteEnv == "Default")
                    {
                        environment = remoteEnv;
                    }
                    if (!string.IsNullOrEmpty(Input.SSOEnvironment) || !string.IsNullOrEmpty(_receivedSSOEnvironment))
                    {
                        // Any earlier SSO manager is disconnected, disposed and rebuilt, so every
                        // pass through here while Connect is being retried starts a new SSO
                        // session.
                        if (_ssoConnectionManager != null)
                        {
                            _ssoConnectionManager.Disconnect();
                            _ssoConnectionManager.Dispose();
                            _ssoConnectionManager = null;
                        }
                        if (_ssoConnectionManager == null)
                        {
                            var ssoServerInfo = ServerInfoConfigurationManager.GetServerInfo("sso", remoteEnv);

                            // A standalone SSO manager that uses received credentials first and
                            // Input credentials otherwise, with a 600000 ms heartbeat timeout.
                            _ssoConnectionManager = new SSO.SSOConnectionManager(ssoServerInfo.Url,
                                !string.IsNullOrEmpty(_receivedSSOCredentials) ? _receivedSSOCredentials : Input.SSOCredentials,
                                appKey: "YOUR_APP_KEY", cqAppKey: "YOUR_CQ_APP_KEY", isStandalone: true,
                                heartbeatTimeout: 600000);
                            _ssoConnectionManager.OnLogUpdated += OnLogUpdatedHandler;
                            _ssoConnectionManager.CQTokenChanged += OnCQTokenChanged;
                            _ssoConnectionManager.Connect();
                            // The source is reported only when SSO is connected immediately after
                            // Connect(). DirectSSO applies with a received global id or external
                            // credentials and no override, and ConnectSSO applies in every other
                            // case.
                            if (_ssoConnectionManager.IsConnected)
                            {
                                NotifyCredentialsSourceListeners((!string.IsNullOrEmpty(_receivedGlobalId) || Input.ExternalCredentials) && !Input.OverrideSSO ? (int)ECredentialsSource.ECSDirectSSO : (int)ECredentialsSource.ECSConnectSSO);
                            }
                        }

                        // Same rules as on the launcher path: Connecting and Disconnecting
                        // continue to the fallbacks, and any other non-Connected status returns.
                        switch (_ssoConnectionManager.Output.Status)
                        {
                            case SSO.Entities.Status.Connecting:
                            case SSO.Entities.Status.Disconnecting:
                                _ssoManagerStatus = _ssoConnectionManager.Output.Status;
                                break;

                            case SSO.Entities.Status.Connected:
                                _ssoManagerStatus = SSO.Entities.Status.Connected;
                                if (_ssoConnectionManager.Output.Permissions.ConnectFlexAuthorized)
                                {
                                    if (!_ssoConnectionManager.Output.Permissions.LorreTorAuthorized || !Input.PreferLORRETOR)
                                    {
                                        // On this path, the global id comes from the SSO output
                                        // instead of the launcher.
                                        ssoGlobalId = _ssoConnectionManager.Output.SSOGlobalId;
                                        ssoToken    = _ssoConnectionManager.Output.Token;
                                        if (_zephyrConnectionManager == null)
                                        {
                                            var zephyrServerInfo = ServerInfoConfigurationManager.GetServerInfo("ZephyrCF", environment);
                                            _zephyrConnectionManager = new ZephyrConnectionManager(
                                                null, false, zephyrServerInfo.Url, true, 
											    ssoGlobalId, ssoToken, null, Input.DeviceId, Input.OtpCode, Input.ProxySettings, true);
                                            _zephyrConnectionManager.OnLogUpdated	+= OnLogUpdatedHandler;
                                            _zephyrConnectionManager.Connect();
                                        }
                                    }
                                }
                                if (_ssoConnectionManager.Output.Permissions.LorreTorAuthorized)
                                {
                                    ssoGlobalId = _ssoConnectionManager.Output.SSOGlobalId;
                                    ssoToken    = _ssoConnectionManager.Output.Token;
                                    if (_zephyrConnectionManager == null)
                                    {
                                        var zephyrServerInfo = ServerInfoConfigurationManager.GetServerInfo("Zephyr", environment);
                                        _zephyrConnectionManager = new ZephyrConnectionManager(
                                            null, false, zephyrServerInfo.Url, true, 
											ssoGlobalId, ssoToken, null, Input.DeviceId, Input.OtpCode, Input.ProxySettings);
                                        _zephyrConnectionManager.OnLogUpdated	+= OnLogUpdatedHandler;
                                        _zephyrConnectionManager.Connect();
                                    }
                                }
                                else if (_ssoConnectionManager.Output.Permissions.ICERTDAuthorized)
                                {
                                    ssoGlobalId = _ssoConnectionManager.Output.SSOGlobalId;
                                    ssoToken    = _ssoConnectionManager.Output.Token;
                                    if (_zephyrConnectionManager == null)
                                    {
                                        var zephyrServerInfo = ServerInfoConfigurationManager.GetServerInfo("ZephyrIR", environment);
                                        _zephyrConnectionManager = new ZephyrConnectionManager(
                                            null, false, zephyrServerInfo.Url, true, 
											ssoGlobalId, ssoToken, null, Input.DeviceId, Input.OtpCode, Input.ProxySettings, false, true);
                                        _zephyrConnectionManager.OnLogUpdated	+= OnLogUpdatedHandler;
                                        _zephyrConnectionManager.Connect();
                                    }
                                }
                                // The service managers below use the SSO environment (remoteEnv).
                                // ssoGlobalId holds whatever a Zephyr branch above set, or null if
                                // none of them ran.
                                if (_ssoConnectionManager.Output.Permissions.CScreenAuthorized)
                                {
                                    ssoToken = _ssoConnectionManager.Output.Token;
                                    if (_cScreenConnectionManager == null)
                                    {
                                        var cScreenServerInfo = ServerInfoConfigurationManager.GetServerInfo("CScreen", remoteEnv);
                                        _cScreenConnectionManager = new CScreenConnectionManager(cScreenServerInfo.Url, true, ssoGlobalId, ssoToken, null, true);
                                        _cScreenConnectionManager.OnLogUpdated	+= OnLogUpdatedHandler;
                                        _cScreenConnectionManager.Connect();
                                    }
                                }
                                if (_ssoConnectionManager.Output.Permissions.BAAuthorized)
                                {
                                    ssoToken = _ssoConnectionManager.Output.Token;
                                    if (_ipaConnectionManager == null)
                                    {
                                        var ipaServerInfo   = ServerInfoConfigurationManager.GetServerInfo("BNDLYTCS", remoteEnv);
                                        _ipaConnectionManager = new IPAConnectionManager(ipaServerInfo.Url, true, ssoGlobalId, ssoToken, null);
                                        _ipaConnectionManager.OnLogUpdated	+= OnLogUpdatedHandler;
                                        _ipaConnectionManager.Connect();
                                    }
                                }
                                if (_ssoConnectionManager.Output.Permissions.WELSALIOAuthorized)
                                {
                                    ssoToken = _ssoConnectionManager.Output.Token;
                                    if (_welsalioConnectionManager == null)
                                    {
                                        var welsalioServerInfo   = ServerInfoConfigurationManager.GetServerInfo("WELSALIO", remoteEnv);
                                        _welsalioConnectionManager = new WELSALIOConnectionManager(welsalioServerInfo.Url, ssoToken, Input.WELSALIOIncludeSystemPrices, Input.WELSALIOIncludeBlockSystemPrices);
                                        _welsalioConnectionManager.OnLogUpdated	+= OnLogUpdatedHandler;
                                        _welsalioConnectionManager.Connect();
                                    }
                                }
                                if (_ssoConnectionManager.Output.Permissions.IDAPIAuthorized)
                                {
                                    ssoToken = _ssoConnectionManager.Output.Token;
                                    if (_idapiConnectionManager == null)
                                    {
                                        var idapiServerInfo   = ServerInfoConfigurationManager.GetServerInfo("IDAPI", remoteEnv);
                                        var fieldcaltalog     = ServerInfoConfigurationManager.GetServerInfo("FIELDCATALOG", remoteEnv);
                                        _idapiConnectionManager = new IDAPIConnectionManager(idapiServerInfo.Url, fieldcaltalog.Url, ssoToken);
                                        _idapiConnectionManager.OnLogUpdated	+= OnLogUpdatedHandler;
                                        _idapiConnectionManager.Connect();
                                    }
                                }
                                break;

                            default:
                                return;
                        }
                    }
                }
            }
			// Read on every pass. It serves the fallback below and the kit credential check once
			// Zephyr is connected.
			var ssoZephyrServerInfo = ServerInfoConfigurationManager.GetServerInfo("Zephyr", "Default");
			if (_zephyrConnectionManager == null)
			{
				// These values overwrite any global id and token taken from the launcher or SSO,
				// but only when no Zephyr manager exists yet.
				ssoGlobalId  = ssoZephyrServerInfo.Username;
				ssoToken     = ssoZephyrServerInfo.Token;
				ssoPassword  = ssoZephyrServerInfo.Password;
				// && binds tighter than ||. The condition is either SAML info present without
				// override, or a "Default" username together with a token or a password. For
				// example, username "u", no token and password "p" is enough even without SAML
				// info.
				if (_SAMLConnectionInfo != null && !Input.OverrideSSO || !string.IsNullOrWhiteSpace(ssoGlobalId) && (!string.IsNullOrWhiteSpace(ssoToken) || !string.IsNullOrWhiteSpace(ssoPassword)))
				{
					_zephyrConnectionManager    = new ZephyrConnectionManager(_SAMLConnectionInfo, Input.OverrideSSO, ssoZephyrServerInfo.Url, ssoZephyrServerInfo.UseToken, ssoGlobalId, ssoToken, ssoPassword, Input.DeviceId, Input.OtpCode, Input.ProxySettings);
					_zephyrConnectionManager.OnLogUpdated   += OnLogUpdatedHandler;
					_zephyrConnectionManager.Connect();
					// Direct when SSO is overridden, Connect otherwise.
					NotifyCredentialsSourceListeners(Input.OverrideSSO ? (int)ECredentialsSource.ECSDirect : (int)ECredentialsSource.ECSConnect);
				}
			}

			// Fallback CScreen login from the "Default" entry, using username and password, with
			// no token and false as the second argument. It needs all three values to be
			// non-blank.
			if (_cScreenConnectionManager == null)
			{
				var cScreenServerInfo = ServerInfoConfigurationManager.GetServerInfo("CScreen", "Default");
				string	cScreenURL		= cScreenServerInfo.Url;
				string	cScreenUsername	= cScreenServerInfo.Username;
				string	cScreenPassword	= cScreenServerInfo.Password;
				if (!string.IsNullOrWhiteSpace(cScreenURL) && !string.IsNullOrWhiteSpace(cScreenUsername) && !string.IsNullOrWhiteSpace(cScreenPassword))
				{
					_cScreenConnectionManager   = new CScreenConnectionManager(cScreenURL, false, cScreenUsername, null, cScreenPassword, true);
					_cScreenConnectionManager.OnLogUpdated  += OnLogUpdatedHandler;
					_cScreenConnectionManager.Connect();
				}
			}

            // Statuses other than Connected and FailedToConnect fall through to the rest of the
            // pass unchanged.
            if (_zephyrConnectionManager != null)
			{
                switch (_zephyrConnectionManager.Output.Status)
                {
                    case Zephyr.Entities.Status.Connected:
                        // ELJ is built once Zephyr is connected. It receives the launcher,
                        // WELSALIO and IDAPI managers that exist at this moment, which includes
                        // any created earlier in this same pass.
                        if (_eljConnectionManager == null)
                        {
                            // The launcher, WELSALIO, IDAPI and CQ connector are passed as they are
                            // and may be null on some paths.
                            _eljConnectionManager   = new ELJConnectionManager(_zephyrConnectionManager, Input.ConnectionType, Input.UseNewProtocol, _launcherConnectionManager, _welsalioConnectionManager, _idapiConnectionManager, _ssoConnectionManager?.Output?.CQConnector);
                            _eljConnectionManager.OnLogUpdated  += OnLogUpdatedHandler;
                            // Kit changes from ELJ are forwarded to Output.Kit through
                            // OnKitChangedHandler.
                            _eljConnectionManager.KitChanged    += OnKitChangedHandler;
                            _eljConnectionManager.Connect();
                        }

                        if (_zeConnectionManager == null)
                        {
                            var welriViaInfo	= ServerInfoConfigurationManager.GetServerInfo("ZE", "Default");
                            string	zeURL		= welriViaInfo.Url;
                            string	zeUsername	= welriViaInfo.Username;
                            string	zePassword	= welriViaInfo.Password;
                            if (!string.IsNullOrWhiteSpace(zeURL) && !string.IsNullOrWhiteSpace(zeUsername) && !string.IsNullOrWhiteSpace(zePassword))
                            {
                                // ZE starts only when the "Default" ZE entry has a URL, username
                                // and password and the user has the ZE enablement. A
                                // missing auth handler counts as not enabled.
                                if (_zephyrConnectionManager.Output.AuthHandler?.GetBoolEnablementFor(EnablementsCategories.ECZE) ?? false)
                                {
                                    // The ZE manager is built on top of the connected Zephyr
                                    // manager and uses the network proxy from Input.
                                    _zeConnectionManager    = new ZEConnectionManager(_zephyrConnectionManager, zeURL, welriViaInfo.ClientID, zeUsername, zePassword, Input.NetworkProxy);
                                    _zeConnectionManager.OnLogUpdated	+= OnLogUpdatedHandler;
                                    _zeConnectionManager.Connect();
                                }
                            }
                        }

                        // Early kit creation. It is tried only when a global id and a token or
                        // password are known, with the "Default" entry filling in any value that
                        // is still null.
                        if (Output.Kit == null)
                        {
                            if (!string.IsNullOrWhiteSpace(ssoGlobalId ?? ssoZephyrServerInfo.Username))
                            {
                                if (!string.IsNullOrWhiteSpace(ssoToken ?? ssoZephyrServerInfo.Token) || !string.IsNullOrWhiteSpace(ssoPassword ?? ssoZephyrServerInfo.Password))
                                {
                                    Output.Kit				= new FSPKit(this, _eljConnectionManager?.Output?.Kit, _zeConnectionManager?.Output?.Kit)
                                                              {
                                                                  AutoConnect   = true
                                                              };
                                    // The kit's ConnectFlex and ICERTD flags are copied from the
                                    // Zephyr input, and each is false when that input is missing.
                                    Output.Kit.IsConnectFlex= _zephyrConnectionManager?.Input?.IsConnectFlex ?? false;
                                    Output.Kit.IsICERTD		= _zephyrConnectionManager?.Input?.IsICERTD ?? false;
                                }
                            }
                        }
                        break;

                    // A failed connection is retried and Connect returns early, so the
                    // remaining setup waits for a later Step.
                    case Zephyr.Entities.Status.FailedToConnect:
                        _zephyrConnectionManager.Reconnect();
                        return;
				}
			}

            if (_cScreenConnectionManager != null)
			{
				// The handler is also called once right away, with -1 when there is no status yet.
				// This seeds the combiner with any status that already exists before an event
				// fires.
				_cScreenConnectionManager.OnStatusChanged += OnCScreenConnectionStatusChanged;
                IConnectionStatus status = _cScreenConnectionManager.Output?.Status;
                OnCScreenConnectionStatusChanged(_cScreenConnectionManager, (int?)status?.ConnectionStatus ?? -1);
                // The status object doubles as the data source. The as cast yields null when it
                // does not implement ICScreenDataSource.
                Output.CScreenDataSource = _cScreenConnectionManager.Output?.Status as ICScreenDataSource;
			}
            
            if (_ipaConnectionManager != null)
			{
				// IPA, WELSALIO and IDAPI are wired the same way as CScreen, but their data
				// sources come from Output.DataSource.
				_ipaConnectionManager.OnStatusChanged += OnIPAConnectionStatusChanged;
                IConnectionStatus status = _ipaConnectionManager.Output?.Status;
                OnIPAConnectionStatusChanged(_ipaConnectionManager, (int?)status?.ConnectionStatus ?? -1);
                Output.IPADataSource = _ipaConnectionManager.Output.DataSource;
			}
   
            if (_welsalioConnectionManager != null)
			{
				_welsalioConnectionManager.OnStatusChanged += OnWELSALIOConnectionStatusChanged;
                IConnectionStatus status = _welsalioConnectionManager.Output?.Status;
                OnWELSALIOConnectionStatusChanged(_welsalioConnectionManager, (int?)status?.ConnectionStatus ?? -1);
                Output.WELSALIODataSource = _welsalioConnectionManager.Output.DataSource;
			}

			if (_idapiConnectionManager != null)
			{
				_idapiConnectionManager.OnStatusChanged += OnIDAPIConnectionStatusChanged;
                IConnectionStatus status = _idapiConnectionManager.Output?.Status;
                OnIDAPIConnectionStatusChanged(_idapiConnectionManager, (int?)status?.ConnectionStatus ?? -1);
                Output.IDAPIDataSource = _idapiConnectionManager.Output.DataSource;
			}

            // Ensures a kit exists once the pass completes, even when no ELJ or ZE kit was
            // available to pass in.
            if (Output.Kit == null)
            {
                Output.Kit				= new FSPKit(this, _eljConnectionManager?.Output?.Kit, _zeConnectionManager?.Output?.Kit)
                                          {
                                              AutoConnect   = true
                                          };
            }
			// Marks the pass complete so Step switches from Connect to normal stepping, then
			// publishes the combined status.
			_isInitialized			= true;
			NotifyStatusListeners((int)Output.Status);
        }

        /// <summary>
        /// Only drops the references. Nothing is disconnected, disposed or unsubscribed, and
        /// _isInitialized, the recorded statuses and Output.Kit are left unchanged, so Step will
        /// not rebuild the managers by itself and Connect has to be called.
        /// </summary>
        public void Reinitialize()
        {
            _launcherConnectionManager = null;
            _ssoConnectionManager = null;
            _zephyrConnectionManager = null;
            _eljConnectionManager = null;
            _cScreenConnectionManager = null;
            _zeConnectionManager = null;
            _ipaConnectionManager = null;
            _welsalioConnectionManager = null;
            _idapiConnectionManager = null;
        }

        /// <summary>
        /// Re-enqueues itself onto the shared-node thread when it is called elsewhere. On that
        /// thread it creates the kit if none exists.
        /// </summary>
        public void CreateWSListener()
        {
            if (!SharedNode.Provider.IsNodeThread)
            {
                SharedNode.Provider.Enqueue(CreateWSListener);
                return;
            }

            if (Output.Kit == null)
            {
                Output.Kit				= new FSPKit(this, _eljConnectionManager?.Output?.Kit, _zeConnectionManager?.Output?.Kit)
                                          {
                                              AutoConnect   = true
                                          };
            }
        }
        /// <summary>
        /// Runs on the shared-node thread. It disconnects every status in the combiner, disposes
        /// and clears the kit, stops listening to CScreen status, and then disconnects each
        /// existing sub-manager. The manager references and _isInitialized are kept.
        /// </summary>
        public override void Disconnect()
        {
            if (!SharedNode.Provider.IsNodeThread)
            {
                SharedNode.Provider.Enqueue(Disconnect);
                return;
            }

            Output.ConnectionStatusCombiner?.DisconectAll();
            Output.Kit?.Dispose();
            Output.Kit = null;

            if (_cScreenConnectionManager != null)
			{
				_cScreenConnectionManager.OnStatusChanged -= OnCScreenConnectionStatusChanged;
			}
            _launcherConnectionManager?.Disconnect();
            _ssoConnectionManager?.Disconnect();
            _zephyrConnectionManager?.Disconnect();
            _eljConnectionManager?.Disconnect();
            _cScreenConnectionManager?.Disconnect();
            _zeConnectionManager?.Disconnect();
            _ipaConnectionManager?.Disconnect();
            _welsalioConnectionManager?.Disconnect();
            _idapiConnectionManager?.Disconnect();
        }

		/// <summary>
		/// Both status texts come from the combiner and are null when there is none.
		/// </summary>
		public override string GetStatus()
		{
            return Output.ConnectionStatusCombiner?.ConnectionStatusString;
		}

		public override string GetStatusDescription()
		{
            return Output.ConnectionStatusCombiner?.ConnectionStatusDescription;
		}

		/// <summary>
		/// Forwards the frequency to CScreen. When CScreen auto-refresh is off, the step ticker
		/// follows the frequency so that Step runs often enough. For example, from 1000: a
		/// frequency of 250 sets 250, a later 600 gives Math.Min(600, 1000) = 600, and 5000 gives
		/// 1000. A null CScreen Input changes nothing.
		/// </summary>
		public void SetRecurringRefreshFrequency(int recurringRefreshFrequency)
		{
            // The field is copied into a local so that the null check and the calls below all use
            // the same instance.
            var cScreenConnectionManager = _cScreenConnectionManager;

            if (cScreenConnectionManager == null)
            {
                return;
            }

            cScreenConnectionManager.SetRecurringRefreshFrequency(recurringRefreshFrequency);
            if (cScreenConnectionManager.Input?.AutoRefreshEnabled == false)
			{
                // Zero or negative frequencies also pass this test and go to the ticker unchanged.
                if (recurringRefreshFrequency < _stepInterval)
                {
					_stepInterval			= recurringRefreshFrequency;
                    var stepTimer           = _stepTimer;
                    if (stepTimer != null) { stepTimer.Interval = _stepInterval; }
                }
                else if (_stepInterval != MAX_STEP_INTERVAL && recurringRefreshFrequency > _stepInterval)
                {
					_stepInterval			= Math.Min(recurringRefreshFrequency, MAX_STEP_INTERVAL);
                    var stepTimer           = _stepTimer;
                    if (stepTimer != null) { stepTimer.Interval = _stepInterval; }
                }
			}
		}

        /// <summary>
        /// The first call creates the worker and starts the ticker at the current _stepInterval.
        /// Later calls restart the existing ticker after Stop.
        /// </summary>
        public void Start()
        {
            if (_stepTimer == null)
            {
                _connectionProcessor = new WorkerNode();
                _stepTimer		    = SharedNode.Provider.StartTicker(OnStepTickerTick, _stepInterval);
            }
            _stepTimer?.Start();
        }

        public void Stop()
        {
            _stepTimer?.Stop();
        }

        /// <summary>
        /// Records activity now, which pushes the next FallAsleep attempt a full timeout away.
        /// </summary>
        public void Poke()
        {
            _lastTickCount = Environment.TickCount;
        }

        /// <summary>
        /// A void wrapper that is queued when WakeUp is called from another thread.
        /// </summary>
        private void delayedWakeUp()
        {
            WakeUp();
        }

        /// <summary>
        /// Returns true both when it wakes the connections and when they were already awake.
        /// </summary>
        public bool WakeUp()
        {
            return WakeUp(false);
        }

        /// <summary>
        /// From another thread, it queues the wake-up and returns false immediately. Awake already:
        /// returns the inverse of negativeIfConnected. Asleep: Zephyr is reconnected first, then
        /// ELJ is connected and woken, then ZE is connected, and finally the kit resumes.
        /// _lastTickCount is left unchanged.
        /// </summary>
        public bool WakeUp(bool negativeIfConnected)
        {
            if (!SharedNode.Provider.IsNodeThread)
            {
                _logger.warn("WakeUp from a different thread");
                Trace.WriteLine("WakeUp from a different thread");
                SharedNode.Provider.Enqueue(delayedWakeUp);
                return false;
            }
            if (!_isSleeping)
			{
				return !negativeIfConnected;
			}
			_isSleeping	= false;

			_zephyrConnectionManager?.Reconnect();

            var eljConnectionManager = _eljConnectionManager;
            if (eljConnectionManager != null)			
			{
			    _logger.info("eljConnectionManager.WakeUp()");
                eljConnectionManager.Connect();
                eljConnectionManager.WakeUp();
			}
            _zeConnectionManager?.Connect();
            
			Output.Kit?.ResumeConnection();
            NotifyStatusListeners((int)Output.Status);

			return true;
        }

        private void delayedFallAsleep(bool force)
        {
            FallAsleep(force);
        }
        /// <summary>
        /// From another thread, it queues the call and reports true before anything happens. On the
        /// node thread, the flag is set before the kit is asked to suspend and is cleared again if
        /// the kit refuses or is null. Only after a successful suspend are ELJ and ZE put to sleep
        /// and disconnected. The result is the sleep state afterwards, so true when already asleep.
        /// </summary>
        public bool FallAsleep(bool force = false)
        {
            if (!SharedNode.Provider.IsNodeThread)
            {
                SharedNode.Provider.Enqueue(delayedFallAsleep, force);
                return true;
            }
            if (!_isSleeping)
            {
                _isSleeping		= true;
                if (Output.Kit?.SuspendConnectionAndNotify(force) ?? false)
                {
                    var eljConnectionManager = _eljConnectionManager;
                    if (eljConnectionManager != null)
                    {
                        eljConnectionManager.Sleep();
                        eljConnectionManager.Disconnect();
                    }
                    _zeConnectionManager?.Disconnect();
				
                    NotifyStatusListeners((int)Output.Status);
                }
                else
                {
                    _isSleeping = false;
                }
            }
            return _isSleeping;
        }

        private void delayedFallAsleep(int tickCount)
        {
            FallAsleep(tickCount);
        }

        /// <summary>
        /// Stores tickCount as the last activity before trying to sleep. When the kit refuses, Step
        /// therefore waits another full timeout before the next try. For example, a refusal at tick
        /// 500000 with the default 180000 next tries at 680000.
        /// </summary>
        public bool FallAsleep(int tickCount)
        {
            if (!SharedNode.Provider.IsNodeThread)
            {
                SharedNode.Provider.Enqueue(delayedFallAsleep, tickCount);
                return true;
            }
            _lastTickCount = tickCount;
            return FallAsleep(false);
        }

        /// <summary>
        /// Before initialization, each tick only runs Connect. After that, launcher and SSO are
        /// stepped with their transition checks, then Zephyr, CScreen, IPA and WELSALIO, then the
        /// sleep check, and ELJ and ZE last. IDAPI is not stepped here.
        /// </summary>
        public override void Step(int tickCount)
		{
			if (!_isInitialized)
			{
				Connect();
				return;
			}

			// Only these transitions restart the application: Connected to Disconnecting (unless
			// the combiner reports NoCredentials or NotConnectedStandingBy), Disconnecting to
			// Connecting, and Connecting to Connected. Any other change leaves the recorded status
			// as it was, and it is compared again on the next tick.
			if (_launcherConnectionManager != null)
			{
				_launcherConnectionManager.Step(tickCount);

				if (_launcherManagerStatus != _launcherConnectionManager.Output.Status)
				{
					switch (_launcherConnectionManager.Output.Status)
					{
						case Launcher.Entities.Status.Disconnecting:
							if (_launcherManagerStatus == Launcher.Entities.Status.Connected)
							{
								_launcherManagerStatus	= Launcher.Entities.Status.Disconnecting;
								// When the combiner is null, both comparisons are false and the
								// restart goes ahead.
								if (!(Output.ConnectionStatusCombiner?.ConnectionStatus == EConnectionStatus.NoCredentials || Output.ConnectionStatusCombiner?.ConnectionStatus == EConnectionStatus.NotConnectedStandingBy))
								{
									_logger.warn(string.Format("Publisher will restart. Reason: {0}.", "Launcher has been disconnected"));
									// The log is flushed before the restart so that the reason is
									// written out.
									_logger.Flush();
									ProcessUtility.ApplicationRestart();
								}
							}
							break;

						case Launcher.Entities.Status.Connecting:
							if (_launcherManagerStatus == Launcher.Entities.Status.Disconnecting)
							{
								_launcherManagerStatus = Launcher.Entities.Status.Connecting;
								_logger.warn(string.Format("Publisher will restart. Reason: {0}.", "Launcher has been started"));
								_logger.Flush();
								ProcessUtility.ApplicationRestart();
							}
							break;
								
						case Launcher.Entities.Status.Connected:
							if (_launcherManagerStatus == Launcher.Entities.Status.Connecting)
							{
								_launcherManagerStatus	= Launcher.Entities.Status.Connected;
								_logger.warn(string.Format("Publisher will restart. Reason: {0}.", "Launcher has been re-authenticated"));
								_logger.Flush();
								ProcessUtility.ApplicationRestart();
							}
							break;
					}
				}
			}
			
			if (_ssoConnectionManager != null)
			{
				_ssoConnectionManager.Step(tickCount);

				// Every SSO change is recorded. A change to null or Disconnected makes the
				// launcher, if there is one, authenticate again.
				if (_ssoManagerStatus != _ssoConnectionManager.Output.Status)
				{
					_ssoManagerStatus = _ssoConnectionManager.Output.Status;
					switch (_ssoManagerStatus)
					{
						case null:
						case SSO.Entities.Status.Disconnected:
							_launcherConnectionManager?.Authenticate();
							break;
					}
				}
			}

			_zephyrConnectionManager?.Step(tickCount);
			_cScreenConnectionManager?.Step(tickCount);
			_ipaConnectionManager?.Step(tickCount);
			_welsalioConnectionManager?.Step(tickCount);

			// Zephyr, CScreen, IPA and WELSALIO above keep stepping while asleep. ELJ and ZE below are
			// stepped only while awake, because FallAsleep disconnects them.
			if (_isSleeping)
			{
				return;
			}

			// A connected kit with active objects counts as activity on every tick, so sleep
			// cannot start while those objects exist.
			if (Output?.Kit?.IsConnected() == true && Output.Kit.HasActiveObjects())
			{
				Poke();
			}

			// FallAsleep runs only after the timeout has elapsed. For example, last activity at
			// 1000 with a 180000 timeout triggers at tick 181000 or later. A successful sleep ends
			// the step, and a refusal resets the activity time and steps ELJ and ZE as usual.
			if (_lastTickCount + Input.FallAsleepTimeout <= tickCount && FallAsleep(tickCount))
			{
				return;
			}

			_eljConnectionManager?.Step(tickCount);
			_zeConnectionManager?.Step(tickCount);
		}

		/// <summary>
		/// Returns a URI only while SSO is connected. The environment is taken from the launcher,
		/// otherwise from the received SSO environment, otherwise from Input. It then looks up that
		/// environment's "Zephyr" entry. A malformed URL string makes the Uri constructor throw.
		/// </summary>
		public Uri GetSSONotificationsURL()
		{
			if (_ssoConnectionManager?.Output?.Status == SSO.Entities.Status.Connected)
			{
                string environment = LauncherConnectionManager?.Output?.Environment.ToString();

                if (string.IsNullOrWhiteSpace(environment))
				{
					environment = !string.IsNullOrEmpty(_receivedSSOEnvironment) ? _receivedSSOEnvironment : Input.SSOEnvironment;
				}

				if (string.IsNullOrWhiteSpace(environment))
				{
					return null;
				}

				var ssoServerInfo = ServerInfoConfigurationManager.GetServerInfo("Zephyr", environment);
				if (ssoServerInfo != null && !string.IsNullOrWhiteSpace(ssoServerInfo.Url))
				{
					return new Uri(ssoServerInfo.Url);
				}
			}
			return null;
		}

		/// <summary>
		/// Accepted when either Zephyr or SSO is connected. Otherwise the callback is posted with
		/// -1, null and "Not Connected", and -1 is returned. The requester is created on the first
		/// accepted call and reused after that.
		/// </summary>
		public int PostNotificationsRequest(Dictionary<string, object> options, Action<int, string, string> callback)
        {
            if (_zephyrConnectionManager?.Output?.Status != Zephyr.Entities.Status.Connected
                && _ssoConnectionManager?.Output?.Status != SSO.Entities.Status.Connected)
            {
                MessageQueuePoster.Post((Delegate)callback, -1, null, "Not Connected");
                return -1;
            }
            if (myNotificationsRequester == null)
            {
                myNotificationsRequester = new NotificationsRequester(this);
            }
            return myNotificationsRequester.PostRequest(options, callback);
        }

        /// <summary>
        /// False when no requester was ever created or when it reports that the cancel failed.
        /// </summary>
        public bool CancelNotificationsRequest(int notificationId)
        {
            return myNotificationsRequester?.CancelRequest(notificationId) == true;
        }

		#endregion

		#region Event Handlers

        /// <summary>
        /// The CScreen status object most recently added to the combiner. Status changes are
        /// detected by reference, so a new object replaces the old one in the combiner and triggers
        /// a notification, while the same object does nothing.
        /// </summary>
        private IConnectionStatus prevCScreenConnectionStatus;
		private void OnCScreenConnectionStatusChanged(Common.Interfaces.IConnectionManager sender, int statusId)
		{
            IConnectionStatus    cScreenConnectionStatus = _cScreenConnectionManager.Output.Status;

            if (!ReferenceEquals(prevCScreenConnectionStatus, cScreenConnectionStatus))
            {
                bool needUpdate = false;
                if (prevCScreenConnectionStatus != null)
                {
                    Output.ConnectionStatusCombiner.RemoveConnectionStatus(prevCScreenConnectionStatus);
                    needUpdate = true;
                }
                if (cScreenConnectionStatus != null)
                {
                    Output.ConnectionStatusCombiner.AddConnectionStatus(cScreenConnectionStatus);
                    prevCScreenConnectionStatus = cScreenConnectionStatus;
                    needUpdate = true;
                }
                if (needUpdate)
                {
				    NotifyStatusListeners((int)Output.Status);
                }
            }
		}

        private IConnectionStatus prevIPAConnectionStatus;
		/// <summary>
		/// Follows the same reference-comparison rule as the CScreen handler, and also republishes
		/// the IPA data source whenever a new status object is added.
		/// </summary>
		private void OnIPAConnectionStatusChanged(Common.Interfaces.IConnectionManager sender, int statusId)
		{
            IConnectionStatus    ipaConnectionStatus = _ipaConnectionManager.Output.Status;
			
            if (!ReferenceEquals(prevIPAConnectionStatus, ipaConnectionStatus))
            {
                bool needUpdate = false;
                if (prevIPAConnectionStatus != null)
                {
                    Output.ConnectionStatusCombiner.RemoveConnectionStatus(prevIPAConnectionStatus);
                    needUpdate = true;
                }
                if (ipaConnectionStatus != null)
                {
                    Output.ConnectionStatusCombiner.AddConnectionStatus(ipaConnectionStatus);
                    prevIPAConnectionStatus = ipaConnectionStatus;
                    needUpdate = true;
					Output.IPADataSource = _ipaConnectionManager.Output.DataSource;
                }
                if (needUpdate)
                {
				    NotifyStatusListeners((int)Output.Status);
                }
            }
		}
        
        private IConnectionStatus prevWELSALIOConnectionStatus;
		/// <summary>
		/// Same rule as for IPA, but republishing the WELSALIO data source.
		/// </summary>
		private void OnWELSALIOConnectionStatusChanged(Common.Interfaces.IConnectionManager sender, int statusId)
		{
            IConnectionStatus    welsalioConnectionStatus = _welsalioConnectionManager.Output.Status;
			
            if (!ReferenceEquals(prevWELSALIOConnectionStatus, welsalioConnectionStatus))
            {
                bool needUpdate = false;
                if (prevWELSALIOConnectionStatus != null)
                {
                    Output.ConnectionStatusCombiner.RemoveConnectionStatus(prevWELSALIOConnectionStatus);
                    needUpdate = true;
                }
                if (welsalioConnectionStatus != null)
                {
                    Output.ConnectionStatusCombiner.AddConnectionStatus(welsalioConnectionStatus);
                    prevWELSALIOConnectionStatus = welsalioConnectionStatus;
                    needUpdate = true;
					Output.WELSALIODataSource = _welsalioConnectionManager.Output.DataSource;
                }
                if (needUpdate)
                {
				    NotifyStatusListeners((int)Output.Status);
                }
            }
        }
        
        private IConnectionStatus prevIDAPIConnectionStatus;
		/// <summary>
		/// Same rule as for IPA, but republishing the IDAPI data source.
		/// </summary>
		private void OnIDAPIConnectionStatusChanged(Common.Interfaces.IConnectionManager sender, int statusId)
		{
            IConnectionStatus    idapiConnectionStatus = _idapiConnectionManager.Output.Status;
			
            if (!ReferenceEquals(prevIDAPIConnectionStatus, idapiConnectionStatus))
            {
                bool needUpdate = false;
                if (prevIDAPIConnectionStatus != null)
                {
                    Output.ConnectionStatusCombiner.RemoveConnectionStatus(prevIDAPIConnectionStatus);
                    needUpdate = true;
                }
                if (idapiConnectionStatus != null)
                {
                    Output.ConnectionStatusCombiner.AddConnectionStatus(idapiConnectionStatus);
                    prevIDAPIConnectionStatus = idapiConnectionStatus;
                    needUpdate = true;
					Output.IDAPIDataSource = _idapiConnectionManager.Output.DataSource;
                }
                if (needUpdate)
                {
				    NotifyStatusListeners((int)Output.Status);
                }
            }
		}

        /// <summary>
        /// Reads the tick once and uses the same value for the heartbeat timer update and for Step.
        /// </summary>
        private void OnStepTickerTick(SharedNodeTicker src)
        {
            int tickCount = Environment.TickCount;
            HeartbeatManager.LockFreeUpdateTimerIfNeeded(tickCount);
			Step(tickCount);
        }

        private void OnStepTimerTick(object sender, IElapsedEventArgs e)
        {
            int tickCount = Environment.TickCount;
            HeartbeatManager.LockFreeUpdateTimerIfNeeded(tickCount);
            Step(tickCount);
        }

        /// <summary>
        /// Every sub-manager's log messages are sent to this manager's log listeners.
        /// </summary>
        private void OnLogUpdatedHandler(Common.Interfaces.IConnectionManager sender, string message)
		{
			NotifyLogListeners(message);
		}

        /// <summary>
        /// SSO token changes reach ELJ only after ELJ has been created. Earlier changes are dropped
        /// here.
        /// </summary>
        private void OnCQTokenChanged(string token)
        {
            if (_eljConnectionManager != null)
            {
                _eljConnectionManager.ChangeCQToken(token);
            }
        }

        private void OnKitChangedHandler(ELJKit eljKit)
        {
            if (Output.Kit != null)
            {
				Output.Kit.HandleELJKitChange();
            }
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Makes the cleanup below run once. Later Dispose calls only reach the base class.
        /// </summary>
        private volatile bool _isDisposed;
        
        /// <summary>
        /// The ticker and worker are stopped and disposed on any first call. The handlers, Output
        /// and the sub-managers listed in the array are released only when disposing is true, and
        /// each listed manager is unhooked from logging before it is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                Stop();
                _stepTimer?.Dispose();
                ((IDisposable)_connectionProcessor)?.Dispose();

                if (disposing)
                {
				    if (_cScreenConnectionManager != null)
				    {
				    	_cScreenConnectionManager.OnStatusChanged -= OnCScreenConnectionStatusChanged;
				    }
                    (Output as IDisposable)?.Dispose();
                    foreach (var connectionManager in new Common.Interfaces.IConnectionManager[] { _launcherConnectionManager, _ssoConnectionManager, _zephyrConnectionManager, _eljConnectionManager, _cScreenConnectionManager, _zeConnectionManager, _welsalioConnectionManager, _idapiConnectionManager }.Where(it => it != null))
                    {
                        connectionManager.OnLogUpdated -= OnLogUpdatedHandler;
                        (connectionManager as IDisposable)?.Dispose();
                    }
                }

                _isDisposed = true;
            }
            
            // The base class is disposed on every call, including repeated ones.
            base.Dispose(disposing);
        }

        #endregion

        #region IConnector

        /// <summary>
        /// Both explicit members ignore the bool results of WakeUp and FallAsleep.
        /// </summary>
        void IConnector.WakeUp()
        {
            WakeUp();
        }

        void IConnector.Sleep()
        {
            FallAsleep(false);
        }

        /// <summary>
        /// Checks run in this order and the first match wins, so a type that several manager
        /// classes implement resolves to the earliest one. A recognised type whose manager is not
        /// yet created yields DummyConnector.Instance, and an unrecognised type yields default(T).
        /// </summary>
        public T Get<[IsInterface] T>() where T : IConnector
        {
            var type = typeof(T);
            if   (type == typeof(IKitConnector) || type == typeof(IESignalConnector) || type == typeof(IELJConnector) || type.IsAssignableFrom(typeof(ELJConnectionManager)))
            {
                return (T)(object)((IConnector)ELJConnectionManager ?? DummyConnector.Instance);
            }
            if (type == typeof(IZephyrConnector) || type.IsAssignableFrom(typeof(ZephyrConnectionManager)))
            {
                return (T)(object)((IConnector)ZephyrConnectionManager ?? DummyConnector.Instance);
            }
            if (type == typeof(ISSOConnector) || type.IsAssignableFrom(typeof(DradaVo.ConnectionManager.SSO.SSOConnectionManager)))
            {
                return (T)(object)((IConnector)SSOConnectionManager ?? DummyConnector.Instance);
            }
            if   (type == typeof(ILauncherConnector) || type == typeof(IRecognitionConnector) || type.IsAssignableFrom(typeof(LauncherConnectionManager)))
            {
                return (T)(object)((IConnector)LauncherConnectionManager ?? DummyConnector.Instance);
            }
            if   (type == typeof(ICScreenConnector) || type.IsAssignableFrom(typeof(CScreenConnectionManager)))
            {
                return (T)(object)((IConnector)CScreenConnectionManager ?? DummyConnector.Instance);
            }
            if   (type == typeof(IIPAConnector) || type.IsAssignableFrom(typeof(DradaVo.ConnectionManager.IPA.IPAConnectionManager)))
            {
                return (T)(object)((IConnector)IPAConnectionManager ?? DummyConnector.Instance);
            }
            if   (type == typeof(IITDSConnector) || type.IsAssignableFrom(typeof(DradaVo.ConnectionManager.WELSALIO.WELSALIOConnectionManager)))
            {
                return (T)(object)((IConnector)WELSALIOConnectionManager ?? DummyConnector.Instance);
            }
            if   (type == typeof(IIDAPIConnector) || type.IsAssignableFrom(typeof(DradaVo.ConnectionManager.IDAPI.IDAPIConnectionManager)))
            {
                return (T)(object)((IConnector)IDAPIConnectionManager ?? DummyConnector.Instance);
            }
            return default(T);
        }

        /// <summary>
        /// Returns false only when Get&lt;T&gt; yields null. For recognised types the
        /// DummyConnector fallback is returned as well.
        /// </summary>
        public bool TryGet<[IsInterface] T>(out T connectionManager) where T : IConnector
        {
            connectionManager = Get<T>();
            return connectionManager != null;
        }

        /// <summary>
        /// A lazy iterator that reads the fields while it is being enumerated, skips null managers,
        /// and follows a fixed order that differs from the order of checks in Get&lt;T&gt;.
        /// </summary>
        public IEnumerable<IConnector> GetAll()
        {
            if (_cScreenConnectionManager != null)
            {
                yield return _cScreenConnectionManager;
            }
            if (_eljConnectionManager != null)
            {
                yield return _eljConnectionManager;
            }
            if (_ipaConnectionManager != null)
            {
                yield return _ipaConnectionManager;
            }
            if (_welsalioConnectionManager != null)
            {
                yield return _welsalioConnectionManager;
            }
            if (_idapiConnectionManager != null)
            {
                yield return _idapiConnectionManager;
            }
            if (_launcherConnectionManager != null)
            {
                yield return _launcherConnectionManager;
            }
            if (_ssoConnectionManager != null)
            {
                yield return _ssoConnectionManager;
            }
            if (_zeConnectionManager != null)
            {
                yield return _zeConnectionManager;
            }
            if (_zephyrConnectionManager != null)
            {
                yield return _zephyrConnectionManager;
            }
        }

        #endregion
    }
}
