/*
 * Formats and rounds prices according to a per-instrument definition that is decimal when both
 * denominators are 1 and denominator-based otherwise, with truncated and Platts variants. Every
 * constructor ends in one of three Init methods, chosen either by a truncate flag plus a zero
 * minimum move or by an explicit format-type constant. Those methods fill the fields that Round,
 * PriceIncrement and FormatPrice read. Formatting also consults the process-wide PriceFormatType
 * mode, so the same definition can yield different text when that static setting changes. Static
 * helpers render whole numbers with K/M/B-style suffixes or thousands separators and parse the
 * suffixed form back, and GetCompatibleFormatDefinition merges two definitions.
 */
using System;

using com.dallezo.jmaf.util;
using CommonUtility;
using RenviRio;

namespace com.dallezo.jmaf.util
{
    /// <summary> 
    /// FormatDefinition class.
    /// Handles all the formatting needed for Statflow.  This class replace Evib.PriceFormatInfo and
    /// Classic.FormatDefinition.  It allows for abbreviated price formats, classis price formats,
    /// and truncated price formats.
    /// This class is used for the charting work to completely change the way
    /// we format and calculate price formats 
    /// </summary>

    public class FormatDefinition
    {
        #region Member Variables

        private static readonly Logger logger = LoggerFactory.GetLogger(typeof(FormatDefinition));

        /// <summary>
        /// Values accepted by the priceFormatType constructor; any value other than 1 or 2 is
        /// treated as the standard format.
        /// </summary>
        public const int STANDARD_PRICE_FORMAT_TYPE = 0;
        public const int TRUNCATED_PRICE_FORMAT_TYPE = 1;
        public const int PLATTS_PRICE_FORMAT_TYPE = 2;

        /// <summary>
        /// Suffix per power of 1000: index n marks a value divided by 1000 n times, and index 0 is
        /// the unsuffixed case. FormatWithSummaryPrecision clamps its index to the last entry, and
        /// ParsePriceString walks this list to build its multiplier.
        /// </summary>
        private static string[] ourAbbreviatedCodes = new string[] { "", "K", "M", "B", "T", "Q" };

        /// <summary>
        /// .NET custom format strings chosen by FormatWithSummaryPrecision from the magnitude of
        /// the scaled value: two decimals below 10, one below 100, none otherwise, which keeps
        /// about three significant digits.
        /// </summary>
        private static string ourThousandsDF = "###";
        private static string ourHundredsDF = "##.#";
        private static string ourTensDF = "#.##";
        /// <summary>
        /// Thousands separators with no decimal places, used by FormatWithComas.
        /// </summary>
        private static string ourComasDecimalFormat = "#,###";

        /// <summary>
        /// numDecimals sets the scale for fractional rounding and for PriceIncrement, while
        /// maxNumDecimals sets the scale for decimal rounding. When the two are equal and sub-penny
        /// formatting is off, FormatPrice rounds decimal prices.
        /// </summary>
        private int numDecimals;
        private int maxNumDecimals;

        private int primary;
        private int secondary;

        /// <summary>
        /// Differs from numDecimals only for Platts definitions, where it comes from the second
        /// Init argument.
        /// </summary>
        private int dispDecimals;

        /// <summary>
        /// True only after InitTruncatedFormat; myIsPlatts is true only after InitPlattsFormat.
        /// </summary>
        private bool myTruncateLastDigit;
        private bool myIsPlatts;
        private bool mySubPennyFormatting;

        /// <summary>
        /// Assigned only by the constructor that takes separators and replacement tables; null
        /// otherwise.
        /// </summary>
        private string myPrimSeparator;
        private string mySecSeparator;
        private char[] myReplaceDigits;
        private string[] myReplaceWith;

        /// <summary>
        /// Turned on only by the four-argument bool constructor. When it is set, FormatPrice skips
        /// rounding and returns FormatPriceWithPrecision using FullPrecision.
        /// </summary>
        private bool myUsePrecisionSetting;
        private bool myFullPrecision;

