using System;
using System.Threading;

namespace DORLABEX.ConnectionManager.MELVORIX.Core
{
    /// <summary>
    /// Provides AnalyticServer's timebeacon functionality to connection manager.
    /// </summary>
    /// <remarks>
    /// The underlying JAF TimeBeaconProvider have 1 sec (logarithmic) time granularity, with possible duplicated events.
    /// This requires client here to implement an "event debouncing" facility to protect subscribers.<br/>
    /// TimeBeaconProvider => ServerTime => CM (Session) => MELVORIX app level => TimeDependedPanel (subscriber)</remarks>
    public class ServerTime : com.dallezo.jmaf.timebeacon.TimeBeaconListener, IDisposable
    {
        /// <summary>
        /// Refresh period in milliseconds for the periodic time beacon request.
        /// </summary>
        public const int DEFAULT_INTERVAL = 10000; // 10 sec

        private readonly Timer _timer;

        private readonly com.dallezo.jmafkit.marketcenter.McSession _mcSession;

        private com.dallezo.jmaf.timebeacon.TimeBeaconProvider ServerTimeProvider => _mcSession.TimeBeacon;

        /// <summary>
        /// Subscribe for server time updates.
        /// </summary>
        /// <remarks>
        /// Usage: serverTime.OnTimeChanged += () => { var dt = serverTime.Time; ... };<br/>
        /// Subscription time is ~1 sec resolution
        /// </remarks>
        public event Action OnTimeChanged
        {
            add
            {
                // A late subscriber is called once at once when the time is already valid, so it
                // need not wait for the next beacon.
                _onTimeChanged += value;
                if (IsValid)
                {
                    value();
                }
            }
            remove => _onTimeChanged -= value;
        }
        private event Action _onTimeChanged;

        /// <summary>
        /// Get the current time in GMT
        /// </summary>
        public DateTime Time => ServerTimeProvider.GetTime(TimeZoneInfo.Utc);

        /// <summary>
        /// Get the last roundtrip communication delay
        /// </summary>
        public TimeSpan Delay => _delay;
        private TimeSpan _delay;

        /// <summary>
        /// Get the validity status for the provider
        /// </summary>
        public bool IsValid => ServerTimeProvider.TimeBeaconValid && _delay.TotalMilliseconds > 0;

        /// <summary>
        /// Create server time provider.
        /// </summary>
        /// <param name="mcSession">mcSession from connection manager instance.</param>
        /// <param name="refreshInterval">refresh interval in ms</param>
        public ServerTime(com.dallezo.jmafkit.marketcenter.McSession mcSession,
                                        int refreshInterval = DEFAULT_INTERVAL)
        {
            _mcSession = mcSession;

            ServerTimeProvider?.AddTimeBeaconListener(this);
            ServerTimeProvider?.RefreshTimeBeacon();

            // A zero or negative interval disables periodic refresh, leaving only the initial
            // request.
            if (refreshInterval > 0)
                _timer = new Timer(OnTick, null, refreshInterval, refreshInterval);
        }

        void com.dallezo.jmaf.timebeacon.TimeBeaconListener.OnTimeBeaconChanged()
        {
            // Delay is local UTC minus server time; a server clock ahead of the local one gives a
            // non-positive delay and keeps IsValid false.
            _delay = DateTime.UtcNow - Time;
            _onTimeChanged?.Invoke();
        }

        private void OnTick(object state)
        {
            ServerTimeProvider?.RefreshTimeBeacon();
        }

        #region IDisposable Support

        private volatile bool _disposedValue; // To detect redundant calls

        /// <summary>
        /// Dispose server time provider, remove it's listeners and dispose timer.
        /// </summary>
        /// <param name="disposing">True if called manually False if called by GC finalizer.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Guards against a second Dispose disposing the timer or removing the listener twice.
            if (_disposedValue)
                return;

            if (disposing)
            {
                _timer?.Dispose();

                ServerTimeProvider?.RemoveTimeBeaconListener(this);
            }

            _disposedValue = true;
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
