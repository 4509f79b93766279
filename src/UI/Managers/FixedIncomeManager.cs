/*
 * Runs a fixed income data request and writes its results into Excel. Parameters come from the
 * worksheet, or from fresh defaults plus a saved JSON file. RetrieveData then hands them to a
 * FixedIncomeBuilder, which writes real-time output at once or, for snapshots, writes headers now
 * and values when FixedIncomeTableSvc calls back. Three entry paths share the same fields: the
 * interactive Execute(owner), Refresh for an existing cell, and the static Execute that fills a
 * TestResultRecord within a timeout. The snapshot service lives in a field until DeInit disposes
 * it.
 */
using CU.Core;
using CU.Core.Test;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.Enums;
using DORLABEX.Base.FixedIncome;
using DORLABEX.Base.Quotes;
using DORLABEX.Common;
using fastJSON;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using UI.Common.Data;
using UI.Common.Services;
using UI.FixedIncome;
using XL.Common;
using XL.Common.Interfaces;
using XL.Common.Params;
using XL.Services;

namespace UI.Managers
{
    public class FixedIncomeManager : IManager<XLFixedIncomeParams>, IDisposable
    {
        /// <summary>
        /// Refresh-mode state set only by Refresh: the target cell, the formula it held before any
        /// output, and the callback run once output is finished.
        /// </summary>
        private XLPosition _refreshCellPosition;
        private string _refreshCellFormula;
        protected bool _isRefreshMode;
        private Action _refreshDone;

        private const bool USE_FITableBuilder = true;
        private FixedIncomeBuilder myFITableBuilder;

        const string _defaultsFileName = "FixedIncomeDefaultParams.json";

        /// <summary>
        /// The active request; ReadExcelData, Refresh and GetResultMatrix replace it, and every
        /// retrieval step reads it.
        /// </summary>
        private XLFixedIncomeParams myRq;
        private UI.FixedIncome.FixedIncome myView;
        private FixedIncomeProgress myProgessDlg;
        private FixedIncomeTableSvc myService;

        /// <summary>
        /// Set only by RetrieveSnapshotData, so Execute shows the progress dialog only when a
        /// snapshot request started from the parameter dialog.
        /// </summary>
        private bool myShouldShowProgressDialog;
        /// <summary>
        /// Non-null only on the static Execute path; it moves output to A1 and records completion,
        /// rejection or timeout.
        /// </summary>
        private TestResultRecord myResultMatrix;

        public FixedIncomeManager()
        {
        }

        /// <summary>
        /// Releases nothing itself; the snapshot service is released by DeInit.
        /// </summary>
        public void Dispose()
        {
        }

