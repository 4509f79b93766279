using System;
using System.Linq;
using DalleZo.Utility;

namespace DalleZo.Avalanche.TimeSeriesSuite
{
    public static class DateModifierSpecExt
    {
        public static DateTime Evaluate(this DateModifierSpec modifier, DateTime value)
        {
            switch (modifier)
            {
                case DateModifierSpec.BOD:
                    // Midnight of the same day; Kind is not carried over and becomes Unspecified.
                    return new DateTime(value.Year, value.Month, value.Day);
                case DateModifierSpec.EOD:
                    // End of day is 23:59, a minute before midnight, matching EOM and EOY.
                    return new DateTime(value.Year, value.Month, value.Day, 23, 59, 0);
                case DateModifierSpec.BOW:
                    {
                        var t = value.Date;
                        // Maps the weekday so Monday is 0 and Sunday is 6, e.g. Wednesday gives 2,
                        // so BOW moves back two days.
                        var dayofweek = value.DayOfWeek == DayOfWeek.Sunday ? 6 : (int)value.DayOfWeek-1;
                        return t.AddDays(-dayofweek); // Start of week is Monday.
                    }
                case DateModifierSpec.EOW:
                    {
                        var t = value.Date;
                        var dayofweek = value.DayOfWeek == DayOfWeek.Sunday ? 6 : (int)value.DayOfWeek-1;
                        // Sunday of the same Monday-based week at 00:00; unlike EOD, no time of
                        // day is added.
                        return t.AddDays(6 - dayofweek); // Start of week is Monday.
                    }
                case DateModifierSpec.BOM:
                    return new DateTime(value.Year, value.Month, 1);
                case DateModifierSpec.EOM:
                    // Last minute of the month, e.g. 31 Jan 23:59 for any January date.
                    return new DateTime(value.Year, value.Month, 1).AddMonths(1).Subtract(TimeSpan.FromMinutes(1));
                case DateModifierSpec.BOY:
                    return new DateTime(value.Year, 1, 1);
                case DateModifierSpec.EOY:
                    // Throws for year 9999, since the next year falls outside DateTime's range.
                    return new DateTime(value.Year + 1, 1, 1).Subtract(TimeSpan.FromMinutes(1));
                default:
                    return value;
            }
        }
    }

    /// <summary>
    /// An expression like D-32, DBOY+32, DEOW-2, DBOD+12:54
    /// D is reference expression from RangedTimeSeriesAdapter, D is 'default'
    /// 
    /// -32, +32 is the bar count offset from reference time
    /// 
    /// DBOY, DEOW are datemodifier specs:
    /// 
    /// Supported:
    /// 
    /// DBOD, DBOW, DBOM, DBOY, - beginning of [day,week,month,year]
    /// DEOD, DEOW, DEOM, DEOY  - end of [day,week,month,year]
    /// DNOD - [00:00] - next/previous day time of day forward or backwards in time
    /// DNOW - [Monday 00:00] 
    /// DNOM - [first day of next month 00:00]
    /// DNOY - [January 1st 00:00]
    /// DT00:00 - forward or backwards to 00:00
    /// </summary>
    public class TimeRangeSpecExpression
    {
        public TimeRangeSpecExpression(string expression)
        {
            parser = new TimeRangeSpecExpressionParser(expression);
        }

        public bool IsBarCount { get { return parser.IsBarCount; } }
        public int BarCount { get { return parser.BarCount; } }

        public bool IsFixedDateTime { get { return parser.IsFixedDateTime; } }
        public DateTime FixedDateTime { get { return parser.FixedDateTime; } }

        public bool IsExpression { get { return parser.IsExpression; } }

        /// <summary>
        /// Floating means the expression depends on the current time, so it is neither a fixed date
        /// nor a bar count.
        /// </summary>
        public bool IsFloating { get { return (parser.IsExpression && !parser.IsFixedDateTime && !parser.IsBarCount); } }

        public DateTime EvaluateExpression(Aggregation aggregation, GetDateTimeNow getNowCallback)
        {
            return parser.EvaluateExpression(aggregation, getNowCallback);
        }

        public override string ToString()
        {
            return parser.Expression;
        }

