/*
 * Turns the start/end period settings of Excel time-series, formula-builder, forward-curve and
 * time-and-sales parameter objects into the range strings, Excel formula text and concrete times
 * that the data services read. PrepareParameters builds a TTimeRange through GetTimeRange and
 * writes its strings back onto the parameters. Under manual refresh it then calls
 * ResolveManualRefreshParameters, which builds Excel date expressions through FormatDeltaTime,
 * ConvertToExcelDate and ExcelDate and may rewrite RangeType, Bars and Unit on the shared period
 * objects. PrepareDateTimeParamsForService runs that first and then resolves real DateTime values
 * with CalculateDateTime. The later helpers copy prepared parameters into service request objects,
 * read progress records and rewrite formula separators.
 */
using System;
using System.Text;
using CU.ShMem;
using DORLABEX.Base;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using CU.Core;
using DORLABEX.Base.Enums;

namespace UI.Common.Utility
{
    public static class ManagersSharedHelper
    {
        #region Calculate DateTime
        /// <summary>
        /// Resolves StartPeriod.Time and EndPeriod.Time for relative periods. A period whose Unit
        /// is "B" counts bars: the unit comes from the aggregation and the offset is Bars times
        /// AggregationCount, with the count raised to at least 1. For example, Bars 10 with
        /// AggregationCount 0 moves the start back 10 aggregation periods, and with
        /// AggregationCount 5 it moves it back 50. Start offsets are negated for bars and end
        /// offsets are not, so a bar count always moves the start earlier and the end later.
        /// </summary>
        public static void PrepareDateTimeParamsForService(XLForwardCurvesParams parameters)
        {
            // Any exception thrown below is caught and discarded, so Time fields already set
            // before it keep their new values.
            try
            {
                // PrepareParameters runs first because under manual refresh it can change
                // RangeType, Bars and Unit on both periods, and the branches below read those
                // changed values.
                PrepareParameters(parameters);
                //set DateTime for start period
                if (parameters.StartPeriod.RangeType.Value == ETimeRangeType.RelativeToToday && parameters.StartPeriod.Delta.Value == 0 && parameters.StartPeriod.Bars.Value == Int32.MinValue)
                    parameters.StartPeriod.Time.Set(DateTime.Now);
                else if (parameters.StartPeriod.RangeType.Value == ETimeRangeType.RelativeToToday)
                    parameters.StartPeriod.Time.Set(CalculateDateTime(DateTime.Now, parameters.StartPeriod.Unit.Value != "B" ? parameters.StartPeriod.Unit.Value : TTimeRangePeriodUtils.PeriodFromAggregation(parameters.AggregationType.Value), parameters.StartPeriod.Unit.Value != "B" ? parameters.StartPeriod.Delta.Value : -parameters.StartPeriod.Bars.Value * Math.Max(parameters.AggregationCount.Value, 1)));

                //set DateTime for end period
                if (parameters.EndPeriod.RangeType.Value == ETimeRangeType.RelativeToToday && parameters.EndPeriod.Delta.Value == 0 && parameters.EndPeriod.Bars.Value == Int32.MinValue)
                    parameters.EndPeriod.Time.Set(DateTime.Now);
                else if (parameters.EndPeriod.RangeType.Value == ETimeRangeType.RelativeToToday)
                    parameters.EndPeriod.Time.Set(CalculateDateTime(DateTime.Now, parameters.EndPeriod.Unit.Value != "B" ? parameters.EndPeriod.Unit.Value : TTimeRangePeriodUtils.PeriodFromAggregation(parameters.AggregationType.Value), parameters.EndPeriod.Unit.Value != "B" ? parameters.EndPeriod.Delta.Value : parameters.EndPeriod.Bars.Value * Math.Max(parameters.AggregationCount.Value, 1)));

                // This runs after both today-relative steps because it reads the other end's Time,
                // which may have just been set. The else-if means that when both ends are
                // RelativeToOther only the start is resolved, and it is resolved from the end's
                // existing Time.
                if (parameters.StartPeriod.RangeType.Value == ETimeRangeType.RelativeToOther)
                    //relative start to end
                    parameters.StartPeriod.Time.Set(CalculateDateTime(parameters.EndPeriod.Time.Value, parameters.StartPeriod.Unit.Value != "B" ? parameters.StartPeriod.Unit.Value : TTimeRangePeriodUtils.PeriodFromAggregation(parameters.AggregationType.Value), parameters.StartPeriod.Unit.Value != "B" ? parameters.StartPeriod.Delta.Value : -parameters.StartPeriod.Bars.Value * Math.Max(parameters.AggregationCount.Value, 1)));
                else if (parameters.EndPeriod.RangeType.Value == ETimeRangeType.RelativeToOther)
                    //relative end to start
                    parameters.EndPeriod.Time.Set(CalculateDateTime(parameters.StartPeriod.Time.Value, parameters.EndPeriod.Unit.Value != "B" ? parameters.EndPeriod.Unit.Value : TTimeRangePeriodUtils.PeriodFromAggregation(parameters.AggregationType.Value), parameters.EndPeriod.Unit.Value != "B" ? parameters.EndPeriod.Delta.Value : parameters.EndPeriod.Bars.Value * Math.Max( parameters.AggregationCount.Value, 1)));
            }
            catch (Exception ex)
            { }

        }

