/*
 * Describes one end of a time range as a small record holding a delta, a unit, a range type, a
 * time and a bar count. The view reads these five values at a handle through a shared static
 * record, as the other parameter views do. XLTimeSeriesPeriodBuilder keeps nullable copies of the
 * same values, so a period can be read from one record or view and written to another, or turned
 * into a new record with Construct.
 */
using System;

using CU.ShMem;
namespace DORLABEX.Base
{
    public class XLTimeSeriesPeriod : TFlatRecordT<XLTimeSeriesPeriodView>
    {
        public override XLTimeSeriesPeriodView ConstructView(FlatHandle flatHandle)
        {
            return new XLTimeSeriesPeriodView(flatHandle);
        }

        public override XLTimeSeriesPeriodView GetView()
        {
            return new XLTimeSeriesPeriodView(GetHandle());
        }

        public XLTimeSeriesPeriodView GetRecordItemView(FlatHandle recordHandle)
        {
            // Resolves recordHandle with ResolveRecordLinkHandle before wrapping it. The
            // time-series view reaches StartPeriod and EndPeriod through this call.
            return new XLTimeSeriesPeriodView(ResolveRecordLinkHandle(recordHandle));
        }

        public XLTimeSeriesPeriod() : base(11)
        {
            AutoInit();
        }
        public TScalar<int> Delta;
        public TString Unit;
        public TEnum<Enums.ETimeRangeType> RangeType;
        public TScalar<DateTime> Time;
        public TScalar<int> Bars;
    }

    public struct XLTimeSeriesPeriodView
    {
        private readonly FlatHandle myHandle;

        public XLTimeSeriesPeriodView(
            FlatHandle flatHandle)
        {
            myHandle = flatHandle;
        }

        public TScalarView<int> Delta => ourRecord.Delta.GetRecordItemView(myHandle);

        public TStringView Unit => ourRecord.Unit.GetRecordItemView(myHandle);

        public TEnumView<Enums.ETimeRangeType> RangeType => ourRecord.RangeType.GetRecordItemView(myHandle);

        public TScalarView<DateTime> Time => ourRecord.Time.GetRecordItemView(myHandle);

        public TScalarView<int> Bars => ourRecord.Bars.GetRecordItemView(myHandle);

        private static readonly XLTimeSeriesPeriod ourRecord = new XLTimeSeriesPeriod();
    }

    public class XLTimeSeriesPeriodBuilder
    {
        public int? Delta;
        public string Unit;
        public Enums.ETimeRangeType? RangeType;
        public DateTime? Time;
        public int? Bars;

        /// <summary>
        /// Resets all five values to null, the same state a new builder starts in.
        /// </summary>
        public void Clear()
        {
            Delta = default;
            Unit = default;
            RangeType = default;
            Time = default;
            Bars = default;
        }

        public void ReadFrom(XLTimeSeriesPeriodView p)
        {
            Delta = p.Delta.NullableValue;
            Unit = p.Unit.Value;
            RangeType = p.RangeType.NullableValue;
            Time = p.Time.NullableValue;
            Bars = p.Bars.NullableValue;
        }

        public void ReadFrom(XLTimeSeriesPeriod p)
        {
            ReadFrom(p.GetView());
        }

        /// <summary>
        /// Writes Delta, Unit, RangeType, Time and Bars.
        /// </summary>
        public void WriteTo(XLTimeSeriesPeriod p)
        {
            // Writes all five values, nulls included, so a builder that has just been cleared
            // passes null to every setter on the target.
            p.Delta.NullableValue = Delta;
            p.Unit.Value = Unit;
            p.RangeType.NullableValue = RangeType;
            p.Time.NullableValue = Time;
            p.Bars.NullableValue = Bars;
        }

        /// <summary>
        /// Builds a new record, whose constructor runs AutoInit, and then copies this builder's
        /// values into it.
        /// </summary>
        public XLTimeSeriesPeriod Construct()
        {
            var p = new XLTimeSeriesPeriod();
            WriteTo(p);
            return p;
        }
    }
}
