/*
 * Keeps a CScreen session going by passing Input's credentials to the shared SessionManager and
 * publishing the resulting status through Output. The constructor wraps the loggers, builds Input
 * and Output, and waits for the provider node to exist before it listens for global settings.
 * Those settings then set the stopped flag and the refresh interval. Step is called repeatedly
 * with the current tick count: it connects while no status exists and, once connected without
 * auto-refresh, calls Refresh at most once per interval.
 */
using System;
using System.Reflection;

using CommonUtility;

using DORLABEX.CScreen;
using DORLABEX.CScreen.Data;
using DORLABEX.ConnectionManager.Factory.CScreen;
using DORLABEX.Common;
using DORLABEX.Common.Processors;

using RenviRio;

using DradaVo.ConnectionManager.CScreen.Entities;
using DradaVo.ConnectionManager.CScreen.Interfaces;
using DradaVo.ConnectionManager.Common;
using DradaVo.ConnectionManager.Common.Loggers;

namespace DradaVo.ConnectionManager.CScreen
{
    public class CScreenConnectionManager : Common.ConnectionManager
                                            , ICScreenConnectionManager
                                            , ICScreenConnector
    {
        /// <summary>
        /// Default interval in milliseconds, also used whenever the configured value is zero or
        /// negative.
        /// </summary>
        public const int DEFAULT_RECURRING_REFRESH_FREQUENCY = 10000;

        private volatile bool _isStopped;

        public int RecurringRefreshFrequency => _recurringRefreshFrequency > 0 ? _recurringRefreshFrequency : DEFAULT_RECURRING_REFRESH_FREQUENCY;
        public bool IsStopped => _isStopped;

        public Input Input => _input;
        public Output Output => _output;
        public override bool IsConnected => Output?.Status?.ConnectionStatus == EConnectionStatus.Connected;

        private readonly Input _input;
        private readonly Output _output;

        private volatile bool _isDisposed = false;

        #region Network

        private volatile int _recurringRefreshFrequency = DEFAULT_RECURRING_REFRESH_FREQUENCY;

        /// <summary>
        /// Tick count of the last refresh attempt; starting at construction time delays the first
        /// refresh by one full interval.
        /// </summary>
        private volatile int _lastRefreshTimestamp = Environment.TickCount;

        #endregion Network

        public CScreenConnectionManager(string url, bool useToken, string username, string token, string password, bool autoRefreshEnabled = false)
        {
            // Each registration wraps whatever logger was already registered for the type (or
            // null) in a ProxyLogger bound to this manager, so later logging from these types goes
            // through it.
            LoggerFactory.RegisterLogger(typeof(CSApiConnection), new ProxyLogger(this, LoggerFactory.IsRegistered(typeof(CSApiConnection)) ? LoggerFactory.GetLogger(typeof(CSApiConnection)) : null));
            LoggerFactory.RegisterLogger(typeof(CScreenDataSource), new ProxyLogger(this, LoggerFactory.IsRegistered(typeof(CScreenDataSource)) ? LoggerFactory.GetLogger(typeof(CScreenDataSource)) : null));

            _input = new Input(url, useToken, username, token, password, autoRefreshEnabled);
            _output = new Output(this)
            {
                SessionManager = SessionManager.Instance
            };

            ProviderNode.Instance.OnNodeCreated += OnNodeCreated;
        }

        private void OnNodeCreated(CU.ShMem.Node obj)
        {
            // Unsubscribes first so settings are hooked only once, and marshals the call to the
            // node's thread when needed.
            ProviderNode.Instance.OnNodeCreated -= OnNodeCreated;
            if (ProviderNode.Instance.InvokeRequired)
            {
                ProviderNode.Instance.Invoke(new CU.ShMem.TCallback0.DCallback(InitializeSettings));
                return;
            }
            InitializeSettings();
        }

        private void InitializeSettings()
        {
            // Removing before adding keeps a single subscription if this runs again.
            GlobalSettings.GlobalInstance.OnChanged -= OnSettingsChanged;
            GlobalSettings.GlobalInstance.OnChanged += OnSettingsChanged;
        }

        private void OnSettingsChanged(GlobalSettings obj)
        {
            _isStopped = GlobalSettings.Instance.IsQBStopped;
            // Settings hold seconds, so 15 becomes 15000 ms; the product is formed as a long
            // before the cast.
            _recurringRefreshFrequency = (int)(GlobalSettings.Instance.RecurringRefreshFrequency * 1000L);
        }

        public override void Connect()
        {
            if(Input.UseToken)
            {
                Output.Status = Output.SessionManager.Initialize(
                    serverURL: Input.Url
                    , token: Input.Token
                    , autoRefreshEnabled: Input.AutoRefreshEnabled);
            }
            else
            {
                Output.Status = Output.SessionManager.Initialize(
                    serverURL: Input.Url
                    , username: Input.Username
                    , password: Input.Password
                    , autoRefreshEnabled: Input.AutoRefreshEnabled);
            }
        }

        public override void Disconnect()
        {
            Output.SessionManager.Deinitialize();
        }

        public override string GetStatus()
        {
            return Output.Status?.ConnectionStatusString;
        }

        public override string GetStatusDescription()
        {
            return Output.Status?.ConnectionStatusDescription;
        }

        public void SetRecurringRefreshFrequency(int recurringRefreshFrequency)
        {
            // Looks the property up by name, public or not, and does nothing when the session type
            // has none; the interval Step uses is not changed here.
            PropertyInfo propertyInfo = Output.SessionManager.GetType().GetProperty("RecurringRefreshFrequency", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
            if (propertyInfo != null)
            {
                propertyInfo.SetValue(Output.SessionManager, recurringRefreshFrequency);
            }
        }

        public override void Step(int now)
        {
            // Retries Connect on every step until a status object exists.
            if (Output.Status == null)
            {
                Connect();
            }

            if (Output.Status?.ConnectionStatus == EConnectionStatus.Connected && !Input.AutoRefreshEnabled && RecurringRefreshFrequency > 0)
            {
                SessionManager instance = GetSessionManager();
                // Comparing the difference rather than the sum keeps this right across tick-count
                // wraparound in unchecked arithmetic; with last 5000, interval 10000 and now 15000
                // it gives 0 and refreshes.
                if (instance != null && _lastRefreshTimestamp + RecurringRefreshFrequency - now <= 0)
                {
                    if (!IsStopped)
                    {
                        instance.Refresh();
                    }
                    // Advances even when stopped, so after resuming the next refresh waits one
                    // interval.
                    _lastRefreshTimestamp = now;
                }
            }
        }

        #region IDisposable

        protected override void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                ProviderNode providerNode = ProviderNode.Instance;
                if (providerNode != null)
                {
                    // Detaches from the node on both the dispose and finalizer paths.
                    providerNode.OnNodeCreated -= OnNodeCreated;
                }
                if (disposing)
                {
                    Disconnect();
                    (_output as IDisposable)?.Dispose();
                }

                _isDisposed = true;
            }

            base.Dispose(disposing);
        }

        #endregion IDisposable

        public SessionManager GetSessionManager()
        {
            return SessionManager.Instance;
        }
    }
}
