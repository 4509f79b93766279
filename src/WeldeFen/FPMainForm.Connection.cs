/*
 * Connects the main form to a shared connection manager and keeps the form in step with that
 * manager as it connects, reconnects and loses its token. Connect starts the manager with stored
 * settings and passes OnConnected as the start callback. OnConnected can run more than once, so it
 * removes each event handler before adding it again. It also hands the kit to the analytics and
 * data singletons, builds providers and restarts the notification service.
 * OnConnectionStatusChanged turns SSO or Zephyr token expiry into a disconnect; otherwise it
 * copies SSO permissions into settings and refreshes the status display and usage tracking. Usage
 * tracking compares each new status string with the cached previous one to log session starts and
 * ends, and a background thread may probe configured URLs about once a day.
 */
using CrashReporting;
using CU.Core;
using static CU.Core.Branding;
using CU.Core.Misc;
using CU.RegUtil;
using CU.ShMem;
using CommonUtility;
using DORLABEX.Base;
using DORLABEX.Common;
using DORLABEX.Common.Processors;
using DORLABEX.ConnectionManager;
using DORLABEX.ConnectionManager.Factory;
using DORLABEX.IPA.Data;
using DORLABEX.Notifications;
using DORLABEX.Providers.CompositeProvider;
using LanriLia;
using RenviRio;
using DalleZo.Avalanche.BlackScholes;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.PlugIn;
using DalleZo.Avalanche.ProxyKitSupport;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Utility.NetworkProxies;
using DradaVo.ConnectionManager;
using DradaVo.ConnectionManager.Common.Interfaces;
using DradaVo.ConnectionManager.ELJ;
using DradaVo.ConnectionManager.IDAPI.Entities;
using DradaVo.ConnectionManager.IPA;
using DradaVo.ConnectionManager.IPA.Entities;
using DradaVo.ConnectionManager.Launcher.Interfaces;
using DradaVo.ConnectionManager.Monitor;
using DradaVo.ConnectionManager.SSO.Entities;
using DradaVo.ConnectionManager.SSO.Interfaces;
using DradaVo.ConnectionManager.Zephyr.Interfaces;
using DradaVo.UsageTracking;
using DradaVo.UsageTracking.Data;
using DradaVo.UsageTracking.Enum;
using DradaVo.Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using static DalleZo.Avalanche.BlackScholes.BlackScholesAnalyticsTemplate;
using static CU.Core.Misc.ConnectionInfo;
using XLGlobalSettings = DradaVo.Utility.XLGlobalSettings;

namespace WeldeFen
{
    public partial class FPMainForm : Form, ExternalCommandReceiver
    {
        #region Connection
        /// <summary>
        /// Starts at 0. The first CheckConnectivity call that has URLs swaps it to 1 with
        /// Interlocked.Exchange, so later calls on this form never start a second check thread.
        /// Nothing resets it.
        /// </summary>
        private int connectivityCheckStarted;

        private void Connect()
        {
            var overrideSSO = false;
            // The checkbox is read on the UI thread because Connect may run on a worker thread. Before the
            // window exists it is read here (Mono's InvokeRequired is true then, and Invoke would throw).
            if (InvokeRequired && IsHandleCreated)
                this.Invoke(new Action(() => { overrideSSO = chkSSOOverride.Checked; }));
            else
                overrideSSO = chkSSOOverride.Checked;

            // Marks a global Connecting long action. OnConnected clears it back to None once setup
            // is done.
            XLGlobalSettings.Instance.SetLongAction(XLGlobalSettings.XLGlobalSettingsLongAction.Connecting);
            // With the SSO override checked no saved SAML connection info is passed. OnConnected
            // runs once the connection is initialized, again after each new Start, so it must
            // tolerate repeat calls.
            ConnectionManager.Instance.Start(overrideSSO ? null : FSSettingsManager.Instance.LoadSAMLConnectionInfo(), mySettings, myCSSettings, myIPASettings, myZESettings, mySettings?.SSODeviceIds, proxySettings: myProxySettings, overrideSSO: overrideSSO, useNewProtocol: myQAUseProto, connType: mySettings?.ConnectionType ?? EServerConnectionType.ESCTDefault, onStarted: OnConnected);

            // These subscriptions cover the top-level manager. The SSO, Zephyr and IDAPI
            // sub-managers are hooked in OnConnected, which reads them from the instance after
            // start.
            ConnectionManager.Instance.OnStatusChanged += OnConnectionStatusChanged;
            ConnectionManager.Instance.OnCredentialsSourceSet += connectionManager_OnCredentialsSourceSet;

            UpdateConnectionSettingsStatus(EConnectionStatus.Initializing, "Initializing", false);
        }

