using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Threading;
using DORLABEX.Notifications;

namespace UI.Notifications
{
    /// <summary>
    /// The notification UI of the publisher and the add-in: pop-ups are the NotificationWindow, the
    /// history is a list of the notification records. Created on the UI thread; calls from other
    /// threads are marshalled to it.
    /// </summary>
    public class NotificationUIService : INotificationUI, INotificationUIAsync
    {
        private static NotificationUIService ourRegistered;

        /// <summary>
        /// Registers a service with the NotificationManager the first time it is called, and again
        /// after a shutdown.
        /// </summary>
        public static void RegisterIfNeeded()
        {
            if (ourRegistered != null)
                return;
            ourRegistered = new NotificationUIService();
            NotificationManager.RegisterUI(ourRegistered);
            NotificationManager.Initialize();
        }

        private readonly Dispatcher myDispatcher = Dispatcher.CurrentDispatcher;
        private readonly List<NotificationWindow> myPopups = new List<NotificationWindow>();
        private Form myHistory;

        public void ShowPopup(INotificationRecord record)
        {
            ShowPopupAsync(record);
        }

        /// <summary>
        /// The task finishes when the pop-up closes.
        /// </summary>
        public Task ShowPopupAsync(INotificationRecord record, Action onClick = null)
        {
            var closed = new TaskCompletionSource<bool>();
            myDispatcher.BeginInvoke(new Action(() =>
            {
                var popup = new NotificationWindow(record, onClick);
                popup.Closed += (s, e) =>
                {
                    myPopups.Remove(popup);
                    closed.TrySetResult(true);
                };
                myPopups.Add(popup);
                popup.Show();
            }));
            return closed.Task;
        }

        public void ShowHistory()
        {
            ShowHistory(-1);
        }

        public void ShowHistory(bool selectFirstUnseen)
        {
            var first = selectFirstUnseen ? NotificationManager.Records.Records.OrderByDescending(r => r.Timestamp).FirstOrDefault(r => !r.IsSeen) : null;
            ShowHistory(first?.ID ?? -1);
        }

        /// <summary>
        /// Lists the records newest first and selects the one with selectId, if any. Selecting a
        /// record marks it seen.
        /// </summary>
        public void ShowHistory(int selectId)
        {
            myDispatcher.BeginInvoke(new Action(() =>
            {
                if (myHistory == null)
                    myHistory = createHistory();

                var list = (ListView)myHistory.Controls[0];
                list.BeginUpdate();
                list.Items.Clear();
                foreach (var record in NotificationManager.Records.Records.OrderByDescending(r => r.Timestamp))
                {
                    var item = new ListViewItem(new[] { record.Timestamp.ToString("g"), record.Subject, record.Text }) { Tag = record.ID };
                    if (!record.IsSeen)
                        item.Font = new System.Drawing.Font(list.Font, System.Drawing.FontStyle.Bold);
                    list.Items.Add(item);
                    item.Selected = record.ID == selectId;
                }
                list.EndUpdate();
                myHistory.Show();
                myHistory.Activate();
            }));
        }

        public void Shutdown()
        {
            if (ourRegistered == this)
                ourRegistered = null;
            myDispatcher.BeginInvoke(new Action(() =>
            {
                foreach (var popup in myPopups.ToArray())
                    popup.Close();
                myHistory?.Close();
            }));
        }

        private Form createHistory()
        {
            var form = new Form { Text = "Notifications", Width = 640, Height = 360, StartPosition = FormStartPosition.CenterScreen };
            var list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false };
            list.Columns.Add("Time", 120);
            list.Columns.Add("Subject", 180);
            list.Columns.Add("Text", 320);
            list.SelectedIndexChanged += (s, e) =>
            {
                if (list.SelectedItems.Count == 1)
                {
                    var item = list.SelectedItems[0];
                    NotificationManager.MarkNotificationSeen((int)item.Tag);
                    item.Font = list.Font;
                }
            };
            form.Controls.Add(list);
            form.FormClosed += (s, e) => myHistory = null;
            return form;
        }
    }
}
