using System;
using System.Collections.Generic;
using System.Linq;
using XL.Common;
using XL.Common.Interfaces;
using XL.Common.Params;
using XL.Services;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.Quotes;
using UI.Common.Services;
using UI.QuoteTable;
using UI.Common.Data;
using System.Windows;
using System.Windows.Interop;
using DradaVo.UsageTracking;
using CU.Core;
using CU.Core.Test;
using CU.WPF;
using DORLABEX.Common;
using fastJSON;
using DORLABEX.Base.Enums;

namespace UI.Managers
{
    public class QuoteTableManager : IManager<XLQuoteTableParams>, IDisposable
    {
        #region Members
        /// <summary> Are we a "refresh" (using an existing Excel cell) or a "new"?</summary>
        private XLPosition _refreshCellPosition;
        private string _refreshCellFormula;
        /// <summary> True if the request is a Refresh request</summary>
        protected bool _isRefreshMode;
        private Action _refreshDone;

        private const bool USE_QuoteTableBuilder = true;

        private QuoteTableBuilder myQuoteTableBuilder;
        #endregion

        /// <summary>Defaults filename</summary>
        private const string _defaultsFileName = "QuoteTableDefaultParams.json";

        /// <summary> Current XLQuoteTableParams structure. Containing all command's arguments</summary>
        private XLQuoteTableParams myRq;

        /// <summary>UI building this command</summary>
        private UI.QuoteTable.QuoteTable myView;

        /// <summary> Window we opened to be explicit about waiting for server response </summary>
        private QuoteTableProgress myProgessDlg;

        /// <summary>Snapshot service in charge of sending requests to server</summary>
        private QuoteTableSvc myService;

        /// <summary>Flag: have we requested a snapshot from the server?</summary>
        private bool myShouldShowProgressDialog;
        #region Public Members

        public QuoteTableManager()
        {
        }

        public void Dispose()
        {
        }

        /// <summary> Send the new snapshotrequest to the server</summary>
        public void Execute(Window owner = null)
        {
            // Create the quote
            if (!ReadExcelData())
            {
                // Reached when the process is not the spreadsheet host or no parameters could be
                // read from the sheet; starts from a fresh request and overlays any saved
                // defaults.
                myRq = new XLQuoteTableParams();
                LoadDefaultParams();
            }
            CommonUIDataService.Instance.GetFields(FieldType.CScreen);
            myView = new UI.QuoteTable.QuoteTable(owner, myRq, RetrieveData);

            // Parent the dialog to the spreadsheet's main window only when no WPF owner was passed
            // and an application object exists, so the dialog stays above that window.
            if (owner == null && XLLink.Application != null)
            {
                var xlWnd = new System.Windows.Interop.WindowInteropHelper(myView);
                xlWnd.Owner = new IntPtr(XLLink.Application.Hwnd);
            }

            WpfNodeRunner.ShowDialog(myView);

            // This flag is set only by RetrieveSnapshotData, which runs inside the dialog's
            // callback; the progress window opens only after the main dialog has closed and a
            // snapshot was requested.
            if (myShouldShowProgressDialog)
            {
                myProgessDlg = new UI.QuoteTable.QuoteTableProgress(OnAbort);

                if (owner == null && XLLink.Application != null)
                {
                    var xlWnd = new System.Windows.Interop.WindowInteropHelper(myProgessDlg);
                    xlWnd.Owner = new IntPtr(XLLink.Application.Hwnd);
                }

                WpfNodeRunner.ShowDialog(myProgessDlg);
            }
            // Disposes the snapshot service once the progress window closes, whether the snapshot
            // completed or was aborted.
            DeInit();
        }

        public void DeInit()
        {
            if (myService != null)
            {
                myService.Dispose();
                myService = null;
            }
        }
        /// <summary>Reserquest from MD COM</summary>
        /// <param name="rq">Updated request by user at the MD.</param>
        /// <param name="cellPosition">Hte selected Excel cell, usually the UDF cell.</param>
        /// <param name="refreshDone">Parameterless Delegate after snapshot completed.</param>
        public void Refresh(XLQuoteTableParams rq, XLPosition cellPosition, Action refreshDone)
        {
            _isRefreshMode = true;
            _refreshCellPosition = cellPosition;
            // Capture the formula now, because building the table overwrites the cell; it is
            // written back once the data is in place.
            _refreshCellFormula = XLLink.ReadFormula(cellPosition);
            _refreshDone = refreshDone;

            // in refresh case, grab dynamic custom alias

            var symbols = rq.SymbolList.GetView().GetStringList();
            symbols = CommonUIDataService.Instance.GetAliasTranslation(symbols).ToList();
            // The list is cleared and refilled so the request keeps its own SymbolList instance,
            // now holding translated symbols.
            rq.SymbolList.Clear();
            rq.SymbolList.AppendRange(symbols);

            // Resend the new request.

            myRq = rq;

            RetrieveData();
        }