        /// <summary>
        /// Performs the same steps as the forward-curves overload, reading the same
        /// AggregationType, AggregationCount and period fields from the formula-builder parameters.
        /// </summary>
        public static void PrepareDateTimeParamsForService(XLFormulaBuilderParams parameters)
        {
            try
            {
                // This resolves to the private XLFormulaBuilderParams overload, so range strings
                // and any manual-refresh rewrites are in place before the times are computed.
                PrepareParameters(parameters);
                //set DateTime for start period
                if (parameters.StartPeriod.RangeType.Value == ETimeRangeType.RelativeToToday && parameters.StartPeriod.Delta.Value == 0 && parameters.StartPeriod.Bars.Value == Int32.MinValue)
                    parameters.StartPeriod.Time.Set(DateTime.Now);
                else if (parameters.StartPeriod.RangeType.Value == ETimeRangeType.RelativeToToday)
                    parameters.StartPeriod.Time.Set(CalculateDateTime(DateTime.Now, parameters.StartPeriod.Unit.Value != "B" ? parameters.StartPeriod.Unit.Value : TTimeRangePeriodUtils.PeriodFromAggregation(parameters.AggregationType.Value), parameters.StartPeriod.Unit.Value != "B" ? parameters.StartPeriod.Delta.Value : -parameters.StartPeriod.Bars.Value * Math.Max(parameters.AggregationCount.Value, 1)));
                
                //set DateTime for end period
                if (parameters.EndPeriod.RangeType.Value == ETimeRangeType.RelativeToToday && parameters.EndPeriod.Delta.Value == 0 && parameters.EndPeriod.Bars.Value == Int32.MinValue)
                    parameters.EndPeriod.Time.Set(DateTime.Now);
                else if (parameters.EndPeriod.RangeType.Value == ETimeRangeType.RelativeToToday)
                    parameters.EndPeriod.Time.Set(CalculateDateTime(DateTime.Now, parameters.EndPeriod.Unit.Value != "B" ? parameters.EndPeriod.Unit.Value : TTimeRangePeriodUtils.PeriodFromAggregation(parameters.AggregationType.Value), parameters.EndPeriod.Unit.Value != "B" ? parameters.EndPeriod.Delta.Value : parameters.EndPeriod.Bars.Value * Math.Max(parameters.AggregationCount.Value, 1)));

                if (parameters.StartPeriod.RangeType.Value == ETimeRangeType.RelativeToOther)
                    //relative start to end
                    parameters.StartPeriod.Time.Set(CalculateDateTime(parameters.EndPeriod.Time.Value, parameters.StartPeriod.Unit.Value != "B" ? parameters.StartPeriod.Unit.Value : TTimeRangePeriodUtils.PeriodFromAggregation(parameters.AggregationType.Value), parameters.StartPeriod.Unit.Value != "B" ? parameters.StartPeriod.Delta.Value : -parameters.StartPeriod.Bars.Value * Math.Max(parameters.AggregationCount.Value, 1)));
                else if (parameters.EndPeriod.RangeType.Value == ETimeRangeType.RelativeToOther)
                    //relative end to start
                    parameters.EndPeriod.Time.Set(CalculateDateTime(parameters.StartPeriod.Time.Value, parameters.EndPeriod.Unit.Value != "B" ? parameters.EndPeriod.Unit.Value : TTimeRangePeriodUtils.PeriodFromAggregation(parameters.AggregationType.Value), parameters.EndPeriod.Unit.Value != "B" ? parameters.EndPeriod.Delta.Value : parameters.EndPeriod.Bars.Value * Math.Max( parameters.AggregationCount.Value, 1)));
            }
            catch (Exception ex)
            {}
            
        }

        /// <summary>
        /// Private counterpart of the public overloads for formula-builder parameters. It takes the
        /// aggregation from AggregationType and the granularity from AggregationCount.
        /// </summary>
        private static TTimeRange PrepareParameters(XLFormulaBuilderParams parameters)
        {
            string timeRangeFromStr;
            // timeRangeFromStr is non-empty only under automatic refresh. Otherwise the
            // manual-refresh block below replaces it.
            TTimeRange range = GetTimeRange(parameters.StartPeriod, parameters.EndPeriod, parameters.AggregationType.Value, parameters.AggregationCount.Value, parameters.AutomaticRefresh.Value, parameters.IntradayTimeRange.Value, parameters.Fill.Value, parameters.TimelineMerge.Value, parameters.DayOfWeek.Value, parameters.Months.Value, out timeRangeFromStr);
            parameters.TimeRangeFromStr.Set(timeRangeFromStr);
            parameters.RangeString.Set(range.RangeString);
            parameters.FullAggregationString.Set(range.AsFullAggregationString);
            // This string combines aggregation, fill and count and is stored separately from the
            // full aggregation string of the range object.
            string dataAggregationString = TTimeRange.CreateAggregationAndFillString(parameters.AggregationType.Value.ToString(), parameters.Fill.Value, parameters.AggregationCount.Value);
            parameters.DataAggregationString.Set(dataAggregationString);
            //manual refresh
            if (!parameters.AutomaticRefresh.Value)
            {
                string timeRangeToStr;
                Int32 timeRangeBars;
                // The three outputs overwrite the from-string set above. This call can also change
                // the RangeType and Bars of the period objects that the caller passed in.
                ResolveManualRefreshParameters(parameters.StartPeriod, parameters.EndPeriod, parameters.AggregationType.Value, out timeRangeFromStr, out timeRangeToStr, out timeRangeBars);
                parameters.TimeRangeFromStr.Set(timeRangeFromStr);
                parameters.TimeRangeToStr.Set(timeRangeToStr);
                parameters.TimeRangeBars.Set(timeRangeBars);
            }
            return range;
        }

