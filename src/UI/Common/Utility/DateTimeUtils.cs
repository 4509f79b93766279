/*
 * Converts between aggregation enums, compact aggregation codes and a time-range description, then
 * renders that description as filter and range strings. TTimeRangePeriodUtils maps between the two
 * aggregation enums and single-letter period units, and TTimeOfDayRange formats and parses an
 * 'HH:mm-HH:mm' window. TTimeRange holds a spec for each end (fixed time, value count, units from
 * the other end, or delta from today) plus day, month and intraday masks. Its properties assemble
 * these: AsFullAggregationString appends bracketed [dow:], [tr:], [mm:] and [tl:] suffixes to the
 * aggregation-and-fill code, and RangeString resolves both ends into 'start;end'.
 * ParseAggregationString and CreateAggregationString convert between codes such as 'I120' and an
 * aggregation name with an amount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORLABEX.Base.Enums;
using XL.Common.Enums;
using DORLABEX.Core;

namespace UI.Common.Utility {
    public static class TTimeRangePeriodUtils {
        /// <summary>
        /// Only the five listed IDs have a counterpart; any other ID maps to Unknown.
        /// </summary>
        public static EAggregation AggregationFromDLAggregationID(EDLAggregationID value) {
            switch (value) {
                case EDLAggregationID.Day: return EAggregation.Day;
                case EDLAggregationID.Second: return EAggregation.Second;
                case EDLAggregationID.Minute: return EAggregation.Minute;
                case EDLAggregationID.Week: return EAggregation.Week;
                case EDLAggregationID.Month: return EAggregation.Month;
                default: return EAggregation.Unknown;
            }
        }
        /// <summary>
        /// The mapping is lossy: Hour becomes Minute and the Avg variants collapse onto Week and
        /// Month, so converting back gives Minute, Week or Month. Quarter and Year reach the
        /// default and give None.
        /// </summary>
        public static EDLAggregationID DLAggregationIDFromAggregation(EAggregation value) {
            switch (value) {
                case EAggregation.Second: return EDLAggregationID.Second;
                case EAggregation.Minute: return EDLAggregationID.Minute;
                case EAggregation.Hour: return EDLAggregationID.Minute;
                case EAggregation.Day: return EDLAggregationID.Day;
                case EAggregation.Week: return EDLAggregationID.Week;
                case EAggregation.WeekAvg: return EDLAggregationID.Week;
                case EAggregation.Month: return EDLAggregationID.Month;
                case EAggregation.MonthAvg: return EDLAggregationID.Month;
                case EAggregation.Unknown: return EDLAggregationID.None;
                default: return EDLAggregationID.None;
            }
        }
        /// <summary>
        /// Returns the unit letter that ResolveDate understands. Minute 'm' and Month 'M' differ
        /// only by case. Unlisted values give 'B', the unit RangeString treats as a plain value
        /// count.
        /// </summary>
        public static string PeriodFromAggregation(EAggregation value) {
            switch (value) {
                case EAggregation.Second: return "s";
                case EAggregation.Minute: return "m";
                case EAggregation.Hour: return "h";
                case EAggregation.Day: return "D";
                case EAggregation.Week: return "W";
                case EAggregation.WeekAvg: return "W";
                case EAggregation.Month: return "M";
                case EAggregation.MonthAvg: return "M";
                case EAggregation.Quarter: return "Q";
                case EAggregation.Year: return "Y";
                default: return "B";
            }
        }
        /// <summary>
        /// Eight display names; Quarter and Year are not among them.
        /// </summary>
        public static readonly List<string> SupportedAggregations = new List<string>() {
            "Seconds","Minutes","Hours","Days","Weeks","Weeks Avg","Months","Months Avg", };
        public static readonly List<string> SupportedBondCurvesAggregations = System.Enum.GetNames(typeof(EBondCurvesAggregation)).ToList();
        public static readonly List<string> SingularTimeRangeNames = System.Enum.GetNames(typeof(ETimeRangePeriod)).ToList();
        /// <summary>
        /// Plurals are built by appending 's' to each enum name, with no irregular forms.
        /// </summary>
        public static readonly List<string> PluralTimeRangeNames = System.Enum.GetNames(typeof(ETimeRangePeriod)).Select(name => name + "s").ToList();
    }

    public class TTimeOfDayRange {
        /// <summary>
        /// ToString uses only the time of day of From and To; the date part is whatever
        /// DateTime.Parse supplied.
        /// </summary>
        public DateTime From;
        public DateTime To;

        public override string ToString() {
            return From.ToString("HH:mm") + "-" + To.ToString("HH:mm");
        }

        /// <summary>
        /// Returns null for null, empty or dash-free input. Otherwise it splits on every '-' and
        /// uses only the first two pieces. DateTime.Parse throws FormatException if either piece is
        /// not a valid time, and a time-only piece such as '09:30' gets the current date.
        /// </summary>
        public static TTimeOfDayRange Parse(string value) {
            if (string.IsNullOrEmpty(value) || !value.Contains("-")) {
                return null;
            }
            var pos = value.Split('-');
            return new TTimeOfDayRange {
                From = DateTime.Parse(pos[0]),
                To = DateTime.Parse(pos[1]),
            };
        }
    }

    /// <summary>
    /// Each end is given as a fixed time (anything but DateTime.MinValue), a count of values with
    /// unit 'B', a count of units from the other end, or a delta relative to today or to the other
    /// end. RangeString picks among these in roughly that order.
    /// </summary>
    public class TTimeRange {

        public DateTime StartTime;
        /// <summary>
        /// A positive StartBars counts the start back from the end in StartUnit units, or is a
        /// plain value count when StartUnit is 'B'. StartDelta is the signed offset used when the
        /// start is relative to today or to the other end.
        /// </summary>
        public int StartBars;
        public int StartDelta;
        public string StartUnit;

        public DateTime EndTime;
        public int EndBars;
        public int EndDelta;
        public string EndUnit;

        /// <summary>
        /// RangeString reads only its first character, so it must be non-empty there. 'I' or 'S'
        /// switches output to date-time format, and 'D' with hour units on both ends marks an
        /// intraday day range.
        /// </summary>
        public string DataAggregation;
        public string AggregationAndFillCode;
        public EMergeOption TimelineMerge;
        public bool AutomaticRefresh;

        /// <summary>
        /// Treated as a seven-character mask: a length of exactly 7 gives no [dow:] suffix and no
        /// filter. It must be non-null when DayOfWeekString, AsFullAggregationString or HasFilter
        /// is read.
        /// </summary>
        public string DayOfWeek;
        public TTimeOfDayRange IntradayRange;
        /// <summary>
        /// Null, empty or 12 characters means no month suffix or filter.
        /// </summary>
        public string MonthlyMask;

        public ETimeRangeType StartType;
        public ETimeRangeType EndType;

        /// <summary>
        /// startType and endType must name ETimeRangeType members exactly, because Enum.Parse is
        /// case-sensitive here and throws ArgumentException otherwise. The parameters take delta
        /// before bars, the reverse of the field order.
        /// </summary>
        public TTimeRange(DateTime startTime, int startDelta, int startBars, string startUnit, string startType, 
            DateTime endTime, int endDelta, int endBars, string endUnit, string endType, 
            string dataAggregation,EMergeOption merge, string dowMask, TTimeOfDayRange intradayRange, string monthMask, bool automaticRefresh, string aggregationAndFillCode) {

            StartTime = startTime;
            StartDelta = startDelta;
            StartBars = startBars;
            StartUnit = startUnit;
            StartType = (ETimeRangeType)Enum.Parse(typeof(ETimeRangeType), startType);

            EndTime = endTime;
            EndDelta = endDelta;
            EndBars = endBars;
            EndUnit = endUnit;
            EndType = (ETimeRangeType)Enum.Parse(typeof(ETimeRangeType), endType);

            DataAggregation = dataAggregation;
            AggregationAndFillCode = aggregationAndFillCode;
            TimelineMerge = merge;

            DayOfWeek = dowMask;
            IntradayRange = intradayRange;
            MonthlyMask = monthMask;
            AutomaticRefresh = automaticRefresh;
        }

        /// <summary>
        /// Reads a code as leading letters plus optional trailing digits: the digits become amount
        /// and the first letter picks the aggregation. An 'I' code becomes hours when the amount
        /// divides by 60, so 'I120' gives Hour 2 and 'I15' gives Minute 15, while 'Is' means
        /// Second. A fill letter after the base, as in 'IF5', is skipped because only the first two
        /// characters are checked. A leading 'D' or any unlisted letter keeps 'Day' with the parsed
        /// amount.
        /// </summary>
        public static void ParseAggregationString(string aggregationCode, out string aggregation, out int amount) {
            aggregation = "Day";
            amount = 1;

            // Empty input keeps the Day/1 defaults; a null code throws on Length.
            if (aggregationCode.Length == 0) {
                return;
            }

            var pos = aggregationCode.Length - 1;
            var amountStr = "";
            char ch;

            // Scans right to left over the trailing digits, prepending each so amountStr keeps the
            // original order.
            while (Char.IsDigit(aggregationCode[pos]) && pos >= 0) {
                ch = aggregationCode[pos];
                amountStr = ch + amountStr;
                pos--;
            }
            if (amountStr.Length > 0) {
                amount = int.Parse(amountStr);
            }
            // Cuts off the digits so the switch sees only the letters.
            aggregationCode = aggregationCode.Substring(0, pos + 1);

            ch = aggregationCode[0];
            switch (ch) {
                case 'S':
                    aggregation = "Second";
                    break;
                case 'I':
                    if (aggregationCode.Length > 1 && aggregationCode[1] == 's') {
                        aggregation = "Second";
                    } else if (amount % 60 == 0) {
                        aggregation = "Hour";
                        amount = amount / 60;
                    } else {
                        aggregation = "Minute";
                    }
                    break;
                case 'W':
                    // Calendar aggregations discard any numeric suffix.
                    amount = 1;
                    if (aggregationCode.Length > 1 && aggregationCode[1] == 'A') {
                        aggregation = "WeekAvg";
                    } else {
                        aggregation = "Week";
                    }
                    break;
                case 'M':
                    amount = 1;
                    if (aggregationCode.Length > 1 && aggregationCode[1] == 'A') {
                        aggregation = "MonthAvg";
                    } else {
                        aggregation = "Month";
                    }
                    break;
                case 'Q':
                    amount = 1;
                    aggregation = "Quarter";
                    break;
                case 'Y':
                    amount = 1;
                    aggregation = "Year";
                    break;
            }

        }

        /// <summary>
        /// Writes the codes ParseAggregationString reads. Hour is written as a minute count, so
        /// Hour 2 gives 'I120', which parses back to Hour 2, while Minute 60 gives 'I60', which
        /// parses back as Hour 1. Only Minute (above 1) and Hour carry the amount. Unknown names
        /// fall back to 'D'.
        /// </summary>
        public static string CreateAggregationString(string aggregation, int amount) {
            var ag = amount > 1 ? amount.ToString() : "";
            if (string.IsNullOrEmpty(aggregation) || aggregation == "Day") {
                return "D";
            }
            if (aggregation == "Second") {
                return "S";
            }
            if (aggregation == "Minute") {
                return "I" + ag;
            }
            if (aggregation == "Hour") {
                return "I" + (amount*60).ToString();
            }
            if (aggregation == "Week") {
                return "W";
            }
            if (aggregation == "WeekAvg") {
                return "WA";
            }
            if (aggregation == "Month") {
                return "M";
            }
            if (aggregation == "MonthAvg") {
                return "MA";
            }
            if (aggregation == "Quarter") {
                return "Q";
            }
            if (aggregation == "Year") {
                return "Y";
            }
            return "D";

        }

        /// <summary>
        /// Builds the same codes with the CharCode fill letter placed right after the base letters
        /// and before any amount. For example, Minute, Forward, 5 gives 'IF5' and Hour,
        /// Interpolate, 2 gives 'II120'. ShowNA and None add nothing.
        /// </summary>
        public static string CreateAggregationAndFillString(string aggregation, EFill fillOption, int amount) {
            var filler = (fillOption == EFill.ShowNA || fillOption == EFill.None) ? "" : CharCode(fillOption);
            var ag = amount > 1 ? amount.ToString() : "";
            if (string.IsNullOrEmpty(aggregation) || aggregation == "Day") {
                return "D" + filler;
            }
            if (aggregation == "Second") {
                return "S" + filler;
            }
            if (aggregation == "Minute") {
                return "I" + filler + ag;
            }
            if (aggregation == "Hour") {
                return "I" + filler + (amount * 60).ToString();
            }
            if (aggregation == "Week") {
                return "W" + filler;
            }
            if (aggregation == "WeekAvg") {
                return "WA" + filler;
            }
            if (aggregation == "Month") {
                return "M" + filler;
            }
            if (aggregation == "MonthAvg") {
                return "MA" + filler;
            }
            if (aggregation == "Quarter") {
                return "Q" + filler;
            }
            if (aggregation == "Year") {
                return "Y" + filler;
            }
            return "D" + filler;
        }

        /// <summary>
        /// None, ShowNA and unlisted fills give an empty string, so no letter is inserted.
        /// </summary>
        public static string CharCode(EFill fill) {
            switch(fill) {
                case EFill.None: return "";
                case EFill.Interpolate: return "I";
                case EFill.Forward: return "F";
                case EFill.Backward: return "B";
                case EFill.End: return "E";
                case EFill.ShowNA: return "";
                default: return "";
            }
        }

        /// <summary>
        /// Unlisted merge options fall back to 'Union'.
        /// </summary>
        public static string CharCode(EMergeOption merge) {
            switch (merge) {
                case EMergeOption.Calendar: return "Calendar";
                case EMergeOption.Union: return "Union";
                case EMergeOption.Intersection: return "Intersection";
                case EMergeOption.Leftmost: return "Leftmost";
                default: return "Union";
            }
        }

        /// <summary>
        /// The suffixes come in a fixed order: code, [dow:], [tr:], [mm:], and always a closing
        /// [tl:]. An example is 'IF5[tr:09:30-16:00 L][tl:Union]' when the masks are full.
        /// </summary>
        public string AsFullAggregationString {
            get {
                return AggregationAndFillCode + DayOfWeekString + IntradayRangeString + MonthlyMaskString + TimelineString;
            }
        }

        //DL range string
        public string RangeString {
            // Fills each end in stages. The first stage uses a fixed time, a 'B' count, or today
            // plus a delta, written as a TODAY() formula when AutomaticRefresh is set and as a
            // concrete date otherwise. Next, a count in a time unit is measured from the other
            // end. Last, an end of type RelativeToOther that is still empty is offset from the
            // other end's parsed date. Either side may stay empty.
            get {
                // Used only for the hour correction of the start further down.
                var isIntraday = (DataAggregation[0] == 'D' && StartUnit == "h" && EndUnit == "h");
                DateTime? test = null;
                string sdt = "";
                string edt = "";
                // Second and intraday aggregations use the sortable date-time pattern 's'; all
                // others use yyyy-MM-dd.
                bool isIntradayOrSecond = DataAggregation[0] == 'I' || DataAggregation[0] == 'S';

                if (StartTime != DateTime.MinValue) {
                    sdt = dateToString(StartTime,isIntradayOrSecond);
                } else if (StartUnit == "B") {
                    sdt = StartBars.ToString();
                } else if (StartBars <=0) {
                    if (AutomaticRefresh) {
                        // With StartDelta -30 and unit 'D' this writes 'TODAY() - 30D'; a zero
                        // delta is written with '-'.
                        sdt = TodayFunc + "() " + (StartDelta > 0 ? "+ " : "- ") + Math.Abs(StartDelta).ToString() + StartUnit;
                    } else if (StartType == ETimeRangeType.RelativeToToday){
                        sdt = ResolveDate(DateTime.Now, StartDelta, StartUnit, isIntradayOrSecond);
                    }
                }

                if (EndTime != DateTime.MinValue) {
                    edt = dateToString(EndTime, isIntradayOrSecond);
                } else if (EndBars > 0 && EndUnit == "B") {
                    edt = EndBars.ToString();
                } else if (EndBars <= 0) {
                    if (AutomaticRefresh) {
                        edt = TodayFunc + "() " + (EndDelta > 0 ? "+ " : "- ") + Math.Abs(EndDelta).ToString() + EndUnit;
                    } else if (EndType == ETimeRangeType.RelativeToToday) {
                        // test keeps the moment the end was measured from, which the start
                        // correction below needs.
                        test = DateTime.Now;
                        edt = ResolveDate(test.Value, EndDelta, EndUnit, isIntradayOrSecond);
                    }
                }

                // Must run after the end block because it counts back from edt. resolveEndpoint
                // returns Now for RelativeToToday and otherwise parses edt, which throws
                // FormatException if edt is empty or a formula.
                if (StartBars > 0 && StartUnit != "B") {
                    if (AutomaticRefresh) {
                        sdt = edt + " - " + StartBars.ToString() + StartUnit;
                    } else {
                        sdt = ResolveDate(resolveEndpoint(edt, StartType), - StartBars, StartUnit, isIntradayOrSecond);
                    }
                }
                // Counts forward from sdt, which the block above may have just produced. In
                // refresh mode the text chains, so StartBars 10 'D' followed by this gives
                // 'TODAY() - 0D - 10D + ...'.
                if (EndBars > 0 && EndUnit != "B") {
                    if (AutomaticRefresh) {
                        edt = sdt + " + " + EndBars.ToString() + EndUnit;
                    } else {
                        edt = ResolveDate(resolveEndpoint(sdt, EndType), EndBars, EndUnit, isIntradayOrSecond);
                    }
                }

                // TryParse leaves st at DateTime.MinValue when edt is empty or a formula. For an
                // intraday day range, edt holds only a date, so the whole hours from that midnight
                // to now are added back. At 14:30 with StartDelta -3, the delta becomes 14 - 3 =
                // 11 hours after midnight.
                if (sdt == "" && StartType == ETimeRangeType.RelativeToOther) {
                    DateTime.TryParse(edt, out var st);
                    sdt = ResolveDate(st, isIntraday && test.HasValue ? (int)(test.Value - st).TotalHours + StartDelta : StartDelta, StartUnit, isIntradayOrSecond);
                }
                // Mirrors the start fallback from the parsed start, without the hour correction.
                if (edt == "" && EndType == ETimeRangeType.RelativeToOther) {
                    DateTime.TryParse(sdt, out var st);
                    edt = ResolveDate(st, EndDelta, EndUnit, isIntradayOrSecond);
                }
                return sdt + ";" + edt;
            }
        }

        /// <summary>
        /// RelativeToToday and unlisted types ignore endpoint and use the current time.
        /// </summary>
        private DateTime resolveEndpoint(string endpoint, ETimeRangeType type) {
            switch (type) {
                case ETimeRangeType.RelativeToToday: return DateTime.Now;
                case ETimeRangeType.Fixed: return DateTime.Parse(endpoint);
                case ETimeRangeType.RelativeToOther: return DateTime.Parse(endpoint);
                default: return DateTime.Now;
            }
        }

        private string dateToString(DateTime value, bool isIntradayOrSecond) {
            return isIntradayOrSecond? value.ToString("s") : value.ToString("yyyy-MM-dd");
        }
        /// <summary>
        /// 'W' adds seven days per unit and 'Q' three months. Any other unit, such as 'B', returns
        /// dt unchanged. AddMonths clamps to the month's last day, so adding a month to the 31st
        /// lands on the end of a shorter month.
        /// </summary>
        private string ResolveDate(DateTime dt, int delta, string unit, bool isIntradayOrSecond) {
            switch (unit) {
                case "s":return dateToString(dt.AddSeconds(delta),isIntradayOrSecond);
                case "m": return dateToString(dt.AddMinutes(delta), isIntradayOrSecond);
                case "h": return dateToString(dt.AddHours(delta), isIntradayOrSecond);
                case "D": return dateToString(dt.AddDays(delta), isIntradayOrSecond);
                case "W": return dateToString(dt.AddDays(7 * delta), isIntradayOrSecond);
                case "M": return dateToString(dt.AddMonths(delta), isIntradayOrSecond);
                case "Q": return dateToString(dt.AddMonths(3 * delta), isIntradayOrSecond);
                case "Y": return dateToString(dt.AddYears(delta), isIntradayOrSecond);
                default:
                    return dateToString(dt, isIntradayOrSecond);
            }
        }
 
        public string TimelineString {
            get {
                return "[tl:" + CharCode(TimelineMerge) + "]";
            }
        }

        /// <summary>
        /// Returns the same text as TimelineString.
        /// </summary>
        public string TimelineMergeString {
            get {
                return "[tl:" + CharCode(TimelineMerge) + "]";
            }
        }

        public string DayOfWeekString {
            get {
                if (DayOfWeek.Length == 7) return string.Empty;
                return "[dow:" + DayOfWeek + "]";
            }
        }

        public string IntradayRangeString {
            get {
                if (IntradayRange == null) return string.Empty;
                // Adds ' L' after the formatted window.
                return "[tr:" + IntradayRange.ToString() + " L]";
            }
        }
        public string MonthlyMaskString {
            get {
                if (string.IsNullOrEmpty(MonthlyMask) || MonthlyMask.Length == 12) return string.Empty;
                return "[mm:" + MonthlyMask + "]";
            }
        }

        /// <summary>
        /// True when either end is a positive count of values (unit 'B') rather than a time.
        /// </summary>
        public bool IsValues {
            get {
                return (StartBars > 0 && StartUnit == "B" || EndBars > 0 && EndUnit == "B");
            }
        }
        /// <summary>
        /// When both ends are counts, the start's count wins.
        /// </summary>
        public int ValueCount {
            get {
                if (!IsValues) return 0;
                if (StartBars > 0 && StartUnit == "B") return StartBars;
                if (EndBars > 0 && EndUnit == "B") return EndBars;
                return 0;
            }
        }

        /// <summary>
        /// Checks the same masks that produce suffixes. An intraday range counts only when both
        /// endpoints have zero milliseconds, which holds for ranges parsed from plain HH:mm text.
        /// </summary>
        public bool HasFilter {
            get {
                if (!string.IsNullOrEmpty(MonthlyMask) && MonthlyMask.Length != 12)
                    return true;
                if (IntradayRange != null &&
                    (IntradayRange.From.TimeOfDay.Milliseconds == 0 && IntradayRange.To.TimeOfDay.Milliseconds == 0)) return true;
                if (DayOfWeek.Length != 7) return true;
                return false;
            }
        }

        /// <summary>
        /// Nothing in this class assigns it after initialization, so the properties below return
        /// the plain function names. Only TodayFunc is used here, in RangeString's refresh
        /// formulas.
        /// </summary>
        private static bool useFSTimeFunctions = false;

        public static string TodayFunc {
            get {
                return useFSTimeFunctions ? "FSTODAY" : "TODAY";
            }
        }
        public static string NowFunc {
            get {
                return useFSTimeFunctions ? "FSNOW" : "NOW";
            }
        }
        public static string TimeFunc {
            get {
                return useFSTimeFunctions ? "FSTIME" : "TIME";
            }
        }
        public static string DateFunc {
            get {
                return useFSTimeFunctions ? "FSDATE" : "DATE";
            }
        }
        public static string EDateFunc {
            get {
                return useFSTimeFunctions ? "FSEDATE" : "EDATE";
            }
        }

    }
}
