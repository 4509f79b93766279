/*
 * Defines the flat record for a time-series table over several symbols. It holds a symbol list, a
 * list of field arrays, a snapshot flag, a time range, an aggregation type and count, and a bar
 * count. Its view struct exposes each item over a handle through a static template record. The
 * constructor sets both counts to -1 after AutoInit().
 */
using CU.ShMem;
using DORLABEX.Base.Enums;
using System;

namespace DORLABEX.Base
{
	public class XLVallariaTimeSeriesTableParams : TFlatRecordT<XLVallariaTimeSeriesTableParamsView>
	{
		public TStringArray SymbolList;
		/// <summary>
		/// This is a nested item, a flat list whose elements are string arrays, unlike the single
		/// TStringArray used for FieldList in the column record.
		/// </summary>
		public TFlatList<TStringArray, TStringArrayView> FieldsList;
		public TScalar<bool> IsSnapshot;
		public TScalar<DateTime> RangeStart;
		public TScalar<DateTime> RangeEnd;
		public TEnum<EAggregation> AggregationType;
		public TScalar<int> AggregationCount;
		public TScalar<int> BarCount;

		public XLVallariaTimeSeriesTableParams()
			: base(112)
		{
			AutoInit();
			AggregationCount.Set(-1);
			BarCount.Set(-1);
		}

		public override XLVallariaTimeSeriesTableParamsView ConstructView(FlatHandle flatHandle)
		{
			return new XLVallariaTimeSeriesTableParamsView(flatHandle);
		}

		public override XLVallariaTimeSeriesTableParamsView GetView()
		{
			return new XLVallariaTimeSeriesTableParamsView(GetHandle());
		}
	}

	public struct XLVallariaTimeSeriesTableParamsView
	{
		FlatHandle myHandle;

		static XLVallariaTimeSeriesTableParams ourRecord = new XLVallariaTimeSeriesTableParams();

		public XLVallariaTimeSeriesTableParamsView(FlatHandle flatHandle)
		{
			myHandle = flatHandle;
		}

		public TStringArrayView SymbolList => ourRecord.SymbolList.GetRecordItemView(myHandle);
		/// <summary>
		/// Returns a list view in which each element is itself read as a TStringArrayView.
		/// </summary>
		public TFlatListView<TStringArray, TStringArrayView> FieldsList => ourRecord.FieldsList.GetRecordItemView(myHandle);
		public TScalarView<bool> IsSnapshot => ourRecord.IsSnapshot.GetRecordItemView(myHandle);
		public TScalarView<DateTime> RangeStart => ourRecord.RangeStart.GetRecordItemView(myHandle);
		public TScalarView<DateTime> RangeEnd => ourRecord.RangeEnd.GetRecordItemView(myHandle);
		public TEnumView<EAggregation> AggregationType => ourRecord.AggregationType.GetRecordItemView(myHandle);
		public TScalarView<int> AggregationCount => ourRecord.AggregationCount.GetRecordItemView(myHandle);
		public TScalarView<int> BarCount => ourRecord.BarCount.GetRecordItemView(myHandle);
	}
}
