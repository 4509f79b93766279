/*
 * Keeps the main form's settings, connection state and tray icon in step with one another.
 * Settings changes reload the form and then rebuild the kit connection in an action posted to the
 * message queue. Connection-status events are marshalled to the UI thread and refresh the status
 * label, tray tooltip, coloured tray icon and quick-view labels. The checkbox and combo handlers
 * write into mySettings and persist it at once through SaveSettings, and the logging ones also
 * apply the change to the running loggers. The Set buttons check entered credentials where
 * required; when stored connection parameters change they disconnect, save, dispose the bus and
 * restart the process, and otherwise they apply only what can change live.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using CommonUtility;
using CU.Core.Misc;
using RenviRio;
using DalleZo.Avalanche.BlackScholes;
using DalleZo.Utility;
using ServerInfoConfigurations;
using DradaVo;
using DradaVo.ConnectionManager;
using DradaVo.ConnectionManager.SSO.Interfaces;

namespace WeldeFen
{
    public partial class FPMainForm : Form, ExternalCommandReceiver
    {
        #region Private Methods

        /// <summary>
        /// Reloads settings and refreshes the form on the UI thread, re-posting itself through
        /// BeginInvoke when called from another thread. The Black-Scholes template update is queued
        /// with a further BeginInvoke, so it runs after this handler returns. It is queued only
        /// when Black-Scholes settings exist.
        /// </summary>
        private void BSSettingsChanged()
        {
            if (InvokeRequired)
            {
                this.BeginInvoke(new Action(BSSettingsChanged));
            }
            else
            {
                this.LoadSettings();
                this.PopulateUI();

                if (myBlackScholesSettings != null)
                {
                    BeginInvoke(new Action<BSSettings>(this.ChangeBlackScholesParamsInTemplate), myBlackScholesSettings);
                }
            }
        }

        /// <summary>
        /// Reloads and shows the settings at once on the calling thread, then rebuilds the kit
        /// connection inside an action posted to MessageQueuePoster, so the reconnect does not run
        /// inline with the caller.
        /// </summary>
        private void SettingsChanged()
        {
            LoadSettings();
            PopulateUI();

            // The order inside the action matters. The default proxy is replaced first so that
            // later web requests use it. The RTD provider is released before the kit is suspended
            // and is created again from the kit only after ResumeConnection, so it is not attached
            // while the kit's parameters are being replaced. The status handler is then posted to
            // the UI thread with the combiner's current status, so the label and tray icon show
            // the rebuilt connection.
            MessageQueuePoster.PostAction(
                    () =>
                    {
                        System.Net.WebRequest.DefaultWebProxy = myProxySettings.CreateProxy();
	                    RtdDataProvider.DeinitInstance();
                        myKit.SuspendConnection();
                        myKit.SetELJKitParameters(mySettings.ServerURL, mySettings.Username
                                    , mySettings.Password
                                    , mySettings.SSOToken
                                    , mySettings.ConnectionType
                                    , useNewProtocol: myQAUseProto);

                        myKit.SetJalriViaParameters(myZESettings.UseZE
                            , myZESettings.QueryURL
                            , myZESettings.ClientID
                            , myZESettings.Username
                            , myZESettings.Password);

                        myKit.ResumeConnection();
	                    RtdDataProvider.InitInstance(myKit);
                        this.BeginInvoke(new ConnectionStatusChangedEvent(this.OnKitConnectionStatusChanged),
                            new object[]
                            {
                                myConnectionStatusCombiner, myConnectionStatusCombiner.ConnectionStatus
                            });

                        if (myBlackScholesSettings != null)
                        {
                            // Unlike BSSettingsChanged, the template update here runs inside the
                            // posted action rather than through BeginInvoke.
                            this.ChangeBlackScholesParamsInTemplate(myBlackScholesSettings);
                        }
                    });
        }

        /// <summary>
        /// Maps the stored connection type to an integer code: default gives -1, port 2812 gives 0,
        /// port 80 gives 1, HTTP 2, port 443 3 and WSS 4. Any other value falls back to 0, the same
        /// as port 2812; for example ESCTPort443 yields 3.
        /// </summary>
        private int ELJConnType
        {
            get
            {
                switch (mySettings.ConnectionType)
                {
                case EServerConnectionType.ESCTDefault:
                    return -1;
                case EServerConnectionType.ESCTPort2812:
                    return 0;
                case EServerConnectionType.ESCTPort80:
                    return 1;
                case EServerConnectionType.ESCTHTTP:
                    return 2;
                case EServerConnectionType.ESCTPort443:
                    return 3;
                case EServerConnectionType.ESCTWSS:
                    return 4;
                default:
                    return 0;
                }
            }
        }

        /// <summary>
        /// Shows the kit's record counters in the quick-view labels. Off the UI thread it re-posts
        /// itself and returns, and before the kit exists it does nothing, leaving the labels as
        /// they were.
        /// </summary>
        private void OnTrackedSymbolCountChanged()
        {
            if (InvokeRequired)
            {
                this.BeginInvoke(new Action(OnTrackedSymbolCountChanged));
                return;
            }
            
            if (myKit == null)
            {
                return;
            }

            this.laInfoActiveRecords.Text = myKit.ActiveRecords.ToString();
            this.laInfoSnapshots.Text = myKit.SnapshotRecords.ToString();
            this.laInfoTotalRecords.Text = myKit.TotalRecords.ToString();
            this.laInfoRecordLimit.Text = myKit.RecordLimit.ToString();
        }

        /// <summary>
        /// Stores the latest statistics list and puts the byte deltas of its last entry in front of
        /// the tray tooltip, in the form "(in/out)". A null list gives "(0/0)".
        /// </summary>
        private void OnStatisticsChanged(List<com.dallezo.jmaf.session.SessionStatisticsInfo> infos)
        {
            mySessionStatistics = infos;
            if (infos == null)
            {
                myConnStats = "(0/0)";
            }
            else
            {
                com.dallezo.jmaf.session.SessionStatisticsInfo info = infos[infos.Count - 1];
                myConnStats = "(" + info.BytesDiffIn + "/" + info.BytesDiffOut + ")";
            }

            if (myNotifyIcon != null)
            {
                string tip = myNotifyIcon.Text;
                // A tooltip that already starts with "(" is taken to carry an earlier prefix,
                // which is cut up to the first ")" and replaced. If no ")" follows, the text is
                // left unchanged. For example "(10/20) Connection: Connected" with new deltas 5
                // and 7 becomes "(5/7) Connection: Connected".
                if (tip.StartsWith("("))
                {
                    int i = tip.IndexOf(")");
                    if (i > 0)
                    {
                        tip = myConnStats + " " + tip.Substring(i + 1).Trim();
                    }
                }
                else
                {
                    tip = myConnStats + " " + tip;
                }
                // The tip is capped at 63 characters by keeping the first 60 and appending "...",
                // so a 70-character tip becomes exactly 63 characters long.
                if (tip.Length > 63)
                {
                    tip = tip.Substring(0, 60) + "...";
                }
                myNotifyIcon.Text = tip;
            }
        }

        /// <summary>
        /// Refreshes every connection indicator from the status source. The guard runs before
        /// thread marshalling, so a null source or text, a missing tray icon, or a call made while
        /// an update is already running is dropped rather than queued. myInsideKitConnectionChanged
        /// stays set for the whole UI update, so a status event raised from inside it is ignored.
        /// </summary>
        private void OnKitConnectionStatusChanged(IConnectionStatus source, EConnectionStatus status)
        {
            // HeartbeatManager is updated on every call, including calls that return early below.
            HeartbeatManager.UpdateTimerIfNeeded();
            if (source == null
                || source.ConnectionStatusString == null
                || source.ConnectionStatusDescription == null
                || myNotifyIcon == null
                || myInsideKitConnectionChanged)
            {
                return;
            }

            if (InvokeRequired)
            {
                // The call is re-posted to the UI thread with the same arguments and passes the
                // guards again there.
                this.BeginInvoke(
                        new System.Action<IConnectionStatus, EConnectionStatus>(this.OnKitConnectionStatusChanged),
                        new object[] { source, status }
                );
                return;
            }

            //If previous and current status are both logged in, don't update UI and return
            if (status == EConnectionStatus.NotConnectedAltLogin && myPreviousKitConnectionStatus == EConnectionStatus.NotConnectedAltLogin)
                return;

            Logger.info(String.Format("Connection status changed to {0}", status));

            myInsideKitConnectionChanged = true;

            // Entering NotConnectedAltLogin while the connection manager still reports a
            // connection marks the combiner as being in alternate-login state. When the last
            // credentials came from direct or connect SSO, it also opens a WS listener through the
            // connection manager.
            if (status == EConnectionStatus.NotConnectedAltLogin && ConnectionManager.Instance.IsConnected)
            {
                bool createWSListener = this.mySettings.LastCredentialsSource == ECredentialsSource.ECSDirectSSO ||
                                        this.mySettings.LastCredentialsSource == ECredentialsSource.ECSConnectSSO;

                myConnectionStatusCombiner?.SetAltLoginState(true);
                // With no WELSALIO connection manager available, the disconnect is queued on the
                // shared-memory provider instead of being run here.
                if(ConnectionManager.Instance?.WELSALIOConnectionManager == null)
                {
                    CU.ShMem.SharedNode.Provider.Enqueue(ConnectionManager.Instance.Disconnect);
                }

                if (createWSListener)
                {
                    ConnectionManager.Instance.CreateWSListener();
                }
            }

            myPreviousKitConnectionStatus = status;
            // Multi-line status text is flattened: newlines become "; " in the label and a space
            // in the label tooltip. The tray text gets a "Connection: " prefix and the same
            // 63-character cap as in OnStatisticsChanged. This replaces any "(in/out)" prefix, and
            // the next statistics event adds it back because the new text does not start with "(".
            myStatusLabel.Text = source.ConnectionStatusString.Trim().Replace("\n", "; ");
            string statusTip = "Connection: " + myStatusLabel.Text;
            if (statusTip.Length > 63)
            {
                statusTip = statusTip.Substring(0, 60) + "...";
            }
            myStatusLabel.ToolTipText = source.ConnectionStatusDescription.Trim().Replace("\n", " ");
            myNotifyIcon.Text = statusTip;
            // The status passed in is overwritten with the source's current status, so the icon
            // and UpdateConnectionStatus follow the source even if it changed after the event was
            // raised. myPreviousKitConnectionStatus still holds the value that was passed in, and
            // the repeat check above compares against that value.
            status = source.ConnectionStatus;
            // Connected shows a lime square, Connecting and Error an orange one, and every other
            // status a red one.
            if (status == EConnectionStatus.Connected)
            {
                myNotifyIcon.Icon = MakeConnectedNotifyIcon();
            }
            else if (status == EConnectionStatus.Connecting || status == EConnectionStatus.Error)
            {
                myNotifyIcon.Icon = MakeConnectingNotifyIcon();
            }
            else
            {
                myNotifyIcon.Icon = MakeDisconnectedNotifyIcon();
            }

            // Update Quick-View
            if (myKit != null
                && myKit.ELJKit != null
                && myKit.ELJKit.ConnectionStatus == EConnectionStatus.Connected)
            {
                // With the ELJ kit connected, the quick view shows the authenticated user, the
                // current local time as the connection time, and the server address and port. A
                // negative port is shown as an empty label.
                this.laInfoUsername.Text = myKit.ELJCurrentAuthUsername;
                this.laInfoConnectedSince.Text = DateTime.Now.ToString("HH:mm:ss MM/dd/yyyy");
                this.laInfoServerAddress.Text = myKit.ELJCurrentServerAddress;
                this.laInfoServerPort.Text = myKit.ELJCurrentServerPort >= 0 ? myKit.ELJCurrentServerPort.ToString() : "";
            }
            else
            {
                // Without an ELJ connection, the username label shows the SSO global id only when
                // the SSO output grants LorreTor or ConnectFlex authorization. Any missing piece
                // of that output counts as not authorized, and the previous username text then
                // stays while the time, address and port are cleared.
                ISSOConnectionManager command = ConnectionManager.Instance.SSOConnectionManager;
                var user = (command?.Output?.Permissions?.LorreTorAuthorized == true)
                    || (command?.Output?.Permissions?.ConnectFlexAuthorized == true)
                    ? command?.Output?.SSOGlobalId : null;
                if (!string.IsNullOrWhiteSpace(user))
                {
                    laInfoUsername.Text = user;
                }
                laInfoConnectedSince.Text = "";
                laInfoServerAddress.Text = "";
                laInfoServerPort.Text = "";
            }

            UpdateConnectionStatus(status, source.ConnectionStatusDescription.Trim());
            myInsideKitConnectionChanged = false;
        }

        /// <summary>
        /// The tray icons for the different states differ only in the fill and outline colours of
        /// the square that MakeNotifyIcon draws.
        /// </summary>
        private Icon MakeConnectingNotifyIcon()
        {
            return MakeNotifyIcon(Brushes.Orange, Pens.White);
        }

        private Icon MakeConnectedNotifyIcon()
        {
            return MakeNotifyIcon(Brushes.Lime, Pens.White);
        }

        private Icon MakeDisconnectedNotifyIcon()
        {
            return MakeNotifyIcon(Brushes.Red, Pens.Black);
        }

        private Icon MakeStandByNotifyIcon()
        {
            return MakeNotifyIcon(Brushes.Gray, Pens.LightGray);
        }

        /// <summary>
        /// Builds a tray icon from the form's icon at the system small-icon size, with a 5×5 square
        /// at (10,10) filled with the brush and outlined with the pen. Icons are cached in myIcons
        /// under a key made from the hash codes of the brush and pen. Later calls with the same key
        /// return the cached Icon instead of drawing a new one.
        /// </summary>
        private Icon MakeNotifyIcon(Brush rbrush, Pen rpen)
        {
            string hsh = rbrush.GetHashCode() + ":" + rpen.GetHashCode();
            if (myIcons.ContainsKey(hsh))
            {
                return myIcons[hsh];
            }

            Icon icon = new Icon(this.Icon, SystemInformation.SmallIconSize);
            Bitmap bmp = Bitmap.FromHicon(icon.Handle);
            using (Graphics graphics = Graphics.FromImage(bmp))
            {
                graphics.FillRectangle(rbrush, 10, 10, 5, 5);
                graphics.DrawRectangle(rpen, 10, 10, 5, 5);
            }
            // The intermediate icon and the bitmap are disposed once the new handle exists, and
            // only the icon made from bmp.GetHicon is kept and cached.
            icon.Dispose();
            icon = Icon.FromHandle(bmp.GetHicon());
            bmp.Dispose();
            myIcons[hsh] = icon;
            return icon;
        }

        /// <summary>
        /// Saves the current settings
        /// </summary>
        private void SaveSettings()
        {
            FSSettings oldSSOSettings = null;
            // With the launcher in use and no SSO override, the settings on disk are loaded before
            // the copy below replaces FSSettings. The stored username, password, token, ICESSO
            // flag, environment and server URL then win over the form's values for those fields.
            if (this.mySettings.UseLauncher && !this.chkSSOOverride.Checked)
            {
                if (FSSettingsManager.Instance.LoadSettings())
                {
                    oldSSOSettings = FSSettingsManager.Instance?.FSSettings;
                }
            }

            // Copies are handed to the manager rather than the form's own objects, and a null
            // settings group is stored as null.
            FSSettingsManager.Instance.FSSettings = mySettings.CreateCopy();
            FSSettingsManager.Instance.ZESettings = myZESettings == null ? null : myZESettings.CreateCopy();
            FSSettingsManager.Instance.CSSettings = myCSSettings == null ? null : myCSSettings.CreateCopy();
            FSSettingsManager.Instance.IPASettings = myIPASettings == null ? null : myIPASettings.CreateCopy();
            FSSettingsManager.Instance.ProxySettings = myProxySettings == null ? null : myProxySettings.CreateCopy();
            FSSettingsManager.Instance.BSSettings = myBlackScholesSettings == null ? null : myBlackScholesSettings.CreateCopy();

            //Set SSO only if not overriden
            if (oldSSOSettings != null)
            {
                FSSettings settings = FSSettingsManager.Instance.FSSettings;
                // Null credentials from the stored settings become empty strings, while the
                // environment and server URL are copied as they are.
                settings.Username = oldSSOSettings.Username ?? string.Empty;
                settings.Password = oldSSOSettings.Password ?? string.Empty;
                settings.SSOToken = oldSSOSettings.SSOToken ?? string.Empty;

                settings.UseICESSO = oldSSOSettings.UseICESSO;
                settings.Environment = oldSSOSettings.Environment;
                settings.ServerURL = oldSSOSettings.ServerURL;
            }

            // The connection settings singleton is synchronised only after the save has been made.
            FSSettingsManager.Instance.SaveSettings();

            //ICE PublisherConnectionSettingsDLL
            NorneNex.ConnectionSettings.ConnectionSettings.Instance.Synchronize();
        }

        /// <summary>
        /// Each of these handlers writes one value into mySettings and then saves every settings
        /// group. The logging handlers also apply the change to the running logger and enable the
        /// matching level combo only while logging is on.
        /// </summary>
        private void chkAutoConnect_CheckedChanged(object sender, System.EventArgs e)
        {
            this.mySettings.IsAutoConnect = chkAutoConnect.Checked;
            SaveSettings();
        }

        private void chkShowBalloonTooltips_CheckedChanged(object sender, System.EventArgs e)
        {
            this.mySettings.IsShowBaloonTips = chkShowBalloonTooltips.Checked;
            SaveSettings();
        }

        private void chkAddInLogging_CheckedChanged(object sender, System.EventArgs e)
        {
            this.mySettings.IsLoggingEnabled = chkAddInLogging.Checked;
            CommonUtility.Logger.Log.Instance.Enabled = chkAddInLogging.Checked;
            cbAddInLogLevel.Enabled = chkAddInLogging.Checked;
            SaveSettings();
        }

        private void cbAddInLogLevel_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // SelectedIndex is cast straight to the logger level, so the combo's item order must
            // match the enum values; index 2 becomes level value 2.
            this.mySettings.LogLevel = (CommonUtility.Logger.Level)cbAddInLogLevel.SelectedIndex;
            CommonUtility.Logger.Log.Instance.ConfigureLevel((CommonUtility.Logger.Level)cbAddInLogLevel.SelectedIndex);
            SaveSettings();
        }

        private void chkConnLogging_CheckedChanged(object sender, System.EventArgs e)
        {
            this.mySettings.IsConnLoggingEnabled = chkConnLogging.Checked;
            LoggerSettings.Instance.LogToFile = chkConnLogging.Checked;
            cbConnLogLevel.Enabled = chkConnLogging.Checked;
            SaveSettings();
        }

        private void cbConnLogLevel_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // As with the add-in level, the order of cbConnLogLevel's items must follow ELogLevel.
            this.mySettings.ConnLogLevel = (ELogLevel)cbConnLogLevel.SelectedIndex;
            LoggerSettings.Instance.LogLevel = (ELogLevel)cbConnLogLevel.SelectedIndex;
            SaveSettings();
        }


        /// <summary>
        /// On minimize the form leaves the taskbar and is hidden, so only the tray icon remains.
        /// myWindowHandleCreated keeps this from running for size changes raised before the window
        /// handle exists.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            if (WindowState == FormWindowState.Minimized && myWindowHandleCreated)
            {
                ShowInTaskbar = false;
                Visible = false;

                if (myNotifyIcon != null)
                {
                    myNotifyIcon.Visible = true;
                }
            }        
        }

        /// <summary>
        /// Applies the ZE settings. A blank username or address clears the checkbox, which turns
        /// the click into a disable. Disabling restarts only when ZE was on before. Enabling first
        /// tests the connection with trimmed values and restarts only when the settings are new or
        /// differ from the previous copy by Equals, so confirming unchanged values does nothing.
        /// </summary>
        private void btnSetZEParameters_Click(object sender, EventArgs e)
        {
            // The copy is taken before any change, so it can be compared after myZESettings is
            // switched off or replaced.
            ZESettings old = null;
            if (myZESettings != null)
                old = myZESettings.CreateCopy();

            if (string.IsNullOrWhiteSpace(txtZEUsername.Text)
                || string.IsNullOrWhiteSpace(txtZEAddress.Text))
            {
                chkUseZE.Checked = false;
            }

            if (!chkUseZE.Checked)
            {
                if (myZESettings != null)
                    myZESettings.UseZE = false;

                if ((old != null) && (old.UseZE == true))
                {
                    // Each Set handler uses the same restart sequence: disconnect, save, tell the
                    // user, dispose the bus, log and flush, set SoftExit, then restart. Saving
                    // comes before the restart, so the new values are persisted first.
                    Disconnect();
                    SaveSettings();

                    MessageBox.Show(this,
                        "Connection parameters changed, Publisher will restart",
                        "Connection");

                    FSXLBus.Instance.Dispose();

                    Logger.warn(string.Format("Publisher will restart. Reason: {0}.", "Connection parameters changed"));
                    Logger.Flush();

                    GlobalProcess.SoftExit = true;

                    ProcessUtility.ApplicationRestart();
                }
                return;
            }

            this.Cursor = Cursors.WaitCursor;
            string resultMessage;
            // A failed test leaves myZESettings as it was and shows the service's message.
            if (FSSettingsManager.Instance.TestZEConnection(txtZEAddress.Text.Trim(), txtZEUsername.Text.Trim(),
                txtZEPassword.Text.Trim(), txtZEClientID.Text.Trim(), out resultMessage))
            {
                this.Cursor = Cursors.Default;
                // A fresh object replaces myZESettings, so any field not read from the form keeps
                // whatever the constructor sets.
                myZESettings = new ZESettings();
                myZESettings.QueryURL = txtZEAddress.Text.Trim();
                myZESettings.Username = txtZEUsername.Text.Trim();
                myZESettings.Password = txtZEPassword.Text.Trim();
                myZESettings.ClientID = txtZEClientID.Text.Trim();
                myZESettings.UseZE = true;

                if (old == null || myZESettings.Equals(old) == false)
                {
                    Disconnect();
                    SaveSettings();

                    MessageBox.Show(this,
                        "Connection parameters changed, Publisher will restart",
                        "Connection");

                    FSXLBus.Instance.Dispose();

                    Logger.warn(string.Format("Publisher will restart. Reason: {0}.", "Connection parameters changed"));
                    Logger.Flush();

                    GlobalProcess.SoftExit = true;

                    ProcessUtility.ApplicationRestart();
                }
            }
            else
            {
                this.Cursor = Cursors.Default;
                MessageBox.Show(this, "Invalid connection parameters: " + resultMessage, "Parameters Check");
            }
        }

        // ConnectionTab - AccountSettings ##
        private void btnSetConnection_Click(object sender, EventArgs e)
        {
            // Checks and stores the account settings. When the SSO override is off, no login is
            // tried, success stays true and the form values are taken as they are. When it is on,
            // one of two login paths must succeed before anything is stored.
            bool success = true;
            this.Cursor = Cursors.WaitCursor;

            //Check for ICESSO state change
            if (this.mySSOSettings.UseICESSOChanged)
            {
                // A pending ICESSO toggle is applied by flipping the flag and clearing the change
                // marker, before any login result can set UseICESSO again.
                this.mySettings.UseICESSO = !this.mySettings.UseICESSO;
                this.mySSOSettings.UseICESSOChanged = false;
            }

            if (this.chkSSOOverride.Checked)
            {
                // The SSO path is taken for Production, UAT2/FT or UAT2/PT when the username has
                // "@" after its first character and no leading backslash. So "a@b" takes it, while
                // "@b" and "\a@b" go to the other path, where the backslash is stripped.
                if ((this.cbServer.Text == "Production" || this.cbServer.Text == "UAT2/FT" || this.cbServer.Text == "UAT2/PT") && this.txtUsername.Text.IndexOf("@") > 0 && !this.txtUsername.Text.StartsWith("\\"))
                {
                    success = false;

                    // Production maps to the DEFAULT SSO server and both UAT2 entries map to UAT2.
                    // "/api" is appended to that server's URL.
                    var env = this.cbServer.Text == "Production" ? "DEFAULT" : "UAT2";
                    var ssoURL = ServerInfoConfigurationManager.GetServerInfo("SSO", env, false).Url + "/api";

                    SSOLoginHandler handler = new SSOLoginHandler();
                    bool ret = handler.Connect(ssoURL, this.txtUsername.Text.Trim(), this.txtPassword.Text.Trim(), this.mySettings.SSODeviceIds, null, myProxySettings);

                    this.Cursor = Cursors.Default;

                    // A successful SSO login clears the password and token and stores the
                    // handler's credentials. The device ids are replaced only when the handler
                    // returns one.
                    if (ret)
                    {
                        this.mySettings.UseICESSO = true;
                        this.mySettings.Password = null;
                        this.mySettings.SSOToken = null;

                        if (handler.DeviceId != null)
                        {
                            this.mySettings.SSODeviceIds = handler.DeviceId;
                        }

                        this.mySettings.SSOCredentials = handler.Credentials;
                        success = true;
                    }
                    else
                    {
                        // On result code -32100, TFADialog is shown with the entered username and
                        // password until a login with its code succeeds or the user cancels. Each
                        // failed attempt shows the handler's message and reopens the dialog, and
                        // cancelling leaves success false.
                        if (handler.ResultCode == -32100)
                        {
                            while (true)
                            {
                                using (TFADialog tfaDialog = new TFADialog())
                                {
                                    tfaDialog.Username = this.txtUsername.Text;
                                    tfaDialog.Password = this.txtPassword.Text;

                                    if (tfaDialog.ShowDialog(this) == DialogResult.OK)
                                    {
                                        this.Cursor = Cursors.WaitCursor;

                                        ret = handler.Connect(ssoURL, tfaDialog.Username, tfaDialog.Password, this.mySettings.SSODeviceIds, tfaDialog.TFACode, myProxySettings);

                                        this.Cursor = Cursors.Default;
                                        if (ret)
                                        {
                                            this.mySettings.UseICESSO = true;
                                            this.mySettings.Password = null;
                                            // The dialog's username and password are written back
                                            // to the text boxes because the username saved after
                                            // this block is read from txtUsername.
                                            this.txtUsername.Text = tfaDialog.Username;
                                            this.txtPassword.Text = tfaDialog.Password;

                                            if (handler.DeviceId != null)
                                            {
                                                this.mySettings.SSODeviceIds = handler.DeviceId;
                                            }

                                            this.mySettings.SSOToken = null;
                                            this.mySettings.SSOCredentials = handler.Credentials;
                                            success = true;
                                            break;
                                        }
                                        else
                                        {
                                            MessageBox.Show(this, $"{handler.ResultMessage} [{handler.ResultCode}]", "Authentication");
                                        }
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            MessageBox.Show(this, $"{handler.ResultMessage} [{handler.ResultCode}]", "Authentication");
                        }
                    }
                }
                else
                {
                    //Non Ice specific credentials
                    success = false;

                    //Username - remove any prepended slash
                    string username = this.txtUsername.Text.Trim();
                    if (username.StartsWith(@"\"))
                    {
                        username = username.Substring(1);
                    }
                    this.txtUsername.Text = username;

                    // The Zephyr handler held by the connection manager is reused when one exists,
                    // and a fresh one is created otherwise.
                    ZephyrLoginHandler handler = ConnectionManager.Instance.ZephyrConnectionManager?.Output?.ZephyrHandler;

                    if (handler == null)
                    {
                        handler = new ZephyrLoginHandler();
                    }

                    bool ret;
                    // The SSO variant of Connect is used only when ICESSO is on and no device id
                    // is stored, and it then receives that blank value. Every other case logs in
                    // without SSO and with null proxy settings.
                    if (this.mySettings.UseICESSO && string.IsNullOrWhiteSpace(this.mySettings.SSODeviceIds))
                    {
                        ret = handler.Connect(this.txtServerURL.Text.Trim(), this.txtUsername.Text, this.txtPassword.Text.Trim(), true, this.mySettings.SSODeviceIds);
                    }
                    else
                    {
                        ret = handler.Connect(this.txtServerURL.Text.Trim(), this.txtUsername.Text, this.txtPassword.Text.Trim(), false, (ProxySettings)null);
                    }

                    this.Cursor = Cursors.Default;

                    // Success needs both a true return and a "success" login parameter equal to
                    // "true" in any letter case. If the handler then ran in SSO mode and reported
                    // no "code", the token and device id come from its attributes and the password
                    // is dropped. Otherwise the password itself is stored and SSO is turned off.
                    if (ret && handler.LoginParameters.ContainsKey("success") && handler.LoginParameters["success"].ToLower() == "true")
                    {
                        if (handler.UseICESSO && handler.ICESSOAttributes != null && !handler.ICESSOAttributes.ContainsKey("code"))
                        {
                            this.mySettings.UseICESSO = true;
                            this.mySettings.Password = null;

                            if (handler.ICESSOAttributes.ContainsKey("deviceId"))
                            {
                                this.mySettings.SSODeviceIds = handler.ICESSOAttributes["deviceId"];
                            }

                            this.mySettings.SSOToken = handler.ICESSOAttributes.ContainsKey("token") ? handler.ICESSOAttributes["token"] : null;
                            this.mySettings.SSOCredentials = null;
                        }
                        else
                        {
                            this.mySettings.UseICESSO = false;
                            this.mySettings.Password = this.txtPassword.Text.Trim();
                            this.mySettings.SSOToken = null;
                            this.mySettings.SSOCredentials = null;
                        }

                        success = true;
                    }
                    else
                    {
                        int resultCode;
                        // A failure is reported here only when the SSO attributes hold both "code"
                        // and "message" and the code parses as an integer. Any other failure shows
                        // nothing here and ends with the general invalid-parameters message below.
                        if (handler.UseICESSO && handler.ICESSOAttributes != null && handler.ICESSOAttributes.ContainsKey("code")
                            && handler.ICESSOAttributes.ContainsKey("message") && Int32.TryParse(handler.ICESSOAttributes["code"], out resultCode))
                        {
                            // Result code -32100 opens the same TFADialog loop as the SSO path,
                            // but a retry is judged by the "success" parameter. A token with a
                            // "success" value other than exactly "true" ends the loop with "Not
                            // Entitled", and other failures show the message and reopen the
                            // dialog.
                            if (resultCode == -32100)
                            {
                                while (true)
                                {
                                    using (TFADialog tfaDialog = new TFADialog())
                                    {
                                        tfaDialog.Username = username;
                                        tfaDialog.Password = this.txtPassword.Text;

                                        if (tfaDialog.ShowDialog(this) == DialogResult.OK)
                                        {
                                            this.Cursor = Cursors.WaitCursor;
                                            ret = handler.Connect(this.txtServerURL.Text.Trim(), tfaDialog.Username, tfaDialog.Password, true, null, null, tfaDialog.TFACode, null);
                                            this.Cursor = Cursors.Default;

                                            if (handler.LoginParameters.ContainsKey("success") && handler.LoginParameters["success"].ToLower() == "true")
                                            {
                                                this.mySettings.UseICESSO = true;
                                                this.mySettings.Password = null;
                                                this.txtUsername.Text = tfaDialog.Username;
                                                this.txtPassword.Text = tfaDialog.Password;

                                                if (handler.ICESSOAttributes.ContainsKey("deviceId"))
                                                {
                                                    this.mySettings.SSODeviceIds = handler.ICESSOAttributes["deviceId"];
                                                }

                                                this.mySettings.SSOToken = handler.ICESSOAttributes.ContainsKey("token") ? handler.ICESSOAttributes["token"] : null;
                                                this.mySettings.SSOCredentials = null;
                                                success = true;
                                                break;
                                            }
                                            else if (handler.ICESSOAttributes.ContainsKey("token") && handler.LoginParameters.ContainsKey("success") && handler.LoginParameters["success"] != "true")
                                            {
                                                MessageBox.Show(this, "Not Entitled", "Authentication");
                                                break;
                                            }
                                            else
                                            {
                                                MessageBox.Show(this, $"{handler.ICESSOAttributes["message"]} [{resultCode}]", "Authentication");
                                            }
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                MessageBox.Show(this, $"{handler.ICESSOAttributes["message"]} [{resultCode}]", "Authentication");
                            }
                        }
                    }
                }
            }

            // The server choice sets both environment names. For example "UAT2/PT" gives
            // Environment "PT" and SSOEnvironment "UAT2", while "(UAT2)/QA" and "Custom" leave
            // SSOEnvironment empty. Any unlisted text falls back to Default for both.
            if (success)
            {
                mySettings.ServerURL = txtServerURL.Text;
                mySettings.Username = txtUsername.Text.Trim();
                if (cbServer.Text == "Production")
                {
                    mySettings.Environment = "Default";
                    mySettings.SSOEnvironment = "Default";
                }
                else if (cbServer.Text == "UAT2/FT")
                {
                    mySettings.Environment = "FT";
                    mySettings.SSOEnvironment = "UAT2";
                }
                else if (cbServer.Text == "UAT2/PT")
                {
                    mySettings.Environment = "PT";
                    mySettings.SSOEnvironment = "UAT2";
                }
                else if (cbServer.Text == "(UAT2)/QA")
                {
                    mySettings.Environment = "FT2";
                    mySettings.SSOEnvironment = "";
                }
                else if (cbServer.Text == "Staging")
                {
                    mySettings.Environment = "Staging";
                    mySettings.SSOEnvironment = "Staging1";
                }
                else if (cbServer.Text == "Custom")
                {
                    mySettings.Environment = "Custom";
                    mySettings.SSOEnvironment = "";
                }
                else
                {
                    //default
                    mySettings.Environment = "Default";
                    mySettings.SSOEnvironment = "Default";
                }

                // With no connection radio button checked, the type stays ESCTDefault, which
                // ELJConnType turns into -1.
                EServerConnectionType connType = EServerConnectionType.ESCTDefault;
                if (rbConnPrimary.Checked)
                {
                    connType = EServerConnectionType.ESCTPort2812;
                }
                else if (rbConnAlt.Checked)
                {
                    connType = EServerConnectionType.ESCTPort80;
                }
                else if (rbConnHTTP.Checked)
                {
                    connType = EServerConnectionType.ESCTHTTP;
                }
                else if (rbConnSSL.Checked)
                {
                    connType = EServerConnectionType.ESCTPort443;
                }

                if (connType != mySettings.ConnectionType)
                {
                    mySettings.ConnectionType = connType;
                }

                // Cancelling the restart prompt leaves the changes in mySettings without saving
                // them, so a later SaveSettings call, such as one from a checkbox handler, writes
                // them.
                if (DialogResult.OK == MessageBox.Show(this, "Connection parameters changed, Publisher will restart.", "Connection", MessageBoxButtons.OKCancel))
                {
                    Disconnect();
                    SaveSettings();

                    FSXLBus.Instance.Dispose();

                    Logger.warn(string.Format("Publisher will restart. Reason: {0}.", "Connection parameters changed"));
                    Logger.Flush();

                    GlobalProcess.SoftExit = true;

                    ProcessUtility.ApplicationRestart();
                }
            }
            else
            {
                // Any failed login, including a cancelled TFADialog, ends with this message, after
                // any more specific message already shown.
                this.Cursor = Cursors.Default;
                MessageBox.Show(this, "Invalid connection parameters", "Parameters Check");
            }
        }

        /// <summary>
        /// The refresh frequency must be a number from 1 to 30. Any other text puts back the last
        /// valid entry and keeps focus in the box. The entry as loaded (empty without QuoteBoard
        /// settings) passes, so it neither holds the focus nor stops the form from closing.
        /// </summary>
        private void txtRecurringRefreshFrequency_Validating(object sender, CancelEventArgs e)
        {
            if (txtRecurringRefreshFrequency.Text == myOldTxtRecurringRefreshFrequency)
                return;
            double seconds;
            // double.TryParse uses the current culture and accepts fractions, so "2.5" passes,
            // while "0.5" or "45" restore the previous text and cancel.
            if (double.TryParse(txtRecurringRefreshFrequency.Text, out seconds))
            {
                if (seconds >= 1d && seconds <= 30d)
                {
                    e.Cancel = false;
                    myOldTxtRecurringRefreshFrequency = txtRecurringRefreshFrequency.Text;
                    return;
                }
            }

            txtRecurringRefreshFrequency.Text = myOldTxtRecurringRefreshFrequency;
            e.Cancel = true;
        }

        /// <summary>
        /// Applies the Cscreen override settings and the refresh frequency, which the form takes in
        /// seconds and stores in milliseconds. A blank username or server URL clears the override
        /// checkbox. A change of override state or credentials goes through the full restart, while
        /// a change of frequency alone is pushed to the running connection manager and saved
        /// without a restart.
        /// </summary>
        private void btnSetCscreenParameters_Click(object sender, EventArgs e)
        {
            CscreenSettings old = null;
            if (myCSSettings != null)
                old = myCSSettings.CreateCopy();

            if (string.IsNullOrWhiteSpace(txtCSUsername.Text) || string.IsNullOrWhiteSpace(txtCSServerURL.Text))
            {
                chkCscreenOverride.Checked = false;
            }

            if (!chkCscreenOverride.Checked)
            {
                double seconds;
                // Unparsable text falls back to 10 seconds, so "2.5" gives 2500 ms and "abc" gives
                // 10000 ms. The int cast drops any fraction of a millisecond.
                int frequencyMs = (int)((double.TryParse(txtRecurringRefreshFrequency.Text, out seconds) ? seconds : 10d) * 1000d);

                if (myCSSettings != null)
                {
                    myCSSettings.OverrideSSO = false;
                }

                // With no earlier settings nothing more happens, so turning the override off
                // before any Cscreen settings exist saves nothing. If the override was on before,
                // the frequency is stored and the process restarts. Otherwise a changed frequency
                // is applied live, saved and confirmed.
                if (old != null)
                {
                    if (old.OverrideSSO)
                    {
                        myCSSettings.RecurringRefreshFrequency = frequencyMs;
                        Disconnect();
                        SaveSettings();

                        MessageBox.Show(this,
                            "Connection parameters changed, Publisher will restart",
                            "Connection");

                        FSXLBus.Instance.Dispose();

                        Logger.warn(string.Format("Publisher will restart. Reason: {0}.", "Connection parameters changed"));
                        Logger.Flush();

                        GlobalProcess.SoftExit = true;

                        ProcessUtility.ApplicationRestart();
                    }
                    else
                    {
                        if (myCSSettings != null && frequencyMs != myCSSettings.RecurringRefreshFrequency)
                        {
                            myCSSettings.RecurringRefreshFrequency = frequencyMs;
                            ConnectionManager.Instance.SetRecurringRefreshFrequency(myCSSettings.RecurringRefreshFrequency);

                            SaveSettings();

                            MessageBox.Show(this, "Settings saved.", "Connection");
                        }
                    }
                }
            }
            else
            {
                this.Cursor = Cursors.WaitCursor;
                string resultMessage;

                // Unlike the username and password, the server URL is passed and stored untrimmed.
                if (FSSettingsManager.Instance.TestCSConnection(txtCSServerURL.Text, txtCSUsername.Text.Trim(),
                    txtCSPassword.Text.Trim(), out resultMessage))
                {
                    this.Cursor = Cursors.Default;
                    myCSSettings = new CscreenSettings();
                    myCSSettings.ServerURL = txtCSServerURL.Text;
                    myCSSettings.Username = txtCSUsername.Text.Trim();
                    myCSSettings.Password = txtCSPassword.Text.Trim();
                    myCSSettings.OverrideSSO = true;

                    if (old != null)
                    {
                        // The old frequency is copied before the Equals check and the one from the
                        // form is set only afterwards. The check therefore compares the new
                        // connection values with a frequency equal to the old one, and a change of
                        // frequency alone reaches the branch without a restart.
                        myCSSettings.RecurringRefreshFrequency = old.RecurringRefreshFrequency;
                    }

                    double seconds;
                    int frequencyMs = (int)((double.TryParse(txtRecurringRefreshFrequency.Text, out seconds) ? seconds : 10d) * 1000d);

                    if (old == null || myCSSettings.Equals(old) == false)
                    {
                        myCSSettings.RecurringRefreshFrequency = frequencyMs;

                        Disconnect();
                        SaveSettings();

                        MessageBox.Show(this,
                            "Connection parameters changed, Publisher will restart",
                            "Connection");

                        FSXLBus.Instance.Dispose();

                        Logger.warn(string.Format("Publisher will restart. Reason: {0}.", "Connection parameters changed"));
                        Logger.Flush();

                        GlobalProcess.SoftExit = true;

                        ProcessUtility.ApplicationRestart();
                    }
                    else
                    {
                        // With unchanged connection values, a new frequency is applied live and
                        // saved, and the form is minimized instead of showing a confirmation.
                        if (myCSSettings.RecurringRefreshFrequency != frequencyMs)
                        {
                            myCSSettings.RecurringRefreshFrequency = frequencyMs;
                            ConnectionManager.Instance.SetRecurringRefreshFrequency(myCSSettings.RecurringRefreshFrequency);

                            SaveSettings();
                            Minimize();
                        }
                    }
                }
                else
                {
                    // A failed test leaves myCSSettings as it was and shows the service's message.
                    this.Cursor = Cursors.Default;
                    MessageBox.Show(this, "Invalid connection parameters: " + resultMessage, "Parameters Check");
                }
            }
        }

        #endregion
    }
}