        /// <summary>
        /// Shifts dateTime by delta units of the given code: "W" adds 7·delta days and "Q" adds
        /// 3·delta months. For example, ("Q", -2) moves the time back six months. Any other code,
        /// including an empty one, returns dateTime unchanged.
        /// </summary>
        private static DateTime CalculateDateTime(DateTime dateTime, string unit, int delta)
        {
            switch (unit)
            {
                case "s":
                    return dateTime.AddSeconds(delta);
                case "m":
                    return dateTime.AddMinutes(delta);
                case "h":
                    return dateTime.AddHours(delta);
                case "D":
                    return dateTime.AddDays(delta);
                case "W":
                    return dateTime.AddDays(7 * (delta));
                case "M":
                    return dateTime.AddMonths(delta);
                case "Q":
                    return dateTime.AddMonths(3 * delta);
                case "Y":
                    return dateTime.AddYears(delta);
                default:
                    return dateTime;
            }
        }
        #endregion
        #region Prepare Params
        /// <summary>
        /// Prepares time-series parameters. The aggregation comes from Aggregation and the
        /// granularity from OutputGranularityAmount, and the results are written back onto the same
        /// parameter object that is returned with the range.
        /// </summary>
        public static TTimeRange PrepareParameters(XLTimeSeriesParams parameters)
        {
            string timeRangeFromStr;
            // The from-string produced here is filled only when AutomaticRefresh is true. Under
            // manual refresh the block below replaces it.
            TTimeRange range = GetTimeRange(parameters.StartPeriod, parameters.EndPeriod, parameters.Aggregation.Value, parameters.OutputGranularityAmount.Value, parameters.AutomaticRefresh.Value,
                parameters.IntradayTimeRange.Value, parameters.Fill.Value, parameters.TimelineMerge.Value, parameters.DayOfWeek.Value, parameters.Months.Value, out timeRangeFromStr);
            parameters.TimeRangeFromStr.Set(timeRangeFromStr);
            parameters.RangeString.Set(range.RangeString);
            parameters.FullAggregationString.Set(range.AsFullAggregationString);

            // DataAggregationString carries aggregation plus fill plus granularity.
            // FullAggregationString above comes from the TTimeRange itself.
            string dataAggregationString = TTimeRange.CreateAggregationAndFillString(parameters.Aggregation.Value.ToString(), parameters.Fill.Value, parameters.OutputGranularityAmount.Value);
            parameters.DataAggregationString.Set(dataAggregationString);

            //manual refresh
            if (!parameters.AutomaticRefresh.Value)
            {
                string timeRangeToStr;
                Int32 timeRangeBars;
                // Manual refresh needs explicit Excel expressions for both ends and possibly a bar
                // count. This call supplies them and may rewrite RangeType, Bars and Unit on the
                // two periods.
                ResolveManualRefreshParameters(parameters.StartPeriod, parameters.EndPeriod, parameters.Aggregation.Value, out timeRangeFromStr, out timeRangeToStr, out timeRangeBars);
                parameters.TimeRangeFromStr.Set(timeRangeFromStr);
                parameters.TimeRangeToStr.Set(timeRangeToStr);
                parameters.TimeRangeBars.Set(timeRangeBars);
            }
            return range;
        }

        /// <summary>
        /// Same preparation as the time-series overload, reading AggregationType and
        /// AggregationCount from the forward-curve parameters.
        /// </summary>
        public static TTimeRange PrepareParameters(XLForwardCurvesParams parameters)
        {
            string timeRangeFromStr;
            TTimeRange range = GetTimeRange(parameters.StartPeriod, parameters.EndPeriod, parameters.AggregationType.Value, parameters.AggregationCount.Value, parameters.AutomaticRefresh.Value, 
                parameters.IntradayTimeRange.Value, parameters.Fill.Value, parameters.TimelineMerge.Value, parameters.DayOfWeek.Value, parameters.Months.Value, out timeRangeFromStr);
            parameters.TimeRangeFromStr.Set(timeRangeFromStr);
            parameters.RangeString.Set(range.RangeString);
            parameters.FullAggregationString.Set(range.AsFullAggregationString);

            string dataAggregationString = TTimeRange.CreateAggregationAndFillString(parameters.AggregationType.Value.ToString(), parameters.Fill.Value, parameters.AggregationCount.Value);
            parameters.DataAggregationString.Set(dataAggregationString);

            //manual refresh
            if (!parameters.AutomaticRefresh.Value)
            {
                string timeRangeToStr;
                Int32 timeRangeBars;
                ResolveManualRefreshParameters(parameters.StartPeriod, parameters.EndPeriod, parameters.AggregationType.Value, out timeRangeFromStr, out timeRangeToStr, out timeRangeBars);
                parameters.TimeRangeFromStr.Set(timeRangeFromStr);
                parameters.TimeRangeToStr.Set(timeRangeToStr);
                parameters.TimeRangeBars.Set(timeRangeBars);
            }
            return range;
        }

        /// <summary>
        /// Builds the TTimeRange from both periods plus the aggregation and filter settings.
        /// Through its out parameter it also returns the ICERangeDef text used under automatic
        /// refresh, which is an empty string otherwise.
        /// </summary>
        private static TTimeRange GetTimeRange(XLTimeSeriesPeriod startPeriod, XLTimeSeriesPeriod endPeriod, EAggregation aggregation, int granularity, bool automaticRefresh, string intradayTimeRange, EFill fill, EMergeOption timelineMerge, string dayOfWeek, string months,out string timeRangeFromStr)
        {
            // Fixed periods ignore Delta and Bars, so zeros are passed for them and stale relative
            // values have no effect on a fixed range.
            var startDelta = startPeriod.RangeType.Value == ETimeRangeType.Fixed ? 0 : startPeriod.Delta.Value;
            var endDelta = endPeriod.RangeType.Value == ETimeRangeType.Fixed ? 0 : endPeriod.Delta.Value;
            var startBars = startPeriod.RangeType.Value == ETimeRangeType.Fixed ? 0 : startPeriod.Bars.Value;
            var endBars = endPeriod.RangeType.Value == ETimeRangeType.Fixed ? 0 : endPeriod.Bars.Value;
            string aggregationString = TTimeRange.CreateAggregationString(aggregation.ToString(), granularity);
            string aggregationWithFillString = TTimeRange.CreateAggregationAndFillString(aggregation.ToString(), fill, granularity);
            TTimeOfDayRange timeOfDayRange = null;
            // Only second, minute and hour aggregations parse IntradayTimeRange. Every other
            // aggregation passes a null time-of-day range.
            if (aggregation == EAggregation.Minute || aggregation == EAggregation.Hour || aggregation == EAggregation.Second)
                timeOfDayRange = TTimeOfDayRange.Parse(intradayTimeRange);
            var dt = new TTimeRange(startPeriod.Time.Value, startDelta, startBars, startPeriod.Unit.Value, startPeriod.RangeType.Value.ToString(), endPeriod.Time.Value, endDelta, endBars, endPeriod.Unit.Value, endPeriod.RangeType.Value.ToString(), aggregationString, timelineMerge, dayOfWeek, timeOfDayRange, months, automaticRefresh, aggregationWithFillString);
            timeRangeFromStr = string.Empty;
            // Fixed ends pass their Time as text, and relative ends pass an empty string, which
            // makes CreateTimeRangeString write the offset form instead.
            if (automaticRefresh)
                timeRangeFromStr = CreateTimeRangeString(startPeriod.RangeType.Value == ETimeRangeType.Fixed ? startPeriod.Time.Value.ToString() : string.Empty, startDelta, startBars, startPeriod.Unit.Value,
                    endPeriod.RangeType.Value == ETimeRangeType.Fixed ? endPeriod.Time.Value.ToString() : string.Empty, endDelta, endBars, endPeriod.Unit.Value);
            return dt;
        }

