/*
 * Turns a start and an end period description, plus an aggregation, into concrete start and end
 * points, each either a date-time or a bar count. The constructors and the params overloads of
 * TryDecode all feed the four-argument TryDecode, which fills the public fields. The validity
 * properties and the season helpers then read those fields. Int32.MinValue and DateTime.MinValue
 * serve as not-set markers throughout, so the Is*DT and Is*NBars properties just compare against
 * them.
 */
using System;
using CU;
using CU.Core;
using DORLABEX.Base.Enums;

namespace DORLABEX.Base
{
    public class XLTimeSeriesPeriodDecoder
    {
        /// <summary>
        /// After decoding, each side has at most one of its DT or NBars set, and the other holds
        /// its MinValue marker.
        /// </summary>
        public DateTime StartDT;
        public DateTime EndDT;
        public int StartNBars;
        public int EndNBars;
        /// <summary>
        /// A point is volatile when it depends on the current clock: it is relative to today, or it
        /// is relative to the other end while that end is relative to today.
        /// </summary>
        public bool IsStartVolatile;
        public bool IsEndVolatile;
        public bool IsStartFixed;
        public bool IsEndFixed;

        private EAggregation myAggregation;
        private int myAggregationCount;
        /// <summary>
        /// True when either end is a year delta relative to today or to the other end. It
        /// suppresses the extra season in calcYearlySeasonCount.
        /// </summary>
        private bool myIsDeltaInYears;

        /// <summary>
        /// The constructors drop TryDecode's bool result, so callers learn the outcome from IsValid
        /// and the other flags.
        /// </summary>
        public XLTimeSeriesPeriodDecoder(XLTimeSeriesParamsView p)
        {
            TryDecode(p);
        }

        public XLTimeSeriesPeriodDecoder(XLFormulaBuilderParamsView p)
        {
            TryDecode(p);
        }

        public XLTimeSeriesPeriodDecoder(XLForwardCurvesParamsView p)
        {
            TryDecode(p);
        }

        public XLTimeSeriesPeriodDecoder(IXLTimeSeriesParamsSvcView p)
        {
            TryDecode(p);
        }

        public XLTimeSeriesPeriodDecoder(XLTimeSeriesPeriodView tStart, XLTimeSeriesPeriodView tEnd, EAggregation agg, int aggCount)
        {
            TryDecode(tStart, tEnd, agg, aggCount);
        }

        public bool IsStartDT
        {
            get { return StartDT != DateTime.MinValue; }
        }

        public bool IsStartNBars
        {
            get { return StartNBars != Int32.MinValue; }
        }

        public bool IsStartValid
        {
            get { return IsStartDT || IsStartNBars; }
        }

        public bool IsEndDT
        {
            get { return EndDT != DateTime.MinValue; }
        }

        public bool IsEndNBars
        {
            get { return EndNBars != Int32.MinValue; }
        }

        public bool IsEndValid
        {
            get { return IsEndDT || IsEndNBars; }
        }

        public bool IsValid
        {
            get { return IsStartValid && IsEndValid; }
        }

        public bool IsDailyOrGreater
        {
            get { return myAggregation.IsDailyOrGreater(); }
        }

        public bool IsWeekly
        {
            get { return myAggregation.IsWeekly(); }
        }

        public bool IsDeltaInYears
        {
            get { return myIsDeltaInYears; }
        }

        public bool TryDecode(IXLTimeSeriesParamsSvcView p)
        {
            return TryDecode(p.StartPeriod, p.EndPeriod, p.Aggregation.Value , p.AggregationCount.Value);
        }

        public bool TryDecode(XLForwardCurvesParamsView p)
        {
            return TryDecode(p.StartPeriod, p.EndPeriod, p.AggregationType.Value, p.AggregationCount.Value);
        }

        public bool TryDecode(XLFormulaBuilderParamsView p)
        {
            return TryDecode(p.StartPeriod, p.EndPeriod, p.AggregationType.Value, p.AggregationCount.Value);
        }
        
        public bool TryDecode(XLTimeSeriesParamsView p)
        {
            return TryDecode(p.StartPeriod, p.EndPeriod, p.Aggregation.Value, p.AggregationCount.Value);
        }

