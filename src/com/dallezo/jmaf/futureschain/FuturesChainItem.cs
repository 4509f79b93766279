/*
 * Models one contract in a futures chain: its symbol, an optional alternate symbol, delivery and
 * expiration dates, expiration month and year, an active flag and a category period. Old-style
 * items are built from a symbol plus a month and year. They take their delivery date from the
 * symbol through ExtractDelivery and sort through OldCompareTo. New-style items are built from
 * explicit dates and sort by expiration, then by period. AdjustAccordingTo merges a matching
 * item's symbol, month, year, active flag and expiration into this one and returns the month
 * shift. The private helpers find the month letter by way of FUTURES_MONTHS and rewrite the year
 * in a symbol's date segment to four digits.
 */
using System;
using System.Text.RegularExpressions;
using LanriLia.CommonUtils;

namespace com.dallezo.jmaf.futureschain
{
    public class FuturesChainItem : IComparable<FuturesChainItem>
    {
        #region Static methods
        /// <summary>
        /// When true, S2F symbols get their delivery date parsed from the symbol in the first
        /// constructor, and OldCompareTo orders them by delivery date. When false, both paths fall
        /// back to the expiration month and year and to Expiration.
        /// </summary>
        public static bool UseSymbolBasedS2FComparison = true;
        public static bool UseSymbolBasedS2FDeliveryWnenNoServerDelivery = true;

        /// <summary>
        /// Group 1 holds one to four year digits, group 2 the month letter and group 3 one or two
        /// day digits, all after the first run of spaces and before a '-'. For example, "ABC
        /// 24H15-X" gives year 24, month H and day 15.
        /// </summary>
        private static string ourS2FDailyPattern = "[^ ]*\\s{1,}(\\d{1,4})([FGHJKMNQUVXZ])(\\d{1,2})-.*";
        /// <summary>
        /// Returns the delivery date encoded in a symbol. When the daily pattern does not match, it
        /// falls back to the text between the first space and the first '-', and that fallback
        /// always yields day 1. It throws if the symbol lacks those delimiters, has non-digit year
        /// text, or has a month letter outside FUTURES_MONTHS (IndexOf gives -1, so the month
        /// becomes 0); that is why the constructor wraps the call.
        /// </summary>
        public static DateTime ExtractDelivery(string symbol)
        {
            char deliveryMonth;
            int deliveryYear;
            int deliveryDay = 1;
            Match m = Regex.Match(symbol, ourS2FDailyPattern);
            if (m.Success)
            {
                deliveryMonth = m.Groups[2].Value[0];
                deliveryYear = Convert.ToInt32(m.Groups[1].Value);
                deliveryDay = Convert.ToInt32(m.Groups[3].Value);
            }
            else
            {
                String sDelAndPeriod = symbol.Substring(1 + symbol.IndexOf(' '), (symbol.IndexOf('-') - (1 + symbol.IndexOf(' '))));
                deliveryMonth = sDelAndPeriod[0];
                if (deliveryMonth == 'C')
                {
                    deliveryMonth = 'Z'; // delivery(CFE) is discontinued so use 'Z' instead
                }

                String sYearDay = sDelAndPeriod.Substring(1);

                // A 'Q' segment of length 3 or 5 whose first digit is 1 to 4 is read as a quarter.
                // For example, "Q224" maps digit 2 to "HMUZ"[1] = 'M' (June) and year 24, giving 1
                // June 2024. Other 'Q' segments keep 'Q' (August) and use the whole remainder as
                // the year.
                if (deliveryMonth == 'Q' && (sYearDay.Length == 3 || sYearDay.Length == 5))
                {
                    char digit = sYearDay[0];
                    if (digit >= '1' && digit <= '4')
                    {
                        deliveryMonth = "HMUZ"[digit - '1'];
                        deliveryYear = Convert.ToInt32(sYearDay.Substring(1));
                    }
                    else
                    {
                        deliveryYear = Convert.ToInt32(sYearDay);
                    }
                }
                else
                {
                    deliveryYear = Convert.ToInt32(sYearDay);
                }
            }
            // Two-digit years such as 24 become 2024, while four-digit years are kept as they are.
            if (deliveryYear < 2000)
            {
                deliveryYear += 2000;
            }
            // The FUTURES_MONTHS index plus one is the calendar month, so 'H' at index 2 gives
            // March.
            return new DateTime(deliveryYear, FUTURES_MONTHS.IndexOf(deliveryMonth) + 1, deliveryDay);
        }
        #endregion

