/*
 * Recognizes symbols ending in SYM_EXT, checks their three-letter codes against a fixed supported
 * set and builds derived strings from them. Both regexes number groups alike: 1 an optional "%", 2
 * the first code, 3 an optional second code; the full pattern adds 4, the contract token.
 * GetExpressionForSymbol turns a pair into a formula over single-currency legs, using the inverted
 * set to pick each leg's direction, and the contract methods list monthly or daily contract
 * symbols with their dates for ranges relative to today. All state is static and filled once when
 * the type initializes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace com.dallezo.jmafkit.marketcenter
{
    public class IDFXParser
    {
        /// <summary>
        /// Declared before the regexes, so their initializers see it set; they take its value at
        /// type initialization, so changing it later alters built symbols but not what the patterns
        /// match.
        /// </summary>
        public static string SYM_EXT = "-IDFX";

        /// <summary>
        /// Matches e.g. "%EURUSD 24H15-IDFX": group 1 "%", 2 "EUR", 3 "USD", 4 "24H15". Lowercase
        /// letters match, but the supported set holds uppercase codes and compares
        /// case-sensitively, so "eur" fails the validity checks.
        /// </summary>
        private static readonly Regex ourIdfxPattern = new Regex(@"^(%){0,1}([A-Za-z]{3})([A-Za-z]{3}){0,1}\s+([^\s-]+)" + SYM_EXT, RegexOptions.Compiled);
        /// <summary>
        /// Root form without the contract token, e.g. "EURUSD-IDFX" or "EUR-IDFX".
        /// </summary>
        private static readonly Regex ourIdfxRootPattern = new Regex(@"^(%){0,1}([A-Za-z]{3})([A-Za-z]{3}){0,1}" + SYM_EXT, RegexOptions.Compiled);

        /// <summary>
        /// Static field initializers run before this body, so the sets and map declared below
        /// already exist here.
        /// </summary>
        static IDFXParser()
        {
            ourSupportedCurrencies.UnionWith(new string[] { "USD", "EUR", "JPY", "GBP", "CHF", "CAD", "AUD", "NZD", "HKD", "NOK", "SEK", "MXN", "CNY", "RUB", "BRL", "INR", "SGD", "ARS", "COP" });
            ourInversedCurrencies.UnionWith(new string[] { "EUR", "GBP", "AUD", "NZD" });

            // Note: Changes to cur. description must follow the currency name standard
            ourCurrencyToDescriptionMap["USD"] = "US Dollar";
            ourCurrencyToDescriptionMap["EUR"] = "Euro";
            ourCurrencyToDescriptionMap["JPY"] = "Japan Yen";
            ourCurrencyToDescriptionMap["GBP"] = "British Pound";
            ourCurrencyToDescriptionMap["CHF"] = "Swiss Franc";
            ourCurrencyToDescriptionMap["CAD"] = "Canada Dollar";
            ourCurrencyToDescriptionMap["AUD"] = "Australia Dollar";
            ourCurrencyToDescriptionMap["NZD"] = "New Zealand Dollar";
            ourCurrencyToDescriptionMap["HKD"] = "Hong Kong Dollar";
            ourCurrencyToDescriptionMap["NOK"] = "Norway Krone";
            ourCurrencyToDescriptionMap["SEK"] = "Sweden Krona";
            ourCurrencyToDescriptionMap["MXN"] = "Mexico New Peso";
            ourCurrencyToDescriptionMap["CNY"] = "Chinese Yuan";
            ourCurrencyToDescriptionMap["RUB"] = "Russian Ruble";
            ourCurrencyToDescriptionMap["BRL"] = "Brazilian Real";
            ourCurrencyToDescriptionMap["INR"] = "Indian Rupee";
            ourCurrencyToDescriptionMap["SGD"] = "Singapore Dollar";
            ourCurrencyToDescriptionMap["ARS"] = "Argentine Peso";
            ourCurrencyToDescriptionMap["COP"] = "Colombia Peso";
        }


        private static readonly HashSet<string> ourSupportedCurrencies = new HashSet<string>();
        private static readonly HashSet<string> ourInversedCurrencies = new HashSet<string>();
        private static readonly IDictionary<string, string> ourCurrencyToDescriptionMap = new Dictionary<string, string>();

        public static string GetCurrencyName(string cur)
        {
            // Throws KeyNotFoundException for a code absent from the map.
            return ourCurrencyToDescriptionMap[cur];
        }

        /// <summary>
        /// Null when the symbol does not match; codes are not checked against the supported set,
        /// and Item2 is empty for a single-code symbol such as "EUR 24H15-IDFX".
        /// </summary>
        public static Tuple<string, string> GetCurrencyPair(string symbol)
        {

            Match m = ourIdfxPattern.Match(symbol);
            if (!m.Success) return null;
            string cur1 = m.Groups[2].Value;
            string cur2 = m.Groups[3].Value;

            return new Tuple<string, string>(cur1, cur2);
        }

        public static List<string> SupportedCurrencyCodes
        {
            get
            {
                // A new list each call, in HashSet enumeration order, which need not follow the
                // order above.
                return ourSupportedCurrencies.ToList();
            }
        }

        public static bool IsCurrencySupported(string cur)
        {
            return ourSupportedCurrencies.Contains(cur);
        }

        /// <summary>
        /// Empty input returns true; the first unsupported code ends the check.
        /// </summary>
        public static bool IsCurrencySupported(params string[] curs)
        {
            foreach (string cur in curs)
            {
                if (!ourSupportedCurrencies.Contains(cur))
                    return false;
            }
            return true;
        }
        public static bool IsCurrencySupported(ICollection<string> curs)
        {
            foreach (string cur in curs)
            {
                if (!ourSupportedCurrencies.Contains(cur))
                    return false;
            }
            return true;
        }

        public static bool IsCurrencyInverted(string cur)
        {
            return ourInversedCurrencies.Contains(cur);
        }

        /// <summary>
        /// Indexed by month minus one: index 0 ('F') is January and 11 ('Z') is December.
        /// </summary>
        internal static readonly char[] ourMonths = { 'F', 'G', 'H', 'J', 'K', 'M', 'N', 'Q', 'U', 'V', 'X', 'Z' };

        /// <summary>
        /// Takes a zero-based month, 0 to 11, unlike DateTime.Month; out of range gives "".
        /// Example: 2 gives "H".
        /// </summary>
        public static string GetMonthCode(int month)
        {
            if (month < 0 || month > ourMonths.Length-1)
                return "";
            return Convert.ToString(ourMonths[month]);
        }

        public static bool IsValidIdfxSymbol(string symbol)
        {
            return IsValidSymbol(symbol, ourIdfxPattern, false);
        }
        public static bool IsValidIdfxCurrencyPairSymbol(string symbol)
        {
            return IsValidSymbol(symbol, ourIdfxPattern, true);
        }

        public static bool IsValidIdfxRoot(string root)
        {
            return IsValidSymbol(root, ourIdfxRootPattern, false);
        }

        /// <summary>
        /// The first code must be supported. With currency2IsRequired a supported second code must
        /// be present; otherwise it may be absent or supported. So "EUR 24H15-IDFX" passes
        /// IsValidIdfxSymbol but fails IsValidIdfxCurrencyPairSymbol, and "EURXYZ 24H15-IDFX" fails
        /// both.
        /// </summary>
        private static bool IsValidSymbol(string symbol, Regex pattern, bool currency2IsRequired)
        {
            bool valid = false;
            Match m = pattern.Match(symbol);
            if (m.Success)
            {
                string cur1 = m.Groups[2].Value;
                string cur2 = m.Groups[3].Value;
                valid = ourSupportedCurrencies.Contains(cur1);
                if(currency2IsRequired)
                {
                    valid = valid && (!string.IsNullOrEmpty(cur2) && ourSupportedCurrencies.Contains(cur2));
                } else
                {
                    valid = valid && (string.IsNullOrEmpty(cur2) || ourSupportedCurrencies.Contains(cur2));
                }
            }
            return valid;
        }

        /// <summary>
        /// Null unless both codes are present, supported and different. A USD quote gives the other
        /// leg alone, e.g. "EURUSD 24H15-IDFX" -&gt; "'EUR 24H15-IDFX'" with no leading "=", and a
        /// USD base gives "= 1 / 'JPY 24H15-IDFX'" for "USDJPY 24H15-IDFX". A "%" prefix is
        /// repeated in every leg.
        /// </summary>
        public static string GetExpressionForSymbol(string symbol)
        {
            Match m = ourIdfxPattern.Match(symbol);
            if (m.Success)
            {
                string reverse = m.Groups[1].Value ?? "";
                string cur1 = m.Groups[2].Value;
                string cur2 = m.Groups[3].Value;
                string year = m.Groups[4].Value;
                if (ourSupportedCurrencies.Contains(cur1) && ourSupportedCurrencies.Contains(cur2))
                {
                    if (!cur1.Equals( cur2 , StringComparison.InvariantCultureIgnoreCase ))
                    {
                        StringBuilder sb = new StringBuilder();
                        if ("USD".Equals(cur2, StringComparison.InvariantCultureIgnoreCase))
                        {
                            sb.Append("'").Append(reverse).Append(cur1).Append(" ").Append(year).Append(SYM_EXT).Append("'");
                        }
                        else if ("USD".Equals(cur1, StringComparison.InvariantCultureIgnoreCase))
                        {
                            sb.Append("= 1 / '").Append(reverse).Append(cur2).Append(" ").Append(year).Append(SYM_EXT).Append("'");
                        }
                        else
                        {
                            // The first leg gets "1 / " when its code is not inverted, the second
                            // when it is. "EURJPY 24H15-IDFX" gives "='EUR 24H15-IDFX' * 'JPY
                            // 24H15-IDFX'", and "JPYCHF 24H15-IDFX" gives "=1 / 'JPY 24H15-IDFX' *
                            // 'CHF 24H15-IDFX'".
                            sb.Append("=").Append(!ourInversedCurrencies.Contains(cur1) ? "1 / " : "");
                            sb.Append("'").Append(reverse).Append(cur1).Append(" ").Append(year).Append(SYM_EXT).Append("'");
                            sb.Append(" * ").Append(ourInversedCurrencies.Contains(cur2) ? "1 / " : "");
                            sb.Append("'").Append(reverse).Append(cur2).Append(" ").Append(year).Append(SYM_EXT).Append("'");
                        }
                        return sb.ToString();
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Month-end contracts from 31 January of startingYear up to, but not including, today; an
        /// unmatched root gives an empty list. The root's codes are joined without a space, so
        /// "EURUSD-IDFX" yields symbols starting "EURUSD ".
        /// </summary>
        internal static List<Tuple<string, DateTime>> GetExpiredContracts(string root, int startingYear) {
            Match m = ourIdfxRootPattern.Match(root);
            List<Tuple<string, DateTime>> contracts = new List<Tuple<string, DateTime>>();
            if (m.Success)
            {
                string cur1 = m.Groups[2].Value;
                string cur2 = m.Groups[3].Value;
                string currency = (cur1) + (!string.IsNullOrEmpty(cur2) ? cur2 : "");
                DateTime expFromDate = new DateTime(startingYear, 1, 31);
                DateTime expToDate = DateTime.Now.Date;
                contracts.AddRange(GetContracts(currency, expFromDate, expToDate));
            }
            return contracts;
        }

        internal static List<Tuple<string, DateTime>> GetLiveContracts(string root)
        {
            Match m = ourIdfxRootPattern.Match(root);
            List<Tuple<string, DateTime>> contracts = new List<Tuple<string, DateTime>>();
            if (m.Success)
            {
                string cur1 = m.Groups[2].Value;
                string cur2 = m.Groups[3].Value;
                string currency = (cur1) + (!string.IsNullOrEmpty(cur2) ? cur2 : "");
                DateTime expFromDate = DateTime.Now.Date;
                // Snapping to the current month's last day includes this month's contract on any
                // day of it; the range stops before the month end ten years on.
                expFromDate = new DateTime(expFromDate.Year, expFromDate.Month, DateTime.DaysInMonth(expFromDate.Year, expFromDate.Month));
                DateTime expToDate = expFromDate.AddYears(10); //expiration never reaches a decade away
                contracts.AddRange(GetContracts(currency, expFromDate, expToDate));
            }
            return contracts;
        }

        /// <summary>
        /// Every day from one month before today through yesterday, both ends included; on 15 March
        /// that is 15 February to 14 March.
        /// </summary>
        internal static List<Tuple<string, DateTime>> GetDailyExpiredContracts(string root)
        {
            Match m = ourIdfxRootPattern.Match(root);
            List<Tuple<string, DateTime>> contracts = new List<Tuple<string, DateTime>>();
            if (m.Success)
            {
                string cur1 = m.Groups[2].Value;
                string cur2 = m.Groups[3].Value;
                string currency = (cur1) + (!string.IsNullOrEmpty(cur2) ? cur2 : "");
                DateTime today = DateTime.Now.Date;
                DateTime expFromDate = today.AddMonths(-1);
                DateTime expToDate = today.AddDays(-1);
                contracts.AddRange(GetDailyContracts(currency, expFromDate, expToDate));
            }
            return contracts;
        }

        internal static List<Tuple<string, DateTime>> GetDailyLiveContracts(string root)
        {
            Match m = ourIdfxRootPattern.Match(root);
            List<Tuple<string, DateTime>> contracts = new List<Tuple<string, DateTime>>();
            if (m.Success)
            {
                string cur1 = m.Groups[2].Value;
                string cur2 = m.Groups[3].Value;
                string currency = (cur1) + (!string.IsNullOrEmpty(cur2) ? cur2 : "");
                DateTime expFromDate = DateTime.Now.Date;
                // Today through the same day three months on, inclusive.
                DateTime expToDate = expFromDate.AddMonths(3);
                contracts.AddRange(GetDailyContracts(currency, expFromDate, expToDate));
            }
            return contracts;
        }

        /// <summary>
        /// Walks month ends from startDate, stopping before endDate; each step adds a day and snaps
        /// to that month's last day, so only the first entry can fall mid-month. A symbol is the
        /// currency, a space, the year's last two digits, the month letter, the unpadded day and
        /// SYM_EXT: from 31 Jan 2024 "EURUSD" gives "EURUSD 24F31-IDFX", then "EURUSD 24G29-IDFX".
        /// </summary>
        private static List<Tuple<string, DateTime>> GetContracts(string currency, DateTime startDate, DateTime endDate)
        {
            List<Tuple<string, DateTime>> contracts = new List<Tuple<string, DateTime>>();

            DateTime dt = startDate;
            int year = -1;
            while (dt < endDate)
            {
                int dtYear = dt.Year;
                if (dtYear != year)
                {
                    year = dtYear;
                }
                string currentFourDigitYear = Convert.ToString(dtYear).Substring(2);

                Tuple<string, DateTime> contract = new Tuple<string, DateTime>(currency + " " + currentFourDigitYear + ourMonths[dt.Month - 1] + dt.Day + SYM_EXT, dt);
                contracts.Add(contract);
                dt = dt.AddDays(1);
                dt = new DateTime(dt.Year, dt.Month, DateTime.DaysInMonth(dt.Year, dt.Month));
            }
            return contracts;
        }

        /// <summary>
        /// One contract per calendar day, both ends included, with the day padded to two digits: 5
        /// March 2024 for "EUR" gives "EUR 24H05-IDFX". A start after the end gives an empty list.
        /// </summary>
        private static List<Tuple<string, DateTime>> GetDailyContracts(string currency, DateTime startDate, DateTime endDate)
        {
            List<Tuple<string, DateTime>> contracts = new List<Tuple<string, DateTime>>();
            for (DateTime dt = startDate; dt <= endDate; dt = dt.AddDays(1))
            {
                string currentFourDigitYear = Convert.ToString(dt.Year).Substring(2);
                string dayStr = Convert.ToString(dt.Day);
                if (dayStr.Length == 1)
                {
                    dayStr = "0" + dayStr;
                }
                Tuple<string, DateTime> contract = new Tuple<string, DateTime>(currency + " " + currentFourDigitYear + ourMonths[dt.Month - 1] + dayStr + SYM_EXT, dt);
                contracts.Add(contract);
            }
            return contracts;
        }
    }
}
