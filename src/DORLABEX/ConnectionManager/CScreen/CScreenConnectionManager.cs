/*
 * Drives one CScreen connection through a status state machine held in Output.Status. Initialize
 * stores the credentials in Input and moves to Initializing. Each Step call then acts on the
 * current status: it connects from Initializing, disconnects into SleptIn from Sleeping, and, when
 * connected without auto-refresh, posts a periodic session refresh. Connect gets a data source
 * from the shared SessionManager and watches its status events, which are handed to the injected
 * worker. Global settings, hooked up once the provider node is created, supply the stop flag and
 * the refresh interval.
 */
using System;
using CU.ShMem;
using DORLABEX.Common;
using DORLABEX.Common.Processors;
using DORLABEX.ConnectionManager.CScreen.Entities;
using DORLABEX.ConnectionManager.CScreen.Interfaces;
using DORLABEX.ConnectionManager.Common;
using DORLABEX.ConnectionManager.Factory.CScreen;
using DORLABEX.ConnectionManager.Factory.Common;
using DORLABEX.CScreen;
using DORLABEX.CScreen.Data;
using CommonUtility;

using Status = DORLABEX.ConnectionManager.CScreen.Entities.Status;

namespace DORLABEX.ConnectionManager.CScreen
{
    public class CScreenConnectionManager : Common.ConnectionManager, Interfaces.ICScreenConnector, Factory.CScreen.ICScreenConnector
    {
        #region Constants

        /// <summary>
        /// Refresh interval in milliseconds, 10000, used whenever the settings give zero or less.
        /// </summary>
        public const int DEFAULT_RECURRING_REFRESH_FREQUENCY = 10 * 1000;

        #endregion Constants

        #region Fields
        private volatile bool _isStopped = false;
        private volatile int _recurringRefreshFrequency = DEFAULT_RECURRING_REFRESH_FREQUENCY;
        /// <summary>
        /// Tick count of the last refresh check that came due; it stays -1 until Initialize
        /// back-dates it.
        /// </summary>
        private volatile int _lastRefreshTimestamp = -1;

        /// <summary>
        /// The data source this manager currently owns; status callbacks compare against it so that
        /// events from an older source are ignored.
        /// </summary>
        private volatile CScreenDataSource _dataSource;

        /// <summary>
        /// Status reactions and refresh calls are passed to this worker through Post instead of
        /// running on the caller's thread.
        /// </summary>
        private readonly IWorker _connectionProcessor;
        #endregion Fields

        #region Properties

        public Input Input { get; }

        public Output Output { get; }

        public override bool IsConnected => Output.Status == Status.Connected;

        protected override bool IsInitialized => Input.IsInitialized;

        public bool IsSleeping => Output.Status == Status.Sleeping || Output.Status == Status.SleptIn;

        /// <summary>
        /// Falls back to the default when the settings produced zero or a negative value, so the
        /// refresh check in Step always has a positive interval.
        /// </summary>
        public int RecurringRefreshFrequency => _recurringRefreshFrequency > 0 ? _recurringRefreshFrequency : DEFAULT_RECURRING_REFRESH_FREQUENCY;
        public bool IsStopped => _isStopped;
        #endregion Properties

        #region Constructors and Destructors
        public CScreenConnectionManager(IWorker connectionProcessor)
        {
            Input = new Input();
            Output = new Output(this);

            _connectionProcessor = connectionProcessor;

            // The settings subscription waits until the provider node exists; see OnNodeCreated.
            ProviderNode.Instance.OnNodeCreated += OnNodeCreated;
        }

        private void OnNodeCreated(Node obj)
        {
            // Unsubscribing first means this handler runs only once.
            ProviderNode.Instance.OnNodeCreated -= OnNodeCreated;

            // When called off the node's thread, InitializeSettings is run on that thread through
            // Invoke.
            if (ProviderNode.Instance.InvokeRequired)
            {
                ProviderNode.Instance.Invoke(InitializeSettings);
                return;
            }

            InitializeSettings();
        }

        private void InitializeSettings()
        {
            // Removing the handler before adding it keeps a single subscription if this runs more
            // than once.
            GlobalSettings.GlobalInstance.OnChanged -= OnSettingsChanged;
            GlobalSettings.GlobalInstance.OnChanged += OnSettingsChanged;
        }

        private void OnSettingsChanged(GlobalSettings obj)
        {
            _isStopped = GlobalSettings.Instance.IsQBStopped;
            // The setting is multiplied by 1000 to get milliseconds, e.g. a setting of 30 gives
            // 30000.
            _recurringRefreshFrequency = (int)(GlobalSettings.Instance.RecurringRefreshFrequency * 1000L);
        }

        #endregion Constructors and Destructors

        #region Methods

        public void Initialize(string url, bool useToken, string username, string token, string password, bool autoRefreshEnabled)
        {
            // Back-dating by one interval makes the first Connected Step due for a refresh at
            // once: with interval 10000 and tick T, the stored value is T-10000, so
            // T-10000+10000-now <= 0 for any now >= T.
            _lastRefreshTimestamp = Environment.TickCount - RecurringRefreshFrequency;
            Input.Initialize(url, useToken, username, token, password, autoRefreshEnabled);
            Initialize();
        }