        public bool IsRefreshDone { get; private set; }
        #endregion



        /// <summary> Creates the builder writing on the target Excel cell</summary>
        private void initQuoteTableBuilder()
        {
            // No cell yet => catch current active cell
            // Otherwise a caller wants the result put in _refreshCellPosition - asynchronously after the builder returns immediately.

            // The active cell is a good enough estimate right now.
            XLEasyCell cell = _isRefreshMode ? new XLEasyCell(_refreshCellPosition) : XLLinkRange.GetActiveCell().EasyCell;
            var rpView = myRq.GetView();
            myQuoteTableBuilder = new QuoteTableBuilder(cell, rpView, null);
        }

        /// <summary> Retrieves X-snapshot (if not already cached before) and write on Excel</summary>
        private void RetrieveData()
        {
            // username only track if called through UI
            UsageTrackingManager.Enqueue(myRq.GetView(), _isRefreshMode);

            // The main dialog is closed before writing so cell output happens with no modal window
            // still open; in refresh mode there is no dialog and this is skipped.
            if (myView != null)
            {
                myView.Close();
            }

            // The builder is recreated on every retrieval so it targets the current cell and
            // request view.
            initQuoteTableBuilder();

            if (myRq.Base.IsSnapshot.Value)
            {
                RetrieveSnapshotData();
            }
            else // real time request
            {
                // Real-time data needs no server round trip, so refresh completes immediately and
                // the callback runs synchronously.
                myQuoteTableBuilder.WriteRealTime();
                if (_isRefreshMode)
                {
                    XLLink.WriteFormula(_refreshCellPosition, _refreshCellFormula);
                    IsRefreshDone = true;
                    // In refresh mode the callback is invoked without a null check, so Refresh
                    // requires a non-null delegate.
                    _refreshDone();
                }
            }
        }

        private void OnAbort()
        {
            // Stops the service before closing the progress window; myService is always set here
            // because the window is created only after RetrieveSnapshotData.
            myService.Deinit();
            if (myProgessDlg != null) myProgessDlg.Close();
        }

        /// <summary> Retrieves X-snapshot (if not already cached before) and write on Excel</summary>
        private void RetrieveSnapshotData()
        {
            myShouldShowProgressDialog = true;

            // build snapshot service
            myService = new QuoteTableSvc();
            // Values arrive later through OnSnapshotDataCompleted; progress updates arrive through
            // OnProgressInfo.
            myService.Init(myRq, OnSnapshotDataCompleted, OnProgressInfo);

            // Write headers 
            myQuoteTableBuilder.WriteHeaders();
            myQuoteTableBuilder.SetNumberFormats();
        }

        /// <summary> Write data on Excel </summary>
        private void OnSnapshotDataCompleted(QuoteTableSvc svc)
        {
            if (myProgessDlg != null)
                myProgessDlg.Close();
            // A rejected request writes no values but, in refresh mode, still completes the
            // refresh. Other changes (pending, disconnected) are ignored.
            if (myService.Status.IsFulfilled)
                myQuoteTableBuilder.WriteSnapshotValues(svc.RpView);
            else if (!myService.Status.IsRejected)
                return;

            if (_isRefreshMode)
            {
                // Restore the original formula only after values are written, so the cell ends
                // with its formula and the table beside it.
                XLLink.WriteFormula(_refreshCellPosition, _refreshCellFormula);
                IsRefreshDone = true;
                // Releases the service before notifying the caller, since in refresh mode
                // Execute never runs its own DeInit.
                DeInit();
                _refreshDone();
            }
        }

        private IList<IList<object>> GetSnapshotValues()
        {
            IList<IList<object>> values = new List<IList<object>>();

            // Symbols and fields are upper-cased before lookup; this sequence is enumerated again
            // for each symbol row.
            var fields = myRq.GetView().FieldList.GetStringList().Select(x => x.ToUpper());

            var symbols = myRq.GetView().SymbolList.GetStringList().Select(x => x.ToUpper());

            foreach (var symbol in symbols)
            {
                var row = new List<object>();
                foreach (var field in fields)
                {
                    var s = myService.GetLocalTimeObjValue((TStringParam)symbol, (TStringParam)field);
                    row.Add(s);
                }

                values.Add(row);
            }

            return values;
        }

