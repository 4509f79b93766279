/*
 * Drives a time-series request from a dialog or a cell refresh through data retrieval to worksheet
 * output. Execute takes the request from the workbook context, or builds one from defaults and a
 * JSON defaults file. It resolves relative start and end times, then shows the TimeSeries dialog,
 * which calls back into RetrieveData. If retrieval started, a modal progress dialog follows while
 * the snapshot data source works. Completion callbacks hand results to a TimeSeriesXLWriter, mark
 * an optional test result matrix done, and in refresh mode restore the saved cell formula and call
 * the refresh callback; the static Execute runs the same flow synchronously, and SymbolInfoSvc
 * turns a snapshot quote-table reply into per-symbol description, symbol and delivery lists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Dynamic;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using CU.Core;
using CU.Core.Test;
using CU.ShMem;
using CU.WPF;
using DORLABEX.Base;
using DORLABEX.Base.Enums;
using DORLABEX.Base.Quotes;
using DORLABEX.Base.TimeSeries;
using DORLABEX.Common;
using fastJSON;
using XL.Common;
using XL.Common.Interfaces;
using XL.Common.Params;
using XL.Services;
using UI.Common.Data;
using UI.Common.Services;
using UI.Common.Utility;
using UI.TimeSeries;
using Application = System.Windows.Application;
using XLPosition = XL.Common.Params.XLPosition;

namespace UI.Managers
{
    /// <summary>
    /// Every entry point overwrites the request, writer, view and data-source fields, and the
    /// completion callbacks read them later, so one instance carries one request at a time.
    /// </summary>
    public class TimeSeriesManager : IManager<XLTimeSeriesParams>, IDisposable
    {
        /// <summary>
        /// Set by Refresh: the cell being refreshed and the formula it held before output was
        /// written; restoreCellFormula writes the formula back once data arrives.
        /// </summary>
        private XLPosition _refreshCellPosition;
        private string _refreshCellFormula;
        /// <summary>
        /// Set to true only by Refresh and never reset here. It makes getFromCell anchor output at
        /// the refresh cell and makes completion callbacks restore the formula and call
        /// _refreshDone.
        /// </summary>
        protected bool _isRefreshMode;
        /// <summary>
        /// Invoked by a completion callback in refresh mode, after IsRefreshDone is set and the
        /// data source is released.
        /// </summary>
        private Action _refreshDone;

        private const bool USE_TimeSeriesWriter = true;
        /// <summary>
        /// Built anew by initWriter on every RetrieveData call, fed by the completion callbacks and
        /// released only in Dispose.
        /// </summary>
        private TimeSeriesXLWriter myWriter;

        /// <summary>
        /// A user can update default params
        /// by specifying them in the file.
        /// </summary>
        private const string _defaultsFileName = "TimeSeriesDefaultParams.json";

        /// <summary>
        /// The request shared by all paths; replaced by ReadExcelData, Execute's fallback, Refresh
        /// and GetResultMatrix, and its flags are changed around Init by RetrieveRealTimeData.
        /// </summary>
        private XLTimeSeriesParams myRq;

        /// <summary>
        /// The parameter dialog; the retrieval methods close it so that Execute can continue past
        /// ShowDialog.
        /// </summary>
        private TimeSeries.TimeSeries myView;
        /// <summary>
        /// Created only after the parameter dialog returns; OnProgressInfo drops updates until it
        /// is visible.
        /// </summary>
        private TimeSeriesProgress myProgessDlg;

        /// <summary>
        /// Created per retrieval, read by OnAbort and the completion callbacks, and released by
        /// DeInit or Dispose.
        /// </summary>
        private TimeSeriesSnapshotDataSource mySnapshotDataSource;

        /// <summary>
        /// Lets Execute show the progress dialog only when the parameter dialog actually started a
        /// retrieval.
        /// </summary>
        private bool myShouldShowProgressDialog;

        public TimeSeriesManager()
        {
        }

        /// <summary>
        /// Releases both the data source and the writer; DeInit releases only the data source, so
        /// the writer lives until the manager is disposed.
        /// </summary>
        public void Dispose()
        {
            if (mySnapshotDataSource != null)
            {
                mySnapshotDataSource.Dispose();
                mySnapshotDataSource = null;
            }
            if (null != myWriter)
            {
                myWriter.Dispose();
                myWriter = null;
            }
        }

        public void Execute(System.Windows.Window owner = null)
        {
            // Without readable workbook parameters, or outside the host process, a fresh request
            // is filled from the defaults file instead.
            if (!ReadExcelData())
            {
                myRq = new XLTimeSeriesParams();
                LoadDefaultParams();
            }

            // Asks the shared data service for the quote field list before the dialog opens.
            CommonUIDataService.Instance.GetFields(FieldType.Quotes);

            // Turns relative start and end settings into concrete times on the request the dialog
            // will edit.
            PrepareTimeSeries(myRq);
            
            // The dialog gets RetrieveData as its callback; RetrieveData closes this dialog before
            // starting retrieval.
            myView = new TimeSeries.TimeSeries(owner, myRq, RetrieveData);
            
            // Without a WPF owner, the host application's main window handle becomes the native
            // owner, so the modal dialog stays in front of it.
            if (owner == null && XLLink.Application != null)
            {
                var owner1 = new WindowInteropHelper(myView);
                {
                    owner1.Owner = (IntPtr)XLLink.Application.Hwnd;
                }
            }

            // Blocks until the dialog closes, whether by the user or by a retrieval method.
            myView.ShowDialog();

            // True only if RetrieveData ran while the dialog was open; the progress dialog then
            // blocks until a completion callback or OnAbort closes it.
            if (myShouldShowProgressDialog)
            {
                myProgessDlg = new TimeSeriesProgress(OnAbort);
                
                if (owner == null && XLLink.Application != null)
                {
                    var owner1 = new WindowInteropHelper(myProgessDlg);
                    {
                        owner1.Owner = (IntPtr)XLLink.Application.Hwnd;
                    }
                }

                myProgessDlg.ShowDialog();
            }

            // Runs whether or not a progress dialog was shown, releasing the data source but
            // keeping the writer.
            DeInit();
        }

        /// <summary>
        /// Guarded by a null check, so repeated calls after the first do nothing.
        /// </summary>
        public void DeInit()
        {
            if (mySnapshotDataSource != null)
            {
                mySnapshotDataSource.Dispose();
                mySnapshotDataSource = null;
            }
        }

        /// <summary>
        /// Replaces the request's symbols in place with the alias translation, in the order the
        /// service returns them.
        /// </summary>
        private void translateAliasesInRequest(XLTimeSeriesParams rq)
        {
            var symbols = rq.SymbolList.GetView().GetStringList();
            var translated = CommonUIDataService.Instance.GetAliasTranslation(symbols).ToList();
            rq.SymbolList.Clear();
            rq.SymbolList.AppendRange(translated);
        }

        /// <summary>
        /// Re-runs an existing request for a cell without showing any dialog; completion later
        /// calls refreshDone.
        /// </summary>
        public void Refresh(XLTimeSeriesParams rq, XLPosition cellPosition, Action refreshDone)
        {
            _isRefreshMode = true;
            _refreshCellPosition = cellPosition;
            // The formula is captured before output overwrites the cell, so restoreCellFormula can
            // put it back afterwards.
            _refreshCellFormula = XLLink.ReadFormula(cellPosition);
            _refreshDone = refreshDone;

            // Aliases are translated only on this path; the dialog path passes symbols on as read.
            translateAliasesInRequest(rq);

            myRq = rq;
            RetrieveData();
        }

        /// <summary>
        /// Captures the cell and its formula as Refresh does, without switching to refresh mode.
        /// </summary>
        private void saveCellFormula(XLPosition cellPosition)
        {
            _refreshCellPosition = cellPosition;
            _refreshCellFormula = XLLink.ReadFormula(cellPosition);
        }

        /// <summary>
        /// Writes the saved formula back to the saved cell; with clear set, the pair is dropped so
        /// a later call does nothing. Nothing happens when no cell was saved.
        /// </summary>
        private void restoreCellFormula(bool clear)
        {
            if (_refreshCellPosition != null)
            {
                XLLink.WriteFormula(_refreshCellPosition, _refreshCellFormula);
                if (clear)
                {
                    _refreshCellPosition = null;
                    _refreshCellFormula = null;
                }
            }
        }
        
        /// <summary>
        /// Set by a completion callback once a refresh has written its output; never cleared.
        /// </summary>
        public bool IsRefreshDone { get; private set; }


        /// <summary>
        /// Returns one of:
        /// 1. Refresh cell position.
        /// 2. Active Excel cell selection.
        /// 3. A1, when reseting result matrix.
        /// </summary>
        /// <returns></returns>
        private XLEasyCell getFromCell()
        {
            // The checks run in this order, so refresh mode wins over a result matrix, and the
            // active cell is used only for dialog-driven runs.
            if (_isRefreshMode) return new XLEasyCell(_refreshCellPosition);
            if (IsResultMatrix) return new XLEasyCell("A1");
            return XLLinkRange.GetActiveCell().EasyCell;
        }
        
        /// <summary>
        /// Must run after myRq and myResultMatrix are set, because the writer takes a view of the
        /// request and the matrix at construction.
        /// </summary>
        private void initWriter()
        {
            var fromCell = getFromCell();
            var rqView = myRq.GetView();

            myWriter = new TimeSeriesXLWriter(fromCell, rqView, myResultMatrix);            
            myWriter.IsRefreshMode = _isRefreshMode;
        }

        /// <summary>
        /// Shared by the dialog callback, Refresh and GetResultMatrix.
        /// </summary>
        private void RetrieveData()
        {
            // Preprocessing comes first so that usage tracking and the writer's request view both
            // see the processed request.
            TimeSeriesSnapshotDataSource.PreProcessRequest(myRq);

            UsageTrackingManager.Enqueue(myRq.GetView(), _isRefreshMode);
            initWriter();
            myWriter.OnRetrieveData();
            // IsSnapshot chooses between a full value snapshot and the timeline-only path.
            if (myRq.Base.IsSnapshot.Value)
            {
                RetrieveSnapshotData();
            }
            else
            {
                RetrieveRealTimeData();
            }
        }

        /// <summary>
        /// Called from the progress dialog's abort; stops the data source and closes the dialog,
        /// which returns Execute to DeInit.
        /// </summary>
        private void OnAbort()
        {
            mySnapshotDataSource.Deinit();
            if (myProgessDlg != null)
            {
                myProgessDlg.Close();
            }
        }

        /// <summary>
        /// Closes the parameter dialog so Execute goes on to show the progress dialog, then starts
        /// the data source with OnSnapshotDataCompleted and OnProgressInfo as callbacks.
        /// </summary>
        private void RetrieveSnapshotData()
        {
            myShouldShowProgressDialog = true;
            if (myView != null)
            {
                myView.Close();
            }
            mySnapshotDataSource = new TimeSeriesSnapshotDataSource();
            mySnapshotDataSource.Init(myRq, OnSnapshotDataCompleted, OnProgressInfo, true);
        }

        /// <summary>
        /// The progress dialog is closed whatever the outcome; results are written only when the
        /// data source resolved.
        /// </summary>
        private void OnSnapshotDataCompleted()
        {
            if (myProgessDlg != null)
            {
                myProgessDlg.Close();
            }
            if (mySnapshotDataSource.Status.IsResolved)
            {
                // Passing false asks for ascending order here, while the timeline path follows the
                // request's Sort setting.
                var timeline = mySnapshotDataSource.GetTimelineValues(false);
                var values = mySnapshotDataSource.DataView;


                IList<string> description = mySnapshotDataSource.DescriptionList;
                IList<string> delivery = mySnapshotDataSource.DeliveryList;
                IList<string> symbol = mySnapshotDataSource.SymbolList;

                // The writer receives the timeline, values and the three per-symbol header lists
                // in one call.
                myWriter.OnSnapshotDataCompleted(timeline, values, description, delivery, symbol);

                // Marking the matrix complete after writing lets a waiting GetResultMatrix return
                // with the output in place.
                if (IsResultMatrix) onResultMatrixCompleted();

                // In refresh mode the overwritten formula is put back, the flag set and the data
                // source released, and only then is the caller notified.
                if (_isRefreshMode)
                {
                    restoreCellFormula(true);
                    IsRefreshDone = true;
                    DeInit();
                    _refreshDone();
                }
            }
        }

        /// <summary>
        /// Asks the data source for the timeline only. The request reads as a timeline-only
        /// snapshot during Init, and IsSnapshot is switched back to false right after; TimelineOnly
        /// stays set.
        /// </summary>
        private void RetrieveRealTimeData()
        {
            myShouldShowProgressDialog = true;
            if (myView != null)
            {
                myView.Close();
            }
            mySnapshotDataSource = new TimeSeriesSnapshotDataSource();

            myRq.Base.IsSnapshot.Value = true;
            myRq.TimelineOnly.Value = true;

            mySnapshotDataSource.Init(myRq, OnTimelineCompleted, OnProgressInfo, true);

            myRq.Base.IsSnapshot.Value = false;
        }

        /// <summary>
        /// Follows the same steps as OnSnapshotDataCompleted, but hands only the timeline to the
        /// writer.
        /// </summary>
        private void OnTimelineCompleted()
        {
            if (myProgessDlg != null)
            {
                myProgessDlg.Close();
            }
            if (mySnapshotDataSource.Status.IsResolved)
            {
                // A descending Sort in the request asks the data source for a descending timeline.
                var sort = myRq.Sort.Value == ESortDirection.Descending;
                var timeline = mySnapshotDataSource.GetTimelineValues(sort);

                myWriter.OnTimelineCompleted(timeline);

                if (IsResultMatrix) onResultMatrixCompleted();

                if (_isRefreshMode)
                {
                    restoreCellFormula(true);
                    IsRefreshDone = true;
                    
                    DeInit();
                    _refreshDone();
                }
            }
        }

        /// <summary>
        /// Updates are dropped while the progress dialog does not exist or is hidden, as between
        /// the parameter dialog closing and the progress dialog opening.
        /// </summary>
        private void OnProgressInfo(string title, string message, int current, int total)
        {
            if (myProgessDlg != null && myProgessDlg.IsVisible)
            {
                myProgessDlg.SetProgress(title, message, current, total);
            }
        }

        /// <summary>
        /// Writes the timeline and values through TimeSeriesXL with per-symbol field formats,
        /// anchored at the refresh cell; outside the host process it does nothing.
        /// </summary>
        private void WriteExcelData(
            DateTime[] timeline, 
            IList<IList<object>> values
            )
        {
            if (Helpers.IsInExcelProcess())
            {
                var symbols = myRq.GetView().SymbolList.GetStringArray();
                
                var formats = CommonUIDataService.Instance.GetTimeSeriesFieldFormats(symbols);

                var initCell = _refreshCellPosition ?? null;

                using (var factory = new XLContextFactory(XLLink.Application))
                {
                    new TimeSeriesXL(factory, timeline, values
                        ).Write(
                            initCell,
                            myRq.GetView(),
                            formats
                        );
                }

            }
        }

        private void OnSvcChanged(TimeSeriesTableSvc svc)
        {
            var snapshotValues = svc.GetSnapshotValues(false);
        }

        /// <summary>
        /// Resolves relative period settings into absolute times on the request itself, in order:
        /// today-relative start, today-relative end, then relative-to-other.
        /// </summary>
        private void PrepareTimeSeries(XLTimeSeriesParams parameters)
        {
            try
            {
                ManagersSharedHelper.PrepareParameters(parameters);

                // A zero delta with Bars equal to int.MinValue takes the current time unchanged.
                if (parameters.StartPeriod.RangeType.Value == ETimeRangeType.RelativeToToday &&
                    parameters.StartPeriod.Delta.Value == 0 &&
                    parameters.StartPeriod.Bars.Value == int.MinValue)
                {
                    parameters.StartPeriod.Time.Set(DateTime.Now);
                }
                else if (parameters.StartPeriod.RangeType.Value == ETimeRangeType.RelativeToToday)
                {
                    // Unit "B" counts bars: the unit comes from the aggregation and the offset is
                    // minus Bars times the output granularity, at least 1. For example, Bars 10
                    // with granularity 5 goes back 50 units, and granularity 0 goes back 10.
                    // Otherwise Delta applies in the given unit, so "D" with -30 gives 30 days
                    // before now.
                    parameters.StartPeriod.Time.Set(
                        CalculateDateTime(
                            DateTime.Now,
                            parameters.StartPeriod.Unit.Value != "B"
                                ? parameters.StartPeriod.Unit.Value
                                : TTimeRangePeriodUtils.PeriodFromAggregation(parameters.Aggregation.Value),
                            parameters.StartPeriod.Unit.Value != "B"
                                ? parameters.StartPeriod.Delta.Value
                                : -parameters.StartPeriod.Bars.Value * Math.Max(parameters.OutputGranularityAmount.Value, 1)
                            ));
                }

                if (parameters.EndPeriod.RangeType.Value == ETimeRangeType.RelativeToToday &&
                    parameters.EndPeriod.Delta.Value == 0 &&
                    parameters.EndPeriod.Bars.Value == int.MinValue)
                {
                    parameters.EndPeriod.Time.Set(DateTime.Now);
                }
                else if (parameters.EndPeriod.RangeType.Value == ETimeRangeType.RelativeToToday)
                {
                    // For the end, the bar offset is positive, so Bars 3 with granularity 2 moves
                    // 6 units forward.
                    parameters.EndPeriod.Time.Set(
                        CalculateDateTime(
                            DateTime.Now,
                            parameters.EndPeriod.Unit.Value != "B"
                                ? parameters.EndPeriod.Unit.Value
                                : TTimeRangePeriodUtils.PeriodFromAggregation(parameters.Aggregation.Value),
                            parameters.EndPeriod.Unit.Value != "B"
                                ? parameters.EndPeriod.Delta.Value
                                : parameters.EndPeriod.Bars.Value * Math.Max(parameters.OutputGranularityAmount.Value, 1)
                            ));
                }

                // Relative-to-other runs after both today-relative cases, so start is derived from
                // an end time that is already resolved. End is derived from start only when start
                // is not relative-to-other. For example, end now and start "W" with -2 gives start
                // two weeks earlier.
                if (parameters.StartPeriod.RangeType.Value == ETimeRangeType.RelativeToOther)
                {
                    parameters.StartPeriod.Time.Set(
                        CalculateDateTime(
                            parameters.EndPeriod.Time.Value,
                            parameters.StartPeriod.Unit.Value != "B"
                                ? parameters.StartPeriod.Unit.Value
                                : TTimeRangePeriodUtils.PeriodFromAggregation(parameters.Aggregation.Value),
                            parameters.StartPeriod.Unit.Value != "B"
                                ? parameters.StartPeriod.Delta.Value
                                : -parameters.StartPeriod.Bars.Value * Math.Max(parameters.OutputGranularityAmount.Value, 1)
                            ));
                }
                else if (parameters.EndPeriod.RangeType.Value == ETimeRangeType.RelativeToOther)
                {
                    parameters.EndPeriod.Time.Set(
                        CalculateDateTime(
                            parameters.StartPeriod.Time.Value,
                            parameters.EndPeriod.Unit.Value != "B"
                                ? parameters.EndPeriod.Unit.Value
                                : TTimeRangePeriodUtils.PeriodFromAggregation(parameters.Aggregation.Value),
                            parameters.EndPeriod.Unit.Value != "B"
                                ? parameters.EndPeriod.Delta.Value
                                : parameters.EndPeriod.Bars.Value * Math.Max(parameters.OutputGranularityAmount.Value, 1)
                            ));
                }
                // As the last step, AggregationCount is copied from OutputGranularityAmount.
                parameters.AggregationCount.Set(parameters.OutputGranularityAmount.Value);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Unit letters are case-sensitive: "m" means minutes and "M" months. Weeks and quarters
        /// are multiples of days and months, so "Q" with -2 goes back six months. An unknown unit
        /// returns the input unchanged.
        /// </summary>
        private DateTime CalculateDateTime(DateTime dateTime, string unit, int delta)
        {
            switch (unit)
            {
                case "s":
                    return dateTime.AddSeconds(delta);
                case "m":
                    return dateTime.AddMinutes(delta);
                case "h":
                    return dateTime.AddHours(delta);
                case "D":
                    return dateTime.AddDays(delta);
                case "W":
                    return dateTime.AddDays(7*delta);
                case "M":
                    return dateTime.AddMonths(delta);
                case "Q":
                    return dateTime.AddMonths(3*delta);
                case "Y":
                    return dateTime.AddYears(delta);
            }

            return dateTime;
        }

        /// <summary>
        /// Overlays values from the JSON defaults file onto the fresh request; keys missing from
        /// the file keep the request's own values, and empty or whitespace content changes nothing.
        /// </summary>
        private void LoadDefaultParams()
        {
            try
            {
                var json = DataFile.Read(_defaultsFileName);

                if (!string.IsNullOrWhiteSpace(json))
                {
                    // Expects a top-level JSON object; enum settings are stored as integers and
                    // cast to their enum types.
                    var values = JSON.Instance.Parse(json) as Dictionary<string, object>;

                    object value;
                    if (values.TryGetValue("Plot", out value))
                    {
                        myRq.Base.Plot.Set((EPlotDirection) Convert.ToInt32(value));
                    }

                    if (values.TryGetValue("UseReference", out value))
                    {
                        myRq.Base.UseReference.Set(value);
                    }

                    if (values.TryGetValue("ShowNA", out value))
                    {
                        myRq.Base.ShowNA.Set(value);
                    }

                    if (values.TryGetValue("ShowZero", out value))
                    {
                        myRq.Base.ShowZero.Set(value);
                    }

                    if (values.TryGetValue("IsSnapshot", out value))
                    {
                        myRq.Base.IsSnapshot.Set(value);
                    }

                    // The key names differ from the properties here: "OutputCells" sets
                    // OutputCell, and further down "FormatNumbers" sets UsePrecision.
                    if (values.TryGetValue("OutputCells", out value))
                    {
                        myRq.Base.OutputCell.Set(value);
                    }

                    if (values.TryGetValue("ClearArray", out value))
                    {
                        myRq.Base.ClearArray.Set(value);
                    }

                    if (values.TryGetValue("FormatNumbers", out value))
                    {
                        myRq.Base.UsePrecision.Set(value);
                    }

                    if (values.TryGetValue("NumberOfDecimalPlaces", out value))
                    {
                        myRq.Base.Precision.Set(Convert.ToInt32(value));
                    }

                    // Request-level keys outside Base are read by ReadDefaultParams from the same
                    // dictionary.
                    ReadDefaultParams(values, myRq);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Nested period settings use dotted keys such as "StartPeriod.Delta". Dates go through
        /// Convert.ToDateTime and numbers through Convert.ToInt32; other values are passed to Set
        /// as parsed.
        /// </summary>
        private void ReadDefaultParams(Dictionary<string, object> values, XLTimeSeriesParams parameters)
        {
            object value;
            if (values.TryGetValue("Title", out value))
            {
                parameters.Title.Set(value);
            }

            if (values.TryGetValue("Sort", out value))
            {
                parameters.Sort.Set((ESortDirection) Convert.ToInt32(value));
            }

            if (values.TryGetValue("ShowSymbolDescriptions", out value))
            {
                parameters.ShowSymbolDescriptions.Set(value);
            }

            if (values.TryGetValue("ShowDeliveries", out value))
            {
                parameters.ShowDeliveries.Set(value);
            }

            if (values.TryGetValue("ShowSymbols", out value))
            {
                parameters.ShowSymbols.Set(value);
            }

            if (values.TryGetValue("MergeSymbolHeaders", out value))
            {
                parameters.MergeSymbolHeaders.Set(value);
            }

            if (values.TryGetValue("Fill", out value))
            {
                parameters.Fill.Set((EFill) Convert.ToInt32(value));
            }

            if (values.TryGetValue("TimelineMerge", out value))
            {
                parameters.TimelineMerge.Set((EMergeOption) Convert.ToInt32(value));
            }

            if (values.TryGetValue("DateType", out value))
            {
                parameters.DateType.Set((ETimeRefType) Convert.ToInt32(value));
            }

            if (values.TryGetValue("StartPeriod.RangeType", out value))
            {
                parameters.StartPeriod.RangeType.Set((ETimeRangeType) Convert.ToInt32(value));
            }

            if (values.TryGetValue("StartPeriod.Time", out value))
            {
                parameters.StartPeriod.Time.Set(Convert.ToDateTime(value));
            }

            if (values.TryGetValue("StartPeriod.Unit", out value))
            {
                parameters.StartPeriod.Unit.Set(value);
            }

            if (values.TryGetValue("StartPeriod.Delta", out value))
            {
                parameters.StartPeriod.Delta.Set(Convert.ToInt32(value));
            }

            if (values.TryGetValue("StartPeriod.Bars", out value))
            {
                parameters.StartPeriod.Bars.Set(Convert.ToInt32(value));
            }

            if (values.TryGetValue("EndPeriod.RangeType", out value))
            {
                parameters.EndPeriod.RangeType.Set((ETimeRangeType) Convert.ToInt32(value));
            }

            if (values.TryGetValue("EndPeriod.Time", out value))
            {
                parameters.EndPeriod.Time.Set(Convert.ToDateTime(value));
            }

            if (values.TryGetValue("EndPeriod.Unit", out value))
            {
                parameters.EndPeriod.Unit.Set(value);
            }

            if (values.TryGetValue("EndPeriod.Delta", out value))
            {
                parameters.EndPeriod.Delta.Set(Convert.ToInt32(value));
            }

            if (values.TryGetValue("EndPeriod.Bars", out value))
            {
                parameters.EndPeriod.Bars.Set(Convert.ToInt32(value));
            }

            if (values.TryGetValue("AutomaticRefresh", out value))
            {
                parameters.AutomaticRefresh.Set(value);
            }

            // PrepareTimeSeries uses this value as the multiplier for bar counts and as the
            // aggregation count.
            if (values.TryGetValue("OutputGranularityAmount", out value))
            {
                parameters.OutputGranularityAmount.Set(Convert.ToInt32(value));
            }

            if (values.TryGetValue("Aggregation", out value))
            {
                parameters.Aggregation.Set((EAggregation) Convert.ToInt32(value));
            }

            if (values.TryGetValue("Seasonality", out value))
            {
                parameters.Seasonality.Set(value);
            }

            if (values.TryGetValue("Months", out value))
            {
                parameters.Months.Set(value);
            }

            if (values.TryGetValue("DayOfWeek", out value))
            {
                parameters.DayOfWeek.Set(value);
            }

            if (values.TryGetValue("IntradayTimeRange", out value))
            {
                parameters.IntradayTimeRange.Set(value);
            }
        }

        /// <summary>
        /// Returns false outside the host process; otherwise it disposes any previous request
        /// before TimeSeriesXL reads a new one from the workbook context into myRq.
        /// </summary>
        private bool ReadExcelData()
        {
            bool success;

            if (Helpers.IsInExcelProcess())
            {
                using (var factory = new XLContextFactory(XLLink.Application))
                {
                    var reader = new TimeSeriesXL(factory);
                    if (null != myRq) myRq.Dispose();
                    success = reader.Read(null, out myRq);
                }
            }
            else
            {
                return false;
            }
            return success;
        }

        /// <summary>
        /// A non-null result matrix marks a synchronous test run; output is then anchored at A1 and
        /// completion marks the matrix done.
        /// </summary>
        private bool IsResultMatrix { get { return null != myResultMatrix; }}
        private void onResultMatrixCompleted() { myResultMatrix.SetDataCompleted(); }
        private void onResultMatrixRejected() { myResultMatrix.SetError("Rejected"); }
        /// <summary>
        /// Polled by GetResultMatrix through NodeSvcUtil.WaitUntil.
        /// </summary>
        private bool isResultMatrixResolved() { return myResultMatrix.IsCompleted; }
        private TestResultRecord myResultMatrix;

        /// <summary>
        /// Use manager SYNCRONOUSLY by blocking this thread.
        /// </summary>
        /// <param name="statusText"></param>
        /// <param name="dstMatrix"></param>
        /// <param name="rq"></param>
        /// <param name="toutMs"></param>
        /// <returns></returns>
        private bool GetResultMatrix(ref string statusText, TestResultRecord dstMatrix, XLTimeSeriesParams rq, int toutMs)
        {
            myRq = rq;
            myResultMatrix = dstMatrix;
            // Begin runs before retrieval so that the completion callback can mark the matrix
            // done.
            myResultMatrix.Begin();

            RetrieveData();

            // Waits up to toutMs for completion. Completion callbacks mark the matrix only when
            // the data source resolved; on timeout the matrix records the same error text returned
            // to the caller.
            if (!NodeSvcUtil.WaitUntil(isResultMatrixResolved, toutMs))
            {
                statusText = "Timed out";
                myResultMatrix.SetError(statusText);
                return false;
            }

            // A matrix completed with an error reports its own text.
            if (myResultMatrix.IsError)
            {
                statusText = myResultMatrix.ErrorText;
                return false;
            }
            
            statusText = "OK";
            return true;
        }

        /// <summary>
        /// Use manager SYNRONOUSLY.
        /// </summary>
        /// <param name="statusText"></param>
        /// <param name="dstMatrix"></param>
        /// <param name="rq"></param>
        /// <param name="toutMs"></param>
        /// <returns></returns>
        public static bool Execute(ref string statusText, TestResultRecord dstMatrix, XLTimeSeriesParams rq, int toutMs)
        {
            // The manager is disposed after the wait returns, releasing its data source and
            // writer.
            using (var matrix = new TimeSeriesManager())
            {
                return matrix.GetResultMatrix(ref statusText, dstMatrix, rq, toutMs);
            }
        }
    }


    /// <summary>
    ///  Глобальный сервис обеспечивающий одноразовое разрешение
    ///  имен полей для отображения в консоли. SymbolList.
    /// </summary>
    [SuppressMessage("ReSharper", "AccessToDisposedClosure")]
    [SuppressMessage("ReSharper", "PossibleMultipleEnumeration")]
    class SymbolInfoSvc : IDisposable
    {
        /// <summary>
        /// Field names requested from the quote table, also used to look up each reply cell.
        /// </summary>
        private const string DeliveryFieldName = "Delivery";
        private const string SymbolFieldName = "Symbol";
        private const string DescriptionFieldName = "Description";
        private Action myOnResolved;
        private string[] myRqSymbols;
        private string[] myRqFields;
        private readonly List<string> myDescriptionList = new List<string>();
        private readonly List<string> mySymbolList = new List<string>();
        private readonly List<string> myDeliveryList = new List<string>();
        /// <summary>
        /// The constructor replaces this with a service built from the symbol request and bound to
        /// onReply.
        /// </summary>
        private QuoteTableSvc mySvc = new QuoteTableSvc();

        /// <summary>
        /// Fields are requested in the order Delivery (optional), Symbol, Description (optional),
        /// always as a snapshot.
        /// </summary>
        public SymbolInfoSvc(XLTimeSeriesParamsView rqView, Action onResolved)
        {
            myRqSymbols = rqView.SymbolList.GetStringArray();
            
            var fieldList = new List<string>();
            if (rqView.ShowDeliveries.Value) fieldList.Add(DeliveryFieldName);
            fieldList.Add(SymbolFieldName);
            if(rqView.ShowSymbolDescriptions.Value) fieldList.Add(DescriptionFieldName);
            myRqFields = fieldList.ToArray();

            // The parameter object is disposed when the using block ends, after QuoteTableSvc has
            // been built from it.
            using (var rq = new XLQuoteTableParams())
            {
                rq.SymbolList.AppendRange(myRqSymbols);
                rq.FieldList.AppendRange(myRqFields);
                rq.Base.IsSnapshot.Value = true;

                mySvc = new QuoteTableSvc(rq, onReply);
            }

            // onResolved is stored only after the service exists, so any reply delivered during
            // construction fills the lists without notifying. The explicit onReply call then
            // covers a reply that had already resolved.
            myOnResolved = onResolved;
            if (null != myOnResolved) onReply(mySvc);
        }

        public void Dispose()
        {
            // Clearing the callback first means onReply no longer notifies once disposal begins.
            myOnResolved = null;
            if(null != mySvc) mySvc.Dispose();
            mySvc = null;
        }

        public TSvcStatus Status { get { return mySvc.Status; } }
        /// <summary>
        /// Cleared and refilled on each resolved reply, one entry per requested symbol in request
        /// order.
        /// </summary>
        public List<string> DescriptionList { get { return myDescriptionList; } }
        public List<string> SymbolList { get { return mySymbolList; } }
        public List<string> DeliveryList { get { return myDeliveryList; } }

        private void onReply(QuoteTableSvc svc)
        {
            // Replies are ignored until the service reports a resolved status.
            if (!mySvc.Status.IsResolved) return;
            var rp = svc.RpView;

            myDescriptionList.Clear();
            mySymbolList.Clear();
            myDeliveryList.Clear();
            for (int i = 0; i < myRqSymbols.Length; i++)
            {
                var symbol = myRqSymbols[i];

                // An empty description or symbol falls back to the requested symbol; delivery has
                // no fallback and may be empty.
                var description = rp.GetCellVarView(symbol, DescriptionFieldName).GetString();
                if (String.IsNullOrEmpty(description)) description = symbol;
                myDescriptionList.Add(description);

                var symbolValue = rp.GetCellVarView(symbol, SymbolFieldName).GetString();
                if (String.IsNullOrEmpty(symbolValue)) symbolValue = symbol;
                mySymbolList.Add(symbolValue);

                var deliveryD = rp.GetCellVarView(symbol, DeliveryFieldName).GetString();
                myDeliveryList.Add(deliveryD);
            }

            // Notifies only after all three lists are complete for every symbol.
            if (null != myOnResolved) myOnResolved();
        }

    }

}