        /// <summary>
        /// Steps are counted in units of the smallest increment. Chart prices round to
        /// myMinimumMove steps and scale prices to myScaleMinimumMove steps. Every Init method
        /// overwrites these defaults, and Round raises a zero to 1.
        /// </summary>
        private int myMinimumMove = 1;
        private int myScaleMinimumMove = 1;

        #endregion

        #region Constructors 

        /// <summary>
        /// Forwards with sub-penny formatting off.
        /// </summary>
        public FormatDefinition(int decimals, int maxDecimals, int prim, int sec, int minMove, bool truncateLastDigit)
            : this(false, decimals, maxDecimals, prim, sec, minMove, truncateLastDigit)
        {
        }

        public FormatDefinition(bool subPennyFormatting, int decimals, int maxDecimals, int prim, int sec, int minMove, bool truncateLastDigit)
        {
            // Truncation takes precedence, and a minMove of 0 selects Platts only when truncation
            // is off. In the Platts case prim is passed as the display-decimals argument, and
            // maxDecimals, sec and the sub-penny flag are not used.
            if (truncateLastDigit)
            {
                InitTruncatedFormat(decimals, maxDecimals, prim, sec);
            }
            else if (minMove == 0)
            {
                InitPlattsFormat(decimals, prim);
            }
            else
            {
                InitStandardFormat(decimals, maxDecimals, prim, sec, minMove, subPennyFormatting);
            }
        }

        /// <summary>
        /// This makes no assumptions on subpennies.
        /// </summary>
        /// <param name="decimals"></param>
        /// <param name="prim"></param>
        /// <param name="sec"></param>
        /// <param name="minMove"></param>
        /// <param name="truncateLastDigit"></param>
        public FormatDefinition(int decimals, int prim, int sec, int minMove, bool truncateLastDigit)
            : this(decimals, decimals, prim, sec, minMove, truncateLastDigit)
        {
        }

        /// <summary>
        /// Forwards with sub-penny formatting off.
        /// </summary>
        public FormatDefinition(int priceFormatType, int decimals, int maxDecimals, int prim, int sec, int minMove)
            : this(priceFormatType, decimals, maxDecimals, prim, sec, minMove, false)
        {
        }

        /// <summary>
        /// <b>This constructor is akin to having a sixth parameter of subPennyFormatting.</b>
        /// </summary>
        /// <param name="priceFormatType"></param>
        /// <param name="decimals"></param>
        /// <param name="maxDecimals"></param>
        /// <param name="prim"></param>
        /// <param name="sec"></param>
        /// <param name="minMove"></param>
        public FormatDefinition(int priceFormatType, int decimals, int maxDecimals, int prim, int sec, int minMove, bool subPennyFormatting)
        {
            // The type constant alone selects the Init method, whatever minMove is. Platts again
            // receives prim as its display decimals.
            if (priceFormatType == TRUNCATED_PRICE_FORMAT_TYPE)
            {
                InitTruncatedFormat(decimals, maxDecimals, prim, sec);
            }
            else if (priceFormatType == PLATTS_PRICE_FORMAT_TYPE)
            {
                InitPlattsFormat(decimals, prim);
            }
            else
            {
                InitStandardFormat(decimals, maxDecimals, prim, sec, minMove, subPennyFormatting);
            }
        }

        /// <summary>
        /// Standard definition with max decimals equal to decimals and a minimum move of 1.
        /// </summary>
        public FormatDefinition(int decimals, int prim, int sec)
            : this(STANDARD_PRICE_FORMAT_TYPE, decimals, decimals, prim, sec, 1, false)
        {
        }

        public FormatDefinition(int decimals, int prim, int sec, bool usePrecisionSetting)
            : this(STANDARD_PRICE_FORMAT_TYPE, decimals, decimals, prim, sec, 1, false)
        {
            // Assigned after the chained constructor; the Init methods never touch this flag.
            myUsePrecisionSetting = usePrecisionSetting;
        }

        public FormatDefinition(int decimals, int maxDecimals, int prim, int sec)
            : this(STANDARD_PRICE_FORMAT_TYPE, decimals, maxDecimals, prim, sec, 1, false)
        {
        }

