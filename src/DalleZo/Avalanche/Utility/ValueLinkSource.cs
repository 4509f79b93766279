/*
 * Parses compact request codes for time series into typed settings. These include an aggregation
 * letter with an optional fill letter and bracketed decorators, then the decorators themselves
 * (time-of-day range, day-of-week mask, timeline merging, month mask), plus OLE date numbers and
 * seasonal dates. A typical path runs parseAggregation, which yields the aggregation, fill option
 * and raw decorator strings, then parseAggDecorators, which turns those strings into filters, and
 * then IsValidNumberOfBars, which passes the filters and a TimeRangeSpec to CalculateNumberOfBars.
 * Most parsers report failure through a bool and out values, but some paths call Int32.Parse or
 * TimeSpan.Parse and can throw. The only shared state is a pair of lazily computed static OLE date
 * bounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonUtility;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Utility;

namespace DalleZo.Avalanche.Utility
{
    public class ValueLinkSource
    {
        /// <summary>
        /// OLE Automation values of 1 Jan 1900 and 1 Jan 2100, computed on the first ParseOleDate
        /// call and then reused as its inclusive accepted range.
        /// </summary>
        static double? minOleDate;
        static double? maxOleDate;

        internal static void parseFillOption(Parser p, out EFillOption? fillOpt)
        {
            if (p.SkipChar('F', true, false))
            {
                fillOpt = EFillOption.Forward;
            }
            else if (p.SkipChar('E', true, false))
            {
                fillOpt = EFillOption.ForwardEnd;
            }
            else if (p.SkipChar('B', true, false))
            {
                fillOpt = EFillOption.Backwards;
            }
            else if (p.SkipChar('I', true, false))
            {
                fillOpt = EFillOption.Interpolate;
            }
            else
            {
                fillOpt = EFillOption.None;
            }
        }

        /// <summary>
        /// Collects each consecutive bracketed section in order, so "[x][y]" yields "x" and "y".
        /// The loop stops at the first position that does not open a bracket.
        /// </summary>
        internal static bool extractAggDecorators(Parser p, out string[] decorators)
        {
            List<string> rtlDecorators = new List<string>();
            bool toRet = true;
            while (p.SkipChar('[', false, true))
            {
                string s = p.GetUpToDelimiter(']', true);
                // A null result means the closing bracket was never found. The method then returns
                // false, but the sections already collected are still handed back.
                if (s == null)
                {
                    toRet = false;
                    break;
                }
                rtlDecorators.Add(s);
            }
            decorators = rtlDecorators.ToArray();
            return toRet;
        }

        internal static bool parseAggregation(string strAgg, out Aggregation agg, out EFillOption? fillOpt, out string[] aggDecorators)
        {
            bool toRet = true;
            fillOpt = null;
            Parser p = new Parser(strAgg);
            if (p.SkipChar('T', true, true))
            { // tick
                parseFillOption(p, out fillOpt);
                agg = Aggregation.Tick;
            }
            else if (p.SkipChar('S', true, true))
            {
                parseFillOption(p, out fillOpt);
                agg = Aggregation.TickBar1S;
            }
            else if (p.SkipChar('I', true, true))
            {
                parseFillOption(p, out fillOpt);
                if (!p.IsNextDigit(true))
                {
                    agg = Aggregation.Intraday1min;
                }
                else
                {
                    // A digit run too large for an int makes Int32.Parse throw here rather than
                    // return false.
                    int minutes = Int32.Parse(p.GetInt(true));
                    agg = new Aggregation(AggregationType.Intraday, minutes, null);
                }
            }
            else if (p.SkipChar('D', true, true))
            {
                parseFillOption(p, out fillOpt);
                agg = Aggregation.Daily;
            }
            else if (p.SkipChar('W', true, true))
            {
                agg = Aggregation.Weekly;
                // Only an uppercase A selects the averaged variant.
                if (p.PeekChar() == 'A')
                {
                    p.SkipChar();
                    agg = Aggregation.WeeklyAverage;
                }
                parseFillOption(p, out fillOpt);
            }
            else if (p.SkipChar('M', true, true))
            {
                agg = Aggregation.Monthly;
                if (p.PeekChar() == 'A')
                {
                    p.SkipChar();
                    agg = Aggregation.MonthlyAverage;
                }
                parseFillOption(p, out fillOpt);
            }
            else if (p.SkipChar('Q', true, true))
            {
                parseFillOption(p, out fillOpt);
                agg = Aggregation.Quarterly;
            }
            else if (p.SkipChar('Y', true, true))
            {
                parseFillOption(p, out fillOpt);
                agg = Aggregation.Annually;
            }
            else
            {
                agg = Aggregation.Daily;
                toRet = false;
            }
            // Decorators are extracted whatever the letter outcome was, so aggDecorators is always
            // assigned.
            if (!extractAggDecorators(p, out aggDecorators))
                toRet = false;
            return toRet;
        }
        /// <summary>
        /// When the range is not marked UTC, From and To are treated as local clock minutes on
        /// today's date and converted to UTC minutes of day. With a local offset of UTC+2, 09:30
        /// (570) becomes 07:30 (450), and 01:00 (60) wraps to 23:00 (1380) of the previous UTC day.
        /// The offset used is today's, including any daylight saving in effect now.
        /// </summary>
        internal static bool parseTimeOfDayRange(string s, out TimeOfDayRange todRange)
        {
            TimeOfDayRange rtl = new TimeOfDayRange();
            if (!rtl.TrySetString(s))
            {
                todRange = null;
                return false;
            }
            todRange = rtl;
            if (!todRange.IsUTC)
            {
                TimeOfDay From = todRange.From;
                DateTime tod = DateTime.Today;
                tod = tod.AddMinutes(todRange.From.TotalMinutes);
                tod = tod.ToUniversalTime();
                From.TotalMinutes = (int)tod.TimeOfDay.TotalMinutes;

                TimeOfDay To = todRange.To;
                tod = DateTime.Today;
                tod = tod.AddMinutes(todRange.To.TotalMinutes);
                tod = tod.ToUniversalTime();
                To.TotalMinutes = (int)tod.TimeOfDay.TotalMinutes;
            }
            return true;
        }

        /// <summary>
        /// On failure the out mask is null, not a default mask.
        /// </summary>
        internal static bool parseDayOfWeekMask(string s, out DayOfWeekMask dowMask)
        {
            DayOfWeekMask rtl = new DayOfWeekMask();

            if (!rtl.SetString_Digits(s))
            {
                dowMask = null;
                return false;
            }
            dowMask = rtl;
            return true;
        }

        /// <summary>
        /// Defaults are no time range, all weekdays, no month mask, and a Union timeline with no
        /// symbols. Each decorator is dispatched by its prefix tr:, dow:, tl: or mm:, and a
        /// decorator without a prefix is read as a time range. A later decorator of the same kind
        /// overwrites an earlier one. A failure marks the result false, but the loop still
        /// processes the remaining decorators.
        /// </summary>
        internal static bool parseAggDecorators(string[] decorators, string defaultSymbols, out TimeOfDayRange todRange, out DayOfWeekMask dowMask, out MonthMask monthMask, out TimelineSpec timelineSpec)
        {
            todRange = null;
            dowMask = DayOfWeekMask.ALL;
            monthMask = null;
            timelineSpec = new TimelineSpec(MergingStrategy.Union, "", null);
            bool toRet = true;
            if (decorators != null)
            {
                Parser p = new Parser();
                foreach (string s in decorators)
                {
                    p.StringToParse = s;
                    if (p.SkipLiteral("tr:", true, true))
                    {
                        if (!parseTimeOfDayRange(p.GetRemainingContent(true), out todRange))
                            toRet = false;
                    }
                    else if (p.SkipLiteral("dow:", true, true))
                    {
                        if (!parseDayOfWeekMask(p.GetRemainingContent(true), out dowMask))
                            toRet = false;
                    }
                    else if (p.SkipLiteral("tl:", true, true))
                    {
                        if (!parseTimeline(p.GetRemainingContent(true), defaultSymbols, out timelineSpec))
                            toRet = false;
                    }
                    else if (p.SkipLiteral("mm:", true, true))
                    {
                        if (!parseMonthMask(p.GetRemainingContent(true), out monthMask))
                            toRet = false;
                    }
                    else
                    {
                        if (!parseTimeOfDayRange(s, out todRange))
                            toRet = false;
                    }
                }
            }
            // A weekday mask with no bits set is widened to all days, and a month mask with an
            // empty list is replaced by a default MonthMask. A weekday mask left null by a failed
            // parse stays null.
            if (dowMask != null && dowMask.BitMask == 0)
                dowMask.SetAll();

            if (monthMask != null && monthMask.MonthList.Count == 0)
                monthMask = new MonthMask();

            return toRet;
        }

        private static bool parseMonthMask(string m, out MonthMask monthMask)
        {
            monthMask = new MonthMask(m);
            return true;
        }

        /// <summary>
        /// Accepts "strategy:symbols" or a bare "strategy", and an empty symbol part falls back to
        /// defaultSymbols. Union and intersection split the symbols on ';' into a list, so "u:A;B"
        /// gives Union over A and B. Leftmost passes the whole symbol string as the second
        /// argument. Calendar and unknown strategies ignore symbols. The method always returns
        /// true.
        /// </summary>
        private static bool parseTimeline(string source, string defaultSymbols, out TimelineSpec timelineSpec)
        {
            Parser p = new Parser(source);
            // If no ':' is found the whole text becomes the strategy, the parser is then at its
            // end, and the symbols come from the default.
            string strategy = p.GetUpToDelimiter(':', true);
            if (String.IsNullOrEmpty(strategy))
                strategy = p.GetRemainingContent(true);

            string symbols = p.IsEOS() ? "" : p.GetRemainingContent(true);
            if(symbols == "")
            {
                symbols = defaultSymbols;
            }
            switch (strategy.ToLower())
            {
                case "calendar":
                case "c":
                    timelineSpec = new TimelineSpec(MergingStrategy.Calendar, "", null);
                    break;
                case "union":
                case "u":
                    timelineSpec = new TimelineSpec(MergingStrategy.Union, "", symbols.Split(';').ToList());
                    break;
                case "intersection":
                case "i":
                    timelineSpec = new TimelineSpec(MergingStrategy.Intersection, "", symbols.Split(';').ToList());
                    break;
                case "leftmost":
                case "l":
                    timelineSpec = new TimelineSpec(MergingStrategy.Relative, symbols, null);
                    break;
                default:
                    timelineSpec = new TimelineSpec(MergingStrategy.Calendar, "", null);
                    break;
            }
            return true;
        }

        /// <summary>
        /// Converts any exception thrown by TimeRangeSpec.FromString into false with a null range.
        /// </summary>
        private static bool parseTimeRange(string source, Aggregation agg, out TimeRangeSpec timeRange)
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

        internal static bool parseIsIntradayFill(string strAgg)
        {
            Parser p = new Parser(strAgg);
            if (!p.SkipChar('I', true, true))
                return false;

            return p.SkipChar('F', true, false);
        }

        /// <summary>
        /// Skips "I", an optional F and an optional minute count, then returns the trimmed content
        /// of the first bracket, so "IF15[x]" gives "x". An empty string means the code is not
        /// intraday, has no bracket, or the bracket is never closed.
        /// </summary>
        internal static string parseIntradayTimeRange(string strAgg)
        {
            Parser p = new Parser(strAgg);

            if (!p.SkipChar('I', true, true))
                return "";

            p.SkipChar('F', true, false);

            p.SkipInt(true);

            if (!p.SkipChar('[', false, true))
                return "";

            string timeRange = p.GetUpToDelimiter(']', true);

            if (timeRange == null)
                return "";

            return timeRange.Trim();
        }

        /// <summary>
        /// The number is parsed in the current culture. Values outside the 1900 to 2100 bounds, or
        /// text that is empty or not a number, return false and leave dt unchanged.
        /// </summary>
        internal static bool ParseOleDate(string strOleDate, ref DateTime dt, bool convertToUtc)
        {
            if (strOleDate.Length == 0) return false;
            double oleDateValue;
            if (!Double.TryParse(strOleDate, out oleDateValue)) return false;
            if (!minOleDate.HasValue)
                minOleDate = new DateTime(1900, 1, 1).ToOADate();
            if (!maxOleDate.HasValue)
                maxOleDate = new DateTime(2100, 1, 1).ToOADate();

            if (oleDateValue < minOleDate || oleDateValue > maxOleDate)
                return false;
            dt = DateTime.FromOADate(oleDateValue);
            if (convertToUtc)
                dt = Time.LocalToUTC(dt);
            return true;
        }

        /// <summary>
        /// Feeds CalculateNumberOfBars and returns its verdict. Any exception while building the
        /// inputs or checking them returns false.
        /// </summary>
        public static bool IsValidNumberOfBars(TimeRangeSpec timeRange, Aggregation agg, TimeOfDayRange todRange, DayOfWeekMask dowMask, MonthMask monthMask)
        {
            try
            {
                // diff is local time minus UTC. Adding it to today's date at the range's minutes
                // treats those minutes as UTC and shifts them to local, so 450 (07:30) with UTC+2
                // gives 09:30.
                TimeSpan diff = DateTime.Now - DateTime.UtcNow;
                int minutes = 0;
                DateTime? startTime = null;
                if (todRange != null && todRange.IsValid)
                {
                    // A From value of 1440 minutes gives hour 24, which DateTime rejects, so it is
                    // mapped to 23:59:59.
                    if (todRange.From.TotalMinutes / 60 == 24)
                        startTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59) + diff;
                    else
                        startTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, todRange.From.TotalMinutes / 60, todRange.From.TotalMinutes % 60, 0) + diff;
                }
                DateTime? endTime = null;
                if (todRange != null && todRange.IsValid)
                {
                    if (todRange.To.TotalMinutes / 60 == 24)
                        endTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59) + diff;
                    else
                        endTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, todRange.To.TotalMinutes / 60, todRange.To.TotalMinutes % 60, 0) + diff;
                }
                // With no month mask all twelve months are allowed.
                List<int> monthList = monthMask == null ? new List<int> { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 } : monthMask.MonthList;
                // Enum values are renumbered: a value above 0 drops by one and 0 becomes 6, so 1
                // maps to 0 and 0 maps to 6.
                List<int> dayOfWeek = (dowMask.AsArray().Select(item => (int)item > 0 ? (int)item - 1 : 6).ToList());

                // The value -100 marks "no mapping". Tick and any type not listed keep it, and the
                // method then skips the check and returns true.
                CommonUtility.CalculateNumberOfBars.Aggregation undefinedAggregation = unchecked((CommonUtility.CalculateNumberOfBars.Aggregation)(-100));
                CommonUtility.CalculateNumberOfBars.Aggregation aggregation = undefinedAggregation;

                switch (agg.AggregationType)
                {
                    case AggregationType.Annually:
                        aggregation = CommonUtility.CalculateNumberOfBars.Aggregation.Year; break;
                    // Semiannual bars are checked as quarters, and TickBar is checked as minute
                    // bars with a minute count of 0.
                    case AggregationType.Semiannually:
                        aggregation = CommonUtility.CalculateNumberOfBars.Aggregation.Quarter; break;
                    case AggregationType.Quarterly:
                        aggregation = CommonUtility.CalculateNumberOfBars.Aggregation.Quarter; break;
                    case AggregationType.Monthly:
                        aggregation = CommonUtility.CalculateNumberOfBars.Aggregation.Month; break;
                    case AggregationType.MonthlyAverage:
                        aggregation = CommonUtility.CalculateNumberOfBars.Aggregation.MonthAvg; break;
                    case AggregationType.Weekly:
                        aggregation = CommonUtility.CalculateNumberOfBars.Aggregation.Week; break;
                    case AggregationType.WeeklyAverage:
                        aggregation = CommonUtility.CalculateNumberOfBars.Aggregation.WeekAvg; break;
                    case AggregationType.Daily:
                        aggregation = CommonUtility.CalculateNumberOfBars.Aggregation.Day; break;
                    case AggregationType.Intraday:
                        minutes = agg.IntradayMinutes;
                        aggregation = CommonUtility.CalculateNumberOfBars.Aggregation.Minute; break;
                    case AggregationType.TickBar:
                        aggregation = CommonUtility.CalculateNumberOfBars.Aggregation.Minute; break;
                }
                if (timeRange != null && aggregation != undefinedAggregation)
                {

                    // int.MaxValue means that side carries no bar count.
                    int numberOfBars1 = int.MaxValue;
                    int numberOfBars2 = int.MaxValue;

                    DateTime startTimeForNumberOfBars = DateTime.MinValue;
                    // If an explicit start exists it is used. Otherwise, with a bar count, the end
                    // time becomes the anchor and the count goes in numberOfBars1. The end side
                    // below mirrors this. For a range with an end and BarCount 100 but no start,
                    // both anchors are the end time, numberOfBars1 is 100 and numberOfBars2 stays
                    // int.MaxValue.
                    if (timeRange.CalculatedStartTime > DateTime.MinValue)
                    {
                        startTimeForNumberOfBars = timeRange.CalculatedStartTime.ToLocalTime();
                    }
                    else
                    {
                        if (timeRange.BarCount > 0)
                        {
                            startTimeForNumberOfBars = timeRange.CalculatedEndTime.ToLocalTime();
                            numberOfBars1 = timeRange.BarCount;
                        }
                    }

                    DateTime endTimeForNumberOfBars = DateTime.MinValue;
                    if (timeRange.CalculatedEndTime > DateTime.MinValue)
                    {
                        endTimeForNumberOfBars = timeRange.CalculatedEndTime.ToLocalTime();
                    }
                    else
                    {
                        if (timeRange.BarCount > 0)
                        {
                            endTimeForNumberOfBars = timeRange.CalculatedStartTime.ToLocalTime();
                            numberOfBars2 = timeRange.BarCount;
                        }
                    }

                    return new CommonUtility.CalculateNumberOfBars(startTimeForNumberOfBars, numberOfBars1, endTimeForNumberOfBars, numberOfBars2, dayOfWeek, monthList, startTime, endTime, aggregation, minutes).IsNumberOfBarsAllowed();
                }
                return true;
            }
            catch (Exception)
            {

                return false;
            }
        }

        /// <summary>
        /// Expects "switch;date" with both parts non-empty and returns UndefinedDateTime otherwise.
        /// In the date, the text after the first backslash replaces the same number of trailing
        /// characters before it, so "12 MAR 2024\2025" becomes "12 MAR 2025".
        /// </summary>
        public static DateTime ParseSeasonalDate(string strSeasonalDate, bool isIntraday)
        {
            string[] splitSeasonalDate = strSeasonalDate.Split(';');
            if (splitSeasonalDate.Length != 2 || splitSeasonalDate.Any(p => p.Length == 0))
                return Value.UndefinedDateTime;
            string strSeasonalSwitch = splitSeasonalDate[0];
            strSeasonalDate = splitSeasonalDate[1];
            if (strSeasonalDate.Contains("\\"))
            {
                string[] temp = strSeasonalDate.Split('\\');
                strSeasonalDate = temp[0].Substring(0, temp[0].Length - temp[1].Length) + temp[1];
            }
            if (isIntraday)
                return parseIntradaySeasonalDate(strSeasonalDate, strSeasonalSwitch);
            return parseDailySeasonalDate(strSeasonalDate, strSeasonalSwitch);
        }

        /// <summary>
        /// The last four characters are the year, the month is read by abbreviated name, and the
        /// remaining text is the day. Parse failures return DateTime.MinValue. If the date falls
        /// after the switch day in the calendar year, it moves back one year.
        /// </summary>
        private static DateTime parseDailySeasonalDate(string strSeasonalDate, string strSeasonalSwitch)
        {
            int year;
            if (!Int32.TryParse(strSeasonalDate.Substring(strSeasonalDate.Length - 4), out year))
                return DateTime.MinValue;
            strSeasonalDate = strSeasonalDate.Substring(0, strSeasonalDate.Length - 4).Trim();

            // Month abbreviations come from the current culture and are uppercased. The month
            // number is the index plus one, so 0 means the name was not found.
            List<string> allMonths = Enumerable.Range(1, 12).Select(i => new DateTime(2000, i, 1)).Select(dt => dt.ToString("MMM").ToUpper()).ToList();
            int month;
            string monthAsString;
            // With a space, the second space-separated token is the month, as in "15 SEP". Without
            // one, the last three characters are, as in "15SEP".
            if (strSeasonalDate.Contains(' '))
            {
                monthAsString = strSeasonalDate.Split(' ')[1];
                month = allMonths.IndexOf(monthAsString.ToUpper()) + 1;
            }
            else
            {
                month = allMonths.IndexOf(strSeasonalDate.Substring(strSeasonalDate.Length - 3, 3).ToUpper()) + 1;
                monthAsString = strSeasonalDate.Substring(strSeasonalDate.Length - 3, 3);
            }
            if (month == 0)
                return DateTime.MinValue;
            // In the no-space branch monthAsString holds the three month letters, so those three
            // characters are removed.
            strSeasonalDate = strSeasonalDate.Substring(0, strSeasonalDate.Length - monthAsString.Length).Trim();
            int day = 0;
            // The remaining text is the day; a day of 0 makes the DateTime constructor below
            // throw.
            if (!Int32.TryParse(strSeasonalDate, out day))
                return DateTime.MinValue;
            // The day is clamped to the month's length, so "31 FEB 2023" gives 28 Feb 2023.
            if (day > DateTime.DaysInMonth(year, month))
                day = DateTime.DaysInMonth(year, month);
            DateTime dtHist = new DateTime(year, month, day);


            string switchMonthAsString;
            int switchMonth;
            if (strSeasonalSwitch.Contains(' '))
            {
                switchMonthAsString = strSeasonalSwitch.Split(' ')[1];
                switchMonth = allMonths.IndexOf(switchMonthAsString.ToUpper()) + 1;
            }
            else
            {
                switchMonth = allMonths.IndexOf(strSeasonalSwitch.Substring(strSeasonalSwitch.Length - 3, 3).ToUpper()) + 1;
                switchMonthAsString = strSeasonalSwitch.Substring(strSeasonalSwitch.Length - 3, 3);
            }
            if (switchMonth == 0)
                return DateTime.MinValue;
            strSeasonalSwitch = strSeasonalSwitch.Substring(0, strSeasonalSwitch.Length - switchMonthAsString.Length).Trim();
            // The switch text must leave a valid integer day here, or Int32.Parse throws.
            int switchDay = Int32.Parse(strSeasonalSwitch);
            // With switch "1 JUL", the date "15 SEP 2024" has September after July and so yields
            // 15 Sep 2023, while "15 MAR 2024" stays in 2024.
            if (month > switchMonth || (month == switchMonth && day > switchDay))
                dtHist = dtHist.AddYears(-1);
            return dtHist;
        }

        /// <summary>
        /// The first five characters are an "HH:mm" time. The rest is either an OLE date number or
        /// "dd MMM yyyy", tried first in the invariant culture and then in the current culture. A
        /// time later than the "HH:mm" switch moves the result back one day.
        /// </summary>
        private static DateTime parseIntradaySeasonalDate(string strSeasonalDate, string strSeasonalSwitch)
        {
            string time = strSeasonalDate.Substring(0, 5);
            string otherDateParts = strSeasonalDate.Substring(5).Trim();
            double oleDate;
            DateTime dtHist;
            if (!Double.TryParse(otherDateParts, out oleDate))
            {
                if (!DateTime.TryParseExact(otherDateParts, "dd MMM yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dtHist)
                    && !DateTime.TryParseExact(otherDateParts, "dd MMM yyyy", System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out dtHist))
                {
                    return Value.UndefinedDateTime;
                }
            }
            else
                dtHist = DateTime.FromOADate(oleDate);
            // TimeSpan.Parse throws on a malformed time rather than returning a sentinel.
            TimeSpan ts = TimeSpan.Parse(time);
            dtHist = dtHist.Add(ts);
            int switchHours = Int32.Parse(strSeasonalSwitch.Substring(0, 2));
            int switchMinutes = Int32.Parse(strSeasonalSwitch.Substring(3));
            // With switch "17:00", a time of 18:30 on 12 Mar gives 11 Mar 18:30, while 16:45 keeps
            // 12 Mar.
            if (ts.Hours > switchHours || (ts.Hours == switchHours && ts.Minutes > switchMinutes))
                dtHist = dtHist.AddDays(-1);

            // The parsed date has unspecified kind, which ToUniversalTime treats as local time.
            dtHist = dtHist.ToUniversalTime();
            return dtHist;
        }
    }
}
