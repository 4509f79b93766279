/*
 * A progress window for retrieving price and reference data. It shows either a plain status
 * message or a count with a bar, and forwards Abort clicks to a callback supplied by its creator.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace UI.FixedIncome
{
    /// <summary>
    /// Interaction logic for FixedIncomeProgress.xaml
    /// </summary>
    public partial class FixedIncomeProgress : Window
    {
        #region Fields

        private Action myOnAbort;

        #endregion

        #region Constructors

        public FixedIncomeProgress(Action onAbort)
        {
            InitializeComponent();

            myOnAbort = onAbort;
        }

        #endregion

        #region Event handlers

        public void SetProgress(string message, int current, int total)
        {
            // Passing -1 for both numbers means a message-only update. The message argument is
            // shown only in this case.
            if (current == -1 && total == -1)
            {
                laMessage.Content = message;
            }
            else
            {
                Title = "Retrieving Price and Reference Data";
                laMessage.Content = $"Received {current} of {total}";

                // For example, current 3 and total 10 shows "Received 3 of 10" and fills the bar
                // to 30 percent.
                pbProgress.Maximum = total;
                pbProgress.Value = current;
            }
        }

        private void btnAbort_Click(object sender, RoutedEventArgs e)
        {
            // The window does not close itself here; the callback decides what happens, and a null
            // callback does nothing.
            myOnAbort?.Invoke();
        }

        #endregion
    }
}
