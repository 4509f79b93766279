/*
 * Modal-style progress window with a message, a progress bar and an abort button that calls the
 * callback given to the constructor, if there is one.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DORLABEX.Common;

namespace UI.TimeSeries
{
	/// <summary>
	/// Interaction logic for TimeSeriesProgress.xaml
	/// </summary>
	public partial class TimeSeriesProgress : Window
    {
        public TimeSeriesProgress(Action onAbort)
		{
			InitializeComponent();
			myOnAbort = onAbort;
		}

		/// <summary>
		/// Passing -1 for both counts updates only the message and leaves the title and bar
		/// unchanged.
		/// </summary>
		public void SetProgress(string title, string message, int current, int total)
		{
			// Handle 'clear' command.
			if (current == -1 && total == -1)
			{
				laMessage.Content = message;
				return;
			}

			this.Title = title;
			laMessage.Content = message;
			pbProgress.Maximum = total;
			pbProgress.Value = current;
		}

		private void btnAbort_Click(object sender, RoutedEventArgs e)
		{
			if (myOnAbort!=null)
				myOnAbort();
		}

		Action myOnAbort;

	}
}
