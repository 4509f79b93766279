/*
 * Drives a formula-builder request through the shared base manager and turns service replies into
 * rows for WriteToExcelAndCloseView. DoBeforeRetrieveData checks and normalises the formulas and
 * date settings held in _params, which both the table service from ConstructActiveService and the
 * timeline service read. The table path delivers rows to OnReply, which stamps and may reshape
 * them by season. The timeline path, started in RetrieveRealTimeData, delivers only timestamps to
 * onTimelineStatusChanged. Both paths report progress with the joined formula text as the title.
 */
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Channels;
using CU.Core;
using CU.Core.Test;
using CU.Seasonality;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.Enums;
using DORLABEX.Base.FormulaBuilder;
using DORLABEX.Base.TimeSeries;
using DORLABEX.Common;
using XL.Common.Params;
using XL.Services;
using UI.Common.Utility;
using System.Windows;

namespace UI.Managers
{
    public class FormulaBuilderManager : BaseManager<UI.FormulaBuilder.FormulaList, FormulaBuilderXL, XLFormulaBuilderParams, XLFormulaBuilderParamsView, TVarMatrixView>
    {
        /// <summary>
        /// Owned by this manager and reused for each timeline request; Dispose releases it and sets
        /// it to null so a second Dispose skips it.
        /// </summary>
        private TimeSeriesTimelineSvc myTimelineSvc = new TimeSeriesTimelineSvc();

        public FormulaBuilderManager() : base("FormulaDefaultParams.json", UI.Common.Data.FieldType.TimeSeries)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (myTimelineSvc != null)
            {
                myTimelineSvc.Dispose();
                myTimelineSvc = null;
            }

            base.Dispose(disposing);
        }

        protected override INodeSvc ConstructActiveService()
        {
            // Binds OnReply and OnProgressInfo as the reply and progress callbacks of the table
            // service.
            return new FormulaBuilderTableSvc(_params, OnReply, OnProgressInfo);
        }

        protected override void RetrieveRealTimeData()
        {
            // A refresh runs without the progress dialog; only a non-refresh retrieval asks for
            // it.
            if (!_isRefreshMode)
            {
                _showProgresDialog = true;
            }

            // Starts only the timeline service here; its result comes back through
            // onTimelineStatusChanged.
            initTimelineSvc();
        }

        private void OnReply(FormulaBuilderTableSvc service)
        {
            IList<IList<object>> snapshotData = new List<IList<object>>();
            // On error the output is one cell holding the service's error text, with an empty
            // timeline.
            if (service.IsError)
            {
                snapshotData.Add(new List<object> { service.ErrorView.GetString() });
                WriteToExcelAndCloseView(snapshotData, new DateTime[] { });
                return;
            }
            TFormulaBuilderReplyView rpView = service.RpView;
            DateTime[] timeline = new DateTime[rpView.RowCount];
            // Rows are built in reverse key order: row i reads key RowCount - i - 1, so with three
            // rows, rows 0, 1 and 2 take keys 2, 1 and 0, each converted to local time and placed
            // first in its row.
            for (int i = 0; i < rpView.RowCount; i++)
            {
                timeline[i] = rpView.Keys.GetAt((uint) (rpView.RowCount - i - 1)).ToLocalTime();
                List<object> row = new List<object>();
                row.Add(timeline[i]);
                object[] rowData = new object[service.ColumnCount];
                // Data cells follow the timestamp only when GetRowData succeeds; otherwise the row
                // holds just its timestamp, so rows can differ in length.
                if (service.GetRowData(i, rowData, true))
                    row.AddRange(rowData);
                snapshotData.Add(row);
            }

            // Seasonality replaces both the timeline and the rows with the builder's output, and
            // SeasonalityZones is cleared before the new seasons are appended so zones from an
            // earlier run do not remain.
            if (_params.Seasonality.Value && snapshotData.Any())
            {
                var seasons = new CUSeasonalityBuilder();
                seasons.OriginalTimeline = timeline;
                seasons.IsIntraday = _params.AggregationType.Value.IsIntraday();
                // After the reversal above, timeline[0] is the key at the highest index.
                seasons.TopTime = (timeline.Length > 0) ? timeline[0] : DateTime.Now;
                seasons.OriginalSnapshotData = snapshotData;
                seasons.Build();
                timeline = seasons.SeasonalityTimeline;

                _params.SeasonalityZones.Clear();
                _params.SeasonalityZones.AppendRange(seasons.Seasons);

                snapshotData = seasons.SeasonalityData2;
            }
            WriteToExcelAndCloseView(snapshotData, timeline);
        }