        TimeRangeSpecExpressionParser parser;
    }

    /// <summary>
    /// Describes a period of time. This structure is rigged to be able to describe a pure
    /// date range, a pure bar-range, a range that looks 'backward' - BarCount, and EndTime,
    /// a range that looks forward - StartTime and BarCount, EndTime etc.
    /// </summary>
    public class TimeRangeSpec
    {
        /// <summary>
        /// Start time, may be DateTime.Min meaning that time is not defined.
        /// </summary>
        public DateTime? StartTime;

        public TimeRangeSpecExpression StartExpression;
        /// <summary>
        /// End time, may be DateTime.Max meaning that time is not defined, possibly floating end time (actually this case is handled outside this class).
        /// </summary>
        public DateTime? EndTime;

        /// <summary>
        /// When set, a filled range is not widened before it is requested.
        /// </summary>
        public bool IsFixed;

        public TimeRangeSpecExpression EndExpression;
        /// <summary>
        /// Barcount needed for the range. May be zero meaning that is is not defined.
        /// </summary>
        public int BarCount;
        public string StartString;
        public string EndString;
        public Aggregation Aggregation;
        public bool IncludeStart = true;
        public bool IncludeEnd = true;

        /// <summary>
        /// Creates a period specifier object. Timeperiod need not ever use this class.
        /// </summary>
        public TimeRangeSpec()
        {
        }

        /// <summary>
        /// Creates a period specifier object. Timeperiod need not ever use this class.
        /// </summary>
        public TimeRangeSpec(DateTime? start, DateTime? end, int barCount, bool isFixed = false)
        {
            StartTime = start;
            EndTime = end;
            BarCount = barCount;
            this.IsFixed = isFixed;
        }

        /// <summary>
        /// Creates a period specifier object. Timeperiod need not ever use this class.
        /// </summary>
        private TimeRangeSpec(TimeRangeSpecExpression startExpression, TimeRangeSpecExpression endExpression)
        {
            StartTime = null;
            EndTime = null;
            BarCount = 0;
            StartExpression = startExpression;
            EndExpression = endExpression;
        }

        public TimeRangeSpec Clone()
        {
            // Shallow copy: the expression objects and Aggregation stay shared with the original.
            var result = this.MemberwiseClone() as TimeRangeSpec;
            return result;
        }
        /// <summary>
        /// True iff the time range is floating, e.g one of the endpoints 
        /// is an expression that requires knowness of the current time.
        /// </summary>
        public bool IsFloating
        {
            get { return IsStartFloating || IsEndFloating; }
        }

        /// <summary>
        /// True iff the endpoint is a floating expression, e.g. requires knowledge about the current time.
        /// </summary>
        public bool IsEndFloating
        { 
            get
            {
                return this.EndExpression != null && this.EndExpression.IsFloating;
            }
        }

        /// <summary>
        /// True iff the start point is a floating expression, e.g. requires knowledge about the current time.
        /// </summary>
        public bool IsStartFloating 
        {
            get
            {
                return this.StartExpression != null && this.StartExpression.IsFloating;
            }
        }

        public bool IsStartDefined
        {
            get
            {
                return (StartTime != null && StartTime.Value.IsDefined()) || (this.StartExpression != null && !this.StartExpression.IsBarCount);
            }
        }

        public bool IsEndDefined
        {
            get
            {
                // Unlike IsStartDefined, this checks only for MinValue, so a MaxValue end still
                // counts as defined.
                return (EndTime != null && EndTime != DateTime.MinValue) || (this.EndExpression != null && !this.EndExpression.IsBarCount);
            }
        }

        public DateTime incrementDateTime(DateTime current, int delta)
        {
            return Aggregation.IncrementDateTime(current, delta);
        }

