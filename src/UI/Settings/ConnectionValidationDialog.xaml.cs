/*
 * Modal dialog that runs a connection test through the shared FSSettingsManager and waits for its
 * result event. When the window loads, it subscribes to FSConnectionTested and starts the test.
 * The overload it calls depends on which of TFACode and DeviceIDs are set, so the public input
 * properties must be assigned before the window is shown. The result handler copies the outcome
 * into TestResult, Message and SSOAttributes, then sets DialogResult to true, which closes the
 * window. Closing unsubscribes from the event, and Cancel closes with DialogResult false.
 */
using CU.RegUtil;
using CommonUtility;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;

namespace UI.Settings
{
    /// <summary>
    /// Interaction logic for ConnectionValidationDialog.xaml
    /// </summary>
    public partial class ConnectionValidationDialog : Window
    {
        /// <summary>
        /// Nullable so the parameterless constructor leaves it null, which OnLoad passes on as
        /// false.
        /// </summary>
        private readonly bool? myIsBackgroundTest = null;
        /// <summary>
        /// When true, exceptions caught in the result and cancel handlers are rethrown after being
        /// traced. The parameterless constructor keeps this true.
        /// </summary>
        private readonly bool myThrowOnError = true;
        /// <summary>
        /// Written in Window_Closed and read by the result handler, both on the UI thread.
        /// </summary>
        private bool myIsClosed = false;
        public ConnectionValidationDialog(bool throwOnError, bool isBackgroundTest)
        {
            myIsBackgroundTest = isBackgroundTest;
            myThrowOnError = throwOnError;
            InitializeComponent();
        }
        public ConnectionValidationDialog()
        {
            InitializeComponent();
        }
        private void OnLoad(object sender, RoutedEventArgs e)
        {
            FSSettingsManager.Instance.FSConnectionTested += OnConnectionTested;
            // A non-blank TFACode takes precedence over DeviceIDs. With neither set, the
            // one-factor overload is used.
            if (!string.IsNullOrWhiteSpace(TFACode))
            {
                FSSettingsManager.Instance.TestFSConnection(ProxySettings, Username, Password, true, DeviceIDs, TFACode, ServerURL, "Connection", SSOEnvironment: SSOEnvironment, isBackgroundTest: myIsBackgroundTest ?? false); // two-factor authentication
            }
            else if (!string.IsNullOrWhiteSpace(DeviceIDs))
            {
                FSSettingsManager.Instance.TestFSConnection(ProxySettings, Username, Password, true, DeviceIDs, ServerURL: ServerURL, Source: "Connection", SSOEnvironment: SSOEnvironment, isBackgroundTest: myIsBackgroundTest ?? false); // two-factor authentication
            }
            else
            {
                FSSettingsManager.Instance.TestFSConnection(ProxySettings, Username, Password, ServerURL, "Connection", SSOEnvironment: SSOEnvironment, isBackgroundTest: myIsBackgroundTest ?? false); // one factor authentication
            }
        }
        private void OnConnectionTested(EConnectionTestResult testResult, string userKey, string message, Dictionary<string, string> ssoAttributes)
        {
            try
            {
                // test for CheckAccess returns false if the current Thread does not the UI thread.
                if (!this.Dispatcher.CheckAccess()) // if CheckAccess returns false-> Dispatcher must be used.
                {
                    // BeginInvoke queues this same method with the same arguments on the UI thread
                    // and returns at once, so the queued call takes the else branch.
                    this.Dispatcher.BeginInvoke(new Action<EConnectionTestResult, string, string, Dictionary<string, string>>(OnConnectionTested), testResult, userKey, message, ssoAttributes);
                }
                else
                {
                    // Results are stored before DialogResult is set, so the caller can read them
                    // as soon as ShowDialog returns.
                    TestResult = testResult;
                    Message = message;
                    SSOAttributes = ssoAttributes;
                    // Throws if the dialog was not shown with ShowDialog; the catch handles that.
                    // A result that arrives after the dialog has closed, for example after Cancel,
                    // leaves DialogResult alone.
                    if (!myIsClosed)
                    {
                        DialogResult = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(String.Format("[Error]: {0}", ex));
                if (myThrowOnError)
                {
                    throw;
                }
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            myIsClosed = true;
            // Unsubscribing from the singleton's event stops it from keeping this window
            // referenced and from calling the handler after close.
            FSSettingsManager.Instance.FSConnectionTested -= OnConnectionTested;
        }
        public String Username { get; set; }
        public String Password { get; set; }
        public string ServerURL { get; set; }
        public string TFACode { get; set; }
        public string DeviceIDs { get; set; }
        public string SSOEnvironment { get; set; }
        public ProxySettings ProxySettings { get; set; }
        public EConnectionTestResult TestResult { get; private set; }
        public String Message { get; private set; }
        public Dictionary<string, string> SSOAttributes { get; private set; }
        /// <summary>
        /// Setting DialogResult throws if the window was not opened with ShowDialog. The catch
        /// traces that and rethrows only when myThrowOnError is set.
        /// </summary>
        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            try
            {
                DialogResult = false; // this will close the window.
            }
            catch (Exception ex)
            {
                Trace.TraceError(String.Format("[Error]: {0}", ex));
                if (myThrowOnError)
                {
                    throw;
                }
            }
        }
    }
}