        private bool initTimelineSvc()
        {   
            // The parameter object is built from _params and disposed as soon as Init returns.
            using (var timelineSvcParams = ManagersSharedHelper.GetTimeSeriesTimelineSvcParams(_params))
            {  
                myTimelineSvc.Init(timelineSvcParams, onTimelineStatusChanged, onTimelineInfoChanged);
            }
            return myTimelineSvc.IsInitialized;
        }

        private void onTimelineStatusChanged(TimeSeriesTimelineSvc svc)
        {
            // An error is written as one text cell with a one-entry timeline of DateTime.MinValue.
            if (svc.IsError)
            {
                var list = new List<IList<object>>();
                list.Add(new List<object> { svc.ErrorView.GetString() });
                WriteToExcelAndCloseView(list, new[] { DateTime.MinValue });
                return;
            }

            // Status changes before fulfilment are ignored; only a fulfilled request produces
            // output.
            if (!svc.Status.IsFulfilled)
                return;

            // Each entry of the returned array is replaced by its local time; the service is then
            // deinitialised and the timeline is written alone, with no data rows.
            var ts = svc.RpView.GetArray();
            if (ts != null)
            {
                for (int i = 0; i < ts.Length; i++)
                {
                    ts[i] = ts[i].ToLocalTime();
                }
            }

            svc.Deinit();
            WriteToExcelAndCloseView(null, ts);
        }

        private void onTimelineInfoChanged(TimeSeriesTimelineSvc svc)
        {
            // With formulas A and B the title reads "Retrieving timeline for A,B".
            var formulasAsString = string.Join(",", _params.Formulas.GetView().GetStringList());

            var prog = ManagersSharedHelper.ExtractProggressInfo(svc.InfoView);
            var progressText = $@"Received {prog.countOfReceived} of {prog.countOfTotal} for {prog.name}";

            UpdateProgressInfo("Retrieving timeline for " + formulasAsString, progressText, prog.countOfReceived, prog.countOfTotal);
        }

        protected override void DoBeforeRetrieveData()
        {
            // Cleared first so an earlier empty request does not carry over; set again only when
            // the formula list is null.
            _params.Base.EmptySymbolAndField.Value = false;
            
            // A null formula list ends preparation after the message box, skipping date
            // preparation and usage tracking.
            if (_params.Formulas.IsNull)
            {
                MessageBox.Show("Symbol is empty.", "No Data", MessageBoxButton.OK, MessageBoxImage.Hand);
                _params.Base.EmptySymbolAndField.Value = true;
                return;
            }

            
            PrepareDateTimeParamsForService(_params);

            // The formulas are copied out before Clear, then appended back in order, each
            // rewritten by FixFormulaListSeparator; a null array leaves the list empty.
            var split = _params.Formulas.GetView().GetStringArray();
            _params.Formulas.Clear();
            if (split != null)
            {
                for (int i = 0; i < split.Length; i++)
                {
                    _params.Formulas.Append(ManagersSharedHelper.FixFormulaListSeparator(split[i]));
                }
            }

                var inputSymbol = _params.Formulas.GetView().GetStringArray();

            UsageTrackingManager.Enqueue(_params.GetView(), _isRefreshMode);
        }

        /// <summary>
        /// Same progress format as onTimelineInfoChanged, titled for the data retrieval.
        /// </summary>
        public void OnProgressInfo(FormulaBuilderTableSvc service)
        {
            var formulasAsString = string.Join(",", _params.Formulas.GetView().GetStringList());

            var prog = ManagersSharedHelper.ExtractProggressInfo(service.InfoView);
            var progressText = $@"Received {prog.countOfReceived} of {prog.countOfTotal} for {prog.name}";
            
            UpdateProgressInfo("Retrieving data for " + formulasAsString, progressText, prog.countOfReceived, prog.countOfTotal);
        }