        /// <summary>
        /// Stores the reported credentials source by casting the raw id to ECredentialsSource, then
        /// saves the settings at once. The cast accepts any int, including ids with no named enum
        /// member.
        /// </summary>
        private void connectionManager_OnCredentialsSourceSet(IConnectionManager sender, int credentialsSourceId)
        {
            FSSettingsManager.Instance.FSSettings.LastCredentialsSource = (ECredentialsSource)credentialsSourceId;
            FSSettingsManager.Instance.SaveSettings();
        }

        private void OnConnected()
        {
            // The start callback can arrive after the form has closed; returning here keeps the
            // rest of the method away from disposed controls.
            if (IsDisposed)
                return;

            var ssoConnectionManager = ConnectionManager.Instance.SSOConnectionManager;
            if (ssoConnectionManager != null)
            {
                // Removing before adding leaves exactly one subscription across repeated
                // OnConnected calls, since removing a handler that is not attached does nothing.
                ssoConnectionManager.OnStatusChanged -= OnConnectionStatusChanged;
                ssoConnectionManager.OnStatusChanged += OnConnectionStatusChanged;
                // Forces one immediate refresh. The handler ignores the id it is given and reads
                // the managers' Output directly, so -1 only fills the parameter.
                OnConnectionStatusChanged(ssoConnectionManager, -1);
            }

            var zephyrConnectionManager = ConnectionManager.Instance.ZephyrConnectionManager;
            if (zephyrConnectionManager != null)
            {
                zephyrConnectionManager.OnStatusChanged -= OnConnectionStatusChanged;
                zephyrConnectionManager.OnStatusChanged += OnConnectionStatusChanged;
            }

            var idapiConnectionManager = ConnectionManager.Instance.IDAPIConnectionManager;
            // The accounting handler is attached only when the whole chain down to DataSource
            // exists; otherwise the reference data state is left as it was.
            if (idapiConnectionManager?.Output?.DataSource != null)
            {
                idapiConnectionManager.Output.DataSource.AccountingInfoChanged -= OnIDAPIAccountingInfoChanged;
                idapiConnectionManager.Output.DataSource.AccountingInfoChanged += OnIDAPIAccountingInfoChanged;
            }

            // firstTimeConnected is set on the first pass, so the registration below runs at most
            // once per form, even when later starts call OnConnected again.
            if (!firstTimeConnected)
            {
                firstTimeConnected = true;
                // A marker file in the data folder turns the registration step off entirely.
                if (!File.Exists(Path.Combine(Folder.Data, "ignorewebicereg.txt")))
                {
                    // Comparing with == true turns a null anywhere in the chain into false, so a
                    // missing permissions object means no registration.
                    var isWELSALIOAuthorized = ssoConnectionManager?.Output?.Permissions?.WELSALIOAuthorized == true;
                    var isHandler = ssoConnectionManager?.Output?.Permissions?.IsWebICERTDHandler == true;
                    if (isWELSALIOAuthorized)
                    {
                        Logger.info("Should register ICEXL as WebICE RTD server: " + isHandler.ToString());
                        var cmd = new TRegCmdLine();
                        cmd.BeforeExecuteAction();
                        cmd.OnFixSharedWebIceRtd(isHandler);
                    }
                }
            }

            // When the output has no kit, every kit-dependent step is skipped, but the status
            // combiner, providers and notifications below still run.
            myKit = ConnectionManager.Instance.Output.Kit;
            if (myKit != null)
            {
                KitSingleton.Kit = myKit;
                if (myKit.DefaultCurrency != null)
                {
                    // The default interest rate comes from the kit's rate for its own default
                    // currency, and it is only set when that currency is known.
                    BSServerSettings.Instance.DefaultInterestRate = myKit.GetInterestRateForCurrency(myKit.DefaultCurrency).Rate;
                }

                RecordAnalyticsManager.Instance.BaseKit = myKit;
                // The template is added only when none of its type is present, so a reconnect does
                // not register a second Black-Scholes template.
                if (!RecordAnalyticsManager.Instance.Templates.Any(t => t is BlackScholesAnalyticsTemplate))
                    RecordAnalyticsManager.Instance.AddTemplateInstances(new ArrayList { new BlackScholesAnalyticsTemplate() });

                // override black scholes settings
                if (myBlackScholesSettings != null)
                {
                    // Saved Black-Scholes settings overwrite the template defaults first, and
                    // fillBlackScholesParamsToUse is called only after that.
                    ChangeBlackScholesParamsInTemplate(myBlackScholesSettings);
                    fillBlackScholesParamsToUse();
                }

                RtdDataProvider.InitInstance(myKit);
            }

            // Read whether or not a kit exists; OnConnectionStatusChanged uses it later to set the
            // token-expired state.
            myConnectionStatusCombiner = ConnectionManager.Instance.Output.ConnectionStatusCombiner;

            if (myKit != null)
            {
                myKit.SymbolCountChanged -= OnTrackedSymbolCountChanged;
                myKit.SymbolCountChanged += OnTrackedSymbolCountChanged;
                myKit.FieldsChanged -= OnKitFieldsChanged;
                myKit.FieldsChanged += OnKitFieldsChanged;
                // Calling the handler once here builds the master field set now, instead of
                // waiting for the first FieldsChanged event.
                OnKitFieldsChanged();

                // The kit status handler is queued on the UI thread through BeginInvoke with the
                // combiner's current status, rather than run inline.
                BeginInvoke(new ConnectionStatusChangedEvent(OnKitConnectionStatusChanged), myConnectionStatusCombiner, myConnectionStatusCombiner.ConnectionStatus);

                myKit.InitializeForexManager();

                // Invoke is synchronous here, so the button is enabled before the statistics event
                // is hooked below.
                if (InvokeRequired)
                    Invoke(new Action(() => { btnStatistics.Enabled = true; }));
                else
                    btnStatistics.Enabled = true;

                myKit.SessionStatisticsChanged -= OnStatisticsChanged;
                myKit.SessionStatisticsChanged += OnStatisticsChanged;

                // A connectivitycheck.txt file in the data folder takes precedence over the
                // fsxl.checkconnectivity init parameter. Because of the else-if, an existing but
                // blank file means the parameter is never read. Either source holds '|'-separated
                // URLs, and any error is swallowed so connecting carries on.
                try
                {
                    var connectivityCheckFile = new FileInfo(Path.Combine(Folder.Data, "connectivitycheck.txt"));
                    if (connectivityCheckFile.Exists)
                    {
                        var content = File.ReadAllText(connectivityCheckFile.FullName);
                        if (!string.IsNullOrWhiteSpace(content))
                            CheckConnectivity(content);
                    }
                    else if (myKit.ZephyrLoginHandler?.InitParameters != null && myKit.ZephyrLoginHandler.InitParameters.ContainsKey("fsxl.checkconnectivity"))
                    {
                        var content = myKit.ZephyrLoginHandler.InitParameters.SafeGetString("fsxl.checkconnectivity", null);
                        if (!string.IsNullOrWhiteSpace(content))
                            CheckConnectivity(content);

                    }
                }
                catch
                {

                }
            }


            // Clears the Connecting long action set in Connect.
            XLGlobalSettings.Instance.SetLongAction(XLGlobalSettings.XLGlobalSettingsLongAction.None);
            // Passes the top-level status as an int, or -1 when Output is null, so the handler
            // refreshes settings and usage tracking.
            OnConnectionStatusChanged(ConnectionManager.Instance, (int?)ConnectionManager.Instance.Output?.Status ?? -1);

            myIPADataSource = ConnectionManager.Instance.Output.IPADataSource;
            // The as cast yields null when the data source does not support quote board support
            // users, and then the whole block is skipped.
            myQBSupportUser = ConnectionManager.Instance.Output.CScreenDataSource as IQuoteBoardSupportUser;
            if (myQBSupportUser != null)
            {
                myQBSupportUser.SupportUserSet -= OnQuoteBoardSupportUserSet;
                myQBSupportUser.SupportUserSet += OnQuoteBoardSupportUserSet;
                // The flag is applied at once only when the source is already Connected; otherwise
                // the SupportUserSet event delivers it later.
                if (myQBSupportUser.ConnectionStatus == EConnectionStatus.Connected)
                    OnQuoteBoardSupportUserSet(myQBSupportUser.IsSupportUser);
            }


            // The provider is constructed on the runner's node before that node is attached to the
            // global ProviderNode, and both happen before InitCachedServmitaViks is invoked on it.
            myProviderRunner.Node.ConstructProvider(CompositeProvider.Construct);
            ProviderNode.Instance.Attach(myProviderRunner.Node);
            myProviderRunner.Node.Invoke(CompositeProvider.InitCachedServmitaViks);


            // The test runner is initialized on the UI thread, synchronously when called from a
            // worker thread.
            if (TestMode)
            {
                if (InvokeRequired)
                    this.Invoke(new Action(InitializeTestRunner));
                else
                    InitializeTestRunner();
            }

            // Each OnConnected rebuilds the notification service from scratch.
            initNotificationSvc();
        }

