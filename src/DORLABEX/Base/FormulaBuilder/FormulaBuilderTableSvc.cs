/*
 * Exposes a formula-builder table service's reply as rows of values and as a time axis. Columns
 * are the request's formulas and rows come from the reply view. GetSnapshotValues copies every
 * readable row into its own list. The timeline is read from the reply keys, reversed when asked,
 * and converted to local time only when the request's aggregation is intraday.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CU;
using CU.ShMem;

using DORLABEX.Base.Enums;



namespace DORLABEX.Base.FormulaBuilder
{
	//======================================================================
	// FormulaBuilderTableSvc
	//----------------------------------------------------------------------
	public class FormulaBuilderTableSvc : NodeSvcTT<FormulaBuilderTableSvc, XLFormulaBuilderParams, XLFormulaBuilderParamsView, TFormulaBuilderReplyView, TVarRecordView>
	{
		// static
		//------------------
		public static readonly TSvcType SvcType = new TSvcType((ushort) ProviderKit.ESvcTypeID.FormulaBuilderTable);

		// constructor
		//------------------
		public FormulaBuilderTableSvc() : base(SvcType)
		{
		}

		//------------------
		public FormulaBuilderTableSvc(XLFormulaBuilderParams rq, Action<FormulaBuilderTableSvc> onChanged = null, Action<FormulaBuilderTableSvc> onInfo = null) : base(SvcType, rq, onChanged, onInfo)
		{
		}

		// props
		//------------------
		public TStringArrayView Formulas => RqView.Formulas;

		public bool IsIntradayAggregation
		{
			get
			{
				// The aggregation type may be absent from the request. In that case the answer is
				// false, so GetLocalTimelineValues leaves the keys in UTC.
				if (RqView.AggregationType.NotNull)
				{
					return EAggregationUtil.IsIntraday(RqView.AggregationType.Value);
				}
				return false;
			}
		}

		public int RowCount => RpView.RowCount;

		/// <summary>
		/// There is one column per request formula, so row buffers must hold at least this many
		/// slots.
		/// </summary>
		public int ColumnCount => (int) Formulas.Count;


		// methods
		//------------------
		public bool GetRowData(int rowIndex, object[] rowData)
		{
			// The reply view fills rowData by position using the formula list, and its success
			// flag is passed straight back.
			return RpView.GetRowData(rowIndex, Formulas, rowData);
		}

		//------------------
		public bool GetRowData(int rowIndex, object[] rowData, bool revert)
		{
			if (!revert)
			{
				return GetRowData(rowIndex, rowData);
			}

			// Mirrors the index so rows are read from the end. For example, with RowCount 5, index
			// 0 reads row 4 and index 4 reads row 0.
			int reverseRowIndex = RowCount - 1 - rowIndex;
			return GetRowData(reverseRowIndex, rowData);
		}

		//------------------
		public IList<IList<object>> GetSnapshotValues(bool reverseOrder = false)
		{
			var ret = new List<IList<object>>();

			var rowData = new object[ColumnCount];
			for (int rowIndex = 0; rowIndex < RowCount; ++rowIndex)
			{
				if (!GetRowData(rowIndex, rowData, reverseOrder))
				{
					// Stops at the first row that fails to read. The result can therefore be
					// shorter than RowCount.
					break;
				}

				ret.Add(new List<object>(rowData));
			}

			return ret;
		}

		//------------------
		public DateTime[] GetUtcTimelineValues(bool reverseOrder)
		{
			var ret = RpView.Keys.GetArray();
			// A missing key array becomes an empty one, so callers never receive null.
			if (ret == null)
			{
				ret = new DateTime[0];
			}

			if (reverseOrder)
			{
				// Array.Reverse works in place on the array returned by Keys.GetArray.
				Array.Reverse(ret);
			}

			return ret;
		}

		//------------------
		public DateTime[] GetLocalTimelineValues(bool reverseOrder)
		{
			var timelineValues = GetUtcTimelineValues(reverseOrder);

			// Other aggregations keep the UTC values unchanged.
			if (IsIntradayAggregation)
			{
				for (int i = 0; i < timelineValues.Length; ++i)
				{
					// DateTime.ToLocalTime treats values of Unspecified kind as UTC, so keys that
					// are not marked as UTC are shifted too.
					timelineValues[i] = timelineValues[i].ToLocalTime();
				}
			}

			return timelineValues;
		}
	}
}
