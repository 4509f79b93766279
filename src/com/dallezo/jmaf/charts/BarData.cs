/*
 * Holds one price bar or tick as public mutable fields, with boolean event flags that can also be
 * set and read through a field ordinal. The long constructors fill every price field. The shorter
 * ones chain to them with 2 as the quote type and NaN or Price.undefined for missing values, while
 * the ticker constructors copy one trade price into open, high, low and close. MergeBar builds a
 * new bar from two, taking the open from the earlier OpenTime and the close from the later
 * CloseTime and skipping NaN values. AdjustLevel scales prices in place, and CompareTo orders bars
 * by StartTime alone.
 */
namespace com.dallezo.jmaf.charts {
    using com.dallezo.jmaf.util;
    using System;
    using System.Text;

    /// <summary>
    /// Bar consisting of open, high, low and close, bid, ask and volume, openInt, lastprice and quotesize,
    /// together with flags marking events such as splits, dividends and earnings.
    /// </summary>
    public sealed class BarData : IComparable<BarData> {
        public DateTime StartTime;
        public DateTime OpenTime;
        public DateTime CloseTime;
        public double Open;
        public double High;
        public double Low;
        public double Close;
        public double Bid;
        public double Ask;
        public double Settlement;
        public double Volume;
        public double OpenInt;
        public double LastPrice;
        public double QuoteSize;
        public readonly string Exchange;
        public sbyte TicType;
        public bool Split;
        public bool Opinion;
        public bool RecogniaBear;
        public bool RecogniaBull;
        public bool Dividend;
        public bool Earnings;
        public bool YearlyHigh;
        public bool YearlyLow;
        public bool Lots;
        public int Flags;
        public long SequenceNumber;

        /// <summary>
        /// Static and shared by every BarData, so SetQualifiersLength changes it for all instances
        /// at once.
        /// </summary>
        private static int QUALIFIERS_LENGTH = 4;
        #region Constructors
        public static void SetQualifiersLength(int length) {
            QUALIFIERS_LENGTH = length;
        }
        /// <summary>
        /// Base constructor for this BarData
        /// </summary>
        public BarData(DateTime startTime, DateTime openTime, double open, double high, double low, double close, double settlement, double bid, double ask, double volume, double openInt)
          : this(startTime, openTime, open, high, low, close, settlement, bid, ask, volume, openInt, 2) {
        }

        /// <summary>
        /// Each constructor that does not chain through this(...) starts with a fresh six-byte
        /// array. The ticker constructors replace it only when a non-null array is passed, and then
        /// keep the caller's array itself, not a copy.
        /// </summary>
        public byte[] Qualifiers = new byte[6];

        /// <summary>
        /// CloseTime starts equal to OpenTime, LastPrice equals close and QuoteSize equals volume.
        /// MergeBar sets CloseTime after construction to widen the span. Exchange is readonly and
        /// is always empty on this path.
        /// </summary>
        public BarData(DateTime startTime, DateTime openTime, double open, double high, double low, double close, double settlement, double bid, double ask, double volume, double openInt, sbyte quoteType) {
            this.StartTime = startTime;
            this.OpenTime = openTime;
            this.CloseTime = this.OpenTime;
            this.Open = open;
            this.High = high;
            this.Low = low;
            this.Close = close;
            this.Settlement = settlement;
            this.Bid = bid;
            this.Ask = ask;
            this.Volume = volume;
            this.OpenInt = openInt;
            this.Exchange = "";
            this.LastPrice = close;
            this.QuoteSize = volume;
            this.TicType = quoteType;
        }

        /// <summary>
        /// Constructor for use when settlement is not available but is not needed
        /// </summary>
        public BarData(DateTime startTime, DateTime openTime, double open, double high, double low, double close, double bid, double ask, double volume, int openInt)
            : this(startTime, openTime, open, high, low, close, double.NaN, bid, ask, volume, openInt, 2) {
        }

        /// <summary>
        /// Constructor for use when openInt is not available but is not needed
        /// </summary>
        public BarData(DateTime startTime, DateTime openTime, double open, double high, double low, double close, double settlement, double bid, double ask, double volume)
            : this(startTime, openTime, open, high, low, close, settlement, bid, ask, volume, Price.undefined, 2) {
        }

        /// <summary>
        /// Constructor for use when you don't have openInt or settlement
        /// </summary>
        public BarData(DateTime startTime, DateTime openTime, double open, double high, double low, double close, double bid, double ask, double volume)
            : this(startTime, openTime, open, high, low, close, bid, ask, volume, Price.undefined) {
        }