        private void initNotificationSvc()
        {
            // Tears down any previous service first, so repeat connects never leave two services
            // alive. When both calls run off the UI thread, the two queued button updates run in
            // order and the button ends up enabled.
            deinitNotificationSvc();


            myNotificationSvc = new NotificationSvc(ConnectionManager.Instance);
            myNotificationSvc.Init();
            if (InvokeRequired)
                BeginInvoke(new Action(() => { btnNotifications.Enabled = true; }));
            else
                btnNotifications.Enabled = true;
        }

        private void deinitNotificationSvc()
        {
            // The button is disabled before the service is disposed. Nulling the field makes a
            // second call skip disposal.
            if (InvokeRequired)
                BeginInvoke(new Action(() => { btnNotifications.Enabled = false; }));
            else
                btnNotifications.Enabled = false;

            if (myNotificationSvc != null)
            {
                myNotificationSvc.Dispose();
                myNotificationSvc = null;
            }


        }

        /// <summary>
        /// Picks the reference data icon and text from IDAPI accounting info. Id 3 is checked first
        /// and wins with a green icon. Id 4 comes next with yellow. If neither has text, or IDAPI
        /// has no data source, the icon is grey with the default label. For example, if id 3
        /// returns null and id 4 returns "X", the result is yellow with text "X". The result is
        /// written to the shared CurrentConnectionInfo.
        /// </summary>
        private void fillInRefDataAccountingState()
        {
            if (ConnectionManager.Instance.IDAPIConnectionManager?.Output?.DataSource == null)
            {
                ConnectionInfo.CurrentConnectionInfo.RefDataIcon = ConnectionInfo.IconType.Grey;
                ConnectionInfo.CurrentConnectionInfo.RefDataText = "Price and Reference Data";
                return;
            }

            var refDataInSessionAccount = ConnectionManager.Instance.IDAPIConnectionManager.Output.DataSource.GetAccountingInfo(3);
            if (refDataInSessionAccount != null)
            {
                ConnectionInfo.CurrentConnectionInfo.RefDataIcon = ConnectionInfo.IconType.Green;
                ConnectionInfo.CurrentConnectionInfo.RefDataText = refDataInSessionAccount;
                return;
            }


            var refDataInOtherStreamingAccount = ConnectionManager.Instance.IDAPIConnectionManager.Output.DataSource.GetAccountingInfo(4);
            if (refDataInOtherStreamingAccount != null)
            {
                ConnectionInfo.CurrentConnectionInfo.RefDataIcon = ConnectionInfo.IconType.Yellow;
                ConnectionInfo.CurrentConnectionInfo.RefDataText = refDataInOtherStreamingAccount;
                return;
            }


            ConnectionInfo.CurrentConnectionInfo.RefDataIcon = ConnectionInfo.IconType.Grey;
            ConnectionInfo.CurrentConnectionInfo.RefDataText = "Price and Reference Data";


        }

