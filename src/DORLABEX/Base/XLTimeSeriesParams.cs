/*
 * Defines the parameter record for a time-series request and a view over it that works through a
 * handle. XLTimeSeriesParams owns the field objects and writes default values into them when it is
 * constructed. XLTimeSeriesParamsView is a struct that holds only a FlatHandle; each of its
 * properties asks the matching field of one shared static XLTimeSeriesParams instance for a view
 * at that handle. The record instance therefore serves as the field layout for every view. The two
 * nested XLTimeSeriesPeriod fields give the start and end periods their own sub-views.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using CU.ShMem;
namespace DORLABEX.Base
{
    public class XLTimeSeriesParams : TFlatRecordT<XLTimeSeriesParamsView>,
        IXLBaseParams
    {
        /// <summary>
        /// Backs the Base property. SetDefaults writes several shared settings through Base, so
        /// this must be non-null by the time SetDefaults runs.
        /// </summary>
        private XLBaseParams myBase;

        public override XLTimeSeriesParamsView ConstructView(FlatHandle flatHandle)
        {
            return new XLTimeSeriesParamsView(flatHandle);
        }

        public override XLTimeSeriesParamsView GetView()
        {
            return new XLTimeSeriesParamsView(GetHandle());
        }

        /// <summary>
        /// Resolves recordHandle with ResolveHandle before building the view, whereas ConstructView
        /// wraps the handle it is given as is.
        /// </summary>
        public XLTimeSeriesParamsView GetRecordItemView(FlatHandle recordHandle)
        {
            return ConstructView(ResolveHandle(recordHandle));
        }

        /// <summary>
        /// Lets a record be passed wherever a view is expected. Each conversion calls GetView and
        /// so builds a fresh view struct over the record's handle.
        /// </summary>
        public static implicit operator XLTimeSeriesParamsView(XLTimeSeriesParams p)
        {
            return p.GetView();
        }

        /// <summary>
        /// No field has an initializer in this class, so AutoInit is called first; SetDefaults
        /// calls Set on those fields and must come after it.
        /// </summary>
        public XLTimeSeriesParams() : base(12)
        {
            AutoInit();
            SetDefaults();
        }

        /// <summary>
        ///     Copy defaults from the Excel Add-In.
        /// </summary>

        public void SetDefaults()
        {
            Fill.Set(Enums.EFill.None);
            TimelineMerge.Set(Enums.EMergeOption.Calendar);
            DateType.Set(Enums.ETimeRefType.Default);
            Sort.Set(Enums.ESortDirection.Descending);
            Title.Set("Time Series");
            Aggregation.Set(Enums.EAggregation.Day);
            OutputGranularityAmount.Set(1);
            DayOfWeek.Set("1234560");
            Months.Set("FGHJKMNQUVXZ");
            // Only StartPeriod gets a Delta here: -1, with unit Y. EndPeriod's Delta is left as it
            // is and its unit is D.
            StartPeriod.Delta.Set(-1);
            // Both periods get int.MinValue for Bars and DateTime.MinValue for Time, with
            // RangeType RelativeToToday.
            StartPeriod.Bars.Set(int.MinValue);
            StartPeriod.Unit.Set("Y");
            StartPeriod.Time.Set(DateTime.MinValue);
            StartPeriod.RangeType.Set(Enums.ETimeRangeType.RelativeToToday);
            EndPeriod.Bars.Set(int.MinValue);
            EndPeriod.Unit.Set("D");
            EndPeriod.Time.Set(DateTime.MinValue);
            EndPeriod.RangeType.Set(Enums.ETimeRangeType.RelativeToToday);
            // The lines that go through Base write into the separate XLBaseParams record, not into
            // fields declared in this class.
            Base.Precision.Set(3);
            ShowSymbolDescriptions.Set(true);
            MergeSymbolHeaders.Set(true);
            TimelineOnly.Set(false);
            Base.VerticalAsDefault.Set(true);
            Base.Plot.Set(Enums.EPlotDirection.Vertical);
            Base.IsSnapshot.Set(true);
            Base.UseReference.Set(true);
        }

        /// <inheritdoc />
        public XLBaseParams Base => myBase;

        /// <summary>
        /// Each public field below has a view property of the same name that reads it through the
        /// shared static instance. A new field needs a matching property in XLTimeSeriesParamsView
        /// before it can be read from a view.
        /// </summary>
        public TEnum<Enums.EFill> Fill;
        public TEnum<Enums.EMergeOption> TimelineMerge;
        public TEnum<Enums.ESortDirection> Sort;
        public TStringArray SymbolList;
        public TFlatList<TStringArray, TStringArrayView> SymbolFieldsList;
        public TStringArray SymbolDescriptionList;
        public TScalar<bool> ShowSymbolDescriptions;
        public TScalar<bool> ShowDeliveries;
        public TScalar<bool> ShowSymbols;
        public TScalar<bool> MergeSymbolHeaders;
        public TStringArray Timeline;
        public TString Title;
        public TEnum<Enums.EAggregation> Aggregation;
        public TScalar<int> AggregationCount;
        public TString DataAggregationString;
        public TString FullAggregationString;
        public TString RangeString;
        public TScalar<int> OutputGranularityAmount;
        public TString IntradayTimeRange;
        public TScalar<bool> AutomaticRefresh;
        public TString DayOfWeek;
        public TString Months;
        public TScalar<bool> Seasonality;
        public TStringArray SeasonalityZones;
        public TScalar<int> SeasonalityCount;
        /// <summary>
        /// StartPeriod and EndPeriod are nested records with their own view type, so view reads of
        /// them go through XLTimeSeriesPeriod.GetRecordItemView.
        /// </summary>
        public XLTimeSeriesPeriod StartPeriod;
        public XLTimeSeriesPeriod EndPeriod;
        public TString TimeRangeFromStr;
        public TString TimeRangeToStr;
        public TScalar<int> TimeRangeBars;
        public TEnum<Enums.ETimeRefType> DateType;
        public TStringArray ShowDeliveriesValues;
        public TStringArray ShowSymbolsValues;
        public TScalar<bool> TimelineOnly;
    }

    /// <summary>
    /// Holds nothing but a handle, so copying a view is cheap and every property read goes back to
    /// the data at that handle.
    /// </summary>
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    public struct XLTimeSeriesParamsView : IXLBaseParamsView, IXLTimeSeriesParamsSvcView
    {
        public XLTimeSeriesParamsView(FlatHandle flatHandle)
        {
            myHandle = flatHandle;
        }

        /// <inheritdoc />
        public XLBaseParamsView Base => ourRecord.Base.GetRecordItemView(myHandle);

        /// <inheritdoc />
        public CU.ShMem.TScalarView<bool> IsSnapshot => Base.IsSnapshot;

        public TEnumView<Enums.EFill> Fill => ourRecord.Fill.GetRecordItemView(myHandle);

        public TEnumView<Enums.EMergeOption> TimelineMerge => ourRecord.TimelineMerge.GetRecordItemView(myHandle);

        public TEnumView<Enums.ESortDirection> Sort => ourRecord.Sort.GetRecordItemView(myHandle);

        public TStringArrayView SymbolList => ourRecord.SymbolList.GetRecordItemView(myHandle);

        public TFlatListView<TStringArray, TStringArrayView> SymbolFieldsList =>
            ourRecord.SymbolFieldsList.GetRecordItemView(myHandle);

        public TStringArrayView SymbolDescriptionList => ourRecord.SymbolDescriptionList.GetRecordItemView(myHandle);

        public TScalarView<bool> ShowSymbolDescriptions => ourRecord.ShowSymbolDescriptions.GetRecordItemView(myHandle);

        public TScalarView<bool> ShowDeliveries => ourRecord.ShowDeliveries.GetRecordItemView(myHandle);

        public TScalarView<bool> ShowSymbols => ourRecord.ShowSymbols.GetRecordItemView(myHandle);

        public TScalarView<bool> MergeSymbolHeaders => ourRecord.MergeSymbolHeaders.GetRecordItemView(myHandle);

        public TStringArrayView Timeline => ourRecord.Timeline.GetRecordItemView(myHandle);

        public TStringView Title => ourRecord.Title.GetRecordItemView(myHandle);

        public TEnumView<Enums.EAggregation> Aggregation => ourRecord.Aggregation.GetRecordItemView(myHandle);

        public TScalarView<int> AggregationCount => ourRecord.AggregationCount.GetRecordItemView(myHandle);

        public TStringView DataAggregationString => ourRecord.DataAggregationString.GetRecordItemView(myHandle);

        public TStringView FullAggregationString => ourRecord.FullAggregationString.GetRecordItemView(myHandle);

        public TStringView RangeString => ourRecord.RangeString.GetRecordItemView(myHandle);

        public TScalarView<int> OutputGranularityAmount => ourRecord.OutputGranularityAmount.GetRecordItemView(myHandle);

        public TStringView IntradayTimeRange => ourRecord.IntradayTimeRange.GetRecordItemView(myHandle);

        public TScalarView<bool> AutomaticRefresh => ourRecord.AutomaticRefresh.GetRecordItemView(myHandle);

        public TStringView DayOfWeek => ourRecord.DayOfWeek.GetRecordItemView(myHandle);

        public TStringView Months => ourRecord.Months.GetRecordItemView(myHandle);

        public TScalarView<bool> Seasonality => ourRecord.Seasonality.GetRecordItemView(myHandle);

        public TStringArrayView SeasonalityZones => ourRecord.SeasonalityZones.GetRecordItemView(myHandle);

        public TScalarView<int> SeasonalityCount => ourRecord.SeasonalityCount.GetRecordItemView(myHandle);

        public XLTimeSeriesPeriodView StartPeriod => ourRecord.StartPeriod.GetRecordItemView(myHandle);

        public XLTimeSeriesPeriodView EndPeriod => ourRecord.EndPeriod.GetRecordItemView(myHandle);

        public TStringView TimeRangeFromStr => ourRecord.TimeRangeFromStr.GetRecordItemView(myHandle);

        public TStringView TimeRangeToStr => ourRecord.TimeRangeToStr.GetRecordItemView(myHandle);

        public TScalarView<int> TimeRangeBars => ourRecord.TimeRangeBars.GetRecordItemView(myHandle);

        public TEnumView<Enums.ETimeRefType> DateType => ourRecord.DateType.GetRecordItemView(myHandle);

        public TStringArrayView ShowSymbolsValues => ourRecord.ShowSymbolsValues.GetRecordItemView(myHandle);

        public TStringArrayView ShowDeliveriesValues => ourRecord.ShowDeliveriesValues.GetRecordItemView(myHandle);

        public TScalarView<bool> TimelineOnly => ourRecord.TimelineOnly.GetRecordItemView(myHandle);

        /// <summary>
        /// The decoder receives a copy of this struct, and that copy carries the same handle.
        /// </summary>
        public XLTimeSeriesPeriodDecoder DecodePeriod()
        {
            return new XLTimeSeriesPeriodDecoder(this);
        }

        /// <summary>
        /// True only when Fill equals ShowNA. With the Fill default of None written by SetDefaults,
        /// this is false.
        /// </summary>
        public bool ShowNA => Fill.Value == Enums.EFill.ShowNA;

        public FlatHandle FlatHandle => myHandle;

        /// <summary>
        /// A view over FlatHandle.Null, for callers that need a view value with no record behind
        /// it.
        /// </summary>
        public static XLTimeSeriesParamsView Null => new XLTimeSeriesParamsView(FlatHandle.Null);

        private readonly FlatHandle myHandle;

        /// <summary>
        /// Created once for the struct type; its constructor runs AutoInit and SetDefaults. Here
        /// its field objects are used only for GetRecordItemView lookups at a view's handle.
        /// </summary>
        private static readonly XLTimeSeriesParams ourRecord = new XLTimeSeriesParams();
    }
}