        #region Fields
        /// <summary>
        /// Set to true only by the second constructor; CompareTo uses it to choose between
        /// OldCompareTo and the expiration-then-period ordering.
        /// </summary>
        public readonly bool IsNewStyle;
        private string mySymbol;
        /// <summary>
        /// Stays null unless the second constructor supplies it, AdjustAccordingTo stores the
        /// previous symbol here, or AdjustAlternateSymbolNameAccordingToNothing derives it.
        /// </summary>
        private string myAlternateSymbol;

        /// <summary>
        /// Kept apart from myDeliveryDate, because the adjust methods change the month and year
        /// without touching the delivery date.
        /// </summary>
        private int myExpirationMonth;
        private int myExpirationYear;
        private DateTime myDeliveryDate;
        private DateTime myExpiration; // may differ from delivery date(e.g. term treasuries)
        private bool myActive;
        /// <summary>
        /// Only the second constructor sets this; old-style items leave it null.
        /// </summary>
        private string myDelivery;
        public readonly string Period;
        #endregion
        #region Constructors
        /// <summary>
        /// Old-style constructor. For S2F symbols with the comparison flag on, the delivery date
        /// comes from the symbol. If that parsing throws, or in every other case, the delivery date
        /// is the first day of expirationMonth in expirationYear, so that month must be 1 to 12.
        /// The item starts inactive. Period is the symbol's future category, or empty when that
        /// lookup throws.
        /// </summary>
        public FuturesChainItem(string symbol, int expirationMonth, int expirationYear, DateTime expiration)
        {
            mySymbol = symbol;
            if (UseSymbolBasedS2FComparison && SymbolUtil.IsS2FSymbol(symbol))
            {
                try
                {
                    myDeliveryDate = ExtractDelivery(symbol);
                }
                catch (Exception)
                {
                    myDeliveryDate = new DateTime(expirationYear, expirationMonth, 1);
                }
            }
            else
            {
                myDeliveryDate = new DateTime(expirationYear, expirationMonth, 1);
            }
            myExpirationMonth = expirationMonth;
            myExpirationYear = expirationYear;
            myExpiration = expiration;
            myActive = false;
            IsNewStyle = false;
            String period;
            try
            {
                period = SymbolUtil.GetFutureCategory(symbol);
            }
            catch (Exception)
            {
                period = "";
            }
            Period = period;
        }

        /// <summary>
        /// New-style constructor. The expiration month and year are taken from deliveryDate, not
        /// from expiration. The period should be non-null, because CompareTo calls Period.CompareTo
        /// when two expirations tie.
        /// </summary>
        public FuturesChainItem(string symbol, string alternateSymbol, DateTime deliveryDate, DateTime expiration, string delivery,
                bool active, string period)
        {
            mySymbol = symbol;
            myAlternateSymbol = alternateSymbol;
            myDeliveryDate = deliveryDate;
            myExpirationMonth = myDeliveryDate.Month;
            myExpirationYear = myDeliveryDate.Year;
            myExpiration = expiration;
            myDelivery = delivery;
            myActive = active;
            IsNewStyle = true;
            Period = period;
        }
        #endregion

        #region Property accessors

        public virtual string Symbol
        {
            get
            {
                return mySymbol;
            }
        }

        public virtual string AlternateSymbol
        {
            get
            {
                return myAlternateSymbol;
            }
        }

        public virtual bool Active
        {
            get
            {
                return myActive;
            }
            set
            {
                myActive = value;
            }
        }

        public virtual int ExpirationMonth
        {
            get
            {
                return myExpirationMonth;
            }
        }

        public virtual int ExpirationYear
        {
            get
            {
                return myExpirationYear;
            }
        }

        public virtual string Delivery
        {
            get
            {
                return myDelivery;
            }
        }

        public virtual DateTime Expiration
        {
            get
            {
                return myExpiration;
            }
        }

