/*
 * Defines a read-only view over a data-point parameter record: a FlatHandle plus one shared
 * template record whose fields read their items at that handle. Besides the common base part, it
 * exposes the field and symbol and a set of time selection values: type, interval, interval count,
 * minutes, a fixed time and an index. It also exposes fill and time-reference settings, text
 * filters for time of day, day and month, and a bid/ask flag.
 */
using CU.ShMem;
using DORLABEX.Base.Enums;
using System;

namespace DORLABEX.Base
{
    public struct XLDataPointParamsView : IXLBaseParamsView
    {
        /// <summary>
        /// The handle is readonly, so a view stays bound to the handle it was constructed with.
        /// </summary>
        readonly FlatHandle myHandle;
        static readonly XLDataPointParams ourRecord = new XLDataPointParams();

        public XLDataPointParamsView(FlatHandle flatHandle)
        {
            myHandle = flatHandle;
        }

        public XLBaseParamsView Base => ourRecord.Base.GetRecordItemView(myHandle);
        public TStringView Title => ourRecord.Title.GetRecordItemView(myHandle);

        public TStringView Field => ourRecord.Field.GetRecordItemView(myHandle);
        /// <summary>
        /// This Precision and its UsePrecision flag belong to the data-point record itself and are
        /// read separately from Base.Precision.
        /// </summary>
        public TScalarView<int> Precision => ourRecord.Precision.GetRecordItemView(myHandle);

        public TScalarView<bool> UsePrecision => ourRecord.UsePrecision.GetRecordItemView(myHandle);

        public TStringView Symbol => ourRecord.Symbol.GetRecordItemView(myHandle);

        public TEnumView<EDPTimeType> TimeType => ourRecord.TimeType.GetRecordItemView(myHandle);

        public TEnumView<EAggregation> Interval => ourRecord.Interval.GetRecordItemView(myHandle);

        public TScalarView<int> IntervalCount => ourRecord.IntervalCount.GetRecordItemView(myHandle);

        public TScalarView<int> Minutes => ourRecord.Minutes.GetRecordItemView(myHandle);

        public TScalarView<DateTime> Time => ourRecord.Time.GetRecordItemView(myHandle);

        public TScalarView<int> Index => ourRecord.Index.GetRecordItemView(myHandle);

        public TEnumView<EFill> Fill => ourRecord.Fill.GetRecordItemView(myHandle);

        public TEnumView<ETimeRefType> TimeRefType => ourRecord.TimeRefType.GetRecordItemView(myHandle);

        public TStringView TimeOfDayRange => ourRecord.TimeOfDayRange.GetRecordItemView(myHandle);

        public TStringView DayFilter => ourRecord.DayFilter.GetRecordItemView(myHandle);

        public TStringView MonthFilter => ourRecord.MonthFilter.GetRecordItemView(myHandle);

        public TScalarView<bool> IsIntradayBidAsk => ourRecord.IsIntradayBidAsk.GetRecordItemView(myHandle);
    }
}
