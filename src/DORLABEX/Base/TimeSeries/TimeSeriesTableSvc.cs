/*
 * Serves time-series tables built on the same node service base as the time-and-sales service, but
 * without a key column: rows hold only the requested fields. Rows, snapshots and timelines are
 * read from the reply view using the request's symbol and field lists, in forward or reversed
 * order. GetDataView instead assembles a CoreDataView from the reply's table set and the requested
 * fields. TimeSeriesTableSvcLinkBase is a link base typed on the request view and on
 * TTimeSeriesReplyBuilder.
 */
using System;
using System.Collections.Generic;
using CU.Core;
using CU.ShMem;
using DORLABEX.Base.Enums;
using DORLABEX.Base.ProviderKit;

namespace DORLABEX.Base.TimeSeries
{
    public class TimeSeriesTableSvc: NodeSvcTT<TimeSeriesTableSvc, XLTimeSeriesParams,
        XLTimeSeriesParamsView, TTimeSeriesReplyView, TVarRecordView>
    {
        #region static members
        public static readonly TSvcType SvcType = new TSvcType((ushort) 258);
        #endregion
        #region class constructors
        public TimeSeriesTableSvc()
            : base(SvcType)
        {
        }

        public TimeSeriesTableSvc(XLTimeSeriesParams rq,
            Action<TimeSeriesTableSvc> onChanged = null, Action<TimeSeriesTableSvc> onInfo = null)
            : base(SvcType, rq, onChanged, onInfo)
        {
        }
        #endregion
        #region public properties
        public int RowCount  => RpView.RowCount;

        /// <summary>
        /// Only field columns are counted; no key column is added.
        /// </summary>
        public int ColumnCount => TTimeSeriesReplyView.CalcColumnCount(RqView.SymbolList, RqView.SymbolFieldsList);
        #endregion
        #region public methods

        public bool GetRowData(uint rowIndex, object[] rowData)
        {
            var tView = RpView;
            return tView.GetRowData(rowIndex, this.RqView.SymbolList, this.RqView.SymbolFieldsList, rowData);
        }

        public bool GetRowData(uint rowIndex, object[] rowData, bool revert)
        {
            if (!revert) return GetRowData(rowIndex, rowData);
            // Mirrors the row index: with 5 rows, index 1 reads row 3.
            var revertedIndex = (uint) (this.RowCount - 1) - rowIndex;
            return GetRowData(revertedIndex, rowData);;
        }

        public IList<IList<object>> GetSnapshotValues(bool reverseOrder = false)
        {
            var list = new List<IList<object>>();
            // One buffer is reused for every row, and each row is copied into a new list before
            // the next read.
            var rowData = new object[ColumnCount];
            for (int i = 0; i < RowCount; ++i)
            {
                // Stops at the first row that fails to read and returns the rows collected so far.
                if (!GetRowData((uint) i, rowData, reverseOrder))
                    break;
                list.Add(new List<object>(rowData));
            }

            return list;
        }

        public DateTime[] GetUtcTimelineValues(bool reverseOrder)
        {
            var tNativeTime = RpView.Data.Keys.GetArray();
            // A null key array becomes an empty one, so callers always get an array.
            if (tNativeTime == null) tNativeTime = Array.Empty<DateTime>();
            if (reverseOrder)
                Array.Reverse(tNativeTime);
            return tNativeTime;
        }

        public DateTime[] GetLocalTimelineValues(bool reverseOrder)
        {
            var tNativeTime = GetUtcTimelineValues(reverseOrder);
            // Key times are converted to local time only for intraday aggregations. Without an
            // aggregation, or for any other aggregation, the UTC values are returned unchanged.
            if (RqView.Aggregation.NotNull && EAggregationUtil.IsIntraday(RqView.Aggregation.Value))
            {
                for (int i = 0; i < tNativeTime.Length; ++i)
                    tNativeTime[i] = tNativeTime[i].ToLocalTime();
            }
            return tNativeTime;
        }

        void quickTest()
        {
            var tView = GetDataView();
            tView.SetKeys_Union();
            var tMatrix = tView.GetMatrix(false, false);
        }

        /// <summary>
        /// Collects each symbol's field view in request order, so the appended columns line up with
        /// the symbol list. The view's keys are then set to the reply's own key list.
        /// </summary>
        public CoreDataView<DateTime> GetDataView()
        {
            var tView = new CoreDataView<DateTime>();
            var tDataTableSet = (ICoreDataTableSetViewT<DateTime>) RpView.Data;
            var tSymbols = (ICoreArrayViewT<string>) RqView.SymbolList;
            var tFieldsArray = new CoreArray<ICoreArrayViewT<string>>();
            var tFieldsFlatList = RqView.SymbolFieldsList;
            for (uint i = 0; i < tFieldsFlatList.Count; ++i)
            {
                var tFields = tFieldsFlatList.GetViewAt(i);
                tFieldsArray.Append(tFields);
            }
            tView.AppendColumns(tDataTableSet, tSymbols, tFieldsArray);
            tView.SetKeys(RpView.Data.Keys);
            return tView;
        }

        #endregion
        #region private/protected methods
        #endregion
        #region private/protected members
        #endregion
    }

    public class TimeSeriesTableSvcLinkBase : TProviderLinkBase<
        XLTimeSeriesParamsView, TTimeSeriesReplyBuilder, TVarRecord>
    {
        #region public members
        public const string SvcLinkName = "TimeSeriesTableSvcLink";
        #endregion
        #region constructors/destructors
        protected TimeSeriesTableSvcLinkBase(NodeSvcLink link)
            : base(link, SvcLinkName)
        {
        }
        #endregion
        #region public methods
        #endregion
        #region public properties
        #endregion
        #region protected methods
        #endregion
        #region private properties
        #endregion
        #region private/protected members
        #endregion
    }
}