        private void PrepareDateTimeParamsForService(XLFormulaBuilderParams parameters)
        {
            ManagersSharedHelper.PrepareDateTimeParamsForService(parameters);
        }

        /// <summary>
        /// Every default is optional and a missing key leaves its parameter unchanged. Enums are
        /// read as integers through Convert.ToInt32, which throws on non-numeric text, as
        /// Convert.ToDateTime does on unparseable times.
        /// </summary>
        protected override void ReadDefaultParams(Dictionary<string, object> values, XLFormulaBuilderParams parameters)
        {
            object o;

            if (values.TryGetValue("Title", out o))
                parameters.Title.Set(o);

            if (values.TryGetValue("Sort", out o))
                parameters.Sort.Set((ESortDirection) Convert.ToInt32(o));

            if (values.TryGetValue("Fill", out o))
                parameters.Fill.Set((EFill)Convert.ToInt32(o));
            
            if (values.TryGetValue("TimelineMerge", out o))
                parameters.TimelineMerge.Set((EMergeOption)Convert.ToInt32(o));

            // The From keys fill StartPeriod and the To keys fill EndPeriod, five fields each.
            if (values.TryGetValue("FromRangeType", out o))
                parameters.StartPeriod.RangeType.Set((ETimeRangeType) Convert.ToInt32(o));

            if (values.TryGetValue("FromTime", out o))
                parameters.StartPeriod.Time.Set(Convert.ToDateTime(o));

            if (values.TryGetValue("FromUnit", out o))
                parameters.StartPeriod.Unit.Set(o);
            
            if (values.TryGetValue("FromDelta", out o))
                parameters.StartPeriod.Delta.Set(Convert.ToInt32(o));

            if (values.TryGetValue("FromBars", out o))
                parameters.StartPeriod.Bars.Set(Convert.ToInt32(o));

            if (values.TryGetValue("ToRangeType", out o))
                parameters.EndPeriod.RangeType.Set((ETimeRangeType) Convert.ToInt32(o));

            if (values.TryGetValue("ToTime", out o))
                parameters.EndPeriod.Time.Set(Convert.ToDateTime(o));

            if (values.TryGetValue("ToUnit", out o))
                parameters.EndPeriod.Unit.Set(o);
            
            if (values.TryGetValue("ToDelta", out o))
                parameters.EndPeriod.Delta.Set(Convert.ToInt32(o));

            if (values.TryGetValue("ToBars", out o))
                parameters.EndPeriod.Bars.Set(Convert.ToInt32(o));
            

            if (values.TryGetValue("AutomaticRefresh", out o))
                parameters.AutomaticRefresh.Set(o);

            if (values.TryGetValue("OutputGranularity", out o))
                parameters.AggregationCount.Set(Convert.ToInt32(o));

            if (values.TryGetValue("Aggregation", out o))
                parameters.AggregationType.Set((EAggregation) Convert.ToInt32(o));

            if (values.TryGetValue("Seasonality", out o))
                parameters.Seasonality.Set(o);

            if (values.TryGetValue("Months", out o))
                parameters.Months.Set(o);

            if (values.TryGetValue("DayOfWeek", out o))
                parameters.DayOfWeek.Set(o);

            if (values.TryGetValue("IntradayTimeRange", out o))
                parameters.IntradayTimeRange.Set(o);
        }

        /// <summary>
        /// Test entry point: TestResultRecord.Current points at dstMatrix while GetResultMatrix
        /// runs and is then cleared; the manager is disposed on exit.
        /// </summary>
        public static bool Execute(ref string statusText, [CanBeNull] TestResultRecord dstMatrix, XLFormulaBuilderParams rq, int toutMs)
        {
            using (var i = new FormulaBuilderManager())
            {
                TestResultRecord.Current = dstMatrix;
                var result = i.GetResultMatrix(ref statusText, dstMatrix, rq, toutMs);
                TestResultRecord.Current = null;
                return result;
            }
        }
    }
}