        /// <summary>
        /// Builds an ICERangeDef call from two ends. A fixed end is written as its quoted time
        /// followed by empty slots. A relative end is written as date, count and quoted unit. For
        /// example, a fixed start "T" and an end with delta 0, bars 0 and unit "D" give
        /// ICERangeDef("T",,,"TodayFunc()",0,"D"), where TodayFunc stands for TTimeRange.TodayFunc.
        /// </summary>
        private static string CreateTimeRangeString(string starttime, int startdelta, int startbars, string startunit,string endtime, int enddelta, int endbars, string endunit)
        {
            var separator = ",";
            // A positive bar count replaces the delta and leaves the date slot empty. For example,
            // startbars 5 with unit "D" writes ,5,"D", as the start. Bars of zero or
            // Int32.MinValue fall back to the delta anchored on the today function.
            return @"ICERangeDef(" + (starttime.Length > 0 ? "\"" + starttime + "\"" + separator + separator+separator : (startbars > 0 ? "" : "\"" + TTimeRange.TodayFunc + "()\"") + separator + (startbars > 0 ? startbars.ToString() : startdelta.ToString()) + separator + "\"" + startunit + "\"" + separator) + (endtime.Length > 0 ? "\"" + endtime + "\"" + separator + separator+separator : (endbars > 0 ? "" : "\"" + TTimeRange.TodayFunc + "()\"") + separator + (endbars > 0 ? endbars.ToString() : enddelta.ToString()) + separator + "\"" + endunit + "\"") + ")";
        }

