/*
 * Defines data point request settings: title, symbol, field, time type, aggregation interval and
 * count, minutes, a point in time or an index, fill, time-of-day, day and month filters, and a
 * time reference type. The constructor gives a ready default of IntervalCount 1, title Data Point,
 * field Last, a day interval and no fill, with Time set to the moment of construction.
 */
using System;
using DORLABEX.Base.Enums;
using CU.ShMem;

namespace DORLABEX.Base
{
	public class XLDataPointParams : TFlatRecordT<XLDataPointParamsView>, IXLBaseParams
	{
		private XLBaseParams myBase;
		public TString Title;
		public TString Symbol;
		public TString Field;
		public TEnum<EDPTimeType> TimeType;
		public TEnum<EAggregation> Interval;
		public TScalar<int> IntervalCount;
		public TScalar<int> Minutes;
		public TScalar<bool> UsePrecision;
		public TScalar<int> Precision;
		public TScalar<DateTime> Time;
		public TScalar<int> Index;
		public TEnum<EFill> Fill;
		public TString TimeOfDayRange;
		public TString DayFilter;
		public TString MonthFilter;
		public TScalar<bool> IsIntradayBidAsk;
		public TEnum<ETimeRefType> TimeRefType;

		public XLDataPointParams() : base(9)
		{
			AutoInit();
			IntervalCount.Set(1);
			Title.Set("Data Point");
			Field.Set("Last");
			TimeType.Set(EDPTimeType.DateTime);
			Interval.Set(EAggregation.Day);
			// Uses local time at construction, so two records built at different moments get
			// different default times.
			Time.Set(DateTime.Now);
			Fill.Set(EFill.None);
			TimeRefType.Set(ETimeRefType.Default);
			Base.Precision.Set(3);
		}

		public override XLDataPointParamsView ConstructView(FlatHandle flatHandle)
		{
			return new XLDataPointParamsView(flatHandle);
		}

		public override XLDataPointParamsView GetView()
		{
			return new XLDataPointParamsView(GetHandle(false));
		}
		
		public XLBaseParams Base { get { return myBase; } }
	}

}
