/*
 * Dialog that shows where a connectivity report was saved and lets the user open it, copy its text
 * to the clipboard, or start an email with it attached. Each button handler first checks that the
 * stored path is non-empty and the file exists, and shows an error box when it is not. Exceptions
 * are caught and shown in a message box rather than passed to the caller. The email button goes
 * through MapiMail, and its return code decides whether an error is shown.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Threading;

namespace UI.Settings
{
    public partial class ConnectionTestRunDialog : Window
    {
        /// <summary>
        /// Path of the report, fixed at construction and read by every button handler.
        /// </summary>
        private readonly string _reportPath;
        private readonly string _emailSubject;

        /// <summary>
        /// owner may be null, which leaves the window without an owner. The title and email subject
        /// fall back to the default strings.
        /// </summary>
        public ConnectionTestRunDialog(
            string reportPath,
            Window owner = null,
            string windowTitle = "Connectivity Diagnostics Report",
            string emailSubject = "Northwind XL Connectivity Diagnostic Report")
        {
            InitializeComponent();
            Owner = owner;
            _reportPath = reportPath;
            _emailSubject = emailSubject;
            Title = windowTitle;
            tbReportPath.Text = "Report saved:\n" + _reportPath;
        }

        // ── Open File ────────────────────────────────────────────────────────
        private void BtnOpenFile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Process.Start with a file path opens the file in the program the shell
                // associates with its extension.
                if (!string.IsNullOrEmpty(_reportPath) && File.Exists(_reportPath))
                    Process.Start(_reportPath);
                else
                    MessageBox.Show(this, "Report file not found.", "Error",
                        MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Error opening report: " + ex.Message, "Error",
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        // ── Copy to Clipboard ────────────────────────────────────────────────
        private void BtnCopyClipboard_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(_reportPath) && File.Exists(_reportPath))
                {
                    Clipboard.SetText(File.ReadAllText(_reportPath));
                    btnCopyClipboard.Content = "Copied!";
                    // The button is relabelled and disabled so the user sees that the copy
                    // happened. The timer below restores both after 1.5 seconds.
                    btnCopyClipboard.IsEnabled = false;

                    var restoreTimer = new DispatcherTimer
                    {
                        Interval = TimeSpan.FromMilliseconds(1500)
                    };
                    // Stopping the timer inside its own Tick makes it fire only once. Without this
                    // the button would be reset again every 1.5 seconds.
                    restoreTimer.Tick += (s, args) =>
                    {
                        restoreTimer.Stop();
                        btnCopyClipboard.Content = "Copy to Clipboard";
                        btnCopyClipboard.IsEnabled = true;
                    };
                    restoreTimer.Start();
                }
                else
                    MessageBox.Show(this, "Report file not found.", "Error",
                        MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Error copying to clipboard: " + ex.Message, "Error",
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        // ── Email My Reports ─────────────────────────────────────────────────
        private void BtnSendEmail_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(_reportPath) || !File.Exists(_reportPath))
                {
                    MessageBox.Show(this, "Report file not found.", "Error",
                        MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                int result = MapiMail.SendWithAttachment(
                    recipient: "desktopclientsupport@vendor.example",
                    subject: _emailSubject,
                    body: "Please find the diagnostic report attached.",
                    attachmentPath: _reportPath);

                // USER_ABORT means the user closed the mail window, so it is not treated as an
                // error. Any other non-zero code is shown to the user.
                if (result != MapiMail.SUCCESS && result != MapiMail.USER_ABORT)
                    MessageBox.Show(this,
                        string.Format("Email could not be opened (MAPI code {0}).", result),
                        "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Error opening email: " + ex.Message, "Error",
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
