using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using CommonUtility;
using CU.Core;
using CU.Core.Misc;
using DORLABEX.Base.Connection;
using DORLABEX.Notifications;
using DalleZo.Avalanche;
using DalleZo.Avalanche.BlackScholes;
using DalleZo.Utility.Serialization;
using RenviRio;
using WeldeFen.AutoUpdate;

namespace WeldeFen
{
    public partial class FPMainForm : Form, ExternalCommandReceiver
    {
        #region Modes

        /// <summary>
        /// Set by the /test switch; shows the Test tab and the Generate Exception button.
        /// </summary>
        internal static bool TestMode { get; set; }

        /// <summary>
        /// On when the QA parameters file is present in the data folder; shows the QA tab.
        /// </summary>
        internal static bool QAMode
        {
            get { return File.Exists(QAParamsDataFilePath); }
        }

        private static string QAParamsDataFilePath
        {
            get { return Branding.Folder.GetDataFilePath("QAParameters.xml"); }
        }

        #endregion

        private bool myQAUseProto;
        private List<com.dallezo.jmaf.session.SessionStatisticsInfo> mySessionStatistics;
        private readonly BlackScholesCalculator myOptionCalculator = new BlackScholesCalculator();
        private bool myInsideOptionCalculation;

        #region External commands

        /// <summary>
        /// Receiver of the commands the add-in sends through ExternalCommand; runs them on the UI
        /// thread.
        /// </summary>
        public void ExecuteCommand(EExternalCommand cmd)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<EExternalCommand>(ExecuteCommand), cmd);
                return;
            }

            switch (cmd)
            {
                case EExternalCommand.EECFocusLauncher:
                    startOrFocusLauncher();
                    break;
                case EExternalCommand.AutoUpdateStartManually:
                case EExternalCommand.AutoUpdateCheckForUpdates:
                    if (_autoUpdateEnabled)
                        AutoUpgradeManager.Instance.StartUpdate();
                    break;
                case EExternalCommand.AutoUpdateSettingsChanged:
                    if (_autoUpdateEnabled)
                        AutoUpgradeManager.Instance.SettingsChanged();
                    break;
                case EExternalCommand.ClearIV:
                    BSSettingsChanged();
                    break;
            }
        }

        #endregion

        #region Startup helpers

        /// <summary>
        /// Converts the formula lists kept in the 4.x sidebar format into the formula repository
        /// the current version reads.
        /// </summary>
        private void Convert4xLists()
        {
            try
            {
                RepositoryManager.Instance.LoadLocalFormulaRepository();
            }
            catch (Exception ex)
            {
                Logger.warn("Unable to convert 4.x lists: " + ex.Message);
            }
        }

        /// <summary>
        /// Applies the stored logging settings, the same way the logging controls do.
        /// </summary>
        private void configureLogging()
        {
            CommonUtility.Logger.Log.Instance.Enabled = mySettings.IsLoggingEnabled;
            CommonUtility.Logger.Log.Instance.ConfigureLevel(mySettings.LogLevel);
            LoggerSettings.Instance.LogToFile = mySettings.IsConnLoggingEnabled;
            LoggerSettings.Instance.LogLevel = mySettings.ConnLogLevel;
        }

        private void InitializeQAParameters()
        {
            myQAParamsDataFile = QAParamsDataFilePath;
            var parameters = new AppParameters();
            if (parameters.Load(myQAParamsDataFile) && parameters.Parameters.Contains("UseQAProto"))
                myQAUseProto = parameters.Parameters.GetBoolean("UseQAProto");

            chkQAUseProto.CheckedChanged -= chkQAUseProto_CheckedChanged;
            chkQAUseProto.Checked = myQAUseProto;
            chkQAUseProto.CheckedChanged += chkQAUseProto_CheckedChanged;
        }

        /// <summary>
        /// The QA protocol is used from the next connection on.
        /// </summary>
        private void chkQAUseProto_CheckedChanged(object sender, EventArgs e)
        {
            myQAUseProto = chkQAUseProto.Checked;
            var parameters = new AppParameters();
            parameters.Load(myQAParamsDataFile);
            parameters.Parameters["UseQAProto"] = myQAUseProto;
            parameters.Save(myQAParamsDataFile);
        }

        /// <summary>
        /// Fills the Test tab with the test runner, restoring its last selection from the test
        /// data file.
        /// </summary>
        private void InitializeTestRunner()
        {
            if (control != null)
                return;

            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            if (File.Exists(testFormDataFile))
            {
                using (var stream = File.OpenRead(testFormDataFile))
                {
                    var formatter = new HierarchicalXmlFormatter();
                    formatter.BeginRead(stream);
                    control = new TestRunnerControl(myKit, assemblies, formatter, stream);
                    formatter.EndRead();
                }
            }
            else
            {
                control = new TestRunnerControl(myKit, assemblies);
            }
            control.Dock = DockStyle.Fill;
            control.OnSave += (s, e) => SaveTestData();
            tpTest.Controls.Add(control);
        }

        private void SaveTestData()
        {
            if (control == null)
                return;
            try
            {
                using (var stream = File.Create(testFormDataFile))
                {
                    var formatter = new HierarchicalXmlFormatter();
                    formatter.BeginWrite(stream);
                    control.Serialize(formatter, stream);
                    formatter.EndWrite();
                }
            }
            catch (Exception ex)
            {
                Logger.warn("Unable to save test data: " + ex.Message);
            }
        }

        #endregion

        #region Shared flags

        /// <summary>
        /// Makes SSO credentials from the current token and stores them, so the next start signs
        /// in again without the user.
        /// </summary>
        private void generateNewCredentials()
        {
            var token = ConnectionManager.Instance.SSOConnectionManager?.Output?.Token;
            if (string.IsNullOrEmpty(token))
                return;
            var credentials = FSSettingsManager.Instance.GenerateCredentials(token);
            if (string.IsNullOrEmpty(credentials))
                return;
            mySettings.SSOCredentials = credentials;
            SaveSettings();
        }

        /// <summary>
        /// Brings the launcher to the front through the launcher connection.
        /// </summary>
        private void startOrFocusLauncher()
        {
            var launcher = ConnectionManager.Instance.LauncherConnectionManager;
            if (launcher != null && launcher.IsRunning())
                launcher.FocusLauncher();
            else
                Logger.warn("The launcher is not running.");
        }

        #endregion

        #region Status tab

        private void FPMainForm_Load(object sender, EventArgs e)
        {
            chkShowAdvancedOptions_CheckedChanged(chkShowAdvancedOptions, EventArgs.Empty);
            // Without auto-minimize the main window is shown once the form is up.
            if (mySettings != null && !mySettings.IsAutoMinimize)
                BeginInvoke(new Action(() => OnNotifyIconDoubleClick(null, null)));
        }

        /// <summary>
        /// Shows the settings tabs removed at startup after the status and support tabs, and
        /// removes them again when unchecked.
        /// </summary>
        private void chkShowAdvancedOptions_CheckedChanged(object sender, EventArgs e)
        {
            var advanced = new[] { tpConnection, tpBlackScholes, tpCscreen, tpIPAConnection, tpZEConnection, tpProxy, tpPublisherParameters, tpOptionCalculator };
            myTabs.SuspendLayout();
            foreach (var page in advanced)
                myTabs.TabPages.Remove(page);
            if (chkShowAdvancedOptions.Checked)
            {
                int index = myTabs.TabPages.Contains(tpQBSupport) ? myTabs.TabPages.IndexOf(tpQBSupport) + 1 : 1;
                foreach (var page in advanced)
                    myTabs.TabPages.Insert(Math.Min(index++, myTabs.TabPages.Count), page);
            }
            myTabs.ResumeLayout();
        }

        private void myTabs_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (myTabs.SelectedTab == tpStatus)
                OnTrackedSymbolCountChanged();
            else if (myTabs.SelectedTab == tpBlackScholes)
                fillBlackScholesParamsToUse();
            else if (myTabs.SelectedTab == tpOptionCalculator)
                calculateOption();
        }

        /// <summary>
        /// Shows the traffic of the sessions reported since the connection started.
        /// </summary>
        private void btnStatistics_Click(object sender, EventArgs e)
        {
            var stats = mySessionStatistics;
            if (stats == null || stats.Count == 0)
            {
                MessageBox.Show(this, "No session statistics yet.", "Statistics");
                return;
            }

            var text = new StringBuilder();
            foreach (var info in stats)
            {
                text.AppendLine($"{info.Start:HH:mm:ss} - {info.End:HH:mm:ss}: in {info.TotalBytesIn} bytes ({info.TotalBytesInComp} compressed), out {info.TotalBytesOut} bytes");
                if (info.MessagesIn != null)
                    foreach (var msg in info.MessagesIn.OrderBy(m => m.Key))
                        text.AppendLine($"    in  {msg.Key}: {string.Join("/", msg.Value)}");
                if (info.MessagesOut != null)
                    foreach (var msg in info.MessagesOut.OrderBy(m => m.Key))
                        text.AppendLine($"    out {msg.Key}: {string.Join("/", msg.Value)}");
            }
            MessageBox.Show(this, text.ToString(), "Statistics");
        }

        private void btnNotifications_Click(object sender, EventArgs e)
        {
            NotificationManager.ShowHistory();
        }

        #endregion

        #region Connection tab

        /// <summary>
        /// A known server puts its address in the URL box; only the custom entry, the last one,
        /// makes the box editable.
        /// </summary>
        private void cbServer_SelectedIndexChanged(object sender, EventArgs e)
        {
            var addresses = new[] { PRODSRVRADDR, STGSRVRADDR, FTSRVRADDR, PTSRVRADDR, FT2SRVRADDR };
            if (cbServer.SelectedIndex >= 0 && cbServer.SelectedIndex < addresses.Length)
                txtServerURL.Text = addresses[cbServer.SelectedIndex];
            txtServerURL.Enabled = (cbServer.SelectedIndex == cbServer.Items.Count - 1);
        }

        /// <summary>
        /// Runs the connection diagnostics and offers to open the report.
        /// </summary>
        private void btn_ConnectionTestRun_Click(object sender, EventArgs e)
        {
            var runTest = ConnectionTestRunSvcLinkBase.RunTestHandler;
            if (runTest == null)
                return;

            btn_ConnectionTestRun.Enabled = false;
            runTest((path, error) => BeginInvoke(new Action(() =>
            {
                btn_ConnectionTestRun.Enabled = true;
                if (!string.IsNullOrEmpty(error))
                    MessageBox.Show(this, "Diagnostics failed: " + error, "Diagnostics");
                else if (string.IsNullOrEmpty(path))
                    MessageBox.Show(this, "Diagnostics finished.", "Diagnostics");
                else if (MessageBox.Show(this, "Diagnostics report written to " + path + ". Open it?", "Diagnostics", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    Process.Start(path);
            })));
        }

        #endregion

        #region IPA and ZE tabs

        /// <summary>
        /// Applies the IPA settings. Turning the override off after it was on, or saving override
        /// values that differ from the old ones, restarts the Publisher.
        /// </summary>
        private void btnSetIPAParameters_Click(object sender, EventArgs e)
        {
            IPASettings old = myIPASettings?.CreateCopy();

            // A blank username or server URL turns the override off.
            if (string.IsNullOrWhiteSpace(txtIPAUsername.Text) || string.IsNullOrWhiteSpace(txtIPAServerURL.Text))
                chkIPAOverride.Checked = false;

            if (!chkIPAOverride.Checked)
            {
                if (myIPASettings != null)
                    myIPASettings.OverrideSSO = false;
                if (old != null && old.OverrideSSO)
                    restartPublisher();
                return;
            }

            myIPASettings = new IPASettings
            {
                Username = txtIPAUsername.Text.Trim(),
                Password = txtIPAPassword.Text.Trim(),
                ServerURL = txtIPAServerURL.Text.Trim(),
                OverrideSSO = true
            };
            if (old == null || !myIPASettings.Equals(old))
                restartPublisher();
        }

        private void chkUseZE_CheckedChanged(object sender, EventArgs e)
        {
            txtZEAddress.Enabled = chkUseZE.Checked;
            txtZEUsername.Enabled = chkUseZE.Checked;
            txtZEPassword.Enabled = chkUseZE.Checked;
            txtZEClientID.Enabled = chkUseZE.Checked;
        }

        /// <summary>
        /// The same restart the other Set buttons do: disconnect, save, tell the user, restart.
        /// </summary>
        private void restartPublisher()
        {
            Disconnect();
            SaveSettings();

            MessageBox.Show(this, "Connection parameters changed, Publisher will restart", "Connection");

            FSXLBus.Instance.Dispose();

            Logger.warn(string.Format("Publisher will restart. Reason: {0}.", "Connection parameters changed"));
            Logger.Flush();

            DradaVo.GlobalProcess.SoftExit = true;

            ProcessUtility.ApplicationRestart();
        }

        #endregion

        #region Publisher parameters tab

        private void chkSvcLogging_CheckedChanged(object sender, EventArgs e)
        {
            CU.ShMem.GlobalStore.NodeSvcLogging = chkSvcLogging.Checked;
        }

        private void btnShowProfiler_Click(object sender, EventArgs e)
        {
            try
            {
                showProfilerDialog();
            }
            catch (Exception ex)
            {
                // Where WPF cannot load (Mono), the profiler window is not shown.
                Logger.warn("Profiler window not available: " + ex.Message);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void showProfilerDialog()
        {
            CU.WPF.Utility.ShowProfilerDataDialog("Profiler Data");
        }

        private void btnClearProfiler_Click(object sender, EventArgs e)
        {
            TProfiler.ClearAll();
        }

        /// <summary>
        /// Test mode only: checks the crash handling path.
        /// </summary>
        private void btnGenerateException_Click(object sender, EventArgs e)
        {
            throw new RuntimeException("Exception generated from the Publisher window.");
        }

        #endregion

        #region Black Scholes tab

        private void cbBSOptionsPrice_SelectedIndexChanged(object sender, EventArgs e)
        {
            fillBlackScholesParamsToUse();
        }

        private void cbBSUnderlyingPrice_SelectedIndexChanged(object sender, EventArgs e)
        {
            fillBlackScholesParamsToUse();
        }

        private void udBSInterestRate_ValueChanged(object sender, EventArgs e)
        {
            fillBlackScholesParamsToUse();
        }

        private void udBSDividendRate_ValueChanged(object sender, EventArgs e)
        {
            fillBlackScholesParamsToUse();
        }

        #endregion

        #region Proxy tab

        private void PopulateProxyUI()
        {
            var proxy = myProxySettings ?? ProxySettings.CreateDefault();
            switch (proxy.ProxyType)
            {
                case EHPType.EHPTBypasss:
                    rbHTTPBypassProxy.Checked = true;
                    break;
                case EHPType.EHPTUseSpecific:
                    rbHTTPUseSpecific.Checked = true;
                    break;
                case EHPType.EHPTUseSocks:
                    rbHTTPUseInternal.Checked = true;
                    break;
                default:
                    rbHTTPUseSystem.Checked = true;
                    break;
            }
            txtHTTPAddress.Text = proxy.ProxyAddress ?? string.Empty;
            txtHTTPPort.Text = proxy.ProxyPort.ToString();

            switch (proxy.CredentialsType)
            {
                case EHPCredentials.EHPCUseNetwork:
                    rbHTTPUseNetworkCredentials.Checked = true;
                    break;
                case EHPCredentials.EHPCUseSpecific:
                    rbHTTPUseSpecificCredentials.Checked = true;
                    break;
                default:
                    rbHTTPUseDefaultCredentials.Checked = true;
                    break;
            }
            txtProxyUsername.Text = proxy.ProxyUsername ?? string.Empty;
            txtProxyPassword.Text = proxy.ProxyPassword ?? string.Empty;
            txtProxyDomain.Text = proxy.ProxyDomain ?? string.Empty;

            rbHTTPUseSpecific_CheckedChanged(rbHTTPUseSpecific, EventArgs.Empty);
            rbHTTPUseSpecificCredentials_CheckedChanged(rbHTTPUseSpecificCredentials, EventArgs.Empty);
        }

        private void rbHTTPUseSpecific_CheckedChanged(object sender, EventArgs e)
        {
            txtHTTPAddress.Enabled = rbHTTPUseSpecific.Checked;
            txtHTTPPort.Enabled = rbHTTPUseSpecific.Checked;
            laHTTPPort.Enabled = rbHTTPUseSpecific.Checked;
        }

        private void rbHTTPUseSpecificCredentials_CheckedChanged(object sender, EventArgs e)
        {
            txtProxyUsername.Enabled = rbHTTPUseSpecificCredentials.Checked;
            txtProxyPassword.Enabled = rbHTTPUseSpecificCredentials.Checked;
            txtProxyDomain.Enabled = rbHTTPUseSpecificCredentials.Checked;
        }

        /// <summary>
        /// Stores the proxy settings, after checking the server can be reached through them when
        /// Check Connection is on, and applies them to the running connection.
        /// </summary>
        private void btnSetProxyParameters_Click(object sender, EventArgs e)
        {
            ushort port;
            var proxy = new ProxySettings
            {
                ProxyType = rbHTTPBypassProxy.Checked ? EHPType.EHPTBypasss
                    : rbHTTPUseSpecific.Checked ? EHPType.EHPTUseSpecific
                    : rbHTTPUseInternal.Checked ? EHPType.EHPTUseSocks
                    : EHPType.EHPTUseSystem,
                ProxyAddress = txtHTTPAddress.Text.Trim(),
                ProxyPort = ushort.TryParse(txtHTTPPort.Text.Trim(), out port) ? port : (ushort)80,
                CredentialsType = rbHTTPUseSpecificCredentials.Checked ? EHPCredentials.EHPCUseSpecific
                    : rbHTTPUseNetworkCredentials.Checked ? EHPCredentials.EHPCUseNetwork
                    : EHPCredentials.EHPCUseDefault,
                ProxyUsername = txtProxyUsername.Text.Trim(),
                ProxyPassword = txtProxyPassword.Text,
                ProxyDomain = txtProxyDomain.Text.Trim()
            };

            if (proxy.ProxyType == EHPType.EHPTUseSpecific && string.IsNullOrWhiteSpace(proxy.ProxyAddress))
            {
                MessageBox.Show(this, "Invalid proxy parameters: the proxy address is missing.", "Parameters Check");
                return;
            }

            if (chkProxyCheckConnection.Checked)
            {
                string resultMessage;
                this.Cursor = Cursors.WaitCursor;
                bool reachable = checkProxyConnection(proxy, out resultMessage);
                this.Cursor = Cursors.Default;
                if (!reachable)
                {
                    MessageBox.Show(this, "Invalid proxy parameters: " + resultMessage, "Parameters Check");
                    return;
                }
            }

            myProxySettings = proxy;
            SaveSettings();
            if (myKit != null)
                SettingsChanged();
            else
                WebRequest.DefaultWebProxy = myProxySettings.CreateProxy();
            MessageBox.Show(this, "Parameters saved.", "Proxy");
        }

        /// <summary>
        /// Any answer from the server counts as reachable, an error status included.
        /// </summary>
        private bool checkProxyConnection(ProxySettings proxy, out string resultMessage)
        {
            string url = !string.IsNullOrWhiteSpace(mySettings?.ServerURL) ? mySettings.ServerURL : PRODSRVRADDR;
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Proxy = proxy.CreateProxy();
                request.Method = "HEAD";
                request.Timeout = 15000;
                using (request.GetResponse())
                {
                }
                resultMessage = null;
                return true;
            }
            catch (WebException ex) when (ex.Response != null)
            {
                ex.Response.Dispose();
                resultMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                resultMessage = ex.Message;
                return false;
            }
        }

        #endregion

        #region Option calculator tab

        private void PopulateOptionCalculator()
        {
            myInsideOptionCalculation = true;
            cbAssetType.Items.Clear();
            foreach (EAssetType type in Enum.GetValues(typeof(EAssetType)))
                cbAssetType.Items.Add(type.TryGetDescription() ?? type.ToString());
            rbCall.Checked = true;
            rbVolatility.Checked = true;
            nupDaysPerYear.Value = nupDaysPerYear.Maximum;
            myInsideOptionCalculation = false;
            cbAssetType.SelectedIndex = 0;
        }

        /// <summary>
        /// Picks the calculator of the asset type and shows only the dividend inputs it uses.
        /// </summary>
        private void cbAssetType_SelectedIndexChanged(object sender, EventArgs e)
        {
            var assetType = (EAssetType)Math.Max(cbAssetType.SelectedIndex, 0);
            bool isStock = assetType == EAssetType.EStock;
            bool isFuture = assetType == EAssetType.EFuture || assetType == EAssetType.EFutureYieldBased;

            labelDividend.Text = isStock ? "Dividend:" : assetType == EAssetType.EIndex ? "Dividend Yield(%):" : "Dividend Rate(%):";
            labelDividend.Visible = nudDividendRate.Visible = !isFuture;
            lblDivDate.Visible = dtpDivDate.Visible = isStock;
            lblDivCycle.Visible = nudDivCycle.Visible = isStock;

            setOptionCalculatorEngine();
            calculateOption();
        }

        /// <summary>
        /// Volatility or premium: the one checked is entered, the other is calculated.
        /// </summary>
        private void rbPremium_CheckedChanged(object sender, EventArgs e)
        {
            nudVolatility.Enabled = rbVolatility.Checked;
            nudPremium.Enabled = rbPremium.Checked;
            setOptionCalculatorEngine();
            calculateOption();
        }

        private void rb_CheckedChanged(object sender, EventArgs e)
        {
            calculateOption();
        }

        private void nud_ValueChanged(object sender, EventArgs e)
        {
            calculateOption();
        }

        private void setOptionCalculatorEngine()
        {
            bool userVolatility = rbVolatility.Checked;
            switch ((EAssetType)Math.Max(cbAssetType.SelectedIndex, 0))
            {
                case EAssetType.EFuture:
                    myOptionCalculator.SetCalculator(new FuturesBlackScholesCalculator(false, userVolatility));
                    break;
                case EAssetType.EFutureYieldBased:
                    myOptionCalculator.SetCalculator(new FuturesBlackScholesCalculator(true, userVolatility));
                    break;
                case EAssetType.EStock:
                    myOptionCalculator.SetCalculator(new StockBlackScholesCalculator(userVolatility));
                    break;
                case EAssetType.EIndex:
                    myOptionCalculator.SetCalculator(new IndicesBlackScholesCalculator(userVolatility));
                    break;
                default:
                    myOptionCalculator.SetCalculator(new StandardBlackScholesCalculator());
                    break;
            }
        }

        /// <summary>
        /// Runs the calculator on the entered values and shows the premium or the volatility and
        /// the greeks. Days to expiration are scaled so the calculators, which count 365 days a
        /// year, work with the days per year entered.
        /// </summary>
        private void calculateOption()
        {
            if (myInsideOptionCalculation || !myOptionCalculator.IsInitialized())
                return;
            myInsideOptionCalculation = true;
            try
            {
                var assetType = (EAssetType)Math.Max(cbAssetType.SelectedIndex, 0);
                bool userVolatility = rbVolatility.Checked;
                bool put = rbPut.Checked;
                double underlier = (double)nudUnderlierPrice.Value;
                double strike = (double)nudStrikePrice.Value;
                double daysPerYear = nupDaysPerYear.Value > 0 ? (double)nupDaysPerYear.Value : 365.0;
                double days = (double)nudDaysToExpiration.Value * 365.0 / daysPerYear;
                double interest = (double)nudInterestRate.Value / 100.0;
                double dividend = (double)nudDividendRate.Value;
                double volatility = (double)nudVolatility.Value / 100.0;
                double premium = (double)nudPremium.Value;

                if (userVolatility && assetType == EAssetType.EStandardBlackScholes)
                    premium = BaseBSCalculator.TheoreticalValue(underlier, strike, volatility, days / 365.0, interest, dividend / 100.0, put);

                var input = myOptionCalculator.Input;
                input.Option.IsPut.Value = put;
                input.Option.Strike.Value = strike;
                input.Option.DTE.Value = days;
                input.Option.DTE_TD.Value = days;
                input.Option.Premium.Value = premium;
                input.Underlying.Price.Value = underlier;
                input.Underlying.ImpVolPrice.Value = userVolatility && assetType != EAssetType.EStandardBlackScholes ? volatility : underlier;
                input.InterestRate.Option.Value = interest;
                input.InterestRate.Dividend.Value = dividend / 100.0;
                input.InterestRate.EquityIndexDivYield.Value = dividend / 100.0;
                input.InterestRate.DividendPrice.Value = dividend;
                input.InterestRate.DivCycle.Value = (int)nudDivCycle.Value;
                input.InterestRate.DivDate.Value = dtpDivDate.Value.Date;
                myOptionCalculator.ForcedExecute();

                var output = myOptionCalculator.Output;
                if (userVolatility)
                    setCalculatedValue(nudPremium, assetType == EAssetType.EStandardBlackScholes ? premium : output.TheoreticalPrice.Value);
                else
                    setCalculatedValue(nudVolatility, output.ImpVol.Value * 100.0);
                tbDelta.Text = formatGreek(output.Delta.Value);
                tbGamma.Text = formatGreek(output.Gamma.Value);
                tbTheta.Text = formatGreek(output.Theta.Value);
                tbVega.Text = formatGreek(output.Vega.Value);
                tbRho.Text = formatGreek(output.Rho.Value);
            }
            catch (Exception ex)
            {
                Logger.warn("Option calculation failed: " + ex.Message);
            }
            finally
            {
                myInsideOptionCalculation = false;
            }
        }

        /// <summary>
        /// A value that is not a number, or out of the control's range, leaves the control as it
        /// is.
        /// </summary>
        private static void setCalculatedValue(NumericUpDown nud, double value)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
                return;
            var d = Math.Round((decimal)value, nud.DecimalPlaces);
            if (d >= nud.Minimum && d <= nud.Maximum)
                nud.Value = d;
        }

        private static string formatGreek(double value)
        {
            return double.IsNaN(value) || double.IsInfinity(value) ? string.Empty : value.ToString("0.######");
        }

        #endregion
    }
}