        /// <summary>
        /// Fills the manual-refresh outputs: Excel expressions for the start and end, and a bar
        /// count. Int32.MinValue in Bars marks a period that is not bar-based. The steps rewrite
        /// RangeType, Bars and Unit on the periods themselves, and later steps read strings set by
        /// earlier ones, so their order matters.
        /// </summary>
        private static void ResolveManualRefreshParameters(XLTimeSeriesPeriod startPeriod, XLTimeSeriesPeriod endPeriod, EAggregation aggregation, out string timeRangeFromStr, out string timeRangeToStr, out Int32 timeRangeBars)
        {
            // With no matching branch, the outputs stay as empty strings and a zero bar count.
            timeRangeFromStr = string.Empty;
            timeRangeToStr = string.Empty;
            timeRangeBars = 0;
            // A fixed start with a real time becomes a DATE expression. Bars is set to
            // Int32.MinValue so the bar-based steps below treat the start as time-based.
            if (startPeriod.RangeType.Value==ETimeRangeType.Fixed && startPeriod.Time.Value != DateTime.MinValue)
            {
                timeRangeFromStr = ConvertToExcelDate(startPeriod.Time.Value.ToString());
                startPeriod.RangeType.Set(ETimeRangeType.Fixed);
                startPeriod.Bars.Set(Int32.MinValue);
            }
            else if (startPeriod.Bars.Value == Int32.MinValue && startPeriod.Delta.Value != Int32.MinValue && startPeriod.Unit.Value != "B" && startPeriod.RangeType.Value == ETimeRangeType.RelativeToToday)
            {
                // A zero delta takes its unit from the aggregation, so FormatDeltaTime gives the
                // now function for minute or hour aggregation and the today function otherwise.
                if (startPeriod.Delta.Value == 0)
                    startPeriod.Unit.Set(TTimeRangePeriodUtils.PeriodFromAggregation(aggregation));
                timeRangeFromStr = FormatDeltaTime(TTimeRange.TodayFunc + "()", startPeriod.Delta.Value.ToString(), startPeriod.Unit.Value);
            }
            // The end is handled the same way as the start, and its fixed Time also clears Bars to
            // Int32.MinValue.
            if (endPeriod.RangeType.Value==ETimeRangeType.Fixed && endPeriod.Time.Value != DateTime.MinValue)
            {
                timeRangeToStr = ConvertToExcelDate(endPeriod.Time.Value.ToString());
                endPeriod.Bars.Set(Int32.MinValue);
                endPeriod.RangeType.Set(ETimeRangeType.Fixed);
            }
            else if (endPeriod.Bars.Value == Int32.MinValue && endPeriod.Delta.Value != Int32.MinValue && endPeriod.Unit.Value != "B" && endPeriod.RangeType.Value == ETimeRangeType.RelativeToToday)
            {
                if (endPeriod.Delta.Value == 0)
                    endPeriod.Unit.Set(TTimeRangePeriodUtils.PeriodFromAggregation(aggregation));
                timeRangeToStr = FormatDeltaTime(TTimeRange.TodayFunc + "()", endPeriod.Delta.ToString(), endPeriod.Unit.Value);
            }
            // When both ends are bar-based and relative to each other, no anchor exists, so the
            // method returns with empty strings and a zero bar count.
            if (startPeriod.Bars.Value != Int32.MinValue && startPeriod.RangeType.Value == ETimeRangeType.RelativeToOther && endPeriod.Bars.Value != Int32.MinValue && endPeriod.RangeType.Value == ETimeRangeType.RelativeToOther)
                return;
            // A start relative to the end is built from timeRangeToStr, so it depends on the end
            // having been resolved above. A bar-based start instead supplies the bar count and
            // leaves the from-string empty.
            if (startPeriod.RangeType.Value == ETimeRangeType.RelativeToOther)
            {
                if (startPeriod.Bars.Value == Int32.MinValue)
                {
                    timeRangeFromStr = FormatDeltaTime(timeRangeToStr, startPeriod.Delta.ToString(), startPeriod.Unit.Value);
                }
                else
                {
                    timeRangeBars = startPeriod.Bars.Value;
                    timeRangeFromStr = "";
                }
            }
            // A time-based start with an end counted in bars ("B") passes the end's count through
            // timeRangeBars and marks the end RelativeToOther, so the step at 251 takes its bar
            // branch.
            if (startPeriod.Bars.Value == Int32.MinValue && endPeriod.Bars.Value != Int32.MinValue && endPeriod.Unit.Value == "B")
            {
                timeRangeBars = endPeriod.Bars.Value;
                endPeriod.RangeType.Set(ETimeRangeType.RelativeToOther);
            }
            // A bar-based start in a time unit becomes an offset back from the end string. For
            // example, Bars 10 with unit "D" and an end string X gives "X - 10".
            if (startPeriod.Bars.Value != Int32.MinValue && endPeriod.Bars.Value == Int32.MinValue && startPeriod.Unit.Value != "B")
            {
                timeRangeFromStr = FormatDeltaTime(timeRangeToStr, (-startPeriod.Bars.Value).ToString(), startPeriod.Unit.Value);
                startPeriod.RangeType.Value = ETimeRangeType.RelativeToOther;
            }
            // This runs after the start steps so that an end relative to the start can use the
            // from-string they produced. A bar-based end supplies the bar count instead and clears
            // the to-string.
            if (endPeriod.RangeType.Value == ETimeRangeType.RelativeToOther)
            {
                if (endPeriod.Bars.Value == Int32.MinValue)
                {
                    timeRangeToStr = FormatDeltaTime(timeRangeFromStr, endPeriod.Delta.ToString(), endPeriod.Unit.Value);
                }
                else
                {
                    timeRangeBars = endPeriod.Bars.Value;
                    timeRangeToStr = "";
                }
            }
            // A start counted in bars ("B") against a time-based end passes its count as
            // timeRangeBars and is marked RelativeToOther.
            if (startPeriod.Bars.Value != Int32.MinValue && endPeriod.Bars.Value == Int32.MinValue && startPeriod.Unit.Value == "B")
            {
                timeRangeBars = startPeriod.Bars.Value;
                startPeriod.RangeType.Set(ETimeRangeType.RelativeToOther);
            }
        }

        /// <summary>
        /// Writes an Excel expression for originalDate shifted by offset units. For example, offset
        /// "-3" with unit "D" gives "X - 3", "2" with "W" gives "X + 14", and "-2" with "Q" gives
        /// EDateFunc(X,-6). An empty or non-integer offset returns the converted date unchanged.
        /// </summary>
        private static string FormatDeltaTime(string originalDate, string offset, string unit)
        {
            var separator = ",";
            string exlDate = ConvertToExcelDate(originalDate);
            if (String.IsNullOrEmpty(offset))
                return exlDate;
            int res;
            if (!Int32.TryParse(offset, out res))
                return exlDate;
            // A zero offset in minutes or hours means the current moment, so the now function is
            // returned. Every other unit, "s" included, returns the converted date.
            if (res == 0)
            {
                if (unit == "m" || unit == "h")
                    return (TTimeRange.NowFunc + "()");
                else
                    return exlDate;
            }
            // The sign is written as an operator and the magnitude as a positive number, so day,
            // week and time offsets never produce "+ -n". The month-based units pass the signed
            // value to EDateFunc instead.
            var sign = res >= 0 ? " + " : " - ";
            switch (unit)
            {
                // TimeFunc takes hour, minute and second by position, so the empty slots select
                // the part being shifted. For example, 30 seconds gives TimeFunc(,,30). A today
                // base switches to the now function so that the time of day is kept.
                case "s": return (isToday(exlDate) ? TTimeRange.NowFunc + "()" : exlDate) + sign + TTimeRange.TimeFunc + "(" + separator + separator + Math.Abs(res) + ")";
                case "m": return (isToday(exlDate) ? TTimeRange.NowFunc + "()" : exlDate) + sign + TTimeRange.TimeFunc + "(" + separator + Math.Abs(res) + separator + ")";
                case "h": return (isToday(exlDate) ? TTimeRange.NowFunc + "()" : exlDate) + sign + TTimeRange.TimeFunc + "(" + Math.Abs(res) + separator + separator + ")";
                case "D": return (exlDate) + sign + Math.Abs(res);
                case "W": return (exlDate) + sign + Math.Abs(7 * res);
                case "M": return TTimeRange.EDateFunc + "(" + exlDate + separator + res + ")";
                case "Q": return TTimeRange.EDateFunc + "(" + exlDate + separator + (3 * res) + ")";
                case "Y": return TTimeRange.EDateFunc + "(" + exlDate + separator + (12 * res) + ")";
                default: return exlDate;
            }
        }

