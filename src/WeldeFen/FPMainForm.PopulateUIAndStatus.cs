/*
 * Loads the saved settings into the settings tabs, keeps the Black-Scholes and override controls
 * consistent with each other, handles the tray menu and form shutdown, and publishes connection
 * state as ConnectionInfo snapshots. PopulateUI is the entry point at load: it copies values out
 * of mySettings and the per-service settings objects. Before assigning a control, it detaches that
 * control's change handler and reattaches it afterwards, so that loading does not write back into
 * the settings. The two status-update methods may be called from any thread; they re-post
 * themselves to the UI thread before touching controls or ConnectionInfo. Closing is coordinated
 * through myShutdownImmediately and myOnClosingCalled, which let shutDown run once and signal a
 * ManualResetEvent that OnClosing waits on. The fields myKit, myConnectionStatusCombiner and the
 * ConnectionManager singleton are shared by shutdown, Disconnect and the status methods, and each
 * of them checks for or clears these fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using CommonUtility;
using RenviRio;
using DradaVo;
using DradaVo.ConnectionDiagnostics;
using DradaVo.ConnectionManager.CScreen;
using DradaVo.ConnectionManager.Common;
using DradaVo.ConnectionManager.Common.Interfaces;
using DradaVo.ConnectionManager.ELJ;
using DradaVo.ConnectionManager.IPA;
using DradaVo.ConnectionManager.WELSALIO;
using DradaVo.ConnectionManager.Monitor;
using DradaVo.ConnectionManager.SSO;
using DradaVo.ConnectionManager.SSO.Entities;
using DradaVo.ConnectionManager.SSO.Interfaces;
using DradaVo.ConnectionManager.Zephyr;
using DradaVo.ConnectionManager.ZE;
using DradaVo.UsageTracking;
using DradaVo.UsageTracking.Enum;
using DradaVo.Utility;
using DORLABEX.Base;
using DORLABEX.IPA.Data;
using DORLABEX.Notifications;
using UI.Notifications;
using DORLABEX.ConnectionManager.Factory;
using DradaVo.ConnectionManager.IDAPI;
using static DORLABEX.Notifications.NotificationManager;
using DalleZo.Avalanche.BlackScholes;
using DORLABEX.Providers.CompositeProvider;

using DradaVo.ConnectionManager.Launcher;
using CU.RegUtil;
using DORLABEX.Common;
using DORLABEX.Providers;
using CommonUtility.Logger;
using CU.Core.Misc;
using LogLevel = CommonUtility.Logger.Level;

namespace WeldeFen
{
    public partial class FPMainForm : Form, CU.Core.Misc.ExternalCommandReceiver
    {
        #region Initialization Methods

        /// <summary>
        /// Copies the persisted settings into every control on the settings tabs and then sets the
        /// enabled state that follows from the override checkboxes. Most handlers that write back
        /// to settings are removed while their control is assigned, so loading is not recorded as a
        /// user change. Removing a freshly constructed delegate works because delegates compare
        /// equal by target and method.
        /// </summary>
        private void PopulateUI()
        {
            // Without this detach, setting Checked would run the handler and re-save the same
            // value while the form is still loading.
            chkShowBalloonTooltips.CheckedChanged -= new EventHandler(chkShowBalloonTooltips_CheckedChanged);
            chkShowBalloonTooltips.Checked = mySettings.IsShowBaloonTips;
            chkShowBalloonTooltips.CheckedChanged += new EventHandler(chkShowBalloonTooltips_CheckedChanged);

            chkAddInLogging.CheckedChanged -= new EventHandler(chkAddInLogging_CheckedChanged);
            chkAddInLogging.Checked = mySettings.IsLoggingEnabled;
            chkAddInLogging.CheckedChanged += new EventHandler(chkAddInLogging_CheckedChanged);

            // The level combo is only usable while add-in logging is on, matching the checkbox
            // value that was just loaded.
            cbAddInLogLevel.Enabled = chkAddInLogging.Checked;
            // Items are the enum names in declaration order. The SelectedIndex assignment below
            // casts the stored enum value to int, so the right name is selected only while the
            // LogLevel values run 0, 1, 2 and so on in that order. For example, a stored value of
            // 2 selects the third name.
            cbAddInLogLevel.Items.AddRange(Enum.GetNames(typeof(LogLevel))
                .Select(name => name as object)
                .ToArray());
            cbAddInLogLevel.SelectedIndexChanged -= new EventHandler(cbAddInLogLevel_SelectedIndexChanged);
            // ComboBox throws ArgumentOutOfRangeException for an index below -1 or not less than
            // the item count, so a stored level outside the enum's range fails here.
            cbAddInLogLevel.SelectedIndex = (int)mySettings.LogLevel;
            cbAddInLogLevel.SelectedIndexChanged += new EventHandler(cbAddInLogLevel_SelectedIndexChanged);
            
            chkConnLogging.CheckedChanged -= new EventHandler(chkConnLogging_CheckedChanged);
            chkConnLogging.Checked = mySettings.IsConnLoggingEnabled;
            chkConnLogging.CheckedChanged += new EventHandler(chkConnLogging_CheckedChanged);

            cbConnLogLevel.Enabled = chkConnLogging.Checked;
            // Same name/index pairing as the add-in level list, using ELogLevel.
            cbConnLogLevel.Items.AddRange(Enum.GetNames(typeof(ELogLevel))
                .Select(name => name as object)
                .ToArray());
            cbConnLogLevel.SelectedIndexChanged -= new EventHandler(cbConnLogLevel_SelectedIndexChanged);
            cbConnLogLevel.SelectedIndex = (int)mySettings.ConnLogLevel;
            cbConnLogLevel.SelectedIndexChanged += new EventHandler(cbConnLogLevel_SelectedIndexChanged);

            // This checkbox is read from the shared GlobalStore rather than mySettings, and its
            // handler is not detached while it is set.
            chkSvcLogging.Checked = CU.ShMem.GlobalStore.NodeSvcLogging;
            
            txtServerURL.Text = mySettings.ServerURL;
            txtUsername.Text = mySettings.Username;
            txtPassword.Text = mySettings.Password;
            laInfoUsername.Text = mySettings.Username;

            // Picks the server preset by comparing the trimmed URL with each known address,
            // ignoring case, both as typed and with "/" appended. A saved "host" therefore matches
            // a constant "host/". A saved "host/" does not match a constant "host". Indices 0 to 4
            // are the named addresses in this order; any other text, including empty, selects
            // index 5.
            if (string.Compare(txtServerURL.Text.Trim(), PRODSRVRADDR, true) == 0 ||
                string.Compare(txtServerURL.Text.Trim() + @"/", PRODSRVRADDR, true) == 0)
            {
                cbServer.SelectedIndex = 0;
            }
            else if (string.Compare(txtServerURL.Text.Trim(), STGSRVRADDR, true) == 0 ||
                string.Compare(txtServerURL.Text.Trim() + @"/", STGSRVRADDR, true) == 0)
            {
                cbServer.SelectedIndex = 1;
            }
            else if (string.Compare(txtServerURL.Text.Trim(), FTSRVRADDR, true) == 0 ||
                string.Compare(txtServerURL.Text.Trim() + @"/", FTSRVRADDR, true) == 0)
            {
                cbServer.SelectedIndex = 2;
            }
            else if (string.Compare(txtServerURL.Text.Trim(), PTSRVRADDR, true) == 0 ||
                string.Compare(txtServerURL.Text.Trim() + @"/", PTSRVRADDR, true) == 0)
            {
                cbServer.SelectedIndex = 3;
            }
            else if (string.Compare(txtServerURL.Text.Trim(), FT2SRVRADDR, true) == 0 ||
                string.Compare(txtServerURL.Text.Trim() + @"/", FT2SRVRADDR, true) == 0)
            {
                cbServer.SelectedIndex = 4;
            }
            else
            {
                cbServer.SelectedIndex = 5;
            }

            // Each connection type selects one radio button. An unrecognised value falls back to
            // the automatic button, the same one used for ESCTDefault.
            switch (mySettings.ConnectionType)
            {
                case EServerConnectionType.ESCTDefault:
                    rbConnAutomatic.Checked = true;
                    break;

                case EServerConnectionType.ESCTPort2812:
                    rbConnPrimary.Checked = true;
                    break;

                case EServerConnectionType.ESCTPort80:
                    rbConnAlt.Checked = true;
                    break;

                case EServerConnectionType.ESCTHTTP:
                    rbConnHTTP.Checked = true;
                    break;

                case EServerConnectionType.ESCTPort443:
                    rbConnSSL.Checked = true;
                    break;

                default:
                    rbConnAutomatic.Checked = true;
                    break;
            }

            // ZE settings may be absent; in that case the fields are blanked and ZE use is
            // unchecked, rather than left with whatever the controls held.
            if (myZESettings != null)
            {
                txtZEAddress.Text = myZESettings.QueryURL;
                txtZEUsername.Text = myZESettings.Username;
                txtZEPassword.Text = myZESettings.Password;
                txtZEClientID.Text = myZESettings.ClientID;
                chkUseZE.Checked = myZESettings.UseZE;
            }
            else
            {
                txtZEAddress.Text = "";
                txtZEUsername.Text = "";
                txtZEPassword.Text = "";
                txtZEClientID.Text = "";
                chkUseZE.Checked = false;
            }

            if (myCSSettings != null)
            {
                txtCSUsername.Text = myCSSettings.Username;
                txtCSPassword.Text = myCSSettings.Password;
                txtCSServerURL.Text = myCSSettings.ServerURL;
                chkCscreenOverride.Checked = myCSSettings.OverrideSSO;

                // The stored frequency is divided by 1000 for display, so 30000 shows as "30" and
                // 2500 as "2.5" (the separator follows the current culture). The same string is
                // kept in myOldTxtRecurringRefreshFrequency as the baseline for later comparison
                // with the text box.
                myOldTxtRecurringRefreshFrequency = txtRecurringRefreshFrequency.Text 
                    = (myCSSettings.RecurringRefreshFrequency / 1000d).ToString();
            }
            else
            {
                txtCSUsername.Text = "";
                txtCSPassword.Text = "";
                txtCSServerURL.Text = "";
                chkCscreenOverride.Checked = false;

                // With no CScreen settings, both the text box and its baseline become empty.
                myOldTxtRecurringRefreshFrequency = txtRecurringRefreshFrequency.Text = "";
            }

            if (myIPASettings != null)
            {
                txtIPAUsername.Text = myIPASettings.Username;
                txtIPAPassword.Text = myIPASettings.Password;
                txtIPAServerURL.Text = myIPASettings.ServerURL;
                chkIPAOverride.Checked = myIPASettings.OverrideSSO;
            }
            else
            {
                txtIPAUsername.Text = "";
                txtIPAPassword.Text = "";
                txtIPAServerURL.Text = "";
                chkIPAOverride.Checked = false;
            }
            
            // Removing and then adding leaves exactly one subscription even if PopulateUI runs
            // again; removing a handler that is not attached does nothing. Unlike the other
            // checkboxes, the handler stays attached while Checked is assigned below.
            chkBSOverrideServerSettings.CheckedChanged -= new EventHandler(this.ChkBSOverrideServerSettings_CheckedChanged);
            chkBSOverrideServerSettings.CheckedChanged += new EventHandler(this.ChkBSOverrideServerSettings_CheckedChanged);
            if (myBlackScholesSettings != null)
            {
                // Both price lists are rebuilt from priceFields. A saved field not in that list is
                // appended, so the later SelectedItem assignment can still find and select it.
                cbBSOptionsPrice.Items.Clear();
                cbBSOptionsPrice.Items.AddRange(priceFields.ToArray());
                if (!priceFields.Contains(myBlackScholesSettings.OptionPriceField))
                {
                    cbBSOptionsPrice.Items.Add(myBlackScholesSettings.OptionPriceField);
                }
                cbBSUnderlyingPrice.Items.Clear();
                cbBSUnderlyingPrice.Items.AddRange(priceFields.ToArray());
                if (!priceFields.Contains(myBlackScholesSettings.UnderlyingPriceField))
                {
                    cbBSUnderlyingPrice.Items.Add(myBlackScholesSettings.UnderlyingPriceField);
                }
                chkBSOverrideServerSettings.Checked = myBlackScholesSettings.OverrideServerSetting;
                // Rates are stored as fractions and shown as percentages: 0.025 shows as 2.5, and
                // a missing rate shows as 2.0. NumericUpDown.Value throws if the result lies
                // outside the control's Minimum and Maximum.
                udBSInterestRate.Value = (myBlackScholesSettings.InterestRate != null) ? (decimal)myBlackScholesSettings.InterestRate.Value * 100m : 2.0m;
                udBSDividendRate.Value = (myBlackScholesSettings.DividendRate != null) ? (decimal)myBlackScholesSettings.DividendRate.Value * 100m : 2.0m;
                // Because the saved field was added to the items above when it was missing, the
                // Contains test normally succeeds and the saved field is selected.
                cbBSOptionsPrice.SelectedItem = cbBSOptionsPrice.Items.Contains(myBlackScholesSettings.OptionPriceField) ? myBlackScholesSettings.OptionPriceField : null;
                cbBSUnderlyingPrice.SelectedItem = cbBSUnderlyingPrice.Items.Contains(myBlackScholesSettings.UnderlyingPriceField) ? myBlackScholesSettings.UnderlyingPriceField : null;
            }
            else
            {
                chkBSOverrideServerSettings.Checked = false;
                udBSInterestRate.Value = 2.0m;
                udBSDividendRate.Value = 2.0m;
                // With no Black-Scholes settings, the price combos are not filled from
                // priceFields; only their text is set.
                cbBSOptionsPrice.Text = "Market";
                cbBSUnderlyingPrice.Text = "Market";
            }
            // Called directly so that the enabled state and the "to use" boxes are refreshed even
            // when assigning Checked did not change its value and so raised no event. The handler
            // ignores its arguments, so null is acceptable.
            this.ChkBSOverrideServerSettings_CheckedChanged(null,null);

            chkAutoConnect.CheckedChanged -= new EventHandler(chkAutoConnect_CheckedChanged);
            chkAutoConnect.Checked = mySettings.IsAutoConnect;
            chkAutoConnect.CheckedChanged += new EventHandler(chkAutoConnect_CheckedChanged);

            cbPreferLORRETOR.SelectedIndexChanged -= new EventHandler(cbPreferLORRETOR_SelectedIndexChanged);
            // Index 1 stands for preferring LORRETOR and index 0 for not; the handler below uses
            // the same mapping in reverse.
            cbPreferLORRETOR.SelectedIndex = mySettings.PreferLORRETOR ? 1 : 0;
            cbPreferLORRETOR.SelectedIndexChanged += new EventHandler(cbPreferLORRETOR_SelectedIndexChanged);

            // The assignment inside the condition both sets the checkbox and tests the new value.
            // Assigning a CheckBox its current value raises no CheckedChanged. The handler is
            // therefore invoked explicitly when the override is off, so the sibling controls are
            // disabled even if Checked was already false.
            if (!(chkSSOOverride.Checked = mySettings.SSOOverride))
            {
                chkSSOOverride_CheckedChanged(chkSSOOverride, EventArgs.Empty);
            }
            // The CScreen and IPA override boxes were set from their settings above. When one is
            // off, its handler is invoked so the matching credential fields start disabled.
            if (!chkCscreenOverride.Checked)
            {
                chkCscreenOverride_CheckedChanged(chkCscreenOverride, EventArgs.Empty);
            }
            if (!chkIPAOverride.Checked)
            {
                chkIPAOverride_CheckedChanged(chkIPAOverride, EventArgs.Empty);
            }
            
            PopulateProxyUI();
            PopulateOptionCalculator();
        }
        #endregion Initialization Methods

        #region Event Handling
        /// <summary>
        /// Updates the in-memory setting only; it is persisted when SaveSettings runs elsewhere.
        /// </summary>
        private void cbPreferLORRETOR_SelectedIndexChanged(object sender, EventArgs e)
        {
            mySettings.PreferLORRETOR = cbPreferLORRETOR.SelectedIndex == 1;
        }

        /// <summary>
        /// The four parameter inputs are editable only while the override is checked. The
        /// effective-value boxes are then recomputed from the current control values.
        /// </summary>
        private void ChkBSOverrideServerSettings_CheckedChanged(object sender, EventArgs e)
        {
            udBSInterestRate.Enabled = chkBSOverrideServerSettings.Checked;
            udBSDividendRate.Enabled = chkBSOverrideServerSettings.Checked;
            cbBSOptionsPrice.Enabled = chkBSOverrideServerSettings.Checked;
            cbBSUnderlyingPrice.Enabled = chkBSOverrideServerSettings.Checked;
            fillBlackScholesParamsToUse();
        }

        /// <summary>
        /// Stores the Black-Scholes choices, applies them to the template, refreshes the display
        /// and saves settings. OverrideServerSetting is always copied. Rates and price fields are
        /// copied only while overriding, so turning the override off keeps the previously stored
        /// override values in the settings. Percentages are divided by 100 here, so 2.5 in the
        /// control is stored as 0.025.
        /// </summary>
        private void btnBSSetParameters_Click(object sender, EventArgs e)
        {
            myBlackScholesSettings.OverrideServerSetting = chkBSOverrideServerSettings.Checked;
            if (myBlackScholesSettings.OverrideServerSetting)
            {
                myBlackScholesSettings.InterestRate = (double)udBSInterestRate.Value / 100;
                myBlackScholesSettings.DividendRate = (double)udBSDividendRate.Value / 100;
                myBlackScholesSettings.OptionPriceField = cbBSOptionsPrice.Text;
                myBlackScholesSettings.UnderlyingPriceField = cbBSUnderlyingPrice.Text;
            }
            ChangeBlackScholesParamsInTemplate(myBlackScholesSettings);
            fillBlackScholesParamsToUse();
            SaveSettings();
            MessageBox.Show(this, "Parameters saved.", "Black Scholes");
        }

        /// <summary>
        /// Reads the four parameters from the controls, converting the rates from percent to
        /// fraction in the same way as getGuiSettings.
        /// </summary>
        private (double, double, string, string) getGuiBlackScholesParams()
        {
            double interestRate = (double)udBSInterestRate.Value / 100;
            double dividendRate = (double)udBSDividendRate.Value / 100;
            string optionPrice = cbBSOptionsPrice.Text;
            string underlyingPrice = cbBSUnderlyingPrice.Text;
            return (interestRate, dividendRate, optionPrice, underlyingPrice);
        }
        /// <summary>
        /// Builds a new BSSettings from the controls without modifying myBlackScholesSettings. This
        /// lets the display preview the unsaved GUI state.
        /// </summary>
        private BSSettings getGuiSettings()
        {
            return new BSSettings(){ 
                OverrideServerSetting = chkBSOverrideServerSettings.Checked,
                InterestRate = (double)udBSInterestRate.Value / 100,
                DividendRate = (double)udBSDividendRate.Value / 100,
                OptionPriceField = cbBSOptionsPrice.Text,
                UnderlyingPriceField = cbBSUnderlyingPrice.Text
            };
        }
        /// <summary>
        /// Converts a fraction to a percent string with up to three decimals: 0.02 becomes "2" and
        /// 0.02125 becomes "2.125". The decimal separator follows the current culture.
        /// </summary>
        private static string strFormatInterestRate(double dblInterestRate)
        {
            return (dblInterestRate*100).ToString("0.###");
        }
        /// <summary>
        /// The values shown are the ...ToUse properties of a BSSettings built from the controls, so
        /// what the boxes display depends on how BSSettings resolves them from the override flag
        /// and the entered values.
        /// </summary>
        private void fillBlackScholesParamsToUse()
        {
            BSSettings bsSettings = getGuiSettings();
            this.tbInterestRateToUse.Text = strFormatInterestRate(bsSettings.InterestRateToUse);
            this.tbDividendRateToUse.Text = strFormatInterestRate(bsSettings.DividendRateToUse);
            this.tbOptionsPriceToUse.Text = bsSettings.OptionPriceFieldToUse;
            this.tbUnderlyingPriceToUse.Text = bsSettings.UnderlyingPriceFieldToUse;
        }


        /// <summary>
        /// Stores the SSO override, then sets the enabled state of every control sharing the
        /// checkbox's parent to match it. Excluded are the sender and the listed buttons and prefer
        /// controls, which keep their current state. The query runs lazily, when the foreach
        /// enumerates it.
        /// </summary>
        private void chkSSOOverride_CheckedChanged(object sender, EventArgs e)
        {
            mySettings.SSOOverride = chkSSOOverride.Checked;
            var controls = (from it in chkSSOOverride.Parent?.Controls?.OfType<Control>()
                           where it != sender &&
                                it != btnSetConnection &&
                                it != btnResetConnection &&
                                it != btnConnectionMonitor &&
                                it != btn_ConnectionTestRun &&
                                it != cbPreferLORRETOR &&
                                it != laPrefer
                           select it);

            if (controls != null)
            {
                foreach (var control in controls)
                {
                    control.Enabled = chkSSOOverride.Checked;
                }
            }
        }

        /// <summary>
        /// Lets the CScreen credentials be edited only while the CScreen override is checked.
        /// </summary>
        private void chkCscreenOverride_CheckedChanged(object sender, EventArgs e)
        {
            txtCSUsername.Enabled = chkCscreenOverride.Checked;
            txtCSPassword.Enabled = chkCscreenOverride.Checked;
            txtCSServerURL.Enabled = chkCscreenOverride.Checked;
        }

        /// <summary>
        /// Lets the IPA credentials be edited only while the IPA override is checked.
        /// </summary>
        private void chkIPAOverride_CheckedChanged(object sender, EventArgs e)
        {
            txtIPAUsername.Enabled = chkIPAOverride.Checked;
            txtIPAPassword.Enabled = chkIPAOverride.Checked;
            txtIPAServerURL.Enabled = chkIPAOverride.Checked;
        }
        #endregion Event Handlers

        #region Notification Tray Handling
        /// <summary>
        /// The tray "show" item restores the window through the same path as double-clicking the
        /// tray icon.
        /// </summary>
        protected void OnShowMainWindowMenuItem(object sender, EventArgs e)
        {
            OnNotifyIconDoubleClick(null, null);
        }

        protected void OnRestartMenuItem(object sender, EventArgs e)
        {
            // The current SSO token is passed to the restarted process only when there is no
            // launcher connection manager; with a launcher, null is passed.
            ProcessUtility.ApplicationRestart(ConnectionManager.Instance.LauncherConnectionManager == null ? ConnectionManager.Instance?.SSOConnectionManager?.Output?.Token : null);
        }

        protected void OnShutdownMenuItem(object sender, EventArgs e)
        {
            // Setting this flag first makes OnClosing skip the confirmation dialog.
            myShutdownImmediately = true;
            Close();
        }

        private void Minimize()
        {
            this.WindowState = FormWindowState.Minimized;
        }
        #endregion Notification Tray Handling

        #region Other Event Handlers

        /// <summary>
        /// Windows sends this message when the session is ending, such as at logoff or shutdown.
        /// </summary>
        private const int WM_QUERYENDSESSION = 0x0011;

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // Called for every window message, before it is dispatched.
            CommonUtility.HeartbeatManager.UpdateTimerIfNeeded();

            // Marks the close as immediate so that OnClosing does not hold up the end of the
            // session with a Yes/No prompt.
            if (m.Msg == WM_QUERYENDSESSION)
            {
                myShutdownImmediately = true;
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// Unless an immediate shutdown was requested, the user must answer Yes or the close is
        /// cancelled. Otherwise the shutdown sequence runs once, guarded by myOnClosingCalled,
        /// because closing may be attempted more than once. base.OnClosing runs in every case, so
        /// Closing subscribers see the final e.Cancel.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (!myShutdownImmediately && MessageBox.Show(this, "Shutdown Publisher?", "CX Publisher", MessageBoxButtons.YesNo) !=
                DialogResult.Yes)
            {
                e.Cancel = true;
            }
            else if (!myOnClosingCalled)
            {
                myOnClosingCalled = true;
                // Wait for shut down to be done.
                var evDone = new ManualResetEvent(false);
                // Shutdown runs through the message queue poster (here, when this is its thread), and
                // this thread waits at most 15 s for it. Closing continues even if the event is never set.
                if (!DalleZo.Utility.MessageQueuePoster.PostIfNeeded(new Action<ManualResetEvent>(shutDown), evDone))
                    shutDown(evDone);
                // The elapsed time covers only the wait. If shutDown never sets the event, the log
                // shows about 15000 ms and SaveTestData still runs afterwards.
                var start = DateTime.UtcNow;
                evDone.WaitOne(15000);
                Logger.info($"Shutdown done in {(DateTime.UtcNow - start).TotalMilliseconds}ms");
                SaveTestData();
            }
            base.OnClosing(e);
        }

        /// <summary>
        /// Tears down services in order, then sets evDone so OnClosing can stop waiting. Status
        /// handlers are detached from the connection manager and its SSO and Zephyr managers after
        /// Stop, so later status events no longer reach this form. If a step throws before the end,
        /// evDone is not set and OnClosing waits out its full timeout.
        /// </summary>
        private void shutDown(ManualResetEvent evDone)
        {
            // Record analytics are shut down only while a kit exists; clearing myKit records that
            // it has been released.
            if(myKit!=null) {
                DalleZo.Avalanche.PlugIn.RecordAnalyticsManager.Shutdown();
                myKit = null;
            }
            deinitNotificationSvc();
            NotificationManager.Shutdown();

            ConnectionManager.Instance.Stop();
            ConnectionManager.Instance.OnStatusChanged -= new StatusChanged(OnConnectionStatusChanged);
            var ssoConnection = ConnectionManager.Instance.SSOConnectionManager;
            if (ssoConnection != null)
            {
                ssoConnection.OnStatusChanged -= new StatusChanged(OnConnectionStatusChanged);
            }

            var zephyrConnection = ConnectionManager.Instance.ZephyrConnectionManager;
            if (zephyrConnection != null)
            {
                zephyrConnection.OnStatusChanged -= new StatusChanged(OnConnectionStatusChanged);
            }
            
            // The buttons are disabled while shutting down. If called off the UI thread, this
            // update is queued with BeginInvoke rather than run here.
            UpdateConnectionSettingsStatus(EConnectionStatus.ShuttingDown, "Shutting down", true);

            // The flag makes the session-end usage event go out at most once, even if shutDown is
            // reached again.
            if(!_weldeFenSessionEnddedSent)
            {
                DoUsageTrackingForSessions(UsageTrackingSessionType.WeldeFenSession, UsageTrackingSessionInterval.End);
                _weldeFenSessionEnddedSent = true;
            }

            // These singletons are disposed last, just before the completion signal, after status
            // handlers have been removed.
            EnablementsManager.Instance.Dispose();
            ConnectionManager.Instance.Dispose();
            RtdDataProvider.DeinitInstance();
            evDone.Set();
        }
        #endregion Event Handlers

        #region Private Methods
        private void OnNotifyIconDoubleClick(object sender, EventArgs e)
        {
            // Brings the window back from the tray and shows it in the taskbar. The tray icon is
            // hidden once the window has been restored.
            this.Show();
            this.WindowState = FormWindowState.Normal;
            this.ShowInTaskbar = true;
            // Mono remakes the window for ShowInTaskbar and stacks the Status tab's group boxes over its
            // buttons; the designer's order is put back.
            btnNotifications.BringToFront();
            chkShowAdvancedOptions.BringToFront();
            btnStatistics.BringToFront();
            myNotifyIcon.Visible = false;
        }

        #endregion

        #region Connection Status Updates
        /// <summary>
        /// Publishes the overall connection state to ConnectionInfo. The call is re-posted with
        /// BeginInvoke when made off the UI thread. If the form is already disposed, the
        /// ObjectDisposedException is traced and the update is dropped. platformStatus uses 0 with
        /// "Settings" by default, 3 for disconnected, 4 for reauthentication advised and 1 for
        /// hibernated.
        /// </summary>
        private void UpdateConnectionStatus(EConnectionStatus status, string statusDescription)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    this.BeginInvoke(new Action<EConnectionStatus, string>(UpdateConnectionStatus), status, statusDescription);
                    return;
                }
            } catch (ObjectDisposedException)
            {
                Trace.TraceInformation("WeldeFen has been disposed.");
                return;
            }

            int platformStatus = 0;
            string platformStatusMessage = "Settings";
            bool tokenExpired = false;
            bool isSAML = false;
            var ssoConnection = ConnectionManager.Instance.SSOConnectionManager;
            if (myConnectionStatusCombiner != null && myConnectionStatusCombiner.ConnectionStatus == EConnectionStatus.NotConnectedAltLogin)
            {
                platformStatus = 3; // Disconnected
                tokenExpired = true;
                string reconnectTxt = "Please reauthenticate";
                // Sources not listed here keep the generic "Please reauthenticate" text.
                switch (FSSettingsManager.Instance.FSSettings.LastCredentialsSource)
                {
                    case CommonUtility.ECredentialsSource.ECSDirect:
                    case CommonUtility.ECredentialsSource.ECSDirectSSO:
                        reconnectTxt = "Please restart service";
                        break;
                    case CommonUtility.ECredentialsSource.ECSConnect:
                    case CommonUtility.ECredentialsSource.ECSConnectSSO:
                        reconnectTxt = "Please restart Connect application";
                        break;
                }
                platformStatusMessage = $"{reconnectTxt} (Logged in from another machine)";
            }
            else if (myConnectionStatusCombiner != null && myConnectionStatusCombiner.ConnectionStatus == EConnectionStatus.NotConnectedTokenExpired)
            {
                platformStatus = 3; // Disconnected
                tokenExpired = true;
                string reconnectTxt = "Please reauthenticate";
                switch (FSSettingsManager.Instance.FSSettings.LastCredentialsSource)
                {
                    case CommonUtility.ECredentialsSource.ECSDirect:
                    case CommonUtility.ECredentialsSource.ECSDirectSSO:
                        reconnectTxt = "Please restart service";
                        break;
                    case CommonUtility.ECredentialsSource.ECSConnect:
                    case CommonUtility.ECredentialsSource.ECSConnectSSO:
                        reconnectTxt = "Please restart Connect application";
                        break;
                }
                platformStatusMessage = $"{reconnectTxt} (Token expired)";
            }
            else if (ConnectionManager.Instance.LauncherConnectionManager == null && ssoConnection != null)
            {
                if (ssoConnection.Output.Status == Status.ReauthenticationAdvised)
                {
                    platformStatus = 4; // reauthenticate 
                    platformStatusMessage = "Reauthentication advised, token expiring soon";
                }
                else if (ssoConnection.Output.Status == Status.TokenExpired)
                {
                    tokenExpired = true;
                    platformStatus = 3; // Disconnected
                    platformStatusMessage = "Please reauthenticate (Token expired)";
                }
                else if ((int)ssoConnection.Output.Status == -1)
                {
                    tokenExpired = true;
                    platformStatus = 3; // Disconnected
                    string failure = ssoConnection.Output.StatusDescription;
                    if (string.IsNullOrWhiteSpace(failure))
                        failure = "Token expired";
                    platformStatusMessage = $"Please reauthenticate ({failure})";
                }
            }
            else if (ConnectionManager.Instance.LauncherConnectionManager != null && ssoConnection != null)
            {
                if (ssoConnection.Output.Status == Status.ReauthenticationAdvised)
                {
                    platformStatus = 4; // reauthenticate 
                    platformStatusMessage = "Reauthentication advised, token expiring soon";
                }
                else if (ssoConnection.Output.Status == Status.TokenExpired)
                {
                    tokenExpired = true;
                    platformStatus = 3; // Disconnected
                    platformStatusMessage = "Please reauthenticate (Token expired)";
                }
                else if ((int)ssoConnection.Output.Status == -1)
                {
                    tokenExpired = true;
                    platformStatus = 3; // Disconnected
                    string failure = ssoConnection.Output.StatusDescription;
                    if (string.IsNullOrWhiteSpace(failure))
                        failure = "Invalid token";
                    platformStatusMessage = $"Please reauthenticate ({failure})";
                }
            }
            // This check runs after the branches above and overrides their message. For example, a
            // combiner in NotConnected replaces a token-expired message with "One or more services
            // are not connected", while tokenExpired stays as already set.
            if (myConnectionStatusCombiner != null && myConnectionStatusCombiner.ConnectionStatus == EConnectionStatus.NotConnected)
            {
                platformStatus = 3; // Disconnected
                platformStatusMessage = "One or more services are not connected";
            }
            else if (myConnectionStatusCombiner != null && myConnectionStatusCombiner.ConnectionStatus == EConnectionStatus.NotConnectedStandingBy)
            {
                platformStatus = 1; // Connected; for the sake of this function, it's equivalent to connected via hibernation
                platformStatusMessage = "Hibernated";
            }
            // A connection counts as SAML only when a launcher is present and the SSO manager
            // reports TokenRetrieved.
            if (ConnectionManager.Instance.LauncherConnectionManager != null && ssoConnection != null)
            {
                if (ssoConnection.Output?.Status == Status.TokenRetrieved)
                {
                    isSAML = true;
                }
            }
            // The token-expired flag is also written to the shared GlobalStore, as well as into
            // the ConnectionInfo below.
            CU.ShMem.GlobalStore.TokenExpired = tokenExpired;
            // A new ConnectionInfo replaces the current one. The status label is the enum's
            // description when it has one, otherwise its name.
            ConnectionInfo.CurrentConnectionInfo = new ConnectionInfo(mySettings.Username,
                status.TryGetDescription() ?? status.ToString(),
                (int)status, statusDescription, isSAML, platformStatus, platformStatusMessage, 
                0, "Reference Data", tokenExpired);

            // Accounting state is filled in before the change event fires, so listeners receive
            // the complete snapshot.
            fillInRefDataAccountingState();
            ConnectionInfo.FireConnectionInfoChanged();
            CU.Core.DebugLogFile.AppendLine($"Connection Status Updated: {status} - {statusDescription}", nameof(FPMainForm));
        }

        /// <summary>
        /// Publishes a ConnectionInfo with a fixed platform status of 0 and "Settings", passing
        /// disableAllButtons through. It uses the same thread re-posting and disposed-form handling
        /// as UpdateConnectionStatus. SSO details from mySSOSettings are added only for a SAML
        /// connection.
        /// </summary>
        private void UpdateConnectionSettingsStatus(EConnectionStatus status, string statusDescription, bool disableAllButtons = false)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    this.BeginInvoke(new Action<EConnectionStatus, string, bool>(UpdateConnectionSettingsStatus), status, statusDescription, disableAllButtons);
                    return;
                }
            }
            catch (ObjectDisposedException)
            {
                Trace.TraceInformation("WeldeFen has been disposed.");
                return;
            }

            bool isSAML = ConnectionManager.Instance.LauncherConnectionManager != null && ConnectionManager.Instance.SSOConnectionManager?.Output?.Status == Status.TokenRetrieved;
            ConnectionInfo.CurrentConnectionInfo = new ConnectionInfo(mySettings.Username, status.TryGetDescription() ?? status.ToString(),
                (int)status, statusDescription, isSAML, 
                0, "Settings", 0, "Reference Data", disableAllButtons);

            fillInRefDataAccountingState();
            if (isSAML)
            {
                ConnectionInfo.CurrentConnectionInfo.InitializeSSOInfo(mySSOSettings.Environment, mySSOSettings.Username, mySSOSettings.SSOToken,
                    mySSOSettings.CScreenAuthorized, mySSOSettings.LorreTorAuthorized, mySSOSettings.IPAAuthorized,
                    mySSOSettings.IDAPIAuthorized);
            }
            ConnectionInfo.FireConnectionInfoChanged();
        }
        /// <summary>
        /// Clears the stored credentials, SSO token and override and preference choices in both
        /// settings and controls. It then disconnects, saves, reports NotConnected and restarts the
        /// process without a token. Settings are saved before the restart, so the new process
        /// starts with the cleared values. Nothing happens unless the user presses OK.
        /// </summary>
        private void btnResetConnection_Click(object sender, EventArgs e)
        {
            if (DialogResult.OK != MessageBox.Show(this, "Connection parameters will be reset, Publisher will restart.", "Connection", MessageBoxButtons.OKCancel))
            {
                return;
            }

            mySettings.Username = txtUsername.Text = string.Empty;
            mySettings.Password = txtPassword.Text = string.Empty;
            mySSOSettings.SSOToken = mySettings.SSOToken = null;
            mySettings.SSOCredentials = null;
            mySettings.SSOOverride = chkSSOOverride.Checked = false;
            mySettings.PreferLORRETOR = false;
            mySettings.LastCredentialsSource = CommonUtility.ECredentialsSource.ECSUnknown;
            mySettings.ExternalSSOCredentials = false;
            cbPreferLORRETOR.SelectedIndex = 0;
            FSSettingsManager.Instance.ResetSAMLConnectionInfo();

            Disconnect();

            SaveSettings();
            // When a kit existed, Disconnect has just cleared the combiner, so a fresh
            // NotConnectedStatus is passed in its place.
            OnKitConnectionStatusChanged((IConnectionStatus)myConnectionStatusCombiner ?? new NotConnectedStatus(), EConnectionStatus.NotConnected);
            FSXLBus.Instance.Dispose();

            Logger.warn($"Publisher will restart. Reason: {"Connection parameters reset"}.");
            Logger.Flush();
            DradaVo.GlobalProcess.SoftExit = true;
            ProcessUtility.ApplicationRestart(null);
        }

        /// <summary>
        /// Returns true only when a kit existed and was torn down. That teardown releases the RTD
        /// provider, disconnects and unsubscribes the combiner and detaches the kit's events. The
        /// ConnectionManager disconnect and the "Not connected" status update run whether or not
        /// there was a kit.
        /// </summary>
        private bool Disconnect()
        {
            bool Res;
            
            if (myKit != null)
            {
                RtdDataProvider.DeinitInstance();
                if (myConnectionStatusCombiner != null)
                {
                    myConnectionStatusCombiner.DisconectAll();
                    myConnectionStatusCombiner.ConnectionStatusChanged -= OnKitConnectionStatusChanged;
                    myConnectionStatusCombiner = null;
                }

                myKit.SymbolCountChanged -= new DalleZo.Utility.VoidFunction(OnTrackedSymbolCountChanged);
                myKit.SessionStatisticsChanged -= OnStatisticsChanged;
                btnStatistics.Enabled = false;

                DalleZo.Avalanche.PlugIn.RecordAnalyticsManager.Shutdown();
                
                myKit = null;
                Res = true;
            }
            else
            {
                Res = false;
            }

            ConnectionManager.Instance.Disconnect();
            UpdateConnectionSettingsStatus(EConnectionStatus.NotConnected, "Not connected", true);
            
            return Res;
        }
        #endregion Connection Status Updates

        #region Private properties

        /// <summary>
        /// The logger is created on first access for this form's runtime type and cached in
        /// myLogger for later calls.
        /// </summary>
        private RenviRio.Logger Logger
        {
            get
            {
                if (myLogger == null)
                {
                    myLogger = RenviRio.LoggerFactory.GetLogger(this.GetType());
                }
                return myLogger;
            }
        }

        #endregion
    }
}
