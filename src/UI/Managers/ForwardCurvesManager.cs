/*
 * Drives forward-curve retrieval for the sheet through two table service requests that share
 * _params. RetrieveRealTimeData sets IsSnapshot and starts a ForwardCurvesTableSvc whose reply
 * goes to OnTimelineReply, which clears the flag, rebuilds ForwardCurvesList and writes only the
 * timeline. The active service from ConstructActiveService answers OnSnapshotReply, which rebuilds
 * the same list and writes rows with their timeline. Both services report progress through
 * OnSnapshotProgressInfo, and the aggregation type decides in both replies whether keys are
 * converted to local time. ReadDefaultParams copies known keys from a defaults dictionary, and
 * Execute runs a one-off timed retrieval for tests.
 */
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Linq;
using CU.Core;
using CU.Core.Test;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.Enums;
using DORLABEX.Base.ForwardCurves;
using DORLABEX.Common;
using UI.Common.Data;
using UI.Common.Utility;
using UI.ForwardCurves;
using XL.Common.Params;
using XL.Services;


namespace UI.Managers
{
    /// <summary>
    /// Fetches forward price curves in two steps: a timeline request, then the data table.
    /// </summary>
    public class ForwardCurvesManager : BaseManager<ForwardCurvesList, ForwardCurvesXL, XLForwardCurvesParams, XLForwardCurvesParamsView, TVarMatrixView>
    {
        public ForwardCurvesManager() : base("CurvesDefaultParams.json", FieldType.TimeSeries)
        {
        }

        protected override INodeSvc ConstructActiveService()
        {
            // Only the forward-curves type gets an active service; any other type returns null.
            return ((_params.CurvesType.Value == EDLCurvesTypeID.FC)) ?
                new ForwardCurvesTableSvc(_params, OnSnapshotReply, OnSnapshotProgressInfo) :
                null;
        }