        /// <summary>
        /// Calculates StartTime and return it, when it is definable. 
        /// 
        /// May return DateTime.MinValue to signify that StartTime was not defined.
        /// </summary>
        public DateTime CalculateStartTime(GetDateTimeNow getNowCallback, IncrementDateTime incrementDateTimeCallback = null)
        {
            DateTime result = DateTime.MinValue;
            if (StartTime != null)
            {
                result = StartTime.Value;
            }
            else
            {
                if (StartExpression != null)
                {
                    if (StartExpression.IsExpression)
                    {
                        // The bar-count branch below needs EndExpression; a start bar count
                        // with no end expression leaves the start undefined.
                        result = StartExpression.EvaluateExpression(Aggregation, getNowCallback);
                    }
                    else if (EndExpression != null && (EndExpression.IsExpression || EndExpression.IsFixedDateTime))
                    {
                        DateTime endTime = CalculateEndTime(getNowCallback);
                        if (incrementDateTimeCallback == null)
                            result = Aggregation.IncrementDateTime(endTime, -(StartExpression.BarCount - 1));
                        else
                            result = incrementDateTimeCallback(endTime, -(StartExpression.BarCount- 1));
                    }
                }
            }

            // An excluded start moves one period later.
            if (result != DateTime.MinValue
                && !IncludeStart)
                result = Aggregation.IncrementDateTime(result, 1);
            return result;
        }

        /// <summary>
        /// Calculates EndTime and returns it, when it is definable. 
        /// 
        /// May return DateTime.MaxValue to signify that EndTime was not defined.
        /// </summary>
        public DateTime CalculateEndTime(GetDateTimeNow getNowCallback, IncrementDateTime incrementDateTimeCallback = null)
        {
            DateTime result = DateTime.MaxValue;
            if (EndTime != null)
            {
                // An undefined end is kept only if the start is defined; otherwise the range is
                // open and MaxValue is returned. A null StartTime counts as undefined.
                if (EndTime.Value.IsDefined() || (StartTime != null && StartTime.Value.IsDefined()))
                {
                    result = EndTime.Value;
                }
                else
                {
                    return DateTime.MaxValue;
                }
            }
            else
            {
                if (EndExpression != null)
                {
                    if (EndExpression.IsExpression)
                    {
                        result = EndExpression.EvaluateExpression(Aggregation, getNowCallback);
                    }
                    else if (StartExpression.IsExpression || StartExpression.IsFixedDateTime)
                    {
                        DateTime startTime = CalculateStartTime(getNowCallback);
                        if (incrementDateTimeCallback == null)
                            result = Aggregation.IncrementDateTime(startTime, (EndExpression.BarCount - 1));
                        else
                            result = incrementDateTimeCallback(startTime, (EndExpression.BarCount - 1));
                    }
                }
            }

            if (result != DateTime.MaxValue
                && result != DateTime.MinValue
                && !IncludeEnd)
                result = Aggregation.IncrementDateTime(result, -1);

            return result;
        }

        public DateTime StartTimeToRequest(Aggregation agg)
        {
            // Comparing by date treats any time on the last possible day as open.
            if (StartTime != null && StartTime.Value.Date != DateTime.MaxValue.Date)
            {
                // The start is truncated to its aggregation period, with Friday passed as the week
                // anchor.
                return agg.TruncateDateTime(StartTime.Value, DayOfWeek.Friday);
            }
            return DateTime.MinValue;
        }

        public DateTime EndTimeToRequest(Aggregation agg)
        {
            if (EndTime != null && EndTime.Value.Date != DateTime.MaxValue.Date)
            {
                return agg.TruncateDateTime(EndTime.Value, DayOfWeek.Friday);
            }

            return DateTime.MaxValue;
        }

        public override string ToString()
        {
            string result = "";
            bool haveBarCount = false;
            // Shape is "start,end,XY", where X and Y are I (included) or E (excluded); the bar
            // count is written once, in whichever slot has no time.
            if (StartTime != null && StartTime != DateTime.MinValue)
                result += StartTime;
            else if (StartExpression != null)
                result += StartExpression;
            else {
                haveBarCount = true;
                result += BarCount;
            }
            
            result += ",";
            if (EndTime != null && EndTime != DateTime.MinValue)
                result += EndTime;
            else if (EndExpression != null)
                result += EndExpression;
            else if (!haveBarCount)
                result += BarCount;

            result += ",";
            result += IncludeStart ? "I" : "E";
            result += IncludeEnd ? "I" : "E";
            return result;
        }

