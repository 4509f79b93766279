/*
 * Code-behind for a progress dialog that shows a title, a message and a progress bar. On abort it
 * first closes itself, when asked to, and then invokes the caller's abort callback.
 */
using System;
using System.Windows;

namespace UI.Common.Controls
{
    public partial class ProgressWindow
    {
        private readonly bool _doClose;
        private Action? _onAbort;

        public ProgressWindow(Action? onAbort, string title, bool doClose = false)
        {
            InitializeComponent();
            _doClose = doClose;
            _onAbort = onAbort;
            Title = title;
        }

        public void SetProgress(string title, string message, int current, int total)
        {
            Title = title;
            laMessage.Content = message;
            // Once current reaches total, the bar keeps its previous position. For example, 5 of 5
            // leaves the bar at the earlier 4 of 5.
            if (current < total)
            {
                pbProgress.Maximum = total;
                pbProgress.Value = current;
            }
        }

        private void btnAbort_Click(object sender, RoutedEventArgs e)
        {
            if (_doClose)
            {
                Close();
            }
            _onAbort?.Invoke();
        }
    }
}
