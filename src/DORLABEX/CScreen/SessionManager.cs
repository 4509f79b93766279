namespace DORLABEX.CScreen
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    using DORLABEX.CScreen.Data;
    using DORLABEX.CScreen.Interfaces;
    using DORLABEX.CScreen.Model;
    using DORLABEX.CScreen.Sessions;

    using CommonUtility;

    /// <summary>
    /// Represents a session manager.
    /// </summary>
    public class SessionManager : ICSSessionManager, IDisposable
    {
        /// <summary>
        /// Gets a single instance of sesssion manager class.
        /// </summary>
        /// <returns>A sigle instance of sesssion manager class.</returns>
        public static SessionManager Instance { get; } = new SessionManager();

        private readonly ConcurrentQueue<Notification> _notifications = new ConcurrentQueue<Notification>();

        private volatile CScreenDataSource _dataSource;

        /// <summary>
        /// A flag that indicates whether <see cref="SessionManager"/> is suspended or no.
        /// </summary>
        /// <returns><c>true</c> if sesesion manager is suspended; otherwise <c>false</c>.</returns>
        public bool IsSuspended { get { return _isSuspended; } }

        private volatile bool _isSuspended;

        /// <summary>
        /// A flag that indicates whether <see cref="SessionManager"/> is auto refresh (recurring) is enabled or no.
        /// </summary>
        /// <returns><c>true</c> if auto refresh is enabled; otherwise <c>false</c>.</returns>
        public bool IsAutoRefreshEnabled { get { return _isAutoRefreshEnabled; } }

        private volatile bool _isAutoRefreshEnabled;

        /// <summary>
        /// The default is 10000 ms. The refresher thread reads it on every cycle, so a change takes
        /// effect from the next wait.
        /// </summary>
        private volatile int _recurringRefreshFrequency = 10000;

        /// <summary>
        /// Gets a freuqnecy of recurring refresh performance (in milliseconds).
        /// </summary>
        /// <returns>A freuqnecy of recurring refresh performance (in milliseconds).</returns>
        public int RecurringRefreshFrequency
        {
            get { return _recurringRefreshFrequency; }
            internal set { _recurringRefreshFrequency = value; }
        }

        /// <summary>
        /// Gets a storage for RTD values.
        /// </summary>
        /// <returns>A storage of RTD values.</returns>
        public RTDSessionContainer RTDSessions { get { return RTDSessionContainer.Instance; } }

        private class Notification
        {
            private readonly Action _notification;

            public Notification(Action notification)
            {
                _notification = notification;
            }

            public void Notify() => _notification();
        }

        private SessionManager()
        {
        }

        /// <summary>
        /// Creates a new data source.
        /// </summary>
        /// <param name="serverURL">A server URL.</param>
        /// <param name="token">An token.</param>
        /// <param name="autoRefreshEnabled">A flag indicating whether auto refresh (recurring) is enabled or not.</param>
        /// <param name="refreshInterval">An interval in miliseconds for each refresh.</param>
        /// <returns>A new data source.</returns>
        public CScreenDataSource Initialize(string serverURL, string token, bool autoRefreshEnabled = false, int? refreshInterval = null)
        {
            // Any previous data source is disconnected first, so each Initialize call leaves at
            // most one data source attached to ReadyChanged.
            Deinitialize();

            if (refreshInterval.HasValue)
            {
                RecurringRefreshFrequency = refreshInterval.Value;
            }

            _isAutoRefreshEnabled = autoRefreshEnabled;

            _dataSource = new CScreenDataSource(serverURL, token);
            _dataSource.ReadyChanged += ReadyChanged;
            _dataSource.Connect();

            return _dataSource;
        }

        /// <summary>
        /// Creates a new data source.
        /// </summary>
        /// <param name="serverURL">A server URL.</param>
        /// <param name="username">An username.</param>
        /// <param name="password">An password.</param>
        /// <param name="autoRefreshEnabled">A flag indicating whether auto refresh (recurring) is enabled or not.</param>
        /// <param name="refreshInterval">An interval in miliseconds for each refresh.</param>
        /// <returns>A new data source.</returns>
        public CScreenDataSource Initialize(string serverURL, string username, string password, bool autoRefreshEnabled = false, int? refreshInterval = null)
        {
            Deinitialize();

            if (refreshInterval.HasValue)
            {
                RecurringRefreshFrequency = refreshInterval.Value;
            }

            _isAutoRefreshEnabled = autoRefreshEnabled;

            _dataSource = new CScreenDataSource(serverURL, username, password);
            _dataSource.ReadyChanged += ReadyChanged;
            _dataSource.Connect();

            return _dataSource;
        }

        /// <summary>
        /// Decomposes an existing data source.
        /// </summary>
        public void Deinitialize()
        {
            var dataSource = _dataSource;
            if (dataSource != null)
            {
                // Sessions are unsubscribed before the old source disconnects, then resubscribed
                // afterwards. Resume runs while _dataSource still refers to the old, disconnected
                // source, so those subscriptions either queue until it reports ready or are made
                // against it.
                var isResumed = !_isSuspended;
                if (isResumed)
                {
                    Suspend();
                }

                dataSource.ReadyChanged -= ReadyChanged;
                dataSource.Disconnect();

                if (isResumed)
                {
                    Resume();
                }
            }
        }

        /// <summary>
        /// Forces a specified excel parameter to refresh recalculate it.
        /// </summary>
        /// <param name="paremeters">A parameters of cell whose must be recalculated.</param>
        public void Refresh(CSParameters paremeters)
        {
            Session session;
            if (ExcelContainer.Instance.TryGetParameter(paremeters.WorkbookName, paremeters.Worksheet, paremeters.CellAddress, out session))
            {
                session.Refresh();
            }
            else
            {
                Trace.TraceWarning("Unable to refresh CScreen parameters ({0}). Reason: There is no RTD subscription.", paremeters);
            }
        }

        /// <summary>
        /// Refreshes all ever RTD subscribe results.
        /// </summary>
        public void Refresh()
        {
            AutoDemandableSession.Refresher.Refresh();
        }

        /// <summary>
        /// Suspends all of subscription.
        /// </summary>
        public void Suspend()
        {
            _isSuspended = true;
            foreach (var session in RTDSessionContainer.Instance.GetAllSessions())
            {
                session.Suspend();
            }
        }

        /// <summary>
        /// Resumes all of subscription.
        /// </summary>
        public void Resume()
        {
            _isSuspended = false;
            foreach (var session in RTDSessionContainer.Instance.GetAllSessions())
            {
                session.Resume();
            }
        }

        private void ReadyChanged(bool isReady)
        {
            // The non-short-circuit & evaluates both operands. Queued subscriptions run only after
            // the source reports ready.
            if (_dataSource != null & isReady)
            {
                // The loop drains the queue on the thread that raised ReadyChanged, so a
                // subscription enqueued during the drain also runs in this pass.
                while (!_notifications.IsEmpty & isReady)
                {
                    Notification notification;
                    if (_notifications.TryDequeue(out notification))
                    {
                        notification.Notify();
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes to a specified list of underlyings and strategies.
        /// </summary>
        /// <param name="workbookName">A current excel workbook name.</param>
        /// <param name="worksheet">A current excel worksheet name.</param>
        /// <param name="cellAddress">A current excel cell address.</param>
        /// <param name="underlyingFilter">A list of underlying filter.</param>
        /// <param name="strategyFilter">A list of strategy filter.</param>
        /// <param name="fields">A list of fields to subscribe.</param>
        /// <param name="sortOrder">A list of column sorting orders.</param>
        /// <param name="isSnapshot">A flag whether it is a snapshot subscribe or real-time subscription.</param>
        /// <param name="precision">Decimal precision to use for CScreen output.</param>
        /// <param name="callback">A callback that notifies the Excel that a value has been changed.</param>
        /// <param name="demandSession">A flag passed to the session factory when the session is created.</param>
        /// <returns>A <see cref="IValueLink"/> instance.</returns>
        public IValueLink SubscribeTo(string workbookName, string worksheet, string cellAddress, string[] underlyingFilter, string[] strategyFilter, string[] fields, string[] sortOrder, bool isSnapshot, int precision, WriteMatrixDelegate callback, bool demandSession = true)
        {
            Trace.TraceInformation($"New CScreen subscription request (workbookName: {workbookName}; worksheet: {worksheet}; cellAddress: {cellAddress}; underlyingFilter [{string.Join(", ", underlyingFilter ?? Enumerable.Empty<string>())}]; strategyFilter: [{string.Join(",", strategyFilter ?? Enumerable.Empty<string>())}]; sortOrder: [{string.Join(",", sortOrder ?? Enumerable.Empty<string>())}]; isSnapshot: {isSnapshot}; precision: {precision}) has been received.");

            if (_dataSource == null)
            {
                return null;
            }

            Session session;
            // A cell can hold only one session, so re-entering the formula disposes the previous
            // subscription before making a new one.
            if (ExcelContainer.Instance.TryGetParameter(workbookName, worksheet, cellAddress, out session))
            {
                session.Dispose();
            }

            // While suspended, the session is created without a handle and then suspended at once,
            // so it joins the paused set. The IsSuspended check is repeated so that a resume that
            // happened meanwhile is not missed.
            if (Instance.IsSuspended)
            {
                session = SessionFactory.Instance.CreateNewSession(
                    workbookName,
                    worksheet,
                    cellAddress,
                    sessionId: null,
                    isSnapshot: isSnapshot,
                    creationString: String.Empty,
                    underlyingFilter,
                    strategyFilter,
                    fields,
                    sortOrder,
                    precision,
                    callback,
                    demandSession).Initialize();

                var rtdSession = session as IRTDSession;
                if (rtdSession != null)
                {
                    rtdSession.Suspend();
                    if (!Instance.IsSuspended)
                    {
                        rtdSession.Resume();
                    }
                }
            }
            else if (_dataSource.IsReady)
            {
                Trace.TraceInformation("CScreen is about to be subscribed.");
                var handle = _dataSource.SubscribeTo(underlyingFilter, strategyFilter, fields, sortOrder, precision);
                Trace.TraceInformation($"CScreen has been subscribed to dataSource ({_dataSource}).");

                session = SessionFactory.Instance.CreateNewSession(
                    workbookName,
                    worksheet,
                    cellAddress,
                    handle,
                    isSnapshot: isSnapshot,
                    creationString: String.Empty,
                    underlyingFilter,
                    strategyFilter,
                    fields,
                    sortOrder,
                    precision,
                    callback,
                    demandSession).Initialize();

                _dataSource.AddListener(handle, session.Callback);

                Trace.TraceInformation($"CScreen session ({session}) has been attached to dataSource listener.");
            }
            else
            {
                // This path is used when the source exists but is not ready. The session is
                // created without calling Initialize; the queued action initializes it with the
                // real handle once the source becomes ready.
                session = SessionFactory.Instance.CreateNewSession(
                    workbookName,
                    worksheet,
                    cellAddress,
                    sessionId: null,
                    isSnapshot: isSnapshot,
                    creationString: String.Empty,
                    underlyingFilter,
                    strategyFilter,
                    fields,
                    sortOrder,
                    precision,
                    callback,
                    demandSession);

                _notifications.Enqueue(new Notification(() =>
                {
                    Trace.TraceInformation("CScreen is about to be subscribed.");
                    // The closure reads _dataSource when it runs, not when it was queued, so it
                    // subscribes through whichever source is current at that moment.
                    var handle = _dataSource.SubscribeTo(underlyingFilter, strategyFilter, fields, sortOrder, precision);
                    Trace.TraceInformation($"CScreen has been subscribed to dataSource ({_dataSource}).");

                    session.Initialize(handle);

                    _dataSource.AddListener(handle, session.Callback);

                    Trace.TraceInformation($"CScreen session ({session}) has been attached to dataSource listener.");
                }));

                // This drains the queue now in case the source became ready between the IsReady
                // check and the enqueue.
                ReadyChanged(_dataSource.IsReady);
            }

            return session;
        }

        /// <summary>
        /// This resubscribes an existing session, such as on resume, reusing its stored filters,
        /// fields and precision.
        /// </summary>
        internal IValueLink SubscribeTo(Session session, string[] sortOrder)
        {
            if (_dataSource == null)
            {
                return null;
            }

            if (_dataSource.IsReady)
            {
                var handle = _dataSource.SubscribeTo(session.UnderlyingFilter, session.StrategyFilter, session.Fields, sortOrder, session.Precision);
                session.Initialize(handle);
                _dataSource.AddListener(handle, session.Callback);
            }
            else
            {
                _notifications.Enqueue(new Notification(() =>
                {
                    var handle = _dataSource.SubscribeTo(session.UnderlyingFilter, session.StrategyFilter, session.Fields, sortOrder, session.Precision);
                    session.Initialize(handle);
                    _dataSource.AddListener(handle, session.Callback);
                }));

                ReadyChanged(_dataSource.IsReady);
            }

            return session;
        }

        internal void UnsubscribeFrom(int handle)
        {
            // When the source is not connected, nothing is sent, and the server-side listener and
            // subscription for the handle are left as they are.
            if (_dataSource != null && _dataSource?.ConnectionStatus == EConnectionStatus.Connected)
            {
                _dataSource.RemoveListener(handle);
                _dataSource.UnsubscribeFrom(handle);
            }
        }

        /// <summary>
        /// Gets a list of display categories.
        /// </summary>
        /// <returns>A list of display categories.</returns>
        public IEnumerable<ICSDisplayCategory> GetDisplayCategories()
        {
            // Every query below returns an empty sequence, or null for the field type, until the
            // source is ready, so callers cannot tell "not connected" from "none".
            if (_dataSource?.IsReady == true)
            {
                return _dataSource.GetDisplayCategories();
            }

            return Enumerable.Empty<ICSDisplayCategory>();
        }

        /// <summary>
        /// Gets a strategies of a specified display category.
        /// </summary>
        /// <returns>Strategies of a specified display category.</returns>
        public IEnumerable<ICSStrategy> GetStrategies()
        {
            if (_dataSource?.IsReady == true)
            {
                return _dataSource.GetStrategies();
            }

            return Enumerable.Empty<ICSStrategy>();
        }

        /// <summary>
        /// Gets a fields of a specified category.
        /// </summary>
        /// <returns>A fields of a specified category.</returns>
        public IEnumerable<ICSField> GetFields()
        {
            if (_dataSource?.IsReady == true)
            {
                return _dataSource.AllFields;
            }

            return Enumerable.Empty<ICSField>();
        }

        /// <summary>
        /// Gets a default fields of a specified category.
        /// </summary>
        /// <returns>A fields of a specified category.</returns>
        public IEnumerable<ICSField> GetDefaultFields()
        {
            if (_dataSource?.IsReady == true)
            {
                return _dataSource.DefaultFields;
            }
            return Enumerable.Empty<ICSField>();
        }

        /// <summary>
        /// Gets a field's value type.
        /// </summary>
        /// <returns>A field's value type, otherwise, <c>null</c>.</returns>
        public Type GetFieldType(string fieldName)
        {
            var field = _dataSource?.IsReady == true ? _dataSource.FindField(fieldName) : null;
            return field?.Type;
        }

        private bool _disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    if (_dataSource != null)
                    {
                        _dataSource.ReadyChanged -= ReadyChanged;
                        _dataSource.Disconnect();
                    }
                }

                _disposedValue = true;
            }
        }

        void IDisposable.Dispose()
        {
            Dispose(true);
        }
    }
}
