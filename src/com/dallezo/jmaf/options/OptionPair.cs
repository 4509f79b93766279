using System;
using LanriLia.CommonUtils;
using System.Text.RegularExpressions;

namespace com.dallezo.jmaf.options
{
    /// <summary>
	/// Title:        QuoteWatch Options ActiveFields
	/// Description:  Holds Call and Put symbols
	/// that share a common strikePrice and expiration.
	/// </summary>
	public class OptionPair : IComparable
    {
        #region Nested types
        /// <summary>
        /// Provides option symbol details
        /// </summary>
        public class OptionSymbolDetails
        {

            /// <summary>
            /// Generates new instance initialized as passed
            /// </summary>
            public OptionSymbolDetails(string underlier, DateTime expiration, double strike, bool isCall)
            {
                Underlier = underlier;
                Expiration = expiration;
                Strike = strike;
                Call = isCall;
            }

            /// <summary>
            /// Gets underlying symbol for option
            /// </summary>
            public virtual string Underlier { get; private set; }

            /// <summary>
            /// Gets/sets option expiration
            /// </summary>
            public virtual DateTime Expiration { get; set; }

            /// <summary>
            /// Gets option strike price
            /// </summary>
            public virtual double Strike { get; private set; }

            /// <summary>
            /// Gets option type. True means option is call. False means that it's put.
            /// </summary>
            public virtual bool Call { get; private set; }

            /// <summary>
            /// Gets option type name - 'put' or 'call'. The same as Call property value.
            /// </summary>
            public virtual string OptionTypeName
            {
                get
                {
                    return Call ? "call" : "put";
                }
            }
        }
        #endregion

        #region Regex patterns and checkers
        /// <summary>
        /// Matches a name with at least one character, then "7 ", then anything, tested after
        /// trimming; "ABC7 X" matches and "7 X" does not.
        /// </summary>
        private static string ourMiniPattern = "^.{1,}7 .{0,}$";
        /// <summary>
        /// Group 2 is everything up to the first space after an optional "O:" prefix; "O:ABC 123"
        /// gives "ABC".
        /// </summary>
        private static string ourRootPattern = "^(O:)?([^ ]*).*$";

