/*
 * A progress window shows either a plain message or a "Received X of Y" count with a progress bar;
 * its Abort button invokes the callback passed to the constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace UI.QuoteTable
{
    /// <summary>
    /// Interaction logic for QuoteTableProgress.xaml
    /// </summary>
    public partial class QuoteTableProgress : Window
    {
        private System.Action myOnAbort;

        public QuoteTableProgress(System.Action onAbort)
        {
            InitializeComponent();
            myOnAbort = onAbort;
        }

        public void SetProgress(string message, int current, int total)
        {
            // Passing -1 for both numbers shows only the message and leaves the title and bar
            // unchanged. Otherwise the message is ignored: (3, 10) shows "Received 3 of 10".
            if (current == -1 && total == -1)
            {
                laMessage.Content = message;
            }
            else
            {
                Title = "Retrieving Quote Table data";
                laMessage.Content = string.Format("Received {0} of {1}", current, total);
                pbProgress.Maximum = total;
                pbProgress.Value = current;
            }
        }

        private void btnAbort_Click(object sender, RoutedEventArgs e)
        {
            myOnAbort?.Invoke();
        }
    }
}