        public void Execute(Window owner = null)
        {
            // Outside Excel, or when the worksheet yields no request, start from a new request and
            // overlay the saved defaults.
            if (!ReadExcelData())
            {
                myRq = new XLFixedIncomeParams();
                LoadDefaultParams();
            }

            CommonUIDataService.Instance.GetFields(FieldType.FixedIncome);

            // The view gets RetrieveData as its callback, and RetrieveData closes the view, so
            // ShowDialog returns once retrieval has started.
            myView = new UI.FixedIncome.FixedIncome(owner, myRq, RetrieveData);

            // With no explicit owner, the Excel main window handle becomes the WPF window's owner.
            if (owner == null && XLLink.Application != null)
            {
                var wih = new WindowInteropHelper(myView);
                wih.Owner = (IntPtr)XLLink.Application.Hwnd;
            }

            CU.WPF.WpfNodeRunner.ShowDialog(myView);

            // The progress dialog is closed by OnSnapshotDataCompleted or OnAbort, and ShowDialog
            // blocks until then.
            if (myShouldShowProgressDialog)
            {
                myProgessDlg = new FixedIncomeProgress(OnAbort);

                if (owner == null && XLLink.Application != null)
                {
                    var wih = new WindowInteropHelper(myProgessDlg);
                    wih.Owner = (IntPtr)XLLink.Application.Hwnd;
                }

                CU.WPF.WpfNodeRunner.ShowDialog(myProgessDlg);
            }

            // Disposes the snapshot service after the progress dialog closes; after a real-time
            // request there is none, and this does nothing.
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

        /// <summary>
        /// No dialog is shown. The cell's formula is captured before writing so that it can be
        /// restored after output.
        /// </summary>
        public void Refresh(XLFixedIncomeParams rq, XLPosition cellPosition, Action refreshDone)
        {
            _isRefreshMode = true;
            _refreshCellPosition = cellPosition;
            _refreshCellFormula = XLLink.ReadFormula(cellPosition);

            _refreshDone = refreshDone;

            // The symbols are copied as strings before Clear, then appended back from that copy;
            // reversing the order would lose them.
            var symbols = rq.SymbolList.GetView().GetStringList();
            rq.SymbolList.Clear();
            rq.SymbolList.AppendRange(symbols);

            myRq = rq;

            RetrieveData();
        }

        public bool IsRefreshDone { get; private set; }

        /// <summary>
        /// Output anchor, in priority order: the refresh cell, then A1 for a result matrix, then
        /// the active cell.
        /// </summary>
        private XLEasyCell getFromCell()
        {
            if (_isRefreshMode)
                return new XLEasyCell(_refreshCellPosition);

            if (IsResultMatrix)
                return new XLEasyCell("A1");

            return XLLinkRange.GetActiveCell().EasyCell;
        }

        private void initFITableBuilder()
        {
            var fromCell = getFromCell();

            var rq = myRq.GetView();

            myFITableBuilder = new FixedIncomeBuilder(fromCell, rq, myResultMatrix);
        }

        /// <summary>
        /// Real-time output is written and finished synchronously here. Snapshot output finishes
        /// later in OnSnapshotDataCompleted.
        /// </summary>
        private void RetrieveData()
        {
            UsageTrackingManager.Enqueue(myRq.GetView(), _isRefreshMode);

            // myView is null on the Refresh and result-matrix paths.
            if (myView != null)
                myView.Close();

            initFITableBuilder();

            if (myRq.Base.IsSnapshot.Value)
                RetrieveSnapshotData();
            else
            {
                myFITableBuilder.WriteRealTime();

                if (IsResultMatrix)
                    onResultMatrixCompleted();

                if (_isRefreshMode)
                {
                    // The original formula is restored after output, then the caller is notified.
                    // refreshDone is called without a null check, so Refresh needs a non-null
                    // callback.
                    XLLink.WriteFormula(_refreshCellPosition, _refreshCellFormula);
                    IsRefreshDone = true;
                    _refreshDone();
                }
            }
        }

        /// <summary>
        /// Called from the progress dialog. myService is set alongside the flag that makes that
        /// dialog appear, so it is present here.
        /// </summary>
        private void OnAbort()
        {
            myService.Deinit();

            if (myProgessDlg != null)
                myProgessDlg.Close();
        }

        private void RetrieveSnapshotData()
        {
            myShouldShowProgressDialog = true;
            // Kept in a field so that completion, progress and abort can reach it, and so that
            // DeInit can dispose it.
            myService = new FixedIncomeTableSvc();
            myService.Init(myRq, OnSnapshotDataCompleted, OnProgressInfo);

            // Headers go out as soon as the request starts; the values follow in
            // OnSnapshotDataCompleted.
            myFITableBuilder.WriteHeaders();
        }

        private void OnSnapshotDataCompleted(FixedIncomeTableSvc svc)
        {
            if (myProgessDlg != null)
                myProgessDlg.Close();

            // A rejected completion writes no values; it marks the result matrix as rejected and
            // still completes the refresh. Other changes (pending, disconnected) are ignored.
            if (myService.Status.IsFulfilled)
            {
                // Values come from the service's view that is passed to the callback.
                myFITableBuilder.WriteSnapshotValues(svc.RpView);

                if (IsResultMatrix)
                    onResultMatrixCompleted();
            }
            else if (!myService.Status.IsRejected)
                return;
            else if (IsResultMatrix)
                onResultMatrixRejected();

            if (_isRefreshMode)
            {
                XLLink.WriteFormula(_refreshCellPosition, _refreshCellFormula);
                IsRefreshDone = true;
                // The Refresh path has no Execute to call DeInit, so the service is disposed here,
                // before the callback.
                DeInit();
                _refreshDone();
            }
        }

        private IList<IList<object>> GetSnapshotValues()
        {
            IList<IList<object>> values = new List<IList<object>>();

            var fieldList = myRq.GetView().FieldList.GetStringList().Select(x => x.ToUpper()).ToList();

            foreach (var rowSymbol in myRq.GetView().SymbolList.GetStringList().Select(x => x.ToUpper()).ToList())
            {
                List<object> rowValues = new List<object>();

                foreach (string column in fieldList)
                    rowValues.Add(myService.GetLocalTimeObjValue(rowSymbol, column));

                values.Add(rowValues);
            }

            return values;
        }

        /// <summary>
        /// "message" is optional and defaults to an empty string, while "Current" and "Total" are
        /// read unconditionally. Updates are dropped unless the dialog is visible.
        /// </summary>
        private void OnProgressInfo(FixedIncomeTableSvc svc)
        {
            string message = svc.InfoView.ContainsName("message") ? svc.InfoView.GetValue("message").ToString() : "";
            int current = svc.InfoView.GetValue("Current").ToInt();
            int total = svc.InfoView.GetValue("Total").ToInt();

            if (myProgessDlg != null && myProgessDlg.IsVisible)
                myProgessDlg.SetProgress(message, current, total);
        }

        private void WriteExcelData(IList<IList<object>> values = null)
        {
            if (Helpers.IsInExcelProcess())
            {
                using (XLContextFactory xlContextFactory = new XLContextFactory(XLLink.Application))
                {
                    FixedIncomeXL pnrXL = new FixedIncomeXL(xlContextFactory, values);
                    pnrXL.Write(_refreshCellPosition, myRq.GetView(), CommonUIDataService.Instance.GetFieldDefinitions(FieldType.FixedIncome), null);
                }
            }
        }

        /// <summary>
        /// Returns false outside Excel. Otherwise it disposes any earlier request, lets
        /// FixedIncomeXL.Read replace myRq, and returns Read's result.
        /// </summary>
        private bool ReadExcelData()
        {
            if (Helpers.IsInExcelProcess())
            {
                using (XLContextFactory xlContextFactory = new XLContextFactory(XLLink.Application))
                {
                    FixedIncomeXL pnrXL = new FixedIncomeXL(xlContextFactory);

                    if (myRq != null)
                        myRq.Dispose();

                    return pnrXL.Read(null, out myRq);
                }
            }

            return false;
        }

        /// <summary>
        /// Missing keys leave the new request's values unchanged. Any parse or conversion failure
        /// is swallowed, so keys applied before the failure stay set. Some keys differ from the
        /// properties they set: OutputCells sets OutputCell and FormatNumbers sets UsePrecision.
        /// Plot and NumberOfDecimalPlaces are converted to int first, and Plot is then cast to
        /// EPlotDirection.
        /// </summary>
        private void LoadDefaultParams()
        {
            try
            {
                string serializedJsonString = DataFile.Read(_defaultsFileName);
                if (!string.IsNullOrWhiteSpace(serializedJsonString))
                {
                    var settings = fastJSON.JSON.Instance.Parse(serializedJsonString) as Dictionary<string, object>;

                    object value;
                    if (settings.TryGetValue("Plot", out value))
                        myRq.Base.Plot.Set((EPlotDirection)Convert.ToInt32(value));
                    if (settings.TryGetValue("UseReference", out value))
                        myRq.Base.UseReference.Set(value);
                    if (settings.TryGetValue("ShowNA", out value))
                        myRq.Base.ShowNA.Set(value);
                    if (settings.TryGetValue("ShowZero", out value))
                        myRq.Base.ShowZero.Set(value);
                    if (settings.TryGetValue("IsSnapshot", out value))
                        myRq.Base.IsSnapshot.Set(value);
                    if (settings.TryGetValue("OutputCells", out value))
                        myRq.Base.OutputCell.Set(value);
                    if (settings.TryGetValue("ClearArray", out value))
                        myRq.Base.ClearArray.Set(value);
                    if (settings.TryGetValue("FormatNumbers", out value))
                        myRq.Base.UsePrecision.Set(value);
                    if (settings.TryGetValue("NumberOfDecimalPlaces", out value))
                        myRq.Base.Precision.Set(Convert.ToInt32(value));

                    ReadDefaultParams(settings, myRq);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Applies the settings that live on the request itself rather than on Base; currently only
        /// Title.
        /// </summary>
        void ReadDefaultParams(Dictionary<string, object> values, XLFixedIncomeParams parameters)
        {
            object value;
            if (values.TryGetValue("Title", out value))
            {
                parameters.Title.Set(value);
            }
        }

        #region Result matrix

        private bool IsResultMatrix
        {
            get
            {
                return myResultMatrix != null;
            }
        }

        private void onResultMatrixCompleted()
        {
            myResultMatrix.SetDataCompleted();
        }

        private void onResultMatrixRejected()
        {
            myResultMatrix.SetError("Rejected");
        }

        /// <summary>
        /// Polled by NodeSvcUtil.WaitUntil in GetResultMatrix.
        /// </summary>
        private bool isResultMatrixResolved()
        {
            return myResultMatrix.IsCompleted;
        }

        /// <summary>
        /// A real-time request resolves the matrix inside RetrieveData, so the wait returns at
        /// once. A snapshot resolves only when the service calls back. A timeout records "Timed
        /// out" in the matrix as well as in statusText.
        /// </summary>
        private bool GetResultMatrix(ref string statusText, TestResultRecord dstMatrix, XLFixedIncomeParams rq, int toutMs)
        {
            myRq = rq;
            myResultMatrix = dstMatrix;

            myResultMatrix.Begin();

            RetrieveData();

            // wait until complete
            if (!NodeSvcUtil.WaitUntil(isResultMatrixResolved, toutMs))
            {
                statusText = "Timed out";
                myResultMatrix.SetError(statusText);
                return false; // Timed out;
            }

            if (myResultMatrix.IsError)
            {
                statusText = myResultMatrix.ErrorText;
                return false; // Error
            }

            statusText = "OK";
            return true;
        }

        /// <summary>
        /// Each call uses a new instance, so no state carries over between test requests.
        /// </summary>
        public static bool Execute(ref string statusText, TestResultRecord dstMatrix, XLFixedIncomeParams rq, int toutMs)
        {
            using (var instance = new FixedIncomeManager())
            {
                return instance.GetResultMatrix(ref statusText, dstMatrix, rq, toutMs);
            }
        }
        #endregion
    }
}
