/*
 * Defines the flat record for a single time-series cell and a view struct that reads each item
 * from a handle through a static template record. The record holds a symbol, a field, a snapshot
 * flag, an aggregation interval with a count, and a point in time. Of these items, only
 * IntervalCount receives an explicit default.
 */
using CU.ShMem;
using DORLABEX.Base.Enums;
using System;

namespace DORLABEX.Base
{
	public class XLVallariaTimeSeriesCellParams : TFlatRecordT<XLVallariaTimeSeriesCellParamsView>
	{
		public TString Symbol;
		public TString Field;
		public TScalar<bool> IsSnapshot;
		public TEnum<EAggregation> Interval;
		public TScalar<int> IntervalCount;
		public TScalar<DateTime> Time;

		public XLVallariaTimeSeriesCellParams()
			: base(107)
		{
			AutoInit();
			// The count starts at 1, so a caller that sets only Interval leaves IntervalCount at
			// 1.
			IntervalCount.Set(1);
		}

		public override XLVallariaTimeSeriesCellParamsView ConstructView(FlatHandle flatHandle)
		{
			return new XLVallariaTimeSeriesCellParamsView(flatHandle);
		}

		public override XLVallariaTimeSeriesCellParamsView GetView()
		{
			return new XLVallariaTimeSeriesCellParamsView(GetHandle());
		}
	}

	public struct XLVallariaTimeSeriesCellParamsView
	{
		FlatHandle myHandle;

		static XLVallariaTimeSeriesCellParams ourRecord = new XLVallariaTimeSeriesCellParams();

		public XLVallariaTimeSeriesCellParamsView(FlatHandle flatHandle)
		{
			myHandle = flatHandle;
		}

		public TStringView Symbol => ourRecord.Symbol.GetRecordItemView(myHandle);
		public TStringView Field => ourRecord.Field.GetRecordItemView(myHandle);
		public TScalarView<bool> IsSnapshot => ourRecord.IsSnapshot.GetRecordItemView(myHandle);
		public TEnumView<EAggregation> Interval => ourRecord.Interval.GetRecordItemView(myHandle);
		public TScalarView<int> IntervalCount => ourRecord.IntervalCount.GetRecordItemView(myHandle);
		public TScalarView<DateTime> Time => ourRecord.Time.GetRecordItemView(myHandle);
	}
}