        private static void ParseEndpoint(string endpoint, Aggregation agg, out DateTime? time, out TimeRangeSpecExpression expression, ref int barCount)
        {
            time = null;
            expression = new TimeRangeSpecExpression(endpoint);
            if (expression.IsBarCount)
            {
                barCount = expression.BarCount;
            }
            if (expression.IsFixedDateTime)
            {
                time = expression.FixedDateTime;
                // Intraday and tick times are converted to UTC; daily times are kept as written.
                if (agg.IsIntraday || agg.IsTickBar)
                    time = time.Value.ToUniversalTime();
            }
        }

        /// <summary>
        /// Creates a time period specifier from a string. Does not expect ; at the beginning of string. 
        /// Slots 1 and 2 = start time or barcount forward and end time or barcount backward as is 
        /// supported by most indicators. Slot three [II] is interpreted as includestart==I &amp;&amp; includeend==I.
        /// </summary>
        public static TimeRangeSpec FromString(string source, Aggregation agg)
        {
            TimeRangeSpec result = new TimeRangeSpec();
            result.Aggregation = agg;

            // Endpoints are separated by ';'. A third part of other than two characters throws;
            // any letter but 'I' means excluded.
            string[] parts = source.Split(';');
            result.StartString = parts[0];
            ParseEndpoint(parts[0], agg, out result.StartTime, out result.StartExpression, ref result.BarCount);
            if (parts.Length > 1)
            {
                result.EndString = parts[1];

                // A bar count in the end slot overwrites one read from the start slot.
                ParseEndpoint(parts[1], agg, out result.EndTime, out result.EndExpression, ref result.BarCount);
            }
            if (parts.Length == 3)
            {
                if (parts[2].Length != 2)
                    throw new Exception("Third parameter must have two chars, [IE][IE]");

                result.IncludeStart = parts[2][0] == 'I';
                result.IncludeEnd = parts[2][1] == 'I';
            }

            return result;
        }

        public TimeRangeType RangeType
        {
            get
            {
                var hasStart = (StartTime != null && StartTime.Value.IsDefined()) || (this.StartExpression != null && !this.StartExpression.IsBarCount);
                var hasEnd = (EndTime != null && EndTime.Value.IsDefined()) || (this.EndExpression != null && !this.EndExpression.IsBarCount);
                // Start-forward is chosen before end-backward when both ends are defined and a bar
                // count is set.
                if (hasStart && BarCount > 0)
                    return TimeRangeType.StartForward;
                if (hasEnd && BarCount > 0)
                    return TimeRangeType.EndBackward;

                return TimeRangeType.Period;
            }
        }

        /// <summary>
        /// True iff request period starts at or after current time.
        /// </summary>
        public bool IsRealtime()
        {
            // Returns true once the current time has reached the start truncated to its period.
            return DateTime.UtcNow >= Aggregation.TruncateDateTime(CalculatedStartTime, DayOfWeek.Friday);
        }

        public DateTime CalculatedStartTime { get => CalculateStartTime(() => DateTime.UtcNow); }

        /// <summary>
        /// "Now" is pushed one bar ahead for intraday series and one second ahead for tick bars, so
        /// the bar still forming counts as inside the range.
        /// </summary>
        public DateTime CalculatedEndTime { get => CalculateEndTime(() => Aggregation.AggregationType != AggregationType.TickBar ? DateTime.UtcNow + TimeSpan.FromMinutes(Aggregation.AggregationType == AggregationType.Intraday ? Aggregation.IntradayMinutes : 0) : DateTime.UtcNow + TimeSpan.FromSeconds(1)); }
        public bool ConvertToUtc { get; set; }
    }

    /// <summary> NULL-clients mean that there is no filtering! </summary>
    public class TimeFilter
    {
        public TimeFilter()
        {
        }
        public TimeFilter(MonthMask monFilter, DayOfWeekMask dowFilter, TimeOfDayRange todFilter)
        {
            MonthFilter = monFilter;
            DowFilter = dowFilter;
            IntradayFilter = todFilter;
        }
        public MonthMask MonthFilter { get; private set; }
        public DayOfWeekMask DowFilter { get; private set; }
        public TimeOfDayRange IntradayFilter { get; private set; }
    }
}
