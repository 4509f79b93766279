/*
 * Describes a forward-curves request as a flat record of enum, scalar, string, list and period
 * fields, and gives a handle-based view that reads the same layout. A new record is filled with
 * defaults in its constructor. Code then reads it through the view, either directly or through
 * IXLTimeSeriesParamsSvcView, whose members are mapped onto this record's fields under different
 * names. The view can also flatten the nested curve list into one plain string array.
 */
namespace DORLABEX.Base
{
    using CU.ShMem;
    using System.Linq;
    using System.Collections.Generic;
    using DORLABEX.Base.Enums;
    using System;

    public class XLForwardCurvesParams : TFlatRecordT<XLForwardCurvesParamsView>, IXLBaseParams
    {
        public TEnum<EAggregation> AggregationType;
        public TScalar<int> AggregationCount;
        public TEnum<EFill> Fill;
        public TEnum<EMergeOption> TimelineMerge;
        public TEnum<ESortDirection> Sort;
        public TStringArray Formulas;
        public TStringArray FormulaDefinitions;
        public TFlatList<TStringArray, TStringArrayView> ForwardCurvesList;
        public TString Title;
        public TString DataAggregationString;
        public TString FullAggregationString;
        public TString RangeString;
        public TString IntradayTimeRange;
        public TScalar<bool> AutomaticRefresh;
        public TString DayOfWeek;
        public TString Months;
        public XLTimeSeriesPeriod StartPeriod;
        public XLTimeSeriesPeriod EndPeriod;
        public TString TimeRangeFromStr;
        public TString TimeRangeToStr;
        public TScalar<int> TimeRangeBars;
        public TScalar<bool> MergeSymbolHeaders;
        public TScalar<bool> ContractRollingRelative;
        public TScalar<int> ContractCount;
        public TString ContractFilter;
        public TString Key;
        public TEnum<EDLCurvesTypeID> CurvesType;
        public TEnum<EBondCurvesAggregation> BondCurvesAggregation;
        /// <summary>
        /// ForwardCurvesList holds a list of string arrays. GetForwardCurvesListAsStringArray joins
        /// its items in order, and the time-series interface exposes it as SymbolFieldsList.
        /// </summary>
        public TFlatList<TStringArray, TStringArrayView> CurveFieldsList;

        /// <summary>
        /// Lets a record be passed wherever a view is expected; the view wraps the record's own
        /// handle. A null record throws NullReferenceException here.
        /// </summary>
        public static implicit operator XLForwardCurvesParamsView(XLForwardCurvesParams p)
            => p.GetView();

        public XLForwardCurvesParams()
            : base((ushort)EUserType.XLForwardCurvesParams)
        {
            // The defaults below are written only after AutoInit, because none of these fields has
            // an initializer of its own.
            AutoInit();

            // initialize defaults
            Fill.Set(EFill.None);
            TimelineMerge.Set(EMergeOption.Calendar);
            Sort.Set(ESortDirection.Descending);
            Title.Set("Forward Curves");
            AggregationType.Set(EAggregation.Day);
            AggregationCount.Set(1);
            DayOfWeek.Set("1234560");
            Months.Set("FGHJKMNQUVXZ");
            // Both periods are relative to today. Only the start period gets a Delta, -1 with unit
            // Y; the end period uses unit D and keeps whatever Delta AutoInit gave it. Bars and
            // Time are set to their type minimums on both periods.
            StartPeriod.Delta.Set(-1);
            StartPeriod.Bars.Set(int.MinValue);
            StartPeriod.Unit.Set("Y");
            StartPeriod.Time.Set(DateTime.MinValue);
            StartPeriod.RangeType.Set(ETimeRangeType.RelativeToToday);
            EndPeriod.Bars.Set(int.MinValue);
            EndPeriod.Unit.Set("D");
            EndPeriod.Time.Set(DateTime.MinValue);
            EndPeriod.RangeType.Set(ETimeRangeType.RelativeToToday);
            Base.Precision.Set(3);
            ContractCount.Set(0);
            // ContractFilter starts with the same twelve-letter string as Months, so a fresh
            // record has both fields identical.
            ContractFilter.Set("FGHJKMNQUVXZ");
            MergeSymbolHeaders.Set(true);
            Base.VerticalAsDefault.Set(true);
            Base.Plot.Set(EPlotDirection.Vertical);
            Base.IsSnapshot.Set(true);
        }