        protected override void RetrieveRealTimeData()
        {
            // This check runs here, not in DoBeforeRetrieveData, so an empty formula list stops
            // retrieval before the timeline request is made.
            if (_params.Formulas.Count < 1)
            {
                // The message box blocks until dismissed, and the empty flag set next stays true
                // until DoBeforeRetrieveData clears it again.
                System.Windows.MessageBox.Show("Symbol is empty.", "No Data", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                _params.Base.EmptySymbolAndField.Value = true;
                return;
            }

            if (!_isRefreshMode)
            {
                _showProgresDialog = true;
            }

            // timeline
            _params.Base.IsSnapshot.Value = true;
            // The service is built while IsSnapshot is true; its reply goes to OnTimelineReply
            // instead of OnSnapshotReply, while progress shares the snapshot handler.
            var usedService = new ForwardCurvesTableSvc(_params, OnTimelineReply, OnSnapshotProgressInfo);
            // The service ID is recorded so the base class can track this extra request alongside
            // the active service.
            _otherUsedServices.Add(usedService.ID);
        }


        public override void Refresh(XLForwardCurvesParams xlParams, XLPosition cellPosition, Action refreshDone)
        {
            // Other curve types finish the refresh at once, so the caller's callback still runs.
            if (xlParams.CurvesType.Value != EDLCurvesTypeID.FC)
            {
                Node.Instance.Invoke(refreshDone, null);
                return;
            }
            base.Refresh(xlParams, cellPosition, refreshDone);
        }

        private void OnTimelineReply(ForwardCurvesTableSvc service)
        {
            // Cleared before the error check, so a failed timeline request also leaves the
            // parameters out of snapshot mode.
            _params.Base.IsSnapshot.Value = false;

            if (service.IsError)
            {
                // On error only a single DateTime.MinValue timeline entry is written; the null
                // data argument carries no error text, unlike the error path in OnSnapshotReply.
                WriteToExcelAndCloseView(null, new[] { DateTime.MinValue });
                return;
            }

            var replyView = service.RpView;
            // The curve list is rebuilt from the reply each time, with each formula array copied
            // into a new TStringArray.
            _params.ForwardCurvesList.RemoveAll();
            // Each curve in the reply becomes one ForwardCurvesList entry; with two curves of
            // three formulas each, the list ends with two TStringArray entries of three strings.
            for (uint x = 0; x < replyView.FormulasPerCurve.Count; x++)
            {
                var left = replyView.FormulasPerCurve.GetViewAt(x);

                var right = new TStringArray();
                right.AppendRange(left.GetStringArray());

                _params.ForwardCurvesList.Append(right);
            }

            var timeline = new DateTime[replyView.RowCount];
            // Keys are reversed here as in the snapshot reply, so the timeline written now lines
            // up with the later data rows.
            for (int i = 0; i < replyView.RowCount; i++)
            {
                // With RowCount 3, timeline[0] takes key 2 and timeline[2] takes key 0; only
                // minute, hour and second aggregation convert the key to local time.
                timeline[i] = (_params.AggregationType.Value == EAggregation.Minute ||
                               _params.AggregationType.Value == EAggregation.Hour ||
                               _params.AggregationType.Value == EAggregation.Second)
                    ? replyView.Keys.GetAt((uint)(replyView.RowCount - i - 1)).ToLocalTime()
                    : replyView.Keys.GetAt((uint)(replyView.RowCount - i - 1));
            }

            // Null data means only the timeline is written here; the data rows are written by
            // OnSnapshotReply.
            WriteToExcelAndCloseView(null, timeline);

        }

        private void OnSnapshotReply(ForwardCurvesTableSvc service)
        {
            IList<IList<object>> snapshotData = new List<IList<object>>();
            // On error the sheet gets one cell with the error text beside a single
            // DateTime.MinValue timeline entry.
            if (service.IsError)
            {
                snapshotData.Add(new List<object> { service.ErrorView.GetString() });
                WriteToExcelAndCloseView(snapshotData, new[] { DateTime.MinValue });
                return;
            }

            var replyView = service.RpView;
            // Same rebuild as in OnTimelineReply, so whichever of the two replies is handled last
            // decides the contents of ForwardCurvesList.
            _params.ForwardCurvesList.RemoveAll();
            for (uint x = 0; x < replyView.FormulasPerCurve.Count; x++)
            {
                var left = replyView.FormulasPerCurve.GetViewAt(x);

                var right = new TStringArray();
                right.AppendRange(left.GetStringArray());

                _params.ForwardCurvesList.Append(right);
            }

            var timeline = new DateTime[replyView.RowCount];

            // Only intraday aggregations are converted to local time; daily and coarser keys are
            // written unchanged so that their dates are not shifted.
            var needToConvertIntradayKeys = (_params.AggregationType.Value == EAggregation.Minute ||
                                             _params.AggregationType.Value == EAggregation.Hour ||
                                             _params.AggregationType.Value == EAggregation.Second);

            // Row i is paired with timeline[i], and both use the same reversed key index.
            for (int i = 0; i < replyView.RowCount; i++)
            {
                timeline[i] = needToConvertIntradayKeys
                    ? replyView.Keys.GetAt((uint) (replyView.RowCount - i - 1)).ToLocalTime()
                    : replyView.Keys.GetAt((uint) (replyView.RowCount - i - 1));

                List<object> row = new List<object>();
                // rowData has ColumnCount slots; when the read succeeds, all of them are appended,
                // including any left null.
                object[] rowData = new object[service.ColumnCount];

                // Unlike the formula rows, these rows carry no timestamp column; a failed read
                // leaves an empty row.
                if (service.GetRowData(i, rowData, true))
                    row.AddRange(rowData);
                // Every row index adds one row, even an empty one, so snapshotData and timeline
                // keep the same length.
                snapshotData.Add(row);
            }

            WriteToExcelAndCloseView(snapshotData, timeline);
        }

        protected override void DoBeforeRetrieveData()
        {
            // Reset on each run so that a flag set by the empty-list check in RetrieveRealTimeData
            // does not carry over.
            _params.Base.EmptySymbolAndField.Value = false;

            // No formula check or separator rewrite happens here, so dates are prepared and usage
            // is logged whatever the formula list holds.
            ManagersSharedHelper.PrepareDateTimeParamsForService(_params);
            
            UsageTrackingManager.Enqueue(_params.GetView(), _isRefreshMode);
        }

        public void OnSnapshotProgressInfo(ForwardCurvesTableSvc service)
        {
            // Both the timeline and the snapshot service report through this handler, so the
            // header names the formulas whichever request is running.
            var formulasAsString = string.Join(",", _params.Formulas.GetView().GetStringList());

            var prog = ManagersSharedHelper.ExtractProggressInfo(service.InfoView);
            // A negative received count means the name field holds a status message and is shown
            // as it is.
            string progressText = prog.countOfReceived < 0 ? prog.name : "Receiving data for " + prog.name;

            UpdateProgressInfo("Retrieving data for " + formulasAsString, progressText, prog.countOfReceived, prog.countOfTotal);
        }

        /// <summary>
        /// Only keys present in values are applied, and each missing key leaves its parameter
        /// unchanged. Integer settings go through Convert.ToInt32 and are cast straight to their
        /// enums with no range check, so an unknown number becomes an undefined enum value.
        /// </summary>
        protected override void ReadDefaultParams(Dictionary<string, object> values, XLForwardCurvesParams parameters)
        {
            object o;

            if (values.TryGetValue("Title", out o))
                parameters.Title.Set(o);

            if (values.TryGetValue("Sort", out o))
                parameters.Sort.Set((ESortDirection)Convert.ToInt32(o));

            if (values.TryGetValue("Fill", out o))
                parameters.Fill.Set((EFill)Convert.ToInt32(o));

            if (values.TryGetValue("TimelineMerge", out o))
                parameters.TimelineMerge.Set((EMergeOption)Convert.ToInt32(o));

            if (values.TryGetValue("FromRangeType", out o))
                parameters.StartPeriod.RangeType.Set((ETimeRangeType)Convert.ToInt32(o));

            if (values.TryGetValue("FromTime", out o))
                parameters.StartPeriod.Time.Set(Convert.ToDateTime(o));

            if (values.TryGetValue("FromUnit", out o))
                parameters.StartPeriod.Unit.Set(o);

            if (values.TryGetValue("FromDelta", out o))
                parameters.StartPeriod.Delta.Set(Convert.ToInt32(o));

            if (values.TryGetValue("FromBars", out o))
                parameters.StartPeriod.Bars.Set(Convert.ToInt32(o));

            if (values.TryGetValue("ToRangeType", out o))
                parameters.EndPeriod.RangeType.Set((ETimeRangeType)Convert.ToInt32(o));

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
                parameters.AggregationType.Set((EAggregation)Convert.ToInt32(o));


            if (values.TryGetValue("Months", out o))
                parameters.Months.Set(o);

            if (values.TryGetValue("DayOfWeek", out o))
                parameters.DayOfWeek.Set(o);

            if (values.TryGetValue("IntradayTimeRange", out o))
                parameters.IntradayTimeRange.Set(o);

            // MergeSymbolHeaders and the contract keys below are read only by this manager;
            // ContractCount is converted to int while the other two are passed as read.
            if (values.TryGetValue("MergeSymbolHeaders", out o))
                parameters.MergeSymbolHeaders.Set(o);


            if (values.TryGetValue("ContractFilter", out o))
                parameters.ContractFilter.Set(o);

            if (values.TryGetValue("ContractCount", out o))
                parameters.ContractCount.Set(Convert.ToInt32(o));

            if (values.TryGetValue("ContractRollingRelative", out o))
                parameters.ContractRollingRelative.Set(o);
            
        }

        /// <summary>
        /// TestResultRecord.Current holds dstMatrix for the length of the call; if GetResultMatrix
        /// throws, the reset is skipped, though the using block still disposes the manager.
        /// </summary>
        public static bool Execute(ref string statusText, [CanBeNull] TestResultRecord dstMatrix, XLForwardCurvesParams rq, int toutMs)
        {
            using (var i = new ForwardCurvesManager())
            {
                TestResultRecord.Current = dstMatrix;
                var result = i.GetResultMatrix(ref statusText, dstMatrix, rq, toutMs);
                TestResultRecord.Current = null;

                return result;
            }
        }
    }

}
