using LanriLia;

using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.session;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmafkit;
using com.dallezo.jmafkit.marketcenter;
using com.dallezo.livecharts.runtime;
using CommonUtility;
using RenviRio;
using DalleZo.Avalanche;
using DalleZo.Avalanche.Forex;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.MarketDepth;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Management;
using System.IO;
using DORLABEX.Base.TimeSeries;
using DORLABEX.Base;
using DalleZo.Avalanche.ExpressionFunctions;
using com.dallezo.jmaf.timebeacon;
using DalleZo.Avalanche.SymbolSearch;
using Aggregation = DalleZo.Avalanche.TimeSeriesSuite.Aggregation;

namespace EvbeRix
{
    public partial class ELJKit : Kit, IDisposable, RecordFacet, SymbolInfoFacet, TimeSeriesFacet, CommonUtility.IConnectionStatus, IOptionChainFacet, TimeAndSalesFacet, IFuturesChainFacet, ForexAndUnitConversionFacet, MarketDepthFacet,
                          AdditionalTimeAndSalesProvider, ISymbolsListFacet, InterestRatesFacet
    {
        ELJFieldInfo GetFieldInfo(com.dallezo.jmaf.charts.TimeSeriesField etsfield, com.dallezo.jmaf.charts.TimeSeriesField etsparent, string excsuffixes, string aggs, string exchgName)
        {
            // For these exchanges the given suffixes are replaced by the exchange's own pattern.
            // The checks are exact, case-sensitive comparisons.
            if (exchgName == "ARGUS")
            {
                excsuffixes = ARGUSFCREGEX;
            }
            if (exchgName == "PLATTS")
            {
                excsuffixes = PFRREGEX;
            }
            if (exchgName == "PLATTS_PFRM")
            {
                excsuffixes = PRMREGEX;
            }
            DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesField sfield = ELJTimeSeriesIterator.TSFieldFromELJField(etsfield);
            DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesField scfield = ELJTimeSeriesIterator.TSFieldFromELJField(etsparent);

            // When the field has a record counterpart, the record-based overload is used and the
            // parent is named by its mapped record field where one exists.
            if (sfield != null && ourTSToRMapping.ContainsKey(sfield))
            {
                // When the parent has no session counterpart, its own name is used.
                string parentName = scfield == null ? etsparent.Name : ourTSToRMapping.ContainsKey(scfield) ? ourTSToRMapping[scfield].Name : scfield.Name; 
                return GetFieldInfo(ourTSToRMapping[sfield], parentName, excsuffixes, aggs);
            }

            ELJFieldInfo fi = new ELJFieldInfo
            {
                Identifier = "IDWM",
                RtdFieldType = GetRtdFieldType(etsfield.FormatType != null ?
                                               etsfield.FormatType : etsfield.FieldClass),
                Name = etsfield.Name,
                Caption = etsfield.Name,
                Description = etsfield.Name,
                ExcSuffixes = excsuffixes,
                ParentName = etsparent.Name,
                FieldType = etsfield.FieldClass == typeof(double) ? "FC" : "",
            };
            return fi;
        }

        ELJFieldInfo GetFieldInfo(RecordField rfield, string parentname, string excsuffixes, string aggs)
        {
            ELJFieldInfo fi = new ELJFieldInfo
            {
                Identifier = "IDWM",
                RtdFieldType = GetRtdFieldType(rfield.FormatType != null ?
                                               rfield.FormatType : rfield.FieldType),
                Name = rfield.Name,
                Caption = rfield.Caption,
                Description = rfield.Description,
                ExcSuffixes = excsuffixes,
                ParentName = parentname,
                FieldType = rfield.FieldType == typeof(double) || rfield.FieldType == typeof(Price) ? "FC" : "",
            };
            return fi;
        }

        static void InitializeRecognition()
        {
            if (ourRecognitionTimeSeriesFacet != null)
            {
                // The field list is requested for a placeholder symbol with daily aggregation.
                DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesField[] fields = ourRecognitionTimeSeriesFacet.GetFieldsFor(new SymbolName("dummy"), new SimpleTimeSeriesProperties(Aggregation.Daily));
                
                var fieldInfos = new List<ITimeSeriesFieldInfo>();

                foreach (DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesField tsField in fields)
                {
                    // The timeline entry is not exposed as a field.
                    if (tsField.DisplayName.ToLowerInvariant() == "timeline") continue;

                    var parts = tsField.DisplayName.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    var parent = "";
                    // A display name that ends in open, high, low or close takes the rest of its
                    // name as its parent. For example, "Settle Close" gets the parent "Settle". A
                    // name made only of spaces yields no parts and would fail on the index here.
                    var ext = parts[parts.Length - 1].ToLowerInvariant();
                    if (ext == "open" || ext == "high" || ext == "low" || ext == "close")
                    {
                        parts[parts.Length - 1] = "";
                        parent = String.Join(" ", parts).Trim();
                    }

                    fieldInfos.Add(
                        new ELJTSFieldInfo(
                            tsField.DisplayName, tsField.DisplayName,
                            tsField.DisplayName, tsField.FieldType, null,
                            parent, "*", "",
                            tsField.FieldType == typeof(double), tsField.FieldType == typeof(double),
                            "IDWM", "", false, "", ""));
                }

                ourRecognitionFieldInfos = fieldInfos;
            }
            else
            {
                ourRecognitionFieldInfos = new List<ITimeSeriesFieldInfo>();
            }

            if (ourRecognitionTimeAndSalesFacet != null && ourRecognitionRecordFacet != null)
            {
                // ToDictionary throws if two field names become equal once lowercased.
                ourRecognitionRecordFieldsMap = ourRecognitionRecordFacet
                    .GetFields().ToDictionary(x => x.Name.ToLowerInvariant(), x => x);
            }
            else
            {
                // The record field map is null unless both facets are present.
                ourRecognitionRecordFieldsMap = null;
            }            
        }

        public List<ITimeSeriesFieldInfo> GetRecognitionFieldsList()
        {
            return ourRecognitionFieldInfos;
        }

        private void OnAutoDisconnectChanged()
        {
        }

        public KitParameters KitParameters
        {
            get { return CreateKitParameters(); }
            set
            {
                Param.NotNull(value);

                // The listener is created once and reused across sessions, so that the Remove
                // calls in the teardown code can find it.
                if (mySessionEventsListener == null)
                {
                    mySessionEventsListener = new SessionEventsListener(this);
                }
                if (value is ELJKitParameters)
                {
                    ELJKitParameters elpparams = (ELJKitParameters)value;
                    // When a session string is supplied, a reconnect happens only if that string
                    // differs from the current one, even if the other credentials have changed.
                    if (elpparams.SessionString != null)
                    {
                        if (mySessionString != elpparams.SessionString)
                        {
                            mySessionString = elpparams.SessionString;
                            myUsername = elpparams.Username;
                            myPassword = elpparams.Password;
                            mySSOToken = elpparams.SSOToken;
                            myAddress = elpparams.ServerAddress;
                            myConnType = elpparams.ConnectionType;
                            UseNewProtocol = elpparams.UseNewProtocol;
                            myUseSessionString = true;
                            DisconnectAndReconnect();
                        }
                    }
                    else
                    {
                        // Reconnects when any credential or protocol value differs, or when there
                        // is no connected session. Null values in the parameters keep the
                        // previously stored ones. The SSO token does not trigger a reconnect by
                        // itself.
                        if ((myUsername != elpparams.Username) ||
                            (myPassword != elpparams.Password) ||
                            (myAddress != elpparams.ServerAddress) ||
                            (mySession == null) || (!mySession.Connected) ||
                            (UseNewProtocol != elpparams.UseNewProtocol))
                        {
                            if (elpparams.Username != null)
                            {
                                myUsername = elpparams.Username;
                            }
                            if (elpparams.Password != null)
                            {
                                myPassword = elpparams.Password;
                            }
                            if (elpparams.SSOToken != null)
                            {
                                mySSOToken = elpparams.SSOToken;
                            }
                            if (elpparams.ServerAddress != null)
                            {
                                myAddress = elpparams.ServerAddress;
                            }
                            myConnType = elpparams.ConnectionType;
                            UseNewProtocol = elpparams.UseNewProtocol;
                            DisconnectAndReconnect();
                        }
                    }
                }
                else if (value is ServiceParameters)
                {
                    ServiceParameters svcparam = (ServiceParameters)value;
                    if ((myUsername != svcparam.Username) || (myPassword != svcparam.Password) ||
                        (myAddress != svcparam.ServerAddress) || (myPort != svcparam.ServerPort) ||
                        (mySession == null) || (!mySession.Connected))
                    {
                        if (svcparam.Username != null)
                        {
                            myUsername = svcparam.Username;
                        }
                        if (svcparam.Password != null)
                        {
                            myPassword = svcparam.Password;
                        }
                        if (svcparam.ServerAddress != null)
                        {
                            myAddress = svcparam.ServerAddress;
                        }
                        // Service parameters always clear the SSO token and force the DalleZo
                        // connection type with the new protocol, so the login uses the username
                        // and password.
                        mySSOToken = null;
                        // A port of 0 keeps the previous port.
                        if (svcparam.ServerPort != 0)
                        {
                            myPort = svcparam.ServerPort;
                        }
                        myConnType = EServerConnectionType.ESCTPort2812;
                        UseNewProtocol = true;
                        DisconnectAndReconnect();
                    }
                }
            }
        }

        public bool AutoDisconnect
        {
            get
            {
                return myAutoDisconnect;
            }
            set
            {
                myAutoDisconnect = value;
                OnAutoDisconnectChanged();
            }
        }

        public Dictionary<String, String> LoginParameters
        {
            get
            {
                return myLoginParameters;
            }
            set
            {
                myLoginParameters = value;
                // The same dictionary is also set as the McSession login properties.
                McSession.LoginProperties = value;
            }
        }
        public Dictionary<String, String> SessionParameters
        {
            get
            {
                return mySessionParameters;
            }
            set
            {
                mySessionParameters = value;
                // The same dictionary is also set as the McSession session properties.
                McSession.SessionProperties = value;
            }
        }

        ExtIDHandler myExtIdHandler;
        public ExtIDHandler ExtIdHandler
        {
            get
            {
                // Created on first use. This lazy creation has no locking.
                if (myExtIdHandler == null)
                    myExtIdHandler = new ExtIDHandler(this);
                return myExtIdHandler;
            }
        }
        public Dictionary<String, String> InitParams
        {
            get;
            private set;
        }

        public Dictionary<String, String> Workspace { get; set; }

        /// <summary>
        /// Maps the kit's connection type number onto the session's numbering: 0 to -1, 1 to 0, 2
        /// to 1, 3 to 3. Any other value falls back to 0.
        /// </summary>
        private int ConnTypeToMcSess(int ctype)
        {
            switch (ctype)
            {
                case 0: return -1;
                case 1: return 0;
                case 2: return 1;
                case 3: return 3;    
                default: return 0;
            }
        }

        /// <summary>
        /// Perform Disconnect from the MarketCenter server.
        /// 
        /// This method must be called on the UI thread
        /// </summary>
        public void Disconnect()
        {
            // The retry timer is stopped first so that a pending timer callback does not bring the
            // session back after this disconnect.
            StopReconnTimer();
            if (mySession != null)
            {
                if (mySessionStatistics != null)
                {
                    mySessionStatistics.StopUpdates();
                    mySessionStatistics = null;
                }
                logger.info("Disconnecting existing session");
                if (mySymbolCountTracker != null)
                {
                    mySymbolCountTracker.Dispose();
                    mySymbolCountTracker = null;
                }
                // The listeners are detached before the session is disposed, so the disposed
                // session raises no further status events into this kit.
                mySession.RemoveServerStatusListener(mySessionEventsListener);
                mySession.ConnectionWatcher.RemoveWatcherListener(mySessionEventsListener);
                StandardActiveFields.RemoveActiveFieldDefinitionListener(mySessionEventsListener);
                mySession.Dispose();
                mySession = null;
            }
            // The status is set to Disconnected even when there was no session to close. No
            // ConnectionStatusChanged event is raised here.
            myConnectionStatus = EConnectionStatus.NotConnected;
            myConnectionStatusDescription = "Disconnected";
        }

        private System.Threading.Timer myAutoDisconnectTimer;
        private void RestartAutoDisconnectTimer(int timeoutSeconds)
        {
            if (myAutoDisconnectTimer == null)
            {
                myAutoDisconnectTimer = new System.Threading.Timer(AutoDisconnectCallback);
            }
            // One-shot timer: the timeout is given in seconds and converted to milliseconds here,
            // so 30 becomes 30000 ms. Calling this again pushes the deadline back.
            myAutoDisconnectTimer.Change(timeoutSeconds * 1000, Timeout.Infinite);
        }
        private void AutoDisconnectCallback(object state)
        {
            // The flag is read when the timer fires, so clearing AutoDisconnect before the timeout
            // stops the disconnect. Disconnect is posted so that it runs on the UI thread.
            if (myAutoDisconnect)
            {
                MessageQueuePoster.Post(new DalleZo.Utility.VoidFunction(Disconnect));
            }
        }
        private void StopAutoDisconnectTimer()
        {
            if (myAutoDisconnectTimer != null)
            {
                myAutoDisconnectTimer.Dispose();
                myAutoDisconnectTimer = null;
            }
        }

        public SymbolCountTracker SymbolCountTracker
        {
            get
            {
                // Returns null while there is no session. The tracker is created lazily and
                // disposed on disconnect.
                if (mySymbolCountTracker == null && mySession != null)
                {
                    mySymbolCountTracker = new SymbolCountTracker(mySession);
                }
                return mySymbolCountTracker;
            }
        }

        public SessionStatistics SessionStatistics
        {
            get
            {
                // Each read calls StartUpdates, and the statistics are dropped on disconnect. The
                // getter dereferences the result of McSession.CreateSessionStatistics without a
                // null check.
                if (mySessionStatistics == null)
                {
                    mySessionStatistics = McSession.CreateSessionStatistics();
                }
                mySessionStatistics.StartUpdates();
                return mySessionStatistics;
            }
        }

        public string CurrentServerAddress
        {
            // An empty string is returned when there is no session or the session is not a
            // ServerStatusSession.
            get { return mySession != null && mySession is com.dallezo.jmaf.serverstatus.ServerStatusSession ? ((com.dallezo.jmaf.serverstatus.ServerStatusSession)mySession).ServerAddress : ""; }
        }

        public int CurrentServerPort
        {
            // -1 is returned when there is no session or the session is not a ServerStatusSession.
            get { return mySession != null && mySession is com.dallezo.jmaf.serverstatus.ServerStatusSession ? ((com.dallezo.jmaf.serverstatus.ServerStatusSession)mySession).ServerPort : -1; }
        }

        /// <summary>
        /// Perform connection to the MarketCenter server.
        /// 
        /// This method must be called on the UI thread
        /// </summary>
        public void Connect()
        {
            // The session-string path is taken once only: the flag is cleared here, and the early
            // return skips the enablements, workspace, listener and status setup below.
            if (myUseSessionString && mySessionString != null)
            {
                logger.info("Creating new session through sessionstring");
                myUseSessionString = false;
                mySession = new McSession(McSession.CreateSessionInfoBean(mySessionString));
                return;
            }

            // Enablements are loaded only the first time. Later connects keep the first ones.
            if (EnablementsHandler.Instance.AuthHandler == null)
            {
                EnablementsHandler.Instance.SetEnablementsFromDict(this, InitParams);
                CommonUtility.UnitsfMeasureCollection.Instance.AllowIDFX = EnablementsHandler.Instance.AllowIDFX;
            }

            CrashReporting.CrashReporter.Instance.Username = myUsername;

            if (InitParams.SafeGetString("ignoreclientip", "").ToLowerInvariant() == "true")
            {
                McSession.IgnoreClientIP = true;
            }

            ESignalSymbolNameSegmenter.RevMYExchanges = InitParams.SafeGetString("global.futureexchanges.monthyearreversed", "EEX,ICE,ICN,LME,OMC,SGX,SGC,SGF").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim().ToUpperInvariant()).ToArray();

            // The default root list can be replaced by the file's text when it starts with "=", or
            // extended when it starts with "+". Any other content is ignored. For example, "+-XX"
            // gives "-MM;-EB;-XX".
            NotExpiringRoots = InitParams.SafeGetString("fsxl.notexpiringroots", "-MM;-EB");
            string notExpiringRootsFile = Path.Combine(CU.Core.Branding.Folder.Data, "notexpiringroots.txt");
            if (File.Exists(notExpiringRootsFile)) {
                try {
                    string txt = File.ReadAllText(notExpiringRootsFile).Trim();
                    if (!String.IsNullOrEmpty(txt)) {
                        if (txt.StartsWith("=")) {
                            NotExpiringRoots = txt.Substring(1);
                        }
                        else if (txt.StartsWith("+")) {
                            NotExpiringRoots = NotExpiringRoots + ";" + txt.Substring(1);
                        }
                    }
                }
                catch(Exception ex) {
                    logger.warn("Error reading notexpiringroots.txt, using default list. Error: " + ex.Message);
                }
            }
            McSession.ForceLite = EnablementsHandler.Instance.AllowXLLITE;

            if (myResolver != null)
            {
                myResolver.RootsToIgnore = NotExpiringRoots;
            }

            if (!SLExchangeManager.IsInitialized)
            {
                SLExchangeManager.Init();
            }

            if (!TaxonomyManager.Instance.IsInitialized)
            {
                TaxonomyManager.Instance.Initialize(InitParams);
            }

            // Init interest rates
            InitInterestRates(InitParams);

            // When loading the workspace is skipped or fails, Workspace is left as an empty
            // dictionary, never null.
            if (!myZephyrLoginHandler.SkipLoadingWorkspace && myZephyrLoginHandler.LoadWorkspace())
            {
                Workspace = myZephyrLoginHandler.Workspace;
            }
            else
            {
                Workspace = new Dictionary<string, string>();
            }

            string sString = myZephyrLoginHandler.SessionString;
            // Rewrites only the value between "conn.type=" and the next '#', replacing it with
            // this kit's connection type mapped by ConnTypeToMcSess. For example "a;conn.type=2#x"
            // with myConnType 1 becomes "a;conn.type=0#x". If there is no '#' after the key, the
            // string is used unchanged.
            int connTypeIndex = sString.IndexOf("conn.type=");
            if (connTypeIndex >= 0)
            {
                int byteIndex = sString.IndexOf('#', connTypeIndex);
                if (byteIndex > 0)
                {
                    sString = sString.Substring(0, connTypeIndex + "conn.type=".Length) + ConnTypeToMcSess((int)myConnType).ToString() + sString.Substring(byteIndex);
                }
            }
            mySession = new McSession(McSession.CreateSessionInfoBean(sString));
            mySession.SetAdditionalParameters(new JavaProperties(InitParams), mySessionParameters, myLoginParameters);
            if (InitParams.ContainsKey("symsrch.server") && !string.IsNullOrEmpty(InitParams["symsrch.server"]))
            {
                SymbolLookupQuery.SearchServer = InitParams["symsrch.server"];
                SymbolsAutoComplete.SearchServer = InitParams["symsrch.server"];
            }
            if (InitParams.ContainsKey("symsrch.apikey") && !string.IsNullOrEmpty(InitParams["symsrch.apikey"]))
            {
                SymbolLookupQuery.APIKey = InitParams["symsrch.apikey"];
                SymbolsAutoComplete.APIKey = InitParams["symsrch.apikey"];
            }
            
            InitializeFlex();

            ELJRecord.UpdateFieldsMapping(myUnitManager, RecognitionRecordFacet, WELSALIORecordFacet, IDAPITimeSeriesFacet);
            OnFieldsChanged();

            // Existing records and time series are pointed at the new session before the listeners
            // are attached.
            ReRequestData();
            mySkipRetryingConnection = false;

            mySession.AddServerStatusListener(mySessionEventsListener);
            StandardActiveFields.AddActiveFieldDefinitionListener(mySessionEventsListener);
            mySession.ConnectionWatcher.AddWatcherListener(mySessionEventsListener);

            if (mySession.Connected)
            {
                myConnectionStatus = EConnectionStatus.Connected;
                myConnectionStatusDescription = "Connected";
            }
            else
            {
                myConnectionStatus = EConnectionStatus.Connecting;
                myConnectionStatusDescription = "Connecting";
            }
            // The event is raised only when there is at least one subscriber, with Connected or
            // Connecting depending on the session's state at that moment.
            if (ConnectionStatusChanged != null)
                ConnectionStatusChanged(this, myConnectionStatus);   
        }