        public override XLForwardCurvesParamsView ConstructView(FlatHandle flatHandle)
            => new XLForwardCurvesParamsView(flatHandle);

        public override XLForwardCurvesParamsView GetView()
            => new XLForwardCurvesParamsView(GetHandle(false));
        /// <summary>
        /// Used when this record sits inside another. It resolves the link at this record's slot
        /// within the record whose handle is given, rather than using this record's own handle.
        /// </summary>
        public XLForwardCurvesParamsView GetRecordItemView(FlatHandle rootHandle)
            => new XLForwardCurvesParamsView(ResolveRecordLinkHandle(rootHandle));
        /// <summary>
        /// The view's Base property and the interface's IsSnapshot mapping both reach the base
        /// parameters through this property on the prototype.
        /// </summary>
        public XLBaseParams Base => myBase;
        XLBaseParams myBase;

        /// <summary>
        /// These are properties with private setters rather than public fields, but the view reads
        /// them the same way as the fields.
        /// </summary>
        public TStringArray CurveList { get; private set; }
        public TStringArray CurveDescriptions { get; private set; }
    }


    /// <summary>
    /// Holds only a handle. Each property resolves the matching prototype field against that handle
    /// on every read, so each access returns a fresh view and nothing is cached.
    /// </summary>
    public struct XLForwardCurvesParamsView : IXLBaseParamsView, IXLTimeSeriesParamsSvcView
    {
        private FlatHandle myHandle;
        private static XLForwardCurvesParams ourRecord;

        public XLForwardCurvesParamsView(FlatHandle flatHandle)
        {
            this.myHandle = flatHandle;
        }

        public XLBaseParamsView Base =>
            ourRecord.Base.GetRecordItemView(myHandle);

        public TEnumView<EAggregation> AggregationType =>
            ourRecord.AggregationType.GetRecordItemView(myHandle);

        public TScalarView<int> AggregationCount =>
            ourRecord.AggregationCount.GetRecordItemView(myHandle);

        public TEnumView<EFill> Fill =>
            ourRecord.Fill.GetRecordItemView(myHandle);

        public TEnumView<EMergeOption> TimelineMerge =>
            ourRecord.TimelineMerge.GetRecordItemView(myHandle);

        public TEnumView<ESortDirection> Sort =>
            ourRecord.Sort.GetRecordItemView(myHandle);

        public TStringArrayView Formulas =>
            ourRecord.Formulas.GetRecordItemView(myHandle);

        public TStringArrayView FormulaDefinitions =>
            ourRecord.FormulaDefinitions.GetRecordItemView(myHandle);

        public TFlatListView<TStringArray, TStringArrayView> ForwardCurvesList =>
            ourRecord.ForwardCurvesList.GetRecordItemView(myHandle);

        public TStringView Title =>
            ourRecord.Title.GetRecordItemView(myHandle);

        public TStringView DataAggregationString =>
            ourRecord.DataAggregationString.GetRecordItemView(myHandle);

        public TStringView FullAggregationString =>
            ourRecord.FullAggregationString.GetRecordItemView(myHandle);

        public TStringView RangeString =>
            ourRecord.RangeString.GetRecordItemView(myHandle);

        public TStringView IntradayTimeRange =>
            ourRecord.IntradayTimeRange.GetRecordItemView(myHandle);

        public TScalarView<bool> AutomaticRefresh =>
            ourRecord.AutomaticRefresh.GetRecordItemView(myHandle);

        public TStringView DayOfWeek =>
            ourRecord.DayOfWeek.GetRecordItemView(myHandle);

        public TStringView Months =>
            ourRecord.Months.GetRecordItemView(myHandle);

        public XLTimeSeriesPeriodView StartPeriod =>
            ourRecord.StartPeriod.GetRecordItemView(myHandle);

        public XLTimeSeriesPeriodView EndPeriod =>
            ourRecord.EndPeriod.GetRecordItemView(myHandle);

        public TStringView TimeRangeFromStr =>
            ourRecord.TimeRangeFromStr.GetRecordItemView(myHandle);

        public TStringView TimeRangeToStr =>
            ourRecord.TimeRangeToStr.GetRecordItemView(myHandle);

        public TScalarView<int> TimeRangeBars =>
            ourRecord.TimeRangeBars.GetRecordItemView(myHandle);

