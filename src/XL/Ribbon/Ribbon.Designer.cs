using System.Drawing;
using CU.ShMem;
using DORLABEX.Base.AutoUpdate;
using DORLABEX.Base.Connection;
using DORLABEX.Base.Misc;

namespace XL.Ribbon
{
    /// <summary>
    /// The designer half of the ribbon: the constructor, the controls InitializeComponent (Ribbon.cs)
    /// builds, and the state the handlers in Ribbon.cs keep.
    /// </summary>
    partial class Ribbon
    {
        private System.ComponentModel.IContainer components = null;

        public Ribbon()
            : base(new Microsoft.Office.Tools.Ribbon.RibbonFactory())
        {
            InitializeComponent();
        }

        private EntitlementsHandler myEntitlementsHandler;
        private QuoteBoardRefreshHandler myQuoteBoardRefreshHandler;
        private QuoteBoardStartStopHandler myQuoteBoardStartStopHandler;
        private ExternalCommandSvc myCommandSvc;
        private ConnectionInfoSvc myConnectionInfoSvc;
        private AutoUpdateInfoSvc myAutoUpdateInfoSvc;
        private NodeTimer _versionCheckTimer;
        private Bitmap _autoUpdIconBadge;
        private bool _prevIsOnOlderVersion;

        // What the settings and reference-data buttons show; starts as InitializeComponent sets them.
        private int prevSettingsIcon = 0;
        private string prevSettingsTooltip = "Settings";
        private int prevRefDataIcon = 0;
        private string prevRefDataTooltip = "Price and Reference Data";
        private bool prevDisableAllButtons = false;

        internal Microsoft.Office.Tools.Ribbon.RibbonTab iceXL5;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup group1;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnLauncher;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup group2;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnQuoteTable;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnDataPoint;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnTimeSeries;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup group3;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnFormulaBuilder;
        internal Microsoft.Office.Tools.Ribbon.RibbonSplitButton btnCurves;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton miForwardCurves;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton miBondCurves;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnTimeAndSales;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnWaterfall;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnMarketDepth;
        internal Microsoft.Office.Tools.Ribbon.RibbonSplitButton btnOptions;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton miFuturesOptions;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton miStockOptions;
        internal Microsoft.Office.Tools.Ribbon.RibbonSplitButton btnQuoteBoard;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton miQuoteBoardStopContinue;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnFixedIncome;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnBondAnalytics;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnIceChat;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup group4;
        internal Microsoft.Office.Tools.Ribbon.RibbonSplitButton btnRefresh;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton miRefreshWorkbook;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton miRefreshWorksheet;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton miRefreshSelection;
        internal Microsoft.Office.Tools.Ribbon.RibbonSeparator separatorRefresh;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton miReloadFormulas;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup group5;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnDownloadTemplates;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnTrainingVideos;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnManageVersion;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup group6;
        internal Microsoft.Office.Tools.Ribbon.RibbonSplitButton btnSettings;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton miSettingsDialog;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton miRestartPublisher;
        internal Microsoft.Office.Tools.Ribbon.RibbonSplitButton btnHelp;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnNotifications;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton miHelp;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton miAbout;
        internal Microsoft.Office.Tools.Ribbon.RibbonSplitButton btnProfiler;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton miShowProfilerDialog;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton miClearProfilerData;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnDiagnostics;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup group7;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnDebug;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton miCheckConnectivity;
    }
}
