/*
 * Shows one notification as a toast window near the lower-right corner of the work area. The
 * constructor fills the text, dismiss button and icon from the record. On load the window
 * positions itself, fades in and starts an optional auto-dismiss timer; hovering pauses that
 * timer. The timer, the close button, a body click and the dismiss button all end in beginFadeOut,
 * and OnFadeOutCompleted closes the window when the fade finishes. myIsFadingOut is the shared
 * state that blocks a second fade-out and any timer restart.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using DORLABEX.Notifications;

namespace UI.Notifications
{
	public partial class NotificationWindow : Window
	{
		private readonly INotificationRecord myRecord;
		private readonly Action myOnClick;
		private DispatcherTimer myAutoDismissTimer;
		private bool myIsFadingOut;

		public NotificationWindow(INotificationRecord record)
			: this(record, null)
		{ }

		public NotificationWindow(INotificationRecord record, Action onClick)
		{
			InitializeComponent();
			myRecord = record;
			myOnClick = onClick;

			tbAppName.Text = record.Subject;
			// Aggregated records show their whole stripped text, while others are cut to their
			// first ten words.
			tbMessage.Text = record is AggregatedNotificationRecord
				? stripHtml(record.Text)
				: takeFirstWords(stripHtml(record.Text), 10);
			btnDismiss.Visibility = record.IsDismissable ? Visibility.Visible : Visibility.Collapsed;
			// The button stays visible for a dismissable record but is disabled once that record
			// is already dismissed.
			btnDismiss.IsEnabled = record.IsDismissable && !record.IsDismissed;
			applyIcon(record.Type.ID);

			Loaded += OnLoaded;
			MouseEnter += OnMouseEnter;
			MouseLeave += OnMouseLeave;
		}

		private static Color toMediaColor(System.Drawing.Color c)
			=> Color.FromArgb(c.A, c.R, c.G, c.B);

		private void applyIcon(ENotificationType type)
		{
			switch (type)
			{
				case ENotificationType.Alert:
					tbIcon.Text = "⚠";
					tbIcon.Foreground = new SolidColorBrush(Color.FromRgb(0xFF, 0x98, 0x00));
					break;
				case ENotificationType.Release:
					tbIcon.Text = "✓";
					tbIcon.Foreground = new SolidColorBrush(Color.FromRgb(0x4C, 0xAF, 0x50));
					break;
				case ENotificationType.Marketing:
					tbIcon.Text = "★";
					tbIcon.Foreground = new SolidColorBrush(Color.FromRgb(0x21, 0x96, 0xF3));
					break;
				case ENotificationType.Admin:
					tbIcon.Text = "⚙";
					// Admin is purple; unlisted types fall through to the grey dot below.
					tbIcon.Foreground = new SolidColorBrush(Color.FromRgb(0x9C, 0x27, 0xB0));
					break;
				case ENotificationType.KillSwitch:
					tbIcon.Text = "✖";
					tbIcon.Foreground = new SolidColorBrush(Color.FromRgb(0xF4, 0x43, 0x36));
					break;
				default:
					tbIcon.Text = "•";
					tbIcon.Foreground = new SolidColorBrush(Color.FromRgb(0x99, 0x99, 0x99));
					break;
			}
		}

		private void applyPosition()
		{
			var workArea = SystemParameters.WorkArea;
			// Runs from Loaded because ActualWidth and ActualHeight hold real sizes only after
			// layout; the window sits 16 pixels in from the right and bottom edges.
			this.Left = workArea.Right - this.ActualWidth - 16;
			this.Top = workArea.Bottom - this.ActualHeight - 16;
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			applyPosition();
			((Storyboard)FindResource("FadeInStoryboard")).Begin();
			startAutoDismissTimer();
		}

		private void startAutoDismissTimer()
		{
			if (!myRecord.AutoDismissDelay.HasValue)
				return;
			// The timer exists only when a delay is set; otherwise it stays null, which is why
			// every later use is null-conditional.
			myAutoDismissTimer = new DispatcherTimer { Interval = myRecord.AutoDismissDelay.Value };
			myAutoDismissTimer.Tick += OnAutoDismissTimerTick;
			myAutoDismissTimer.Start();
		}

		private void OnAutoDismissTimerTick(object sender, EventArgs e)
		{
			myAutoDismissTimer?.Stop();
			beginFadeOut();
		}

		private void OnMouseEnter(object sender, MouseEventArgs e) => myAutoDismissTimer?.Stop();

		private void OnMouseLeave(object sender, MouseEventArgs e)
		{
			// Leaving the window after a fade-out has begun must not restart the timer, or its
			// tick would run the fade-out again.
			if (myRecord.AutoDismissDelay.HasValue && !myIsFadingOut)
				myAutoDismissTimer?.Start();
		}

		private void beginFadeOut()
		{
			if (myIsFadingOut)
				return;
			myIsFadingOut = true;
			myAutoDismissTimer?.Stop();
			((Storyboard)FindResource("FadeOutStoryboard")).Begin();
		}

		private void OnCloseClicked(object sender, RoutedEventArgs e) => beginFadeOut();

		private void OnBodyClicked(object sender, MouseButtonEventArgs e)
		{
			if (myIsFadingOut)
				return;
			// Exceptions from the callback are swallowed so the window still fades out.
			try
			{
				myOnClick?.Invoke();
			}
			catch
			{ }
			beginFadeOut();
		}

		private void OnDismissClicked(object sender, RoutedEventArgs e)
		{
			// An ID of 0 skips the manager call, but the window still fades out.
			if (myRecord.ID != 0)
				NotificationManager.DismissNotification(myRecord.ID);
			beginFadeOut();
		}

		private void OnFadeOutCompleted(object sender, EventArgs e) => Close();

		private static string stripHtml(string html)
		{
			if (string.IsNullOrEmpty(html))
				return string.Empty;

			// Line breaks become spaces before the other tags are removed, and entities are
			// decoded last, so "a<br/>b&amp;c" becomes "a b&c" and a decoded "&lt;" is not
			// stripped as a tag.
			string text = Regex.Replace(html, "<br\\s*/?>", " ", RegexOptions.IgnoreCase);
			text = Regex.Replace(text, "<[^>]+>", string.Empty);
			text = WebUtility.HtmlDecode(text);
			text = Regex.Replace(text, "\\s+", " ").Trim();
			return text;
		}

		private static string takeFirstWords(string text, int wordCount)
		{
			if (string.IsNullOrEmpty(text) || wordCount <= 0)
				return string.Empty;

			string[] words = text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			// Text at or under the limit comes back unchanged; a twelve-word text returns its
			// first ten words plus "…".
			if (words.Length <= wordCount)
				return text;

			return string.Join(" ", words, 0, wordCount) + "…";
		}
	}
}