        public TScalarView<bool> MergeSymbolHeaders =>
            ourRecord.MergeSymbolHeaders.GetRecordItemView(myHandle);

        public TScalarView<bool> ContractRollingRelative =>
            ourRecord.ContractRollingRelative.GetRecordItemView(myHandle);

        public TScalarView<int> ContractCount =>
            ourRecord.ContractCount.GetRecordItemView(myHandle);

        public TStringView ContractFilter =>
            ourRecord.ContractFilter.GetRecordItemView(myHandle);

        public TStringView Key =>
            ourRecord.Key.GetRecordItemView(myHandle);

        public TEnumView<EDLCurvesTypeID> CurvesType =>
            ourRecord.CurvesType.GetRecordItemView(myHandle);

        public TEnumView<EBondCurvesAggregation> BondCurvesAggregation =>
            ourRecord.BondCurvesAggregation.GetRecordItemView(myHandle);

        public TStringArrayView CurveList =>
            ourRecord.CurveList.GetRecordItemView(myHandle);

        public TFlatListView<TStringArray, TStringArrayView> CurveFieldsList =>
            ourRecord.CurveFieldsList.GetRecordItemView(myHandle);

        public TStringArrayView CurveDescriptions =>
            ourRecord.CurveDescriptions.GetRecordItemView(myHandle);

        /// <summary>
        /// Concatenates every string of every array in ForwardCurvesList in list order. For arrays
        /// [A, B] and [C] it returns [A, B, C]; an empty list gives an empty array.
        /// </summary>
        public string[] GetForwardCurvesListAsStringArray()
        {
            var list = new List<string>();

            // Reads the property once, since each read of ForwardCurvesList builds a new view from
            // the prototype.
            var listView = ForwardCurvesList;
            for (uint i = 0; i < listView.Count; i++)
            {
                var itemView = listView.GetViewAt(i);
                for (uint j = 0; j < itemView.Count; j++)
                {
                    var item = itemView.GetStringAt(j);
                    list.Add(item);
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Builds the shared prototype once before the first use of the type. Constructing it also
        /// runs the default-setting constructor above.
        /// </summary>
        static XLForwardCurvesParamsView()
        {
            ourRecord = new XLForwardCurvesParams();
        }

        /// <summary>
        /// The explicit interface members map the service's names onto this record. SymbolList is
        /// Formulas, SymbolFieldsList is ForwardCurvesList, Aggregation is AggregationType, and
        /// IsSnapshot comes from Base.
        /// </summary>
        TScalarView<bool> IXLTimeSeriesParamsSvcView.IsSnapshot => Base.IsSnapshot;
        TEnumView<EFill> IXLTimeSeriesParamsSvcView.Fill => Fill;
        TEnumView<EMergeOption> IXLTimeSeriesParamsSvcView.TimelineMerge => TimelineMerge;
        TStringArrayView IXLTimeSeriesParamsSvcView.SymbolList => Formulas;
        TFlatListView<TStringArray, TStringArrayView> IXLTimeSeriesParamsSvcView.SymbolFieldsList => ForwardCurvesList;
        TEnumView<EAggregation> IXLTimeSeriesParamsSvcView.Aggregation => AggregationType;
        TScalarView<int> IXLTimeSeriesParamsSvcView.AggregationCount => AggregationCount;
        TStringView IXLTimeSeriesParamsSvcView.IntradayTimeRange => IntradayTimeRange;
        TStringView IXLTimeSeriesParamsSvcView.DayOfWeek => DayOfWeek;
        TStringView IXLTimeSeriesParamsSvcView.Months => Months;
        XLTimeSeriesPeriodView IXLTimeSeriesParamsSvcView.StartPeriod => StartPeriod;
        XLTimeSeriesPeriodView IXLTimeSeriesParamsSvcView.EndPeriod => EndPeriod;
        /// <summary>
        /// This record has no date-type field, so the interface is given a view over
        /// FlatHandle.Null instead.
        /// </summary>
        TEnumView<ETimeRefType> IXLTimeSeriesParamsSvcView.DateType => new TEnumView<ETimeRefType>(FlatHandle.Null);
        /// <summary>
        /// Callers going through the interface get NotSupportedException; this record offers no
        /// period decoding.
        /// </summary>
        XLTimeSeriesPeriodDecoder IXLTimeSeriesParamsSvcView.DecodePeriod() => throw new NotSupportedException();
    }
}
