/*
 * Polls for collected field and symbol usage every two seconds and passes it on to the
 * user-interface usage tracker. The timer starts as soon as the object is constructed, and Stop
 * disposes it to end polling. The alias is needed because this class has the same name as the
 * target manager.
 */
using System.Timers;
using UI.Managers;
using Managers = UI.Managers;

namespace XL.Rtd {
    internal class UsageTrackingManager {
        private readonly Timer myTimer;

        public UsageTrackingManager() {
            myTimer = new Timer(2000);
            myTimer.Elapsed += CollectData;
            myTimer.AutoReset = true;
            myTimer.Enabled = true;
        }

        /// <summary>
        /// System.Timers raises Elapsed on a thread-pool thread, so this runs off the caller's
        /// thread. Nothing is enqueued when no new data is present.
        /// </summary>
        private static void CollectData(object source, ElapsedEventArgs e) {
            if (FieldSymbolCollector.Instance.HasData()) {
                var data = FieldSymbolCollector.Instance.CollectData(); 
                Managers.UsageTrackingManager.Enqueue(data.Symbols, data.Fields);
            }
        }

        public void Stop() {
            myTimer.Dispose();
        }
    }
}
