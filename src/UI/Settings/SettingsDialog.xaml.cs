/*
 * Backs a modal WPF settings window for an Excel add-in. The constructor fills the controls from
 * FSSettingsManager, CommonPluginSettings, the auto-upgrade settings and Excel's RTD throttle, and
 * OK writes them back through SaveAllSettings. Changes to login, server, SSO, Black Scholes or
 * auto-update values first go through CheckAndValidateConnection, which may run connection-test
 * and TFA dialogs, and then through RestartPublisher. The publisher's state reaches the window by
 * two routes: a ConnectionInfoSvc callback and a polling timer that looks for its process. Both
 * routes feed SetStatus, which toggles the spinners and enables or disables the connection
 * controls. Other handlers fetch installer names over HTTPS, open price-field popups and launch
 * diagnostics.
 */
using CU.WPF;
using CommonUtility;
using DORLABEX.Base.Connection;
using DORLABEX.Base.Misc;
using DradaVo.Core.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using CU.ShMem;
using CU.Core.Misc;
using DORLABEX.Common;
using UI.Common.Controls;
using XL.Common;
using static CommonUtility.Constants;
using DataRTD = Microsoft.Office.Interop.Excel.RTD;
using Colors = System.Windows.Media.Colors;
using Point = System.Windows.Point;
using UserControl = System.Windows.Controls.UserControl;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using Button = System.Windows.Controls.Button;
using TextBox = System.Windows.Controls.TextBox;
using PasswordBox = System.Windows.Controls.PasswordBox;
using CheckBox = System.Windows.Controls.CheckBox;
using System.Runtime.InteropServices;
using XLLink = XL.Common.XLLink;
using System.Windows.Controls;
using System.Windows.Media;
using Cursors = System.Windows.Input.Cursors;

namespace UI.Settings
{
    /// <summary>
    /// Interaction logic for SettingsDialog.xaml
    /// </summary>
    public partial class SettingsDialog : Window
    {
        /// <summary>
        /// Fixed production server address; cbFPServerURL_SelectionChanged writes it into
        /// tbFPServerURL when the first server entry is chosen.
        /// </summary>
        private static string PRODSRVRADDR = "https://login.vendor.example";
        /// <summary>
        /// Channel base URLs; the info path, "/directory" or an installer file name is appended to
        /// them to form the addresses used below.
        /// </summary>
        private const string URL_PATH_INFO = "info";
        private const string INSTALLER_NAME = "XL_installer.msi";
        private const string PUBLIC_URL_PROD = "https://" + "download.vendor.example" + "/products/addin/install";
        private const string PUBLIC_URL_BETA = "https://" + "download.vendor.example" + "/products/addin/beta";
        private const string PUBLIC_URL_PREV = "https://" + "download.vendor.example" + "/products/addin/previous";

        /// <summary>
        /// Download choices for cbSelectInstaller, in the fixed order Production, Beta, Previous.
        /// The constructor's LoadInstalerName callbacks overwrite entries 0, 1 and 2 by index, and
        /// btnDownloadInstaller_Click reads the entry at the combo box's SelectedIndex, so the
        /// order must stay as it is. Until a callback fires, each value is the channel URL plus the
        /// default installer file name.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> _availableInstallers = new List<KeyValuePair<string, string>>
                                         {
                                             new KeyValuePair<string, string>("Production", $"{PUBLIC_URL_PROD}/{INSTALLER_NAME}"),
                                             new KeyValuePair<string, string>("Beta", $"{PUBLIC_URL_BETA}/{INSTALLER_NAME}"),
                                             new KeyValuePair<string, string>("Previous", $"{PUBLIC_URL_PREV}/{INSTALLER_NAME}")
                                         };
        const long SETTINGS = 1;
        /// <summary>
        /// Set by the reconnect button. While it is true, SetStatus keeps the FP spinner visible
        /// whatever the status text. OnTimerTick clears it once the publisher process is seen again
        /// after being absent.
        /// </summary>
        private bool _restartedByUser;

        private readonly RFLogTarget_File myInfoLogger;
        private AutoUpgradeManagerSettings _autoUpgradeSettings;
        /// <summary>
        /// Computed in BtnOK_Click before SaveAllSettings runs, and read there to decide whether
        /// the auto-upgrade file is rewritten.
        /// </summary>
        private bool _autoUpgradeSettingsChanged;
        /// <summary>
        /// Base update URL chosen in the constructor, either the stored override or the channel
        /// default; the directory and info URLs are derived from it.
        /// </summary>
        private string _autoUpdatePublicUrl;
        private string _directoryUrl;
        private string _infoUrl;

        private ConnectionInfoSvc myConnectionInfoSvc;
        bool myisAutoConnect;
        bool myisAutoMinimize;
        bool myisShowBaloonPopups;
        bool myisUseZE;
        /// <summary>
        /// Set by the PasswordBox handler, which is attached only after the stored password is
        /// loaded, so only user edits raise it.
        /// </summary>
        bool myPasswordHasChanged = false;
        /// <summary>
        /// Set by the validation, reconnect and OK paths so that SaveAllSettings or the reconnect
        /// handler persists FSSettings even when the BS, ZE and proxy objects are unchanged.
        /// </summary>
        bool myFSSettingsChanged = false;
        /// <summary>
        /// Enable state of the proxy tab, written by EnableProxySettingsControls before its helpers
        /// read it.
        /// </summary>
        private bool myIsEnabledProxyTab = true;
        private volatile bool myIsReconnected = false;
        /// <summary>
        /// Shared by the timer callback and SetStatus; true while the publisher process was last
        /// seen. A "Shutting down" status or a missing process clears it.
        /// </summary>
        private volatile bool myPublisherRunning = true;
        /// <summary>
        /// Last command service created by SendCommandToPublisher; it is deinitialised when
        /// replaced and when the window closes.
        /// </summary>
        ExternalCommandSvc myCommandSvc;

        private const string wndID = "SettingsWnd";

        private PriceFieldSelector OptionPricePopup, UnderlyingPricePopup;
        /// <summary>
        /// Non-null while a price popup is open; the click handlers check it so only one popup
        /// exists at a time, and popup_Closed and ClosePopup reset it.
        /// </summary>
        private System.Windows.Controls.Primitives.Popup runningPopup;

        /// <summary>
        /// Static entry point. With no WPF owner but a live Excel application, WindowInteropHelper
        /// sets the native owner to Excel's main window handle so the dialog is parented to Excel;
        /// the dialog is then shown modally through WpfNodeRunner.
        /// </summary>
        public static void Execute(Window owner = null)
        {
            var dialog = new SettingsDialog(owner);
            if (owner == null && XLLink.Application != null)
            {
                var helper = new WindowInteropHelper(dialog);
                helper.Owner = (IntPtr)XLLink.Application.Hwnd;
            }
            WpfNodeRunner.ShowDialog(dialog);
        }