        private void DisconnectAndReconnect()
        {
            // After Dispose has run, nothing recreates a session.
            if (amIDisposed)
            {
                return;
            }

            // Called before the old session is torn down so that the heartbeat period follows the
            // current token.
            HeartbeatManager.UpdateTimerIfNeeded(); // previous call for update happened before the token changed and hence the period is stuck with the old one 

            StopReconnTimer();
            if (mySession != null)
            {
                logger.debug("Killing existing session");
                if (mySessionStatistics != null)
                {
                    mySessionStatistics.StopUpdates();
                    mySessionStatistics = null;
                }
                if (mySymbolCountTracker != null)
                {
                    mySymbolCountTracker.Dispose();
                    mySymbolCountTracker = null;
                }
                mySession.RemoveServerStatusListener(mySessionEventsListener);
                mySession.ConnectionWatcher.RemoveWatcherListener(mySessionEventsListener);
                StandardActiveFields.RemoveActiveFieldDefinitionListener(mySessionEventsListener);
                mySession.Dispose();
                mySession = null;
            }
            // A session string supplied through KitParameters wins over the other paths. The flag
            // is cleared so that later reconnects go through a login again.
            if (myUseSessionString && mySessionString != null)
            {
                logger.info("Creating new session through sessionstring");
                myUseSessionString = false;
                mySession = new McSession(McSession.CreateSessionInfoBean(mySessionString));
            }
            else if (myZephyrLoginHandler.WakingAfterSuspend)
            {
                logger.info("Waking after suspend");
                ZephyrLoginHandler zephyrHandler = myZephyrLoginHandler;
                LoginParameters = zephyrHandler.LoginParameters;
                SessionParameters = zephyrHandler.SessionParameters;
                InitParams = zephyrHandler.InitParameters;
                SessionProperties.InitialProperties = new JavaProperties(zephyrHandler.InitParameters);

                if (InitParams.SafeGetString("ignoreclientip", "").ToLowerInvariant() == "true")
                {
                    McSession.IgnoreClientIP = true;
                }
                ESignalSymbolNameSegmenter.RevMYExchanges = InitParams.SafeGetString("global.futureexchanges.monthyearreversed", "EEX,ICE,ICN,LME,OMC,SGX,SGC,SGF").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim().ToUpperInvariant()).ToArray();

                Workspace = zephyrHandler.Workspace;
                string sString = zephyrHandler.SessionString;
                // Same conn.type rewrite as in Connect: the text between "conn.type=" and the
                // following '#' is replaced by the mapped connection type, and the string is left
                // alone when no '#' follows.
                int connTypeIndex = sString.IndexOf("conn.type=");
                if (connTypeIndex >= 0)
                {
                    int byteIndex = sString.IndexOf('#', connTypeIndex);
                    if (byteIndex > 0)
                    {
                        sString = sString.Substring(0, connTypeIndex + "conn.type=".Length) + ConnTypeToMcSess((int)myConnType).ToString() + sString.Substring(byteIndex);
                    }
                }
                mySession = new McSession(McSession.CreateSessionInfoBean(sString));
                mySession.SetAdditionalParameters(new JavaProperties(InitParams), mySessionParameters, myLoginParameters);
                if (InitParams.ContainsKey("symsrch.server") && !string.IsNullOrEmpty(InitParams["symsrch.server"]))
                {
                    SymbolLookupQuery.SearchServer = InitParams["symsrch.server"];
                    SymbolsAutoComplete.SearchServer = InitParams["symsrch.server"];
                }
                if (InitParams.ContainsKey("symsrch.apikey") && !string.IsNullOrEmpty(InitParams["symsrch.apikey"]))
                {
                    SymbolLookupQuery.APIKey = InitParams["symsrch.apikey"];
                    SymbolsAutoComplete.APIKey = InitParams["symsrch.apikey"];
                }
                
                InitializeFlex();

                ELJRecord.UpdateFieldsMapping(myUnitManager, RecognitionRecordFacet, WELSALIORecordFacet, IDAPITimeSeriesFacet);
                OnFieldsChanged();

                mySkipRetryingConnection = false;
                zephyrHandler.WakingAfterSuspend = false;
            }
            else
            {
                logger.info("Creating new session through login params");
                ZephyrLoginHandler zephyrHandler = myZephyrLoginHandler;
                zephyrHandler.ServerURL = myAddress;
                // Uses the SSO token login when a non-blank token is held, and the username and
                // password login otherwise. Login counts as successful only when Connect returns
                // true and the login parameters also carry "success" equal to "true", compared
                // without regard to case.
                if ((string.IsNullOrWhiteSpace(mySSOToken) ? zephyrHandler.Connect(myUsername, myPassword, false, null) :
                        zephyrHandler.Connect(myUsername, null, true, mySSOToken, null)) &&
                        zephyrHandler.LoginParameters.ContainsKey("success") && zephyrHandler.LoginParameters["success"].ToLower() == "true")
                {
                    HeartbeatManager.UpdateTimerIfNeeded(); // it already updates it but after the token changed this is for sure better
                    LoginParameters = zephyrHandler.LoginParameters;
                    SessionParameters = zephyrHandler.SessionParameters;
                    // A negative result from CheckInitParams leaves InitParams as an empty
                    // dictionary, so later lookups with defaults still work.
                    if (zephyrHandler.CheckInitParams() >= 0)
                    {
                        InitParams = zephyrHandler.InitParameters;
                    }
                    else
                    {
                        InitParams = new Dictionary<string, string>();
                    }

                    if (myAutoHeartbeating)
                    {
                        // The heartbeat interval defaults to 900 when "fsxl.heartbeatinterval" is
                        // absent.
                        ZephyrHeartbeatSender.StartSendingHeartbeats(InitParams.SafeGetInt("fsxl.heartbeatinterval", 900), zephyrHandler.ServerURL, CobrandId, AuthUsername, AuthKey);
                    }

                    // Connect builds the session and attaches the listeners itself, so the method
                    // returns here and skips the listener and status block at the end.
                    Connect();
                    return;
                }
                else
                {
                    if (myAutoHeartbeating)
                    {
                        ZephyrHeartbeatSender.StopSendingHeartbeats();
                    }
                    // An "Invalid token" reply sets mySkipRetryingConnection, so no retry timer is
                    // started from here on. The flag is cleared again only after a later session
                    // is built successfully.
                    if (zephyrHandler.ICESSOAttributes != null && String.Compare(zephyrHandler.ICESSOAttributes.SafeGetString("message", ""), "Invalid token", true) == 0)
                    {
                        logger.warn("Invalid SSO Token");
                        myConnectionStatus = EConnectionStatus.Error;
                        myConnectionStatusDescription = "Token Expired";
                        mySkipRetryingConnection = true;
                        if (ConnectionStatusChanged != null)
                            ConnectionStatusChanged(this, myConnectionStatus);
                        return;
                    }
                    else
                    {
                        logger.info("Unable to log-in");
                        // Any other login failure schedules one retry through StartReconnTimer,
                        // which fires after 10 seconds. No retry is scheduled while a token
                        // failure has set mySkipRetryingConnection.
                        if (!mySkipRetryingConnection)
                        {
                            logger.info("Retrying after 10 secs");
                            StartReconnTimer();
                        }
                        return;
                    }
                }
            }

