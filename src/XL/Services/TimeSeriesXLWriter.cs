/*
 * Lays out a time-series request on a sheet. It writes symbol and field header cells, an ICESeries
 * root formula built from the request, a timeline, and then either pasted snapshot values or
 * per-cell ICEHistory formulas for live use. The constructor copies the request view's settings
 * into fields. In seasonality mode it also picks a seasonality builder and leaves the symbol/field
 * layout and the Aligner (which maps items to cells) unset until SetTimeline receives the
 * timeline. Small sub-writer classes each bind one writing step to the owning writer, and the
 * On... callbacks run them in order: clear, headers and root formula, symbol info, timeline, data,
 * then number formats. Rule classes decide which optional formula arguments are emitted, so
 * settings equal to their defaults stay out of the formula.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CU;
using CU.Core;
using CU.Core.Test;
using CU.Seasonality;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.Enums;
using UI.Common.Services;
using XL.Common;
using XL.Common.Interfaces;

namespace XL.Services;

/// <summary>
/// The request view's FlatHandle gets AddRef in the constructor and Release in Dispose, so each
/// writer instance must be disposed exactly once to keep that count balanced.
/// </summary>
public class TimeSeriesXLWriter : BaseXLWriter<XLTimeSeriesParamsView>
{
    private const bool IsSnapshotDefault = true;
    private const bool IsSnapshotFixed = false;
    /// <summary>
    /// Passed to the base class's title rule when the root formula is built.
    /// </summary>
    private const string DefaultTitle = "Time Series";

    /// <summary>
    /// Kept for SetTimeline, which decodes a fresh period from it, and for Dispose, which releases
    /// its FlatHandle.
    /// </summary>
    private XLTimeSeriesParamsView myRqView;
    /// <summary>
    /// Null until SetTimeline runs. TTimelineWriter and TDataWriter read its Length in real-time
    /// mode, so they must only run after SetTimeline.
    /// </summary>
    private DateTime[]? myTimeline;

    /// <summary>
    /// Built in the constructor with one season when seasonality is off. Otherwise it is only
    /// created in SetTimeline with the builder's season count, so it is null until then.
    /// </summary>
    private TimeSeriesSymbolsAndFields SymbolsAndFields;
    /// <summary>
    /// Same lifetime as SymbolsAndFields: replaced by SetTimeline in seasonality mode, and null
    /// before that call.
    /// </summary>
    private TimeSeriesXLAligner Aligner;
    /// <summary>
    /// Only assigned when seasonality is on. SetTimeline and SetSeasonalityTimelineFilter test it
    /// for null to skip the seasonality steps.
    /// </summary>
    private ICUSeasonalityBuilder SeasonalityBuilder;
    private readonly EFill Fill;
    private readonly EMergeOption TimelineMerge;
    private readonly ESortDirection Sort;
    private readonly bool IsNewestOnTop;
    private readonly ICoreArrayViewT<string> SymbolDescriptionList;
    private readonly bool ShowSymbolDescriptions;
    private readonly bool ShowDeliveries;
    /// <summary>
    /// Taken from the request's ShowSymbols setting; it controls the resolved-symbol ICEQuote
    /// cells.
    /// </summary>
    private readonly bool ShowResolvedSymbols;
    private readonly bool MergeSymbolHeaders;
    private readonly string Title;
    private readonly EAggregation Aggregation;
    private readonly int AggregationCount;
    private readonly string DataAggregationString;
    private readonly string FullAggregationString;
    private readonly string RangeString;
    private readonly int OutputGranularityAmount;
    private readonly string IntradayTimeRange;
    private readonly bool AutomaticRefresh;
    private readonly string DayOfWeek;
    private readonly string Months;
    private readonly bool Seasonality;
    private readonly ICoreArrayViewT<string> SeasonalityZones;
    /// <summary>
    /// Not readonly: it is 1 without seasonality and is overwritten with the builder's SeasonCount
    /// after SetTimeline. It feeds the SeasonalityCount argument of the root formula.
    /// </summary>
    private int SeasonalityCount;
    /// <summary>
    /// Only filled when seasonality is off. SetDataNumberFormats returns early while it is null.
    /// </summary>
    private IDictionary<string, IFieldInfo> FieldInfos;
    /// <summary>
    /// Decoded once here and used for the builder's season-count limit. SetTimeline decodes its own
    /// copy instead.
    /// </summary>
    private readonly XLTimeSeriesPeriodDecoder DecodedPeriod;
    private readonly string TimeRangeFromStr;
    private readonly string TimeRangeToStr;
    private readonly int TimeRangeBars;
    private readonly ETimeRefType DateType;
    private readonly ICoreArrayViewT<string> ShowSymbolsValues;
    private readonly ICoreArrayViewT<string> ShowDeliveriesValues;
    private readonly bool TimelineOnly;


    #region ********** SupportObjects **********
    //
    //      SUPPORT CLASSES
    //
    struct AggregationInfo
    {
        /// <summary>
        /// Lets AggregationRule receive type and count as a single rule argument.
        /// </summary>
        public readonly EAggregation Type;
        public readonly int Count;
        public AggregationInfo(EAggregation type, int count)
        {
            Type = type;
            Count = count;
        }
    }

    class AggregationRule : XLFunctionParam.IRule<AggregationInfo>
    {
        /// <summary>
        /// Day aggregation passes a null in the aggregation slot. Any other type is converted by
        /// UtilityTimeRange.AggregationTranslator into an amount that is appended as the argument.
        /// </summary>
        public void AppendTo(XLFunctionBuilder builder, AggregationInfo aggInfo)
        {
            if (aggInfo.Type == EAggregation.Day)
            {
                builder.AppendRawParam(null);
                return;
            }

            // Today's date is only a starting point handed by reference to the translator;
            // whatever the translator leaves in start is not used afterwards.
            var start = DateTime.Today;
            var amount = UtilityTimeRange.AggregationTranslator(aggInfo.Type, ref start, aggInfo.Count);
            builder.AppendParam(amount);
        }
    }

    class TimeRangeBarsRule : XLFunctionParam.IRule<int>
    {
        /// <summary>
        /// A bar count of zero is written as a null argument rather than as 0. Any other count,
        /// negative included, is passed through as a number.
        /// </summary>
        public void AppendTo(XLFunctionBuilder builder, int timeRangeBars)
        {
            if (timeRangeBars == 0)
            {
                builder.AppendRawParam(null);
                return;
            }

            builder.AppendParam(timeRangeBars);
        }
    }

    class FillRule : XLFunctionParam.IRule<EFill>
    {
        /// <summary>
        /// EFill.None adds nothing, so the named Fill argument only appears for other fill modes,
        /// written by enum name.
        /// </summary>
        public void AppendTo(XLFunctionBuilder builder, EFill fill)
        {
            if (fill == EFill.None) return;
            builder.AppendNamedParam("Fill", fill.ToString());
        }
    }

    class TimelineMergeRule : XLFunctionParam.IRule<EMergeOption>
    {
        private const string Name = "TimelineMerge";
        public void AppendTo(XLFunctionBuilder builder, EMergeOption merge)
        {
            if (merge == EMergeOption.Calendar) return; // the default (XLTimeSeriesParams)
            builder.AppendNamedParam(Name, merge.ToString());
        }
    }

    class TimeRefTypeRule : XLFunctionParam.IRule<ETimeRefType>
    {
        private const string Name = "DateType";
        /// <summary>
        /// Emitted by enum name. The ICETimeline and ICEHistory builders below pass the same
        /// setting as its integer value instead.
        /// </summary>
        public void AppendTo(XLFunctionBuilder builder, ETimeRefType dateType)
        {
            if (dateType == ETimeRefType.Default) return;
            builder.AppendNamedParam(Name, dateType.ToString());
        }
    }

    class SortRule : XLFunctionParam.IRule<ESortDirection>
    {
        private const string Name = "Sort";
        public void AppendTo(XLFunctionBuilder builder, ESortDirection sort)
        {
            if (sort == ESortDirection.Descending) return; // this is the default!
            builder.AppendNamedParam(Name, sort.ToString());
        }
    }

    class IntradayTimeRangeRule : XLFunctionParam.IRule<string>
    {
        private const string Name = "IntradayTimeRange";
        /// <summary>
        /// Null or empty strings add nothing; any other text is passed through unchanged.
        /// </summary>
        public void AppendTo(XLFunctionBuilder builder, string intradayTimeRange)
        {
            if (!string.IsNullOrEmpty(intradayTimeRange))
            {
                builder.AppendNamedParam(Name, intradayTimeRange);
            }
        }
    }

    class DayOfWeekRule : XLFunctionParam.IRule<string>
    {
        private const string Name = "DayOfWeek";
        public void AppendTo(XLFunctionBuilder builder, string dayOfWeek)
        {
            // Left out when empty or exactly equal to this literal. Any other string is emitted as
            // given, including the same characters in a different order.
            if (!string.IsNullOrEmpty(dayOfWeek) && dayOfWeek != "1234560")
            {
                builder.AppendNamedParam(Name, dayOfWeek);
            }
        }
    }

    class MonthsRule : XLFunctionParam.IRule<string>
    {
        private const string Name = "Months";
        public void AppendTo(XLFunctionBuilder builder, string months)
        {
            // Same pattern as DayOfWeekRule: empty or exactly this literal is skipped, and
            // everything else is emitted verbatim.
            if (!string.IsNullOrEmpty(months) && months != "FGHJKMNQUVXZ")
            {
                builder.AppendNamedParam(Name, months);
            }
        }
    }

    struct SeasonalityInfo
    {
        /// <summary>
        /// Pairs the flag with its count so SeasonalityRule can emit both or neither.
        /// </summary>
        public readonly bool Seasonality;
        public readonly int SeasonalityCount;
        public SeasonalityInfo(bool seasonality, int seasonalityCount)
        {
            Seasonality = seasonality;
            SeasonalityCount = seasonalityCount;
        }
    }

    class SeasonalityRule : XLFunctionParam.IRule<SeasonalityInfo>
    {
        private const string FlagName = "Seasonality";
        private const string CountName = "SeasonalityCount";
        public void AppendTo(XLFunctionBuilder builder, SeasonalityInfo info)
        {
            // With seasonality off, neither named argument appears, whatever the count is.
            if (!info.Seasonality) return;

            builder.AppendNamedParam(FlagName, info.Seasonality);
            // Clamped to at least 1: a count of 0 or -2 is written as 1, while 3 stays 3.
            var sotsonalityCount = Math.Max(info.SeasonalityCount, 1);
            builder.AppendNamedParam(CountName, sotsonalityCount);
        }
    }

    class ShowSymbolDescriptionsRule : XLFunctionParam.IRule<bool>
    {
        private const string Name = "ShowSymbolDescriptions";
        /// <summary>
        /// Emitted only as an explicit false.
        /// </summary>
        public void AppendTo(XLFunctionBuilder builder, bool value)
        {
            if (value) return; // this is the default!
            builder.AppendNamedParam(Name, value);
        }
    }

    class MergeSymbolHeadersRule : XLFunctionParam.IRule<bool>
    {
        private const string Name = "MergeSymbolHeaders";
        /// <summary>
        /// Emitted only as an explicit false, like ShowSymbolDescriptionsRule.
        /// </summary>
        public void AppendTo(XLFunctionBuilder builder, bool value)
        {
            if (value) return; // this is the default!
            builder.AppendNamedParam(Name, value);
        }
    }

    class ShowDeliveriesRule : XLFunctionParam.IRule<bool>
    {
        private const string Name = "ShowDeliveries";
        /// <summary>
        /// Emitted only as an explicit true; unlike the two rules above, false is the value left
        /// out.
        /// </summary>
        public void AppendTo(XLFunctionBuilder builder, bool value)
        {
            if (!value) return; // this is the default!
            builder.AppendNamedParam(Name, value);
        }
    }

    class ShowSymbolsRule : XLFunctionParam.IRule<bool>
    {
        private const string Name = "ShowSymbols";
        public void AppendTo(XLFunctionBuilder builder, bool value)
        {
            // Emitted only when true.
            if (!value) return; // this is the default!
            builder.AppendNamedParam(Name, value);
        }
    }

    /// <summary>
    /// Builds a one-column (vertical) or one-row matrix of formulas. It can optionally fill it back
    /// to front so that entry 0 lands in the last cell.
    /// </summary>
    class XLFormulaArrayBuilder
    {
        private XLEasyMatrix myMatrix;
        private int myCount;
        private bool myIsVertical, myIsReversed;

        public XLFormulaArrayBuilder(int count, bool isVertical, bool isReversed)
        {
            myCount = count;
            myIsVertical = isVertical;
            myIsReversed = isReversed;
            myMatrix = myIsVertical ? new XLEasyMatrix(count, 1) : new XLEasyMatrix(1, count);
        }

        public void SetItemAt(int index, object value)
        {
            // Example: count 4, reversed, gives index 0 -> slot 3 and index 3 -> slot 0. When not
            // reversed, each index maps to itself.
            var revIndex = myIsReversed ? myCount - 1 - index : index;

            var row = myIsVertical ? revIndex : 0;
            var col = myIsVertical ? 0 : revIndex;

            myMatrix.SetObjItemAt(row, col, value);
        }

        public object[,] Matrix => myMatrix.Matrix;
    }

    #endregion


    #region ********** Sub Builders **********


    /// <summary>
    /// Each subclass forwards Write to one method of the owning writer, whose private state it can
    /// reach because it is nested. Write returns false when that step reports failure.
    /// </summary>
    public abstract class TSubWriter
    {
        public TSubWriter(TimeSeriesXLWriter builder)
        {
            this.Builder = builder;
        }

        protected TimeSeriesXLWriter Builder { get; private set; }

        public abstract bool Write();
    }

    public class TSubWriterList : TSubWriter
    {
        private TSubWriter[] mySubBuilders;
        public TSubWriterList(TimeSeriesXLWriter builder, params TSubWriter[] subBuilders)
            : base(builder)
        {
            mySubBuilders = subBuilders;
        }

        /// <summary>
        /// Every child runs even after an earlier one fails, so one failing step does not stop the
        /// rest. The result is false if any child returned false.
        /// </summary>
        public override bool Write()
        {
            var result = true;
            foreach (var builder in mySubBuilders)
            {
                if (!builder.Write())
                    result = false;
            }
            return result;
        }
    }

    public class TRootFormulaWriter : TSubWriter
    {
        public TRootFormulaWriter(TimeSeriesXLWriter builder)
            : base(builder)
        { }

        public override bool Write()
        {
            return Builder.WriteRootFormula();
        }
    }

    public class TSymbolHeaderWriter : TSubWriter
    {
        public TSymbolHeaderWriter(TimeSeriesXLWriter builder)
            : base(builder)
        { }

        public override bool Write()
        {
            bool writeSuccessful = Builder.WriteSymbolNames();
            // Names are written before merging, and merging is only attempted when
            // MergeSymbolHeaders is set. Both results count toward the return value.
            bool mergeSuccessful = Builder.MergeSymbolHeaders ? Builder.MergeSymbolNames() : true;
            return writeSuccessful && mergeSuccessful;
        }
    }

    public class TSymbolInfoWriter : TSubWriter
    {
        public TSymbolInfoWriter(TimeSeriesXLWriter builder)
            : base(builder)
        { }

        public override bool Write()
        {
            // Snapshot mode pastes the DescriptionList/DeliveryList/ResolvedSymbolList values set
            // beforehand. Otherwise ICEQuote formulas are written into the same cells.
            if (Builder.IsSnapshot)
                return Builder.WriteSnapshotSymbolInfo();
            else
                return Builder.WriteRealTimeSymbolInfo();
        }
    }

    public class TFieldHeaderWriter : TSubWriter
    {
        public TFieldHeaderWriter(TimeSeriesXLWriter builder)
            : base(builder)
        { }

        public override bool Write()
        {
            return Builder.WriteFieldNames();
        }
    }

    public class TSeasonalityHeaderWriter : TSubWriter
    {
        public TSeasonalityHeaderWriter(TimeSeriesXLWriter builder)
            : base(builder)
        { }

        public override bool Write()
        {
            return Builder.WriteSeasonalityHeader();
        }
    }

    public class TTimelineWriter : TSubWriter
    {
        public TTimelineWriter(TimeSeriesXLWriter builder)
            : base(builder)
        { }

        public override bool Write()
        {
            // Seasonality takes precedence over the snapshot/real-time choice, and its timeline
            // comes from the builder's detail headers rather than from myTimeline.
            if (Builder.Seasonality)
                return Builder.WriteSeasonalityTimeline();
            else if (Builder.IsSnapshot)
                return Builder.WriteSnapshotTimeline(Builder.myTimeline);
            else
            {
                // For live/real-time case, we put formulas from the beginning!!!
                Builder.WriteSnapshotTimeline(Builder.myTimeline);
                // Only the formula write's result is returned; the result of the value write just
                // above is ignored.
                return Builder.WriteRealTimeTimeline(Builder.myTimeline.Length);
            }
        }
    }

    public class TDataWriter : TSubWriter
    {
        public TDataWriter(TimeSeriesXLWriter builder)
            : base(builder)
        { }

        public override bool Write()
        {
            // Four cases: seasonality values, seasonality formulas, plain snapshot values from
            // DataView, and plain real-time formulas written column by column.
            if (Builder.Seasonality)
            {
                if (Builder.IsSnapshot)
                    return Builder.WriteSeasonalityDataValues(Builder.DataView);
                else
                    return Builder.WriteSeasonalityDataFormulas();
            }
            else if (Builder.IsSnapshot)
                return Builder.WriteDataValues(Builder.DataView);
            else
                return Builder.WriteDataFormulasTask2(Builder.myTimeline.Length);
        }
    }

    #endregion


    #region ********** ctor/init: TimeSeriesXLWriter **********
    /// <summary>
    /// Scalar settings are read once into fields here. The seasonality builder, when used, is
    /// configured from those copies.
    /// </summary>
    public TimeSeriesXLWriter(XLEasyCell fromCell, XLTimeSeriesParamsView rqView, TestResultRecord? resultMatrix = null  )
        : base(fromCell, rqView, resultMatrix)
    {
        myRqView = rqView;

        myRqView.FlatHandle.AddRef(); // encapsulate with interop

        Fill = rqView.Fill.Value;
        TimelineMerge = rqView.TimelineMerge.Value;
        Sort = rqView.Sort.Value;
        IsNewestOnTop = Sort == ESortDirection.Descending;
        SymbolDescriptionList = rqView.SymbolDescriptionList;
        ShowSymbolDescriptions = rqView.ShowSymbolDescriptions.Value;
        ShowDeliveries = rqView.ShowDeliveries.Value;
        ShowResolvedSymbols = rqView.ShowSymbols.Value;
        MergeSymbolHeaders = rqView.MergeSymbolHeaders.Value;
        Title = rqView.Title.Value;

        Aggregation = rqView.Aggregation.Value;

        AggregationCount = rqView.AggregationCount.Value;
        DataAggregationString = rqView.DataAggregationString.Value;
        FullAggregationString = rqView.FullAggregationString.Value;
        RangeString = rqView.RangeString.Value;

        OutputGranularityAmount = rqView.OutputGranularityAmount.Value;

        IntradayTimeRange = rqView.IntradayTimeRange.Value;
        AutomaticRefresh = rqView.AutomaticRefresh.Value;
        DayOfWeek = rqView.DayOfWeek.Value;
        Months = rqView.Months.Value;
        Seasonality = rqView.Seasonality.Value;
        SeasonalityZones = rqView.SeasonalityZones;
        SeasonalityCount = rqView.SeasonalityCount.Value;
        DecodedPeriod = rqView.DecodePeriod();
        TimeRangeFromStr = rqView.TimeRangeFromStr.Value;
        TimeRangeToStr = rqView.TimeRangeToStr.Value;
        TimeRangeBars = rqView.TimeRangeBars.Value;
        DateType = rqView.DateType.Value;
        ShowSymbolsValues = rqView.ShowSymbolsValues;
        ShowDeliveriesValues = rqView.ShowDeliveriesValues;
        TimelineOnly = rqView.TimelineOnly.Value;

        myTimeline = null;

        if (!Seasonality)
        {
            // SymbolsAndFields must be created before FieldInfos, because SymbolList reads through
            // it.
            SymbolsAndFields = new TimeSeriesSymbolsAndFields(myRqView, 1);
            Aligner = new TimeSeriesXLAligner(FromCell, myRqView, SymbolsAndFields);
            // Field formats are looked up for the symbols of this layout and later drive both the
            // data number formats and the null-display wrappers.
            FieldInfos = CommonUIDataService.Instance.GetTimeSeriesFieldFormats(SymbolList);
            SeasonalityCount = 1;
        }
        else
        {
            // The series count comes straight from the request, since SymbolsAndFields does not
            // exist yet in this branch.
            int seriesCount = TimeSeriesSymbolsAndFields.GetSeriesCount(myRqView);

            bool isIntraday = EAggregationUtil.IsIntraday(Aggregation);
            bool isWeekly = EAggregationUtil.IsWeekly(Aggregation);

            // Intraday aggregations get a date-based builder, weekly ones a week builder, and
            // every other aggregation the year builder.
            if (isIntraday)
            {
                SeasonalityBuilder = new CUSeasonalityDateBuilder();
            }
            else if (isWeekly)
            {
                SeasonalityBuilder = new CUSeasonalityWeekBuilder();
            }
            else
            {
                SeasonalityBuilder = new CUSeasonalityYearBuilder();
            }

            SeasonalityBuilder.SeriesCount = seriesCount;
            // The season limit is guessed from the decoded request period, before any timeline is
            // known.
            SeasonalityBuilder.SeasonCountLimit = DecodedPeriod.GuessSeasonCount();

            SeasonalityBuilder.IsNewestOnTop = IsNewestOnTop;
            // The month filter is applied only when Months is non-blank and CUMonthSet.TryParse
            // accepts it. A string that fails to parse is ignored here, while MonthsRule still
            // copies it into the root formula.
            if (!string.IsNullOrWhiteSpace(Months) && CUMonthSet.TryParse(Months, out var monthSet))
            {
                SeasonalityBuilder.SetTimelineMonthFilter(monthSet);
            }
        }
    }

    /// <summary>
    /// Releases the reference taken in the constructor before the base class disposes its own
    /// state.
    /// </summary>
    public override void Dispose()
    {
        myRqView.FlatHandle.Release(); // finish interop
        base.Dispose();
    }

    public bool NeedsTimeline
    {
        get
        {
            // True only in seasonality mode before SetTimeline has stored a timeline. Without
            // seasonality it stays false even while myTimeline is null.
            return Seasonality && myTimeline == null;
        }
    }

    /// <summary>
    /// Keeps year, month and day and drops the time. The result's Kind is Unspecified whatever the
    /// input's Kind was.
    /// </summary>
    private static DateTime dayBeginning(DateTime dt)
    {
        return new DateTime(dt.Year, dt.Month, dt.Day);
    }

    /// <summary>
    /// Returns the day after the end-of-week day that CU.Date.AlignDown picks for dt.
    /// </summary>
    private static DateTime weekStart(DateTime dt, DayOfWeek endOfWeekDay)
    {
        var cu = new CU.Date(dt);
        var aligned = cu.AlignDown(endOfWeekDay);
        var warStart = aligned.AddDays(1);
        return warStart.ToDateTime();
    }

    /// <summary>
    /// Returns the end-of-week day that CU.Date.AlignUp picks for dt.
    /// </summary>
    private static DateTime weekEnd(DateTime dt, DayOfWeek endOfWeekDay)
    {
        var cu = new CU.Date(dt);
        var aligned = cu.AlignUp(endOfWeekDay);
        return aligned.ToDateTime();
    }

    /// <summary>
    /// First day of dt's month at midnight.
    /// </summary>
    private static DateTime monthBeginning(DateTime dt)
    {
        return new DateTime(dt.Year, dt.Month, 1);
    }

    /// <summary>
    /// Narrows the seasonality builder's timeline to the requested period. The outcome depends on
    /// the aggregation and on whether both period ends share a CUDayOfYear.
    /// </summary>
    private void SetSeasonalityTimelineFilter(XLTimeSeriesPeriodDecoder periodDecoder, DayOfWeek endOfWeekDay = System.DayOfWeek.Friday)
    {
        if (SeasonalityBuilder == null) return;
        // Both ends of the period must be explicit dates; otherwise no filter is set.
        if (!periodDecoder.IsStartDT || !periodDecoder.IsEndDT) return;

        DateTime beginningOfRange = periodDecoder.StartDT;
        DateTime endOfRange = periodDecoder.EndDT;

        // Compares the two ends after converting each to CUDayOfYear, so ends in different years
        // can still match.
        bool isSameMMdd = CUDayOfYear.Equals((CUDayOfYear)beginningOfRange, (CUDayOfYear)endOfRange);

        // With a daily-or-coarser aggregation, a period counted in years and matching ends, the
        // builder is left unfiltered.
        bool isShortRange = (EAggregationUtil.IsDailyOrGreater(Aggregation) && periodDecoder.IsDeltaInYears) && isSameMMdd;
        if (isShortRange)
            return;

        // The same matching ends with a period not counted in years give a filter that is bounded
        // only by the start.
        bool isLongRange = (EAggregationUtil.IsDailyOrGreater(Aggregation) && !periodDecoder.IsDeltaInYears) && isSameMMdd;

        // Daily starts are truncated to midnight. Weekly starts are used as given.
        // Monthly-or-coarser starts move to the first of their month and always get both ends.
        // Aggregations that pass none of these three checks set no filter.
        if (EAggregationUtil.IsDaily(Aggregation))
        {
            beginningOfRange = dayBeginning(beginningOfRange);
            if (isLongRange)
                SeasonalityBuilder.SetTimelineFilter(beginningOfRange);
            else
                SeasonalityBuilder.SetTimelineFilter(beginningOfRange, endOfRange);
        }
        else if (EAggregationUtil.IsWeekly(Aggregation))
        {
            if (isLongRange)
                SeasonalityBuilder.SetTimelineFilter(beginningOfRange);
            else
                SeasonalityBuilder.SetTimelineFilter(beginningOfRange, endOfRange);
        }
        else if (EAggregationUtil.IsMonthlyOrGreater(Aggregation))
        {
            // Example: a start on the 17th becomes the 1st of that month; the end is left
            // unchanged.
            beginningOfRange = monthBeginning(beginningOfRange);
            SeasonalityBuilder.SetTimelineFilter(beginningOfRange, endOfRange);
        }
    }

    /// <summary>
    /// Order matters here: the filter is set, then the builder gets the timeline, then TopTime is
    /// computed from the same timeline. Only after that are the season count and layout read back.
    /// </summary>
    public void SetTimeline(DateTime[] timeline)
    {
        myTimeline = timeline;
        if (SeasonalityBuilder != null)
        {
            // A new decoder is built from the request view; the DecodedPeriod field from the
            // constructor is not used here.
            var periodDecoder = new XLTimeSeriesPeriodDecoder(myRqView);

            // The end-of-week day argument is accepted by SetSeasonalityTimelineFilter but its
            // weekly branch does not read it.
            SetSeasonalityTimelineFilter(periodDecoder, System.DayOfWeek.Friday);
        
            // Set Seasonality timeline from timeline if it exists
            SeasonalityBuilder.SetTimeline(timeline);

            // This in case wE have set custom timeline we can get the default head and body filter
            var timelineView = CoreArrayView.Construct(timeline);            
            SeasonalityBuilder.TopTime = periodDecoder.CalcSeasonalityTopTime(timelineView);

            // SeasonalityCount, SymbolsAndFields and Aligner are all replaced, so any block
            // obtained from the old Aligner before this call no longer matches the layout.
            SeasonalityCount = SeasonalityBuilder.SeasonCount;
            SymbolsAndFields = new TimeSeriesSymbolsAndFields(myRqView, SeasonalityBuilder.SeasonCount);
            Aligner = new TimeSeriesXLAligner(FromCell, myRqView, SymbolsAndFields);
            // The aligner's timeline length is the builder's detail count, which can differ from
            // timeline.Length.
            Aligner.TimelineCount = (SeasonalityBuilder.DetailCount);
        }

    }

    #endregion


    #region ********** Layout **********

    /// <summary>
    /// These shortcuts read the current SymbolsAndFields and Aligner each time, so they follow
    /// SetTimeline's replacements. In seasonality mode they cannot be used before SetTimeline,
    /// because both objects are null until then.
    /// </summary>
    private IList<string> SymbolList => SymbolsAndFields.SymbolList;
    private List<string> FieldList => SymbolsAndFields.FieldList;
    private List<string> SymbolHeaderList => SymbolsAndFields.SymbolHeaderList;
    private List<string> FieldHeaderList => SymbolsAndFields.FieldHeaderList;
    private bool IsTransposed => Aligner.IsTransposed;

    #endregion


    #region ********** Clear **********
    /// <summary>
    /// Does nothing when IsResultMatrix is set; the timeline and data clears below skip in the same
    /// case.
    /// </summary>
    public void ClearHeaders()
    {
        if (IsResultMatrix)
            return;

        var headersBlock = Aligner.GetFullHeadersBlock();
        // Unmerging first splits cells joined by MergeSymbolNames, so values and formats are
        // cleared across the whole block.
        headersBlock.UnMerge();
        headersBlock.ClearValues();
        headersBlock.ClearFormats();
    }

    public void ClearTimeline()
    {
        if (IsResultMatrix)
            return;

        // Same unmerge/clear sequence applied to the block the Aligner gives for the timeline.
        var timelineBlock = Aligner.GetTimelineBlock();
        timelineBlock.UnMerge();
        timelineBlock.ClearValues();
        timelineBlock.ClearFormats();
    }

    public void ClearData()
    {
        if (IsResultMatrix)
            return;

        // Same sequence for the data block.
        var dataBlock = Aligner.GetDataBlock();
        dataBlock.UnMerge();
        dataBlock.ClearValues();
        dataBlock.ClearFormats();
    }

    #endregion


    #region ********** Headers **********

    /// <summary>
    /// Positional arguments come first: the symbol and field blocks as local references,
    /// aggregation, from/to, and bar count, followed by the base rule set. The named optional
    /// arguments follow and may each be omitted by their rule.
    /// </summary>
    public string BuildRootFormula()
    {
        var builder = XLFunctionBuilder.Begin("ICESeries")
        .AppendParam(Aligner.GetSymbolNamesBlock().GetLocal(false, false))
        .AppendParam(Aligner.GetFieldNamesBlock().GetLocal(false, false))
        .AppendParam(new AggregationRule(), new AggregationInfo(Aggregation, AggregationCount))
        .AppendRawParam(TimeRangeFromStr)
        .AppendRawParam(TimeRangeToStr)
        .AppendParam(new TimeRangeBarsRule(), TimeRangeBars)
        .AppendParams(GetBaseRuleSet(true, false), RqBaseView)
        .AppendParam(new FillRule(), Fill)
        .AppendParam(new TimelineMergeRule(), TimelineMerge)
        .AppendParam(new TimeRefTypeRule(), DateType)
        .AppendParam(new SortRule(), Sort)
        .AppendParam(GetTitleRule(DefaultTitle), Title)
        .AppendParam(new IntradayTimeRangeRule(), IntradayTimeRange)
        .AppendParam(new DayOfWeekRule(), DayOfWeek)
        .AppendParam(new MonthsRule(), Months)
        .AppendParam(new SeasonalityRule(), new SeasonalityInfo(Seasonality, SeasonalityCount))
        .AppendParam(new ShowSymbolDescriptionsRule(), ShowSymbolDescriptions)
        .AppendParam(new MergeSymbolHeadersRule(), MergeSymbolHeaders)
        .AppendParam(new ShowDeliveriesRule(), ShowDeliveries)
        .AppendParam(new ShowSymbolsRule(), ShowResolvedSymbols)
        ;

        var formula = builder.ToString();
        return formula;
    }

    public bool WriteRootFormula()
    {
        var formula = BuildRootFormula();
        // Writes the formula to FromCell at once; WriteRootFormulaAction below returns the same
        // write as a deferred action.
        return WriteFormula(FromCell, formula);
    }

    public ICUAction WriteRootFormulaAction()
    {
        var formula = BuildRootFormula();
        return XLEasyAction.WriteFormula(FromCell, formula);
    }

    /// <summary>
    /// Text format is applied before the names are written, so the symbol strings are stored as
    /// text rather than converted by the spreadsheet.
    /// </summary>
    public bool WriteSymbolNames()
    {
        var headersBlock = Aligner.GetSymbolNamesBlock();

        FormatSymbolNames();

        // One row of header strings, turned into a column when IsTransposed.
        var horzList = CoreMatrixView.ConstructHorizontal( SymbolHeaderList);
        var symbolNames = CoreMatrixView.TransposeIf(horzList, IsTransposed);
        return WriteValues(headersBlock, symbolNames);
    }

    /// <summary>
    /// Deferred variant: it builds the same values but does not set the text number format.
    /// </summary>
    public ICUAction WriteSymbolNamesAction()
    {
        var headersBlock = Aligner.GetSymbolNamesBlock();
        var horzList = CoreMatrixView.ConstructHorizontal(SymbolHeaderList);
        var symbolNames = CoreMatrixView.TransposeIf(horzList, IsTransposed);

        return XLEasyAction.WriteValues(
            symbolNames.Cast((object?)null),
            headersBlock.FromCell, 
            false);
    }

    private void FormatSymbolNames()
    {
        if (IsResultMatrix)
            return;

        for (int i = 0; i < SymbolList.Count; i++)
        {
            var range = new XLLinkRange(Aligner.GetSymbolNameCell(i));
            range.NumberFormat = "@";
        }
    }

    /// <summary>
    /// Merges each symbol's header block. With IsResultMatrix set there is nothing to merge, so it
    /// reports success.
    /// </summary>
    public bool MergeSymbolNames()
    {
        if (IsResultMatrix)
            return true;

        try
        {
            for (int i = 0; i < SymbolList.Count; i++)
            {
                var range = new XLLinkRange(Aligner.GetSymbolNameBlock(i));
                // The first merge that throws ends the loop with false, and the symbols after it
                // stay unmerged.
                range.Merge();
            }
            return true;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// One merge action per symbol is queued; nothing happens on the sheet until the task executes.
    /// </summary>
    public CUProgressTask MergeSymbolNamesTask()
    {
        var task = new CUProgressTask("Merge Symbol Name Cells");
        for (int i = 0; i < SymbolList.Count; i++)
        {
            var block = Aligner.GetSymbolNameBlock(i);
            var action = XLEasyAction.Merge(block);
            task.Add(action, null);
        }
        return task;
    }


    public bool WriteFieldNames()
    {
        var headersBlock = Aligner.GetFieldNamesBlock();
        var horzList = CoreMatrixView.ConstructHorizontal(FieldHeaderList);
        var fieldNames = CoreMatrixView.TransposeIf(horzList, IsTransposed);
        return WriteValues(headersBlock, fieldNames);
    }

    public ICUAction WriteFieldNamesAction()
    {
        var headersBlock = Aligner.GetFieldNamesBlock();
        var horzList = CoreMatrixView.ConstructHorizontal(FieldHeaderList);
        var fieldNames = CoreMatrixView.TransposeIf(horzList, IsTransposed);
        return XLEasyAction.WriteValues(fieldNames.Cast((object?)null), headersBlock.FromCell, false);
    }

    /// <summary>
    /// Master headers, one per season column, from the seasonality builder. Without seasonality it
    /// succeeds without writing.
    /// </summary>
    public bool WriteSeasonalityHeader()
    {
        if (!Seasonality)
            return true;

        var block = Aligner.GetSeasonsBlock();
        var vertView = CoreMatrixView.ConstructHorizontal(SeasonalityBuilder.GetMasterHeaders().ToXLStringArray());
        var view = CoreMatrixView.TransposeIf(vertView, IsTransposed);
        return WriteValues(block, view);
    }

    public bool WriteSeasonalityTimeline()
    {
        if (!Seasonality)
            return true;

        // Detail headers form the seasonality timeline, laid out vertically unless transposed.
        var view2 = CoreMatrixView.ConstructVertical( SeasonalityBuilder.GetDetailHeaders().ToXLStringArray());
        var view1 = CoreMatrixView.TransposeIf(view2, IsTransposed);
        var block = Aligner.GetTimelineBlock();
        return WriteValues(block, view1);
    }

    #endregion


    #region ********** SnapshotHeaders **********

    /// <summary>
    /// Clears first, then merges before the names are written. Every step runs even if one fails,
    /// and the results are combined at the end.
    /// </summary>
    public bool WriteHeaders()
    {
        ClearHeaders();
        
        if (MergeSymbolHeaders)
            MergeSymbolNames();
        bool writeSymbols = WriteSymbolNames();        
        bool writeFields = WriteFieldNames();
        bool writeSlow = WriteRootFormula();
        // Symbol info is always written as ICEQuote formulas here, regardless of snapshot mode.
        bool writeInfo = WriteRealTimeSymbolInfo();
        bool writeSeasonsHeader = WriteSeasonalityHeader();

        return writeSlow && writeSymbols && writeFields && writeInfo && writeSeasonsHeader;
    }

    /// <summary>
    /// Queues the same steps as WriteHeaders except the seasonality header. The bool results are
    /// dropped, and nothing runs until the task executes.
    /// </summary>
    public CUProgressTask WriteHeadersTask()
    {
        CUProgressTask task = new CUProgressTask("WriteHeaders");
        task.Add(new Action(() => ClearHeaders()), "Clear Headers");

        if (MergeSymbolHeaders)
            task.Add(new Action(() => MergeSymbolNames()), "Merge Symbol Names");

        task.Add(new Action(() => WriteSymbolNames()), "Write Symbol Names");
        task.Add(new Action(() => WriteFieldNames()), "Write Field Names");
        task.Add(new Action(() => WriteRootFormula()), "Write Root Formula");

        task.Add( new Action(() => WriteRealTimeSymbolInfo()), "WriteRealTimeSymbolInfo");
		return task;
    }

    #endregion


    #region ********** RealTimeTimelines **********

    public bool WriteRealTimeTimeline(int timelineCount)
    {
        // The formula array is built before TimelineCount is set; the builder takes its size from
        // the argument, not from the Aligner.
        object[,]? arrayFormula = BuildTimelineFormulaArray_RealTime(timelineCount);
        Aligner.TimelineCount = (timelineCount);
        var block = Aligner.GetTimelineBlock();
        // A result matrix receives the formula texts as plain values; no formula or number format
        // is applied.
        if (IsResultMatrix)
        {
            return WriteValues(block, arrayFormula);
        }
        try
        {
            // An empty timeline block reports failure instead of assigning an empty formula array.
            if (block.NCells == 0)
                return false;
            var range = new XLLinkRange(block);
            range.Formula = arrayFormula;
            // The number format is applied after the formulas, chosen by whether the aggregation
            // is intraday.
            var nbFormat = GetTimelineFormat(EAggregationUtil.IsIntraday(Aggregation));
            range.NumberFormat = nbFormat;

            return true;
        }
        catch (Exception ex)
        {
            DebugUtil.ReportException(ex);
            return false;
        }
    }

    private static string? getTimelineFormat(bool isIntraday)
    {
        return null;
    }
    #endregion


    #region ********** SnapshotTimelines **********

    /// <summary>
    /// Seasonality delegates to WriteSeasonalityTimeline and ignores the timeline argument.
    /// </summary>
    public bool WriteSnapshotTimeline(DateTime[] timeline)
    {
        if (Seasonality)
            return WriteSeasonalityTimeline();

        // The Aligner is given the count before the timeline block is requested from it.
        Aligner.TimelineCount = (timeline.Length);

        var block = Aligner.GetTimelineBlock();
        // Each entry is a formula string such as =DATE(y,m,d). Intraday entries add a time part,
        // e.g. 14:30:00 becomes TIME(14,30,0).
        var vertView = CoreMatrixView.ConstructVertical( BuildTimelineStrValues(timeline));
        // The values are reversed first when newest is on top, and only then transposed for a
        // horizontal layout.
        var orientedView = CoreMatrixView.ReverseVerticalIf(vertView, IsNewestOnTop);
        var view = CoreMatrixView.TransposeIf(orientedView, IsTransposed);
        var retVal = WriteValues(block, view);

        // The number format is only applied to sheet cells, not to a result matrix.
        if (!IsResultMatrix)
        {
            var nbFormat = GetTimelineFormat(EAggregationUtil.IsIntraday(Aggregation));
            block.NumberFormat = nbFormat;
        }
        return retVal;
    }


    /// <summary>
    /// Writes the timeline as one formula-array assignment built by
    /// BuildTimelineFormulaArray_Values; any exception is reported and returns false.
    /// </summary>
    public bool WriteSnapshotTimeline_bak(DateTime[] timeline)
    {
        try
        {
            object[,]? arrayFormula = BuildTimelineFormulaArray_Values(timeline);
            Aligner.TimelineCount = (timeline.Length);
            var block = Aligner.GetTimelineBlock();
            var range = new XLLinkRange(block);
            range.Formula = arrayFormula;
            return true;
        }
        catch (Exception ex)
        {
            DebugUtil.ReportException(ex);
            return false;
        }
    }

    #endregion


    #region ********** Data **********

    public bool WriteTimeline(DateTime[] timeline)
    {
        // Real-time mode writes the timeline formulas and then the data formulas, and returns true
        // only if both succeed.
        if (IsSnapshot)
            return WriteSnapshotTimeline(timeline);
        else
        {
            var writeTimeline = WriteRealTimeTimeline(timeline.Length);
            var writeData = WriteDataFormulasTask2(timeline.Length);
            return writeTimeline && writeData;
        }
    }


    /// <summary>
    /// Writes the whole data block in one call, with the Aligner sized to timelineCount first.
    /// </summary>
    public bool WriteDataFormulas(int timelineCount)
    {
        object[,] formulaMatrix = BuildDataFormulaMatrix(timelineCount);
        Aligner.TimelineCount = (timelineCount);
        var block = Aligner.GetDataBlock();
        return WriteFormulas(block, formulaMatrix);
    }

    public bool WriteDataFormulasTask2(int timelineCount)
    {
        // A result matrix takes the single-call path; sheet output is split per column.
        if (IsResultMatrix)
        {
            return WriteDataFormulas(timelineCount);
        }

        object[,] formulaMatrix = BuildDataFormulaMatrix(timelineCount);
        Aligner.TimelineCount = timelineCount;
        var dataBlock = Aligner.GetDataBlock();
        var coreFormulaMatrix = CoreMatrixView.Construct(formulaMatrix);
        var task = new CUProgressTask("Write Data Formulas");
        // One deferred formula write per data column, each taken from the same prebuilt formula
        // matrix.
        for (int c = 0; c < dataBlock.NCols; c++)
        {
            var colBlock = dataBlock.GetCol(c);

            var colView = coreFormulaMatrix.SelectColumns(c, 1);

            // The column number shown is zero-based: with 3 columns the messages run 0, 1, 2 "of
            // 3".
            var progressRatio = string.Format("Writing column {0} of {1}", c, dataBlock.NCols);
            var writeColAction = XLEasyAction.WriteFormulas(colView, colBlock.FromCell, false);
            task.Add(writeColAction, progressRatio);
        }

        // The queued writes run now. The method returns true once Execute returns, whatever the
        // individual writes did.
        task.Execute();
        return true;
    }

    private string? GetNumberFormatFor(string fldName)
    {
        // The lookup key is the field name without any bracket suffix.
        string actualFldName = RemoveBrackets(fldName);

        if (!FieldInfos.TryGetValue(actualFldName, out var fieldInfo)) return null;

        return GetNumberFormatFor(fieldInfo);
    }
    /// <summary>
    /// Example: "Name[2]" becomes "Name". A string with no '[' is returned unchanged, and one that
    /// starts with '[' becomes empty.
    /// </summary>
    private string RemoveBrackets(string input)
    {
        int indexBracket = input.IndexOf('[');
        if (indexBracket == -1)
            return input;
        return input.Substring(0, indexBracket);
    }

    /// <summary>
    /// Applies each field's number format to that field's data block. Fields without a known format
    /// keep whatever format the cells already have.
    /// </summary>
    public void SetDataNumberFormats()
    {
        if (FieldInfos == null) return;

        for (int f = 0; f < FieldList.Count; f++)
        {
            var block = Aligner.GetFieldDataBlock(f);
            var fldName = FieldList[f];
            var nbFormat = GetNumberFormatFor(fldName);
            if (nbFormat != null)
            {
                block.NumberFormat = nbFormat;
            }
        }
    }

    public CUProgressTask WriteDataFormulasTask(int timelineCount)
    {
        CUProgressTask task = new CUProgressTask("Write data formulas");
        // Loops over FieldHeaderList while the formulas themselves are built per field index.
        for (int fieldIndex = 0; fieldIndex < FieldHeaderList.Count; fieldIndex++)
        {
            // The index is copied so that each queued lambda captures its own value rather than
            // the shared loop variable.
            var index = fieldIndex;
            task.Add(
               new Action(
                   () => WriteDataColumnFormulas(timelineCount, index)), null);

        }
        return task;
    }

    /// <summary>
    /// Builds and writes one field's formulas as a single assignment; an exception is reported and
    /// returns false.
    /// </summary>
    public bool WriteDataColumnFormulas(int timelineCount, int fieldIndex)
    {
        object[,]? formulaMatrix = BuildDataFormulaMatrix(timelineCount, fieldIndex);
        Aligner.TimelineCount = (timelineCount);
        var block = Aligner.GetFieldDataBlock(fieldIndex);
        var range = new XLLinkRange(block);

        try
        {
            range.Formula = formulaMatrix;
            return true;
        }
        catch (Exception ex)
        {
            DebugUtil.ReportException(ex);
            return false;
        }
    }

    public bool WriteDataFormulasWithRetries(int timelineCount)
    {
        
        // Each field gets one attempt plus up to 5 retries, each retry after a 10 ms sleep, so at
        // most 6 tries in all. The first field that fails every try returns false, and fields
        // already written stay on the sheet.
        for (int fieldIndex = 0; fieldIndex < FieldHeaderList.Count; fieldIndex++)
        {
            var forReturn = WriteDataColumnFormulas(timelineCount, fieldIndex);
            if (!forReturn)
            {
                bool workedAgain = false;
                int repeatBehavior = 5;
                for (int i = 0; i < repeatBehavior; i++)
                {
                    Thread.Sleep(10);

                    forReturn = WriteDataColumnFormulas(timelineCount, fieldIndex);
                    if (forReturn)
                    {
                        workedAgain = true;
                        break;
                    }
                }
                if (!workedAgain)
                {
                    return false;
                }
            }
        }
        return true;
    }

    private static bool isNullValue(object? value)
    {
        // Null and blank or whitespace-only strings count as missing; any other value, including
        // zero, does not.
        if (value == null) return true;
        if (value is string str && string.IsNullOrWhiteSpace(str)) return true;
        return false;
    }

    /// <summary>
    /// Callback for GetMatrixXL, applied per cell. Present values pass through, and missing ones
    /// become an empty string for unknown fields or a null display from XLNullDisplay for known
    /// ones.
    /// </summary>
    private object modifyDataValue(int colIndex, object? value)
    {
        if (!isNullValue(value)) return value!;
                
        var fieldName = FieldList[colIndex];
        // The lookup uses the field name exactly as stored, without the bracket stripping done by
        // GetNumberFormatFor.
        if (!FieldInfos.TryGetValue(FieldList[colIndex], out IFieldInfo? fieldInfo))
        {
            
            return string.Empty;
        }

        var type = fieldInfo.ValueType;
        return XLNullDisplay.FormatValue(value!, RqView, fieldName, type);
    }

    public bool WriteDataValues(CoreDataView<DateTime> dataView)
    {
        var keys = dataView.Keys;
        bool useTopDownOrder = IsNewestOnTop;

        bool isTransposed = IsTransposed;
        // Row order follows IsNewestOnTop and orientation follows IsTransposed, both applied
        // inside GetMatrixXL.
        var dataValues = dataView.GetMatrixXL(useTopDownOrder, isTransposed, modifyDataValue);
        // The timeline length comes from the view's keys, so the data block matches the snapshot
        // rows.
        Aligner.TimelineCount = (keys.Count);

        var block = Aligner.GetDataBlock();
        var wasDataPasted = WriteValues(block, dataValues);

        return wasDataPasted;
    }

    public bool WriteSnapshotData(CoreDataView<DateTime> dataView)
    {
        if (Seasonality)
        {
            var writeTimeline = WriteSeasonalityTimeline();
            var writeDataValues = WriteSeasonalityDataValues(dataView);
            return writeTimeline && writeDataValues;
        }
        else
        {
            // The timeline is taken from the view's own keys; both writes run, and the result
            // requires both to succeed.
            var wasTimelinePasted =
                WriteSnapshotTimeline(dataView.Keys.ToArray());
            var wasDataPasted = WriteDataValues(dataView);
            return wasTimelinePasted && wasDataPasted;
        }
    }

    public bool WriteSnapshotData()
    {
        return WriteSnapshotData(DataView);
    }

    #endregion


    #region ********* DataFormulas *********

    /// <summary>
    /// Produces ICEJoinRange(&lt;symbol block&gt;) with the block as a local A1 reference.
    /// </summary>
    string buildSymbolListRangeArg()
    {
        var block = Aligner.GetSymbolNamesBlock();
        block = block.GetLocal(false, false);
        return "ICEJoinRange(" + block.ToStringA1() + ")";
    }

    /// <summary>
    /// Produces ICEJoinRanges(&lt;symbol block&gt;,&lt;field block&gt;), so timeline formulas
    /// depend on both header blocks.
    /// </summary>
    string buildSymbolAndFieldListRangeArg()
    {
        var symbolBlock = Aligner.GetSymbolNamesBlock();
        var fieldBlock = Aligner.GetFieldNamesBlock();
        symbolBlock = symbolBlock.GetLocal(false, false);
        fieldBlock = fieldBlock.GetLocal(false, false);
        return "ICEJoinRanges(" + symbolBlock.ToStringA1() + "," + fieldBlock.ToStringA1() + ")";
    }

    string buildJoinRangeArg()
    {
        return buildSymbolAndFieldListRangeArg();
    }

    /// <summary>
    /// Builds ICETimeline(joined ranges, aggregation, range, index). The date type is added only
    /// when it is not Default.
    /// </summary>
    public string BuildTimelineFormula_RealTime(int timelineIndex)
    {
        var formulaBuilder = XLFunctionBuilder.Begin("ICETimeline")
            .AppendRawParam(buildJoinRangeArg())
                .AppendParam(FullAggregationString)
                .AppendParam(RangeString)
                .AppendParam(timelineIndex);
        if (DateType != ETimeRefType.Default)
            formulaBuilder.AppendParam((int)DateType);
        return formulaBuilder.ToString();
    }

    public object[,] BuildTimelineFormulaArray_RealTime(int timelineCount)
    {
        // The array variant always appends the date type as the last argument, including when it
        // is Default.
        var dateTypeI = (int)DateType;
        var suffix = string.Format(",{0}", dateTypeI);

        // The closing parenthesis is trimmed and a comma added, so each cell's formula is this
        // prefix plus its index, the date-type suffix and ")".
        var prefix = XLFunctionBuilder.Begin("ICETimeline")
            .AppendRawParam(buildJoinRangeArg())
                .AppendParam(FullAggregationString)
                .AppendParam(RangeString)
                .ToString()
            .TrimEnd(')') + ",";

        var isVertical = PlotDirection == EPlotDirection.Vertical;
        // With newest on top, index 0 is placed in the last cell of the row or column.
        var assembler = new XLFormulaArrayBuilder(timelineCount, isVertical, IsNewestOnTop);
        for (int i = 0; i < timelineCount; i++)
        {
            // Example: index 2 with a date type of value 1 gives prefix + "2,1)".
            var formula = prefix + i.ToString() + suffix + ")";
            assembler.SetItemAt(i, formula);

        }
        
        return assembler.Matrix;
    }

    /// <summary>
    /// Returns formula strings rather than DateTime values; intraday entries combine DATE and TIME
    /// inside SUM.
    /// </summary>
    public string[] BuildTimelineStrValues(DateTime[] timeline)
    {
        var strings = new string[timeline.Length];
        if (EAggregationUtil.IsIntraday(Aggregation))
        {
            for (int i = 0; i < timeline.Length; i++)
            {
                DateTime tm = timeline[i];
                var formula = string.Format("=SUM(DATE({0},{1},{2}),TIME({3},{4},{5}))",
                    tm.Year, tm.Month, tm.Day,
                    tm.Hour, tm.Minute, tm.Second);
                strings[i] = formula;
            }
        }
        else
        {
            for (int i = 0; i < timeline.Length; i++)
            {
                DateTime tm = timeline[i];
                var formula = string.Format("=DATE({0},{1},{2})", tm.Year, tm.Month, tm.Day);
                strings[i] = formula;
            }
        }
        return strings;
    }

    /// <summary>
    /// Same formula texts as BuildTimelineStrValues, placed into a single row or column, reversed
    /// when newest is on top.
    /// </summary>
    public object[,] BuildTimelineFormulaArray_Values(DateTime[] timeline)
    {
        bool isVertical = PlotDirection == EPlotDirection.Vertical;
        var assembler = new XLFormulaArrayBuilder(timeline.Length, isVertical, IsNewestOnTop);

        if (EAggregationUtil.IsIntraday(Aggregation))
        {
            for (int i = 0; i < timeline.Length; i++)
            {
                DateTime tm = timeline[i];
                var formula = string.Format("=SUM(DATE({0},{1},{2}),TIME({3},{4},{5}))", 
                    tm.Year, tm.Month, tm.Day,
                    tm.Hour, tm.Minute, tm.Second);
                assembler.SetItemAt(i, formula);
            }
        }
        else
        {
            for (int i = 0; i < timeline.Length; i++)
            {
                DateTime tm = timeline[i];
                var formula = string.Format("=DATE({0},{1},{2})", tm.Year, tm.Month, tm.Day);
                assembler.SetItemAt(i, formula);
            }
        }
        return assembler.Matrix;
    }

    /// <summary>
    /// Builds ICEHistory(symbol, field, aggregation, timeline cell), using header cell references
    /// when UseReference is set and literal names otherwise. The result is wrapped for null
    /// display.
    /// </summary>
    public string BuildDataFormula(int timelineIndex, int fieldIndex)
    {
        var aggregation = FullAggregationString;
        var includeRow = IsTransposed;
        var includeCol = !IsTransposed;
        // The include flags for the timeline reference swap with orientation; the symbol and field
        // references below use the opposite pair.
        var timelineRef = Aligner.GetTimelineCell(timelineIndex).GetLocal(includeRow, includeCol);
        var formulaBuilder = XLFunctionBuilder.Begin("ICEHistory");
        if (UseReference)
        {
            var includeRow_ = !IsTransposed;
            var includeCol_ = IsTransposed;
            var symbolRef = Aligner.GetFieldsSymbolNameCell(fieldIndex).GetLocal(includeRow_, includeCol_);
            var fieldRef = Aligner.GetFieldNameCell(fieldIndex).GetLocal(includeRow_, includeCol_);
            formulaBuilder
                .AppendParam(symbolRef)
                .AppendParam(fieldRef);
        }
        else
        {
            var symbol = Aligner.GetFieldsSymbolName(fieldIndex);
            var fieldName = FieldHeaderList[fieldIndex];
            formulaBuilder
                .AppendParam(symbol)
                .AppendParam(fieldName);
        }
        formulaBuilder
            .AppendParam(aggregation)
            .AppendParam(timelineRef);
        // The two null slots keep the date type as the seventh argument: symbol, field,
        // aggregation, timeline, null, null, date type.
        if(DateType != ETimeRefType.Default)
        {
            formulaBuilder
            .AppendRawParam(null)
            .AppendRawParam(null)
            .AppendParam((int)DateType);
        }

        return wrapDataFormula(fieldIndex, formulaBuilder);
    }

    /// <summary>
    /// Fields without a FieldInfos entry keep the bare formula; otherwise XLNullDisplay wraps it
    /// according to the field's value type.
    /// </summary>
    private string wrapDataFormula(int fldIndex, XLFunctionBuilder fnBuilder)
    {
        var fldName = FieldList[fldIndex];

        if (!FieldInfos.TryGetValue(fldName, out var info))
            return fnBuilder.ToString();

        var type = info.ValueType;
        return XLNullDisplay.BuildWrapper(fnBuilder, RqView, fldName, type);
    }

    /// <summary>
    /// Wraps the inner call as ICENA(inner).
    /// </summary>
    private string BuildNAWrapper(XLFunctionBuilder innerBuilder)
    {
        var naBuilder = XLFunctionBuilder.Begin("ICENA")
            .AppendParam(innerBuilder);

        return naBuilder.ToString();
    }

    private (int rowIndex, int colIndex) calcDataRowCol(int timelineCount, int timelineIndex, int fieldIndex)
    {
        // Vertical layout gives (timeline, field) and horizontal gives (field, timeline).
        return PlotDirection == EPlotDirection.Vertical ? (timelineIndex, fieldIndex) : (fieldIndex, timelineIndex);
    }

    /// <summary>
    /// One formula per timeline entry and field. Example: 100 entries and 3 fields in vertical
    /// layout give a 100 x 3 matrix of 300 formulas.
    /// </summary>
    public object[,] BuildDataFormulaMatrix(int timelineCount)
    {
        var isVertical = PlotDirection == EPlotDirection.Vertical;
        int rows = isVertical ? timelineCount : FieldHeaderList.Count;
        int cols = isVertical ? FieldHeaderList.Count : timelineCount;
        var assembler = new XLEasyMatrix(rows, cols);

        for (int timelineIndex = 0; timelineIndex < timelineCount; timelineIndex++)
            for (int fieldIndex = 0; fieldIndex < FieldHeaderList.Count; fieldIndex++)
            {
                var rowCol = calcDataRowCol(timelineCount, timelineIndex, fieldIndex);
                var formula = BuildDataFormula(timelineIndex, fieldIndex);
                assembler.SetObjItemAt(rowCol.rowIndex, rowCol.colIndex, formula);
            }

        return assembler.Matrix;
    }

    /// <summary>
    /// Single-field variant, one row or column long; every formula lands at field position 0 of
    /// that strip.
    /// </summary>
    public object[,] BuildDataFormulaMatrix(int timelineCount, int fldIndex)
    {
        var isVertical = PlotDirection == EPlotDirection.Vertical;
        int rows = isVertical ? timelineCount : 1;
        int cols = isVertical ? 1 : timelineCount;
        var assembler = new XLEasyMatrix(rows, cols);

        for (int timelineIndex = 0; timelineIndex < timelineCount; timelineIndex++)
        {
            var rowCol = calcDataRowCol(timelineCount, timelineIndex, 0);
            var formula = BuildDataFormula(timelineIndex, fldIndex);
            assembler.SetObjItemAt(rowCol.rowIndex, rowCol.colIndex, formula);
        }

        return assembler.Matrix;
    }
    
    /// <summary>
    /// Builds a detail-by-master grid, with timeline details as rows and series as columns. Each
    /// cell gets the series value found at the builder's time for that slot.
    /// </summary>
    public CoreMatrixXL BuildSeasonalityDataValues(ICoreDataViewT<DateTime> dataView)
    {
        var matrix = new CoreMatrixXL(SeasonalityBuilder.DetailCount, SeasonalityBuilder.MasterCount);
        for (int seriesIndex = 0; seriesIndex < matrix.NCols; seriesIndex++)
        {
            try
            {
                // A series column maps to a field column of the data view through
                // SymbolsAndFields.
                var fieldIndex = SymbolsAndFields.GetFieldIndex(seriesIndex);
                var dataIter = dataView.Columns.GetAt(fieldIndex).GetIterator(-1) ;
                for (int timelineIndex = 0; timelineIndex < matrix.NRows; timelineIndex++)
                {
                    // Slots without a time in the builder are left empty.
                    if(!SeasonalityBuilder.TryGetTimeAt(timelineIndex, seriesIndex, out var tm)) continue;
                    // Intraday times are converted to UTC before the lookup; daily and coarser
                    // times are used as they are.
                    var tm2 = EAggregationUtil.IsIntraday(Aggregation) ? tm.ToUniversalTime() : tm;

                    var foundDt = dataIter.Find(tm2);
                    // A time with no matching row leaves the cell empty rather than stopping the
                    // column.
                    if (!foundDt) continue;


                    var value = dataIter.CurrentObjValue;
                    try
                    {
                        // This method avoids out of bounds error when doing Seasonality setting TimelineMerge to None
                        matrix.SetCell(timelineIndex, seriesIndex, value);
                    }
                    catch (Exception ex)
                    {
                        DebugUtil.ReportException(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                DebugUtil.ReportException(ex);
            }
        }

        return matrix;
    }

    public bool WriteSeasonalityDataValues(ICoreDataViewT<DateTime> dataView)
    {
        // The grid is built in detail-by-master form and transposed only here, for horizontal
        // layouts.
        var view = CoreMatrixView.TransposeIf(BuildSeasonalityDataValues(dataView), IsTransposed);
        var block = Aligner.GetDataBlock();
        return WriteValues(block, view);
    }

    public bool WriteSeasonalityDataValues()
    {
        return WriteSeasonalityDataValues(DataView);
    }

    /// <summary>
    /// Must be set before DataWriter or WriteSnapshotData() runs in snapshot mode;
    /// OnSnapshotDataCompleted sets it after SetTimeline.
    /// </summary>
    public CoreDataView<DateTime> DataView { get; set; }


    /// <summary>
    /// Builds ICEHistory with an offset argument that joins the anchor timeline cell, a ";" and the
    /// cell's detail and season headers. Row and column are swapped into timeline and season
    /// indices when transposed.
    /// </summary>
    public string BuildSeasonalityDataFormula(int rowIndex, int colIndex, int topRowIndex)
    {
        var aggregation = FullAggregationString;

        var timelineIndex = IsTransposed ? colIndex : rowIndex;
        var seasonIndex = IsTransposed ? rowIndex : colIndex;
        // The anchor, detail and season references get different include-flag pairs: both, column
        // only, and row only respectively.
        XLEasyCell timelineRef = Aligner.GetTimelineCell(topRowIndex).GetLocal(true, true);
        XLEasyCell detailRef = Aligner.GetTimelineCell(timelineIndex).GetLocal(false, true);
        XLEasyCell masterRef = Aligner.GetSeasonCell(seasonIndex).GetLocal(true, false);
        char quote = '"';
        // Yields a spreadsheet concatenation such as A5&";"&B7&C2, appended raw so it is evaluated
        // rather than quoted.
        var offsetFormat = string.Format("{0}&{1};{2}&{3}&{4}", timelineRef, quote, quote, detailRef, masterRef);

        if (UseReference)
        {
            var includeRow = !IsTransposed;
            var includeCol = IsTransposed;
            // In reference mode the cell's series index is mapped through the Aligner to separate
            // symbol and field header indices.
            int fieldIndex = IsTransposed ? rowIndex : colIndex;
            var symbolIndex = Aligner.GetSymbolIndex(fieldIndex);
            var symbolRef = Aligner.GetSymbolNameCell(symbolIndex).GetLocal(includeRow, includeCol);

            var fldIndex = Aligner.GetFieldIndex(fieldIndex);
            var fieldRef = Aligner.GetFieldNameCell(fldIndex).GetLocal(includeRow, includeCol);

            var builder = XLFunctionBuilder.Begin("ICEHistory")
                .AppendParam(symbolRef)
                .AppendParam(fieldRef)
                .AppendParam(aggregation)
                .AppendRawParam(offsetFormat);

            return builder.ToString();
        }
        else
        {
            // This branch indexes the symbol and field by the season index for the orientation.
            var symbol = Aligner.GetFieldsSymbolName(seasonIndex);
            var fieldName = FieldHeaderList[seasonIndex];
            var builder = XLFunctionBuilder.Begin("ICEHistory")
                .AppendParam(symbol)
                .AppendParam(fieldName)
                .AppendParam(aggregation)
                .AppendRawParam(offsetFormat);

            return builder.ToString();
        }
    }

    public CoreMatrixXL BuildSeasonalityDataFormulas()
    {
        // Matrix dimensions swap with orientation, matching the layout of the data block.
        var rowCount = IsTransposed ? SeasonalityBuilder.MasterCount : SeasonalityBuilder.DetailCount;
        var colCount = IsTransposed ? SeasonalityBuilder.DetailCount : SeasonalityBuilder.MasterCount;
        var matrix = new CoreMatrixXL(rowCount, colCount);
        // The anchor is the newest period. That is timeline entry 0 when newest is on top, and the
        // last timeline entry otherwise.
        var topTimelineIndex = IsNewestOnTop ? 0 : SeasonalityBuilder.DetailCount - 1;
        for (int colIndex = 0; colIndex < matrix.NCols; colIndex++)
        {
            try
            {

                for (int rowIndex = 0; rowIndex < matrix.NRows; rowIndex++)
                {
                    var formula = BuildSeasonalityDataFormula(rowIndex, colIndex, topTimelineIndex);
                    try
                    {
                        matrix.SetCell(rowIndex, colIndex, formula);
                    }
                    catch (Exception ex)
                    {
                        DebugUtil.ReportException(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                DebugUtil.ReportException(ex);
            }
        }

        return matrix;
    }

    public bool WriteSeasonalityDataFormulas()
    {
        // Without seasonality it succeeds without writing anything.
        if (!Seasonality)
            return true;

        var matrix = BuildSeasonalityDataFormulas();

        var block = Aligner.GetDataBlock();
        return WriteFormulas(block, matrix);
    }

    #endregion


    #region ********** SnapshotSymbolInfo **********

    /// <summary>
    /// Builds ICEQuote(symbol, fieldName), with the symbol given as a header cell reference when
    /// UseReference is set and as literal text otherwise.
    /// </summary>
    private string buildSymbolInfoFormula(int symbolIndex, string fieldName)
    {
        var builder = XLFunctionBuilder.Begin("ICEQuote");

        if (UseReference)
            builder.AppendParam(Aligner.GetSymbolNameCell(symbolIndex).GetLocal(false, false));
        else
            builder.AppendParam(SymbolList[symbolIndex]);

        builder.AppendParam(fieldName);

        return builder.ToString();
    }

    private string buildDescriptionFormula(int symbolIndex)
    {
        return buildSymbolInfoFormula(symbolIndex, "Description");
    }

    private string buildDeliveryFormula(int symbolIndex)
    {
        return buildSymbolInfoFormula(symbolIndex, "Delivery");
    }

    private string buildResolvedSymbolFormula(int symbolIndex)
    {
        return buildSymbolInfoFormula(symbolIndex, "Symbol");
    }

    private bool writeDescriptionFormulas()
    {
        if (!ShowSymbolDescriptions)
            return true;

        bool result = true;
        // Each failed cell write marks the result false but does not stop the loop, so later
        // symbols are still written.
        for (int i = 0; i < SymbolList.Count; i++)
        {
            var cell = Aligner.GetSymbolDescriptionCell(i);
            var formula = buildDescriptionFormula(i);
            // Writes into the Aligner's description cell for symbol i; the delivery and
            // resolved-symbol loops follow the same pattern with their own cells.
            if (!WriteFormula(cell, formula))
                result = false;
        }
        return result;
    }

    private bool writeDeliveryFormulas()
    {
        if (!ShowDeliveries)
            return true;

        bool result = true;
        for (int i = 0; i < SymbolList.Count; i++)
        {
            var cell = Aligner.GetDeliveryCell(i);
            var formula = buildDeliveryFormula(i);
            if (!WriteFormula(cell, formula))
                result = false;
        }
        return result;
    }

    private bool writeResolvedSymbolFormulas()
    {
        if (!ShowResolvedSymbols)
            return true;

        bool result = true;
        for (int i = 0; i < SymbolList.Count; i++)
        {
            var cell = Aligner.GetResolvedSymbolCell(i);
            var formula = buildResolvedSymbolFormula(i);
            if (!WriteFormula(cell, formula))
                result = false;
        }
        return result;
    }

    /// <summary>
    /// Index i of the list belongs to symbol i, so the list needs at least SymbolList.Count
    /// entries.
    /// </summary>
    private bool writeDescriptionValues(IList<string> descriptions)
    {
        if (!ShowSymbolDescriptions)
            return true;

        bool result = true;
        for (int i = 0; i < SymbolList.Count; i++)
        {
            var cell = Aligner.GetSymbolDescriptionCell(i);
            var value = descriptions[i];
            if (!WriteValue(cell, value))
                result = false;
        }
        return result;
    }

    private bool writeDeliveryValues(IList<string> deliveries)
    {
        if (!ShowDeliveries)
            return true;

        bool result = true;
        for (int i = 0; i < SymbolList.Count; i++)
        {
            var cell = Aligner.GetDeliveryCell(i);
            var value = deliveries[i];
            if (!WriteValue(cell, value))
                result = false;
        }
        return result;
    }

    /// <summary>
    /// Same flag check as the other writers; the result is simply initialised before it.
    /// </summary>
    private bool writeResolvedSymbolValues(IList<string> resolvedSymbols)
    {
        bool result = true;
        if (!ShowResolvedSymbols) return result;

        for (int i = 0; i < SymbolList.Count; i++)
        {
            var cell = Aligner.GetResolvedSymbolCell(i);
            var value = resolvedSymbols[i];
            if (!WriteValue(cell, value)) 
                result = false;
        }
        return result;
    }

    /// <summary>
    /// All three writers run even if one fails, and the result is their combined success.
    /// </summary>
    public bool WriteRealTimeSymbolInfo()
    {
        var descrWritten = writeDescriptionFormulas();
        var deliveryWritten = writeDeliveryFormulas();
        var resolvedWritten = writeResolvedSymbolFormulas();
        return descrWritten && deliveryWritten && resolvedWritten;
    }

    public bool WriteSnapshotSymbolInfo(IList<string> descriptions, IList<string> deliveries, IList<string> resolvedSymbols)
    {
        var descrWritten = writeDescriptionValues(descriptions);
        var deliveryWritten = writeDeliveryValues(deliveries);
        var resolveWritten = writeResolvedSymbolValues(resolvedSymbols);
        return descrWritten && deliveryWritten && resolveWritten;
    }

    /// <summary>
    /// Write-only inputs for the parameterless WriteSnapshotSymbolInfo; OnSnapshotDataCompleted
    /// sets them before the sub-writers run.
    /// </summary>
    public IList<string> DescriptionList { private get; set; }
    public IList<string> DeliveryList { private get; set; }
    public IList<string> ResolvedSymbolList { private get; set; }
    public bool WriteSnapshotSymbolInfo()
    {
        return WriteSnapshotSymbolInfo(DescriptionList, DeliveryList, ResolvedSymbolList);
    }

    /// <summary>
    /// When set, OnTimelineCompleted pauses the progress runner while it writes.
    /// </summary>
    public bool IsRefreshMode { get; set; }

    #endregion


    #region ********* Actions *********

    /// <summary>
    /// Each access creates a new sub-writer bound to this instance, so they hold no state between
    /// calls.
    /// </summary>
    private TRootFormulaWriter RootFormulaWriter => new TRootFormulaWriter(this);
    public TSymbolHeaderWriter SymbolHeaderWriter => new TSymbolHeaderWriter(this);
    public TSymbolInfoWriter SymbolInfoWriter => new TSymbolInfoWriter(this);
    public TFieldHeaderWriter FieldHeaderWriter => new TFieldHeaderWriter(this);
    public TSeasonalityHeaderWriter SeasonalityHeaderWriter => new TSeasonalityHeaderWriter(this);
    public TTimelineWriter TimelineWriter => new TTimelineWriter(this);
    public TDataWriter DataWriter => new TDataWriter(this);

    public void OnRetrieveData()
    {
        // Seasonality returns right after ClearArray, because its header layout is only known
        // after SetTimeline; the seasonality completion handlers do this work instead.
        ClearArray();
        
        if (Seasonality)
            return;
        
        ClearHeaders();
        ClearTimeline();
        ClearData();

        // Headers and the root formula go in now, ahead of the data, in the same order the
        // completion handlers use.
        SymbolHeaderWriter.Write();
        FieldHeaderWriter.Write();
        RootFormulaWriter.Write();
    }



    public void OnSnapshotDataCompleted(DateTime[] timeline, CoreDataView<DateTime> dataView,
        IList<string> descriptionList, IList<string> deliveryList, IList<string> resolvedSymbolList)
    {
        // Order matters: the symbol-info lists and DataView must be set and SetTimeline must run
        // before the sub-writers read them.
        DebugUtil.Verify(IsSnapshot, "Snapshot mode expected");

        DescriptionList = descriptionList;
        DeliveryList = deliveryList;
        ResolvedSymbolList = resolvedSymbolList;

        SetTimeline(timeline);

        DataView = dataView;

        // Seasonality rewrites all headers here, since SetTimeline has just rebuilt the layout
        // they depend on.
        if (Seasonality)
        {

            ClearHeaders();
            ClearTimeline();
            ClearData();

            SymbolHeaderWriter.Write();
            FieldHeaderWriter.Write();
            RootFormulaWriter.Write();

            SeasonalityHeaderWriter.Write();
        }
        // Symbol info, timeline and data are written in both modes; the number formats come last.
        SymbolInfoWriter.Write();

        TimelineWriter.Write();
        DataWriter.Write();

        SetDataNumberFormats();
    }


    public void OnTimelineCompleted( DateTime[] timeline)
    {
        // Real-time counterpart of OnSnapshotDataCompleted: no data view is involved, and the data
        // writer emits formulas.
        DebugUtil.Verify(!IsSnapshot, "Real-time mode expected");
        // A null value in a using statement is allowed in C# and disposes nothing, so the pause
        // only applies in refresh mode.
        using (IsRefreshMode ? CUProgress.PauseRunner() : null)
        {
            SetTimeline(timeline);

            // As in the snapshot handler, the seasonality headers are rebuilt after SetTimeline
            // has replaced the layout.
            if (Seasonality)
            {
                ClearHeaders();
                ClearTimeline();
                ClearData();

                SymbolHeaderWriter.Write();
                FieldHeaderWriter.Write();
                RootFormulaWriter.Write();
                SeasonalityHeaderWriter.Write();
            }
            
            SymbolInfoWriter.Write();
            TimelineWriter.Write();
            DataWriter.Write();

            // Number formats are applied after the data formulas, as in the snapshot path.
            SetDataNumberFormats();
        }
    }



    #endregion
}