        public SettingsDialog(Window owner)
        {
            InitializeComponent();

            // The startup location follows the owner: centred on screen without one, centred on
            // the owner otherwise.
            Owner = owner;
            if (Owner == null)
            {
                this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            // LoadSettings runs before the four settings objects are read below, so the controls
            // are filled from the reloaded values.
            FSSettingsManager.Instance.LoadSettings();

            FSSettings s = FSSettingsManager.Instance.FSSettings;
            ZESettings z = FSSettingsManager.Instance.ZESettings;
            BSSettings b = FSSettingsManager.Instance.BSSettings;
            ProxySettings x = FSSettingsManager.Instance.ProxySettings;
            // OnConnectionInfo is passed as the service's callback; OnClosed deinitialises the
            // service.
            myConnectionInfoSvc = new ConnectionInfoSvc(new TFlatNull(), OnConnectionInfo);

            this.lblVersion.Content = "Version: " + BuildNumber.Version.ToString();

            tbDWMTLDate.Text = CommonPluginSettings.CurrentSettings.DWMTimelineDateFormat;
            tbIntradayTLDate.Text = CommonPluginSettings.CurrentSettings.IntradayTimelineDateFormat;
            tbQuotesDate.Text = CommonPluginSettings.CurrentSettings.QuotesDateFormat;
            tbQuotesTime.Text = CommonPluginSettings.CurrentSettings.QuotesTimeFormat;

            udMaxFrequent.Value = CommonPluginSettings.CurrentSettings.MaxFrequent;
            udMaxRecent.Value = CommonPluginSettings.CurrentSettings.MaxRecent;

            cbShowSymbolsDescriptions.IsChecked = CommonPluginSettings.CurrentSettings.ShowSymbolsDescription;
            cbAutosuggestSearchBox.IsChecked = CommonPluginSettings.CurrentSettings.ShowSearchAutoSuggest;

            cbDisplayNullStringAndDateAs.ItemsSource = CommonPluginSettings.DisplayNullStringAndDateOptions;
            // A missing stored choice falls back to the "Blank" entry; the null-number combo below
            // does the same.
            cbDisplayNullStringAndDateAs.SelectedValue = CommonPluginSettings.CurrentSettings.DisplayNullStringAndDateAs ?? "Blank";

            cbDisplayNullNumberAs.ItemsSource = CommonPluginSettings.DisplayNullNumberOptions;
            cbDisplayNullNumberAs.SelectedValue = CommonPluginSettings.CurrentSettings.DisplayNullNumberAs ?? "Blank";

            cbDisplayEmptyVolumeAs0.IsChecked = CommonPluginSettings.CurrentSettings.DisplayNullVolumeAs0;

            // Read live from Excel's RTD object rather than from stored settings; 2 is shown when
            // Excel cannot be reached.
            udUpdateFrequency.Value = getRTDThrottleInterval();

            cbFPOverrideSSO.IsChecked = s.SSOOverride;
            tbFPUsername.Text = s.Username;
            tbFPPassword.Password = s.Password;
            tbFPServerURL.Text = s.ServerURL;
            // Subscribed after the stored password is loaded into the box, so that assignment does
            // not count as a user change.
            tbFPPassword.PasswordChanged += OntbFPPassword_PasswordChanged;

            List<EServerConnectionType> oTypeList = new List<EServerConnectionType>();
            oTypeList.Add(EServerConnectionType.ESCTDefault);
            oTypeList.Add(EServerConnectionType.ESCTPort2812);
            oTypeList.Add(EServerConnectionType.ESCTPort80);
            oTypeList.Add(EServerConnectionType.ESCTPort443);
            
            // Kept in fields; CheckAndValidateConnection and handleSuccessfulTest write the
            // auto-connect value back into FSSettings.
            myisAutoConnect = s.IsAutoConnect;
            myisAutoMinimize = s.IsAutoMinimize;
            myisShowBaloonPopups = s.IsShowBaloonTips;

            cbWELSALIOShowSystemPricedDeals.IsChecked = s.WELSALIOUseSystemPrices;
            cbWELSALIOShowSystemPricedBlockDeals.IsChecked = s.WELSALIOUseSystemBlockPrices;

            // The ZE fields are enabled only while UseZE is on. The Checked and Unchecked handlers
            // are attached after the initial IsChecked value is set, so loading does not fire
            // them.
            myisUseZE = z.UseZE;
            chkUseZE.IsChecked = myisUseZE;
            tbZECompanyURL.Text = z.ClientID;
            tbZEPassword.Password = z.Password;
            tbZEQueryURL.Text = z.QueryURL;
            tbZEUsername.Text = z.Username;
            tbZECompanyURL.IsEnabled = myisUseZE;
            tbZEPassword.IsEnabled = myisUseZE;
            tbZEQueryURL.IsEnabled = myisUseZE;
            tbZEUsername.IsEnabled = myisUseZE;
            btnZETest.IsEnabled = myisUseZE;
            chkUseZE.Checked += chkUseZE_CheckedChanged;
            chkUseZE.Unchecked += chkUseZE_CheckedChanged;

            chkOverrideServerSetting.IsChecked = b.OverrideServerSetting;

            // Black Scholes rates and price fields are shown only when both rates are stored;
            // otherwise the controls keep their initial values.
            if (b.InterestRate.HasValue && b.DividendRate.HasValue)
            {
                tbInterstRate.Value = b.InterestRate;
                tbDividendRate.Value = b.DividendRate;
                btOptionsPrice.Content = GetLongNameFromRtdName(b.OptionPriceField);
                btUnderlyingPrice.Content = GetLongNameFromRtdName(b.UnderlyingPriceField);
            }

            // Any proxy type other than use-system or bypass selects the specific-proxy radio
            // button; the credentials radios below follow the same pattern.
            if (x.ProxyType == EHPType.EHPTUseSystem)
                rbProxyUseSystemSettings.IsChecked = true;
            else if (x.ProxyType == EHPType.EHPTBypasss)
                rbProxyBypass.IsChecked = true;
            else
                rbProxyUseSpecific.IsChecked = true;

            tbProxyAddress.Text = x.ProxyAddress ?? "";
            tbProxyPort.Text = x.ProxyPort.ToString();

            if (x.CredentialsType == EHPCredentials.EHPCUseDefault)
                rbProxyUseDefaultCredentials.IsChecked = true;
            else if (x.CredentialsType == EHPCredentials.EHPCUseNetwork)
                rbProxyUseNetworkCredentials.IsChecked = true;
            else
                rbProxyUseSpecificCredentials.IsChecked = true;

            tbProxyUsername.Text = x.ProxyUsername ?? "";
            tbProxyPassword.Password = x.ProxyPassword ?? "";
            tbProxyDomain.Text = x.ProxyDomain ?? "";

            // The result of btnZETest_Click's asynchronous ZE test arrives through this event;
            // Window_Closed unsubscribes it.
            FSSettingsManager.Instance.ZEConnectionTested += Instance_ZEConnectionTested;

            this._autoUpgradeSettings = new AutoUpgradeManagerSettings();
            this._autoUpgradeSettings.LoadAutoUpgradeSettings();

            // Auto updates tab

            if (this._autoUpgradeSettings.OveridePublicUrl)
            {
                this.cbAutoUpdatePublicUrl.IsChecked = true;
                this.tbAutoUpdatePublicUrl.Text = _autoUpgradeSettings.AutoUpdatePublicUrl;
            }
            else
            {
                this.cbAutoUpdatePublicUrl.IsChecked = false;
                this.tbAutoUpdatePublicUrl.Text = string.Empty;
                this.tbAutoUpdatePublicUrl.IsEnabled = false;
            }

            // The default base URL depends on the selected channel and on whether the alternate
            // update path is in use. For example, VersionSelection "BETA" with UseAltUpdatesPath
            // false gives PUBLIC_URL_BETA; any selection other than "BETA" gives a production
            // path.
            var publicUrl = this._autoUpgradeSettings.VersionSelection == "BETA"
                            ? AutoUpgradeManagerSettings.UseAltUpdatesPath ? "https://download.alt.vendor.example/products/addin/beta" : PUBLIC_URL_BETA
                            : AutoUpgradeManagerSettings.UseAltUpdatesPath ? "https://download.alt.vendor.example/products/addin/install" : PUBLIC_URL_PROD;
            // A stored override URL wins only when the override flag is on and the URL is not
            // blank; otherwise the channel default above is used.
            this._autoUpdatePublicUrl = !string.IsNullOrWhiteSpace(_autoUpgradeSettings.AutoUpdatePublicUrl) && _autoUpgradeSettings.OveridePublicUrl ? _autoUpgradeSettings.AutoUpdatePublicUrl : publicUrl;

            // The directory and info URLs are the base URL plus a fixed suffix; the open buttons
            // launch them only if CheckIsValidUri accepts them.
            this._directoryUrl = $"{this._autoUpdatePublicUrl}/directory";
            this.tbDirectoryUrl.Text = this._directoryUrl;
            this._infoUrl = $"{this._autoUpdatePublicUrl}/{URL_PATH_INFO}";
            this.tbInfoUrl.Text = this._infoUrl;
            // Fetches the info document for the chosen base URL asynchronously; the callback
            // combines the base URL with the installer file name read from it.
            LoadInstalerName(this._infoUrl, (installerName, versionName) =>
                {
                    this.tbInstallerUrl.Text = $"{this._autoUpdatePublicUrl}/{installerName}";
                });
            // Shows only the base URL until the callback above runs after the download completes;
            // if the fetch or parse fails, the base URL stays.
            this.tbInstallerUrl.Text = this._autoUpdatePublicUrl;

            // Installiers

            // Prod
            var infoUrlProd = $"{PUBLIC_URL_PROD}/{URL_PATH_INFO}";
            // Each channel's info document is fetched separately, and a successful result rewrites
            // that channel's entry with the real installer file name.
            LoadInstalerName(infoUrlProd, (installerName, versionName) => _availableInstallers[0] = new KeyValuePair<string, string>("Production", $"{PUBLIC_URL_PROD}/{installerName}"));

            // Beta
            var infoUrlBeta = $"{PUBLIC_URL_BETA}/{URL_PATH_INFO}";
            LoadInstalerName(infoUrlBeta, (installerName, versionName) => _availableInstallers[1] = new KeyValuePair<string, string>("Beta", $"{PUBLIC_URL_BETA}/{installerName}"));

            // Prev
            var infoUrlPrev = $"{PUBLIC_URL_PREV}/{URL_PATH_INFO}";
            // The Previous entry also takes its label from the VERSION value of its info document.
            LoadInstalerName(infoUrlPrev, (installerName, versionName) => _availableInstallers[2] = new KeyValuePair<string, string>(versionName, $"{PUBLIC_URL_PREV}/{installerName}"));

            // Production is selected by default.
            this.cbSelectInstaller.ItemsSource = this._availableInstallers;
            this.cbSelectInstaller.SelectedIndex = 0;

            // Common part.
            SetStatus(FPStateChecker.Instance.StateString, string.Empty);

            // btnOk raises a custom OkClick; BtnOK_Click sets DialogResult itself once saving
            // succeeds.
            btnOk.OkClick += BtnOK_Click;
            tbPubStatus.TextInput += tbPubStatus_TextInput;

            // Repository sources are refreshed here; SaveAllSettings saves them.
            RepositoryManager.Instance.UpdateRepositories();
            // Starts the process poll last, after all controls are filled, since each tick may
            // call SetStatus.
            StartTimer();
        }

        /// <summary>
        /// Stops the poll and deinitialises the connection info service; Window_Closed separately
        /// releases the ZE event subscription and the command service.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            StopTimer();
            if (myConnectionInfoSvc != null)
            {
                myConnectionInfoSvc.Deinit();
                myConnectionInfoSvc = null;
            }

            base.OnClosed(e);
        }

