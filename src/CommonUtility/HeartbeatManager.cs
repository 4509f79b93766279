/*
 * Keeps a shared deadline, _nextUpdateTime, in whole seconds of Environment.TickCount. Once Start
 * is called on the singleton, a timer firing every 5000 ms moves the deadline to now + 5 s on each
 * tick. Callers can move it the same way through the IfNeeded methods, which act only once the
 * deadline has been reached. Stop is final: after it, Start returns false.
 */
using System;
using System.Timers;

namespace CommonUtility
{
    public class HeartbeatManager : IDisposable
    {
        private static readonly HeartbeatManager _instance = new HeartbeatManager();
        private const int _TIMEOUT = 5;
        /// <summary>
        /// Starting at int.MinValue makes the first IfNeeded check always pass, since no tick value
        /// is smaller.
        /// </summary>
        private static volatile int _nextUpdateTime = int.MinValue;
        private volatile bool _isStopped;
        private Timer _timer;
        private const int _HEARTBEAT_INTERVAL = 5;
        private volatile bool _disposedValue;

        public static HeartbeatManager Instance
        {
            get { return _instance; }
        }

        private HeartbeatManager()
        {
        }

        public bool Start()
        {
            if (_isStopped)
            {
                return false;
            }
            _timer = new Timer();
            _timer.Interval = 5000;
            _timer.Elapsed += OnTimerTick;
            _timer.Start();
            return true;
        }

        private static void OnTimerTick(object sender, EventArgs e)
        {
            int tickCount = Environment.TickCount / 1000;
            UpdateTimer(tickCount);
        }

        private static void UpdateTimer(int tickCount)
        {
            _nextUpdateTime = tickCount + _TIMEOUT;
        }

        public static void UpdateTimerIfNeeded()
        {
            int tickCount = Environment.TickCount / 1000;
            if (_nextUpdateTime <= tickCount)
            {
                UpdateTimer(tickCount);
            }
        }

        public static void LockFreeUpdateTimerIfNeeded()
        {
            LockFreeUpdateTimerIfNeeded(Environment.TickCount);
        }

        /// <summary>
        /// Takes raw milliseconds. For example, 12345 becomes 12 s, and if the deadline is 12 or
        /// earlier it moves to 17.
        /// </summary>
        public static void LockFreeUpdateTimerIfNeeded(int tickCount)
        {
            tickCount /= 1000;
            if (_nextUpdateTime <= tickCount)
            {
                UpdateTimer(tickCount);
            }
        }

        public void Stop()
        {
            _isStopped = true;
            _timer?.Stop();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                // The handler is removed before the timer is stopped and disposed. _disposedValue
                // makes repeat calls do nothing.
                if (disposing)
                {
                    if (_timer != null)
                    {
                        _timer.Elapsed -= OnTimerTick;
                        Stop();
                        _timer.Dispose();
                    }
                }
                _disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
