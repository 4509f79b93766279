/*
 * Shows a parameter dialog for a worksheet data request and writes the result into Excel. Execute
 * reads existing parameters through TXLService, or builds new ones from a JSON defaults file, then
 * shows TDialog modally with RetrieveData as its callback. RetrieveData either starts a node
 * service for snapshot requests, whose reply callback writes the data, or writes the real-time
 * form at once. Refresh runs the same path without a dialog for a stored cell, and GetResultMatrix
 * runs it against a test record with a timeout. State such as _params, _service, _isRefreshMode
 * and _refreshCellPosition is shared between these calls, and DeInit releases it.
 */
using CU.WPF;
using DORLABEX.Base;
using DORLABEX.Base.Enums;
using DORLABEX.Common;
using fastJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interop;
using CU.Core;
using CU.ShMem;
using XL.Common;
using XL.Common.Interfaces;
using XL.Common.Params;
using UI.Common.Controls;
using UI.Common.Data;
using UI.Common.Services;
using CU.Core.Test;

namespace UI.Managers
{
    /// <summary>
    /// TDialog and TXLService are built by reflection, so TDialog needs a constructor taking
    /// (Window, TParams, Action). TXLService needs one taking an XLContextFactory and, for timeline
    /// writes, one taking an XLContextFactory and a DateTime[].
    /// </summary>
    public abstract class BaseManager<TDialog, TXLService, TParams, TParamsView, TRpView>
        : IDisposable, IManager<TParams>, IManager where TDialog : Window
        where TXLService : BaseXlUsingDlParams<TParams, TParamsView>
        where TParams : TFlatRecordT<TParamsView>, IXLBaseParams, new()
        where TParamsView : unmanaged, IXLBaseParamsView
    {
        protected TParams _params;
        private TDialog _view;
        protected INodeSvc _service;
        private UI.Common.Controls.ProgressWindow _progressDlg;
        protected bool _showProgresDialog;
        private bool disposedValue;
        public bool IsRefreshDone { get; private set; }

        /// <summary>
        /// DeInit looks up each id here in NodeSvcManager and deinitialises the services it finds;
        /// ids it cannot resolve are skipped.
        /// </summary>
        protected readonly IList<uint> _otherUsedServices = new List<UInt32>();

        /// <summary>
        /// Called last by LoadDefaultParams with the parsed defaults, after the common Base keys
        /// have been applied.
        /// </summary>
        protected abstract void ReadDefaultParams(Dictionary<string, object> values, TParams paramethers);

        private FieldType _fieldType;
        private readonly string _defaultsFileName;

        public BaseManager(string defaultsFileName, FieldType fieldType)
        {
            this._fieldType = fieldType;
            this._defaultsFileName = defaultsFileName;
        }

        protected TParams myRq
        {
            get { return _params; }
            set { _params = value; }
        }

        public void ForceRq(TParams rq)
        {
            myRq = rq;
        }

        /// <summary>
        /// Runs a retrieval synchronously: stores the request, begins the record, calls
        /// RetrieveData, then waits up to toutMs for the record to report completion. Returns false
        /// with "Timed out" or the record's error text, otherwise "OK".
        /// </summary>
        public bool GetResultMatrix(ref string statusText, TestResultRecord dstMatrix, TParams rq, int toutMs)
        {
            myRq = rq;
            myResultMatrix = dstMatrix;
            myResultMatrix.Begin();

            RetrieveData();

            // On timeout the same text is also stored on the record as its error.
            if (NodeSvcUtil.WaitUntil(() =>  isResultMatrixResolved(), toutMs) == false)
            {
                statusText = "Timed out";
                myResultMatrix.SetError(statusText);
                return false;
            }

            if (myResultMatrix.IsError)
            {
                statusText = myResultMatrix.ErrorText;
                return false;
            }

            statusText = "OK";
            return true;
        }

        /// <summary>
        /// True once GetResultMatrix has assigned a record; nothing here clears it afterwards.
        /// </summary>
        protected bool IsResultMatrix => myResultMatrix != null;

        protected bool isResultMatrixResolved() => myResultMatrix.IsCompleted;

        protected FieldType GetFieldType()
        {
            return this._fieldType;
        }

        protected XLPosition GetRefreshCellPosition()
        {
            return _refreshCellPosition;
        }

        /// <summary>
        /// If reading from the workbook fails, fresh parameters get file defaults and the creation
        /// hook; otherwise the read hook runs. The dialog then blocks until closed, a progress
        /// window may follow, and DeInit always runs at the end.
        /// </summary>
        public void Execute(Window owner = null)
        {
            if (!this.ReadExcelData())
            {
                this._params = new TParams();
                this.LoadDefaultParams();
                this.DoAfterParametersCreated(this._params);
            }
            else
            {
                this.DoAfterSuccessfullRead(this._params);
            }
            CommonUIDataService.Instance.GetFields(this._fieldType);
            // Activator throws MissingMethodException if TDialog has no constructor matching these
            // three arguments.
            _view = (TDialog)Activator.CreateInstance(typeof(TDialog), new object[] { owner, this._params, new Action(this.RetrieveData) });

            // With no owner given inside Excel, the Excel main window becomes the owner.
            if (owner == null && Helpers.IsInExcelProcess())
            {
                WindowInteropHelper wop = new WindowInteropHelper(_view);
                wop.Owner = (IntPtr)XLLink.Application.Hwnd;
            }

            if (_view != null)
            {
                WpfNodeRunner.ShowDialog(_view);
            }

            // RetrieveData sets this for snapshot requests and WriteToExcelAndCloseView clears it.
            // If the reply was written before the dialog closed, no progress window opens.
            if (_showProgresDialog)
            {
                ShowProgressDialog();
            }

            DeInit();
        }

        /// <summary>
        /// Default service is a MarketData node service bound to the current parameters, reporting
        /// back through ServiceReplyStatusChanged.
        /// </summary>
        protected virtual INodeSvc ConstructActiveService()
        {
            return new NodeSvcT<TParams, TParamsView, TRpView>(TSvcType.MarketData, this._params, ServiceReplyStatusChanged);
        }

        protected void InitService()
        {
            // Disposes any previous service first, so a manager holds at most one active service.
            DeinitService();
            this._service = ConstructActiveService();
        }

        protected void DeinitService()
        {
            if (this._service != null)
            {
                this._service.Dispose();
                this._service = null;
            }
        }

        /// <summary>
        /// The pre-retrieval hook runs first and may set EmptySymbolAndField, in which case nothing
        /// is requested and the dialog stays open. The flag is checked again after the real-time
        /// write because an override of RetrieveRealTimeData may also set it.
        /// </summary>
        protected virtual void RetrieveData()
        {
            DoBeforeRetrieveData();
            if (_params.Base.EmptySymbolAndField.Value) { return; }

            if (this._params.Base.IsSnapshot.Value == true)
            {
                InitService();
                _showProgresDialog = true;
            }
            else
            {
                this.RetrieveRealTimeData();
                if (_params.Base.EmptySymbolAndField.Value) { return; }
            }

            // Any exception from closing the dialog is swallowed.
            try
            {
                _view?.Close();
            }
            catch (Exception)
            {
            }
        }

        protected virtual void DoAfterParametersCreated(TParams parameters)
        {
        }

        protected virtual void DoAfterSuccessfullRead(TParams parameters)
        {
        }

        protected virtual void DoBeforeRetrieveData()
        {

        }

        protected virtual void RetrieveRealTimeData()
        {
            this.WriteToExcelAndCloseView();
        }

        /// <summary>
        /// Writes an empty row list, not null, through the common completion path.
        /// </summary>
        protected virtual void ServiceReplyStatusChanged()
        {
            IList<IList<object>> dt = new List<IList<object>>();
            WriteToExcelAndCloseView(dt);
        }

        /// <summary>
        /// In refresh mode the refresh cell's formula is saved before writing so
        /// DoAfterWriteExcelData can put it back afterwards.
        /// </summary>
        protected virtual void DoBeforeWriteExcelData()
        {
            if (_isRefreshMode)
            {
                var easyCell = new XLEasyCell(_refreshCellPosition);
                mySavedDefFormula = easyCell.StrFormula;
            }
        }

        protected virtual void DoAfterWriteExcelData()
        {
            if (_isRefreshMode)
            {
                if (mySavedDefFormula != null)
                {
                    var easyCell = new XLEasyCell(_refreshCellPosition);
                    easyCell.StrFormula = mySavedDefFormula;
                    // Clearing the saved formula keeps a later write from restoring a stale one.
                    mySavedDefFormula = null;
                }
            }
        }

        /// <summary>
        /// Common completion path for both snapshot replies and real-time writes. Clearing the
        /// progress flag first stops Execute from opening a progress window after the data is
        /// written. Outside refresh mode it closes the progress window; in refresh mode it tears
        /// down, marks the refresh done and calls the refresh callback.
        /// </summary>
        protected void WriteToExcelAndCloseView(IList<IList<object>> snapshotValues = null, DateTime[] timeline = null)
        {
            _showProgresDialog = false;
            DoBeforeWriteExcelData();
            this.WriteExcelData(snapshotValues, timeline);
            DoAfterWriteExcelData();
            if (!_isRefreshMode)
            {
                CloseProgressDialog();
            }
            else
            {
                DeInit();
                IsRefreshDone = true;
                _refreshDone();
            }
        }

        /// <summary>
        /// Can run more than once, at the end of Execute and again at the end of a refresh.
        /// </summary>
        public void DeInit()
        {
            DeinitService();

            if (this._params != null)
            {
                this._params.Release();
            }

            foreach (UInt32 id in this._otherUsedServices)
            {
                NodeSvc s = NodeSvcManager.Instance.Find(id);
                if (s != null)
                {
                    s.Deinit();
                }
            }
        }

        protected void SetFieldType(FieldType fieldtype)
        {
            this._fieldType = fieldtype;
        }

        /// <summary>
        /// Set only by Refresh and never reset here, so later writes from the same manager keep
        /// refresh behaviour.
        /// </summary>
        protected bool _isRefreshMode = false;
        /// <summary>
        /// Null outside refresh mode; WriteExcelData passes it to TXLService.Write as the target
        /// position.
        /// </summary>
        XLPosition _refreshCellPosition = null;
        Action _refreshDone = null;

        protected CU.Core.Test.TestResultRecord myResultMatrix;

        /// <summary>
        /// Skips the dialog, the workbook read and the defaults file, and treats the given
        /// parameters as if they had been read. Unlike RetrieveData it neither checks
        /// EmptySymbolAndField nor sets the progress flag.
        /// </summary>
        public virtual void Refresh(TParams xlParams, XLPosition cellPosition, Action refreshDone)
        {
            _isRefreshMode = true;
            _params = xlParams;
            _refreshCellPosition = cellPosition;
            _refreshDone = refreshDone;
            DoAfterSuccessfullRead(this._params);
            DoBeforeRetrieveData();
            if (this._params.Base.IsSnapshot.Value == true)
            {
                InitService();
            }
            else
            {
                this.RetrieveRealTimeData();
            }
        }

        protected void CloseProgressDialog()
        {
            try
            {
                if (_progressDlg != null)
                {
                    _progressDlg.Close();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shown only inside Excel with a live application, owned by the Excel window. ShowDialog
        /// blocks until CloseProgressDialog closes it.
        /// </summary>
        protected void ShowProgressDialog()
        {
            if (Helpers.IsInExcelProcess() && XLLink.Application != null)
            {
                _progressDlg = new UI.Common.Controls.ProgressWindow(() => { }, "Retrieving data");
                WindowInteropHelper wop = new WindowInteropHelper(_progressDlg);
                wop.Owner = (IntPtr)XLLink.Application.Hwnd;
                WpfNodeRunner.ShowDialog(_progressDlg);
            }
        }

        /// <summary>
        /// Ignored in refresh mode and while no progress window exists.
        /// </summary>
        protected void UpdateProgressInfo(string title, string message, int current, int total)
        {
            if (!_isRefreshMode)
            {
                if (this._progressDlg != null)
                {
                    this._progressDlg.SetProgress(title, message, current, total);
                }
            }
        }

        /// <summary>
        /// Each known key sets its Base field only when present, so missing keys keep the TParams
        /// defaults. Two JSON keys map to different names: OutputCells to OutputCell and
        /// FormatNumbers to UsePrecision. For {"Plot":1,"NumberOfDecimalPlaces":"2"}, Plot becomes
        /// EPlotDirection value 1 and Precision becomes 2 through Convert.ToInt32. Any exception,
        /// such as a top-level JSON value that is not an object, stops loading; fields already set
        /// keep their values.
        /// </summary>
        private void LoadDefaultParams()
        {
            try
            {
                string jsonStr = DataFile.Read(this._defaultsFileName);
                if (!string.IsNullOrWhiteSpace(jsonStr))
                {
                    Dictionary<string, object> dict = (Dictionary<string, object>)(JSON.Instance.Parse(jsonStr));
                    object item;
                    if (dict.TryGetValue("Plot", out item) == true)
                    {
                        this._params.Base.Plot.Set((EPlotDirection)Convert.ToInt32(item));
                    }
                    if (dict.TryGetValue("UseReference", out item) == true)
                    {
                        this._params.Base.UseReference.Set(item);
                    }
                    if (dict.TryGetValue("ShowNA", out item) == true)
                    {
                        this._params.Base.ShowNA.Set(item);
                    }
                    if (dict.TryGetValue("ShowZero", out item) == true)
                    {
                        this._params.Base.ShowZero.Set(item);
                    }
                    if (dict.TryGetValue("IsSnapshot", out item) == true)
                    {
                        this._params.Base.IsSnapshot.Set(item);
                    }
                    if (dict.TryGetValue("OutputCells", out item) == true)
                    {
                        this._params.Base.OutputCell.Set(item);
                    }
                    if (dict.TryGetValue("ClearArray", out item) == true)
                    {
                        this._params.Base.ClearArray.Set(item);
                    }
                    if (dict.TryGetValue("FormatNumbers", out item) == true)
                    {
                        this._params.Base.UsePrecision.Set(item);
                    }
                    if (dict.TryGetValue("NumberOfDecimalPlaces", out item) == true)
                    {
                        this._params.Base.Precision.Set(Convert.ToInt32(item));
                    }
                    this.ReadDefaultParams(dict, this._params);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Outside Excel this returns false, and Execute then replaces _params with new TParams.
        /// Inside Excel it returns the result of TXLService.Read, which also assigns _params.
        /// </summary>
        protected bool ReadExcelData()
        {
            if (Helpers.IsInExcelProcess())
            {
                using (XLContextFactory xlContextFactory = new XLContextFactory(XLLink.Application))
                {
                    return ((TXLService)Activator.CreateInstance(typeof(TXLService), new object[] { xlContextFactory })).Read(null, out this._params);
                }
            }
            return false;
        }

        /// <summary>
        /// The timeline is passed as a second constructor argument only when given. The write uses
        /// the parameter view and the field definitions for the current field type.
        /// </summary>
        protected virtual void WriteExcelData(IList<IList<object>> dt = null, DateTime[] timeline = null)
        {
            using (XLContextFactory xlContextFactory = new XLContextFactory(XLLink.Application))
            {
                object[] parameters;
                if (timeline == null)
                {
                    parameters = new object[] { xlContextFactory };
                }
                else
                {
                    parameters = new object[] { xlContextFactory, timeline };
                }
                ((TXLService)Activator.CreateInstance(typeof(TXLService), parameters)).Write(_refreshCellPosition, this._params.GetView(), CommonUIDataService.Instance.GetFieldDefinitions(this._fieldType), dt);
            }
        }

        /// <summary>
        /// Swaps the target position in for one write and then restores the previous one, so the
        /// refresh position stays in place afterwards.
        /// </summary>
        public void WriteExcelDataAt(XLPosition cellPosition, IList<IList<object>> dt = null, DateTime[] timeline = null)
        {
            XLPosition old = _refreshCellPosition;
            _refreshCellPosition = cellPosition;
            WriteExcelData(dt, timeline);
            _refreshCellPosition = old;
        }

        /// <summary>
        /// Only records that disposal happened; the service and parameters are released by DeInit,
        /// not here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                this.disposedValue = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Holds the refresh cell's formula between DoBeforeWriteExcelData and
        /// DoAfterWriteExcelData.
        /// </summary>
        private string mySavedDefFormula;
    }
}