        private void OnProgressInfo(QuoteTableSvc svc)
        {
            // "message" is optional and falls back to an empty string; "Current" and "Total" are
            // read without a presence check.
            string message = svc.InfoView.ContainsName(new TStringParam("message")) ? svc.InfoView.GetValue(new TStringParam("message")).ToString() : "";
            int current = svc.InfoView.GetValue(new TStringParam("Current")).ToInt();
            int total = svc.InfoView.GetValue(new TStringParam("Total")).ToInt();
            // Progress that arrives before the window is shown, or after it closes, is dropped.
            if (myProgessDlg != null && myProgessDlg.IsVisible)
                myProgessDlg.SetProgress(message, current, total);
        }

        #region read / write requests

        private void WriteExcelData(IList<IList<object>> values = null)
        {
            if (Helpers.IsInExcelProcess())
            {
                using (var context = new XLContextFactory(XLLink.Application))
                {
                    // Write UI parameters to Excel
                    var xl = new QuoteTableXL(context, values);
                    xl.Write(_refreshCellPosition, myRq.GetView(), CommonUIDataService.Instance.GetFieldDefinitions(FieldType.CScreen));
                }
            }
        }

        private bool ReadExcelData()
        {
            if (Helpers.IsInExcelProcess())
            {
                using (var context = new XLContextFactory(XLLink.Application))
                {
                    // Read UI parameters from Excel
                    var xl = new QuoteTableXL(context);
                    // Releases any earlier request before Read replaces it through the out
                    // parameter.
                    if (myRq != null) myRq.Dispose();
                    return (xl.Read(null, out myRq));
                }
            }
            else
            {
                return false;
            }
        }

        #endregion read / write requests

        #region read / write defaut parameters

        private void LoadDefaultParams()
        {
            try
            {
                var filename = _defaultsFileName;
                string content = DataFile.Read(filename);
                if (!string.IsNullOrWhiteSpace(content))
                {
                    var dicParam = fastJSON.JSON.Instance.Parse(content) as Dictionary<string, object>;
                    object obj;
                    // Each key is optional; a missing key leaves the request's own default in
                    // place.
                    if (dicParam.TryGetValue("Plot", out obj))
                    {
                        // The stored value is numeric and is converted to the plot-direction enum.
                        myRq.Base.Plot.Set((EPlotDirection)Convert.ToInt32(obj));
                    }
                    if (dicParam.TryGetValue("UseReference", out obj))
                    {
                        myRq.Base.UseReference.Set(obj);
                    }
                    if (dicParam.TryGetValue("ShowNA", out obj))
                    {
                        myRq.Base.ShowNA.Set(obj);
                    }
                    if (dicParam.TryGetValue("ShowZero", out obj))
                    {
                        myRq.Base.ShowZero.Set(obj);
                    }
                    if (dicParam.TryGetValue("IsSnapshot", out obj))
                    {
                        myRq.Base.IsSnapshot.Set(obj);
                    }
                    if (dicParam.TryGetValue("OutputCells", out obj))
                    {
                        myRq.Base.OutputCell.Set(obj);
                    }
                    if (dicParam.TryGetValue("ClearArray", out obj))
                    {
                        myRq.Base.ClearArray.Set(obj);
                    }

                    if (dicParam.TryGetValue("FormatNumbers", out obj))
                    {
                        // The saved file names this setting "FormatNumbers"; it maps onto
                        // UsePrecision.
                        myRq.Base.UsePrecision.Set(obj);
                    }

                    if (dicParam.TryGetValue("NumberOfDecimalPlaces", out obj))
                    {
                        myRq.Base.Precision.Set(Convert.ToInt32(obj));
                    }

                    ReadDefaultParams(dicParam, myRq);
                }
            }
            catch (Exception)
            {
                // keep default values
            }
        }

        private void ReadDefaultParams(Dictionary<string, object> values, XLQuoteTableParams parameters)
        {
            object obj;
            if (values.TryGetValue("Title", out obj))
            {
                parameters.Title.Set(obj);
            }
        }
        #endregion

        #region Testing

        /// <summary> Test Quote</summary>
        public static bool Execute(ref string statusText, TestResultRecord dstMatrix, XLQuoteTableParams rq, int toutMs)
        {
            // Test entry point; delegates straight to the builder and bypasses the dialog and
            // spreadsheet flow.
            return QuoteTableBuilder.Execute(ref statusText, dstMatrix, rq, toutMs);
        }

        #endregion
    }
}