        public FormatDefinition(int decimals, int maxDecimals, int prim, int sec, int minMove)
           : this(STANDARD_PRICE_FORMAT_TYPE, decimals, maxDecimals, prim, sec, minMove, false)
        {
        }

        public FormatDefinition(bool subPennyFormatting, int decimals, int maxDecimals, int prim, int sec, int minMove)
           : this(STANDARD_PRICE_FORMAT_TYPE, decimals, maxDecimals, prim, sec, minMove, subPennyFormatting)
        {
        }

        /// <summary>
        /// Standard definition that also stores separator and digit-replacement settings.
        /// </summary>
        public FormatDefinition(int decimals, int maxDecimals, int prim, int sec, int minMove, string primSeparator, string secSeparator, char[] replaceDigits, string[] replaceWith)
            : this(STANDARD_PRICE_FORMAT_TYPE, decimals, maxDecimals, prim, sec, minMove, false)
        {
            myPrimSeparator = primSeparator;
            mySecSeparator = secSeparator;
            myReplaceDigits = replaceDigits;
            myReplaceWith = replaceWith;
        }

        /// <summary> 
        /// <p>Title: FormatDefinition</p>
        /// <p>Description: Custom format definition</p>
        /// </summary>
        private void InitStandardFormat(int decimals, int maxDecimals, int prim, int sec, int minMove, bool subPennyFormatting)
        {
            // Chart and scale moves both take minMove, so both rounding modes use the same step.
            // The sub-penny flag is stored only here.
            myIsPlatts = false;
            myTruncateLastDigit = false;
            numDecimals = decimals;
            maxNumDecimals = maxDecimals;
            dispDecimals = decimals;
            primary = prim;
            secondary = sec;
            myMinimumMove = minMove;
            myScaleMinimumMove = minMove;
            mySubPennyFormatting = subPennyFormatting;
        }

        /// <summary>
        /// <p>Title: Format Definition</p>
        /// <p>Description: Constructor for truncated pricing definition</p>
        /// </summary>
        private void InitTruncatedFormat(int decimals, int maxDecimals, int prim, int sec)
        {
            myIsPlatts = false;
            myTruncateLastDigit = true;
            numDecimals = decimals;
            maxNumDecimals = maxDecimals;
            dispDecimals = decimals;
            primary = prim;
            secondary = sec;
            // Truncated definitions use fixed moves whatever the caller passed: 25 units for chart
            // rounding and 10 for scale rounding.
            myMinimumMove = 25;
            myScaleMinimumMove = 10;
        }

