/*
 * Links the shared notification record set to an application UI through static methods. Initialize
 * subscribes once to the set's load event, and each load shows the active records not yet seen as
 * one popup: the single record, or an aggregated count, whose click opens the history window.
 * RegisterUI must supply the UI, since without it popup and history calls do nothing. Shutdown
 * unsubscribes and drops the UI, so Initialize can run again afterwards.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

namespace DORLABEX.Notifications
{
    public static class NotificationManager
    {
        private static readonly TimeSpan _autoDismissBuffer = TimeSpan.FromSeconds(5);
        private static readonly TimeSpan _defaultAutoDismissDelay = TimeSpan.FromSeconds(10);

        public static NotificationRecordSet Records => NotificationRecordSet.Instance;

        public static void Initialize()
        {
            // The flag stops repeated calls from attaching the handler twice, which would show
            // each popup twice per load.
            if (_initialized) return;
            _initialized = true;

            Records.RecordsLoaded += OnRecordsLoaded;
        }
        private static void OnRecordsLoaded(INotificationRecordSet set)
        {
            if (set == null) return;

            // Seen state is looked up by ID in the shared record set rather than read from the
            // records of the loaded set.
            var unseen = set.GetActiveRecords()
                            .Where(r => !Records.GetIsSeen(r.ID))
                            .ToList();

            if (unseen.Count == 0) return;

            // 1 record: popup -> click shows the window with that record selected
            if (unseen.Count == 1)
            {
                var single = unseen[0];
                ShowPopupAndAwaitCloseAsync(single, () => ShowHistory(single.ID));
                return;
            }

            // >1 -> aggregated popup -> click shows the window with the first unseen selected
            ShowPopupAndAwaitCloseAsync(new AggregatedNotificationRecord(unseen.Count),
                                        () => ShowHistory(selectFirstUnseen: true));
        }
        private static Task ShowPopupAndAwaitCloseAsync(INotificationRecord record, Action onClick)
        {
            // The wait is the popup's own dismiss delay, or 10 seconds if it has none, plus a 5
            // second buffer; an aggregated record gives 10 + 5 = 15 seconds.
            var delay = (record.AutoDismissDelay ?? _defaultAutoDismissDelay) + _autoDismissBuffer;

            if (_ui is INotificationUIAsync asyncUi)
            {
                Task popup;
                try { popup = asyncUi.ShowPopupAsync(record, onClick) ?? Task.CompletedTask; }
                catch { return Task.CompletedTask; }

                // The returned task completes when the popup task ends or the delay runs out,
                // whichever comes first; an exception thrown by ShowPopupAsync itself gives an
                // already completed task instead.
                return Task.WhenAny(popup, Task.Delay(delay));
            }
            else
            {
                // The synchronous UI receives only the record, so the click action is not passed
                // on, and the returned task lasts the full delay.
                try { _ui?.ShowPopup(record); } catch { /* ignore */ }
                return Task.Delay(delay);
            }
        }
        
        #region UI Integration
        /// <summary>
        /// Register the application's UI handler. If not set, notifications are effectively ignored.
        /// </summary>
        public static void RegisterUI(INotificationUI ui)
        {
            _ui = ui ?? throw new ArgumentNullException(nameof(ui));
        }

        /// <summary>
        /// Delegate to the registered UI to show a popup for the given notification record.
        /// </summary>
        public static void ShowPopup(INotificationRecord record)
        {
            if (record == null) throw new ArgumentNullException(nameof(record));
            _ui?.ShowPopup(record);
        }
        public static void ShowPopup(int id)
        {
            // An ID for which the record set returns no record shows nothing.
            var record = Records[id];
            if (record != null)
                ShowPopup(record);
        }
        /// <summary>
        /// Delegate to the registered UI to show the notification history window.
        /// </summary>
        public static void ShowHistory() => _ui?.ShowHistory();
        public static void ShowHistory(bool selectFirstUnseen) => _ui?.ShowHistory(selectFirstUnseen);
        public static void ShowHistory(int selectId) => _ui?.ShowHistory(selectId);
        #endregion
        #region Operations API
        public static void DismissNotification(int id)
        {
            Records.SetIsDismissed(id, true);
        }
        public static void MarkNotificationSeen(int id)
        {
            Records.SetIsSeen(id, true);
        }
        #endregion

        public static void Shutdown()
        {
            if (_initialized)
            {
                Records.RecordsLoaded -= OnRecordsLoaded;
                _initialized = false;
            }

            // Errors from the UI's shutdown are swallowed so that the reference is still cleared.
            try { _ui?.Shutdown(); } catch { /* ignore */ }
            _ui = null;
        }
        public static bool Contains(int id) => Records.Contains(id);
        static INotificationUI _ui;
        static bool _initialized = false;
    }

}
