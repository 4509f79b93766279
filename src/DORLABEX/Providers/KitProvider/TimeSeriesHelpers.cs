/*
 * Parses the text form of history request parameters into time-series library objects and checks
 * how many bars a request would cover. An aggregation string is a letter code with an optional
 * fill letter and interval, followed by bracketed decorators, such as "IF5[dow:12345]".
 * parseAggregation splits such a string into the aggregation, the fill option and the raw
 * decorator texts. parseAggDecorators then hands each decorator, by its prefix, to the
 * time-of-day, day-of-week, timeline or month-mask parser. IsValidNumberOfBars takes the same
 * kinds of objects and asks CalculateNumberOfBars whether the covered bar count is allowed. The
 * methods share no state, and most parse failures come back as a false result rather than an
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalleZo.Avalanche.TimeSeriesSuite;
using CommonUtility;
using DalleZo.Utility;


namespace DORLABEX.Providers.KitProvider
{
    public class TimeSeriesHelpers
    {
        public static void parseFillOption(CommonUtility.Parser p, out EFillOption? fillOpt)
        {
            if (p.SkipChar('F', true, false))
                fillOpt = EFillOption.Forward;
            else if (p.SkipChar('E', true, false))
                fillOpt = EFillOption.ForwardEnd;
            else if (p.SkipChar('B', true, false))
                fillOpt = EFillOption.Backwards;
            else if (p.SkipChar('I', true, false))
            {
                fillOpt = EFillOption.Interpolate;
            }
            else
                fillOpt = EFillOption.None;
        }


        /// <summary>
        /// Collects the text of each consecutive bracket group at the parser's position: "[a][b]"
        /// yields "a" and "b". The loop stops at the first position that does not start with '['. A
        /// group for which GetUpToDelimiter returns null ends the loop and makes the result false,
        /// but the groups read before it are still returned.
        /// </summary>
        public static bool extractAggDecorators(Parser p, out string[] decorators)
        {
            List<string> foundDecorators = new List<string>();
            bool success = true;
            while (p.SkipChar('[', false, true))
            {
                var decorator = p.GetUpToDelimiter(']', skipBlanks: true);
                if (decorator == null)
                {
                    success = false;
                    break;
                }
                else
                {
                    foundDecorators.Add(decorator);
                }
            }
            decorators = foundDecorators.ToArray();
            return success;
        }

        /// <summary>
        /// The leading letter, matched case-insensitively, chooses the aggregation; the fill
        /// letter, interval and decorators that follow it are read after it. For example,
        /// "WAF[dow:12345]" gives WeeklyAverage with Forward fill and one decorator "dow:12345",
        /// while "I" alone gives 1-minute intraday with fill None.
        /// </summary>
        public static bool parseAggregation(string strAgg, out Aggregation agg, out EFillOption? fillOpt, out string[] aggDecorators)
        {
            bool success = true;
            // Stays null only when the leading letter is not recognised, because every recognised
            // branch calls parseFillOption, which always assigns a value.
            fillOpt = null;

            Parser p = new Parser(strAgg);

            if (p.SkipChar('T', ignoreCase: true))
            {
                parseFillOption(p, out fillOpt);
                agg = Aggregation.Tick;
            }
            else if (p.SkipChar('S', ignoreCase: true)) // S1
            {
                parseFillOption(p, out fillOpt);
                agg = Aggregation.TickBar1S;
            }

            else if (p.SkipChar('I', ignoreCase: true))
            {
                // For intraday the fill letter comes before the minute count. "IF15" is a
                // 15-minute forward-filled aggregation, but in "I15F" the F is never read; since
                // it is not '[', the decorator scan also ignores it.
                parseFillOption(p, out fillOpt);
                if (!p.IsNextDigit(true))
                {
                    agg = Aggregation.Intraday1min;
                }
                else
                {
                    // GetInt returns the digit text, which int.Parse converts. A digit run beyond
                    // the int range makes int.Parse throw an OverflowException out of this method.
                    int minutes = int.Parse(p.GetInt(true));

                    agg = new Aggregation(AggregationType.Intraday, intradayMinutes: minutes);
                }
            }

            else if (p.SkipChar('D', ignoreCase: true))
            {
                parseFillOption(p, out fillOpt);
                agg = Aggregation.Daily;
            }

            else if (p.SkipChar('W', ignoreCase: true))
            {
                agg = Aggregation.Weekly;
                // The average suffix is compared exactly, so only an upper-case A selects
                // WeeklyAverage. "wa" is read as Weekly with no fill, and the 'a' is left
                // unparsed.
                if (p.PeekChar() == 'A')
                {
                    p.SkipChar();
                    agg = Aggregation.WeeklyAverage;
                }

                parseFillOption(p, out fillOpt);
            }

            else if (p.SkipChar('M', ignoreCase: true))
            {
                agg = Aggregation.Monthly;
                // Same exact upper-case check as the weekly branch; "MA" gives MonthlyAverage and
                // "MAF" adds forward fill.
                if (p.PeekChar() == 'A')
                {
                    p.SkipChar();
                    agg = Aggregation.MonthlyAverage;
                }

                parseFillOption(p, out fillOpt);
            }

            else if (p.SkipChar('Q', ignoreCase: true))
            {
                parseFillOption(p, out fillOpt);
                agg = Aggregation.Quarterly;
            }

            else if (p.SkipChar('Y', ignoreCase: true))
            {
                parseFillOption(p, out fillOpt);
                agg = Aggregation.Annually;
            }
         
            else
            {
                // An unrecognised or empty string yields Daily, with success false and fillOpt
                // left null.
                agg = Aggregation.Daily;
                success = false;
            }

            // Decorators are still read after a failed letter match. A bad decorator turns an
            // otherwise valid aggregation into a false result.
            if (!extractAggDecorators(p, out aggDecorators))
            {
                success = false;
            }

            return success;
        }


        /// <summary>
        /// Same steps as ParamsConversionUtility.ParseTimeOfDayRange: parse the text, then shift
        /// non-UTC ends to UTC minutes using today's offset.
        /// </summary>
        public static bool parseTimeOfDayRange(string s, out TimeOfDayRange todRange)
        {
            var tr = new TimeOfDayRange();
            if (!tr.TrySetString(s)) 
            {
                todRange = null;
                return false;
            }

            todRange = tr;

            if (!todRange.IsUTC  )
            // convert from local time to UTC:
            {
                // Ends are wrapped into one day, so 23:00 local at UTC-5 becomes 04:00 UTC (240
                // minutes).
                todRange.From.TotalMinutes = (int)(DateTime.Today.AddMinutes(todRange.From.TotalMinutes).ToUniversalTime()).TimeOfDay.TotalMinutes;
                todRange.To.TotalMinutes = (int)(DateTime.Today.AddMinutes(todRange.To.TotalMinutes).ToUniversalTime()).TimeOfDay.TotalMinutes;
            }

            return true;
        }

        /// <summary>
        /// Unlike DayOfWeekMaskFromString, parsing is left to SetString_Digits, and a rejected
        /// string gives a null mask and false instead of being partly ignored.
        /// </summary>
        public static bool parseDayOfWeekMask(string s, out DayOfWeekMask dowMask)
        {
            var m = new DayOfWeekMask();
            if (!m.SetString_Digits(s))
            {
                dowMask = null;
                return false;
            }

            dowMask = m;
            return true;
        }

        /// <summary>
        /// Each raw decorator, such as those gathered by extractAggDecorators, is matched by
        /// prefix: tr: for a time-of-day range, dow: for a day-of-week mask, tl: for a timeline and
        /// mm: for a month mask. Text with no known prefix is parsed as a time-of-day range.
        /// Outputs start as no range, all days, no month mask and a Union timeline. A later
        /// decorator of the same kind overwrites an earlier one, and a failing decorator makes the
        /// result false while the loop goes on.
        /// </summary>
        public static bool parseAggDecorators(string[] decorators, string defaultSymbols, out TimeOfDayRange todRange,
            out DayOfWeekMask dowMask, out MonthMask monthMask, out TimelineSpec timelineSpec)
        {
            todRange = null;
            dowMask = DayOfWeekMask.ALL;
            monthMask = null;
            timelineSpec = new TimelineSpec(MergingStrategy.Union);

            bool success = true;

            if (decorators != null)
            {
                // One parser is reused, with StringToParse replaced for each decorator before any
                // prefix is tested.
                Parser p = new Parser();

                foreach (var d in decorators)
                {
                    p.StringToParse = d;
                    if (p.SkipLiteral("tr:", true, true))
                    {
                        if (!parseTimeOfDayRange(p.GetRemainingContent(true), out todRange))
                            success = false;
                    }
                    else if (p.SkipLiteral("dow:", true, true))
                    {
                        if (!parseDayOfWeekMask(p.GetRemainingContent(true), out dowMask))
                            success = false;
                    }
                    else if (p.SkipLiteral("tl:", true, true))
                    {
                        if (!parseTimeline(p.GetRemainingContent(true), defaultSymbols, out timelineSpec))
                            success = false;
                    }
                    else if (p.SkipLiteral("mm:", true, true))
                    {
                        if (!parseMonthMask(p.GetRemainingContent(true), out monthMask))
                            success = false;
                    }
                    
                    else // default is a time-of-day range
                    {
                        // Uses the whole decorator text d rather than the parser's remaining
                        // content.
                        if (!parseTimeOfDayRange(d, out todRange))
                            success = false;
                    }
                }
            }

            // empty string results in an invalid mask so set all
            if (dowMask != null && dowMask.BitMask == 0)
            {
                // A failed dow: decorator leaves dowMask null; the null check keeps it null rather
                // than filling it.
                dowMask.SetAll();
            }

            // empty is basically same as not provided.
            if (monthMask != null && monthMask.MonthList.Count == 0)
            {
                monthMask = new MonthMask();
            }
            
            return success;
        }

        /// <summary>
        /// Always returns true; the only rejection of the text that can reach the caller would come
        /// from the MonthMask constructor itself.
        /// </summary>
        public static bool parseMonthMask(string m, out MonthMask monthMask)
        {
            monthMask = new MonthMask(m);
            return true;
        }

        public static bool parseTimeline(string source, string defaultSymbols, out TimelineSpec timelineSpec)
        {
            // Source string should be of the form
            // [calendar|union|intersection|leftmost][:<symbol-list>]
            Parser parser = new Parser(source);

            // The text before the first ':' is the merge option. When that comes back null or
            // empty, the whole remaining text is used as the option instead.
            string mergeOption = parser.GetUpToDelimiter(':', true);
            if (string.IsNullOrEmpty(mergeOption))
            {
                mergeOption = parser.GetRemainingContent(true);
            }

            // Symbols after the colon form a ';'-separated list, so "u:A;B" gives reference
            // symbols A and B. With nothing after the colon, defaultSymbols is used.
            string symbols = parser.IsEOS() ? "" : parser.GetRemainingContent(true);
            if (symbols == "")
            {
                symbols = defaultSymbols;
            }

            // Full names and one-letter abbreviations are matched after lower-casing. Calendar
            // ignores the symbols, union and intersection split them on ';', and leftmost passes
            // the whole string as the relative reference. Any unknown option falls back to
            // Calendar, and the method always returns true.
            switch (mergeOption.ToLower())
            {
                case "calendar":
                case "c":
                    timelineSpec = new TimelineSpec(MergingStrategy.Calendar);
                    break;

                case "union":
                case "u":
                    timelineSpec = new TimelineSpec(MergingStrategy.Union, referenceSymbols: symbols.Split(';').ToList());
                    break;

                case "intersection":
                case "i":
                    timelineSpec = new TimelineSpec(MergingStrategy.Intersection, referenceSymbols: symbols.Split(';').ToList());
                    break;

                case "leftmost":
                case "l":
                    timelineSpec = new TimelineSpec(MergingStrategy.Relative, relative: symbols);
                    break;

                default:
                    timelineSpec = new TimelineSpec(MergingStrategy.Calendar);
                    break;
            }
            return true;
        }

        /// <summary>
        /// Any exception from TimeRangeSpec.FromString is caught and reported as false with a null
        /// range.
        /// </summary>
        public static bool parseTimeRange(string source, Aggregation agg, out TimeRangeSpec timeRange)
        {
           try
            {
                timeRange = TimeRangeSpec.FromString(source, agg);
                return true;
            }
            catch
            {
                timeRange = null;
                return false;
            }
        }




        public static bool parseIsIntradayFill(string strAgg)
        {
            Parser p = new Parser(strAgg);

            if (!p.SkipChar('I', true))
                return false;

            return p.SkipChar('F', true, false);    
        }


        /// <summary>
        /// Returns the trimmed content of the first bracket group after an intraday code with
        /// optional F and minute count, so "IF15[abc]" gives "abc". A prefix such as tr: is kept.
        /// Any other shape, including a non-intraday code, gives an empty string.
        /// </summary>
        public static string parseIntradayTimeRange(string strAgg)
        {
            Parser p = new Parser(strAgg);
            if (!p.SkipChar('I', true))
                return string.Empty;

            p.SkipChar('F', true, false);    

            p.SkipInt(true);

            if ( !p.SkipChar('[', false, true) )
                return string.Empty;
            
            var decorator = p.GetUpToDelimiter(']', skipBlanks: true);
            
            if ( decorator == null)
                return string.Empty;

            return decorator.Trim();
        }

        /// <summary>
        /// Converts the time range and filters into the arguments of
        /// CommonUtility.CalculateNumberOfBars and returns its IsNumberOfBarsAllowed verdict.
        /// Without a time range, or for an aggregation type that has no mapping, the check is
        /// skipped and true is returned. Any exception during the conversion or the check yields
        /// false.
        /// </summary>
        public static bool IsValidNumberOfBars(TimeRangeSpec timeRange, Aggregation agg, TimeOfDayRange todRange, DayOfWeekMask dowMask, MonthMask monthMask)
        {      
            try
            {
                var utc = DateTime.UtcNow;
                var localTime = DateTime.Now;
                // This is the current local-minus-UTC offset. It is added below to the time-of-day
                // ends, which the parse helpers store as UTC minutes, to place them on today's
                // local clock.
                var diffTime = localTime - utc;

                DateTime? timeOfDayStartFrom = null;

                DateTime? timeOfDayEndTo = null;

                var maxBars = 0;

                if (todRange != null && todRange.IsValid)
                {
                    // An end of 24:00 (1440 minutes) cannot be built as a DateTime hour, so it is
                    // clamped to 23:59:59 of today.
                    if (todRange.From.TotalMinutes / 60 == 24)
                    {
                        timeOfDayStartFrom = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59) + diffTime;
                    }
                    else
                    {
                        // For example, a From of 810 minutes gives hour 13 and minute 30, which
                        // with a +2 hour offset becomes 15:30 local today.
                        timeOfDayStartFrom = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, todRange.From.TotalMinutes / 60, todRange.From.TotalMinutes % 60, 0) + diffTime;
                    }
                }

                if (todRange != null && todRange.IsValid)
                {
                    if (todRange.To.TotalMinutes / 60 == 24)
                    {
                        timeOfDayEndTo = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59) + diffTime;
                    }
                    else
                    {
                        timeOfDayEndTo = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, todRange.To.TotalMinutes / 60, todRange.To.TotalMinutes % 60, 0) + diffTime;
                    }
                }

                // A missing month mask means all twelve months.
                var monthRange = monthMask == null ? new List<int> { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 } : monthMask.MonthList;

                // Re-indexes each day so that 0 becomes 6 and every other value drops by one; if
                // the entries are System.DayOfWeek values, this turns Sunday-first numbering into
                // Monday-first, with Monday 0 and Sunday 6. A null dowMask throws here, and the
                // catch reports it as false.
                var dowRange = dowMask.AsArray().Select(item => (int)item > 0 ? (int)item - 1 : 6).ToList();

                // Unknown remains for any type without an arm, which makes the method return true
                // without counting bars.
                var aggType = CommonUtility.CalculateNumberOfBars.Aggregation.Unknown;
                switch (agg.AggregationType)
                {
                    case AggregationType.Annually:
                        aggType = CommonUtility.CalculateNumberOfBars.Aggregation.Year;
                        break;
                    case AggregationType.Semiannually:
                        aggType = CommonUtility.CalculateNumberOfBars.Aggregation.Quarter;
                        break;
                    case AggregationType.Quarterly:
                        aggType = CommonUtility.CalculateNumberOfBars.Aggregation.Quarter;
                        break;
                    case AggregationType.MonthlyAverage:
                        aggType = CommonUtility.CalculateNumberOfBars.Aggregation.MonthAvg;
                        break;
                    case AggregationType.Monthly:
                        aggType = CommonUtility.CalculateNumberOfBars.Aggregation.Month;
                        break;
                    case AggregationType.WeeklyAverage:
                        aggType = CommonUtility.CalculateNumberOfBars.Aggregation.WeekAvg;
                        break;
                    case AggregationType.Weekly:
                        aggType = CommonUtility.CalculateNumberOfBars.Aggregation.Week;
                        break;
                    case AggregationType.Daily:
                        aggType = CommonUtility.CalculateNumberOfBars.Aggregation.Day;
                        break;
                    case AggregationType.Intraday:
                        // Only intraday passes a non-zero last argument, namely its interval
                        // length in minutes.
                        maxBars = agg.IntradayMinutes;
                        aggType = CommonUtility.CalculateNumberOfBars.Aggregation.Minute;
                        break;
                    case AggregationType.TickBar:
                        aggType = CommonUtility.CalculateNumberOfBars.Aggregation.Minute;
                        break;
                }

                if (timeRange != null && aggType != CommonUtility.CalculateNumberOfBars.Aggregation.Unknown)
                {
                    int beginBarsCnt = int.MaxValue;
                    int endBarsCnt = int.MaxValue;
                    DateTime fromTo = DateTime.MinValue;
                    // A start time later than MinValue is used directly. Otherwise, when there is
                    // a bar count, the end time becomes the start point and BarCount replaces
                    // int.MaxValue as the begin count.
                    if (timeRange.CalculatedStartTime > DateTime.MinValue)
                    {
                        fromTo = timeRange.CalculatedStartTime.ToLocalTime();
                    }
                    else if (timeRange.BarCount > 0 && timeRange.CalculatedEndTime != null)
                    {
                        fromTo = timeRange.CalculatedEndTime.ToLocalTime();
                        beginBarsCnt = timeRange.BarCount;
                    }

                    DateTime untilTo = DateTime.MinValue;
                    // Mirrors the start logic: a set end time is used; otherwise the start time
                    // serves as the end point, with BarCount as the end count. Both points are
                    // converted to local time, like the time-of-day ends above.
                    if (timeRange.CalculatedEndTime > DateTime.MinValue)
                    {
                        untilTo = timeRange.CalculatedEndTime.ToLocalTime();
                    }
                    else if (timeRange.BarCount > 0 && timeRange.CalculatedStartTime != null)
                    {
                        untilTo = timeRange.CalculatedStartTime.ToLocalTime();
                        endBarsCnt = timeRange.BarCount;
                    }

                    var barCounts = new CommonUtility.CalculateNumberOfBars(fromTo, beginBarsCnt, untilTo, endBarsCnt, dowRange, monthRange, timeOfDayStartFrom, timeOfDayEndTo, aggType, maxBars);
                    return barCounts.IsNumberOfBarsAllowed();
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
