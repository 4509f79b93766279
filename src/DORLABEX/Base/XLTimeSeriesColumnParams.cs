/*
 * Defines the parameters for one time-series column as a flat record: a symbol, its field list, a
 * snapshot flag, a date range, a bar count and aggregation settings. A view struct reads each item
 * from a record reached through a FlatHandle, using one shared static instance of the class.
 */
using System;
using DORLABEX.Base.Enums;
using CU.ShMem;

namespace DORLABEX.Base
{
	public class XLTimeSeriesColumnParams : TFlatRecordT<XLTimeSeriesColumnParamsView>
	{
		public TString Symbol;

		public TStringArray FieldList;
		public TScalar<bool> IsSnapshot;
		public TScalar<DateTime> RangeStart, RangeEnd;
		public TScalar<int> BarCount;
		public TEnum<EAggregation> AggregationType;
		public TScalar<int> AggregationCount;

		public XLTimeSeriesColumnParams() : base((ushort)EUserType.XLTimeSeriesColumnParams)
		{
			AutoInit();
			// After AutoInit, RangeStart defaults to DateTime.MinValue and BarCount to -1;
			// RangeEnd, AggregationType and AggregationCount are not set here.
			RangeStart.Set(DateTime.MinValue);
			BarCount.Set(-1);
		}

		public override XLTimeSeriesColumnParamsView ConstructView(FlatHandle flatHandle)
		{
			return new XLTimeSeriesColumnParamsView(flatHandle);
		}

		public override XLTimeSeriesColumnParamsView GetView()
		{
			return new XLTimeSeriesColumnParamsView(GetHandle());
		}
	}

	public struct XLTimeSeriesColumnParamsView
	{
		FlatHandle myHandle;
		/// <summary>
		/// Shared instance whose members build each item's view from myHandle; constructing it runs
		/// the defaults above once.
		/// </summary>
		static XLTimeSeriesColumnParams ourRecord = new XLTimeSeriesColumnParams();

		public XLTimeSeriesColumnParamsView(FlatHandle flatHandle)
		{
			myHandle = flatHandle;
		}

		public TStringView Symbol
		{
			get { return ourRecord.Symbol.GetRecordItemView(myHandle); }
		}

		public TStringArrayView FieldList
		{
			get { return ourRecord.FieldList.GetRecordItemView(myHandle); }
		}

		public TScalarView<bool> IsSnapshot
		{
			get { return ourRecord.IsSnapshot.GetRecordItemView(myHandle); }
		}

		public TScalarView<DateTime> RangeStart
		{
			get { return ourRecord.RangeStart.GetRecordItemView(myHandle); }
		}

		public TScalarView<DateTime> RangeEnd
		{
			get { return ourRecord.RangeEnd.GetRecordItemView(myHandle); }
		}

		public TScalarView<int> BarCount
		{
			get { return ourRecord.BarCount.GetRecordItemView(myHandle); }
		}

		public TEnumView<EAggregation> AggregationType
		{
			get { return ourRecord.AggregationType.GetRecordItemView(myHandle); }
		}

		public TScalarView<int> AggregationCount
		{
			get { return ourRecord.AggregationCount.GetRecordItemView(myHandle); }
		}
	}
}