        private void OnIDAPIAccountingInfoChanged()
        {

            // The shared info is recomputed before the change event fires, so listeners read the
            // new icon and text.
            fillInRefDataAccountingState();
            ConnectionInfo.FireConnectionInfoChanged();
        }

        private void CheckConnectivity(string urls)
        {
            // Empty entries are dropped, so "a||b|" gives ["a","b"]. The length test is evaluated
            // first, so a string made only of separators returns without using up the one-time
            // flag.
            var toCheck = urls.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            // Exchange returns the old value, so only the first caller sees 0 and goes on.
            if (toCheck.Length == 0 || Interlocked.Exchange(ref connectivityCheckStarted, 1) == 1)
                return;

            try
            {
                // A background thread does not keep the process alive on exit. If starting it
                // fails, the flag stays 1 and no retry happens.
                new Thread(connectivityCheckThread) { IsBackground = true, Name = "ConnectivityCheck" }.Start(toCheck);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Polls every second. When lastconncheck.txt already has a last-write date equal to
        /// today's local date, the round is skipped. Otherwise the file is stamped with the current
        /// time and each URL is fetched. This limits checks to one round per calendar day: a stamp
        /// at 23:59 allows a new round one second after midnight. The loop only ends when an
        /// exception reaches the outer catch, which ends the thread.
        /// </summary>
        private void connectivityCheckThread(object oToCheck)
        {
            var toCheck = oToCheck as string[];
            var fileInfo = new FileInfo(Path.Combine(Folder.Data, "lastconncheck.txt"));
            if (toCheck != null && toCheck.Length > 0)
                try
                {
                    while (true)
                    {
                        Thread.Sleep(1000);
                        fileInfo.Refresh();

                        if (fileInfo.Exists && fileInfo.LastWriteTime.Date == DateTime.Now.Date)
                        {
                            continue;
                        }

                        // The stamp is written before any URL is fetched, so a round that fails
                        // part-way still counts as today's check.
                        File.WriteAllText(fileInfo.FullName, DateTime.Now.ToString());

                        foreach (var url in toCheck)
                        {
                            try
                            {
                                // A successful download is logged only when its body contains
                                // "site blocked", in any letter case.
                                var res = new WebClient().DownloadString(url);
                                if (res.ToLowerInvariant().Contains("site blocked") == true)
                                {
                                    try
                                    {
                                        var utEntry = new UsageTrackingDataConnectivityCheck(UsageTrackingInstalationIdAdapter.InstalationId, url, "Site Blocked");
                                        DataCollector.Instance.AddLogEntry(utEntry);
                                    }
                                    catch
                                    {

                                    }
                                }
                            }
                            catch (Exception ex)
                            {

                                // A 404 protocol error is skipped without an entry. Every other
                                // failure is logged with its exception message.
                                if (ex is WebException wex && wex.Status == WebExceptionStatus.ProtocolError && wex.Response != null && wex.Response is HttpWebResponse hr && hr.StatusCode == HttpStatusCode.NotFound)
                                {
                                    continue;
                                }

                                try
                                {
                                    var utEntry = new UsageTrackingDataConnectivityCheck(UsageTrackingInstalationIdAdapter.InstalationId, url, ex.Message);
                                    DataCollector.Instance.AddLogEntry(utEntry);
                                }
                                catch
                                {

                                }
                            }
                        }
                    }
                }
                catch
                {

                }
        }
        /// <summary>
        /// Re-posts itself to the UI thread when called from elsewhere. A false flag changes
        /// nothing here.
        /// </summary>
        private void OnQuoteBoardSupportUserSet(bool isSupportUser)
        {
            if (InvokeRequired)
                BeginInvoke(new Action<bool>(OnQuoteBoardSupportUserSet), isSupportUser);
            else
            {
                if (isSupportUser)
                {
                    // With more than one tab the support tab goes second. With one tab, Add also
                    // puts it at index 1. With none, it becomes the only tab.
                    if (myTabs.TabPages.Count > 1)
                        myTabs.TabPages.Insert(1, tpQBSupport);
                    else
                        myTabs.TabPages.Add(tpQBSupport);

                    // fill
                    cbQuoteBoardCompanies.Items.Clear();
                    // "Default" takes index 0, which btnQBSetCompany relies on to show the default
                    // company.
                    cbQuoteBoardCompanies.Items.Add("Default");
                    cbQuoteBoardCompanies.Items.AddRange(myQBSupportUser.SupportCompanies.Cast<object>().ToArray());
                }
            }
        }

        private void btnQBSetCompany_Click(object sender, EventArgs e)
        {
            if (myQBSupportUser != null)
            {
                // Passes null when nothing is selected.
                myQBSupportUser.SwitchToSupportCompany(cbQuoteBoardCompanies.SelectedItem?.ToString());
                // Index 0 ("Default") and -1 (no selection) both show "Default"; any other index
                // shows its item text, so index 2 holding "X" shows "X".
                laQBCurrentCompany.Text = cbQuoteBoardCompanies.SelectedIndex <= 0 ? "Default" : cbQuoteBoardCompanies.SelectedItem == null ? "Default" : cbQuoteBoardCompanies.SelectedItem.ToString();
            }
        }

        /// <summary>
        /// statusId is never read; the state comes from each manager's Output. Events from an SSO
        /// manager in any status besides Connected, Connecting, Disconnected, WebRedirect or the
        /// raw value -1 return early, with one exception. TokenExpired, while the top-level manager
        /// is not Connecting, takes the expiry path instead.
        /// </summary>
        private void OnConnectionStatusChanged(IConnectionManager sender, int statusId)
        {
            if (sender != null && sender == ConnectionManager.Instance?.SSOConnectionManager)
            {
                if (ConnectionManager.Instance.SSOConnectionManager.Output.Status == Status.TokenExpired && ConnectionManager.Instance.Output.Status != EConnectionStatus.Connecting)
                {
                    // Only launcher or Connect SSO credentials reopen the WS listener after the
                    // disconnect.
                    var webIceToken = mySettings.LastCredentialsSource == ECredentialsSource.ECSLauncher || mySettings.LastCredentialsSource == ECredentialsSource.ECSConnectSSO;
                    myConnectionStatusCombiner?.SetTokenExpiredState(true);
                    ConnectionManager.Instance.Disconnect();
                    if (webIceToken)
                    {
                        ConnectionManager.Instance.CreateWSListener();
                    }
                    return;
                }

                if (!(ConnectionManager.Instance.SSOConnectionManager.Output.Status == Status.Connected || ConnectionManager.Instance.SSOConnectionManager.Output.Status == Status.Connecting || ConnectionManager.Instance.SSOConnectionManager.Output.Status == Status.Disconnected || ConnectionManager.Instance.SSOConnectionManager.Output.Status == Status.WebRedirect || ConnectionManager.Instance.SSOConnectionManager.Output.Status == (Status)(-1)))
                {
                    return;
                }
            }

            // When the last credentials came from the launcher, every Zephyr event returns here
            // and never reaches the settings refresh below. With other credential sources, Zephyr
            // events fall through.
            if (sender != null && sender == ConnectionManager.Instance?.ZephyrConnectionManager && mySettings.LastCredentialsSource == ECredentialsSource.ECSLauncher)
            {
                // myTokenExpiredState guards against running the expiry sequence twice while
                // Zephyr keeps reporting InvalidSessionToken.
                if (ConnectionManager.Instance.ZephyrConnectionManager.Output.Status == DradaVo.ConnectionManager.Zephyr.Entities.Status.InvalidSessionToken && !myConnectionStatusCombiner.myTokenExpiredState)
                {
                    myConnectionStatusCombiner?.SetTokenExpiredState(true);
                    ConnectionManager.Instance.Disconnect();
                    //simulate zephyr going into fail so the user can see that his credentials expired
                    ConnectionManager.Instance.ZephyrConnectionManager.SetErrorStatus();
                    ConnectionManager.Instance.CreateWSListener();
                    fireSessionTokenExpiredAlert();
                }
                return;
            }

            var sso = ConnectionManager.Instance?.SSOConnectionManager;
            if (sso != null)
            {
                // Becomes an empty string when the launcher manager or its output is missing.
                mySSOSettings.Environment = ConnectionManager.Instance?.LauncherConnectionManager?.Output?.Environment.ToString() ?? string.Empty;
                mySSOSettings.Username = sso.Output?.User;
                mySSOSettings.SSOToken = sso.Output?.Token;
                mySSOSettings.LorreTorAuthorized = sso.Output?.Permissions?.LorreTorAuthorized == true;
                mySSOSettings.CScreenAuthorized = sso.Output?.Permissions?.CScreenAuthorized == true;
                mySSOSettings.IPAAuthorized = sso.Output?.Permissions?.BAAuthorized == true;
                mySSOSettings.IDAPIAuthorized = sso.Output?.Permissions?.IDAPIAuthorized == true;

                // UseICESSOChanged is only written when the LorreTor permission is granted;
                // otherwise it keeps its earlier value.
                if (mySSOSettings.LorreTorAuthorized)
                    mySSOSettings.UseICESSOChanged = !mySettings.UseICESSO;
            }

            // Both the display refresh and usage tracking use the top-level combiner, whichever
            // manager raised the event.
            OnKitConnectionStatusChanged(ConnectionManager.Instance.Output.ConnectionStatusCombiner, ConnectionManager.Instance.Output.Status);
            DoUsageTracking(ConnectionManager.Instance.Output.ConnectionStatusCombiner);
        }

        private void fireSessionTokenExpiredAlert()
        {
            // Re-posts to the UI thread before showing the popup.
            if (InvokeRequired)
                this.BeginInvoke(new Action(fireSessionTokenExpiredAlert));
            else
            {
                NotificationManager.ShowPopup(new NotificationRecord
                {
                    ID = 1,
                    Subject = "Server Token Expired",
                    Text = "Please restart/refresh your Connect Web in order to connect.",
                    Type = NotificationType.Alert,
                    Severity = NotificationSeverity.Critical,
                    IsDismissable = true,
                    Expiry = NotificationExpiry.Undefined,
                    DisplayFrequency = NotificationDisplayFrequency.Once,
                    AutoDismissDelay = TimeSpan.FromDays(20)
                });
            }
        }

        /// <summary>
        /// Removes spaces and newlines from the status string, so "EJ: Connected\n" becomes
        /// "EJ:Connected" and matches the session patterns. Session checks run only when the cached
        /// and new strings are both non-blank and both the string and the enum status changed. The
        /// first call therefore only seeds the cache. The session calls and updateData must run
        /// before the cache is overwritten, because both compare against the old string. Any
        /// exception is swallowed.
        /// </summary>
        public void DoUsageTracking(IConnectionStatus source)
        {
            try
            {
                var status = source.ConnectionStatus;
                var statusString = source.ConnectionStatusString.Replace(" ", string.Empty).Replace("\n", string.Empty);
                var description = source.ConnectionStatusDescription;

                if (!String.IsNullOrWhiteSpace(_cachedLastStatusString) && !String.IsNullOrWhiteSpace(statusString) && _cachedLastStatusString != statusString && _cachedLastStatus != status)
                {
                    DoUsageTrackingForSessions(UsageTrackingSessionType.LanriLia, null, statusString, "EJ:Connected");
                    DoUsageTrackingForSessions(UsageTrackingSessionType.CScreenSession, null, statusString, "CS:Connected");
                    DoUsageTrackingForSessions(UsageTrackingSessionType.IpaSession, null, statusString, "BA:Connected");
                }

                bool updateData = !String.IsNullOrWhiteSpace(description) && _cachedLastStatusString != statusString;

                _cachedLastStatus = status;
                _cachedLastStatusString = statusString;

                if (updateData)
                {
                    var utEntry = new UsageTrackingDataConnectionStatus(description);
                    DataCollector.Instance.AddLogEntry(utEntry);
                }
            }
            catch (Exception)
            {

            }

        }

        public void DoUsageTrackingForMachineInfo()
        {
            try
            {
                // The same machine info object is logged and also wrapped as the crash report
                // handler.
                var machineInfo = new UsageTrackingDataMachineInfo();
                DataCollector.Instance.AddLogEntry(machineInfo);
                myUTCrashReport = new UsageTrackingDataCrashReport(machineInfo);
                CrashReporter.Instance.SetReportHandler(myUTCrashReport);

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// With no explicit interval, the interval comes from whether pattern occurs in the old and
        /// new status. If old "EJ:Connected" becomes "EJ:Disconnected", the result is End; the
        /// reverse gives Start. Presence in both or in neither logs nothing. A null pattern, status
        /// or cache throws inside Contains, and the catch drops the entry.
        /// </summary>
        public void DoUsageTrackingForSessions(UsageTrackingSessionType type, UsageTrackingSessionInterval? sessionInterval, string newStatus = null, string pattern = null)
        {
            try
            {
                if (!sessionInterval.HasValue)
                {
                    if (_cachedLastStatusString.Contains(pattern) && !newStatus.Contains(pattern))
                    {
                        sessionInterval = UsageTrackingSessionInterval.End;
                    }
                    if (!_cachedLastStatusString.Contains(pattern) && newStatus.Contains(pattern))
                    {
                        sessionInterval = UsageTrackingSessionInterval.Start;
                    }
                }

                if (sessionInterval.HasValue)
                {
                    var utEntry = new UsageTrackingSession(type, sessionInterval.Value);
                    DataCollector.Instance.AddLogEntry(utEntry);
                }
            }
            catch (Exception)
            {

            }
        }

        #endregion Connection

        /// <summary>
        /// Shows the connection manager's monitor
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnConnectionMonitor_Click(object sender, EventArgs e)
        {
            // The monitor is modal and is disposed when it closes.
            using (MonitorForm form = new MonitorForm(ConnectionManager.Instance))
            {
                form.ShowDialog();
            }

        }

        #region Companion Kit Code

        /// <summary>
        /// Produces a merged list of fields
        /// </summary>
        void OnKitFieldsChanged()
        {
            // The master set is cleared and base fields refreshed before the combined fields are
            // copied in, so it holds only the current merge. If applying predefined external names
            // throws, those names are cleared and the fields stay.
            RecordFieldSet.MasterSet.Clear();
            RecordAnalyticsManager.Instance.RefreshBaseFields();
            RecordFieldSet.MasterSet.AddRange(RecordAnalyticsManager.Instance.CombinedRecordFields);
            try
            {
                RecordFieldSet.MasterSet.ApplyPredefinedExternalFieldNames();
            }
            catch (Exception)
            {
                RecordFieldSet.MasterSet.ClearExternalFieldNames();
            }
        }

        /// <summary>
        /// This function is intended to be called once as recordanalyticsmanager is marked as static and could contain only one set of black scholes params used in template
        /// after connection to server changes to default values from server/.as files or lasthistory is not required to be used this could be repaired and made usable if needed
        /// </summary>
        /// <param name="newBSsettings"></param>
        void ChangeBlackScholesParamsInTemplate(BSSettings newBSsettings)
        {
            if (newBSsettings != null)
            {
                // Only the first Black-Scholes template is changed, because of the break. Values
                // go in the order interest rate, dividend rate, option price field, underlying
                // price field.
                for (int i = 0; i < RecordAnalyticsManager.Instance.Templates.Count(); i++)
                {
                    if (RecordAnalyticsManager.Instance.Templates[i] is BlackScholesAnalyticsTemplate)
                    {
                        RecordAnalyticsManager.Instance.Templates[i].ParameterDefaultValues = new object[]
                             {
                        newBSsettings.InterestRateToUse,
                        newBSsettings.DividendRateToUse,
                        newBSsettings.OptionPriceFieldToUse,
                        newBSsettings.UnderlyingPriceFieldToUse
                             };
                        break;
                    }
                }
            }
        }
        #endregion Companion Kit Code


    }
}