        #region Ticker
        /// <summary>
        /// Chains with an empty exchange, sequence number 0, flags 1 and null qualifiers, so the
        /// default six-byte array stays.
        /// </summary>
        public BarData(DateTime time, DateTime openTime, double last, double tradesize) :
          this(time, openTime, last, tradesize, "", 0, 1, null) {
        }

        public BarData(DateTime time, DateTime openTime, double last, double tradesize, string exchange, long sequenceNumber, int flags, byte[] qualifiers) {
            this.StartTime = time;
            this.OpenTime = openTime;
            this.CloseTime = this.OpenTime;
            // A single trade has one price, so open, high, low and close are all last, while
            // settlement, bid, ask and open interest are set to Price.undefined.
            this.Open = last;
            this.High = last;
            this.Low = last;
            this.Close = last;
            this.Settlement = Price.undefined;
            this.Bid = Price.undefined;
            this.Ask = Price.undefined;
            this.Volume = tradesize;
            this.OpenInt = Price.undefined;
            this.Exchange = exchange;
            this.LastPrice = last;
            this.QuoteSize = tradesize;
            this.TicType = 2;
            this.SequenceNumber = sequenceNumber;
            this.Flags = flags;
            if (qualifiers != null) {
                this.Qualifiers = qualifiers;
            }
        }

        public BarData(DateTime time, DateTime openTime, double last, double quoteSize, double tradeSize, string exchange, sbyte quoteType, long sequenceNumber, int flags, byte[] qualifiers) {
            this.StartTime = time;
            this.OpenTime = openTime;
            this.CloseTime = this.OpenTime;
            this.Open = last;
            this.High = last;
            this.Low = last;
            this.Close = last;
            this.Settlement = Price.undefined;
            // Unlike the constructor above, bid and ask take the trade price, QuoteSize comes from
            // quoteSize rather than from the trade size, and the quote type is the caller's rather
            // than 2.
            this.Bid = last;
            this.Ask = last;
            this.Volume = tradeSize;
            this.OpenInt = Price.undefined;
            this.Exchange = exchange;
            this.LastPrice = last;
            this.QuoteSize = quoteSize;
            this.TicType = quoteType;
            this.SequenceNumber = sequenceNumber;
            this.Flags = flags;
            if (qualifiers != null) {
                this.Qualifiers = qualifiers;
            }
        }
        #endregion
        #endregion

        public override string ToString() {
            StringBuilder sb = new StringBuilder();
            sb.Append(StartTime.ToString());
            sb.Append(" : ");
            sb.Append(Close);
            return sb.ToString();
        }

        /// <summary>
        /// Merges the input bar into this one, returning the results.  No alteration to this bar is made.
        /// The open comes from the bar that opens first, close and settlement from the bar that closes last.
        /// </summary>
        public BarData MergeBar(BarData bar, bool overwriteVolume) {
            // A NaN on one side is replaced by the other side's value before Math.Max. For
            // example, High 10 with bar.High NaN gives Max(10, 10) = 10, and only when both are
            // NaN is the result NaN. Low works the same way with Math.Min.
            double high = Math.Max(Double.IsNaN(High) ? bar.High : High, Double.IsNaN(bar.High) ? High : bar.High);
            double low = Math.Min(Double.IsNaN(Low) ? bar.Low : Low, Double.IsNaN(bar.Low) ? Low : bar.Low);
            double close, settlement, open;
            // With overwriteVolume the incoming bar's volume replaces the total, so 100 and 50
            // give 50; otherwise they add up to 150.
            double volume = overwriteVolume ? bar.Volume : Volume + bar.Volume;
            // Open interest uses Price.IsUndefined rather than a NaN test, and it takes the
            // incoming bar's value unless that value is undefined.
            double openInt = Price.IsUndefined(bar.OpenInt) ? OpenInt : bar.OpenInt;

            DateTime earliestOpenTime, latestCloseTime;
            // Ties in OpenTime go to the else branch, so the incoming bar supplies the open. A NaN
            // open falls back to the other bar's open.
            if (bar.OpenTime > this.OpenTime) {
                earliestOpenTime = this.OpenTime;
                open = Double.IsNaN(Open) ? bar.Open : Open;
            }
            else {
                earliestOpenTime = bar.OpenTime;
                open = Double.IsNaN(bar.Open) ? Open : bar.Open;
            }
            // A tie in CloseTime also lets the incoming bar supply close and settlement, each
            // falling back to this bar's value when it is NaN.
            if (bar.CloseTime < this.CloseTime) {
                latestCloseTime = this.CloseTime;
                close = Double.IsNaN(Close) ? bar.Close : Close;
                settlement = Double.IsNaN(Settlement) ? bar.Settlement : Settlement;
            }
            else {
                latestCloseTime = bar.CloseTime;
                close = Double.IsNaN(bar.Close) ? Close : bar.Close;
                settlement = Double.IsNaN(bar.Settlement) ? Settlement : bar.Settlement;
            }

            // StartTime, Bid, Ask and TicType always come from this bar. Exchange, SequenceNumber,
            // Flags and Qualifiers are not carried over, so the result has an empty exchange, zero
            // sequence and flags, and a new six-byte qualifier array.
            BarData newBar = new BarData(StartTime, earliestOpenTime, open, high, low, close, settlement, this.Bid, this.Ask, volume, openInt, TicType);
            newBar.CloseTime = latestCloseTime;
            // Event flags are ORed, so an event on either input marks the merged bar.
            newBar.Split = this.Split || bar.Split;
            newBar.Opinion = this.Opinion || bar.Opinion;
            newBar.RecogniaBear = this.RecogniaBear || bar.RecogniaBear;
            newBar.RecogniaBull = this.RecogniaBull || bar.RecogniaBull;
            newBar.Dividend = this.Dividend || bar.Dividend;
            newBar.Earnings = this.Earnings || bar.Earnings;
            newBar.YearlyHigh = this.YearlyHigh || bar.YearlyHigh;
            newBar.YearlyLow = this.YearlyLow || bar.YearlyLow;
            newBar.Lots = this.Lots || bar.Lots;

            return newBar;
        }

