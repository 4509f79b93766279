/*
 * Defines the flat record for one symbol's time-series column. It holds a field list, a snapshot
 * flag, a start and end time, an aggregation type with its count, and a bar count. A view struct
 * reads each item from a handle through a static template record, and the constructor seeds both
 * counts after AutoInit().
 */
using CU.ShMem;
using DORLABEX.Base.Enums;
using System;

namespace DORLABEX.Base
{
	public class XLVallariaTimeSeriesColumnParams : TFlatRecordT<XLVallariaTimeSeriesColumnParamsView>
	{
		public TString Symbol;
		public TStringArray FieldList;
		public TScalar<bool> IsSnapshot;
		public TScalar<DateTime> RangeStart;
		public TScalar<DateTime> RangeEnd;
		public TEnum<EAggregation> AggregationType;
		public TScalar<int> AggregationCount;
		public TScalar<int> BarCount;

		public XLVallariaTimeSeriesColumnParams()
			: base(108)
		{
			AutoInit();
			// Both counts start at -1 here, unlike IntervalCount in the cell record, which starts
			// at 1.
			AggregationCount.Set(-1);
			BarCount.Set(-1);
		}

		public override XLVallariaTimeSeriesColumnParamsView ConstructView(FlatHandle flatHandle)
		{
			return new XLVallariaTimeSeriesColumnParamsView(flatHandle);
		}

		public override XLVallariaTimeSeriesColumnParamsView GetView()
		{
			return new XLVallariaTimeSeriesColumnParamsView(GetHandle());
		}
	}

	public struct XLVallariaTimeSeriesColumnParamsView
	{
		FlatHandle myHandle;

		static XLVallariaTimeSeriesColumnParams ourRecord = new XLVallariaTimeSeriesColumnParams();

		public XLVallariaTimeSeriesColumnParamsView(FlatHandle flatHandle)
		{
			myHandle = flatHandle;
		}

		/// <summary>
		/// Each property call builds a fresh typed view over the same handle, and nothing is cached
		/// in the struct.
		/// </summary>
		public TStringView Symbol => ourRecord.Symbol.GetRecordItemView(myHandle);
		public TStringArrayView FieldList => ourRecord.FieldList.GetRecordItemView(myHandle);
		public TScalarView<bool> IsSnapshot => ourRecord.IsSnapshot.GetRecordItemView(myHandle);
		public TScalarView<DateTime> RangeStart => ourRecord.RangeStart.GetRecordItemView(myHandle);
		public TScalarView<DateTime> RangeEnd => ourRecord.RangeEnd.GetRecordItemView(myHandle);
		public TEnumView<EAggregation> AggregationType => ourRecord.AggregationType.GetRecordItemView(myHandle);
		public TScalarView<int> AggregationCount => ourRecord.AggregationCount.GetRecordItemView(myHandle);
		public TScalarView<int> BarCount => ourRecord.BarCount.GetRecordItemView(myHandle);
	}
}
