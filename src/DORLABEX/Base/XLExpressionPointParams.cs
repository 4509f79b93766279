/*
 * Describes one expression evaluation point: the expression text, an aggregation interval and its
 * count, minutes, a time, a fill mode, a time reference kind and a time-of-day range. The record
 * sets defaults in its constructor. The view struct exposes each item as a typed view read from
 * flat data by handle, through a shared template record.
 */
using System;

using CU.ShMem;

using DORLABEX.Base.Enums;

namespace DORLABEX.Base
{
    public class XLExpressionPointParams : TFlatRecordT<XLExpressionPointParamsView>
    {
        public TString Expression;
        public TEnum<EAggregation> Interval;
        public TScalar<int> IntervalCount;
        public TScalar<int> Minutes;
        public TScalar<DateTime> Time;
        public TEnum<EFill> Fill;
        public TEnum<ETimeRefType> TimeRefType;
        public TString TimeOfDayRange;

        public XLExpressionPointParams()
            : base((ushort)EUserType.XLExpressionPoint)
        {
            AutoInit();

            // With these two defaults a new request covers one interval of one day.
            IntervalCount.Set(1);
            Interval.Set(EAggregation.Day);
            // Captures the local clock at construction, so two records built at different moments
            // carry different times unless the caller overwrites this.
            Time.Set(DateTime.Now);

            // Minutes, Expression and TimeOfDayRange get no explicit default here; whatever
            // AutoInit leaves in them stands until the caller sets them.
            Fill.Set(EFill.None);
            TimeRefType.Set(ETimeRefType.Default);
        }

        public override XLExpressionPointParamsView ConstructView(
                FlatHandle flatHandle)
        {
            return new XLExpressionPointParamsView(flatHandle);
        }

        public override XLExpressionPointParamsView GetView()
        {
            return new XLExpressionPointParamsView(GetHandle(false));
        }
    }

    public struct XLExpressionPointParamsView
    {
        private FlatHandle myHandle;

        /// <summary>
        /// A template record built once per view type; each property asks the matching member for
        /// the item found at this view's handle.
        /// </summary>
        private static XLExpressionPointParams ourRecord;

        public XLExpressionPointParamsView(FlatHandle flatHandle)
        {
            myHandle = flatHandle;
        }

        public TStringView Expression => ourRecord.Expression.GetRecordItemView(myHandle);
        public TEnumView<EAggregation> Interval => ourRecord.Interval.GetRecordItemView(myHandle);
        public TScalarView<int> IntervalCount => ourRecord.IntervalCount.GetRecordItemView(myHandle);
        public TScalarView<int> Minutes => ourRecord.Minutes.GetRecordItemView(myHandle);
        public TScalarView<DateTime> Time => ourRecord.Time.GetRecordItemView(myHandle);
        public TEnumView<EFill> Fill => ourRecord.Fill.GetRecordItemView(myHandle);
        public TEnumView<ETimeRefType> TimeRefType => ourRecord.TimeRefType.GetRecordItemView(myHandle);
        public TStringView TimeOfDayRange => ourRecord.TimeOfDayRange.GetRecordItemView(myHandle);

        static XLExpressionPointParamsView()
        {
            ourRecord = new XLExpressionPointParams();
        }
    }

}
