/*
 * Drives one market-center session through a status state machine that the owner advances by
 * calling Step. Initialize stores the inputs and sets Initializing, and later Step calls connect,
 * give up on a stalled attempt, drop a lost connection or put the manager to sleep. Connect builds
 * a fresh McSession from the session string and registers this object as its listener, and the
 * session callbacks move the status to Connected through the connection worker. Every status write
 * goes through Output, which notifies listeners on each change, while the query methods forward to
 * whatever session is current.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORLABEX.ConnectionManager.MELVORIX
{
    public class MELVORIXConnectionManager : Common.ConnectionManager,
        com.dallezo.jmaf.serverstatus.ServerStatusListener,
        com.dallezo.jmaf.session.ConnectionWatcherListener,
        Interfaces.IELJConnector,
        Factory.MELVORIX.IELJConnector
    {
        /// <summary>
        /// Milliseconds a Connecting attempt may last before Step disconnects it, measured against
        /// Environment.TickCount readings.
        /// </summary>
        public const int CONNECTION_TIMEOUT = 15000; // 15 sec

        public Entities.Input Input { get; }
        public Entities.Output Output { get; }

        /// <summary>
        /// Replaced on every Connect and cleared by DisposeMcSession; volatile so each read sees
        /// the latest reference written by either of them.
        /// </summary>
        private volatile com.dallezo.jmafkit.marketcenter.McSession _mcSession;

        /// <summary>
        /// Connection manager is IsConnected if <see cref="_mcSession"/> is Connected
        /// </summary>
        public override bool IsConnected => Output.Status == Entities.Status.Connected && (_mcSession?.Connected ?? false);

        protected override bool IsInitialized => Input.IsInitialized;

        /// <summary>
        /// Covers both a sleep that has been requested but not yet handled by Step (Sleeping) and
        /// one that has finished disconnecting (SleptIn).
        /// </summary>
        public bool IsSleeping => Output.Status == Entities.Status.Sleeping
                                    || Output.Status == Entities.Status.SleptIn;

        /// <summary>
        /// Time in ms when the last connection attempt was made.
        /// </summary>
        private volatile int _lastConnectionAttemptTimestamp = -1;

        /// <summary>
        /// Runs the status updates that the session's server-status callbacks hand over with Post.
        /// </summary>
        private readonly DORLABEX.Common.Processors.IWorker _connectionProcessor;

        public MELVORIXConnectionManager(DORLABEX.Common.Processors.IWorker connectionProcessor)
        {
            Input = new Entities.Input();
            // Output keeps a reference to this manager so that its Status setter can call
            // NotifyStatusListeners.
            Output = new Entities.Output(this);
            _connectionProcessor = connectionProcessor;
        }

        /// <summary>
        /// Only stores the inputs and sets Initializing; no connection is made until the next Step
        /// call.
        /// </summary>
        public void Initialize(string sessionString, Dictionary<string, string> initParameters, Dictionary<string, string> loginParameters,
            Dictionary<string, string> sessionParameters, CommonUtility.EServerConnectionType connectionType)
        {
            Input.Initialize(sessionString, initParameters, loginParameters, sessionParameters, connectionType);

            Initialize();
        }

        protected override void Initialize()
        {
            Output.Status = Entities.Status.Initializing;
        }

        /// <summary>
        /// Convert JAF CommonUtility.EServerConnectionType.Enum value to JAF com.dallezo.jmafkit.marketcenter.McSession.CONN_* value.
        /// </summary>
        /// <param name="ctype">JAF CommonUtility.EServerConnectionType.Enum value</param>
        /// <returns>JAF com.dallezo.jmafkit.marketcenter.McSession.CONN_* value</returns>
        private int ConnTypeToMcSess(int ctype)
        {
            // Input 0 maps to -1, 1 to 0, 2 to 1 and 3 to 3, and any other value falls back to 0.
            switch (ctype)
            {
                case 0:
                    return -1;
                case 1:
                    return 0;
                case 2:
                    return 1;
                case 3:
                    return 3;
                default:
                    return 0; // fallback, just in case
            }
        }

        public override void Connect()
        {
            // Recorded before the status change so that Step measures the Connecting timeout from
            // this moment.
            _lastConnectionAttemptTimestamp = Environment.TickCount;
            Output.Status = Entities.Status.Connecting;

            // The previous session is unsubscribed and disposed before a new one is built, so at
            // most one session reports to this manager.
            DisposeMcSession();

            // convert connection type
            string sess = Input.SessionString;
            // The value after this key, up to the next '#', is replaced with the converted
            // connection type. For "a=1#conn.type=2#b" with ConnectionType 2, the result is
            // "a=1#conn.type=1#b"; without a later '#', the string is left unchanged.
            const string keyConnType = "conn.type=";
            int posConnType = sess.IndexOf(keyConnType);
            if (posConnType >= 0)
            {
                int posHash = sess.IndexOf('#', posConnType);
                if (posHash > 0)
                    sess = sess.Substring(0, posConnType + keyConnType.Length) + ConnTypeToMcSess((int)Input.ConnectionType) + sess.Substring(posHash);
            }

            // The session is built from the rewritten string, not from Input.SessionString itself.
            _mcSession = new com.dallezo.jmafkit.marketcenter.McSession(com.dallezo.jmafkit.marketcenter.McSession.CreateSessionInfoBean(sess));

            var initParameters = Input.InitParameters;
            var loginParameters = Input.LoginParameters;
            var sessionParameters = Input.SessionParameters;

            _mcSession.SetAdditionalParameters(new CommonUtility.JavaProperties(initParameters), sessionParameters, loginParameters);
            // LoginProperties and SessionProperties are static on McSession, so they are set for
            // the type as a whole and not only for this session.
            com.dallezo.jmafkit.marketcenter.McSession.LoginProperties = new CommonUtility.JavaProperties(loginParameters);
            com.dallezo.jmafkit.marketcenter.McSession.SessionProperties = new CommonUtility.JavaProperties(sessionParameters);
            // Listeners are added last, after the session has its parameters.
            _mcSession.AddServerStatusListener(this);
            _mcSession.ConnectionWatcher?.AddWatcherListener(this);
        }

        private bool DisposeMcSession()
        {
            // The field is cleared before teardown, so readers see null rather than a session that
            // is being disposed.
            var mcSession = _mcSession;
            _mcSession = null;
            if (mcSession is null) return false;

            // Unsubscribing before Dispose keeps the old session's callbacks from reaching this
            // manager. The return value tells whether a session existed.
            mcSession.RemoveServerStatusListener(this);
            mcSession.ConnectionWatcher?.RemoveWatcherListener(this);

            mcSession.Dispose();

            return true;
        }

        public override void Disconnect()
        {
            // Repeated calls are no-ops once Disconnected. Otherwise listeners are notified twice,
            // once for Disconnecting and once for Disconnected.
            if (Output.Status == Entities.Status.Disconnected)
                return;

            Output.Status = Entities.Status.Disconnecting;

            DisposeMcSession();

            Output.Status = Entities.Status.Disconnected;
        }

        public override void WakeUp()
        {
        }

        public override void Sleep()
        {
            // Only marks the request; the next Step call does the actual disconnect through
            // FallAsleep.
            Output.Status = Entities.Status.Sleeping;
        }

        private void FallAsleep()
        {
            // FallAsleep is reached only from Sleeping, so Disconnect always runs in full here
            // before SleptIn is set. Step ignores SleptIn, so the status stays there.
            Disconnect();
            Output.Status = Entities.Status.SleptIn;
        }

        public override string GetStatus()
        {
            return Output.Status.ToString();
        }

        public override void Step(int now)
        {
            // Each call looks at the current status only once and makes at most one transition.
            switch (Output.Status)
            {
                case Entities.Status.Initializing:
                    Connect();
                    break;

                case Entities.Status.Connected:
                    // A connection lost after reaching Connected is found here by polling, and the
                    // manager disconnects. If no session exists, the pattern fails and the status
                    // is left as it is.
                    if (_mcSession is { Connected: false })
                        Disconnect();
                    break;

                case Entities.Status.Connecting:
                    // The difference is compared instead of the two times, so the check still
                    // holds when TickCount wraps. Example: an attempt at 1000 and now at 16000
                    // gives 1000 + 15000 - 16000 = 0, so a session that is still not connected is
                    // disconnected.
                    if (_lastConnectionAttemptTimestamp + CONNECTION_TIMEOUT - now <= 0
                        && _mcSession is { Connected: false })
                        Disconnect();
                    break;

                case Entities.Status.Disconnecting:
                case Entities.Status.Disconnected:
                    break;

                case Entities.Status.Sleeping:
                    FallAsleep();
                    break;

                case Entities.Status.Error:
                case Entities.Status.Idle:
                default:
                    break;
            }
        }

        void com.dallezo.jmaf.serverstatus.ServerStatusListener.OnServerConnectionEstablished()
        {
            // The status is changed inside the posted delegate, and Connected is checked again
            // there, so Connected is set only if the session that is current when the delegate
            // runs reports Connected.
            _connectionProcessor.Post(() =>
            {
                if (_mcSession?.Connected ?? false)
                    Output.Status = Entities.Status.Connected;
            });
        }

        void com.dallezo.jmaf.serverstatus.ServerStatusListener.OnAuthorizedServerConnectionEstablished()
        {
            _connectionProcessor.Post(() =>
            {
                if (_mcSession?.Connected ?? false)
                    Output.Status = Entities.Status.Connected;
            });
        }

        /// <summary>
        /// Terminations are not acted on here; Step notices a dropped session by polling Connected
        /// while the status is Connected.
        /// </summary>
        void com.dallezo.jmaf.serverstatus.ServerStatusListener.OnServerConnectionTerminated()
        {
        }

        void com.dallezo.jmaf.serverstatus.ServerStatusListener.OnServerConnectionPermanentlyTerminated(string reason)
        {
        }

        void com.dallezo.jmaf.serverstatus.ServerStatusListener.OnSessionExpired()
        {
        }

        void com.dallezo.jmaf.session.ConnectionWatcherListener.OnConnectionProblem(com.dallezo.jmaf.session.ConnectionWatcher watcher, string problemMessage)
        {
        }

        /// <summary>
        /// Check for simple call to mcSession.GetAllFields();
        /// </summary>
        /// <returns>Returns IEnumerable of all ActiveFields for mc session.</returns>
        public IEnumerable<com.dallezo.jmaf.tuple.ActiveField> GetAllFields() =>
            _mcSession?.GetAllFields() ?? Enumerable.Empty<com.dallezo.jmaf.tuple.ActiveField>();

        /// <summary>
        /// Check for simple call to mcSession.GetAllTimeSeriesFields();
        /// </summary>
        /// <returns>Returns IEnumerable of all TimeSeriesField for mc session.</returns>
        public IEnumerable<com.dallezo.jmaf.charts.TimeSeriesField> GetAllTimeSeriesFields() =>
            _mcSession?.GetAllTimeSeriesFields() ?? Enumerable.Empty<com.dallezo.jmaf.charts.TimeSeriesField>();

        /// <summary>
        /// Check for simple call to mcSession.GetTimeSeriesFields(isIntraday);
        /// </summary>
        /// <param name="isIntraday">True if we need intraday fields. False if we need DWM fields.</param>
        /// <returns>Returns IEnumerable of all TimeSeriesField for mc session.</returns>
        public IEnumerable<com.dallezo.jmaf.charts.TimeSeriesField> GetTimeSeriesFields(bool isIntraday) =>
            _mcSession?.GetTimeSeriesFields(isIntraday) ?? Enumerable.Empty<com.dallezo.jmaf.charts.TimeSeriesField>();

        /// <summary>
        /// Check for simple call to mcSession.GetFlexFields();
        /// </summary>
        /// <returns>Returns IEnumerable of all TimeSeriesField for mc session.</returns>
        public IEnumerable<com.dallezo.jmaf.charts.TimeSeriesField> GetFlexFields() =>
            _mcSession?.GetFlexFields() ?? Enumerable.Empty<com.dallezo.jmaf.charts.TimeSeriesField>();

        /// <summary>
        /// The cast of a null session gives null, so no session yields null. A non-null session
        /// that is not a MappingSession throws InvalidCastException.
        /// </summary>
        public com.dallezo.jmaf.mapping.MappingProvider
            GetMappingProviderFor(int mappingType) =>
            ((com.dallezo.jmaf.mapping.MappingSession)_mcSession)?.GetMappingProviderFor(mappingType);

        /// <summary>
        /// This and the following lookups return null while no session exists, unlike the
        /// field-list getters above, which return empty sequences.
        /// </summary>
        public com.dallezo.jmaf.futureschain.FuturesChain
            GetFuturesChainFor(string root) =>
            _mcSession?.GetFuturesChainFor(root);

        public com.dallezo.jmaf.options.OptionChain
            GetOptionChainFor(com.dallezo.jmaf.RawSymbolName symbol, byte type) =>
            _mcSession?.GetOptionChainFor(symbol, type);

        public com.dallezo.jmaf.tuple.ActiveRecord
            GetActiveRecordFor(com.dallezo.jmaf.RawSymbolName symbol, bool isSnapshot) =>
            _mcSession?.GetActiveRecordFor(symbol, isSnapshot);

        /// <summary>
        /// Needs the current session to be a ChartFacetBase, in the same way as the MappingSession
        /// cast above.
        /// </summary>
        public com.dallezo.jmaf.charts.TimeSeries
            GetTimeSeriesFor(com.dallezo.jmafkit.marketcenter.TimeSeriesParameters parameters) =>
            ((com.dallezo.jmafkit.util.ChartFacetBase)_mcSession)?.GetTimeSeriesFor(parameters);

        /// <summary>
        /// Get MarketCenter session for using raw JAF functionality.
        /// </summary>
        /// <returns><see cref="com.dallezo.jmafkit.marketcenter.McSession"/> object.</returns>
        public com.dallezo.jmafkit.marketcenter.McSession GetMcSession() =>
            _mcSession;

    }
}