        /// <summary>
        /// Uniformly adjust bar levels
        /// </summary>
        public void AdjustLevel(double q) {
            // Scales the seven price fields in place, while Volume, OpenInt, LastPrice and
            // QuoteSize stay unchanged. With q = 0.5 a Close of 40 becomes 20, and NaN values stay
            // NaN.
            Open *= q;
            High *= q;
            Low *= q;
            Close *= q;
            Settlement *= q;
            Bid *= q;
            Ask *= q;
        }

        public int CompareTo(BarData o) {
            // Compares StartTime only, so two bars that start at the same moment compare as 0
            // whatever their prices. A null o throws NullReferenceException.
            return StartTime.CompareTo(o.StartTime);
        }

        /// <summary>
        /// Start time
        /// </summary>
        public DateTime DateTime {
            get { return StartTime; }
        }

        public void SetValueFor(TimeSeriesField field, Object value) {
            // Ordinals not listed are ignored without error. value must be a boxed bool: unboxing
            // null throws NullReferenceException, and any other type throws InvalidCastException.
            switch (field.Ordinal) {
                // Opinion
                case 16:
                    Opinion = (bool)value;
                    break;
                // Split
                case 13:
                    Split = (bool)value;
                    break;
                // Recognia bear
                case 27:
                    RecogniaBear = (bool)value;
                    break;
                // Recognia bull
                case 28:
                    RecogniaBull = (bool)value;
                    break;
                // Dividend
                case 18:
                    Dividend = (bool)value;
                    break;
                // Earnings
                case 20:
                    Earnings = (bool)value;
                    break;
                // Yearly high
                case 22:
                    YearlyHigh = (bool)value;
                    break;
                // Yearly low
                case 24:
                    YearlyLow = (bool)value;
                    break;
                // Lots
                case 46:
                    Lots = (bool)value;
                    break;
            }
        }

        public Object GetValueFor(TimeSeriesField field) {
            // Uses the same ordinals as SetValueFor and returns the flag boxed as a bool; any
            // other ordinal gives null.
            switch (field.Ordinal) {
                case 16:
                    return Opinion;
                case 13:
                    return Split;
                case 27:
                    return RecogniaBear;
                case 28:
                    return RecogniaBull;
                case 18:
                    return Dividend;
                case 20:
                    return Earnings;
                case 22:
                    return YearlyHigh;
                case 24:
                    return YearlyLow;
                case 46:
                    return Lots;
                default:
                    return null;
            }
        }

        public bool GetBooleanValueFor(TimeSeriesField field) {
            Object o = GetValueFor(field);
            bool b = false;
            // For a nullable Boolean field class, a null from GetValueFor becomes false. For a
            // plain Boolean class the value is unboxed directly, so a null there throws
            // NullReferenceException. Any other field class gives false.
            if (field.FieldClass == typeof(Boolean?)) {
                if (o != null) {
                    b = (bool)o;
                }
            }
            else if (field.FieldClass == typeof(Boolean)) {
                b = ((Boolean)o);
            }
            return b;
        }
    }
}