        /// <summary>
        /// Nothing happens when the view is null or the service reports an error; otherwise the UI
        /// changes are queued through the Dispatcher with BeginInvoke.
        /// </summary>
        private void OnConnectionInfo(ConnectionInfoSvc svc)
        {
            if (svc.RpView.NotNull && !svc.IsError)
            {
                var dispatcher = this.Dispatcher;
                dispatcher.BeginInvoke((Action)(() =>
                {
                    this.SetStatus(svc.RpView.GetValue("Status").GetString(), svc.RpView.GetValue("StatusDescription").GetString());
                    // When the service reports SSO authorisation, the login boxes are locked and
                    // reconnect is hidden; otherwise the login boxes follow the override checkbox
                    // and reconnect is shown.
                    if (svc.RpView.GetValue("SSOLorreTorAuthorized").GetBool())
                    {
                        tbFPUsername.IsEnabled = false;
                        tbFPPassword.IsEnabled = false;
                        btnFPReconnect.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        tbFPUsername.IsEnabled = cbFPOverrideSSO.IsChecked.GetValueOrDefault();
                        tbFPPassword.IsEnabled = cbFPOverrideSSO.IsChecked.GetValueOrDefault();
                        btnFPReconnect.Visibility = Visibility.Visible;
                    }
                }));
            }
        }

        private void OntbFPPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            this.myPasswordHasChanged = true;
        }

        /// <summary>
        /// IsChecked is cast directly, and the same five ZE controls are toggled as in the
        /// constructor.
        /// </summary>
        void chkUseZE_CheckedChanged(object sender, RoutedEventArgs e)
        {
            myisUseZE = (bool)chkUseZE.IsChecked;
            tbZECompanyURL.IsEnabled = myisUseZE;
            tbZEPassword.IsEnabled = myisUseZE;
            tbZEQueryURL.IsEnabled = myisUseZE;
            tbZEUsername.IsEnabled = myisUseZE;
            btnZETest.IsEnabled = myisUseZE;
        }

        /// <summary>
        /// "Shutting down" only clears myPublisherRunning and changes no control, so the next timer
        /// tick that finds the process posts the OK status. Any other status updates the UI only
        /// when its text or description differs from what is shown, so repeated identical statuses
        /// cost nothing.
        /// </summary>
        private void SetStatus(string statusText, string statusDescription)
        {
            if (statusText == "Shutting down")
            {
                myPublisherRunning = false;
            }
            else if (statusText != tbPubStatus.Text.ToString() || statusDescription != tbPubStatusDesc.Text.ToString())
            {
                tbPubStatus.Text = statusText;
                tbPubStatusDesc.Text = statusDescription;

                // The FP spinner also shows while _restartedByUser is set; the ZE spinner below
                // ignores that flag.
                if (statusText == "Restarting" || statusText == "Connecting" || statusText == "Initializing" || _restartedByUser)
                    viewboxPB.Visibility = Visibility.Visible;
                else
                    viewboxPB.Visibility = Visibility.Collapsed;

                tbPubStatusZE.Text = statusText;
                if (statusText == "Restarting" || statusText == "Connecting" || statusText == "Initializing")
                    viewboxPBZE.Visibility = Visibility.Visible;
                else
                    viewboxPBZE.Visibility = Visibility.Collapsed;

                // Connection controls are enabled only while the FP spinner is hidden. For
                // example, "Connecting" disables them and a later different status re-enables
                // them. The ZE test button also needs UseZE.
                bool b = viewboxPB.Visibility != Visibility.Visible;
                btnFPReconnect.IsEnabled = b;
                btnZETest.IsEnabled = b && myisUseZE;
                EnableConnectionControls(b);
            }
        }

        private void tbPubStatus_TextInput(object sender, TextCompositionEventArgs e)
        {
        }