        /// <summary> 
        /// <p>Title: FormatDefinition</p>
        /// <p>Description: Constructor for Platts data</p>
        /// </summary>
        private void InitPlattsFormat(int decimals, int display)
        {
            // Denominators are forced to 1, so Decimal is true for Platts. Max decimals equal
            // decimals, and the display count is kept apart in dispDecimals.
            myIsPlatts = true;
            numDecimals = decimals;
            maxNumDecimals = decimals;
            dispDecimals = display;
            primary = 1;
            secondary = 1;
            myMinimumMove = 1;
            myScaleMinimumMove = 1;
            myTruncateLastDigit = false;
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Compares the seven fields that GetHashCode also combines. Platts, sub-penny, display
        /// decimals, the precision setting and the separator settings are ignored, so definitions
        /// differing only in those compare equal.
        /// </summary>
        public override bool Equals(object o)
        {
            if (o is FormatDefinition)
            {
                FormatDefinition f = (FormatDefinition)o;
                return f.NumDecimals == numDecimals && f.MaxNumDecimals == maxNumDecimals && f.PrimaryDenominator == primary
                    && f.SecondaryDenominator == secondary && f.MinimumMove == myMinimumMove
                    && f.ScaleMinimumMove == myScaleMinimumMove && f.TruncateLastDigit == myTruncateLastDigit;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Seed-and-multiply combination over the same fields as Equals; the int arithmetic
            // wraps in the default unchecked context.
            int i = 17;
            i = i * 23 + numDecimals.GetHashCode();
            i = i * 23 + maxNumDecimals.GetHashCode();
            i = i * 23 + primary.GetHashCode();
            i = i * 23 + secondary.GetHashCode();
            i = i * 23 + myMinimumMove.GetHashCode();
            i = i * 23 + myScaleMinimumMove.GetHashCode();
            i = i * 23 + myTruncateLastDigit.GetHashCode();

            return i;
        }

        /// <summary>
        /// Euclid's algorithm after ordering the arguments so that a &gt;= b; for example Gcd(64,
        /// 32): 64 % 32 = 0, giving 32.
        /// </summary>
        private int Gcd(int a, int b)
        {
            if (a < b)
            {
                return Gcd(b, a);
            }
            while (b != 0)
            {
                int t = b;
                b = a % b;
                a = t;
            }
            return a;
        }

        private int Lcm(int a, int b)
        {
            // The product is computed before dividing: Lcm(32, 64) = 2048 / 32 = 64.
            return (a * b) / Gcd(a, b);
        }

        /// <summary>
        /// Returns a definition able to show prices of both inputs, or null if either is Platts, so
        /// callers must handle null. Two decimal definitions with the same truncate flag get the
        /// wider decimal counts and the smaller move. Two definitions whose primary denominators
        /// are both non-1 and whose sub-penny flags match get LCM denominators. Every other pairing
        /// gets a plain decimal definition.
        /// </summary>
        public virtual FormatDefinition GetCompatibleFormatDefinition(FormatDefinition other)
        {
            if (Platts || other.Platts)
            {
                return null;
            }
            else if (Decimal && other.Decimal && TruncateLastDigit == other.TruncateLastDigit)
            {
                // The smaller move is used, with 0 mapped to 1, so moves 5 and 0 give 1.
                // TruncateLastDigit is passed to the constructor that takes a truncate flag, so a
                // truncated pair gets the fixed moves from InitTruncatedFormat and the computed
                // move is not used.
                return new FormatDefinition(Math.Max(NumDecimals, other.NumDecimals),
                            Math.Max(MaxNumDecimals, other.MaxNumDecimals),
                            1, 1, Math.Min(MinimumMove, other.MinimumMove) == 0 ? 1 : Math.Min(MinimumMove, other.MinimumMove)
                            , TruncateLastDigit);
            }
            else if ((PrimaryDenominator != 1) && (other.PrimaryDenominator != 1) && SubPennyFormatting == other.SubPennyFormatting)
            {
                // Fractional pair: the denominators become LCMs, e.g. 32 and 64 give 64. The
                // sub-penny flag is passed as the leading argument of the standard constructor.
                return new FormatDefinition(SubPennyFormatting, Math.Max(NumDecimals, other.NumDecimals),
                            Math.Max(MaxNumDecimals, other.MaxNumDecimals),
                            Lcm(PrimaryDenominator, other.PrimaryDenominator),
                            Lcm(SecondaryDenominator, other.SecondaryDenominator),
                            Math.Min(MinimumMove, other.MinimumMove));
            }
            else
            {
                // Reached for mixed pairs, such as decimal with fractional, or denominator-based
                // pairs whose sub-penny flags differ; only the larger decimal count carries over.
                return new FormatDefinition(Math.Max(NumDecimals, other.NumDecimals), 1, 1);
            }
        }

        /// <summary>
        /// <p>Title: FormatDefinition</p>
        /// <p>Description: Global price format method</p>
        /// </summary>
        /// <param name="price">A price as a double</param>
        /// <returns>A price String formatted using this object's bid ask and last char colors and formatting</returns>
        public virtual String FormatPrice(double price)
        {
            // Chart price, so rounding uses myMinimumMove.
            return FormatPrice(price, true, true);
        }

        public virtual String FormatScalePrice(double price)
        {
            // Scale price, so rounding uses myScaleMinimumMove.
            return FormatPrice(price, false, true);
        }

        public virtual String FormatScalePrice(double price, bool showFullPrecision)
        {
            // Produces text only for decimal definitions with zero max decimals, for example
            // 1234567 as "1,234,567" with full precision or "1.23M" without. Any other definition
            // yields null here, and the plain scale formatting is used instead.
            String formattedPrice = FormatPriceWithPrecision(price, showFullPrecision);
            if (formattedPrice == null) formattedPrice = FormatScalePrice(price);
            return formattedPrice;
        }

        private String FormatPriceWithPrecision(double price, bool showFullPrecision)
        {
            String result = null;
            // Returns null unless the definition is decimal with no fractional digits; callers
            // treat null as a signal to use another path.
            if (Decimal && (maxNumDecimals == 0))
            {
                //if we want full precision of the number then format numbers using comas
                //(thousands, millions, billions)
                if (showFullPrecision)
                {
                    result = FormatWithComas(price);
                }
                //If we do not want full precision of nubers 
                //then format numbers using abbreviations
                else
                {
                    result = FormatWithSummaryPrecision(price);
                }
            }
            return result;
        }

        public virtual string FormatPrice(double price, bool isChartPrice, bool showFullPricePrecision)
        {
            // An undefined (NaN) price gives an empty string, not null.
            if (Price.IsUndefined(price))
            {
                return "";
            }
            else if (myUsePrecisionSetting)
            {
                // With the precision setting on, the result may be null for definitions that are
                // not whole-number decimal.
                return FormatPriceWithPrecision(price, myFullPrecision);
            }

            // Fractional definitions always round. Decimal ones round only when decimals equal max
            // decimals and sub-penny is off, so extra or sub-penny digits are kept.
            if (!Decimal || (numDecimals == maxNumDecimals && !mySubPennyFormatting))
            {
                price = Round(price, isChartPrice);
            }
            String formattedS = "";

            #region Seperator handling
            // Applies unless the definition is fractional while the global mode is DECIMAL. It
            // drops the last character of the text and then snaps the new last digit with
            // AdjustTruncatedPrice.
            if (!Fractional || !PriceFormatType.Decimal)
            {
                if (myTruncateLastDigit && formattedS.Length > 0)
                {
                    //Remove the trailing '0'
                    formattedS = formattedS.Substring(0, formattedS.Length - 1);
                    formattedS = AdjustTruncatedPrice(formattedS);
                }
            }
            #endregion

            // In the global CLASSIC mode, separators are stripped as the final step.
            if (PriceFormatType.Classic)
            {
                formattedS = PriceFormatType.FormatToClassic(formattedS);
            }

            return formattedS;
        }

        #region Parsing Methods
        public virtual double ParsePrice(String priceString)
        {
            // Delegates with locale sensitivity off.
            return ParsePrice(priceString, false);
        }

        public virtual double ParsePrice(string priceString, bool localeSensitive)
        {
            return 0;
        }
        #endregion

        /// <summary>
        /// Rounds to a whole number, then counts divisions by 1000 until the magnitude is below
        /// 1000 to pick the suffix. For example, 1,234,567 becomes 1.234567 after two divisions,
        /// formats as "1.23" and gets "M". Magnitudes drive both the loop and the format choice, so
        /// negative values keep their sign. NaN returns null.
        /// </summary>
        public static string FormatWithSummaryPrecision(double dValue)
        {
            //If we are asked to format an undefined price then return null!!!
            //!!! Check for null value from this method and react accordingly!!!!
            if (Price.IsUndefined(dValue))
            {
                return null;
            }

            //Round up all thousandths to nearest whole number
            dValue = Math.Round(dValue);
            String formatedStr;
            int numTimes = 0;
            double formatedNum;
            // The loop ends at the first scaled value below 1000 in magnitude; formatedNum holds
            // that last value tested.
            while (Math.Abs(formatedNum = dValue / Math.Pow(1000, numTimes)) >= 1000)
                numTimes++;

            if (Math.Abs(formatedNum) < 10)
            {
                formatedStr = formatedNum.ToString(ourTensDF) + ourAbbreviatedCodes[Math.Min(ourAbbreviatedCodes.Length - 1, numTimes)];
            }
            else if (Math.Abs(formatedNum) < 100)
            {
                formatedStr = formatedNum.ToString(ourHundredsDF) + ourAbbreviatedCodes[Math.Min(ourAbbreviatedCodes.Length - 1, numTimes)];
            }
            else
            {
                formatedStr = formatedNum.ToString(ourThousandsDF) + ourAbbreviatedCodes[Math.Min(ourAbbreviatedCodes.Length - 1, numTimes)];
            }

            return formatedStr;
        }

        /// <summary>
        /// Inverse of the summary format: a trailing code letter multiplies the number before it.
        /// The multiplier grows by 1000 for each non-empty code checked up to the match, so "K"
        /// gives 1000 and "M" gives 1,000,000; "2.5M" parses as 2.5 × 1,000,000. Only one trailing
        /// character is removed because every code is a single letter.
        /// </summary>
        public static double ParsePriceString(String price, double defaultValue)
        {
            long multiplier = 1;

            // Assume no suffix, i.e. already full price.
            bool foundIt = false;

            foreach (String abbr in ourAbbreviatedCodes)
            {
                if (abbr != "")
                {
                    multiplier *= 1000;
                    if (price.EndsWith(abbr))
                    {
                        foundIt = true;
                        break;
                    }
                }
            }

            String convertMe = foundIt ? price.Substring(0, price.Length - 1) : price;

            try
            {
                double p = Convert.ToDouble(convertMe);

                // If we found the extension, then compute the multiplier.
                // else if no extension was found, then...
                // along with "no found", dump out the price unconverted.
                return foundIt ? p * multiplier : p;
            }
            catch (Exception)
            {
                // some kind of parsing error?
                // return the defaultValue and allow the controls to assume a value of undefined Price;
                return defaultValue;
            }
        }

        /// <summary>
        /// Thousands separators with no decimal places, so 1234567.8 becomes "1,234,568"; the
        /// separator character follows the current culture. NaN returns null.
        /// </summary>
        public static string FormatWithComas(double dValue)
        {
            //If we are asked to format an undefined price then return null!!!
            //!!! Check for null value from this method and react accordingly!!!!
            if (Price.IsUndefined(dValue))
            {
                return null;
            }

            return dValue.ToString(ourComasDecimalFormat);
        }

        /// <summary>
        /// Snaps the final digit down to the nearest of 0, 2, 5 or 7 (0–1 to 0, 2–4 to 2, 5–6 to 5,
        /// 7–9 to 7), so "1.234" becomes "1.232". Null or empty input is returned unchanged, and so
        /// is text ending in a non-digit.
        /// </summary>
        private static string AdjustTruncatedPrice(String price)
        {
            if (price == null || price.Length == 0)
            {
                return price;
            }

            switch (price[price.Length - 1])
            {
                case '0':
                case '1':
                    return price.Substring(0, price.Length - 1) + "0";

                case '2':
                case '3':
                case '4':
                    return price.Substring(0, price.Length - 1) + "2";

                case '5':
                case '6':
                    return price.Substring(0, price.Length - 1) + "5";
                case '7':
                case '8':
                case '9':
                    return price.Substring(0, price.Length - 1) + "7";

                default:
                    return price;
            }
        }
        #endregion

        #region Accessors
        public virtual int NumDecimals
        {
            get { return numDecimals; }
        }

        public virtual int MaxNumDecimals
        {
            get { return maxNumDecimals; }
        }

        public virtual int DispDecimals
        {
            get { return dispDecimals; }
        }

        public virtual int PrimaryDenominator
        {
            get { return primary; }
        }

        public virtual int SecondaryDenominator
        {
            get { return secondary; }
        }

        public virtual int MinimumMove
        {
            get { return myMinimumMove; }
        }

        /// <summary>
        /// Private, but read by Equals on the other instance.
        /// </summary>
        private int ScaleMinimumMove
        {
            get { return myScaleMinimumMove; }
        }

        public virtual bool TruncateLastDigit
        {
            get { return myTruncateLastDigit; }
        }

        /// <summary>
        /// Read by FormatPrice only when the precision setting is on.
        /// </summary>
        public virtual bool FullPrecision
        {
            get { return myFullPrecision; }
            set { myFullPrecision = value; }
        }

        #endregion Accessors

        #region Rounding and Checking (decimal/fractional)
        public virtual bool SubPennyFormatting
        {
            get { return mySubPennyFormatting; }
        }
        /// <summary>
        /// Rounds a double to the smallest decimal amount?
        /// </summary>
        public virtual double Round(double d)
        {
            return Round(d, true);
        }

        public virtual double RoundScale(double d)
        {
            return Round(d, false);
        }

        public virtual double Round(double d, bool isChartPrice)
        {
            return Round(d, isChartPrice, true);
        }

        /// <summary>
        /// Decimal definitions scale by 10^maxNumDecimals, call Math.Round (to-even at midpoints by
        /// default) and scale back: with 2 decimals, 1.2345 gives 123.45, then 123, then 1.23.
        /// Fractional definitions use primary × 10^numDecimals × secondary (when useSecondary is
        /// true) and snap to multiples of the chart or scale move. With primary 32, secondary 2, no
        /// decimals and move 1, the multiplier is 64, so 1.51 gives 96.64, then 97, then 1.515625.
        /// </summary>
        public virtual double Round(double d, bool isChartPrice, bool useSecondary)
        {
            if (Decimal)
            {
                double mult = Math.Pow(10.0, maxNumDecimals);
                return Math.Round(d * mult) / mult;
            }
            else
            {
                // Zero moves would divide by zero below, so they are set to 1 on the instance
                // itself. The change persists and affects later PriceIncrement, Equals and
                // GetHashCode results.
                if (myMinimumMove == 0)
                {
                    myMinimumMove = 1;
                }
                if (myScaleMinimumMove == 0)
                {
                    myScaleMinimumMove = 1;
                }
                double mult = (primary) * Math.Pow(10.0, numDecimals) * ((useSecondary)? secondary : 1);
                int adjMinMove = (isChartPrice) ? myMinimumMove : myScaleMinimumMove;
                return Math.Round(d * mult / adjMinMove) * adjMinMove / mult;
            }
        }

        /// <summary>
        /// Decimal needs both denominators to be 1 and Fractional needs both to differ from 1, so a
        /// definition such as 32 and 1 is neither.
        /// </summary>
        public virtual bool Decimal
        {
            get { return (primary == 1) && (secondary == 1); }
        }

        public virtual bool Fractional
        {
            get { return (primary != 1 && secondary != 1); }
        }

        public virtual bool Platts
        {
            get { return myIsPlatts; }
        }

        /// <summary>
        /// Smallest price step. Decimal definitions use move / 10^numDecimals, so 2 decimals with
        /// move 5 give 0.05. Other definitions use move / primary, so primary 32 with move 1 gives
        /// 0.03125. A non-positive move counts as one step, and the secondary denominator is not
        /// used.
        /// </summary>
        public virtual double PriceIncrement
        {
            get
            {
                if (Decimal)
                {
                    if (myMinimumMove <= 0)
                    {
                        return Math.Pow(10, -1 * numDecimals);
                    }
                    else
                    {
                        return myMinimumMove / Math.Pow(10, numDecimals);
                    }
                }
                else
                {
                    if (myMinimumMove <= 0)
                    {
                        // With no move, the fractional increment is one unit of the primary
                        // denominator.
                        return 1.0 / primary;
                    }
                    else
                    {
                        return (myMinimumMove * 1.0) / primary;
                    }
                }
            }
        }
        #endregion Rounding and Checking (decimal/fractional)

        #region Private Methods

        private static readonly double log10 = Math.Log(10);

        /// <summary>
        /// Counts digits using a base-10 logarithm: 12345 gives log10 ≈ 4.09, truncated to 4, plus
        /// 1 = 5. Zero gives 1, and negative numbers are counted by magnitude.
        /// </summary>
        private static int GetNumDigitsIn(int number)
        {
            if (number < 0)
            {
                number = -number;
            }
            else if (number == 0)
            {
                return 1;
            }

            return (int)(Math.Log(number) / log10) + 1;
        }

        #endregion Private Methods
    }
}