        public bool TryDecode(XLTimeSeriesPeriodView tStart, XLTimeSeriesPeriodView tEnd, EAggregation agg, int aggCount)
        {
            IsStartVolatile = IsVolatile(tStart, tEnd);
            IsEndVolatile = IsVolatile(tEnd, tStart);

            IsStartFixed = IsFixedDT(tStart);
            IsEndFixed = IsFixedDT(tEnd);

            myAggregation = agg;
            myAggregationCount = aggCount;
            
            var isDailyOrGreater = agg.IsDailyOrGreater();
            
            myIsDeltaInYears = isDeltaInYears(tStart) || isDeltaInYears(tEnd);
            
            // Start is decoded on its own first. If that fails, because start is relative to the
            // other end or its range type is unrecognised, end must decode on its own to a date,
            // and start is then taken relative to that date.
            if (!TryDecode(tStart, isDailyOrGreater, out StartNBars, out StartDT))
            {
                if (!TryDecode(tEnd, isDailyOrGreater, out EndNBars, out EndDT))
                    return false;
                
                // A bar count gives no date to offset from, so an end decoded as bars leaves start
                // unresolved.
                if (!IsEndDT)
                    return false;
                
                if (!TryDecodeRelativeToOther(tStart, EndDT, out StartNBars, out StartDT))
                    return false;

                return true;
            }

            // Once start is resolved, an end that cannot stand alone is offset from StartDT. For
            // example, an end relative to the other with Delta 5 and Unit D lands five days after
            // the start date.
            if (!TryDecode(tEnd, isDailyOrGreater, out EndNBars, out EndDT))
            {
                if (!TryDecodeRelativeToOther(tEnd, StartDT, out EndNBars, out EndDT))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Returns 0 when neither end is a date. Otherwise it counts seasons between StartDT and
        /// EndDT: in years for daily-or-greater aggregation, in days below that.
        /// </summary>
        public int GuessSeasonCount()
        {
            if (!IsStartDT && !IsEndDT)
                return 0;
            
            return calcSeasonCount(StartDT, EndDT, IsDailyOrGreater, IsDeltaInYears);
        }

        /// <summary>
        /// Uses EndDT when it is set. With only a start date, it steps back one day before StartDT,
        /// or one minute for intraday aggregation.
        /// </summary>
        public DateTime GuessSeasonalityTopTime()
        {
            if (!IsStartDT && !IsEndDT)
                return DateTime.MinValue;
            
            if (IsEndDT)
                return EndDT;
            
            return IsDailyOrGreater ?
                StartDT.AddDays(-1) :
                StartDT.AddMinutes(-1);
        }

        public int CalcSeasonCount(ICoreArrayViewT<DateTime> timeline)
        {
            return GuessSeasonCount();
        }
        
        /// <summary>
        /// The last timeline entry wins when there is one. An empty timeline falls back to the
        /// guess from the decoded period.
        /// </summary>
        public DateTime CalcSeasonalityTopTime(ICoreArrayViewT<DateTime> timeline)
        {
            if (timeline.Count > 0)
                return timeline.GetAt(timeline.Count - 1);
            
            return GuessSeasonalityTopTime();
        }

        private static int calcSeasonCount(DateTime startDT, DateTime endDT, bool isDailyOrGreater, bool isDeltaInYears)
        {
            return isDailyOrGreater ? 
                calcYearlySeasonCount(startDT, endDT, isDeltaInYears) : 
                calcDailySeasonCount(startDT, endDT);
        }

        /// <summary>
        /// Takes the day difference, adds one when the start time of day is not later than the
        /// end's, and never returns 0. Example: start day 1 at 10:00 and end day 3 at 09:00 give 2,
        /// while start 09:00 and end 10:00 give 3.
        /// </summary>
        private static int calcDailySeasonCount(DateTime startDT, DateTime endDT)
        {
            var d0 = CU.Date.From(startDT);
            var d = CU.Date.From(endDT) - d0;

            var tod0 = (CU.CUTimeOfDay)startDT;
            var tod = (CU.CUTimeOfDay)endDT;

            if (tod0 <= tod) d += 1;
            if (d == 0) d += 1;

            return d;
        }

        /// <summary>
        /// Same rule in years, compared by day of year, except that the extra year is skipped for
        /// year deltas. Example: start in year N on day 100 and end in year N+2 on day 150 give 3,
        /// or 2 when the delta is in years. Equal years with the start's day after the end's give
        /// 1.
        /// </summary>
        private static int calcYearlySeasonCount(DateTime startDT, DateTime endDT, bool bIsDeltaInYears)
        {
            var y0 = startDT.Year;
            var y = endDT.Year - y0;

            var doy0 = (CU.CUDayOfYear)startDT;
            var doy = (CU.CUDayOfYear)endDT;

            if (doy0 <= doy && !bIsDeltaInYears) y += 1;
            if (y == 0) y += 1;

            return y;
        }
        
        private static bool isDeltaInYears(XLTimeSeriesPeriodView t)
        {
            var isRelativeToOther = IsRelativeToOtherDT(t);
            var isRelativeToToday = IsRelativeToTodayDT(t);
            return t.Unit.IsEqual("Y", true) && (isRelativeToOther || isRelativeToToday);
        }

        /// <summary>
        /// Only relative-to-other periods decode here. Unit B takes the count from Bars rather than
        /// Delta and leaves the date unset. Any other unit offsets dtOther by Delta.
        /// </summary>
        private static bool TryDecodeRelativeToOther(XLTimeSeriesPeriodView t, DateTime dtOther, out int resultNBars, out DateTime resultDT)
        {
            if (!IsRelativeToOtherDT(t))
            {
                resultNBars = Int32.MinValue;
                resultDT = DateTime.MinValue;
                return false;
            }

            if (IsBars(t.Unit.Value))
            {
                resultNBars = t.Bars.Value;
                resultDT = DateTime.MinValue;
            }
            else
            {
                resultNBars = Int32.MinValue;
                resultDT = GetRelativeToOtherDT(t, dtOther);
            }

            return true;
        }

        /// <summary>
        /// Checks in this order: relative-to-other is refused so the caller can retry against the
        /// other end, then unit B, then fixed, then relative to today. Because unit B is tested
        /// before the range type, a bar count wins even when the range type is Fixed.
        /// </summary>
        private static bool TryDecode(XLTimeSeriesPeriodView t, bool isDailyOrGreater, out int resultNBars, out DateTime resultDT)
        {
            if (IsRelativeToOtherDT(t))
            {
                resultNBars = Int32.MinValue;
                resultDT = DateTime.MinValue;
                return false;
            }

            if (IsNBars(t))
            {
                resultNBars = GetNBars(t);
                resultDT = DateTime.MinValue;
                return true;
            }

            if (IsFixedDT(t))
            {
                resultNBars = Int32.MinValue;
                resultDT = GetFixedDT(t);
                return true;
            }

            if (IsRelativeToTodayDT(t))
            {
                resultNBars = Int32.MinValue;
                resultDT = GetRelativeToTodayDT(t, isDailyOrGreater);
                return true;
            }

            resultNBars = Int32.MinValue;
            resultDT = DateTime.MinValue;
            return false;
        }

        private static bool IsNBars(XLTimeSeriesPeriodView t)
        {
            return t.Unit.Value == "B";
        }

        private static int GetNBars(XLTimeSeriesPeriodView t)
        {
            return t.Bars.Value;
        }

        private static bool IsFixedDT(XLTimeSeriesPeriodView t)
        {
            return t.RangeType.Value == ETimeRangeType.Fixed;
        }

        private static DateTime GetFixedDT(XLTimeSeriesPeriodView t)
        {
            return t.Time.Value;
        }

        private static bool IsRelativeToTodayDT(XLTimeSeriesPeriodView t)
        {
            return t.RangeType.Value == ETimeRangeType.RelativeToToday;
        }

        private static DateTime GetRelativeToTodayDT(XLTimeSeriesPeriodView t, bool isDailyOrGreater)
        {
            // Daily-or-greater aggregation offsets from midnight today and finer aggregation from
            // the current time. A delta of -1 with unit D therefore means yesterday's midnight in
            // the first case and exactly one day back from now in the second.
            var dtToday = isDailyOrGreater ? DateTime.Today : DateTime.Now;
            
            var delta = t.Delta.Value;
            var unit = t.Unit.Value;

            return applyDelta(dtToday, delta, unit);
        }

        private static bool IsRelativeToOtherDT(XLTimeSeriesPeriodView t)
        {
            return t.RangeType.Value == ETimeRangeType.RelativeToOther;
        }

        private static DateTime GetRelativeToOtherDT(XLTimeSeriesPeriodView t, DateTime dtOther)
        {
            var delta = t.Delta.Value;
            var unit = t.Unit.Value;
            
            return applyDelta(dtOther, delta, unit);
        }

        private static bool IsVolatile(XLTimeSeriesPeriodView t, XLTimeSeriesPeriodView tOther)
        {
            return IsRelativeToTodayDT(t) || (IsRelativeToOtherDT(t) && IsRelativeToTodayDT(tOther));
        }

        private static bool IsBars(string sUnit)
        {
            return sUnit == "B";
        }

        /// <summary>
        /// An empty or null unit is treated as days. Units are case-sensitive, so M is months and m
        /// is minutes. Q adds three months per step and W adds seven days. T and any other unit
        /// return the time unchanged.
        /// </summary>
        private static DateTime applyDelta(DateTime dtTime, int iDelta, string sUnit)
        {
            if (string.IsNullOrEmpty(sUnit))
                sUnit = "D";

            switch (sUnit)
            {
                case "Y": return dtTime.AddYears(iDelta);
                case "Q": return dtTime.AddMonths(3 * iDelta);
                case "M": return dtTime.AddMonths(iDelta);
                case "W": return dtTime.AddDays(7 * iDelta);
                case "D": return dtTime.AddDays(iDelta);
                case "h": return dtTime.AddHours(iDelta);
                case "m": return dtTime.AddMinutes(iDelta);
                case "s": return dtTime.AddSeconds(iDelta);
                case "T": return dtTime;
                default: return dtTime;
            }
        }
    }
}
