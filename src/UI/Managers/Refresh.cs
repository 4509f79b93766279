/*
 * Refreshes every supported Excel widget type found in the workbook, the worksheet or the
 * selection, and shows a progress window while the started refreshes finish. RefreshData calls
 * RefreshForWidget once for each widget type. Each call reads that type's parameter records
 * through its XL service, starts one manager per record, counts it in _counter and passes
 * RefreshDone as the completion callback. RefreshDone counts down and closes the window when the
 * count reaches zero. At the end of a run, or on Dispose, managers not yet done are de-initialised
 * and the list is cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UI.Common.Controls;
using DORLABEX.Base.Enums;
using CU.ShMem;
using DORLABEX.Base;
using XL.Common;
using XL.Services;

namespace UI.Managers
{
    public class Refresh : IDisposable
    {
        /// <summary>
        /// Set under _locker at the start of RefreshData so a second call made during a run returns
        /// at once; cleared in its finally block.
        /// </summary>
        private volatile bool _inProgress = false;
        /// <summary>
        /// Number of started manager refreshes not yet reported through RefreshDone; reset to zero
        /// at the start of each run and changed only under _locker.
        /// </summary>
        private volatile int _counter;
        private readonly object _locker = new object();

        /// <summary>
        /// Progress window of the current run; null until ShowProgresDialog creates it, so
        /// completions before then close nothing.
        /// </summary>
        private ProgressWindow _progessDlg;
        /// <summary>
        /// Managers started in the current run, kept so DeInit can reach the ones still unfinished.
        /// </summary>
        private readonly List<IManager> _allManagers = new List<IManager>();
        private static Refresh _instance;
        private bool disposedValue;

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public static Refresh Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new Refresh();
                }
                return _instance;
            }
        }

        private Refresh()
        {

        }

        /// <summary>
        /// Only managers whose IsRefreshDone is false are de-initialised, but the list is emptied
        /// either way, so the next run starts with no managers.
        /// </summary>
        private void DeInit()
        {
            foreach (var manager in _allManagers)
            {
                if (!manager.IsRefreshDone)
                {
                    manager.DeInit();
                }
            }
            _allManagers.Clear();
        }

        /// <summary>
        /// Returns an empty string in every case, including when it declines to run because a
        /// refresh is already in progress.
        /// </summary>
        public string RefreshData(ERefreshType type, bool onlyLive = false)
        {
            lock (_locker)
            {
                if (_inProgress)
                {
                    return string.Empty;
                }
                _inProgress = true;
                _counter = 0;
            }

            try
            {
            _progessDlg = null;
            // Widget types are read in this fixed order, and each call adds to _counter before the
            // dialog decision below; only the quote board call passes onlyLive through.
            RefreshForWidget<XLQuoteTableParams, XLQuoteTableParamsView, QuoteTableXL, QuoteTableManager>(type);
            RefreshForWidget<XLTimeSeriesParams, XLTimeSeriesParamsView, TimeSeriesXL, TimeSeriesManager>(type);
            RefreshForWidget<XLTimeAndSalesParams, XLTimeAndSalesParamsView, TimeAndSalesXL, TimeAndSalesManager>(type);
            RefreshForWidget<WaterfallParams, WaterfallParamsView, WaterfallXL, WaterfallManager>(type);
            RefreshForWidget<XLIPATableParams, XLIPATableParamsView, BondAnalyticsXL, IPAManager>(type);
            RefreshForWidget<XLCScreenTableParams, XLCScreenTableParamsView, QuoteBoardXL, QuoteBoardManager>(type, null, onlyLive);
            RefreshForWidget<XLMarketDepthParams, XLMarketDepthParamsView, MarketDepthXL, MarketDepthManager>(type);
            RefreshForWidget<XLOptionsParams, XLOptionsParamsView, OptionsXL, OptionsManager>(type);
            RefreshForWidget<XLRecognitionTableParams, XLRecognitionTableParamsView, IceChatXL, IceChatManager>(type);
            RefreshForWidget<XLFormulaBuilderParams, XLFormulaBuilderParamsView, FormulaBuilderXL, FormulaBuilderManager>(type);
            RefreshForWidget<XLForwardCurvesParams, XLForwardCurvesParamsView, ForwardCurvesXL, ForwardCurvesManager>(type);
            // Reuses the forward-curve parameter types and reader, paired with a different
            // manager.
            RefreshForWidget<XLForwardCurvesParams, XLForwardCurvesParamsView, ForwardCurvesXL, BondCurvesManager>(type);
            RefreshForWidget<XLFixedIncomeParams, XLFixedIncomeParamsView, FixedIncomeXL, FixedIncomeManager>(type);

            bool showDialog;
            lock (_locker)
            {
                // The window is shown only if at least one manager was started; when no widget
                // records are found, the run ends without it.
                showDialog = _counter > 0;
            }
            if (showDialog)
            {
                ShowProgresDialog();
            }
            }
            finally
            {
            // Runs after the dialog call returns or after any exception, so unfinished managers
            // are de-initialised and _inProgress is cleared even on failure.
            DeInit();
            _inProgress = false;
            }
            return string.Empty;
        }

        public void RefreshForWidget<TParams, TView, TXLService, TManager>(ERefreshType type, string wb = null,
            bool refreshOnlyLive = false)
            where TParams : TFlatRecordT<TView>, IXLBaseParams, new()
            where TView : unmanaged, IXLBaseParamsView
            where TXLService : BaseXlUsingDlParams<TParams, TView>
            where TManager : IManager<TParams>, new()
        {
            // Outside the Excel process nothing is read and _counter is left unchanged.
            if (Helpers.IsInExcelProcess())
            {
                bool bGet = false;
                IList<IParamsAndPosition<TParams>> paramsToRest = new List<IParamsAndPosition<TParams>>();
                // The context is held only while reading; managers are started after it is
                // disposed.
                using (var context = new XLContextFactory(XLLink.Application))
                {
                    // The service is built by reflection, so each TXLService needs a constructor
                    // that takes the context.
                    var xlService = (TXLService)Activator.CreateInstance(typeof(TXLService), context);
                    switch (type)
                    {
                        case ERefreshType.RefreshWorkbook:
                            bGet = xlService.ReadWorkbook(wb, out paramsToRest);
                            break;
                        case ERefreshType.RefreshSelection:
                            bGet = xlService.ReadSelection(out paramsToRest);
                            break;
                        default:
                            // We replace with the normal Worksheet in this case...
                            bGet = xlService.ReadWorksheet(null, null, out paramsToRest);
                            break;
                    }
                }

                // When the read reports false, no managers are started for this widget type.
                if (bGet)
                {
                    if (refreshOnlyLive)
                    {
                        // Drops records whose IsSnapshot value is true; for example, three records
                        // with one snapshot start two managers.
                        paramsToRest = paramsToRest.Where(x => !x.Params.Base.IsSnapshot.Value).ToList();
                    }
                    foreach (var paramRest in paramsToRest)
                    {
                        lock (_locker)
                        {
                            // Counted before Refresh starts, so each RefreshDone callback, during
                            // or after Refresh, pairs with an increment.
                            _counter++;
                        }
                        var manager = new TManager();
                        manager.Refresh(paramRest.Params, paramRest.Position, RefreshDone);
                        _allManagers.Add(manager);
                    }
                }
            }
        }

        public void RefreshDone()
        {
            lock (_locker)
            {
                // Closes the window when the last outstanding refresh reports; with 3 started, the
                // third callback takes the count to 0.
                if (--_counter <= 0 && _progessDlg != null)
                {
                    CloseProgresDialog();
                }
            }
        }

        private void CloseProgresDialog()
        {
            try
            {
                // Errors from closing the window are swallowed so a completion callback does not
                // fail.
                _progessDlg.Close();
            }
            catch (Exception )
            {
                // Ignore exceptions
            }
        }

        private void ShowProgresDialog()
        {
            // Without an Excel application, no window is created and _progessDlg stays null.
            if (Helpers.IsInExcelProcess() && XLLink.Application != null)
            {
                _progessDlg = new ProgressWindow(() =>
                {
                    //Interrupt request
                }, "Refresh in progress", true);
                // Show the window on the thread that called into Excel. don't use "WpfNodeRunner.Run()"
                var helper = new System.Windows.Interop.WindowInteropHelper(_progessDlg);
                // Makes Excel's main window the owner of the progress window.
                helper.Owner = new IntPtr(XLLink.Application.Hwnd);
                CU.WPF.WpfNodeRunner.ShowDialog(_progessDlg);
            }
        }

        /// <summary>
        /// The disposing flag is not consulted; the first call de-initialises outstanding managers,
        /// and later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                DeInit();
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
