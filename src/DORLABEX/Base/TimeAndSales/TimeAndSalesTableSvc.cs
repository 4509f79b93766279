/*
 * Serves time-and-sales tables by reading the reply view against the request's symbol and field
 * lists, always with a local-time key column first. Rows, snapshots as nested lists or as a
 * matrix, and UTC or local timelines can be read in forward or reversed order.
 * TimeAndSalesTableSvcLinkBase is a link base typed on the request view and on
 * TTimeAndSalesReplyBuilder, and it is registered under SvcLinkName.
 */
using System;
using System.Collections.Generic;
using CU.ShMem;
using DORLABEX.Base.ProviderKit;

namespace DORLABEX.Base.TimeAndSales
{
    public class TimeAndSalesTableSvc: NodeSvcTT<TimeAndSalesTableSvc, XLTimeAndSalesParams,
        XLTimeAndSalesParamsView, TTimeAndSalesReplyView, TVarRecordView>
    {
        #region static members
        public static readonly TSvcType SvcType = new TSvcType((ushort) 273);
        /// <summary>
        /// Fixes the time option for every read: the key column is always present and shown in
        /// local time, and ColumnCount includes it.
        /// </summary>
        private const TTimeAndSalesReplyView.ETimeOption RpTimeOption = TTimeAndSalesReplyView.ETimeOption.PrependLocalTime;
        #endregion
        #region class constructors
        public TimeAndSalesTableSvc()
            : base(SvcType)
        {
        }

        public TimeAndSalesTableSvc(XLTimeAndSalesParams rq,
            Action<TimeAndSalesTableSvc> onChanged = null, Action<TimeAndSalesTableSvc> onInfo = null)
            : base(SvcType, rq, onChanged, onInfo)
        {
        }
        #endregion
        #region public properties
        public int RowCount  => RpView.RowCount;

        /// <summary>
        /// Counts one column per requested field, plus one for the key column.
        /// </summary>
        public int ColumnCount => TTimeAndSalesReplyView.CalcColumnCount(RpTimeOption,
            RqView.SymbolList, RqView.SymbolFieldsList);
        #endregion
        #region public methods

        public bool GetRowData(uint rowIndex, object[] rowData)
        {
            var tView = RpView;
            return tView.GetRowData(RpTimeOption, rowIndex, this.RqView.SymbolList, this.RqView.SymbolFieldsList, rowData);
        }

        public bool GetRowData(uint rowIndex, object[] rowData, bool revert)
        {
            if (!revert) return GetRowData(rowIndex, rowData);
            // Counts the row from the end: with 10 rows, index 0 reads row 9 and index 9 reads row
            // 0.
            var revertedIndex = (uint) (this.RowCount - 1) - rowIndex;
            return GetRowData(revertedIndex, rowData);
        }

        public IList<IList<object>> GetSnapshotValues(bool reverseOrder)
        {
            var list = new List<IList<object>>();
            // One buffer is reused for every row, and each row is copied into a new list before
            // the next read overwrites it.
            var rowData = new object[ColumnCount];
            for (int i = 0; i < RowCount; ++i)
            {
                // Stops at the first row that fails to read and returns the rows gathered so far.
                if (!GetRowData((uint) i, rowData, reverseOrder))
                    break;
                list.Add(new List<object>(rowData));
            }

            return list;
        }

        /// <summary>
        /// The matrix is built in reverse row order when reverseOrder is set, with empty strings for
        /// missing cells.
        /// </summary>
        public object[,] GetSnapshotMatrix(bool reverseOrder)
        {
            var rqView = RqView;
            var rpView = RpView;
            return rpView.GetDataMatrix(
                new TTimeAndSalesReplyView.TOptions()
                {
                    ReverseOrder = reverseOrder,
                    NullValue = String.Empty,
                    TimeOption = RpTimeOption
                },
                rqView.SymbolList, rqView.SymbolFieldsList);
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
            // Converts the values in place in the array returned by GetUtcTimelineValues, after
            // any reversal.
            for (int i = 0; i < tNativeTime.Length; ++i)
                tNativeTime[i] = tNativeTime[i].ToLocalTime();
            return tNativeTime;
        }
        #endregion
        #region private/protected methods
        #endregion
        #region private/protected members
        #endregion
    }

    public class TimeAndSalesTableSvcLinkBase : TProviderLinkBase<
        XLTimeAndSalesParamsView, TTimeAndSalesReplyBuilder, TVarRecord>
    {
        #region public members
        public const string SvcLinkName = "TimeAndSalesTableSvcLink";
        #endregion
        #region constructors/destructors
        protected TimeAndSalesTableSvcLinkBase(NodeSvcLink link)
            : base(link, SvcLinkName)
        {
        }
        #endregion
        #region public methods
        public override void FlushReply()
        {
            base.FlushReply();
        }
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
