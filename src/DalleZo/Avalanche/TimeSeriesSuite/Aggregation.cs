/*
 * Describes how a time series is bucketed into bars. Each value holds a bar kind, plus a minute
 * count for intraday bars, or a tick bar kind and multiplier for tick bars. Values come from the
 * constructors, from an "Aggregation" XML element, or from short text via Parse, and each path
 * checks the parameters its kind needs. Equality and hashing look only at the fields that matter
 * for the kind. TruncateDateTime maps a timestamp to the start of its bar and IncrementDateTime
 * steps bar starts forward or back. IsInsideBar and its four comparison helpers place a timestamp
 * relative to a bar, and lean on IncrementDateTime for where the bar ends.
 */
using CommonUtility;
using System;

using DalleZo.Utility;
using System.Xml;
using System.Globalization;

namespace DalleZo.Avalanche.TimeSeriesSuite
{
    /// <summary>
    /// No code outside the constructors assigns the private fields, and myAggregationType decides
    /// which of the other fields carry meaning.
    /// </summary>
    [Serializable]
    public struct Aggregation
    {
        /// <summary>
        /// For kinds that take no parameters. Intraday and TickBar are refused here because they
        /// need a minute count or tick bar settings from the other constructors.
        /// </summary>
        public Aggregation(AggregationType ag)
        {
            Param.Check(ag != AggregationType.Intraday);
            Param.Check(ag != AggregationType.TickBar);
            myAggregationType = ag;
            myIntradayMinutes = 0;
            // This constructor stores Ticks while the others store None. That makes no difference
            // to == or GetHashCode, which read the tick bar fields only when the kind is TickBar.
            myTickBarType = TickBarType.Ticks;
            myTickBarMultiplier = 0;
            myIntradayAlignment = new EmptyIntradayAlignment();
        }

        /// <summary>
        /// Reads an element named "Aggregation" whose "Type" attribute names an AggregationType
        /// member. "Minutes" is read only for Intraday, and "TickBarType" plus "Multiplier" only
        /// for TickBar.
        /// </summary>
        public Aggregation(XmlReader reader)
        {
            Param.NotNull(reader);
            using (XmlReadBlock block = new XmlReadBlock(reader, "Aggregation"))
            {
                // Enum.Parse matches member names case-sensitively and throws on an unknown name.
                // It also accepts numeric text, which can yield an undefined value, and CheckEnum
                // is applied after it.
                myAggregationType = (AggregationType)Enum.Parse(typeof(AggregationType), block.GetAttribute("Type"));
                Param.CheckEnum(myAggregationType);
                myIntradayMinutes = 0;
                myTickBarType = TickBarType.None;
                myTickBarMultiplier = 0;
                myIntradayAlignment = new EmptyIntradayAlignment();
                if (myAggregationType == AggregationType.Intraday)
                {
                    myIntradayMinutes = Int32.Parse(block.GetAttribute("Minutes"), CultureInfo.InvariantCulture);
                    // Valid minutes run from 1 up to one less than TradingSession.MinutesInADay,
                    // the same range the Intraday constructor enforces.
                    Param.Check(0 < myIntradayMinutes && myIntradayMinutes < TradingSession.MinutesInADay);
                }
                else if (myAggregationType == AggregationType.TickBar)
                {
                    myTickBarType = (TickBarType)Enum.Parse(typeof(TickBarType), block.GetAttribute("TickBarType"));
                    myTickBarMultiplier = Int32.Parse(block.GetAttribute("Multiplier"), CultureInfo.InvariantCulture);
                    Param.CheckEnum(myTickBarType);
                    Param.Check(myTickBarType != TickBarType.None);
                    // MaxValueForTickBarType reads myTickBarType, which is why that field is
                    // assigned above before this check. Example: TickBarType Seconds with
                    // Multiplier 60 fails because the cap for Seconds is 59.
                    Param.Check(MaxValueForTickBarType(myTickBarType) >= myTickBarMultiplier && myTickBarMultiplier > 0);
                }
            }
        }

