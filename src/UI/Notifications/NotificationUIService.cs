using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DORLABEX.Notifications;

namespace UI.Notifications
{
    /// <summary>
    /// The notification manager's WPF face: toasts (NotificationWindow) and a plain history window
    /// listing every notification, made on the thread that created the service.
    /// </summary>
    public class NotificationUIService : INotificationUI, INotificationUIAsync
    {
        private static bool registered;
        private readonly Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
        private readonly List<Window> openWindows = new List<Window>();

        /// <summary>Registers a service with the notification manager unless this process already did.</summary>
        public static void RegisterIfNeeded()
        {
            if (registered) return;
            NotificationManager.RegisterUI(new NotificationUIService());
            registered = true;
        }

        public void ShowPopup(INotificationRecord record)
        {
            dispatcher.Invoke(() => Open(new NotificationWindow(record)));
        }

        public Task ShowPopupAsync(INotificationRecord record, Action onClick = null)
        {
            var closed = new TaskCompletionSource<bool>();
            dispatcher.Invoke(() =>
            {
                var window = new NotificationWindow(record, onClick);
                window.Closed += (s, e) => closed.TrySetResult(true);
                Open(window);
            });
            return closed.Task;
        }

        public void ShowHistory() => ShowHistory(-1, false);

        public void ShowHistory(bool selectFirstUnseen) => ShowHistory(-1, selectFirstUnseen);

        public void ShowHistory(int selectId) => ShowHistory(selectId, false);

        public void Shutdown()
        {
            dispatcher.Invoke(() =>
            {
                foreach (Window window in openWindows.ToList())
                    window.Close();
                openWindows.Clear();
            });
            registered = false;
        }

        private void ShowHistory(int selectId, bool selectFirstUnseen)
        {
            dispatcher.Invoke(() =>
            {
                List<INotificationRecord> records = NotificationManager.Records.AllRecords.ToList();
                var list = new ListBox { DisplayMemberPath = nameof(INotificationRecord.Subject), ItemsSource = records };
                var text = new TextBlock { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(8) };
                list.SelectionChanged += (s, e) =>
                {
                    if (list.SelectedItem is INotificationRecord record)
                    {
                        text.Text = record.Text;
                        NotificationManager.MarkNotificationSeen(record.ID);
                    }
                };

                var panel = new DockPanel();
                DockPanel.SetDock(list, Dock.Left);
                list.Width = 220;
                panel.Children.Add(list);
                panel.Children.Add(new ScrollViewer { Content = text });

                Open(new Window { Title = "Notifications", Width = 600, Height = 400, Content = panel, WindowStartupLocation = WindowStartupLocation.CenterScreen });

                list.SelectedItem = selectFirstUnseen
                    ? records.FirstOrDefault(r => !r.IsSeen)
                    : records.FirstOrDefault(r => r.ID == selectId) ?? records.FirstOrDefault();
            });
        }

        private void Open(Window window)
        {
            openWindows.Add(window);
            window.Closed += (s, e) => openWindows.Remove(window);
            window.Show();
        }
    }
}