        public virtual DateTime DeliveryDate
        {
            get
            {
                return myDeliveryDate;
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// compared by delivery
        /// </summary>
        /// <param name="other">other future</param>
        /// <returns>compare by expiration and year</returns>
        public virtual int OldCompareTo(FuturesChainItem other)
        {
            DateTime del1;
            DateTime del2;
            // Only this item's symbol is checked for S2F; both items are then compared by their
            // stored delivery dates.
            if (UseSymbolBasedS2FComparison && SymbolUtil.IsS2FSymbol(mySymbol))
            {
                del1 = myDeliveryDate;
                del2 = other.DeliveryDate;
            }
            else
            {
                del1 = Expiration;
                del2 = other.Expiration;
            }

            // Only the sign of the difference matters; it is mapped to -1, 1 or 0.
            double val = (del1 - del2).TotalMilliseconds;
            if (val < 0)
            {
                return -1;
            }
            if (val > 0)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Only the receiver's style picks the rule, so an old-style item delegates to OldCompareTo
        /// even when other is new-style.
        /// </summary>
        public virtual int CompareTo(FuturesChainItem other)
        {
            if (!IsNewStyle)
            {
                return OldCompareTo(other);
            }

            DateTime exp = Expiration;
            DateTime other_exp = other.Expiration;
            // A later expiration gives a positive tick difference and so sorts after the earlier
            // one.
            long diff = (exp - other_exp).Ticks;
            if (diff < 0)
            {
                return -1;
            }
            else if (diff > 0)
            {
                return 1;
            }
            // we want tick before mini tick for same expiration
            return Period.CompareTo(other.Period);
        }

        /// <summary>
        /// Works only for items that compare equal. The month offset is computed first because the
        /// next lines overwrite myExpirationMonth and myExpirationYear, which CalcExpirationOffset
        /// reads. Returns that offset in months, or 0 when the items differ. The delivery date and
        /// Period are left unchanged.
        /// </summary>
        public virtual int AdjustAccordingTo(FuturesChainItem other)
        {
            if (CompareTo(other) == 0)
            {
                int adjustment = CalcExpirationOffset(other);
                myExpirationMonth = other.ExpirationMonth;
                myExpirationYear = other.ExpirationYear;
                // save the original symbol as the alternate symbol
                myAlternateSymbol = mySymbol;
                mySymbol = other.Symbol;
                myActive = other.myActive;
                if (ShouldCopyExpirationDatesOnAdjust)
                {
                    myExpiration = other.Expiration;
                }
                return adjustment;
            }
            return 0;
        }

        /// <summary>
        /// Reads the text between the first space and the first '-', taking its first four
        /// characters as the year and the rest as the month letter. For " 2024H-" that is 2024 and
        /// "H", giving month 3. A remainder not found in FUTURES_MONTHS gives month 0.
        /// </summary>
        public virtual void AdjustExpirationAccordingToSymbolName()
        {
            String deliveryAndPeriod = mySymbol.Substring(mySymbol.IndexOf(' ') + 1, (mySymbol.IndexOf('-') - (mySymbol.IndexOf(' ') + 1)));
            myExpirationYear = Convert.ToInt32(deliveryAndPeriod.Substring(0, 4));
            myExpirationMonth = (1 + FUTURES_MONTHS.IndexOf(deliveryAndPeriod.Substring(4)));
        }

        /// <summary>
        /// Roll the expiration month and year forward (if the offset
        /// is positive) or back (if negative) by offset months. The offset
        /// should be 1 or -1... more is more of the same.
        /// </summary>
        public virtual void AdjustExpirationAccordingToOffset(int offset)
        {
            // Only one of the two loops runs, depending on the sign of offset. For month 11 of
            // 2024 and offset 3 the result is February 2025; offset -1 from January 2025 gives
            // December 2024.
            for (; offset > 0; --offset)
            {
                ++myExpirationMonth;
                if (myExpirationMonth > 12)
                {
                    myExpirationMonth = 1;
                    ++myExpirationYear;
                }
            }
            for (; offset < 0; ++offset)
            {
                --myExpirationMonth;
                if (myExpirationMonth < 1)
                {
                    myExpirationMonth = 12;
                    --myExpirationYear;
                }
            }
        }

        /// <summary>
        /// If there is an alternate symbol already set then leave it, otherwise
        /// adjust it according to this item's symbol.
        /// </summary>
        public virtual void AdjustAlternateSymbolNameAccordingToNothing()
        {
            if (myAlternateSymbol == null)
            {
                // The derived name expands the year inside the symbol's date segment to four
                // digits, as CalcAlternateSymbolName does.
                myAlternateSymbol = CalcAlternateSymbolName(mySymbol);
            }
        }

        #endregion
        #region private methods

        /// <summary>
        /// Finds the first month letter in the segment, expands the digits before it to a
        /// four-digit year and keeps the characters after it, so "24H15" becomes "2024H15". Four
        /// digits are kept, two digits get 2000 added, and one digit is added to the current local
        /// year minus its last digit. Any other length yields 0. A segment with no month letter is
        /// returned unchanged.
        /// </summary>
        private string CalcDayMonthYearReplacement(string dmy)
        {
            for (int i = 0; i < dmy.Length; ++i)
            {
                if (FuturesChainItem.FUTURES_MONTHS.Contains(Convert.ToString(dmy[i])))
                {
                    string day = dmy.Substring(0, i);
                    char month = dmy[i];
                    string year = dmy.Substring(i + 1);
                    int yearNumber = 0;
                    if (day.Length == 4)
                    {
                        yearNumber = Convert.ToInt32(day);
                    }
                    else if (day.Length == 2)
                    {
                        yearNumber = 2000 + Convert.ToInt32(day);
                    }
                    else if (day.Length == 1)
                    {
                        // to get the right year is a little tricky...
                        int currentYear = DateTime.Now.Year;
                        // Subtracting the last digit gives the first year of the current decade:
                        // in 2024 this is 2020, so a single digit 5 becomes 2025.
                        int centuryStarter = currentYear - Convert.ToInt32((Convert.ToString(currentYear)).Substring(3));
                        yearNumber = centuryStarter + Convert.ToInt32(day);
                    }
                    return Convert.ToString(yearNumber) + month + year;
                }
            }
            return dmy;
        }

        /// <summary>
        /// Parses the segment the same way as CalcDayMonthYearReplacement but formats it as month,
        /// trailing digits and year separated by '/', so "24H15" gives "3/15/2024". With no month
        /// letter, defaultExpDate is returned.
        /// </summary>
        private static string CalcExpDate(string dmy, string defaultExpDate)
        {
            for (int i = 0; i < dmy.Length; ++i)
            {
                if (FuturesChainItem.FUTURES_MONTHS.Contains(Convert.ToString(dmy[i])))
                {
                    string day = dmy.Substring(0, i);
                    char month = dmy[i];
                    string year = dmy.Substring(i + 1);
                    int yearNumber = 0;
                    if (day.Length == 4)
                    {
                        yearNumber = Convert.ToInt32(day);
                    }
                    else if (day.Length == 2)
                    {
                        yearNumber = 2000 + Convert.ToInt32(day);
                    }
                    else if (day.Length == 1)
                    {
                        // to get the right year is a little tricky...
                        int currentYear = DateTime.Now.Year;
                        int centuryStarter = currentYear - Convert.ToInt32((Convert.ToString(currentYear)).Substring(3));
                        yearNumber = centuryStarter + Convert.ToInt32(day);
                    }

                    return Convert.ToString(FuturesChainItem.FUTURES_MONTHS.IndexOf(month) + 1) + '/' + year + '/' + yearNumber;
                }
            }
            return defaultExpDate;
        }

        /// <summary>
        /// Expands the year in a month-year segment and keeps the month letter on its side, so
        /// "H24" becomes "H2024" and "24H" becomes "2024H". The symbol must be non-empty. The
        /// single-digit case uses the UTC year, not the local year used by the daily parsers.
        /// </summary>
        private string CalcMonthYearReplacement(string symbol)
        {
            int yearNumber = 0;
            if (!char.IsDigit(symbol[0]))
            {
                // categories like monthly like "AC05"
                char month = symbol[0];
                string year = symbol.Substring(1);
                if (year.Length == 4)
                {
                    yearNumber = Convert.ToInt32(year);
                }
                else if (year.Length == 2)
                {
                    yearNumber = 2000 + Convert.ToInt32(year);
                }
                else if (year.Length == 1)
                {
                    // to get the right year is a little tricky...
                    int currentYear = DateTime.UtcNow.Year;
                    int centuryStarter = currentYear - (Convert.ToInt32((Convert.ToString(currentYear)).Substring(3)));
                    yearNumber = centuryStarter + Convert.ToInt32(year);
                }
                return Convert.ToString(month) + Convert.ToString(yearNumber);
            }
            else
            {
                // categories like quarters... like "01Z5"
                char month = symbol[symbol.Length - 1];
                string year = symbol.Substring(0, symbol.Length - 1);
                if (year.Length == 4)
                {
                    yearNumber = Convert.ToInt32(year);
                }
                else if (year.Length == 2)
                {
                    yearNumber = 2000 + Convert.ToInt32(year);
                }
                else if (year.Length == 1)
                {
                    // to get the right year is a little tricky...
                    int currentYear = DateTime.UtcNow.Year;
                    int centuryStarter = currentYear - (Convert.ToInt32((Convert.ToString(currentYear)).Substring(3)));
                    yearNumber = centuryStarter + Convert.ToInt32(year);
                }
                return Convert.ToString(yearNumber) + Convert.ToString(month);
            }
        }
        #endregion
        /// <summary>
        /// The segment runs from just after the first space (or from 0 when there is none) to the
        /// first '-', else to the first '=', else to the end. string.Replace swaps every occurrence
        /// of that segment in the symbol, and it throws ArgumentException if the segment is empty.
        /// </summary>
        private string CalcAlternateSymbolName(string symbol)
        {
            int start = symbol.IndexOf(' ') + 1;
            int end = symbol.IndexOf('-', start);
            if (end == -1)
            {
                // maybe it's a spread?
                end = symbol.IndexOf('=', start);
            }
            if (end == -1)
            {
                end = symbol.Length;
            }

            // Get the month/day year from the symbol.
            if (SymbolUtil.IsDailyFuture(symbol))
            {
                String dmy = symbol.Substring(start, end - start);
                return symbol.Replace(dmy, CalcDayMonthYearReplacement(dmy));
            }
            String my = symbol.Substring(start, end - start);
            return symbol.Replace(my, CalcMonthYearReplacement(my));
        }

        /// <summary>
        /// Returns an expiration string built from a daily future's date segment, located as in
        /// CalcAlternateSymbolName; any other symbol gets defaultExpDate back unchanged.
        /// </summary>
        public static string CorrectExpDate(string symbol, string defaultExpDate)
        {
            int start = symbol.IndexOf(' ') + 1;
            int end = symbol.IndexOf('-', start);
            if (end == -1)
            {
                // maybe it's a spread?
                end = symbol.IndexOf('=', start);
            }
            if (end == -1)
            {
                end = symbol.Length;
            }

            // symbol of quarterly curr future expire at last day of previous quarter
            // "0pA60" expires 3/31/2010, "0pB60" expires 6/30/2010 etc...
            // Default expiration date from option for them is the same(and correct)
            // for all others(like 0Z6) additional correction is needed

            if (SymbolUtil.IsDailyFuture(symbol))
            {
                String dmy = symbol.Substring(start, end - start);
                return CalcExpDate(dmy, defaultExpDate);
            }

            return defaultExpDate;
        }
        /// <summary>
        /// Counts months as 12 times the year plus the month, treating years under 100 as
        /// 2000-based, and returns other minus this. For example, 11/2024 against 2/2025 gives
        /// 24302 - 24299 = 3.
        /// </summary>
        private int CalcExpirationOffset(FuturesChainItem other)
        {
            int thisOne = 12 * (myExpirationYear < 100 ? 2000 + myExpirationYear : myExpirationYear) + myExpirationMonth;
            int thatOne = 12 * (other.myExpirationYear < 100 ? 2000 + other.myExpirationYear : other.myExpirationYear) + other.myExpirationMonth;

            return (thatOne - thisOne);
        }

        /// <summary>
        /// Formats the item as the symbol, a comma, the zero-based month, a space and the last two
        /// year digits, so month 3 of 2024 gives "SYM,2 24".
        /// </summary>
        public override string ToString()
        {
            string sExpiryYear = myExpirationYear.ToString() ?? "";
            if (sExpiryYear.Length > 2)
            {
                sExpiryYear = sExpiryYear.Substring(sExpiryYear.Length - 2);
            }
            return mySymbol + "," + (myExpirationMonth - 1) + " " + sExpiryYear;
        }

        #region Constants
        /// <summary>
        /// AdjustAccordingTo reads this to decide whether the matched item's Expiration is copied
        /// as well.
        /// </summary>
        private static bool ShouldCopyExpirationDatesOnAdjust = true;
        /// <summary>
        /// Futures month letters from January (F) to December (Z); each letter's index plus one is
        /// its month number.
        /// </summary>
        private const string FUTURES_MONTHS = "FGHJKMNQUVXZ";
        #endregion
    }
}
