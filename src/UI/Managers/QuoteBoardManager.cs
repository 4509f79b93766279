using CU.Core;
using CU.ShMem;
using CU.WPF;
using DORLABEX.Base;
using DORLABEX.Common;
using fastJSON;
using DradaVo.UsageTracking;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using UI.Common.Controls;
using ProgressWindow = UI.Common.Controls.ProgressWindow;
using UI.Common.Data;
using UI.Common.Services;
using UI.QuoteBoard;
using XL.Common;
using XL.Common.Interfaces;
using XL.Common.Params;
using XL.Services;

namespace UI.Managers
{
    public class QuoteBoardManager : IManager<XLCScreenTableParams>, IDisposable
    {
        private XLCScreenTableParams _params = null;
        private UI.QuoteBoard.QuoteBoard _view = null;
        private Action _refreshDone;
        private ProgressWindow _progressDlg;
        private int _serviceId;
        private bool disposedValue;
        readonly private string _defaultsFileName = "QuoteBoardDefaultParams.json";

        public bool IsRefreshDone { get; private set; }

        protected bool _showProgresDialog;

        public void Execute(Window owner = null)
        {
            if (!QuoteBoardRefresher.Instance.Read(out _params))
            {
                _params = new XLCScreenTableParams();
                LoadDefaultParams();
            }

            _view = new UI.QuoteBoard.QuoteBoard(owner, _params, RetreiveData, CheckingOverlap);
            _view.ShowDialog();

            if (_showProgresDialog)
            {
                ShowProgressDialog();
            }

            QuoteBoardRefresher.Instance.DeAttachView();
            DeInit();
        }

        private void RetreiveData()
        {
            UsageTrackingManager.Enqueue(_params.GetView(), false);

            if (_params.Base.IsSnapshot.Value)
                _showProgresDialog = true;

            _serviceId = QuoteBoardRefresher.Instance.Add(_params,
                CommonUIDataService.Instance.GetFieldDefinitions(FieldType.CScreen));

            try
            {
                _view.Close();
            }
            catch (Exception ex)
            {
#if DEBUG
                DradaVo.Core.Logging.RFLogger.Error(ex);
#endif
            }
        }

        public virtual void Refresh(XLCScreenTableParams xlParams, XLPosition cellPosition, Action refreshDone)
        {
            UsageTrackingManager.Enqueue(xlParams.GetView(), true);

            this._refreshDone = refreshDone;

            _params = xlParams;
            _params.CellAddress.Set(cellPosition.Cell);
            _params.Worksheet.Set(cellPosition.Worksheet);
            _params.WorkbookName.Set(cellPosition.Workbook);

            _serviceId = QuoteBoardRefresher.Instance.Add(_params,
                CommonUIDataService.Instance.GetFieldDefinitions(FieldType.CScreen), cellPosition,
                _params.Base.IsSnapshot.Value ? refreshDone : null);

            if (!_params.Base.IsSnapshot.Value)
            {
                IsRefreshDone = true;
                _refreshDone.Invoke();
                // snapshot refresh will be done from QuoteBoardRefresher
            }
        }

        public void DeInit()
        {
            if (_params == null)
                return;

            if (_params.Base.IsSnapshot.Value)
            {
                if (_serviceId > 0)
                    QuoteBoardRefresher.Instance.QuoteBoardServiceDeInit((uint)_serviceId);

                _params.Release();
            }
        }
        public string CheckingOverlap(int fieldNo)
        {
            if (XL.Common.Helpers.IsInExcelProcess())
            {
                IList<IParamsAndPosition<XLCScreenTableParams>> allParamsList;
                bool result = false;
                using (var app = new XLContextFactory())
                {
                    var helper = new QuoteBoardXL(app);
                    var activeCell = helper.GetActiveCell();
                    result = helper.ReadWorksheet(activeCell.Workbook, activeCell.Worksheet, out allParamsList);

                    if (result && activeCell != null)
                    {
                        var activeColumn = Helpers.GetCellColumn(activeCell.Cell);
                        foreach (var item in allParamsList.Where(x => !string.IsNullOrEmpty(x.Position.Cell) && x.Position.Cell != activeCell.Cell))
                        {
                            var col = Helpers.GetCellColumn(item.Position.Cell);
                            if (col >= activeColumn && col <= activeColumn + fieldNo)
                                return item.Position.Cell;

                            if (activeColumn >= col && activeColumn <= col + item.Params.FieldList.Count)
                                return item.Position.Cell;
                        }
                    }
                }
            }

            return string.Empty;
        }

        protected void ShowProgressDialog()
        {
            if (Helpers.IsInExcelProcess() && XLLink.Application != null)
            {
                _progressDlg = new ProgressWindow(() => { }, "Retrieving data");
                var hwndXl = new WindowInteropHelper(_progressDlg);
                hwndXl.Owner = (IntPtr)XLLink.Application.Hwnd;

                QuoteBoardRefresher.Instance.AttachView(_progressDlg);
                WpfNodeRunner.ShowDialog(_progressDlg);
            }
        }

        private void LoadDefaultParams()
        {
            try
            {
                var txt = DataFile.Read(_defaultsFileName);

                if (!string.IsNullOrWhiteSpace(txt))
                {
                    Dictionary<string, object> dict = JSON.Instance.Parse(txt) as Dictionary<string, object>;

                    object value;

                    if (dict.TryGetValue("Title", out value))
                        _params.Title.Set(value);

                    if (dict.TryGetValue("IsSnapshot", out value))
                        _params.Base.IsSnapshot.Set(value);

                    if (dict.TryGetValue("SortOrder", out value))
                    {
                        _params.SortOrderList.Clear();
                        _params.SortOrderList.Append(value.ToString());
                    }

                    if (dict.TryGetValue("UsePrecision", out value))
                        _params.Base.UsePrecision.Set(value);

                    if (dict.TryGetValue("Precision", out value) && _params.Base.UsePrecision.Value)
                        _params.Base.Precision.Set(Convert.ToInt32(value));
                }

            }
            catch (Exception ex)
            {
#if DEBUG
                DradaVo.Core.Logging.RFLogger.Error(ex);
#endif
            }
        }

        #region IsDisposed Pattern
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }



        public void Dispose()
        {
            // Do not change this code. See the Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion IsDisposed Pattern
    }
}