        /// <summary>
        /// Index 0 pins the production address, disables editing and collapses the URL row to zero
        /// height. Index 1 shows the row and allows a custom address. Any other index changes
        /// nothing.
        /// </summary>
        private void cbFPServerURL_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (cbFPServerURL.ComboBox.SelectedIndex)
            {
                case 0:
                    tbFPServerURL.IsEnabled = false;
                    tbFPServerURL.Text = PRODSRVRADDR;
                    gridRowURL.Height = new GridLength(0);
                    break;
                case 1:
                    gridRowURL.Height = GridLength.Auto;
                    tbFPServerURL.IsEnabled = true;
                    break;
            }
        }

        /// <summary>
        /// Returns true when the login may be kept. Already-authorised SSO fields return true at
        /// once. An unchanged username, server, default connection type and proxy, with no forced
        /// check and no password edit, also return true and copy only the auto-connect flag.
        /// Anything else opens ConnectionValidationDialog and, when TFA is required, loops through
        /// TFADialog. testProxy chooses between the UI proxy values and the stored ones.
        /// </summary>
        private bool CheckAndValidateConnection(bool forceCheck, bool showErrorMessages, bool testProxy)
        {
            // Cleared first so that only this call's outcome leaves it set. The fast-path
            // comparison builds proxy settings from the UI, which can rewrite the port box to 80
            // or switch the radio to system proxy.
            myFSSettingsChanged = false;
            // Check if connection data has changed, and if so, do a test connection first.
            if (tbFPUsername.IsReadOnly && tbFPPassword.IsEnabled == false)
            {
                // SSO is already true.
                return true;
            }
            else if (forceCheck == false && myPasswordHasChanged == false &&
                CommonUtility.FSSettingsManager.Instance.FSSettings.Username == tbFPUsername.Text &&
                CommonUtility.FSSettingsManager.Instance.FSSettings.ServerURL == tbFPServerURL.Text &&
                CommonUtility.FSSettingsManager.Instance.FSSettings.ConnectionType == EServerConnectionType.ESCTDefault && 
                CommonUtility.FSSettingsManager.Instance.ProxySettings.Equals(CreateProxySettingsFromUIValues()))
            {
                // Auto-connect is the only value copied on the fast path; myFSSettingsChanged
                // flags it for saving.
                if (myisAutoConnect != FSSettingsManager.Instance.FSSettings.IsAutoConnect)
                {
                    myFSSettingsChanged = true;
                    FSSettingsManager.Instance.FSSettings.IsAutoConnect = myisAutoConnect;
                }
                return true;
            }
            else
            {
                // The current box values, together with the stored SSO device ids and environment,
                // go to the test dialog.
                var conValDialog = new ConnectionValidationDialog();
                conValDialog.Username = tbFPUsername.Text;
                conValDialog.Password = tbFPPassword.Password;
                conValDialog.ServerURL = tbFPServerURL.Text;
                conValDialog.DeviceIDs = FSSettingsManager.Instance.FSSettings.SSODeviceIds;
                conValDialog.SSOEnvironment = FSSettingsManager.Instance.FSSettings.SSOEnvironment;
                if (testProxy)
                    conValDialog.ProxySettings = CreateProxySettingsFromUIValues();
                else
                    conValDialog.ProxySettings = CommonUtility.FSSettingsManager.Instance.ProxySettings;

                conValDialog.Owner = this;
                var dialogResult = conValDialog.ShowDialog();
                if (dialogResult.Value == false)
                {
                    // User pressed Close or X
                    return false;
                }
                else
                {
                    // TFA loop: each pass asks for a code and retests with it. It returns true on
                    // success and false if either dialog is closed. Every failing result,
                    // including a request for yet another code, shows a message and asks again.
                    if (conValDialog.TestResult == EConnectionTestResult.ECTRRequireTFACode)
                    {
                        TFADialog tfaDiag;
                        while (true)
                        {
                            tfaDiag = new TFADialog();
                            tfaDiag.Username = tbFPUsername.Text;
                            tfaDiag.Password = tbFPPassword.Password;
                            tfaDiag.Owner = this;
                            dialogResult = tfaDiag.ShowDialog();

                            if (dialogResult.Value == false)
                                return false;

                            // A fresh test dialog is built on each pass so it carries the code
                            // entered in that pass.
                            var oTestRes = new ConnectionValidationDialog();
                            oTestRes.Username = tbFPUsername.Text;
                            oTestRes.Password = tbFPPassword.Password;
                            oTestRes.ServerURL = tbFPServerURL.Text;
                            oTestRes.SSOEnvironment = FSSettingsManager.Instance.FSSettings.SSOEnvironment;
                            oTestRes.DeviceIDs = FSSettingsManager.Instance.FSSettings.SSODeviceIds;
                            if (testProxy)
                                oTestRes.ProxySettings = CreateProxySettingsFromUIValues();
                            else
                                oTestRes.ProxySettings = CommonUtility.FSSettingsManager.Instance.ProxySettings;
                            oTestRes.TFACode = tfaDiag.TFACode;

                            oTestRes.Owner = this;
                            dialogResult = oTestRes.ShowDialog();

                            if (!dialogResult.Value) return false;

                            if (oTestRes.TestResult == EConnectionTestResult.ECTRSuccess)
                            {
                                handleSuccessfulTest(oTestRes.SSOAttributes);
                                return true;
                            }

                            switch (oTestRes.TestResult)
                            {
                                case EConnectionTestResult.ECTRError:
                                case EConnectionTestResult.ECTRNetworkError:
                                    MessageBox.Show(this, "Unable to establish connection" + (oTestRes.Message != null ? ": " + oTestRes.Message : ""), "Error");
                                    continue;
                                case EConnectionTestResult.ECTRInvalidParameters:
                                    MessageBox.Show(this, "Invalid Parameters" + (oTestRes.Message != null ? ": " + oTestRes.Message : ""), "Error");
                                    continue;
                                case EConnectionTestResult.ECTRRequireTFACode:
                                    MessageBox.Show(this, "Another TFA Code Required" + (oTestRes.Message != null ? ": " + oTestRes.Message : ""), "Error");
                                    continue;
                                default:
                                    MessageBox.Show(this, "Unknown Test Result: " + (int)oTestRes.TestResult + (oTestRes.Message != null ? ": " + oTestRes.Message : ""), "Error");
                                    continue;
                            }
                        }
                    }
                    else if (conValDialog.TestResult == EConnectionTestResult.ECTRSuccess)
                    {
                        // On success, handleSuccessfulTest stores the username, password or SSO
                        // data.
                        handleSuccessfulTest(conValDialog.SSOAttributes);
                        return true;
                    }
                    else
                    {
                        // A non-TFA failure shows one message and falls through to return false,
                        // so the caller stops and the settings window stays open.
                        switch (conValDialog.TestResult)
                        {
                            case EConnectionTestResult.ECTRError:
                            case EConnectionTestResult.ECTRNetworkError:
                                MessageBox.Show(this, "Unable to establish connection" + (conValDialog.Message != null ? ": " + conValDialog.Message : ""), "Error");
                                break;
                            case EConnectionTestResult.ECTRInvalidParameters:
                                MessageBox.Show(this, "Invalid Parameters" + (conValDialog.Message != null ? ": " + conValDialog.Message : ""), "Error");
                                break;
                            default:
                                MessageBox.Show(this, "Unknown Test Result: " + (int)conValDialog.TestResult + (conValDialog.Message != null ? ": " + conValDialog.Message : ""), "Error");
                                break;
                        }
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// Writes the tested login into FSSettings in memory; saving happens later through
        /// SaveAllSettings or SaveSettings. There are three cases by attribute. "credentials"
        /// stores the credentials string and clears the token and password. "token" stores the
        /// token and clears the password. With neither, the typed password is kept and the SSO data
        /// is cleared. SSOOverride is set true in every case.
        /// </summary>
        private void handleSuccessfulTest(Dictionary<string, string> ssoAttributes)
        {
            // The typed password has now been tested, so the edit flag is reset.
            myFSSettingsChanged = true;
            myPasswordHasChanged = false;
            // remove leading '\' from username if using IDS
            CommonUtility.FSSettingsManager.Instance.FSSettings.Username = tbFPUsername.Text.StartsWith("\\") ? tbFPUsername.Text.Substring(1) : tbFPUsername.Text;
            // A typed "\name" is stored above as "name". In both SSO branches, a non-empty
            // deviceId replaces the stored device ids and an empty one keeps them.
            if (ssoAttributes != null && ssoAttributes.ContainsKey("credentials"))
            {
                CommonUtility.FSSettingsManager.Instance.FSSettings.SSOOverride = true;
                CommonUtility.FSSettingsManager.Instance.FSSettings.Password = "";
                CommonUtility.FSSettingsManager.Instance.FSSettings.UseICESSO = true;
                if (ssoAttributes.SafeGetString("deviceId", "") != "")
                {
                    CommonUtility.FSSettingsManager.Instance.FSSettings.SSODeviceIds = ssoAttributes.SafeGetString("deviceId", "");
                }
                CommonUtility.FSSettingsManager.Instance.FSSettings.SSOToken = null;
                CommonUtility.FSSettingsManager.Instance.FSSettings.SSOCredentials = ssoAttributes.SafeGetString("credentials", "");
            } 
            else if (ssoAttributes != null && ssoAttributes.ContainsKey("token"))
            {
                CommonUtility.FSSettingsManager.Instance.FSSettings.SSOOverride = true;
                CommonUtility.FSSettingsManager.Instance.FSSettings.Password = "";
                CommonUtility.FSSettingsManager.Instance.FSSettings.UseICESSO = true;
                if (ssoAttributes.SafeGetString("deviceId", "") != "")
                {
                    CommonUtility.FSSettingsManager.Instance.FSSettings.SSODeviceIds = ssoAttributes.SafeGetString("deviceId", "");
                }
                CommonUtility.FSSettingsManager.Instance.FSSettings.SSOToken = ssoAttributes.SafeGetString("token", "");
            }
            else
            {
                CommonUtility.FSSettingsManager.Instance.FSSettings.SSOOverride = true;
                CommonUtility.FSSettingsManager.Instance.FSSettings.Password = tbFPPassword.Password;
                CommonUtility.FSSettingsManager.Instance.FSSettings.UseICESSO = false;
                CommonUtility.FSSettingsManager.Instance.FSSettings.SSOToken = null;
                CommonUtility.FSSettingsManager.Instance.FSSettings.SSOCredentials = null;
            }
            CommonUtility.FSSettingsManager.Instance.FSSettings.IsAutoConnect = myisAutoConnect;
        }

        /// <summary>
        /// Takes a snapshot of the stored login values and compares it with the boxes. Any relevant
        /// change writes the login fields, saves all settings and restarts the publisher; otherwise
        /// only a save happens. A failed test or a failed save returns early and leaves the dialog
        /// open, and DialogResult becomes true only after a successful save.
        /// </summary>
        private void BtnOK_Click()
        {
            myIsReconnected = true;

            // Check if connection data has changed, and if so, do a test connection first.

            var ssoOverride = CommonUtility.FSSettingsManager.Instance.FSSettings.SSOOverride;
            var username = CommonUtility.FSSettingsManager.Instance.FSSettings.Username;
            var password = CommonUtility.FSSettingsManager.Instance.FSSettings.Password;
            var serverURL = CommonUtility.FSSettingsManager.Instance.FSSettings.ServerURL;
            EServerConnectionType connType = CommonUtility.FSSettingsManager.Instance.FSSettings.ConnectionType;

            var rssoOverride = (bool)cbFPOverrideSSO.IsChecked;
            var rusername = tbFPUsername.Text;
            var rpassword = tbFPPassword.Password;
            var rserverURL = tbFPServerURL.Text;
            // Only the default connection type is used, so a stored type other than default counts
            // as a change.
            var rconnType = EServerConnectionType.ESCTDefault;

            bool restartProcess = false;
            // Validation runs only when both username and password are non-blank; clearing either
            // skips the test.
            if (myPasswordHasChanged || username != rusername)
            {
                if (!string.IsNullOrWhiteSpace(rusername) && !string.IsNullOrWhiteSpace(rpassword))
                {
                    // After a passed test, myPasswordHasChanged is forced back to true, because
                    // handleSuccessfulTest cleared it, so the change check below still takes the
                    // restart branch.
                    if (!CheckAndValidateConnection(false, false, true))
                        return;
                    else myPasswordHasChanged = true;
                }
            }

            var ssoOverrideChanged = ssoOverride != rssoOverride;
            var welsaLioUseSystemPricesChanged = CommonUtility.FSSettingsManager.Instance.FSSettings.WELSALIOUseSystemPrices != cbWELSALIOShowSystemPricedDeals.IsChecked ||
                                             CommonUtility.FSSettingsManager.Instance.FSSettings.WELSALIOUseSystemBlockPrices != cbWELSALIOShowSystemPricedBlockDeals.IsChecked;
            // Compares the effective override (checkbox on and text non-blank) with the stored
            // flag, or, when the override stays on, the stored URL with the text. For example,
            // checked with blank text gives false, so against a stored false nothing changes. The
            // result also goes to _autoUpgradeSettingsChanged, which SaveAllSettings reads, so it
            // must be computed first.
            var autoUpdatePublicUrlChanged
                = this._autoUpgradeSettingsChanged = ((bool)this.cbAutoUpdatePublicUrl.IsChecked && !string.IsNullOrWhiteSpace(this.tbAutoUpdatePublicUrl.Text)) != _autoUpgradeSettings.OveridePublicUrl ||
                  ((bool)this.cbAutoUpdatePublicUrl.IsChecked && !string.IsNullOrWhiteSpace(this.tbAutoUpdatePublicUrl.Text)) && this._autoUpgradeSettings.AutoUpdatePublicUrl != tbAutoUpdatePublicUrl.Text;
            // Check if Black Scholes model settings have changed, and if so, restart the publisher?

            if (ssoOverrideChanged || username != rusername || myPasswordHasChanged || serverURL != rserverURL
                || connType != rconnType || autoUpdatePublicUrlChanged || welsaLioUseSystemPricesChanged ||
                (
                 CommonUtility.FSSettingsManager.Instance.BSSettings.InterestRate != tbInterstRate.Value ||
                 CommonUtility.FSSettingsManager.Instance.BSSettings.DividendRate != tbDividendRate.Value ||
                 CommonUtility.FSSettingsManager.Instance.BSSettings.OptionPriceField != (string)btOptionsPrice.Content ||
                 CommonUtility.FSSettingsManager.Instance.BSSettings.UnderlyingPriceField != (string)btUnderlyingPrice.Content
                ))
            {
                // The login values from the boxes are written even when only a Black Scholes or
                // auto-update value changed.
                CommonUtility.FSSettingsManager.Instance.FSSettings.SSOOverride = rssoOverride;
                CommonUtility.FSSettingsManager.Instance.FSSettings.Username = rusername;
                CommonUtility.FSSettingsManager.Instance.FSSettings.ServerURL = rserverURL;
                CommonUtility.FSSettingsManager.Instance.FSSettings.ConnectionType = rconnType;
                if (ssoOverrideChanged)
                {
                    myFSSettingsChanged = true;
                }
                // A full process restart is requested only when these price flags changed and the
                // last credentials came directly from the user.
                if (welsaLioUseSystemPricesChanged == true)
                {
                    CommonUtility.FSSettingsManager.Instance.FSSettings.WELSALIOUseSystemPrices = (bool)cbWELSALIOShowSystemPricedDeals.IsChecked;
                    CommonUtility.FSSettingsManager.Instance.FSSettings.WELSALIOUseSystemBlockPrices = (bool)cbWELSALIOShowSystemPricedBlockDeals.IsChecked;
                    myFSSettingsChanged = true;
                    if (CommonUtility.FSSettingsManager.Instance.FSSettings.LastCredentialsSource == ECredentialsSource.ECSDirect)
                        restartProcess = true;
                }
                // A blank username with SSO override on turns the override off and cancels the
                // process restart.
                if (string.IsNullOrWhiteSpace(rusername) && CommonUtility.FSSettingsManager.Instance.FSSettings.SSOOverride == true)
                {
                    CommonUtility.FSSettingsManager.Instance.FSSettings.SSOOverride = false;
                    myFSSettingsChanged = true;
                    restartProcess = false;
                }
                // A failed save, caused by empty Black Scholes inputs, leaves the dialog open and
                // skips the restart.
                if (SaveAllSettings() == false)
                    return;

                RestartPublisher(restartProcess);
            }
            else
            {
                // Nothing connection-related changed, so the other settings are saved without a
                // restart.
                myIsReconnected = false;
                if (SaveAllSettings() == false)
                    return;
            }

            myFSSettingsChanged = false;
            DialogResult = true;
        }

        /// <summary>
        /// Applies one enabled state to the FP, ZE and proxy groups; the ZE test still needs UseZE,
        /// and the FP login boxes still need the override checkbox.
        /// </summary>
        private void EnableConnectionControls(bool enabled)
        {
            EnableFPSettingsControls(enabled);
            EnableZESettingsControls(enabled);
            EnableProxySettingsControls(enabled);
            btnFPReconnect.IsEnabled = enabled;
            btnZETest.IsEnabled = enabled && myisUseZE;
        }

        /// <summary>
        /// Builds ZE settings from the boxes, saves the settings, restarts the publisher with its
        /// flag set to true and then marks the state checker as restarting.
        /// </summary>
        private void SaveZECredentials()
        {
            ZESettings zeSetting = new ZESettings();
            zeSetting.UseZE = myisUseZE;
            zeSetting.Username = tbZEUsername.Text;
            zeSetting.Password = tbZEPassword.Password;
            zeSetting.QueryURL = tbZEQueryURL.Text;
            zeSetting.ClientID = tbZECompanyURL.Text;

            CommonUtility.FSSettingsManager.Instance.ZESettings = zeSetting;
            CommonUtility.FSSettingsManager.Instance.SaveSettings();
            FPRestarter.RestartPublisher(true);
            FPStateChecker.Instance.SetRestarting();
        }

        /// <summary>
        /// Used by the proxy apply button after it has written the connection fields into
        /// FSSettings.
        /// </summary>
        private void SaveProxySettings()
        {
            var p = CreateProxySettingsFromUIValues();
            CommonUtility.FSSettingsManager.Instance.ProxySettings = p;
            CommonUtility.FSSettingsManager.Instance.SaveSettings();
        }

        /// <summary>
        /// Returns false only when the Black Scholes override is on and a price field or rate is
        /// empty; nothing is saved in that case. Otherwise the common settings are replaced if they
        /// differ. The FS, BS, ZE and proxy groups are saved together when any of them differs or
        /// myFSSettingsChanged is set. Repository sources are saved, and the auto-upgrade file is
        /// rewritten when BtnOK_Click flagged a change.
        /// </summary>
        private bool SaveAllSettings()
        {
            bool success = false;

            var commonSettings = new CommonPluginSettings();
            commonSettings.DWMTimelineDateFormat = tbDWMTLDate.Text;
            commonSettings.IntradayTimelineDateFormat = tbIntradayTLDate.Text;
            commonSettings.QuotesDateFormat = tbQuotesDate.Text;
            commonSettings.QuotesTimeFormat = tbQuotesTime.Text;
            // Empty up-down values leave the new object's own MaxFrequent and MaxRecent values in
            // place.
            if (udMaxFrequent.Value.HasValue)
                commonSettings.MaxFrequent = (int)udMaxFrequent.Value;
            if (udMaxRecent.Value.HasValue)
                commonSettings.MaxRecent = (int)udMaxRecent.Value;

            commonSettings.ShowSymbolsDescription = (bool)cbShowSymbolsDescriptions.IsChecked;
            commonSettings.ShowSearchAutoSuggest = (bool)cbAutosuggestSearchBox.IsChecked;
            commonSettings.DisplayNullStringAndDateAs = cbDisplayNullStringAndDateAs.SelectedValue as string;
            commonSettings.DisplayNullNumberAs = cbDisplayNullNumberAs.SelectedValue as string;
            commonSettings.DisplayNullVolumeAs0 = (bool)cbDisplayEmptyVolumeAs0.IsChecked;

            ZESettings zeSetting = new ZESettings();
            zeSetting.UseZE = (bool)chkUseZE.IsChecked;
            zeSetting.Username = tbZEUsername.Text;
            zeSetting.Password = tbZEPassword.Password;
            zeSetting.QueryURL = tbZEQueryURL.Text;
            zeSetting.ClientID = tbZECompanyURL.Text;

            BSSettings blsch = new BSSettings();
            blsch.OverrideServerSetting = (bool)chkOverrideServerSetting.IsChecked;
            if (blsch.OverrideServerSetting == true)
            {
                // Content is read as a string, so null or non-string content counts as empty.
                if (string.IsNullOrEmpty(btOptionsPrice.Content as string) ||
                    string.IsNullOrEmpty(btUnderlyingPrice.Content as string)  ||
                    !tbInterstRate.Value.HasValue ||
                    !tbDividendRate.Value.HasValue)
                {
                    MessageBox.Show("Black Scholes parameters cannot be empty.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return success;
                }
            }

            // Rates and fields are stored even when the override is off, possibly as null or an
            // empty string.
            blsch.InterestRate = tbInterstRate.Value;
            blsch.DividendRate = tbDividendRate.Value;
            blsch.OptionPriceField = !string.IsNullOrEmpty(btOptionsPrice.Content as string) ? GetRtdNameFromLongName(btOptionsPrice.Content as string) : "";
            blsch.UnderlyingPriceField = !string.IsNullOrEmpty(btUnderlyingPrice.Content as string) ? GetRtdNameFromLongName(btUnderlyingPrice.Content as string) : "";

            ProxySettings proxySetting = CreateProxySettingsFromUIValues();
            // Assigned only on a real change, compared with Equals.
            if (!commonSettings.Equals(CommonPluginSettings.CurrentSettings))
            {
                CommonPluginSettings.CurrentSettings = commonSettings;
            }
            // The Excel throttle interval is pushed on every save, because CommonPluginSettings
            // does not hold it.
            if (udUpdateFrequency.Value.HasValue)
                setRTDThrottleInterval((int)udUpdateFrequency.Value);

            // A difference in any of the three objects, or a flagged FSSettings change, saves all
            // groups at once.
            if (myFSSettingsChanged ||
                !blsch.Equals(FSSettingsManager.Instance.BSSettings) ||
                !zeSetting.Equals(FSSettingsManager.Instance.ZESettings) ||
                !proxySetting.Equals(FSSettingsManager.Instance.ProxySettings)
                )
            {
                // Check if the BS settings were change
                var shouldClearIV = !blsch.Equals(FSSettingsManager.Instance.BSSettings);

                // Assigned only after shouldClearIV is taken, because after the assignment the
                // comparison would always find them equal.
                FSSettingsManager.Instance.ZESettings = zeSetting;
                FSSettingsManager.Instance.BSSettings = blsch;
                FSSettingsManager.Instance.ProxySettings = proxySetting;
                FSSettingsManager.Instance.SaveSettings();
                // A Black Scholes change also sends the ClearIV command to the publisher.
                if (shouldClearIV) SendCommandToPublisher(EExternalCommand.ClearIV);
                myFSSettingsChanged = false;
            }

            // Repository sources are saved on every successful save, whether or not anything else
            // changed.
            RepositoryManager.Instance.SaveRepositorySources();

            // Save info into the auto upgrade params file.
            if (this._autoUpgradeSettingsChanged)
            {
                // The override counts only with the box checked and non-blank text.
                this._autoUpgradeSettings.OveridePublicUrl = ((bool)this.cbAutoUpdatePublicUrl.IsChecked && !string.IsNullOrWhiteSpace(this.tbAutoUpdatePublicUrl.Text));
                if (!string.IsNullOrWhiteSpace(tbAutoUpdatePublicUrl.Text))
                {
                    tbAutoUpdatePublicUrl.Text = tbAutoUpdatePublicUrl.Text.Trim().Replace("\\", "/");
                    while (tbAutoUpdatePublicUrl.Text.EndsWith("/"))
                    {
                        tbAutoUpdatePublicUrl.Text = tbAutoUpdatePublicUrl.Text.Remove(tbAutoUpdatePublicUrl.Text.LastIndexOf("/"));
                    }

                    if (tbAutoUpdatePublicUrl.Text.EndsWith("/directory") || tbAutoUpdatePublicUrl.Text.EndsWith("/info"))
                    {
                        tbAutoUpdatePublicUrl.Text = tbAutoUpdatePublicUrl.Text.Remove(tbAutoUpdatePublicUrl.Text.LastIndexOf("/"));
                    }
                }

                // With no override, an empty string is stored.
                _autoUpgradeSettings.AutoUpdatePublicUrl = _autoUpgradeSettings.OveridePublicUrl ? tbAutoUpdatePublicUrl.Text : string.Empty;
                this._autoUpgradeSettings.SaveAutoUpgradeSettings();
            }

            success = true;
            return success;
        }

        /// <summary>
        /// The command is sent as the integer value of the enum inside a TScalar; any earlier
        /// service is deinitialised first and this one is kept until the next command or window
        /// close.
        /// </summary>
        private void SendCommandToPublisher(EExternalCommand cmd)
        {
            if (myCommandSvc != null)
            {
                myCommandSvc.Deinit();
            }
            myCommandSvc = new ExternalCommandSvc(new TScalar<int>((int)cmd));
        }

        /// <summary>
        /// Returns the default of 2 when Excel's application or RTD object is unavailable or any
        /// COM call throws; the COM reference is released after reading.
        /// </summary>
        private int getRTDThrottleInterval()
        {
            var interval = 2;
            try
            {
                DataRTD rtd = XLLink.Application?.RTD;
                if (rtd != null)
                {
                    interval = rtd.ThrottleInterval;
                }

                Marshal.ReleaseComObject(rtd);
            }
            catch
            {
            }

            return interval;
        }

        /// <summary>
        /// Same pattern as the read: any failure is swallowed, so the value may not reach Excel.
        /// </summary>
        private void setRTDThrottleInterval(int interval)
        {
            try
            {
                DataRTD rtd = XLLink.Application?.RTD;
                if (rtd != null)
                {
                    rtd.ThrottleInterval = interval;
                }

                Marshal.ReleaseComObject(rtd);
            }
            catch
            {
            }
        }

        /// <summary>
        /// The volume-as-zero checkbox is visible only while the first null-number option is
        /// selected; Hidden keeps its layout slot.
        /// </summary>
        private void cbDisplayNullNumberAs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbDisplayNullNumberAs.SelectedItem == null)
            {
                return;
            }

            if (cbDisplayNullNumberAs.SelectedItem.ToString().Equals(CommonPluginSettings.DisplayNullNumberOptions[0]))
            {
                cbDisplayEmptyVolumeAs0.Visibility = Visibility.Visible;
            }
            else
            {
                cbDisplayEmptyVolumeAs0.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Opens the add-in's data folder through the shell; the log button below does the same for
        /// the log folder.
        /// </summary>
        private void tbShowDataFolder_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(GetAddinFolderPath(FolderType.Data));
        }

        private void tbShowLogFolder_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(GetAddinFolderPath(FolderType.Log));
        }

        private void tbRefresh_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        private void Refresh()
        {

        }

        /// <summary>
        /// The login boxes need both the enabled flag and the override checkbox; the other FP
        /// controls follow the flag alone.
        /// </summary>
        private void EnableFPSettingsControls(bool enabled)
        {
            bool local;
            tbFPPassword.IsEnabled = local = enabled && cbFPOverrideSSO.IsChecked.GetValueOrDefault();
            tbFPUsername.IsEnabled = local;
            var val = enabled;
            btnFPReconnect.IsEnabled = val;
            cbFPOverrideSSO.IsEnabled = val;
            cbFPConnectionType.IsEnabled = enabled = val;
            cbFPServerURL.IsEnabled = enabled;
            tbFPServerURL.IsEnabled = enabled;
        }

        /// <summary>
        /// Toggling the override unlocks or locks the login boxes directly; the checkbox is not
        /// saved until OK or reconnect.
        /// </summary>
        private void cbFPOverrideSSO_Checked(object sender, RoutedEventArgs e)
        {
            tbFPUsername.IsEnabled = true;
            tbFPPassword.IsEnabled = true;
        }

        private void cbFPOverrideSSO_UnChecked(object sender, RoutedEventArgs e)
        {
            tbFPUsername.IsEnabled = false;
            tbFPPassword.IsEnabled = false;
        }

        /// <summary>
        /// Reconnect. If both boxes are blank, it clears the stored login and SSO data and marks a
        /// change only when a username was stored. Otherwise it forces a test with the stored proxy
        /// settings and, on success, writes the override, username and server. The publisher is
        /// restarted in every case that gets past validation.
        /// </summary>
        private void btnFPReconnect_Click(object sender, RoutedEventArgs e)
        {
            if (myIsReconnected == false)
                myIsReconnected = true;
            var soOverride = cbFPOverrideSSO.IsChecked.GetValueOrDefault();
            var username = tbFPUsername.Text;
            var password = tbFPPassword.Password;

            // Blank username and password mean signing out rather than testing.
            if (string.IsNullOrWhiteSpace(username) && string.IsNullOrWhiteSpace(password))
            {
                myFSSettingsChanged = !string.IsNullOrWhiteSpace(FSSettingsManager.Instance.FSSettings.Username);
                FSSettingsManager.Instance.FSSettings.Username = string.Empty;
                FSSettingsManager.Instance.FSSettings.Password = string.Empty;
                FSSettingsManager.Instance.FSSettings.SSOToken = null;
                FSSettingsManager.Instance.FSSettings.SSOCredentials = null;
                FSSettingsManager.Instance.FSSettings.SSOOverride = false;
            }
            else
            {
                // Forced check, so the test dialog opens even when nothing appears to have
                // changed.
                if (!CheckAndValidateConnection(true, true, false))
                    return;
                else
                {
                    FSSettingsManager.Instance.FSSettings.SSOOverride = soOverride;
                    FSSettingsManager.Instance.FSSettings.Username = username;
                    FSSettingsManager.Instance.FSSettings.ServerURL = tbFPServerURL.Text;
                    FSSettingsManager.Instance.FSSettings.ConnectionType = EServerConnectionType.ESCTDefault;
                }
            }

            // The settings are saved only when something changed; without a change, the reconnect
            // flag is reset, but the restart below still happens.
            if (myFSSettingsChanged)
            {
                CommonUtility.FSSettingsManager.Instance.SaveSettings();
                myFSSettingsChanged = false;
            }
            else
            {
                myIsReconnected = false;
            }

            // Keeps the spinner up until the timer sees the publisher process return.
            _restartedByUser = true;
            RestartPublisher();
        }

        /// <summary>
        /// Shows the spinner and disables the controls before pushing the restarting status text,
        /// then asks FPRestarter to restart, passing generateCredentials through.
        /// </summary>
        private void RestartPublisher(bool generateCredentials = false)
        {
            SetPublisherRestarting();
            SetStatus(CommonUtility.Reflection.GetEnumDescription(EFPStates.EFPSRestarting), "");
            FPRestarter.RestartPublisher(generateCredentials);
        }

        private void SetPublisherRestarting()
        {
            viewboxPB.Visibility = Visibility.Visible;
            EnableConnectionControls(false);
            FPStateChecker.Instance.SetRestarting();
        }

        /// <summary>
        /// Same steps as SetPublisherRestarting, used by the ZE path.
        /// </summary>
        private void SetPublisherRestartingZE()
        {
            viewboxPB.Visibility = Visibility.Visible;
            EnableConnectionControls(false);
            FPStateChecker.Instance.SetRestarting();
        }

        /// <summary>
        /// Restarts with the flag set to true, without the status text update that RestartPublisher
        /// makes.
        /// </summary>
        private void btnRestartConnection_Click(object sender, RoutedEventArgs e)
        {
            SetPublisherRestarting();
            FPRestarter.RestartPublisher(true);
        }

        /// <summary>
        /// Unlike the connection restart, this leaves the connection controls enabled.
        /// </summary>
        private void btnRestartService_Click(object sender, RoutedEventArgs e)
        {
            viewboxPB.Visibility = Visibility.Visible;
            FPStateChecker.Instance.SetRestarting();
            FPRestarter.RestartPublisher(true);
        }

        /// <summary>
        /// All ZE controls need both the flag and UseZE.
        /// </summary>
        private void EnableZESettingsControls(bool enabled)
        {
            tbZEUsername.IsEnabled = btnZETest.IsEnabled = enabled && myisUseZE;
            tbZEQueryURL.IsEnabled = tbZEPassword.IsEnabled = tbZECompanyURL.IsEnabled = enabled && myisUseZE;
        }

        /// <summary>
        /// The controls stay disabled until Instance_ZEConnectionTested runs. With UseZE off, the
        /// handler is called directly with success, which saves ZE as unused and restarts the
        /// publisher.
        /// </summary>
        private void btnZETest_Click(object sender, RoutedEventArgs e)
        {
            EnableConnectionControls(false);
            if (chkUseZE.IsChecked.Value)
                FSSettingsManager.Instance.TestZEConnectionAsync(tbZEUsername.Text, tbZEPassword.Password, tbZECompanyURL.Text, tbZEQueryURL.Text, "SettingsDialog");
            else
                Instance_ZEConnectionTested(EConnectionTestResult.ECTRSuccess, "SettingsDialog", null, null);
        }

        /// <summary>
        /// Success shows the spinner, saves the ZE credentials and restarts the publisher. Invalid
        /// parameters and any other failure re-enable the controls and show a message.
        /// </summary>
        private void Instance_ZEConnectionTested(EConnectionTestResult testResult, string userKey, string message, Dictionary<string, string> dummy)
        {
            if (testResult == EConnectionTestResult.ECTRSuccess)
            {
                SetPublisherRestartingZE();
                SaveZECredentials();
            }
            else if (testResult == EConnectionTestResult.ECTRInvalidParameters)
            {
                EnableConnectionControls(true);
                MessageBox.Show(this, "Invalid credentials", "Error");
            }
            else
            {
                EnableConnectionControls(true);
                MessageBox.Show(this, "Error connecting to server", "Error");
            }
        }

        private bool IsEnabledProxyTab()
        {
            return myIsEnabledProxyTab;
        }

        /// <summary>
        /// The flag is stored before the helpers run because they read the field instead of the
        /// argument.
        /// </summary>
        private void EnableProxySettingsControls(bool enable)
        {
            myIsEnabledProxyTab = enable;
            EnableHTTPProxy();
            EnableProxyCredentials();
            gridAllProxy.IsEnabled = myIsEnabledProxyTab;
        }

        /// <summary>
        /// The address and port boxes need both the tab enabled and the specific-proxy radio.
        /// </summary>
        private void EnableHTTPProxy()
        {
            bool local;
            tbProxyPort.IsEnabled = local = myIsEnabledProxyTab && (bool)rbProxyUseSpecific.IsChecked;
            tbProxyAddress.IsEnabled = local;
        }

        /// <summary>
        /// The credentials grid needs both the tab enabled and the specific-credentials radio.
        /// </summary>
        private void EnableProxyCredentials()
        {
            gridProxyCredentials.IsEnabled = myIsEnabledProxyTab && (bool)rbProxyUseSpecificCredentials.IsChecked;
        }

        private void rbUseSpecificCredentials_Checked(object sender, RoutedEventArgs e)
        {
            EnableProxyCredentials();
        }

        private void rbUseProxyAtAddress_Checked(object sender, RoutedEventArgs e)
        {
            EnableHTTPProxy();
        }

        /// <summary>
        /// Builds proxy settings from the controls, starting from the defaults with the use-system
        /// type. Because a bad port or a blank address rewrites controls, calling this, even from a
        /// comparison, can change what the user sees.
        /// </summary>
        private ProxySettings CreateProxySettingsFromUIValues()
        {
            var p = ProxySettings.CreateDefault();

            p.ProxyType = EHPType.EHPTUseSystem;
            if ((bool)rbProxyBypass.IsChecked)
                p.ProxyType = EHPType.EHPTBypasss;
            else if ((bool)rbProxyUseSpecific.IsChecked)
                p.ProxyType = EHPType.EHPTUseSpecific;

            // A non-blank address is trimmed and the port parsed as a 16-bit unsigned number.
            if (!string.IsNullOrWhiteSpace(tbProxyAddress.Text))
            {
                p.ProxyAddress = tbProxyAddress.Text.Trim();
                try
                {
                    var port = ushort.Parse(tbProxyPort.Text.Trim());
                    p.ProxyPort = port;
                }
                catch
                {
                    // A bad port such as "abc" or "70000" becomes 80, and the box is rewritten to
                    // match.
                    p.ProxyPort = 80;
                    tbProxyPort.Text = 80.ToString();
                }
            }
            else if (p.ProxyType == EHPType.EHPTUseSpecific)
            {
                // No fallback, either no proxy or use system settings
                p.ProxyType = EHPType.EHPTUseSystem;
                // A specific proxy with a blank address falls back to use-system, and that radio
                // is checked.
                rbProxyUseSystemSettings.IsChecked = true;
            }

            p.CredentialsType = EHPCredentials.EHPCUseDefault;
            if ((bool)rbProxyUseNetworkCredentials.IsChecked)
                p.CredentialsType = EHPCredentials.EHPCUseNetwork;
            else if ((bool)rbProxyUseSpecificCredentials.IsChecked)
                p.CredentialsType = EHPCredentials.EHPCUseSpecific;

            // The credential values are copied whatever credentials type is selected.
            p.ProxyUsername = tbProxyUsername.Text.Trim();
            p.ProxyPassword = tbProxyPassword.Password.Trim();
            p.ProxyDomain = tbProxyDomain.Text.Trim();

            return p;
        }

        /// <summary>
        /// Tests the login with a forced check and the proxy values from the UI; on success it
        /// writes the login fields, saves the proxy and settings and restarts the publisher.
        /// </summary>
        private void btnProxySetParams_Click(object sender, RoutedEventArgs e)
        {
            if (!CheckAndValidateConnection(true, true, true))
                return;

            CommonUtility.FSSettingsManager.Instance.FSSettings.SSOOverride = (bool)cbFPOverrideSSO.IsChecked;
            CommonUtility.FSSettingsManager.Instance.FSSettings.Username = tbFPUsername.Text;
            CommonUtility.FSSettingsManager.Instance.FSSettings.ServerURL = tbFPServerURL.Text;
            CommonUtility.FSSettingsManager.Instance.FSSettings.ConnectionType = EServerConnectionType.ESCTDefault;
            SaveProxySettings();

            SetPublisherRestarting();
            FPRestarter.RestartPublisher(true);
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            //Removing the event handler if not the  window would not be GCed as the Singleton would keep a ref
            FSSettingsManager.Instance.ZEConnectionTested -= Instance_ZEConnectionTested;
            // Also deinitialises the last publisher command service.
            if (myCommandSvc != null)
            {
                myCommandSvc.Deinit();
                myCommandSvc = null;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Ignored while another popup is open; the underlying-price button does the same.
        /// </summary>
        private void OptionsPrice_Click(object sender, RoutedEventArgs e)
        {
            if (runningPopup == null)
                OpenPopupPriceSelector(sender as FrameworkElement);
        }

        /// <summary>
        /// The popup's width matches the price button.
        /// </summary>
        private void OpenPopupPriceSelector(FrameworkElement fe)
        {
            OptionPricePopup = new PriceFieldSelector(btOptionsPrice.ActualWidth);
            ShowPopup(OptionPricePopup, fe);
            // Subscribed after ShowPopup, which sets runningPopup. The handler reads its result
            // from the sender, because the selector closes the popup first.
            OptionPricePopup.ItemSelected += OptionPricePopup_ItemSelected;
        }

        /// <summary>
        /// The selection becomes the button content; SaveAllSettings and BtnOK_Click compare and
        /// store that text.
        /// </summary>
        private void OptionPricePopup_ItemSelected(object sender, EventArgs args)
        {
            btOptionsPrice.Content = (sender as PriceFieldSelector).Result;
        }

        private void UnderlyingPrice_Click(object sender, RoutedEventArgs e)
        {
            if (runningPopup == null)
                OpenPopupUnderlyingPriceSelector(sender as FrameworkElement);
        }

        private void OpenPopupUnderlyingPriceSelector(FrameworkElement fe)
        {
            UnderlyingPricePopup = new PriceFieldSelector(btUnderlyingPrice.ActualWidth);
            ShowPopup(UnderlyingPricePopup, fe);
            UnderlyingPricePopup.ItemSelected += UnderlyingPricePopup_ItemSelected;
        }

        private void UnderlyingPricePopup_ItemSelected(object sender, EventArgs args)
        {
            btUnderlyingPrice.Content = (sender as PriceFieldSelector).Result;
        }

        private event EventHandler PopupClosed;

        /// <summary>
        /// Opens the control in a popup below the caller, or does nothing while another popup is
        /// open. StaysOpen false lets a click outside close it, after which popup_Closed clears
        /// runningPopup. The control gets a white background unless transparency is requested, and
        /// transparency also sets AllowsTransparency.
        /// </summary>
        public void ShowPopup(UserControl control, FrameworkElement caller, EventHandler onOpen = null, bool transparent = false)
        {
            if (!transparent)
                control.Background = System.Windows.Media.Brushes.White;

            if (runningPopup == null)
            {
                var popup = new System.Windows.Controls.Primitives.Popup() { AllowsTransparency = transparent };
                popup.StaysOpen = false;

                var topLeft = caller.TranslatePoint(new Point(0, caller.ActualHeight), null);

                popup.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                popup.PlacementTarget = caller;
                popup.Child = control;
                if (onOpen != null)
                    popup.Opened += onOpen;
                popup.Closed += popup_Closed;
                popup.KeyDown += popup_KeyDown;
                // A new popup starts closed, so this toggle opens it.
                popup.IsOpen = !popup.IsOpen;

                runningPopup = popup;
            }
        }

        /// <summary>
        /// Raises PopupClosed for any listeners and clears the guard so another popup may open.
        /// </summary>
        void popup_Closed(object sender, EventArgs e)
        {
            if (PopupClosed != null)
                PopupClosed(sender, e);

            runningPopup = null;

            // we set the following control focused, otherwise tips on icons after choosing the options would get refreshed
            btnOk.Focus();
        }

        /// <summary>
        /// Detaches the child, closes the popup and clears the guard even when no popup was open.
        /// </summary>
        private void ClosePopup()
        {
            if (runningPopup != null)
            {
                runningPopup.Child = null;
                runningPopup.IsOpen = false;
            }
            runningPopup = null;
        }

        /// <summary>
        /// Escape closes the popup and is consumed; any other key is left unhandled so the child
        /// control still receives it.
        /// </summary>
        void popup_KeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
            if (e.Key == Key.Escape)
            {
                ClosePopup();
                return;
            }
            e.Handled = false;
        }

        /// <summary>
        /// Both mappings return their input unchanged, so the stored field names and the button
        /// text are the same string, which lets BtnOK_Click compare them directly.
        /// </summary>
        string GetRtdNameFromLongName(string longName)
        {
            return longName;
        }
        string GetLongNameFromRtdName(string rtdName)
        {
            return rtdName;
        }

        /// <summary>
        /// Maps a connection status to an enabled flag. The first group enables and the second
        /// disables, and any status not listed also gives false. Each call logs the status
        /// description at debug level.
        /// </summary>
        public static bool GetEnabled(EConnectionStatus status)
        {
            var enabled = false;
            switch (status)
            {
                case EConnectionStatus.ConnectionNoFallback:
                case EConnectionStatus.ConnectionSuccessResilient:
                case EConnectionStatus.ConnectionSuccess:
                case EConnectionStatus.ConnectionBlocked:
                    enabled = true;
                    break;
                case EConnectionStatus.ConnectionCredError:
                case EConnectionStatus.Error:
                case EConnectionStatus.ConnectionInit:
                case EConnectionStatus.ConnectionRestarting:
                case EConnectionStatus.UpdatingConnection:
                    enabled = false;
                    break;
            }
            RFLogger.Debug($"SettingsManager:{status.TryGetDescription()}");
            return enabled;
        }

        /// <summary>
        /// The error bitmap is the default, so unlisted statuses show it. Success gives the normal
        /// icon, and blocked or resilient gives the warning icon.
        /// </summary>
        public static System.Drawing.Bitmap GetImage(EConnectionStatus connStatus)
        {
            var bmp = UI.Settings.Properties.Resources.SettingsError;
            switch (connStatus)
            {
                case EConnectionStatus.ConnectionSuccess:
                    bmp = UI.Settings.Properties.Resources.Settings;
                    break;
                case EConnectionStatus.ConnectionCredError:
                case EConnectionStatus.Error:
                case EConnectionStatus.ConnectionInit:
                case EConnectionStatus.ConnectionNoFallback:
                case EConnectionStatus.ConnectionRestarting:
                case EConnectionStatus.UpdatingConnection:
                    bmp = UI.Settings.Properties.Resources.SettingsError;
                    break;
                case EConnectionStatus.ConnectionBlocked:
                case EConnectionStatus.ConnectionSuccessResilient:
                    bmp = UI.Settings.Properties.Resources.SettingsWarn;
                    break;
            }
            return bmp;
        }

        private NodeTimer myTimer = null;

        /// <summary>
        /// Stops any earlier timer first so only one poll runs; OnTimerTick is the callback.
        /// </summary>
        private void StartTimer()
        {
            StopTimer();
            myTimer = NodeTimer.StartAutoReset(OnTimerTick, 100, false);
        }

        private void StopTimer()
        {
            if (myTimer != null)
            {
                myTimer.Stop();
                myTimer.Dispose();
                myTimer = null;
            }
        }

        /// <summary>
        /// Polls for the publisher process by its fixed name. If the process is gone while flagged
        /// running, the terminated status is posted once, and nothing more happens until the
        /// process reappears. Then OK is posted, _restartedByUser is cleared and the flag is set.
        /// </summary>
        private void OnTimerTick(NodeTimer source)
        {
            if (Process.GetProcessesByName("BrariVan").Length == 0)
            {
                if (myPublisherRunning)
                    SetStatus(CommonUtility.Reflection.GetEnumDescription(EFPStates.EFPSTerminated), string.Empty);
                myPublisherRunning = false;
            }
            else if (!myPublisherRunning)
            {
                SetStatus(CommonUtility.Reflection.GetEnumDescription(EFPStates.EFPSOk), string.Empty);
                _restartedByUser = false;
                myPublisherRunning = true;
            }
            else
            {
                myPublisherRunning = true;
            }
        }

        /// <summary>
        /// Checking or unchecking clears the box; only checking enables it.
        /// </summary>
        private void cbAutoUpdatePublicUrl_Checked(object sender, RoutedEventArgs e)
        {
            this.tbAutoUpdatePublicUrl.Text = string.Empty;
            this.tbAutoUpdatePublicUrl.IsEnabled = true;
        }

        private void cbAutoUpdatePublicUrl_UnChecked(object sender, RoutedEventArgs e)
        {
            this.tbAutoUpdatePublicUrl.Text = string.Empty;
            this.tbAutoUpdatePublicUrl.IsEnabled = false;
        }

        /// <summary>
        /// True only for non-blank text that starts with the fixed HTTPS download-host prefix,
        /// parses as an absolute URI and uses the https scheme. The open and download buttons
        /// launch a URL only when this returns true, so an override pointing at another host is not
        /// opened.
        /// </summary>
        private bool CheckIsValidUri(string uristring)
        {
            if (!string.IsNullOrWhiteSpace(uristring) && uristring.StartsWith("https://" + "download.vendor.example") && Uri.TryCreate(uristring, UriKind.Absolute, out var uri) && uri.Scheme == Uri.UriSchemeHttps)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Launches the URL through the shell; the directory button below works the same way.
        /// </summary>
        private void btnOpenInfoUrl_Click(object sender, RoutedEventArgs e)
        {
            if (this.CheckIsValidUri(this._infoUrl))
            {
                Process.Start(_infoUrl);
            }
        }

        private void btnOpenDirectoryUrl_Click(object sender, RoutedEventArgs e)
        {
            if (this.CheckIsValidUri(this._directoryUrl))
            {
                Process.Start(_directoryUrl);
            }
        }

        /// <summary>
        /// Uses the entry at the combo box index. Entries updated by the info callbacks carry the
        /// real installer file name; a rejected URL shows a warning instead.
        /// </summary>
        private void btnDownloadInstaller_Click(object sender, RoutedEventArgs e)
        {
            var installerUrl = this._availableInstallers[this.cbSelectInstaller.SelectedIndex].Value;

            if (this.CheckIsValidUri(installerUrl))
            {
                Process.Start(installerUrl);
            }
            else
            {
                MessageBox.Show(this, "No valid installer URL available.", "Download",
                    MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Starts an asynchronous download of the info document; its completion handler parses it
        /// and calls onComplete through the Dispatcher. Exceptions thrown while starting the
        /// request are swallowed, so the caller's placeholder values stay.
        /// </summary>
        private void LoadInstalerName(string url, Action<string, string> onComplete)
        {
            try
            {
                using (var client = new WebClient())
                {
                    // TLS 1.2 is set process-wide before the request.
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    client.DownloadStringCompleted += (sender, e) => DownloadStringCompletedHandler(sender, e, onComplete);
                    client.DownloadStringAsync(new Uri(url));
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// onComplete runs only when the body is a non-blank JSON object of string pairs with both
        /// INSTALLER and VERSION keys. A failed download, bad JSON or a missing VERSION throws into
        /// the empty catch, so the callback is skipped.
        /// </summary>
        private void DownloadStringCompletedHandler(object sender, DownloadStringCompletedEventArgs e, Action<string, string> onComplete)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(e.Result))
                {
                    var json = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(e.Result);
                    if (json.ContainsKey("INSTALLER"))
                    {
                        var installerName = json["INSTALLER"];
                        var versionName = json["VERSION"];
                        this.Dispatcher.Invoke(() =>
                        {
                            onComplete.Invoke(installerName, versionName);
                        });
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Diagnose runs on a pool thread. The continuation runs on the UI context captured here,
        /// so it may touch controls, and it also runs after a failed Diagnose, which re-enables the
        /// button. The report dialog opens only if the log file exists.
        /// </summary>
        private void BtnExecute_Click(object sender, RoutedEventArgs e)
        {
            btnExecute.IsEnabled = false;
            viewboxDiagSpinnerInstallation.Visibility = Visibility.Visible;
            tbDiagnosticsStatus.Text = "Running system Test…";
            Task.Run(() =>
            {
                CURegLink.Diagnose();
            }).ContinueWith(_ =>
            {
                viewboxDiagSpinnerInstallation.Visibility = Visibility.Collapsed;
                btnExecute.IsEnabled = true;
                tbDiagnosticsStatus.Text = "";
                var file = CURegLink.LogFilePath;
                if (!string.IsNullOrEmpty(file) && File.Exists(file))
                {
                    var dialog = new ConnectionTestRunDialog(CURegLink.LogFilePath, this,
                        "Installation Diagnostics Report", "XL Installation Diagnostic Report");
                    dialog.ShowDialog();
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Live connectivity diagnostic service; it is replaced on each run and released once a
        /// result or error arrives.
        /// </summary>
        private ConnectionTestRunSvc _diagSvc = null;

        /// <summary>
        /// Any earlier run is deinitialised before a new service starts; OnDiagSvcChanged receives
        /// its updates.
        /// </summary>
        private void BtnRunDiagnostics_Click(object sender, RoutedEventArgs e)
        {
            btnRunDiagnostics.IsEnabled = false;
            viewboxDiagSpinnerConnectivity.Visibility = Visibility.Visible;
            tbDiagnosticsStatus.Text = "Running connection diagnostics…";

            _diagSvc?.Deinit();
            _diagSvc = new ConnectionTestRunSvc(new TFlatNull(), OnDiagSvcChanged);
        }

        /// <summary>
        /// Ignores updates until the service is ready. It reads the report path and error from the
        /// view on the calling thread, then updates the UI through BeginInvoke. An error shows in
        /// the status line; otherwise a non-empty report path opens the report dialog. Either way
        /// the service is released.
        /// </summary>
        private void OnDiagSvcChanged(ConnectionTestRunSvc svc)
        {
            if (!svc.IsReady) return;

            var reportPath = svc.RpView.GetValue("ReportPath").GetString();
            var error = svc.RpView.GetValue("Error").GetString();

            Dispatcher.BeginInvoke((Action)(() =>
            {
                viewboxDiagSpinnerConnectivity.Visibility = Visibility.Collapsed;
                btnRunDiagnostics.IsEnabled = true;

                if (!string.IsNullOrEmpty(error))
                {
                    tbDiagnosticsStatus.Text = "Error: " + error;
                    _diagSvc?.Deinit();
                    _diagSvc = null;
                }
                else
                {
                    tbDiagnosticsStatus.Text = "";

                    if (!string.IsNullOrEmpty(reportPath))
                    {
                        var dialog = new ConnectionTestRunDialog(reportPath, this, "Connectivity Diagnostics Report", "XL Connectivity Diagnostic Report");
                        dialog.ShowDialog();
                    }

                    _diagSvc?.Deinit();
                    _diagSvc = null;
                }
            }));
        }
    }
}