        /// <summary>
        /// Normalises a date to Excel formula text. Text containing "TODAY()", "NOW()" or "DATE("
        /// is returned as it is, so an expression that has already been built is not processed
        /// again.
        /// </summary>
        private static string ConvertToExcelDate(string originalDate)
        {
            if (originalDate.Contains("TODAY()") || originalDate.Contains("NOW()"))
                return originalDate;
            if (originalDate.Contains("DATE("))
                return originalDate;
            DateTime dt;
            // Text that does not parse as a DateTime falls back to the today function, so an empty
            // input gives today.
            if (!DateTime.TryParse(originalDate, out dt))
                return TTimeRange.TodayFunc + "()";
            return ExcelDate(dt);
        }

        /// <summary>
        /// At exactly midnight only DateFunc(year,month,day) is written. Any other time adds
        /// TimeFunc(hour,minute,second). For example, 14:30:00 appends " + TimeFunc(14,30,0)".
        /// Fractions of a second are dropped.
        /// </summary>
        private static string ExcelDate(DateTime dt)
        {
            var separator = ",";
            if (dt.TimeOfDay.Ticks == 0)
                return string.Format(TTimeRange.DateFunc + "({1}{0}{2}{0}{3})", separator , dt.Year,
                                     dt.Month, dt.Day);
            return string.Format(TTimeRange.DateFunc + "({1}{0}{2}{0}{3}) + " + TTimeRange.TimeFunc + "({4}{0}{5}{0}{6})", separator , dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
        }

        /// <summary>
        /// The comparison is on upper-cased text, so the four accepted spellings match in any
        /// letter case. Any expression around them, such as "TODAY()+1", does not match.
        /// </summary>
        private static bool isToday(string exp)
        {
            exp = exp.ToUpper();
            return exp == "TODAY()" || exp == "FSTODAY()" || exp == "TODAY" || exp == "FSTODAY";
        }
        #endregion
        #region TimeAndSales

        /// <summary>
        /// Calculates the TimeRange start and end strings for the TimeAndSales request in Excel format. The result of this calculation is stored in the properties:
        /// TimeRangeFromStr and TimeRangeToStr, which are passed to the TimeAndSales service.
        /// </summary>
        public static void CreateTimeAndSalesTimesStrings(XLTimeAndSalesParams xlParams)
        {
            // The end is resolved first because a relative start is built from TimeRangeToStr.
            // Without an end date, the end is the current-time function passed through
            // ConvertToExcelDate.
            if (xlParams.EndPeriod.Date.Value > DateTime.MinValue)
                xlParams.TimeRangeToStr.Set(ExcelDate(xlParams.EndPeriod.Date.Value));
            else
                xlParams.TimeRangeToStr.Set(FormatUpperDeltaTime(TTimeRange.NowFunc + "()", "", "")); 
            // A start date takes priority. A start counted in Value bars sets only TimeRangeBars
            // and leaves TimeRangeFromStr as it was. Any other start is the Delta offset back from
            // the end string in the period's upper-case unit.
            if (xlParams.StartPeriod.Date.Value > DateTime.MinValue)
                xlParams.TimeRangeFromStr.Set(ExcelDate(xlParams.StartPeriod.Date.Value));
            else if (xlParams.StartPeriod.Period.Value == EAggregation.Value)
                xlParams.TimeRangeBars.Set(xlParams.StartPeriod.Bars.Value);
            else
                xlParams.TimeRangeFromStr.Set(FormatUpperDeltaTime(xlParams.TimeRangeToStr.Value, xlParams.StartPeriod.Delta.Value.ToString(), TimeAndSalesStringUpperCode(xlParams.StartPeriod.Period.Value)));
        }

        /// <summary>
        /// Formats a date-time value in Excel format (calc. Excel DATE + Excel TIME)
        /// </summary>
        private static string FormatUpperDeltaTime(string originalDate, string offset, string unit)
        {
            var separator = ",";
            string exlDate = ConvertToExcelDate(originalDate);
            if (String.IsNullOrEmpty(offset))
                return exlDate;
            int res;
            if (!Int32.TryParse(offset, out res))
                return exlDate;
            // Unlike FormatDeltaTime, a zero offset in seconds also returns the now function here.
            if (res == 0)
            {
                if (unit == "SEC" || unit == "MIN" || unit == "H")
                    return (TTimeRange.NowFunc + "()");
                else
                    return exlDate;
            }
            var sign = res >= 0 ? " + " : " - ";
            switch (unit)
            {
                // The cases match FormatDeltaTime but use the codes from
                // TimeAndSalesStringUpperCode. For example, -15 "MIN" on a today base gives
                // NowFunc() - TimeFunc(,15,).
                case "SEC": return (isToday(exlDate) ? TTimeRange.NowFunc + "()" : exlDate) + sign + TTimeRange.TimeFunc + "(" + separator + separator + Math.Abs(res) + ")";
                case "MIN": return (isToday(exlDate) ? TTimeRange.NowFunc + "()" : exlDate) + sign + TTimeRange.TimeFunc + "(" + separator + Math.Abs(res) + separator + ")";
                case "H": return (isToday(exlDate) ? TTimeRange.NowFunc + "()" : exlDate) + sign + TTimeRange.TimeFunc + "(" + Math.Abs(res) + separator + separator + ")";
                case "D": return (exlDate) + sign + Math.Abs(res);
                case "W": return (exlDate) + sign + Math.Abs(7 * res);
                case "M": return TTimeRange.EDateFunc + "(" + exlDate + separator + res + ")";
                case "Q": return TTimeRange.EDateFunc + "(" + exlDate + separator + (3 * res) + ")";
                case "Y": return TTimeRange.EDateFunc + "(" + exlDate + separator + (12 * res) + ")";
                default: return exlDate;
            }
        }

        /// <summary>
        /// Maps an aggregation to its time-and-sales unit code. Any aggregation not listed,
        /// including Value (a count of bars), maps to "B", which FormatUpperDeltaTime treats as no offset.
        /// </summary>
        public static string TimeAndSalesStringUpperCode(EAggregation value)
        {
            switch (value)
            {
                case EAggregation.Second: return "SEC";
                case EAggregation.Minute: return "MIN";
                case EAggregation.Hour: return "H";
                case EAggregation.Day: return "D";
                case EAggregation.Week: return "W";
                case EAggregation.Month: return "M";
                case EAggregation.Quarter: return "Q";
                case EAggregation.Year: return "Y";
                default: return "B";
            }
        }
        #endregion
        /// <summary>
        /// Copies formula-builder settings into the formula-value service request: the formulas,
        /// the key, the aggregation, both periods, the filters and the output options.
        /// </summary>
        public static void ConvertToSvcParams(XLFormulaBuilderParams input, XLFormulaValueParams output)
        {
            // Formulas are appended one at a time in index order, so the output list keeps the
            // input order.
            for (uint i = 0; i < input.Formulas.Count; i++)
                output.Formulas.Append(input.Formulas.GetStringAt(i));
            output.Key.Set(input.Key.Value);
            output.TimeSeriesParams.Base.IsSnapshot.Set(input.Base.IsSnapshot.Value);
            output.TimeSeriesParams.Aggregation.Set(input.AggregationType.Value);
            output.TimeSeriesParams.AggregationCount.Set(input.AggregationCount.Value);
            output.TimeSeriesParams.StartPeriod.RangeType.Set(input.StartPeriod.RangeType.Value);
            output.TimeSeriesParams.StartPeriod.Time.Set(input.StartPeriod.Time.Value);
            output.TimeSeriesParams.StartPeriod.Bars.Set(input.StartPeriod.Bars.Value);
            output.TimeSeriesParams.StartPeriod.Delta.Set(input.StartPeriod.Delta.Value);
            output.TimeSeriesParams.StartPeriod.Unit.Set(input.StartPeriod.Unit.Value);
            output.TimeSeriesParams.EndPeriod.RangeType.Set(input.EndPeriod.RangeType.Value);
            output.TimeSeriesParams.EndPeriod.Time.Set(input.EndPeriod.Time.Value);
            output.TimeSeriesParams.EndPeriod.Bars.Set(input.EndPeriod.Bars.Value);
            output.TimeSeriesParams.EndPeriod.Delta.Set(input.EndPeriod.Delta.Value);
            output.TimeSeriesParams.EndPeriod.Unit.Set(input.EndPeriod.Unit.Value);
            output.TimeSeriesParams.Fill.Set(input.Fill.Value);
            output.TimeSeriesParams.Sort.Set(input.Sort.Value);
            output.TimeSeriesParams.TimelineMerge.Set(input.TimelineMerge.Value);
            output.TimeSeriesParams.IntradayTimeRange.Set(input.IntradayTimeRange.Value);
            output.TimeSeriesParams.AutomaticRefresh.Set(input.AutomaticRefresh.Value);
            output.TimeSeriesParams.DayOfWeek.Set(input.DayOfWeek.Value);
            output.TimeSeriesParams.Months.Set(input.Months.Value);
            // Seasonality is copied only by this overload. The forward-curves overload below has
            // no such field to copy.
            output.TimeSeriesParams.Seasonality.Set(input.Seasonality.Value);

            output.TimeSeriesParams.Base.OutputCell.Set(input.Base.OutputCell.Value);
            output.TimeSeriesParams.Base.ClearArray.Set(input.Base.ClearArray.Value);
            output.TimeSeriesParams.Base.UseReference.Set(input.Base.UseReference.Value);
            output.TimeSeriesParams.Base.ShowNA.Set(input.Base.ShowNA.Value);
            output.TimeSeriesParams.Base.ShowZero.Set(input.Base.ShowZero.Value);
            output.TimeSeriesParams.Base.Plot.Set(input.Base.Plot.Value);
            output.TimeSeriesParams.Base.VerticalAsDefault.Set(input.Base.VerticalAsDefault.Value);
            output.TimeSeriesParams.Base.UsePrecision.Set(input.Base.UsePrecision.Value);
            output.TimeSeriesParams.Base.Precision.Set(input.Base.Precision.Value);
            output.TimeSeriesParams.Base.DateFormat.Set(input.Base.DateFormat.Value);
            output.TimeSeriesParams.Base.TimeFormat.Set(input.Base.TimeFormat.Value);
            output.TimeSeriesParams.Base.ClientID.Set(input.Base.ClientID.Value);
        }

        /// <summary>
        /// Copies the same settings as the formula-builder overload, except Seasonality.
        /// </summary>
        public static void ConvertToSvcParams(XLForwardCurvesParams input, XLFormulaValueParams output)
        {
            for (uint i = 0; i < input.Formulas.Count; i++)
                output.Formulas.Append(input.Formulas.GetStringAt(i));
            output.Key.Set(input.Key.Value);
            output.TimeSeriesParams.Base.IsSnapshot.Set(input.Base.IsSnapshot.Value);
            output.TimeSeriesParams.Aggregation.Set(input.AggregationType.Value);
            output.TimeSeriesParams.AggregationCount.Set(input.AggregationCount.Value);
            output.TimeSeriesParams.StartPeriod.RangeType.Set(input.StartPeriod.RangeType.Value);
            output.TimeSeriesParams.StartPeriod.Time.Set(input.StartPeriod.Time.Value);
            output.TimeSeriesParams.StartPeriod.Bars.Set(input.StartPeriod.Bars.Value);
            output.TimeSeriesParams.StartPeriod.Delta.Set(input.StartPeriod.Delta.Value);
            output.TimeSeriesParams.StartPeriod.Unit.Set(input.StartPeriod.Unit.Value);
            output.TimeSeriesParams.EndPeriod.RangeType.Set(input.EndPeriod.RangeType.Value);
            output.TimeSeriesParams.EndPeriod.Time.Set(input.EndPeriod.Time.Value);
            output.TimeSeriesParams.EndPeriod.Bars.Set(input.EndPeriod.Bars.Value);
            output.TimeSeriesParams.EndPeriod.Delta.Set(input.EndPeriod.Delta.Value);
            output.TimeSeriesParams.EndPeriod.Unit.Set(input.EndPeriod.Unit.Value);
            output.TimeSeriesParams.Fill.Set(input.Fill.Value);
            output.TimeSeriesParams.Sort.Set(input.Sort.Value);
            output.TimeSeriesParams.TimelineMerge.Set(input.TimelineMerge.Value);
            output.TimeSeriesParams.IntradayTimeRange.Set(input.IntradayTimeRange.Value);
            output.TimeSeriesParams.AutomaticRefresh.Set(input.AutomaticRefresh.Value);
            output.TimeSeriesParams.DayOfWeek.Set(input.DayOfWeek.Value);
            output.TimeSeriesParams.Months.Set(input.Months.Value);

            output.TimeSeriesParams.Base.OutputCell.Set(input.Base.OutputCell.Value);
            output.TimeSeriesParams.Base.ClearArray.Set(input.Base.ClearArray.Value);
            output.TimeSeriesParams.Base.UseReference.Set(input.Base.UseReference.Value);
            output.TimeSeriesParams.Base.ShowNA.Set(input.Base.ShowNA.Value);
            output.TimeSeriesParams.Base.ShowZero.Set(input.Base.ShowZero.Value);
            output.TimeSeriesParams.Base.Plot.Set(input.Base.Plot.Value);
            output.TimeSeriesParams.Base.VerticalAsDefault.Set(input.Base.VerticalAsDefault.Value);
            output.TimeSeriesParams.Base.UsePrecision.Set(input.Base.UsePrecision.Value);
            output.TimeSeriesParams.Base.Precision.Set(input.Base.Precision.Value);
            output.TimeSeriesParams.Base.DateFormat.Set(input.Base.DateFormat.Value);
            output.TimeSeriesParams.Base.TimeFormat.Set(input.Base.TimeFormat.Value);
            output.TimeSeriesParams.Base.ClientID.Set(input.Base.ClientID.Value);
        }

        /// <summary>
        /// Builds the timeline request from the formulas and the prepared range. The aggregation
        /// and range strings are the ones PrepareParameters writes, so that call must come first or
        /// these fields carry older values.
        /// </summary>
        public static XLTimeSeriesTimelineParams GetTimeSeriesTimelineSvcParams(XLFormulaBuilderParams rq)
        {
            XLTimeSeriesTimelineParams p = new XLTimeSeriesTimelineParams();
            //transform rq.Formulas
            var FormulaList = DORLABEX.Base.DataPoint.ExpressionTimelineParserSvc.ToString(rq.Formulas, 5000);
            p.SymbolList.Value = (FormulaList);
            // The full aggregation string is sent here, not DataAggregationString.
            p.Aggregation.Value = rq.FullAggregationString.Value;
            p.TimeRange.Value = rq.RangeString.Value;
            return p;
        }

        /// <summary>
        /// Takes its symbol list from the forward-curve names held in the parameters' view rather
        /// than from Formulas. The aggregation and range strings must be prepared first, as in the
        /// formula-builder overload.
        /// </summary>
        public static XLTimeSeriesTimelineParams GetTimeSeriesTimelineSvcParams(XLForwardCurvesParams rq)
        {
            XLTimeSeriesTimelineParams p = new XLTimeSeriesTimelineParams();
            //transform rq.Formulas
            var FormulaList = DORLABEX.Base.DataPoint.ExpressionTimelineParserSvc.ToString(rq.GetView().GetForwardCurvesListAsStringArray(), 5000);
            p.SymbolList.Value = (FormulaList);
            p.Aggregation.Value = rq.FullAggregationString.Value;
            p.TimeRange.Value = rq.RangeString.Value;
            return p;
        }

        /// <summary>
        /// Reads the Total, Current and Message fields of a progress record into a tuple of total,
        /// received count and text.
        /// </summary>
        public static ( int countOfTotal, int countOfReceived, string name ) ExtractProggressInfo( TVarRecordView infoView )
        {
            var totalInt = infoView.GetValue( "Total" ).GetInt();
            var currentInt = infoView.GetValue( "Current" ).GetInt();
            var msg = infoView.GetValue( "Message" ).GetString();
            // A null message is replaced with an empty string, so callers never receive null text.
            msg = msg ?? String.Empty;
            return ( totalInt, currentInt, msg );
        }

        /// <summary>
        /// Rebuilds the array from a snapshot of its own strings taken through its view. A null
        /// snapshot leaves the array untouched.
        /// </summary>
        public static void FixFormulaListSeparator( TStringArray formulas )
        {
            var sFormulas = formulas.GetView().GetStringArray();
            if( sFormulas == null ) return;
            // The snapshot is taken before Clear, so the same strings are appended back in their
            // original order.
            formulas.Clear();
            foreach( var f in sFormulas )
                formulas.Append( f );
            formulas.GetView().GetStringArray();
        } 
        /// <summary>
        /// Rewrites each entry in place through the string overload. The list keeps its count and
        /// order.
        /// </summary>
        public static void FixFormulaListSeparator(List<string> formulas)
        {
            for (int i = 0; i < formulas.Count; i++)
            {
                formulas[i] = FixFormulaListSeparator(formulas[i]);
            }
        }
        /// <summary>
        /// Only a semicolon followed by a space is changed. For example, "A; B" becomes "A, B",
        /// while "A;B" stays as it is.
        /// </summary>
        public static string FixFormulaListSeparator( string formula )
        {
            return formula.Replace( "; ", ", " );
        }
    }
}
