using System;

using CommonUtility;
using DradaVo.UsageTracking.Data;
using DradaVo.UsageTracking.Enum;

namespace DradaVo.UsageTracking
{
    /// <summary>
    /// This class is responsible for periodicaly sending UsageTracking messages
    /// so they are still processed and also specify the qtime of the app running.
    /// It will work in the background while software acts properly.
    /// </summary>
    public class PeriodicalyMessagesSender : IDisposable
    {
        /// <summary>
        /// One day in milliseconds: 24 * 60 * 60 * 1000 = 86,400,000.
        /// </summary>
        private const double PERIODICALY_MSG_TIMER_TICK = 24 * 60 * 60 * 1000;

        private static readonly object _lockObject = new object();
         
        private System.Timers.Timer _sendMessagesPeriodicalyTimer;
        private static PeriodicalyMessagesSender _instance;

        public static PeriodicalyMessagesSender Instance
        {
            get
            {
                if (_instance == null)
                {
                    // Double-checked locking, so concurrent first calls create only one instance.
                    lock (_lockObject)
                    {
                        if (_instance == null)
                        {
                            _instance = new PeriodicalyMessagesSender();
                        }
                    }
                }

                return _instance;
            }
        }

        private PeriodicalyMessagesSender()
        {
        }

        private void StartSendMessagesPeriodicalyTimer()
        {
            // Discards any previous timer, so calling Init again leaves only one timer firing.
            StopSendMessagesPeriodicalyTimer();
            _sendMessagesPeriodicalyTimer = new System.Timers.Timer(PERIODICALY_MSG_TIMER_TICK);
            _sendMessagesPeriodicalyTimer.Elapsed += SendMessagesPeriodicalyTimer_Elapsed;
            // Repeats every interval. The first tick comes one day after start, not at start.
            _sendMessagesPeriodicalyTimer.AutoReset = true;
            _sendMessagesPeriodicalyTimer.Enabled = true;
        }

        private void StopSendMessagesPeriodicalyTimer()
        {
            if (_sendMessagesPeriodicalyTimer != null)
            {
                _sendMessagesPeriodicalyTimer.Stop();
                _sendMessagesPeriodicalyTimer.Close();
                _sendMessagesPeriodicalyTimer = null;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. Each entry has its own try, so a failure adding the
        /// session entry does not skip the machine info.
        /// </summary>
        private void SendMessagesPeriodicalyTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                DataCollector.Instance.AddLogEntry(new UsageTrackingSession(UsageTrackingSessionType.WeldeFenSession, UsageTrackingSessionInterval.Info));
            }
            catch (Exception ex)
            {
            }

            try
            {
                DataCollector.Instance.AddLogEntry(new UsageTrackingDataMachineInfo());
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Reads FSSettings directly, so settings must already be loaded. When DisableUT is set, no
        /// timer starts.
        /// </summary>
        public void Init()
        {
            // if ut logs are not disabled in order to process more complex usagetracking logs, otherwise only with information that is disable not without it.
            if (!FSSettingsManager.Instance.FSSettings.DisableUT)
                StartSendMessagesPeriodicalyTimer();
        }

        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Stops and closes the timer so no further ticks add entries.
                StopSendMessagesPeriodicalyTimer();

                disposedValue = true;
            }
        }

        ~PeriodicalyMessagesSender()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(false);
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