        protected override void Initialize()
        {
            // A sleeping or slept-in manager keeps that status; only WakeUp returns it to
            // Initializing.
            if (!IsSleeping)
            {
                Output.Status = Status.Initializing;
            }
        }

        public override void Connect()
        {
            // Without parameters from Initialize(...), the status stays unchanged, so Step retries
            // on every call while the status is Initializing.
            if (!IsInitialized)
            {
                return;
            }

            Output.Status = Status.Connecting;

            // Any earlier data source is detached and the session is deinitialized before a new
            // source is created.
            DisposeDataSource();

            var manager = GetSessionManager();
            CScreenDataSource dataSource;
            if (Input.UseToken)
            {
                dataSource = manager.Initialize(Input.Url, Input.Token, Input.AutoRefreshEnabled);
            }
            else
            {
                dataSource = manager.Initialize(Input.Url, Input.Username, Input.Password, Input.AutoRefreshEnabled);
            }
            // The field is set before subscribing so that the identity check in the handler
            // matches this source.
            _dataSource = dataSource;
            dataSource.ConnectionStatusChanged += DataSource_ConnectionStatusChanged;
            // calling DataSource_ConnectionStatusChanged directly instead of just subscribing is necessary so that Connecting statuses aren't triggered due to updating a token
            // and to handle weird intermittent issues with CScreen where it doesn't issue Connected statuses
            DataSource_ConnectionStatusChanged(dataSource, dataSource.ConnectionStatus);
        }

        private void DataSource_ConnectionStatusChanged(IConnectionStatus source, EConnectionStatus status)
        {
            if (status == EConnectionStatus.Connected)
            {
                _connectionProcessor.Post(() =>
                {
                    // A source that has since been replaced or disposed is ignored, so a late
                    // Connected event cannot overwrite a newer connection's status.
                    if (ReferenceEquals(_dataSource, source))
                    {
                        Output.Status = Status.Connected;
                    }
                });
            }
            else if (status == EConnectionStatus.NotConnectedBadCredentials || status == EConnectionStatus.Error)
            {
                // Bad credentials or an error runs a full Disconnect on the worker, which ends in
                // Disconnected; nothing here reconnects by itself.
                _connectionProcessor.Post(this.Disconnect);
            }
        }

        /// <summary>
        /// Returns true only when a data source existed; because the field is cleared first, a
        /// second call finds nothing to dispose.
        /// </summary>
        private bool DisposeDataSource()
        {
            var dataSource = _dataSource;
            _dataSource = null;

            if (dataSource != null)
            {
                dataSource.ConnectionStatusChanged -= DataSource_ConnectionStatusChanged;
                GetSessionManager()?.Deinitialize();
                return true;
            }

            return false;
        }

        public override void Disconnect()
        {
            // Returning here avoids sending Disconnecting and Disconnected notifications again.
            if (Output.Status == Status.Disconnected)
            {
                return;
            }

            Output.Status = Status.Disconnecting;

            DisposeDataSource();

            Output.Status = Status.Disconnected;
        }

        public override void WakeUp()
        {
            if (IsDisposed)
            {
                return;
            }

            Output.Status = Status.Initializing;
        }

        public override void Sleep()
        {
            Output.Status = Status.Sleeping;
        }

        /// <summary>
        /// Step calls this for Sleeping; it ends in SleptIn, which Step ignores until WakeUp.
        /// </summary>
        private void FallAsleep()
        {
            Disconnect();

            Output.Status = Status.SleptIn;
        }

        public override string GetStatus() => Output.Status.ToString();

        /// <summary>
        /// now is a millisecond tick count; statuses other than the three handled here are left
        /// unchanged.
        /// </summary>
        public override void Step(int now)
        {
            switch (Output.Status)
            {
                case Status.Initializing:
                    Connect();
                    break;
                case Status.Sleeping:
                    FallAsleep();
                    break;
                case Status.Connected:
                    if (!Input.AutoRefreshEnabled && RecurringRefreshFrequency > 0)
                    {
                        var sessionManager = GetSessionManager();
                        // Subtracting instead of comparing now >= last + interval keeps the check
                        // working when the tick count wraps. Example: last 1000, interval 10000,
                        // now 11000 gives 0, so a refresh is due.
                        if (sessionManager != null && (_lastRefreshTimestamp + RecurringRefreshFrequency - now) <= 0)
                        {
                            // While stopped, no refresh is posted but the timestamp still
                            // advances, so the next attempt waits a full interval.
                            if(!IsStopped) _connectionProcessor.Post(sessionManager.Refresh);
                            _lastRefreshTimestamp = now;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns the shared singleton, so every manager works with the same session.
        /// </summary>
        public SessionManager GetSessionManager()
        {
            return SessionManager.Instance;
        }

        /// <summary>
        /// Both subscriptions are removed with null checks in case the singletons are absent at
        /// this point.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            var providerNode = ProviderNode.Instance;
            if (providerNode != null)
            {
                providerNode.OnNodeCreated -= OnNodeCreated;
            }
            var globalSettings = GlobalSettings.GlobalInstance;
            if (globalSettings != null)
            {
                globalSettings.OnChanged -= OnSettingsChanged;
            }

            base.Dispose(disposing);
        }
        #endregion Methods
    }
}