            // This point is reached only on the session-string path and the waking-after-suspend
            // path. Both leave the status as Connecting until the session listeners report a
            // change.
            mySession.AddServerStatusListener(mySessionEventsListener);
            StandardActiveFields.AddActiveFieldDefinitionListener(mySessionEventsListener);
            mySession.ConnectionWatcher.AddWatcherListener(mySessionEventsListener);

            myConnectionStatus = EConnectionStatus.Connecting;
            myConnectionStatusDescription = "Connecting";
            if (ConnectionStatusChanged != null)
                ConnectionStatusChanged(this, myConnectionStatus);
        }

        public void InitializeAfterConnect() 
        {
            if (InitParams.ContainsKey("symsrch.server") && !string.IsNullOrEmpty(InitParams["symsrch.server"]))
            {
                SymbolLookupQuery.SearchServer = InitParams["symsrch.server"];
                SymbolsAutoComplete.SearchServer = InitParams["symsrch.server"];
            }
            if (InitParams.ContainsKey("symsrch.apikey") && !string.IsNullOrEmpty(InitParams["symsrch.apikey"]))
            {
                SymbolLookupQuery.APIKey = InitParams["symsrch.apikey"];
                SymbolsAutoComplete.APIKey = InitParams["symsrch.apikey"];
            }
            
            InitializeFlex();
        }

        public void UpdateFieldsMapping()
        {
            ELJRecord.UpdateFieldsMapping(myUnitManager, RecognitionRecordFacet, WELSALIORecordFacet, IDAPITimeSeriesFacet);
            OnFieldsChanged();
        }

        /// <summary>
        /// Reattaches every live, historic and time-series subscription to the current session. It
        /// does nothing when there is no session. The bid/ask cache is cleared before its session
        /// is swapped.
        /// </summary>
        private void ReRequestData()
        {
            if (mySession == null) return;
            foreach (Record rec in myRecords.Values)
            {
                if (rec is ELJRecord)
                {
                    ((ELJRecord)rec).Reconnect(mySession);
                }
            }
            ELJBidAskRequester.Instance.ClearCache();    
            ELJBidAskRequester.Instance.Session = mySession;
            foreach (Record rec in myHistoricRecords.Values)
            {
                if (rec is ELJHistoricRecord)
                {
                    ((ELJHistoricRecord)rec).Reconnect(mySession);
                }
                else if (rec is ELJHistoricBidAskRecord)
                {
                    ((ELJHistoricBidAskRecord)rec).Reconnect(mySession);
                }
            }

            foreach (ELJTimeSeries ets in myTimeSeries.Values)
            {
                ets.Reconnect(mySession);
            }

            foreach (ELJHistoricTimeSeries ets in myHistoryTimeSeries.Values)
            {
                ets.Reconnect(mySession);
            }
        }

        void StopReconnTimer()
        {
            if (myReconnTimer != null)
            {
                myReconnTimer.Dispose();
                myReconnTimer = null;
            }
        }
        void StartReconnTimer()
        {
            StopReconnTimer();
            // Fires once after 10000 ms (10 s). Restarting the timer replaces any pending one, so
            // at most one retry is ever outstanding.
            myReconnTimer = new System.Threading.Timer(ReconnTimerCb, null, 10000, Timeout.Infinite);
        }
        void ReconnTimerCb(object State)
        {
            // The timer is one-shot and is disposed on entry. The reconnect is posted to the
            // message queue because this callback runs on a thread-pool thread, while the
            // reconnect work is meant for the UI thread.
            StopReconnTimer();
            // If the session has come back by itself in the meantime, no reconnect is posted.
            if (mySession == null || !mySession.Connected)
            {
                logger.info("Top level reconnect through timer");
                MessageQueuePoster.Post(new DalleZo.Utility.VoidFunction(DisconnectAndReconnect));
            }
        }
        
        private ServiceParameters CreateKitParameters()
        {
            return new ServiceParameters(myAddress, myPort, myUsername, myPassword);
        }

        /// <summary>
        /// Closes the Kit.  After being closed, all records will be released and no more records
        /// may be created.  A closed kit can not be reopened (reset).
        /// </summary>
        public void Dispose()
        {
            if (myResolver != null)
            {
                myResolver.Deinitialize();
                myResolver = null;
            }
            StopReconnTimer();
            if (mySessionStatistics != null)
            {
                mySessionStatistics.StopUpdates();
                mySessionStatistics = null;
            }
            if (mySymbolCountTracker != null)
            {
                mySymbolCountTracker.Dispose();
                mySymbolCountTracker = null;
            }
            if (mySession != null)
            {
                // Here the session is disposed before its listeners are removed, which is the
                // reverse of the order used in Disconnect and DisconnectAndReconnect.
                mySession.Dispose();
                mySession.RemoveServerStatusListener(mySessionEventsListener);
                mySession.ConnectionWatcher.RemoveWatcherListener(mySessionEventsListener);
                StandardActiveFields.RemoveActiveFieldDefinitionListener(mySessionEventsListener);
                mySession = null;
            }
            if (myUnitManager != null)
            {
                myUnitManager.Dispose();
                myUnitManager = null;
            }
            if (myForexManager != null)
            {
                myForexManager.Dispose();
                myForexManager = null;
            }
            // Once this flag is set, DisconnectAndReconnect returns at once, so the kit cannot be
            // reconnected.
            amIDisposed = true;
        }

        public McSession McSession
        {
            get
            {
                return mySession;
            }
        }

        public TimeBeaconProvider ServerTime
        {
            // Null while there is no session.
            get { return mySession?.TimeBeacon; }
        }
    }
}