        /// <summary>
        /// Tries to find option details using array of <code>OptionPair</code>
        /// passed as <code>list</code>. If no element found then null retuned.
        /// </summary>
        public static OptionSymbolDetails FindOptionDetails(OptionPair[] pairs, string underlier, string optionSymbolToFind)
        {
            // Either argument null gives null without searching.
            if (pairs != null && optionSymbolToFind != null)
            {
                foreach (OptionPair pair in pairs)
                {
                    if (pair != null)
                    {
                        // Matching ignores case, and the call symbol is checked before the put
                        // symbol, so a symbol equal to both is reported as a call.
                        if (optionSymbolToFind.Equals(pair.CallSymbol, System.StringComparison.InvariantCultureIgnoreCase))
                            return new OptionSymbolDetails(underlier, pair.Expiration, pair.StrikePrice, true);
                        if (optionSymbolToFind.Equals(pair.PutSymbol, System.StringComparison.InvariantCultureIgnoreCase))
                            return new OptionSymbolDetails(underlier, pair.Expiration, pair.StrikePrice, false);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Gets a pattern for "mini" option.
        /// </summary>
        public static String MiniOptionFilterPattern
        {
            get
            {
                return ourMiniPattern;
            }
        }

        /// <summary>
        /// Check if option name incapsulates "mini option" details.
        /// </summary>
        public static bool IsMiniOption(String optionName)
        {
            if (string.IsNullOrWhiteSpace(optionName))
                return false;
            return Regex.IsMatch(optionName.Trim(), ourMiniPattern);
        }

        /// <summary>
        /// Return the root from the symbol: the part before the first space,
        /// without a leading "O:" prefix.
        /// </summary>
        public static String GetRootSymbol(String symbol)
        {
            // Null, empty or whitespace-only input yields an empty string, never null.
            if (string.IsNullOrWhiteSpace(symbol))
                return "";
            return Regex.Replace(symbol, ourRootPattern, "$2");
        }

        /// <summary>
        /// Checks if provided option expiration date is quarterly
        /// </summary>
        /// <param name="expiration">Option expiration to test</param>
        /// <returns>True if option is quarterly. False otherwise.</returns>
        public static bool CheckIfQuarterly(DateTime expiration)
        {
            int expYear = expiration.Year;
            int expMonth = expiration.Month;
            int expDay = expiration.Day;
            // The quarter ends are built in the expiration's own year, and only the one in the
            // same month is compared.
            foreach (DateTime quarterly in new DateTime[] {
                    new DateTime(expYear, 3, 31),
                    new DateTime(expYear, 6, 30),
                    new DateTime(expYear, 9, 30),
                    new DateTime(expYear, 12, 31)})
            {
                DateTime q = quarterly;
                if ((q.Month == expMonth))
                {
                    // move a quarter end falling on a weekend to a friday
                    if (q.DayOfWeek == DayOfWeek.Sunday || q.DayOfWeek == DayOfWeek.Saturday)
                    {
                        // Saturday moves back 1 day and Sunday moves back 2 days; a quarter end
                        // on Sunday 31 March lands on Friday 29 March, in the same month.
                        q = q.AddDays(q.DayOfWeek == DayOfWeek.Sunday ? -2.0 : -1.0);
                    }
                    // Only the day number is compared, so the check works for any time of day.
                    if ((q.Day == expDay))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Checks if provided option expiration date is weekly
        /// </summary>
        /// <param name="expiration">Option expiration to test</param>
        /// <returns>True if option is weekly. False otherwise.</returns>
        public static bool CheckIfWeekly(DateTime expiration)
        {
            return false;
        }
        #endregion

        #region Constructors
        public OptionPair(DateTime expiration, double strikePrice)
        {

            // New pairs start with a range of 2 for both sides.
            CallRange = 2;
            PutRange = 2;
            Expiration = expiration;
            StrikePrice = strikePrice;
        }

        public OptionPair(DateTime expiration, double strikePrice, string callSymbol, string putSymbol) : this(expiration, strikePrice)
        {

            CallSymbol = callSymbol;
            PutSymbol = putSymbol;
        }
        #endregion

        #region Object methods overriden
        /// <summary>
        /// Creates a copy of this <code>OptionPair</code> with no values set
        /// for <code>CallSymbol</code> and/or <code>PutSymbol</code> if
        /// <code>isCallEmpty</code> and/or <code>isPutEmpty</code> respectively is <code>true</code>.
        /// </summary>
        public virtual OptionPair MakeCopy(bool isCallEmpty, bool isPutEmpty)
        {
            // CallRange and PutRange are copied as well, since the constructor would otherwise
            // reset them to 2.
            return new OptionPair(Expiration, StrikePrice, (isCallEmpty ? null : CallSymbol), (isPutEmpty ? null : PutSymbol))
            {
                CallRange = CallRange,
                PutRange = PutRange
            };
        }

        /// <summary>
        /// Equivalent to <code>makeCopy(false, false)</code>
        /// </summary>
        public virtual OptionPair MakeCopy()
        {
            return MakeCopy(false, false);
        }

        /// <summary>
        /// Two OptionPair objects are equal if and only if
        /// their expirations, strikePrices, CallSymbols and PutSymbols are all equal
        /// </summary>
        public override bool Equals(Object obj)
        {
            if (obj is OptionPair)
            {
                OptionPair pair = (OptionPair)obj;
                // Strike prices are compared exactly here, not with SoftCompare.
                return pair.Expiration.Equals(Expiration)
                       && pair.StrikePrice == StrikePrice
                       && CommonUtils.IsNullEqual(pair.CallSymbol, CallSymbol)
                       && CommonUtils.IsNullEqual(pair.PutSymbol, PutSymbol);
            }
            return false;
        }
        #endregion

        #region Sorting/comparing methods
        /// <summary>
        /// Used to facilitate sorting of an array/collection of OptionPair objects
        /// </summary>
        public virtual int CompareTo(Object o)
        {
            if (o is OptionPair)
            {
                OptionPair pair = (OptionPair)o;
                int answer = DateTime.Compare(Expiration, pair.Expiration);
                if (answer != 0)
                {
                    return answer;
                }
                if (StrikePrice > pair.StrikePrice)
                {
                    return 1;
                }
                if (StrikePrice < pair.StrikePrice)
                {
                    return -1;
                }
                // Call symbols decide the order only when both pairs have one; otherwise put
                // symbols are tried, and with neither the pairs compare equal.
                if (CallSymbol != null && pair.CallSymbol != null)
                {
                    return CallSymbol.CompareTo(pair.CallSymbol);
                }
                if (PutSymbol != null && pair.PutSymbol != null)
                {
                    return PutSymbol.CompareTo(pair.PutSymbol);
                }
                return 0;
            }
            // Any non-OptionPair compares as equal.
            return 0;
        }

        /// <summary>
        /// A soft compare, allowing the example 0.000001 and 0.00000099 to be considered equal.  Returns
        /// -1 if the current object is less than the strikePrice, 0 if they are soft-equal, 1 if the
        /// current objcet is greater.
        /// </summary>
        public virtual int SoftCompare(double strikePrice)
        {
            // NaN sorts below every number and equals another NaN, which keeps the ordering
            // consistent.
            if (double.IsNaN(StrikePrice))
            {
                if (!double.IsNaN(strikePrice))
                {
                    return -1;
                }
                return 0;
            }
            else if (double.IsNaN(strikePrice))
            {
                return 1;
            }
            double diff = StrikePrice - strikePrice;
            // The tolerance is one ten-billionth of the smaller magnitude; for strikes near 100
            // that is 1e-8. If either strike is 0 the tolerance is 0, and only exact equality
            // counts.
            double comp = (Math.Min(Math.Abs(StrikePrice), Math.Abs(strikePrice)) / 10000000000.0);
            if (Math.Abs(diff) < comp)
            {
                return 0;
            }
            else if (diff < 0.0)
            {
                return -1;
            }
            else if (diff == 0.0)
            {
                return 0;
            }
            return 1;
        }
        #endregion

        /// <summary>
        /// String representation
        /// </summary>
        public override String ToString()
        {
            return "OptionPair{" + "expiration=" + Expiration.ToString() + ", strikePrice=" + StrikePrice.ToString() + ", callSymbol='" + CallSymbol + "', putSymbol='" + PutSymbol + "', callRange=" + CallRange.ToString() + ", putRange=" + PutRange.ToString() + '}';
        }

        #region Properties
        /// <summary>
        /// Gets/sets expiration date
        /// </summary>
        public virtual DateTime Expiration { get; private set; }

        /// <summary>
        /// Gets/sets strike price
        /// </summary>
        public virtual double StrikePrice { get; set; }
        /// <summary>
        /// Gets/sets call option symbol
        /// </summary>
        public virtual String CallSymbol { get; set; }

        /// <summary>
        /// Gets/sets put option symbol
        /// </summary>
        public virtual String PutSymbol { get; set; }

        /// <summary>
        /// Gets/sets call option quote range
        /// </summary>
        public virtual int CallRange { get; set; }

        /// <summary>
        /// Gets/sets put option quote range
        /// </summary>
        public virtual int PutRange { get; set; }

        /// <summary>
        /// True if the option pair is an expiration header.  The option pair will be set to
        /// have an expiration and strike equal to 0, with call and put set to some unique key.
        /// </summary>
        public virtual bool ExpHeader
        {
            get
            {
                // Header rows are marked only by a call symbol that starts with "#"; the put
                // symbol is not checked.
                return CallSymbol != null && CallSymbol.StartsWith("#");
            }
        }

        /// <summary>
        /// Check if option pair nulled or no
        /// </summary>
        public virtual bool NullPair
        {
            get
            {
                return CallSymbol == null && PutSymbol == null;
            }
        }

        /// <summary>
        /// Gets true if one of the symbols is Mini option.
        /// </summary>
        public virtual bool Mini
        {
            get
            {
                return IsMiniOption(CallSymbol) || IsMiniOption(PutSymbol);
            }
        }

        /// <summary>
        /// Gets/sets packaged flag
        /// </summary>
        public virtual bool Packaged { get; set; }

        /// <summary>
        /// Gets root symbol
        /// </summary>
        public virtual String Root
        {
            get
            {
                // Falls back to the put symbol when the call is blank, which suits put-only pairs.
                return GetRootSymbol(String.IsNullOrWhiteSpace(CallSymbol) ? PutSymbol : CallSymbol);
            }
        }
        #endregion
    }
}
