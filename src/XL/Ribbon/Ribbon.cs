/*
 * Runs the add-in's Excel ribbon tab. On load it disables the feature buttons and creates the
 * entitlements, refresh, quote-board and connection-status handlers; on close it tears them down
 * in reverse order and also releases the publisher command service. Connection-info and
 * auto-update services push status into callbacks, which swap button images and screen tips only
 * when a value has changed and then invalidate those controls so Excel redraws them. Most tool
 * buttons first check that Excel is not in cell-edit mode, then create a manager for that tool,
 * run it and dispose it. Every enable or disable goes through one record-based walk over a fixed
 * list of controls.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.Office.Tools.Ribbon;
using System.Windows;
using System.Diagnostics;
using Microsoft.Office.Interop.Excel;
using XL.Ribbon.Properties;
using VerInfo = CU.Core.VersionInfo;
using DORLABEX.Base.AutoUpdate;

using System.Drawing;
using XL.Common;
using UI.Managers;
using UI.FormulaBuilder;
using DORLABEX.Base;
using UI.DataPoint;
using UI.BondCurves;
using UI.ForwardCurves;
using UI.TimeAndSales;
using UI.Waterfall;
using UI.MarketDepth;
using UI.Options;
using UI.BondAnalytics;
using UI.IceChat;
using UI.Help;
using UI.Settings;
using UI.Notifications;
using XL.Services;
using DORLABEX.Common;
using CU.Core;
using System.Windows.Interop;
using CU.ShMem;
using CU.WPF;
using DORLABEX.Providers.CompositeProvider;
using DORLABEX.Base.Misc;
using CUPublisher;
using DORLABEX.Base.Connection;
using DORLABEX.Notifications;
using CU.Core.Misc;
using DORLABEX.Base.Enums;
using UI.Common.Services;

namespace XL.Ribbon
{
    public partial class Ribbon : RibbonBase, IXLRefreshHandler
    {
        #region Events

        private void Ribbon_Load(object sender, RibbonUIEventArgs e)
        {
            // Feature buttons start disabled and stay that way until a later SetEnabled call turns
            // them on.
            SetEnabled(false);
            // This call comes first because it also creates the quote-board refresh handler, which
            // needs both this ribbon and the entitlements handler.
            initEntitlementsHandler();
            initRefreshHandler();
            initQuoteBoardStartStopHandler();
            initConnectionInfoHandler();

            // group7 holds only the Debug button, so hiding it removes the unit-test entry point
            // from the UI.
            group7.Visible = false;

            btnProfiler.Visible = false;
        }

        private void Ribbon_Close(object sender, EventArgs e)
        {
            // Teardown runs in the reverse order of Ribbon_Load, so the entitlements handler
            // outlives the quote-board handlers that were built on it.
            deinitConnectionInfoHandler();
            deinitQuoteBoardStartStopHandler();
            deinitRefreshHandler();
            deinitEntitlementsHandler();
            deinitPublisherCommandService();
            // All feature buttons are left disabled after teardown, the same state that
            // Ribbon_Load starts from.
            SetEnabled(false);
        }

        private void OnNodeConnection()
        {
            // A one-off timer with a delay value of 10000 defers the enable step instead of
            // applying it at connection time.
            NodeTimer.StartOneOff(OnNodeConnection_Delayed, 10000);
        }
        private void OnNodeConnection_Delayed(NodeTimer t)
        {
            // The timer that fired is disposed here. IsConnected is read only when the timer
            // fires, so the buttons follow the connection state at that moment rather than at the
            // time the event arrived.
            t.Dispose();
            SetEnabled(NodeEvents.Instance.IsConnected);
        }

        #endregion

        #region Initialization and De-Initialization

        private void initEntitlementsHandler()
        {
            // The null guard means a repeated call reuses the existing handler instead of creating
            // a second one.
            if (myEntitlementsHandler == null)
            {
                myEntitlementsHandler = new EntitlementsHandler(this, false);
                // The quote-board refresh handler receives this ribbon as its IXLRefreshHandler,
                // so its refresh requests come back into the explicit interface methods further
                // down.
                initQuoteBoardRefreshHandler(this, myEntitlementsHandler);
            }
        }
        private void deinitEntitlementsHandler()
        {
            if (myEntitlementsHandler != null)
            {
                // The dependent quote-board refresh handler is disposed before the entitlements
                // handler that it was given.
                deinitQuoteBoardRefreshHandler();
                myEntitlementsHandler.Dispose();
                myEntitlementsHandler = null;
            }
        }
        private void initQuoteBoardRefreshHandler(IXLRefreshHandler refreshHandler, EntitlementsHandler entitlementsHandler)
        {
            if (myQuoteBoardRefreshHandler == null)
            {
                // This handler is created only through initEntitlementsHandler, which passes it
                // the entitlements handler it needs.
                myQuoteBoardRefreshHandler = new QuoteBoardRefreshHandler(refreshHandler, entitlementsHandler);
            }
        }
        private void deinitQuoteBoardRefreshHandler()
        {
            if (myQuoteBoardRefreshHandler != null)
            {
                myQuoteBoardRefreshHandler.Dispose();
            }
        }
        private void initQuoteBoardStartStopHandler()
        {
            if (myQuoteBoardStartStopHandler == null)
            {
                // The handler is given this ribbon. The Stop/Continue menu item reaches it through
                // its Switch method.
                myQuoteBoardStartStopHandler = new QuoteBoardStartStopHandler(this);
            }
        }
        private void deinitQuoteBoardStartStopHandler()
        {
            if (myQuoteBoardStartStopHandler != null)
            {
                myQuoteBoardStartStopHandler.Dispose();
            }
        }

        private void deinitPublisherCommandService()
        {
            // This releases the service that SendCommandToPublisher created most recently, if
            // there is one.
            if (myCommandSvc != null)
            {
                myCommandSvc.Deinit();
                myCommandSvc = null;
            }
        }

        private void initConnectionInfoHandler()
        {
            // Each service receives a callback that it invokes with itself. The callbacks then
            // read the service's RpView.
            myConnectionInfoSvc = new ConnectionInfoSvc(new TFlatNull(), onConnectionInfo);
            myAutoUpdateInfoSvc = new AutoUpdateInfoSvc(new TFlatNull(), onAutoUpdateInfo);
            // The timer is kept in a field so deinitConnectionInfoHandler can stop it if the
            // ribbon closes before it fires.
            _versionCheckTimer = NodeTimer.StartOneOff(OnStartupVersionCheckDelayed, 10000);
        }

        private void OnStartupVersionCheckDelayed(NodeTimer t)
        {
            t.Dispose();
            // The field is cleared before anything else, so a later teardown does not try to stop
            // a timer that has already been disposed.
            _versionCheckTimer = null;

            // If the settings refresh reports false, no update check is requested.
            if(!CommonUtility.AutoUpgradeManagerSettings.Current.Refresh())
                return;

            // The update check is requested only when the refreshed settings allow automatic
            // download.
            if (CommonUtility.AutoUpgradeManagerSettings.Current.AllowAutomaticDownload)
                SendCommandToPublisher(EExternalCommand.AutoUpdateCheckForUpdates);
        }

        private void onConnectionInfo(ConnectionInfoSvc svc)
        {
            //Settings

            int settingsIcon = prevSettingsIcon;
            string settingsTooltip = prevSettingsTooltip;

            int refDataIcon = prevRefDataIcon;
            string refDataTooltip = prevRefDataTooltip;
            var view = svc.RpView;

            // The settings icon code, the reference-data icon code, both tooltips and the disable
            // flag all come from named values in the service's view.
            settingsIcon = view.GetValue("SettingsIcon").GetInt();
            settingsTooltip = view.GetValue("SettingsText").GetString();
            refDataIcon = view.GetValue("RefDataIcon").GetInt();
            refDataTooltip = view.GetValue("RefDataText").GetString();

            bool disableAllButtons = view.GetValue("DisableAllButtons").GetBool();
            // When all five values match the last ones applied, the method returns early without
            // touching the ribbon or invalidating any control.
            if (settingsIcon == prevSettingsIcon && settingsTooltip == prevSettingsTooltip
                && refDataIcon == prevRefDataIcon && refDataTooltip == prevRefDataTooltip && disableAllButtons == prevDisableAllButtons)
                return;

            // The disable flag is stored together with the icon, so a change in either one re-runs
            // the switch. For example, if the icon stays at 3 and the flag goes from false to
            // true, the error image is set again and the buttons are disabled.
            if (settingsIcon != prevSettingsIcon || disableAllButtons != prevDisableAllButtons)
            {
                prevSettingsIcon = settingsIcon;
                prevDisableAllButtons = disableAllButtons;

                // Settings icon codes map as follows: 0 is normal, 1 is hibernating, 2 is warning
                // and 3 is error. Any other value falls back to the normal image.
                switch (settingsIcon)
                {
                    case 0:
                        btnSettings.Image = Resources.Settings;
                        break;
                    case 1:
                        btnSettings.Image = Resources.SettingsHibernating;
                        break;
                    case 2:
                        btnSettings.Image = Resources.SettingsWarning;
                        break;
                    case 3:
                        btnSettings.Image = Resources.SettingsError;

                        // Buttons are disabled only when the icon code is 3 and the flag is set.
                        // No branch in this method enables them again.
                        if (disableAllButtons)
                            SetEnabled(false);
                        break;
                    default:
                        btnSettings.Image = Resources.Settings;
                        break;
                }
            }
            if (prevSettingsTooltip != settingsTooltip)
            {
                prevSettingsTooltip = settingsTooltip;
                btnSettings.ScreenTip = settingsTooltip;
            }

            if (refDataIcon != prevRefDataIcon)
            {
                prevRefDataIcon = refDataIcon;

                // Reference-data icon codes map as follows: 0 is normal, 1 is the yellow warning
                // and 2 is the red warning. Any other value shows the normal image.
                switch (refDataIcon)
                {
                    case 0:
                        btnFixedIncome.Image = Resources.FixedIncome;
                        break;
                    case 1:
                        btnFixedIncome.Image = Resources.FixedIncomeWarnYellow;
                        break;
                    case 2:
                        btnFixedIncome.Image = Resources.FixedIncomeWarnRed;
                        break;
                    default:
                        btnFixedIncome.Image = Resources.FixedIncome;
                        break;
                }
            }
            if (prevRefDataTooltip != refDataTooltip)
            {
                prevRefDataTooltip = refDataTooltip;
                btnFixedIncome.ScreenTip = refDataTooltip;
            }

            // Both controls are invalidated together whenever any of the five values changed, even
            // if only one control was updated. Without this step Excel would keep showing the old
            // image and tip.
            RibbonUI.InvalidateControl("btnSettings");
            RibbonUI.InvalidateControl("btnFixedIncome");
        }

        private void onAutoUpdateInfo(AutoUpdateInfoSvc svc)
        {
            // Nothing changes when the view is null, the service reports an error, or the status
            // is blank.
            if (!svc.RpView.NotNull || svc.IsError)
                return;

            var status = svc.RpView.GetValue("Status").GetString();
            if (string.IsNullOrWhiteSpace(status))
                return;

            // The status is matched by prefix. For example, a status starting with "Download
            // complete" gives true and shows the badge, while any other non-blank status gives
            // false and restores the plain icon.
            bool isOnOlderVersion = status.StartsWith("Download complete")
                || status.StartsWith("Downloaded version is less then installed");

            UpdateVersionBadge(isOnOlderVersion);
        }

        private void deinitConnectionInfoHandler()
        {
            if (myConnectionInfoSvc != null)
            {
                myConnectionInfoSvc.Deinit();
                myConnectionInfoSvc = null;
            }
            if (myAutoUpdateInfoSvc != null)
            {
                myAutoUpdateInfoSvc.Deinit();
                myAutoUpdateInfoSvc = null;
            }
            if (_versionCheckTimer != null)
            {
                // The pending startup version check is stopped so it cannot fire after the ribbon
                // has closed.
                _versionCheckTimer.Stop();
                _versionCheckTimer = null;
            }

            if (_autoUpdIconBadge != null)
            {
                // The cached badge bitmap is owned by this class, so it is disposed here.
                // GetAutoUpdIconBadge rebuilds it if it is needed again.
                _autoUpdIconBadge.Dispose();
                _autoUpdIconBadge = null;
            }
        }

        private void UpdateVersionBadge(bool isOnOlderVersion)
        {
            // The last applied state is cached so that repeated identical statuses do not swap the
            // image or invalidate the control again.
            if (_prevIsOnOlderVersion == isOnOlderVersion)
                return;
            _prevIsOnOlderVersion = isOnOlderVersion;
            if (isOnOlderVersion)
            {
                // The badged bitmap is built once and then reused on every later switch to the
                // older-version state.
                btnManageVersion.Image = GetAutoUpdIconBadge();
                btnManageVersion.ScreenTip = "You are on an older version of FabrikamXL";
            }
            else
            {
                btnManageVersion.Image = Resources.AutoUpdIcon;
                btnManageVersion.ScreenTip = "Manage Version";
            }
            RibbonUI.InvalidateControl("btnManageVersion");
        }

        private Bitmap GetAutoUpdIconBadge()
        {
            // The badge is created lazily and cached in _autoUpdIconBadge until
            // deinitConnectionInfoHandler disposes it.
            if (_autoUpdIconBadge != null)
                return _autoUpdIconBadge;

            var source = Resources.AutoUpdIcon;
            _autoUpdIconBadge = new Bitmap(source.Width, source.Height);

            using (var graphics = Graphics.FromImage(_autoUpdIconBadge))
            {
                // The original icon is copied onto a new bitmap of the same size, so the resource
                // image itself is never drawn on.
                graphics.DrawImage(source, 0, 0);

                // The badge is a third of the icon width, but never smaller than 10 pixels. For a
                // 32-pixel icon, 32/3 = 10 and the badge is 10; for a 64-pixel icon it is 21.
                int badgeSize = Math.Max(source.Width / 3, 10);
                // This places the badge in the bottom-right corner with a one-pixel margin. A
                // 32x32 icon puts it at (21, 21), and a 64x64 icon at (42, 42).
                int x = source.Width - badgeSize - 1;
                int y = source.Height - badgeSize - 1;

                using (var brush = new SolidBrush(Color.Red))
                    graphics.FillEllipse(brush, x, y, badgeSize, badgeSize);

                // The font size is 55 percent of the badge, with 6 as the minimum. A 10-pixel
                // badge gives 5.5, which is raised to 6; a 21-pixel badge gives 11.55.
                float fontSize = Math.Max(badgeSize * 0.55f, 6.0f);
                using (var font = new System.Drawing.Font("Arial", fontSize, System.Drawing.FontStyle.Bold))
                using (var brush = new SolidBrush(Color.White))
                {
                    // The "!" is measured in the chosen font so it can be centred inside the
                    // circle.
                    var textSize = graphics.MeasureString("!", font);
                    graphics.DrawString("!", font, brush,
                        x + (badgeSize - textSize.Width) / 2f,
                        y + (badgeSize - textSize.Height) / 2f);
                }
            }

            return _autoUpdIconBadge;
        }

        #endregion

        #region IXLRefreshHandler

        void IXLRefreshHandler.RefreshWorkbook()
        {
            // This method is reached only through an IXLRefreshHandler reference. Unlike the menu
            // handlers, it ignores the error string that RefreshData returns and runs no RTD
            // refresh.
            Refresh.Instance.RefreshData(ERefreshType.RefreshWorkbook);
        }

        void IXLRefreshHandler.RefreshWorksheet()
        {
            Refresh.Instance.RefreshData(ERefreshType.RefreshWorksheet);
        }

        void IXLRefreshHandler.RefreshSelection()
        {
            Refresh. Instance.RefreshData(ERefreshType.RefreshSelection);
        }

        void IXLRefreshHandler.RefreshLiveQuoteBoards(string workbook)
        {
            // Only quote-board widgets in the named workbook are refreshed, using the workbook
            // refresh type.
            Refresh.Instance.RefreshForWidget<XLCScreenTableParams, XLCScreenTableParamsView, QuoteBoardXL, QuoteBoardManager>(ERefreshType.RefreshWorkbook, workbook, true);
        }

        #endregion

        #region Refresh Handler

        private void initRefreshHandler()
        {
            // This ribbon is registered as the refresh handler that XLRefresh calls.
            XLRefresh.SetRefreshHandlers(this);
        }

        private void deinitRefreshHandler()
        {
            // Passing null clears the registration made in initRefreshHandler.
            XLRefresh.SetRefreshHandlers(null);
        }

        #endregion

        #region Service registration

        private void InitServices()
        {
            CompositeProviderRunner.Start();
        }

        private void DeinitServices()
        {
            // DeinitServices is called from Dispose.
            CompositeProviderRunner.Stop(1000);
        }

        #endregion

        #region UI Manager registration
        private void Execute(IManager manager)
        {
            // The owner is always null, which matches the handlers that call manager.Execute(null)
            // directly.
            System.Windows.Window owner = null;
            manager.Execute(owner);
        }
        #endregion

        #region Properties Enabled/Disabled

        /// <summary>
        /// Propertty transform delegate
        /// </summary>
        private delegate void DProcProperty<T>(RibbonControl btn, ref T val);

        /// <summary>
        /// Perform the operation defined by a provided delegate on all the ribbon controls
        /// </summary>
        private void procPropertyRecord<T>(RibbonPropertyRecord<T> rec, DProcProperty<T> dProcProperty)
        {
            // Each control is paired with one field of the record, and the FixedIncome field is
            // used twice. When setting, miBondCurves and btnFixedIncome receive the same value.
            // When getting, the field ends up holding btnFixedIncome's state because it is read
            // last. Controls not listed here, such as Launcher, Settings, Help and Manage Version,
            // are never changed by SetEnabled.
            dProcProperty(btnQuoteTable, ref rec.QuoteTable);
            dProcProperty(btnDataPoint, ref rec.DataPoint);
            dProcProperty(btnTimeSeries, ref rec.TimeSeries);
            dProcProperty(btnFormulaBuilder, ref rec.FormulaBuilder);
            dProcProperty(btnCurves, ref rec.Curves);
            dProcProperty(miForwardCurves, ref rec.ForwardCurves);
            dProcProperty(miBondCurves, ref rec.FixedIncome);
            dProcProperty(btnTimeAndSales, ref rec.TimeAndSales);
            dProcProperty(btnWaterfall, ref rec.Waterfall);
            dProcProperty(btnMarketDepth, ref rec.MarketDepth);
            dProcProperty(btnOptions, ref rec.Options);
            dProcProperty(btnQuoteBoard, ref rec.QuoteBoard);
            dProcProperty(btnFixedIncome, ref rec.FixedIncome);
            dProcProperty(btnBondAnalytics, ref rec.BondAnalytics);
            dProcProperty(btnIceChat, ref rec.IceChat);
            dProcProperty(btnRefresh, ref rec.Refresh);
        }

        /// <summary>
        /// Transform delegate for Get
        /// </summary>
        private static void getEnabled(RibbonControl btn, ref bool isEnabled)
        {
            // The value is written back through ref into the record field, so GetEnabled fills the
            // caller's record in place.
            isEnabled = btn.Enabled;
        }

        /// <summary>
        /// Transform delegate for Set
        /// </summary>
        private static void setEnabled(RibbonControl btn, ref bool isEnabled)
        {
            btn.Enabled = isEnabled;
        }

        public void GetEnabled(RibbonPropertyRecord<bool> isEnabled)
        {
            // The caller's record is filled in place with the current Enabled state of each listed
            // control.
            procPropertyRecord(isEnabled, getEnabled);
        }

        public void SetEnabled(RibbonPropertyRecord<bool> isEnabled)
        {
            procPropertyRecord(isEnabled, setEnabled);
        }

        public void SetEnabled(bool isEnabled)
        {
            // A new record is filled with a single value and then applied through the same
            // per-control walk.
            var rec = new RibbonPropertyRecord<bool>();
            rec.SetAll(isEnabled);

            SetEnabled(rec);
        }

        #endregion

        #region Event Handlers

        private bool IsExcelReady()
        {
            var app = XLLink.Application;

            // Without an Application object, Excel is treated as not ready.
            if (app == null)
                return false;

            // If Excel is already non-interactive, the probe is skipped and the method reports
            // that Excel is not ready.
            if (!app.Interactive)
                return false;

            try
            {
                app.Interactive = false; // If Excel cell editable, this will fail by exception
                // On success Interactive is set back to true, which is the value it held when the
                // probe began.
                app.Interactive = true;

                return true;
            }
            catch // Exception!
            {
                return false;
            }
        }

        private bool EnsureExcelReady()
        {
            if (IsExcelReady())
                return true;

            var message = "Excel is not editable";
            var caption = "Fabrikam XL Error";

            var buttons = MessageBoxButton.OK;
            var icon = MessageBoxImage.Exclamation;

            // A WPF message box reports the problem. The false return value then makes the calling
            // click handler exit without opening a tool.
            System.Windows.MessageBox.Show(message, caption, buttons, icon);

            return false;
        }

        #region Quote Table

        private void btnQuoteTable_Click(object sender, RibbonControlEventArgs e)
        {
            if (!EnsureExcelReady())
                return;

            // The manager is disposed as soon as Execute returns, so each click works with a fresh
            // manager.
            using (var manager = new QuoteTableManager())
            {
                Execute(manager);
            }
        }

        private void btnDataPoint_Click(object sender, RibbonControlEventArgs e)
        {
            if (!EnsureExcelReady())
                return;

            using (var manager = new DataPointManager())
            {
                manager.Execute(null);
            }
        }

        private void btnTimeSeries_Click(object sender, RibbonControlEventArgs e)
        {          
            if (!EnsureExcelReady())
                return;

            using (var manager = new TimeSeriesManager())
            {
                Execute(manager);
            }
        }

        private void btnFormulaBuilder_Click(object sender, RibbonControlEventArgs e)
        {
            if (!EnsureExcelReady())
                return;

            using (var manager = new FormulaBuilderManager())
            {
                manager.Execute(null);
            }
        }

        #endregion

        #region Curves

        /// <summary>
        /// This handler also serves the main Curves split button. If IsBondCurves(false) is true or
        /// the Forward Curves item is disabled, bond curves open only when their own item is
        /// enabled, and otherwise nothing opens. For example, with Forward disabled and Bond
        /// enabled the bond view opens, and with both disabled the click does nothing.
        /// </summary>
        private void miForwardCurves_Click(object sender, RibbonControlEventArgs e)
        {
            if (!EnsureExcelReady())
                return;


            using (var manager = new BondCurvesManager())
            {
                if (manager.IsBondCurves(false) || !miForwardCurves.Enabled)       // this test needed in case the menu items are greyed out
                {
                    if (miBondCurves.Enabled)
                        manager.Execute(null);

                    return;
                }
            }
            // This point is reached only when the bond check returned false and the Forward Curves
            // item was enabled.
            if (miForwardCurves.Enabled)
                using (var manager = new ForwardCurvesManager())
                {
                    manager.Execute(null);
                }
        }

        private void miBondCurves_Click(object sender, RibbonControlEventArgs e)
        {
            if (!EnsureExcelReady())
                return;


            using (var manager = new BondCurvesManager())
            {
                // When IsBondCurves(true) is false, this falls through to forward curves, but only
                // if that item is enabled.
                if (manager.IsBondCurves(true))
                {
                    manager.Execute(null);

                    return;
                }
            }
            if (miForwardCurves.Enabled)
                using (var manager = new ForwardCurvesManager())
                {
                    manager.Execute(null);
                }
        }

        #endregion

        #region Time and Sales

        private void btnTimeAndSales_Click(object sender, RibbonControlEventArgs e)
        {
            if (!EnsureExcelReady())
                return;

            using (var manager = new TimeAndSalesManager())
            {
                manager.Execute(null);
            }
        }
        #endregion

        #region Waterfall

        private void btnWaterfall_Click(object sender, RibbonControlEventArgs e)
        {
            if (!EnsureExcelReady())
                return;

            using (var manager = new WaterfallManager())
            {
                manager.Execute(null);
            }
        }
        #endregion

        #region Market Depth
        private void btnMarketDepth_Click(object sender, RibbonControlEventArgs e)
        {
            if (!EnsureExcelReady())
                return;

            using (var manager = new MarketDepthManager())
            {
                manager.Execute(null);
            }
        }

        #endregion

        #region Options

        /// <summary>
        /// This handler also serves the main Options split button, so a click on the button itself
        /// opens future options.
        /// </summary>
        private void miFuturesOptions_Click(object sender, RibbonControlEventArgs e)
        {
            if (!EnsureExcelReady())
                return;

            using (var manager = new OptionsManager())
            {
                manager.Execute(null);
            }
        }

        private void miStockOptions_Click(object sender, RibbonControlEventArgs e)
        {
            if (!EnsureExcelReady())
                return;

            // Stock options use the same manager type, constructed with true.
            using (var manager = new OptionsManager(true))
            {
                manager.Execute(null);
            }
        }

        #endregion

        #region Quote Board

        private void btnQuoteBoard_Click(object sender, RibbonControlEventArgs e)
        {
            if (!EnsureExcelReady())
                return;

            using (var manager = new QuoteBoardManager())
            {
                manager.Execute(null);
            }
        }

        private void miQuoteBoardStopContinue_Click(object sender, RibbonControlEventArgs e)
        {
            // Switch is called without the Excel-ready check, and only when the handler exists,
            // meaning between load and close.
            if (myQuoteBoardStartStopHandler != null)
                myQuoteBoardStartStopHandler.Switch();
        }

        #endregion

        #region Fixed Income

        /// <summary>
        /// The image and screen tip of this button are replaced at run time by onConnectionInfo.
        /// </summary>
        private void btnFixedIncome_Click(object sender, RibbonControlEventArgs e)
        {
            if (!EnsureExcelReady())
                return;

            using (var manager = new FixedIncomeManager())
            {
                manager.Execute(null);
            }
        }
        
        private void btnBondAnalytics_Click(object sender, RibbonControlEventArgs e)
        {
            if (!EnsureExcelReady())
                return;

            using (var manager = new IPAManager())
            {
                manager.Execute(null);
            }
        }

        private void btnIceChat_Click(object sender, RibbonControlEventArgs e)
        {
            if (!EnsureExcelReady())
                return;

            using (var manager = new IceChatManager())
            {
                manager.Execute(null);
            }
        }

        #endregion

        #region Refresh

        /// <summary>
        /// This handler also serves the main Refresh split button. Any non-blank error from the
        /// data refresh is shown in a WinForms message box, and the RTD refresh still runs
        /// afterwards.
        /// </summary>
        private void miRefreshWorkbook_Click(object sender, RibbonControlEventArgs e)
        {
            if (!EnsureExcelReady())
                return;

            var error = Refresh.Instance.RefreshData(ERefreshType.RefreshWorkbook);
            if (!string.IsNullOrWhiteSpace(error))
                System.Windows.Forms.MessageBox.Show(error);

            // Exceute RTD refresh
            XLRtdRefresh.RefreshWorkbook();
        }

        private void miRefreshWorksheet_Click(object sender, RibbonControlEventArgs e)
        {
            if (!EnsureExcelReady())
                return;

            var error = Refresh.Instance.RefreshData(ERefreshType.RefreshWorksheet);
            if (!string.IsNullOrWhiteSpace(error))
                System.Windows.Forms.MessageBox.Show(error);

            // Exceute RTD refresh
            XLRtdRefresh.RefreshWorksheet();
        }

        /// <summary>
        /// This follows the same sequence as the workbook and worksheet refreshes, but limited to
        /// the current selection.
        /// </summary>
        private void miRefreshSelection_Click(object sender, RibbonControlEventArgs e)
        {
            if (!EnsureExcelReady())
                return;

            var error = Refresh. Instance.RefreshData(ERefreshType.RefreshSelection);
            if (!string.IsNullOrWhiteSpace(error))
                System.Windows.Forms.MessageBox.Show(error);
            // Exceute RTD refresh
            XLRtdRefresh.RefreshSelection();
        }

        private void miReloadFormulas_Click(object sender, RibbonControlEventArgs e)
        {
            if (!EnsureExcelReady())
                return;

            // Do Reload here
            XLLinkRange.RecreateWorkbookFormulas();
        }
        #endregion

        #region Help

        private void btnDownloadTemplates_Click(object sender, RibbonControlEventArgs e)
        {
            var url = "https://www.fabrikam.example/market-data/desktop-solutions/connect/excel-addin-templates";
            if (!string.IsNullOrWhiteSpace(url))
                Process.Start(url);
        }

        private void btnTrainingVideos_Click(object sender, RibbonControlEventArgs e)
        {
            var url = "https://www.fabrikam.example/market-data/desktop-solutions/connect/training-resources";
            if (!string.IsNullOrWhiteSpace(url))
                Process.Start(url);
        }

        private void btnManageVersion_Click(object sender, RibbonControlEventArgs e)
        {
            var form = new CheckUpdatesForm();

            // The WPF dialog is owned by Excel's main window through its handle. ShowDialog blocks
            // until the dialog closes.
            var wih = new WindowInteropHelper(form);
            wih.Owner = (IntPtr)Globals.ThisAddIn.Application.Hwnd;
            form.ShowDialog();
        }

        private void btnSettings_Click(object sender, RibbonControlEventArgs e)
        {
            // Both the main Settings button and its Settings menu item are wired to this handler.
            SettingsDialog.Execute(null);
        }

        private void miRestartPublisher_Click(object sender, RibbonControlEventArgs e)
        {
            CUPublisherCommon.Stop(5000, true);
        }

        private void miHelp_Click(object sender, RibbonControlEventArgs e)
        {
            var url = "https://download.fabrikam.example/products/excel/help/index.htm";
            if (!string.IsNullOrWhiteSpace(url))
                Process.Start(url);
        }

        private void miCheckConnectivity_Click(object sender, RibbonControlEventArgs e)
        {
        }

        private void miAbout_Click(object sender, RibbonControlEventArgs e)
        { 
            // The version text comes from VersionInfo's ToString.
            var version = VerInfo.Instance.ToString();

            MessageBox.Show("Author:" + "\tFabrikam Analytics\n" +
                "Product:" + "\tFabrikam Analytics Excel Add-In\n" +
                "Version:" + "\t" + version, "About");
        }

        private void miShowProfilerDialog_Click(object sender, RibbonControlEventArgs e)
        {
            CU.WPF.Utility.ShowProfilerDataDialog("Profiler Data");
        }

        private void miClearProfilerData_Click(object sender, RibbonControlEventArgs e)
        {
            TProfiler.ClearAll();
        }

        #endregion

        #region Launcher

        private bool IsLauncherEnvironmentInstalled(string environmentName)
        {
            // Uninstall entries under the current user are scanned for a DisplayName that matches
            // the environment, ignoring case and surrounding spaces. "ORD" and "C6S" both match
            // "connect", while a name such as "QA" matches "connect.qa". Any exception, including
            // a missing Uninstall key, yields false.
            try{
                Microsoft.Win32.RegistryKey key;
                key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall");
            
                foreach (string subkey_name in key.GetSubKeyNames())
                {
                    Microsoft.Win32.RegistryKey subkey = key.OpenSubKey(subkey_name);

                    var displayName = subkey.GetValue("DisplayName");

                    if (displayName != null){
                        if (displayName.ToString().Trim().ToLower().Equals(environmentName == "ORD" || environmentName == "C6S" ? "connect" : string.Format("connect.{0}", environmentName.ToString().ToLower())))
                        {
                            subkey.Close();
                            key.Close();
                            return true;
                        }
                    }
                    subkey.Close();
                }
              
                key.Close();

                return false;

            }
            catch (Exception ex)    
            {
                return false;
            }
        }

        private void SendCommandToPublisher(EExternalCommand cmd)
        {
            // The previous command service is released first, so myCommandSvc only ever holds the
            // latest one. Ribbon_Close releases that one.
            if (myCommandSvc != null)
                myCommandSvc.Deinit();

            // The command is wrapped as its integer value in a scalar and passed to a new
            // ExternalCommandSvc.
            myCommandSvc = new ExternalCommandSvc(new TScalar<int>((int)cmd));
        }

        public void btnLauncher_Click(object sender, RibbonControlEventArgs e)
        {
            CUPublisherCommon.RequestStartOrFocusLauncher();
        }

        #endregion

        #region Unit Tests

        private void UnitTestsSelectionChanged(object sender, RibbonControlEventArgs e)
        {

        }

        private void btnDebug_Click(object sender, RibbonControlEventArgs e)
        {
            // This handler is wired to the Debug button, which Ribbon_Load hides along with
            // group7.
            XLLinkUnitTest.Execute();
            return;
        }
        #endregion

        #region Notifications

        private void btnNotifications_Click(object sender, RibbonControlEventArgs e)
        {
            // The notification UI service is registered, if that is needed, before the history is
            // shown.
            NotificationUIService.RegisterIfNeeded();
            NotificationManager.ShowHistory();
        }

        #endregion

        #endregion

        protected override void Dispose(bool disposing)
        {
            // The UI data service and the provider runner are shut down whether or not disposing
            // is true. Only the designer components depend on that flag.
            CommonUIDataService.DeinitInstance();
            DeinitServices();

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.iceXL5 = this.Factory.CreateRibbonTab();
            this.group1 = this.Factory.CreateRibbonGroup();
            this.btnLauncher = this.Factory.CreateRibbonButton();
            this.group2 = this.Factory.CreateRibbonGroup();
            this.btnQuoteTable = this.Factory.CreateRibbonButton();
            this.btnDataPoint = this.Factory.CreateRibbonButton();
            this.btnTimeSeries = this.Factory.CreateRibbonButton();
            this.group3 = this.Factory.CreateRibbonGroup();
            this.btnFormulaBuilder = this.Factory.CreateRibbonButton();
            this.btnCurves = this.Factory.CreateRibbonSplitButton();
            this.miForwardCurves = this.Factory.CreateRibbonButton();
            this.miBondCurves = this.Factory.CreateRibbonButton();
            this.btnTimeAndSales = this.Factory.CreateRibbonButton();
            this.btnWaterfall = this.Factory.CreateRibbonButton();
            this.btnMarketDepth = this.Factory.CreateRibbonButton();
            this.btnOptions = this.Factory.CreateRibbonSplitButton();
            this.miFuturesOptions = this.Factory.CreateRibbonButton();
            this.miStockOptions = this.Factory.CreateRibbonButton();
            this.btnQuoteBoard = this.Factory.CreateRibbonSplitButton();
            this.miQuoteBoardStopContinue = this.Factory.CreateRibbonButton();
            this.btnFixedIncome = this.Factory.CreateRibbonButton();
            this.btnBondAnalytics = this.Factory.CreateRibbonButton();
            this.btnIceChat = this.Factory.CreateRibbonButton();
            this.group4 = this.Factory.CreateRibbonGroup();
            this.btnRefresh = this.Factory.CreateRibbonSplitButton();
            this.miRefreshWorkbook = this.Factory.CreateRibbonButton();
            this.miRefreshWorksheet = this.Factory.CreateRibbonButton();
            this.miRefreshSelection = this.Factory.CreateRibbonButton();
            this.separatorRefresh = this.Factory.CreateRibbonSeparator();
            this.miReloadFormulas = this.Factory.CreateRibbonButton();
            this.group5 = this.Factory.CreateRibbonGroup();
            this.btnDownloadTemplates = this.Factory.CreateRibbonButton();
            this.btnTrainingVideos = this.Factory.CreateRibbonButton();
            this.btnManageVersion = this.Factory.CreateRibbonButton();
            this.group6 = this.Factory.CreateRibbonGroup();
            this.btnSettings = this.Factory.CreateRibbonSplitButton();
            this.miSettingsDialog = this.Factory.CreateRibbonButton();
            this.miRestartPublisher = this.Factory.CreateRibbonButton();
            this.btnHelp = this.Factory.CreateRibbonSplitButton();
            this.btnNotifications = this.Factory.CreateRibbonButton();
            this.miHelp = this.Factory.CreateRibbonButton();
            this.miAbout = this.Factory.CreateRibbonButton();
            this.btnProfiler = this.Factory.CreateRibbonSplitButton();
            this.miShowProfilerDialog = this.Factory.CreateRibbonButton();
            this.miClearProfilerData = this.Factory.CreateRibbonButton();
            this.btnDiagnostics = this.Factory.CreateRibbonButton();
            this.group7 = this.Factory.CreateRibbonGroup();
            this.btnDebug = this.Factory.CreateRibbonButton();
            this.miCheckConnectivity = this.Factory.CreateRibbonButton();
            this.iceXL5.SuspendLayout();
            this.group1.SuspendLayout();
            this.group2.SuspendLayout();
            this.group3.SuspendLayout();
            this.group4.SuspendLayout();
            this.group5.SuspendLayout();
            this.group6.SuspendLayout();
            this.group7.SuspendLayout();
            this.SuspendLayout();
            // 
            // iceXL5
            // 
            this.iceXL5.Groups.Add(this.group1);
            this.iceXL5.Groups.Add(this.group2);
            this.iceXL5.Groups.Add(this.group3);
            this.iceXL5.Groups.Add(this.group4);
            this.iceXL5.Groups.Add(this.group5);
            this.iceXL5.Groups.Add(this.group6);
            this.iceXL5.Groups.Add(this.group7);
            this.iceXL5.Label = "Fabrikam XL";
            this.iceXL5.Name = "iceXL5";
            // 
            // group1
            // 
            this.group1.Items.Add(this.btnLauncher);
            this.group1.Name = "group1";
            // 
            // btnLauncher
            // 
            this.btnLauncher.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnLauncher.Image = global::XL.Ribbon.Properties.Resources.Launcher;
            this.btnLauncher.Label = "Launcher";
            this.btnLauncher.Name = "btnLauncher";
            this.btnLauncher.ScreenTip = "Launcher";
            this.btnLauncher.ShowImage = true;
            this.btnLauncher.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnLauncher_Click);
            // 
            // group2
            // 
            this.group2.Items.Add(this.btnQuoteTable);
            this.group2.Items.Add(this.btnDataPoint);
            this.group2.Items.Add(this.btnTimeSeries);
            this.group2.Name = "group2";
            // 
            // btnQuoteTable
            // 
            this.btnQuoteTable.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnQuoteTable.Image = global::XL.Ribbon.Properties.Resources.QuoteTable;
            this.btnQuoteTable.Label = "Quote Table";
            this.btnQuoteTable.Name = "btnQuoteTable";
            this.btnQuoteTable.ScreenTip = "Quote Table";
            this.btnQuoteTable.ShowImage = true;
            this.btnQuoteTable.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnQuoteTable_Click);
            // 
            // btnDataPoint
            // 
            this.btnDataPoint.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnDataPoint.Image = global::XL.Ribbon.Properties.Resources.DataPoint;
            this.btnDataPoint.Label = "Data Point";
            this.btnDataPoint.Name = "btnDataPoint";
            this.btnDataPoint.ScreenTip = "Data Point";
            this.btnDataPoint.ShowImage = true;
            this.btnDataPoint.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnDataPoint_Click);
            // 
            // btnTimeSeries
            // 
            this.btnTimeSeries.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnTimeSeries.Image = global::XL.Ribbon.Properties.Resources.TimeSeries;
            this.btnTimeSeries.Label = "Time Series";
            this.btnTimeSeries.Name = "btnTimeSeries";
            this.btnTimeSeries.ScreenTip = "Time Series";
            this.btnTimeSeries.ShowImage = true;
            this.btnTimeSeries.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnTimeSeries_Click);
            // 
            // group3
            // 
            this.group3.Items.Add(this.btnFormulaBuilder);
            this.group3.Items.Add(this.btnCurves);
            this.group3.Items.Add(this.btnTimeAndSales);
            this.group3.Items.Add(this.btnWaterfall);
            this.group3.Items.Add(this.btnMarketDepth);
            this.group3.Items.Add(this.btnOptions);
            this.group3.Items.Add(this.btnQuoteBoard);
            this.group3.Items.Add(this.btnFixedIncome);
            this.group3.Items.Add(this.btnBondAnalytics);
            this.group3.Items.Add(this.btnIceChat);
            this.group3.Name = "group3";
            // 
            // btnFormulaBuilder
            // 
            this.btnFormulaBuilder.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnFormulaBuilder.Image = global::XL.Ribbon.Properties.Resources.FormulaBuilder;
            this.btnFormulaBuilder.Label = "Formula Builder";
            this.btnFormulaBuilder.Name = "btnFormulaBuilder";
            this.btnFormulaBuilder.ScreenTip = "Formula Builder";
            this.btnFormulaBuilder.ShowImage = true;
            this.btnFormulaBuilder.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnFormulaBuilder_Click);
            // 
            // btnCurves
            // 
            this.btnCurves.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnCurves.Image = global::XL.Ribbon.Properties.Resources.ForwardCurves;
            this.btnCurves.Items.Add(this.miForwardCurves);
            this.btnCurves.Items.Add(this.miBondCurves);
            this.btnCurves.Label = "Curves";
            this.btnCurves.Name = "btnCurves";
            this.btnCurves.ScreenTip = "Curves";
            this.btnCurves.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.miForwardCurves_Click);
            // 
            // miForwardCurves
            // 
            this.miForwardCurves.Label = "Forward Curves";
            this.miForwardCurves.Name = "miForwardCurves";
            this.miForwardCurves.ShowImage = true;
            this.miForwardCurves.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.miForwardCurves_Click);
            //
            // miBondCurves
            //
            this.miBondCurves.Label = "Bond Curves Analysis";
            this.miBondCurves.Name = "miBondCurves";
            this.miBondCurves.ShowImage = true;
            this.miBondCurves.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.miBondCurves_Click);
            // 
            // btnTimeAndSales
            // 
            this.btnTimeAndSales.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnTimeAndSales.Image = global::XL.Ribbon.Properties.Resources.TimeAndSales;
            this.btnTimeAndSales.Label = "Time and Sales";
            this.btnTimeAndSales.Name = "btnTimeAndSales";
            this.btnTimeAndSales.ScreenTip = "Time and Sales";
            this.btnTimeAndSales.ShowImage = true;
            this.btnTimeAndSales.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnTimeAndSales_Click);
            // 
            // btnWaterfall
            // 
            this.btnWaterfall.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnWaterfall.Image = global::XL.Ribbon.Properties.Resources.waterfall_64x64;
            this.btnWaterfall.Label = "Waterfall";
            this.btnWaterfall.Name = "btnWaterfall";
            this.btnWaterfall.ScreenTip = "Waterfall";
            this.btnWaterfall.ShowImage = true;
            this.btnWaterfall.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnWaterfall_Click);
            // 
            // btnMarketDepth
            // 
            this.btnMarketDepth.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnMarketDepth.Image = global::XL.Ribbon.Properties.Resources.marketDepth_64x64;
            this.btnMarketDepth.Label = "Market Depth";
            this.btnMarketDepth.Name = "btnMarketDepth";
            this.btnMarketDepth.ScreenTip = "Market Depth";
            this.btnMarketDepth.ShowImage = true;
            this.btnMarketDepth.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnMarketDepth_Click);
            // 
            // btnOptions
            // 
            this.btnOptions.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnOptions.Image = global::XL.Ribbon.Properties.Resources.Options;
            this.btnOptions.Items.Add(this.miFuturesOptions);
            this.btnOptions.Items.Add(this.miStockOptions);
            this.btnOptions.Label = "Options";
            this.btnOptions.Name = "btnOptions";
            this.btnOptions.ScreenTip = "Options";
            this.btnOptions.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.miFuturesOptions_Click);
            // 
            // miFuturesOptions
            // 
            this.miFuturesOptions.Label = "Future Options";
            this.miFuturesOptions.Name = "miFuturesOptions";
            this.miFuturesOptions.ShowImage = true;
            this.miFuturesOptions.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.miFuturesOptions_Click);
            // 
            // miStockOptions
            // 
            this.miStockOptions.Label = "Stock Options";
            this.miStockOptions.Name = "miStockOptions";
            this.miStockOptions.ShowImage = true;
            this.miStockOptions.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.miStockOptions_Click);
            // 
            // btnQuoteBoard
            // 
            this.btnQuoteBoard.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnQuoteBoard.Image = global::XL.Ribbon.Properties.Resources.Quoteboard_32_32;
            this.btnQuoteBoard.Items.Add(this.miQuoteBoardStopContinue);
            this.btnQuoteBoard.Label = "Quote Board";
            this.btnQuoteBoard.Name = "btnQuoteBoard";
            this.btnQuoteBoard.ScreenTip = "Quote Board";
            this.btnQuoteBoard.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnQuoteBoard_Click);
            // 
            // miQuoteBoardStopContinue
            // 
            this.miQuoteBoardStopContinue.Label = "Stop";
            this.miQuoteBoardStopContinue.Name = "miQuoteBoardStopContinue";
            this.miQuoteBoardStopContinue.ShowImage = true;
            this.miQuoteBoardStopContinue.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.miQuoteBoardStopContinue_Click);
            // 
            // btnFixedIncome
            // 
            this.btnFixedIncome.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnFixedIncome.Image = global::XL.Ribbon.Properties.Resources.FixedIncome;
            this.btnFixedIncome.Label = "Reference Data";
            this.btnFixedIncome.Name = "btnFixedIncome";
            this.btnFixedIncome.ScreenTip = "Price and Reference Data";
            this.btnFixedIncome.ShowImage = true;
            this.btnFixedIncome.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnFixedIncome_Click);
            // 
            // btnBondAnalytics
            // 
            this.btnBondAnalytics.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnBondAnalytics.Image = global::XL.Ribbon.Properties.Resources.IPA_32x32;
            this.btnBondAnalytics.Label = "Bond Analytics";
            this.btnBondAnalytics.Name = "btnBondAnalytics";
            this.btnBondAnalytics.ScreenTip = "Bond Analytics";
            this.btnBondAnalytics.ShowImage = true;
            this.btnBondAnalytics.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnBondAnalytics_Click);
            // 
            // btnIceChat
            // 
            this.btnIceChat.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnIceChat.Image = global::XL.Ribbon.Properties.Resources.Chat_32;
            this.btnIceChat.Label = "ICE Chat";
            this.btnIceChat.Name = "btnIceChat";
            this.btnIceChat.ScreenTip = "ICE Chat";
            this.btnIceChat.ShowImage = true;
            this.btnIceChat.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnIceChat_Click);
            // 
            // group4
            // 
            this.group4.Items.Add(this.btnRefresh);
            this.group4.Name = "group4";
            // 
            // btnRefresh
            // 
            this.btnRefresh.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnRefresh.Image = global::XL.Ribbon.Properties.Resources._08_Refresh;
            this.btnRefresh.Items.Add(this.miRefreshWorkbook);
            this.btnRefresh.Items.Add(this.miRefreshWorksheet);
            this.btnRefresh.Items.Add(this.miRefreshSelection);
            this.btnRefresh.Items.Add(this.separatorRefresh);
            this.btnRefresh.Items.Add(this.miReloadFormulas);
            this.btnRefresh.Label = "Refresh";
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.ScreenTip = "Refresh";
            this.btnRefresh.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.miRefreshWorkbook_Click);
            // 
            // miRefreshWorkbook
            // 
            this.miRefreshWorkbook.Label = "Refresh Workbook";
            this.miRefreshWorkbook.Name = "miRefreshWorkbook";
            this.miRefreshWorkbook.ShowImage = true;
            this.miRefreshWorkbook.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.miRefreshWorkbook_Click);
            // 
            // miRefreshWorksheet
            // 
            this.miRefreshWorksheet.Label = "Refresh Worksheet";
            this.miRefreshWorksheet.Name = "miRefreshWorksheet";
            this.miRefreshWorksheet.ShowImage = true;
            this.miRefreshWorksheet.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.miRefreshWorksheet_Click);
            // 
            // miRefreshSelection
            // 
            this.miRefreshSelection.Label = "Refresh Selection";
            this.miRefreshSelection.Name = "miRefreshSelection";
            this.miRefreshSelection.ShowImage = true;
            this.miRefreshSelection.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.miRefreshSelection_Click);
            // 
            // separatorRefresh
            // 
            this.separatorRefresh.Name = "separatorRefresh";
            // 
            // miReloadFormulas
            // 
            this.miReloadFormulas.Label = "Reload Formulas";
            this.miReloadFormulas.Name = "miReloadFormulas";
            this.miReloadFormulas.ShowImage = true;
            this.miReloadFormulas.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.miReloadFormulas_Click);
            // 
            // group5
            // 
            this.group5.Items.Add(this.btnDownloadTemplates);
            this.group5.Items.Add(this.btnTrainingVideos);
            this.group5.Items.Add(this.btnManageVersion);
            this.group5.Name = "group5";
            //
            // btnDownloadTemplates
            //
            this.btnDownloadTemplates.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnDownloadTemplates.Image = global::XL.Ribbon.Properties.Resources._09_Download;
            this.btnDownloadTemplates.Label = "Download Templates";
            this.btnDownloadTemplates.Name = "btnDownloadTemplates";
            this.btnDownloadTemplates.ScreenTip = "Download Templates";
            this.btnDownloadTemplates.ShowImage = true;
            this.btnDownloadTemplates.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnDownloadTemplates_Click);
            //
            // btnTrainingVideos
            //
            this.btnTrainingVideos.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnTrainingVideos.Image = global::XL.Ribbon.Properties.Resources.training;
            this.btnTrainingVideos.Label = "Training Videos";
            this.btnTrainingVideos.Name = "btnTrainingVideos";
            this.btnTrainingVideos.ScreenTip = "Training Videos";
            this.btnTrainingVideos.ShowImage = true;
            this.btnTrainingVideos.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnTrainingVideos_Click);
            //
            // btnManageVersion
            //
            this.btnManageVersion.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnManageVersion.Image = global::XL.Ribbon.Properties.Resources.AutoUpdIcon;
            this.btnManageVersion.Label = "Manage Version";
            this.btnManageVersion.Name = "btnManageVersion";
            this.btnManageVersion.ScreenTip = "Manage Version";
            this.btnManageVersion.ShowImage = true;
            this.btnManageVersion.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnManageVersion_Click);
            // 
            // group6
            // 
            this.group6.Items.Add(this.btnSettings);
            this.group6.Items.Add(this.btnHelp);
            this.group6.Items.Add(this.btnProfiler);
            this.group6.Items.Add(this.btnDiagnostics);
            this.group6.Name = "group6";
            // 
            // btnSettings
            // 
            this.btnSettings.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnSettings.Image = global::XL.Ribbon.Properties.Resources.Settings;
            this.btnSettings.Items.Add(this.miSettingsDialog);
            this.btnSettings.Items.Add(this.miRestartPublisher);
            this.btnSettings.Label = "Settings";
            this.btnSettings.Name = "btnSettings";
            this.btnSettings.ScreenTip = "Settings";
            this.btnSettings.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnSettings_Click);
            // 
            // miSettingsDialog
            // 
            this.miSettingsDialog.Label = "Settings";
            this.miSettingsDialog.Name = "miSettingsDialog";
            this.miSettingsDialog.ScreenTip = "Settings";
            this.miSettingsDialog.ShowImage = true;
            this.miSettingsDialog.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnSettings_Click);
            // 
            // miRestartPublisher
            // 
            this.miRestartPublisher.Label = "Restart Service";
            this.miRestartPublisher.Name = "miRestartPublisher";
            this.miRestartPublisher.ScreenTip = "Restart Service";
            this.miRestartPublisher.ShowImage = true;
            this.miRestartPublisher.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.miRestartPublisher_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnHelp.Image = global::XL.Ribbon.Properties.Resources._11_Help;
            this.btnHelp.Items.Add(this.btnNotifications);
            this.btnHelp.Items.Add(this.miHelp);
            this.btnHelp.Items.Add(this.miAbout);
            this.btnHelp.Label = "Help";
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.ScreenTip = "Help";
            this.btnHelp.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.miHelp_Click);
            // 
            // btnNotifications
            // 
            this.btnNotifications.Label = "Notifications";
            this.btnNotifications.Name = "btnNotifications";
            this.btnNotifications.ShowImage = true;
            this.btnNotifications.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnNotifications_Click);
            // 
            // miHelp
            // 
            this.miHelp.Label = "Help";
            this.miHelp.Name = "miHelp";                   
            this.miHelp.ShowImage = true;
            this.miHelp.Click +=miHelp_Click;
            // 
            // miAbout
            // 
            this.miAbout.Label = "About";
            this.miAbout.Name = "miAbout";
            this.miAbout.ShowImage = true;
            this.miAbout.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.miAbout_Click);
            // 
            // btnProfiler
            // 
            this.btnProfiler.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnProfiler.Items.Add(this.miShowProfilerDialog);
            this.btnProfiler.Items.Add(this.miClearProfilerData);
            this.btnProfiler.Label = "Profiler";
            this.btnProfiler.Name = "btnProfiler";
            this.btnProfiler.ScreenTip = "Profiler";
            // 
            // miShowProfilerDialog
            // 
            this.miShowProfilerDialog.Label = "Show Profiler Dialog";
            this.miShowProfilerDialog.Name = "miShowProfilerDialog";
            this.miShowProfilerDialog.ShowImage = true;
            this.miShowProfilerDialog.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.miShowProfilerDialog_Click);
            // 
            // miClearProfilerData
            // 
            this.miClearProfilerData.Label = "Clear Profiler Data";
            this.miClearProfilerData.Name = "miClearProfilerData";
            this.miClearProfilerData.ShowImage = true;
            this.miClearProfilerData.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.miClearProfilerData_Click);
            // 
            // btnDiagnostics
            // 
            this.btnDiagnostics.Label = "";
            this.btnDiagnostics.Name = "btnDiagnostics";            
            // 
            // group7
            // 
            this.group7.Items.Add(this.btnDebug);
            this.group7.Name = "group7";
            // 
            // btnDebug
            // 
            this.btnDebug.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnDebug.Label = "Debug";
            this.btnDebug.Name = "btnDebug";
            this.btnDebug.ScreenTip = "Debug";
            this.btnDebug.ShowImage = true;
            this.btnDebug.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnDebug_Click);
            // 
            // miCheckConnectivity
            // 
            this.miCheckConnectivity.Label = "Check connectivity";
            this.miCheckConnectivity.Name = "miCheckConnectivity";
            this.miCheckConnectivity.ShowImage = true;
            this.miCheckConnectivity.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.miCheckConnectivity_Click);
            // 
            // Ribbon
            // 
            this.Name = "Ribbon";
            this.RibbonType = "Microsoft.Excel.Workbook";
            this.Tabs.Add(this.iceXL5);
            this.Load += new Microsoft.Office.Tools.Ribbon.RibbonUIEventHandler(this.Ribbon_Load);
            this.Close += new System.EventHandler(this.Ribbon_Close);
            this.iceXL5.ResumeLayout(false);
            this.iceXL5.PerformLayout();
            this.group1.ResumeLayout(false);
            this.group1.PerformLayout();
            this.group2.ResumeLayout(false);
            this.group2.PerformLayout();
            this.group3.ResumeLayout(false);
            this.group3.PerformLayout();
            this.group4.ResumeLayout(false);
            this.group4.PerformLayout();
            this.group5.ResumeLayout(false);
            this.group5.PerformLayout();
            this.group6.ResumeLayout(false);
            this.group6.PerformLayout();
            this.group7.ResumeLayout(false);
            this.group7.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