        /// <summary>
        /// Upper bound for a tick bar multiplier: 10000 ticks, 59 seconds, 100000 volume, 500 price
        /// change. None or any other value gets 0, which makes every positive multiplier fail the
        /// range checks.
        /// </summary>
        private int MaxValueForTickBarType(TickBarType type)
        {
            // The switch is on the stored field rather than the argument, so callers must assign
            // myTickBarType first; both constructors that call this do so.
            switch (myTickBarType)
            {
                case TickBarType.Ticks:
                    return 10000;
                case TickBarType.Seconds:
                    return 59;
                case TickBarType.Volume:
                    return 100000;
                case TickBarType.PriceChange:
                    return 500;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// The minute range is checked only when ag is Intraday. For any other kind,
        /// intradayMinutes is stored as given, and == and GetHashCode then ignore it.
        /// </summary>
        public Aggregation(AggregationType ag, int intradayMinutes, IntradayAlignment alignment = null)
        {
            if (ag == AggregationType.Intraday)
            {
                // Zero, negatives and anything at or above TradingSession.MinutesInADay are
                // rejected; 60 passes.
                if ((intradayMinutes < 1) || (intradayMinutes >= TradingSession.MinutesInADay))
                {
                    throw new System.ArgumentException("Intraday aggregation must be a number between 1 and 1439");
                }
            }
            myAggregationType = ag;
            myIntradayMinutes = intradayMinutes;
            myTickBarType = TickBarType.None;
            myTickBarMultiplier = 0;
            // A null alignment becomes an EmptyIntradayAlignment, so the field is non-null after
            // every constructor shown here.
            myIntradayAlignment = alignment == null ? new EmptyIntradayAlignment() : alignment;
        }

        /// <summary>
        /// Tick bar parameters are validated only when ag is TickBar; for other kinds they are
        /// stored unchecked.
        /// </summary>
        public Aggregation(AggregationType ag, TickBarType tickBarType, int tickMultiplier)
        {
            myAggregationType = ag;
            myIntradayMinutes = 0;
            myTickBarType = tickBarType;
            myTickBarMultiplier = tickMultiplier;
            myIntradayAlignment = new EmptyIntradayAlignment();
            if (ag == AggregationType.TickBar)
            {
                // Rejects integers cast to TickBarType that match no declared member, which would
                // otherwise reach the default cap of 0.
                if (!Enum.IsDefined(tickBarType.GetType(), tickBarType))
                {
                    throw new ArgumentException("Invalid TickBar Type");
                }
                if (tickBarType == TickBarType.None)
                {
                    throw new ArgumentException("TickBar Type has to be defined");
                }
                // Every field is assigned above, so MaxValueForTickBarType sees this tickBarType.
                // Example: Volume with 250000 fails because the cap is 100000, while PriceChange
                // with 500 passes.
                if ((tickMultiplier < 1) || (tickMultiplier > MaxValueForTickBarType(tickBarType)))
                {
                    throw new ArgumentException("TickBar multipler must be a number between 1 and " + (MaxValueForTickBarType(tickBarType)).ToString());
                }
            }
        }

        public AggregationType AggregationType
        {
            get
            {
                return myAggregationType;
            }
        }

        public int IntradayMinutes
        {
            get
            {
                return myIntradayMinutes;
            }
        }

        public TickBarType TickBarType
        {
            get
            {
                return myTickBarType;
            }
        }

        public int TickBarMultiplier
        {
            get
            {
                return myTickBarMultiplier;
            }
        }

        /// <summary>
        /// Value equality by kind: the kinds must match, then Intraday compares minutes and TickBar
        /// compares tick bar type and multiplier. The alignment is never compared, so two 5-minute
        /// aggregations with different alignments are equal.
        /// </summary>
        public static bool operator ==(Aggregation a1, Aggregation a2)
        {
            if (a1.AggregationType != a2.AggregationType)
            {
                return false;
            }
            if ((a1.AggregationType == AggregationType.Intraday) && (a1.IntradayMinutes != a2.IntradayMinutes))
            {
                return false;
            }
            if (a1.AggregationType == AggregationType.TickBar)
            {
                if ((a1.TickBarType != a2.TickBarType) || (a1.TickBarMultiplier != a2.TickBarMultiplier))
                {
                    return false;
                }
            }
            return true;
        }

        public static bool operator !=(Aggregation a1, Aggregation a2)
        {
            return !(a1 == a2);
        }

        /// <summary>
        /// The is test rejects null and boxes of other types before the unboxing cast; the result
        /// then follows ==.
        /// </summary>
        public override bool Equals(object other)
        {
            return ((other != null) && (other is Aggregation) && (this == ((Aggregation)other)));
        }

        /// <summary>
        /// Combines type, minutes, tick bar type and multiplier with scaled weights. Only the
        /// fields that == compares for the type are used, so equal values hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return (int)myAggregationType * 500000 + (myAggregationType == AggregationType.Intraday ? myIntradayMinutes : 0) + (myAggregationType == AggregationType.TickBar ? (int)myTickBarType * 100000 + myTickBarMultiplier : 0);
        }

        /// <summary>
        /// Tick bars show the multiplier and a unit letter, so TickBar Ticks 233 gives "233T" and
        /// Intraday 15 gives "15 min."; Parse accepts both of these forms back.
        /// </summary>
        public override string ToString()
        {
            switch (myAggregationType)
            {
                case AggregationType.BidsAsksAndTrades:
                    return "Bids, Asks and Trades";
                case AggregationType.Tick:
                    return "Tick";
                case AggregationType.TickBar:
                    switch (myTickBarType)
                    {
                        case TickBarType.Ticks:
                            return myTickBarMultiplier.ToString() + "T";
                        case TickBarType.Seconds:
                            return myTickBarMultiplier.ToString() + "S";
                        case TickBarType.Volume:
                            return myTickBarMultiplier.ToString() + "V";
                        case TickBarType.PriceChange:
                            return myTickBarMultiplier.ToString() + "P";
                        default:
                            // Reached for TickBar with None or an undefined tick bar type.
                            return "Error";
                    }
                case AggregationType.Intraday:
                    return myIntradayMinutes.ToString() + " min.";
                case AggregationType.Daily:
                    return "Daily";
                case AggregationType.Weekly:
                    return "Weekly";
                case AggregationType.WeeklyAverage:
                    return "Weekly Average";
                case AggregationType.Monthly:
                    return "Monthly";
                case AggregationType.MonthlyAverage:
                    return "Monthly Average";
                case AggregationType.Quarterly:
                    return "Quarterly";
                case AggregationType.Semiannually:
                    return "Semiannually";
                case AggregationType.Annually:
                    return "Annually";
                default:
                    return "Error";
            }
        }

        /// <summary>
        /// Among the kinds named in this file, HasTime and IsDailyOrGreater never hold together,
        /// and between them they cover every kind.
        /// </summary>
        public bool HasTime
        {
            get
            {
                return (myAggregationType == AggregationType.BidsAsksAndTrades) || (myAggregationType == AggregationType.Tick) || (myAggregationType == AggregationType.TickBar) || (myAggregationType == AggregationType.Intraday);
            }
        }

        public bool IsTick
        {
            get
            {
                return (myAggregationType == AggregationType.Tick);
            }
        }

        public bool IsTickBar
        {
            get
            {
                return (myAggregationType == AggregationType.TickBar);
            }
        }
        public bool IsIntraday
        {
            get
            {
                return (myAggregationType == AggregationType.Intraday);
            }
        }

        /// <summary>
        /// Each of the three OrGreater properties is a subset of the one before: the weekly one
        /// drops Daily, and the monthly one further drops the two weekly kinds.
        /// </summary>
        public bool IsDailyOrGreater
        {
            get
            {
                return (myAggregationType == AggregationType.Daily) || (myAggregationType == AggregationType.Weekly) || (myAggregationType == AggregationType.WeeklyAverage) || (myAggregationType == AggregationType.Monthly) || (myAggregationType == AggregationType.MonthlyAverage) || (myAggregationType == AggregationType.Quarterly) || (myAggregationType == AggregationType.Semiannually) || (myAggregationType == AggregationType.Annually);
            }
        }

        public bool IsWeeklyOrGreater
        {
            get
            {
                return (myAggregationType == AggregationType.Weekly) || (myAggregationType == AggregationType.WeeklyAverage) || (myAggregationType == AggregationType.Monthly) || (myAggregationType == AggregationType.MonthlyAverage) || (myAggregationType == AggregationType.Quarterly) || (myAggregationType == AggregationType.Semiannually) || (myAggregationType == AggregationType.Annually);
            }
        }

        public bool IsMonthlyOrGreater
        {
            get
            {
                return (myAggregationType == AggregationType.Monthly) || (myAggregationType == AggregationType.MonthlyAverage) || (myAggregationType == AggregationType.Quarterly) || (myAggregationType == AggregationType.Semiannually) || (myAggregationType == AggregationType.Annually);
            }
        }

        /// <summary>
        /// Like HasTime without Intraday. It is true for every tick bar kind, not only Seconds.
        /// </summary>
        public bool HasSeconds
        {
            get
            {
                return (myAggregationType == AggregationType.BidsAsksAndTrades) || (myAggregationType == AggregationType.Tick) || (myAggregationType == AggregationType.TickBar);
            }
        }
        /// <summary>
        /// DateTime is a value type, so the ref call truncates only this local copy and the
        /// caller's value is not changed.
        /// </summary>
        private DateTime truncateToSecond(DateTime value)
        {
            DateTime result = value;
            Time.TruncateToSecondPrecision(ref result);
            return result;
        }

        /// <summary>
        /// Passes a fixed 1 rather than IntradayMinutes, so the bar size plays no part in this
        /// step.
        /// </summary>
        private DateTime truncateIntraday(DateTime value)
        {
            return DalleZo.Utility.Time.TruncateToMinutePrecision(value, 1);
        }

        /// <summary>
        /// Maps a date to the start of its period. The weekly kinds drop the time of day and leave
        /// the choice of bar day to DateTimeUtils.NextDoW; weeklyBarDays is read only by those two
        /// cases.
        /// </summary>
        private DateTime truncateDailyOrGreater(DateTime value, System.Collections.Generic.HashSet<DayOfWeek> weeklyBarDays)
        {
            switch (myAggregationType)
            {
                case AggregationType.Daily:
                    return Time.TruncateToDayPrecision(value);

                case AggregationType.Weekly:
                case AggregationType.WeeklyAverage:
                    return DalleZo.Utility.DateTimeUtils.NextDoW(value.Date, weeklyBarDays);

                case AggregationType.Monthly:
                case AggregationType.MonthlyAverage:
                    // The DateTime constructor used here and below gives an Unspecified Kind and
                    // drops the time of day, whatever the input carried.
                    return new DateTime(value.Year, value.Month, 1);

                case AggregationType.Quarterly:
                    // Months 1-3, 4-6, 7-9 and 10-12 map to 1, 4, 7 and 10. Example: August gives
                    // (8-1)/3 = 2.33, truncated to 2, times 3 plus 1 = 7, so 1 July.
                    return new DateTime(value.Year, ((int)Math.Truncate((double)(value.Month - 1) / 3.0)) * 3 + 1, 1);

                case AggregationType.Semiannually:
                    // June and earlier give 1 January; July onward gives 1 July.
                    return new DateTime(value.Year, value.Month <= 6 ? 1 : 7, 1);

                case AggregationType.Annually:
                    return new DateTime(value.Year, 1, 1);
                default:
                    // Reached by Tick, BidsAsksAndTrades and tick bars other than Seconds, which
                    // TruncateDateTime sends here.
                    return DalleZo.Utility.Time.TruncateToDayPrecision(value);
            }
        }

        /// <summary>
        /// These instances are built through the validating constructors while the type
        /// initializes. A cap in MaxValueForTickBarType lowered below a listed value would make the
        /// initializer throw; TickBar100000V and TickBar500P sit exactly at their caps.
        /// </summary>
        public static readonly Aggregation BidsAsksAndTrades = new Aggregation(AggregationType.BidsAsksAndTrades);
        public static readonly Aggregation Tick = new Aggregation(AggregationType.Tick);

        public static readonly Aggregation Daily = new Aggregation(AggregationType.Daily);
        public static readonly Aggregation Weekly = new Aggregation(AggregationType.Weekly);
        public static readonly Aggregation WeeklyAverage = new Aggregation(AggregationType.WeeklyAverage);
        public static readonly Aggregation Monthly = new Aggregation(AggregationType.Monthly);
        public static readonly Aggregation MonthlyAverage = new Aggregation(AggregationType.MonthlyAverage);
        public static readonly Aggregation Quarterly = new Aggregation(AggregationType.Quarterly);
        public static readonly Aggregation Semiannually = new Aggregation(AggregationType.Semiannually);
        public static readonly Aggregation Annually = new Aggregation(AggregationType.Annually);

        /// <summary>
        /// Each of these passes the minute check in the Intraday constructor and gets an
        /// EmptyIntradayAlignment.
        /// </summary>
        public static readonly Aggregation Intraday1min = new Aggregation(AggregationType.Intraday, 1);
        public static readonly Aggregation Intraday2min = new Aggregation(AggregationType.Intraday, 2);
        public static readonly Aggregation Intraday3min = new Aggregation(AggregationType.Intraday, 3);
        public static readonly Aggregation Intraday4min = new Aggregation(AggregationType.Intraday, 4);
        public static readonly Aggregation Intraday5min = new Aggregation(AggregationType.Intraday, 5);
        public static readonly Aggregation Intraday10min = new Aggregation(AggregationType.Intraday, 10);
        public static readonly Aggregation Intraday15min = new Aggregation(AggregationType.Intraday, 15);
        public static readonly Aggregation Intraday20min = new Aggregation(AggregationType.Intraday, 20);
        public static readonly Aggregation Intraday30min = new Aggregation(AggregationType.Intraday, 30);
        public static readonly Aggregation Intraday60min = new Aggregation(AggregationType.Intraday, 60);

        public static readonly Aggregation TickBar1T = new Aggregation(AggregationType.TickBar, TickBarType.Ticks, 1);
        public static readonly Aggregation TickBar10T = new Aggregation(AggregationType.TickBar, TickBarType.Ticks, 10);
        public static readonly Aggregation TickBar50T = new Aggregation(AggregationType.TickBar, TickBarType.Ticks, 50);
        public static readonly Aggregation TickBar100T = new Aggregation(AggregationType.TickBar, TickBarType.Ticks, 100);
        public static readonly Aggregation TickBar133T = new Aggregation(AggregationType.TickBar, TickBarType.Ticks, 133);
        public static readonly Aggregation TickBar233T = new Aggregation(AggregationType.TickBar, TickBarType.Ticks, 233);
        public static readonly Aggregation TickBar500T = new Aggregation(AggregationType.TickBar, TickBarType.Ticks, 500);
        public static readonly Aggregation TickBar1000T = new Aggregation(AggregationType.TickBar, TickBarType.Ticks, 1000);
        public static readonly Aggregation TickBar5000T = new Aggregation(AggregationType.TickBar, TickBarType.Ticks, 5000);

        public static readonly Aggregation TickBar1S = new Aggregation(AggregationType.TickBar, TickBarType.Seconds, 1);
        public static readonly Aggregation TickBar2S = new Aggregation(AggregationType.TickBar, TickBarType.Seconds, 2);
        public static readonly Aggregation TickBar3S = new Aggregation(AggregationType.TickBar, TickBarType.Seconds, 3);
        public static readonly Aggregation TickBar4S = new Aggregation(AggregationType.TickBar, TickBarType.Seconds, 4);
        public static readonly Aggregation TickBar5S = new Aggregation(AggregationType.TickBar, TickBarType.Seconds, 5);
        public static readonly Aggregation TickBar10S = new Aggregation(AggregationType.TickBar, TickBarType.Seconds, 10);
        public static readonly Aggregation TickBar15S = new Aggregation(AggregationType.TickBar, TickBarType.Seconds, 15);
        public static readonly Aggregation TickBar20S = new Aggregation(AggregationType.TickBar, TickBarType.Seconds, 20);
        public static readonly Aggregation TickBar30S = new Aggregation(AggregationType.TickBar, TickBarType.Seconds, 30);
        public static readonly Aggregation TickBar45S = new Aggregation(AggregationType.TickBar, TickBarType.Seconds, 45);

        public static readonly Aggregation TickBar1000V = new Aggregation(AggregationType.TickBar, TickBarType.Volume, 1000);
        public static readonly Aggregation TickBar5000V = new Aggregation(AggregationType.TickBar, TickBarType.Volume, 5000);
        public static readonly Aggregation TickBar10000V = new Aggregation(AggregationType.TickBar, TickBarType.Volume, 10000);
        public static readonly Aggregation TickBar25000V = new Aggregation(AggregationType.TickBar, TickBarType.Volume, 25000);
        public static readonly Aggregation TickBar50000V = new Aggregation(AggregationType.TickBar, TickBarType.Volume, 50000);
        public static readonly Aggregation TickBar100000V = new Aggregation(AggregationType.TickBar, TickBarType.Volume, 100000);

        public static readonly Aggregation TickBar2P = new Aggregation(AggregationType.TickBar, TickBarType.PriceChange, 2);
        public static readonly Aggregation TickBar3P = new Aggregation(AggregationType.TickBar, TickBarType.PriceChange, 3);
        public static readonly Aggregation TickBar4P = new Aggregation(AggregationType.TickBar, TickBarType.PriceChange, 4);
        public static readonly Aggregation TickBar5P = new Aggregation(AggregationType.TickBar, TickBarType.PriceChange, 5);
        public static readonly Aggregation TickBar10P = new Aggregation(AggregationType.TickBar, TickBarType.PriceChange, 10);
        public static readonly Aggregation TickBar50P = new Aggregation(AggregationType.TickBar, TickBarType.PriceChange, 50);
        public static readonly Aggregation TickBar100P = new Aggregation(AggregationType.TickBar, TickBarType.PriceChange, 100);
        public static readonly Aggregation TickBar250P = new Aggregation(AggregationType.TickBar, TickBarType.PriceChange, 250);
        public static readonly Aggregation TickBar500P = new Aggregation(AggregationType.TickBar, TickBarType.PriceChange, 500);

        /// <summary>
        /// Daily, weekly, Monthly and Annually compare calendar fields or a fixed day window, so
        /// any time of day within them counts. The remaining kinds use a range whose end comes from
        /// IncrementDateTime.
        /// </summary>
        public bool IsInsideBar(DateTime barTime, DateTime testValue)
        {
            switch (myAggregationType)
            {
                case AggregationType.Daily:
                    return (testValue.Date == barTime.Date);

                case AggregationType.Weekly:
                case AggregationType.WeeklyAverage:
                    // The bar time is treated as the last day of a seven-day window. For barTime
                    // Friday 00:00, the window runs from the previous Saturday 00:00 up to, but
                    // not including, the following Saturday 00:00.
                    return (testValue < barTime.AddDays(1) && testValue >= barTime.AddDays(-6));

                case AggregationType.Monthly:
                case AggregationType.MonthlyAverage:
                    return (testValue.Year == barTime.Year && testValue.Month == barTime.Month);

                case AggregationType.Annually:
                    return (testValue.Year == barTime.Year);

                case AggregationType.Intraday:
                    // Both ends are inclusive, and the end is one second before the next bar, so a
                    // 5-minute bar at 10:00 covers 10:00:00 through 10:04:59.
                    return ((testValue >= barTime) && (testValue <= IncrementDateTime(barTime).AddSeconds(-1)));

                case AggregationType.TickBar:
                    // The end is inclusive and is not reduced by a second. For Seconds tick bars
                    // IncrementDateTime adds one second; other tick bar types fall to its default
                    // branch and add a day.
                    return (testValue >= barTime && testValue <= IncrementDateTime(barTime));

                default:
                    // Quarterly, Semiannually, Tick and BidsAsksAndTrades land here. A Quarterly
                    // bar at 1 April reaches through 30 June 23:59:59.
                    return ((testValue >= barTime) && (testValue <= IncrementDateTime(barTime).AddSeconds(-1)));
            }
        }

        /// <summary>
        /// Later means after barTime and outside the bar. For a Daily bar stamped 16:00, a value at
        /// 18:00 the same day is not later.
        /// </summary>
        public bool IsLaterThanBar(DateTime barTime, DateTime testValue)
        {
            return (testValue > barTime) && !IsInsideBar(barTime, testValue);
        }
        /// <summary>
        /// Being inside the bar counts as later-or-equal even before barTime. For a Daily bar
        /// stamped 16:00, 09:00 the same day returns true.
        /// </summary>
        public bool IsLaterOrEqualThanBar(DateTime barTime, DateTime testValue)
        {
            return (testValue >= barTime) || IsInsideBar(barTime, testValue);
        }
        /// <summary>
        /// Mirror of IsLaterThanBar: before barTime and outside the bar, so 09:00 in that Daily
        /// example is not earlier.
        /// </summary>
        public bool IsEarlierThanBar(DateTime barTime, DateTime testValue)
        {
            return (testValue < barTime) && !IsInsideBar(barTime, testValue);
        }
        /// <summary>
        /// Mirror of IsLaterOrEqualThanBar. For the Daily bar stamped 16:00, 18:00 the same day
        /// returns true because it is inside.
        /// </summary>
        public bool IsEarlierOrEqualThanBar(DateTime barTime, DateTime testValue)
        {
            return (testValue <= barTime) || IsInsideBar(barTime, testValue);
        }

        /// <summary>
        /// Short code: one or two letters for the kind, with the multiplier or minute count
        /// appended. For example, Seconds 5 gives "S5" and Intraday 15 gives "I15".
        /// </summary>
        public string ToCode()
        {
            switch (myAggregationType)
            {
                case AggregationType.Tick:
                    return "T";
                case AggregationType.TickBar:
                    switch (myTickBarType)
                    {
                        case TickBarType.Seconds:
                            return "S" + myTickBarMultiplier.ToString();
                        case TickBarType.PriceChange:
                            return "PB" + myTickBarMultiplier.ToString();
                        case TickBarType.Ticks:
                            return "TB" + myTickBarMultiplier.ToString();
                        case TickBarType.Volume:
                            return "VB" + myTickBarMultiplier.ToString();
                    }
                    // Reached for tick bar type None or an undefined value. Together with
                    // BidsAsksAndTrades, which has no case, this leads to the empty string below.
                    break;
                case AggregationType.Intraday:
                    return "I" + myIntradayMinutes.ToString();
                case AggregationType.Daily:
                    return "D";
                case AggregationType.Weekly:
                    return "W";
                case AggregationType.WeeklyAverage:
                    return "WA";
                case AggregationType.Monthly:
                    return "M";
                case AggregationType.MonthlyAverage:
                    return "MA";
                case AggregationType.Quarterly:
                    return "Q";
                case AggregationType.Semiannually:
                    return "SA";
                case AggregationType.Annually:
                    return "Y";
            }
            return "";
        }

        /// <summary>
        /// The text is trimmed and lowercased, then tried against the named kinds, then the
        /// suffixed tick bar forms, then plain minute counts, and a null s throws on Trim. Numeric
        /// forms go through the validating constructors, so "0" and "70s" (over the Seconds cap of
        /// 59) throw. Digit runs too long for Int32 make Int32.Parse throw.
        /// </summary>
        public static Aggregation Parse(string s)
        {
            s = s.Trim().ToLower();
            if (s == "t" || s == "tick")
                return Tick;
            if (s == "d" || s == "daily")
                return Daily;
            if (s == "w" || s == "weekly")
                return Weekly;
            if (s == "wa" || s == "weeklyaverage" || s == "weekly average")
                return WeeklyAverage;
            if (s == "m" || s == "monthly")
                return Monthly;
            if (s == "ma" || s == "monthlyaverage" || s == "monthly average")
                return MonthlyAverage;
            if (s == "q" || s == "quarterly")
                return Quarterly;
            // A lone "s" means Semiannually; a number followed by s, as in "5s", is caught by the
            // Seconds pattern below.
            if (s == "s" || s == "semiannually")
                return Semiannually;
            if (s == "a" || s == "annually")
                return Annually;

            // At most one whitespace character may sit between the number and the letter, so "233
            // t" and "233t" both give TickBar Ticks 233. The first run of digits becomes the
            // multiplier.
            if (System.Text.RegularExpressions.Regex.IsMatch(s, @"^[0-9]+\s?[T|t]$", System.Text.RegularExpressions.RegexOptions.Singleline))
                return new Aggregation(AggregationType.TickBar, TickBarType.Ticks, Int32.Parse(System.Text.RegularExpressions.Regex.Match(s, "[0-9]+").Value));

            if (System.Text.RegularExpressions.Regex.IsMatch(s, @"^[0-9]+\s?[S|s]$", System.Text.RegularExpressions.RegexOptions.Singleline))
                return new Aggregation(AggregationType.TickBar, TickBarType.Seconds, Int32.Parse(System.Text.RegularExpressions.Regex.Match(s, "[0-9]+").Value));

            if (System.Text.RegularExpressions.Regex.IsMatch(s, @"^[0-9]+\s?[V|v]$", System.Text.RegularExpressions.RegexOptions.Singleline))
                return new Aggregation(AggregationType.TickBar, TickBarType.Volume, Int32.Parse(System.Text.RegularExpressions.Regex.Match(s, "[0-9]+").Value));

            if (System.Text.RegularExpressions.Regex.IsMatch(s, @"^[0-9]+\s?[P|p]$", System.Text.RegularExpressions.RegexOptions.Singleline))
                return new Aggregation(AggregationType.TickBar, TickBarType.PriceChange, Int32.Parse(System.Text.RegularExpressions.Regex.Match(s, "[0-9]+").Value));

            // Bare digits are minutes: "15" gives Intraday 15.
            if (System.Text.RegularExpressions.Regex.IsMatch(s, @"^[0-9]+$", System.Text.RegularExpressions.RegexOptions.Singleline))
                return new Aggregation(AggregationType.Intraday, Int32.Parse(s));

            // Any number of spaces may come before "min", with an optional trailing dot, so "15
            // min.", "15min" and "15  min" all give Intraday 15.
            if (System.Text.RegularExpressions.Regex.IsMatch(s, @"^[0-9]+ *min(\.|)$", System.Text.RegularExpressions.RegexOptions.Singleline))
                return new Aggregation(AggregationType.Intraday, Int32.Parse(System.Text.RegularExpressions.Regex.Match(s, "[0-9]+").Value));

            // The message carries the trimmed, lowercased text, not the caller's original string.
            throw new ArgumentException("Unrecognized aggregation: " + s);
        }

        /// <summary>
        /// Overload for a single weekly bar day, Friday unless given; it wraps the day in a
        /// one-element set.
        /// </summary>
        public System.DateTime TruncateDateTime(System.DateTime value, DayOfWeek weeklyBarDay = DayOfWeek.Friday)
        {
            return TruncateDateTime(value, new System.Collections.Generic.HashSet<DayOfWeek> { weeklyBarDay });
        }

        /// <summary>
        /// Chooses a truncation by kind: Intraday by minute, Seconds tick bars by second, and
        /// everything else through truncateDailyOrGreater.
        /// </summary>
        public System.DateTime TruncateDateTime(System.DateTime value, System.Collections.Generic.HashSet<DayOfWeek> weeklyBarDays)
        {
            // MinValue and MaxValue pass through unchanged, so a caller comparing the result with
            // them still gets a match.
            if (value == System.DateTime.MinValue || value == System.DateTime.MaxValue)
                return value;
            else if (IsIntraday)
                return truncateIntraday(value);
            else if (IsTickBar && TickBarType == TickBarType.Seconds)
                return truncateToSecond(value);
            else
                return truncateDailyOrGreater(value, weeklyBarDays);
        }

        /// <summary>
        /// Moves a bar start by delta bars, and a negative delta steps back. Example: a 15-minute
        /// aggregation with delta 2 adds 30 minutes.
        /// </summary>
        public DateTime IncrementDateTime(DateTime value, int delta = 1)
        {
            try
            {
                if (IsIntraday)
                    return value.AddMinutes(delta * this.IntradayMinutes);
                else if (IsTickBar && TickBarType == TickBarType.Seconds)
                    return value.AddSeconds(delta);
                else
                {
                    // Tick, BidsAsksAndTrades and non-Seconds tick bars reach the default case and
                    // move by whole days.
                    switch (this.AggregationType)
                    {
                        case AggregationType.Daily:
                            return value.AddDays(delta);
                        case AggregationType.Weekly:
                        case AggregationType.WeeklyAverage:
                            return value.AddDays(delta * 7);
                        case AggregationType.Monthly:
                        case AggregationType.MonthlyAverage:
                            return value.AddMonths(delta);
                        case AggregationType.Quarterly:
                            return value.AddMonths(delta * 3);
                        case AggregationType.Semiannually:
                            return value.AddMonths(delta * 6);
                        case AggregationType.Annually:
                            return value.AddYears(delta);
                        default:
                            return value.AddDays(delta);
                    }
                }
            }
            catch
            {
                // Any exception, such as the ArgumentOutOfRangeException DateTime raises when a
                // step passes MaxValue or MinValue, gives back the input time unchanged.
                return value;
            }
        }
        /// <summary>
        /// Selects the kind, and so which of the fields below are meaningful.
        /// </summary>
        private AggregationType myAggregationType;
        /// <summary>
        /// Read by equality, hashing, display and stepping only when the kind is Intraday.
        /// </summary>
        private int myIntradayMinutes;
        /// <summary>
        /// Read by equality, hashing, display and truncation only when the kind is TickBar.
        /// </summary>
        private TickBarType myTickBarType;
        /// <summary>
        /// Read only when the kind is TickBar.
        /// </summary>
        private int myTickBarMultiplier;
        /// <summary>
        /// Set by every constructor, but not part of equality or hashing.
        /// </summary>
        private IntradayAlignment myIntradayAlignment;
    }

}
