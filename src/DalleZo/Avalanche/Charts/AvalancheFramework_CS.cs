/*
 * Converts futures symbols between short-year text (one or two year digits) and four-digit-year
 * text, and looks up contract expiry dates from a process-wide table read from ExpChains.tab.
 * FuturesSymbolReplacer matches quoted symbols with patterns for month-then-year, year-then-month,
 * LME and -1C layouts. It expands short years relative to the current year and asks
 * SymbolToExpDateMapper whether a contract has expired, in which case its four-digit year is kept.
 * SymbolToExpDateMapper finds its folder through ValsanixIniReader. SymbolDataSource is a
 * serializable chart data source that forwards a single symbol's series, field, format and name
 * queries to its kit's facets.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows.Forms;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using CommonUtility;
#pragma warning disable 0618
namespace DalleZo.Avalanche.Charts
{
    /// <summary>
    /// Static helpers only; every expiry decision goes through SymbolToExpDateMapper, so results
    /// follow the table as it is reloaded, and several also depend on the current clock.
    /// </summary>
    public class FuturesSymbolReplacer
    {
        #region Methods
        /// <summary>
        /// Builds the four-digit-year symbol, with the month letter before the year or, when
        /// invertedMY is set, after it. It returns that symbol's mapped expiry, else the 15th of
        /// the contract month. Example: prefix "XX", month 3, year 2031, not inverted gives key "XX
        /// H2031".
        /// </summary>
        public static System.DateTime GetExpDateFor(int contractYear, int expiryMonth, string prefix, string suffix, bool invertedMY)
        {
            // The month picks the letter at index month-1, so 3 gives 'H'; a month outside 1..12
            // throws IndexOutOfRangeException.
            char c = "FGHJKMNQUVXZ"[expiryMonth - 1];
            string symbol;
            if (invertedMY)
                symbol = prefix + " " + contractYear + c + suffix;
            else
                symbol = prefix + " " + c + contractYear + suffix;
            if (SymbolToExpDateMapper.HasExpDateFor(symbol))
                return SymbolToExpDateMapper.GetExpDateFor(symbol);
            return new System.DateTime(contractYear, expiryMonth, 15);
        }
        public static string GetSymbol(string symbol)
        {
            // Normalizing to four digits first means any accepted spelling of the same contract
            // comes out in the same form chosen by EncodeYear.
            return GetSymbolNameInAppropriateForm(GetSymbolNameAlwaysIn4DigitsForm(symbol));
        }
        /// <summary>
        /// Keeps expiries on or after notBefore, inclusive. Load sorts every chain, so the result
        /// is ascending; a root missing from the table gives an empty list.
        /// </summary>
        public static System.Collections.Generic.List<DateTime> GetExpDateChain(string root, DateTime notBefore)
        {
            System.Collections.Generic.List<System.DateTime> res = new System.Collections.Generic.List<DateTime>();
            System.Collections.Generic.List<ExpChainItem> items = SymbolToExpDateMapper.GetChainFor(root);
            // go through the chain in nearest expiration order
            foreach (ExpChainItem item in items)
                if (item.Expiration.CompareTo(notBefore) >= 0)
                    res.Add(item.Expiration);
            return res;
        }
        /// <summary>
        /// Returns chain symbols for root whose expiry lies between those of suffixFrom and
        /// suffixTo, both inclusive, each in the form EncodeYear picks. The suffixes are month-year
        /// text such as "H1" or, when starting with a digit, year-month text such as "1H".
        /// </summary>
        public static IList GetSymbolsInRange(string root, string suffixFrom, string suffixTo, string monthsRestriction)
        {
            // crack root string
            string div = root;
            string suff = "";
            // A root like "XX-LME" splits into div "XX" and suff "-LME"; without '-' the whole
            // root is div and suff stays empty.
            int suffIdx = root.IndexOf("-");
            if (suffIdx >= 0)
            {
                div = root.Substring(0, suffIdx);
                suff = root.Substring(suffIdx);
            }
            // calculate the period year and the month from and to
            string fsymb = GetSymbolNameAlwaysIn4DigitsForm(div + " " + suffixFrom + suff);
            string tsymb = GetSymbolNameAlwaysIn4DigitsForm(div + " " + suffixTo + suff);
            // The layout is read from suffixFrom alone, and suffixTo is parsed with the same
            // layout.
            bool invMY = char.IsDigit(suffixFrom, 0);
            // Cuts the text between "div " and suff, e.g. "H2031" from "XX H2031-LME".
            string dm = fsymb.Substring(div.Length + 1, fsymb.Length - div.Length - suff.Length - 1);
            string ds = tsymb.Substring(div.Length + 1, tsymb.Length - div.Length - suff.Length - 1);
            // extract year and month components
            string my = invMY ? dm.Substring(0, 4) : dm.Substring(1, 4);
            string ny = invMY ? ds.Substring(0, 4) : ds.Substring(1, 4);
            string mm = invMY ? dm.Substring(4, 1) : dm.Substring(0, 1);
            string nm = invMY ? ds.Substring(4, 1) : ds.Substring(0, 1);
            // monthFrom and monthTo get the four-digit years and daysplFrom and daysplTo the month
            // numbers 1..12; they are used only for the fallback dates below.
            int monthFrom = int.Parse(my);
            int monthTo = int.Parse(ny);
            int daysplFrom = "FGHJKMNQUVXZ".IndexOf(mm) + 1;
            int daysplTo = "FGHJKMNQUVXZ".IndexOf(nm) + 1;
            // now enumerate the chain
            System.Collections.Generic.List<ExpChainItem> items = SymbolToExpDateMapper.GetChainFor(root);
            // Each bound is the mapped expiry when known, else the 15th of the contract month.
            DateTime from = SymbolToExpDateMapper.HasExpDateFor(fsymb) ? SymbolToExpDateMapper.GetExpDateFor(fsymb) : new DateTime(monthFrom, daysplFrom, 15);
            DateTime to = SymbolToExpDateMapper.HasExpDateFor(tsymb) ? SymbolToExpDateMapper.GetExpDateFor(tsymb) : new DateTime(monthTo, daysplTo, 15);
            ArrayList res = new ArrayList();
            foreach (ExpChainItem item in items)
            {
                DateTime exp = item.Expiration;
                // Besides the date window, an item must match the four-digit from-symbol's length
                // and end with the same suffix, which drops chain members written in another
                // layout or with another suffix.
                if (exp >= from && exp <= to && item.Symbol.Length == fsymb.Length && item.Symbol.EndsWith(suff))
                {
                    // apply optional filtration
                    if (monthsRestriction != "")
                    {
                        // With a non-empty restriction, the item is kept only if its month-year
                        // text contains at least one restriction character; e.g. "HM" keeps H and
                        // M contracts.
                        string dp = item.Symbol.Substring(div.Length + 1, item.Symbol.Length - div.Length - suff.Length - 1);
                        bool ok = false;
                        foreach (char ch in monthsRestriction.ToCharArray())
                            if (dp.IndexOf(ch.ToString()) >= 0)
                            {
                                ok = true;
                                break;
                            }
                        if (!ok)
                            continue;
                    }
                    res.Add(GetSymbolNameInAppropriateForm(item.Symbol));
                }
            }
            return res;
        }
        /// <summary>
        /// Returns the expiry for a symbol in any accepted spelling, or DateTime.MinValue when the
        /// table has none. A quote pair is added unless the name already starts with one, because
        /// every pattern is anchored on quotes.
        /// </summary>
        public static System.DateTime GetExpDateFor(string symbolName)
        {
            string sn = (symbolName.StartsWith("'")) ? symbolName : "'" + symbolName + "'";
            string symbolNameWithoutQuotes = sn.Substring(1, sn.Length - 2);

            // doing LMExxx: need special treatment for months forward and then pull exp. date properly
            Match m = myRegexLMEForward.Match(sn);
            // A "'ROOT Mn-LME'" name resolves to today's date plus n months without any table
            // lookup; e.g. "XX M3-LME" gives three months from today.
            if (m.Success)
            {
                string root = m.Groups["root"].Value;
                string a = m.Groups["months"].Value;
                int vv = int.Parse(a);
                System.DateTime now = System.DateTime.Now;
                now = now.AddMonths(vv);
                return now.Date;
            }

            // The first matching pattern decides the layout: Inverted and LME put the year before
            // the month letter, Regular and 1C after it. The 1C pattern is needed because
            // Regular's suffix cannot contain digits.
            Regex[] regexes = { myRegexRegular, myRegexInverted, myRegexLME, myRegex1C };
            foreach (Regex r in regexes)
            {
                Match match = r.Match(sn);
                if (match.Success)
                {
                    // The short year is expanded to four digits whether or not the contract has
                    // expired; the quotes are then stripped to form the table key.
                    string matchedString = EvalFromActiveToExpiredAlways(match, r != myRegexRegular && r != myRegex1C);
                    return GetExpDateForInternal(matchedString.Substring(1, matchedString.Length - 2));
                }
            }
            // Names that no pattern matches, including four-digit forms, are looked up exactly as
            // given.
            return GetExpDateForInternal(symbolNameWithoutQuotes);
        }
        /// <summary>
        /// Four-digit LME names carrying a day after the month letter get their date from the
        /// name's own year, letter and day, but only when the table knows the symbol; otherwise
        /// MinValue. Any other name gets the table value or MinValue.
        /// </summary>
        private static System.DateTime GetExpDateForInternal(string symbolNameWithoutQuotes)
        {
            string sn = "'" + symbolNameWithoutQuotes + "'";
            Match m = myRegexLME4DigitYear.Match(sn);
            if (m.Success)
            {
                // now handle the 4 digit format
                string y = m.Groups["year"].Value;
                string c = m.Groups["month"].Value;
                string nd = m.Groups["day"].Value;
                if (SymbolToExpDateMapper.HasExpDateFor(symbolNameWithoutQuotes))
                {
                    // Example: "XX 2031H19-LME" gives year 2031, month 3, day 19.
                    return new System.DateTime(int.Parse(y), ("FGHJKMNQUVXZ".IndexOf(c) + 1), int.Parse(nd));
                }

                return DateTime.MinValue;
            }
            if (SymbolToExpDateMapper.HasExpDateFor(symbolNameWithoutQuotes))
            {
                return SymbolToExpDateMapper.GetExpDateFor(symbolNameWithoutQuotes);
            }

            return DateTime.MinValue;

        }
        /// <summary>
        /// Encodes the contract year in 1, 2 or 4 digits preferring active symbols
        /// </summary>
        public static string EncodeYear(int contractYear, int expiryMonth, string prefix, string suffix, bool invertedMY)
        {
            // For 2031: yearText "2031", oneDigitYear "1", twoDigitYear "31".
            System.DateTime now = System.DateTime.Now;
            string yearText = contractYear.ToString();
            string oneDigitYear = yearText.Substring(yearText.Length - 1);
            string twoDigitYear = yearText.Substring(yearText.Length - 2);
            char c = "FGHJKMNQUVXZ"[expiryMonth - 1];
            string symbol;
            if (invertedMY)
                symbol = prefix + " " + contractYear + c + suffix;
            else
                symbol = prefix + " " + c + contractYear + suffix;
            // A table entry decides by its expiry. Past expiry keeps all four digits; otherwise
            // years from 2018 on get two digits and earlier years one.
            if (SymbolToExpDateMapper.HasExpDateFor(symbol))
            {
                System.DateTime expDate = SymbolToExpDateMapper.GetExpDateFor(symbol);
                if (IsAfterExpiryDate(now, expDate))
                    return yearText;
                return (contractYear >= 2018) ? twoDigitYear : oneDigitYear;
            }
            // Without a table entry, years from 2018 on always get two digits. Earlier years get
            // one digit while the contract month is not before the current month, and four digits
            // after that.
            if (contractYear >= 2018)
                return twoDigitYear;
            if (contractYear > now.Year || (contractYear == now.Year && expiryMonth >= now.Month))
                return oneDigitYear;
            return yearText;
        }
        /// <summary>
        /// Rewrites every quoted short-year symbol inside an expression, passing Regular, then
        /// Inverted, then LME. Expired contracts get four-digit years, active ones stay as written,
        /// and text outside matches is untouched.
        /// </summary>
        public static string ExpireExpression(string expression)
        {
            return ReplaceLME(ReplaceInverted(ReplaceRegular(expression)));
        }
        #region Helper methods
        private static string ReplaceRegular(string expr)
        {
            return myRegexRegular.Replace(expr, EvalRegular);
        }
        private static string ReplaceInverted(string expr)
        {
            return myRegexInverted.Replace(expr, EvalInverted);
        }
        private static string ReplaceLME(string expr)
        {
            return myRegexLME.Replace(expr, EvalLME);
        }
        private static string EvalRegular(Match match)
        {
            string val = match.Value;
            // Only the closing quote is dropped so the suffix checks can use EndsWith; a match
            // ending in any listed suffix is returned unchanged.
            if (val.EndsWith("'"))
                val = val.Substring(0, val.Length - 1).Trim();
            // filter out FOREX ish symbols like EUR/GBP FX, BARCAP SYM etc by
            // checking for trailing ones
            if (val.EndsWith("-FX") || val.EndsWith("-BA") || val.EndsWith("-LME") || val.EndsWith("-PX") || val.EndsWith("-GB")
                || val.EndsWith("-CL") || val.EndsWith("-CE"))
                return match.Value;
            return EvalFromActiveToActiveOrExpired(match, false);
        }
        private static string EvalInverted(Match match)
        {
            string val = match.Value;
            if (val.EndsWith("'"))
                val = val.Substring(0, val.Length - 1).Trim();
            // here prefilter too
            if (!ESignalSymbolNameSegmenter.IsRevMYSymbol(val, false))
                return match.Value;
            return EvalFromActiveToActiveOrExpired(match, true);
        }
        private static string EvalLME(Match match)
        {
            // No extra check is made here; the pattern itself requires the -LME suffix.
            return EvalFromActiveToActiveOrExpired(match, true);
        }
        /// <summary>
        /// Returns the unquoted four-digit name; a name no short-year pattern matches, such as one
        /// already in four-digit form, comes back unquoted and otherwise unchanged.
        /// </summary>
        private static string GetSymbolNameAlwaysIn4DigitsForm(string symbolName)
        {
            string sn = (symbolName.StartsWith("'")) ? symbolName : "'" + symbolName + "'";
            string symbolNameWithoutQuotes = sn.Substring(1, sn.Length - 2);
            Regex[] regexes = { myRegexRegular, myRegexInverted, myRegexLME, myRegex1C };
            foreach (Regex r in regexes)
            {
                Match match = r.Match(sn);
                if (match.Success)
                {
                    string matchedString = EvalFromActiveToExpiredAlways(match, r != myRegexRegular && r != myRegex1C);
                    return matchedString.Substring(1, matchedString.Length - 2);
                }
            }

            return symbolNameWithoutQuotes;
        }
        /// <summary>
        /// Matches only four-digit names and returns them unquoted, with the year re-encoded by
        /// EncodeYear. Input that matches no full pattern reaches Param.Check(false) and is
        /// returned unquoted.
        /// </summary>
        private static string GetSymbolNameInAppropriateForm(string symbolName)
        {
            string sn = (symbolName.StartsWith("'")) ? symbolName : "'" + symbolName + "'";
            string symbolNameWithoutQuotes = sn.Substring(1, sn.Length - 2);
            Regex[] regexes = { myRegexRegularFull, myRegexInvertedFull, myRegexLMEFull, myRegex1CFull };
            foreach (Regex r in regexes)
            {
                Match match = r.Match(sn);
                if (match.Success)
                    return EvalFromExpiredToActiveOrExpired(match, r != myRegexRegularFull && r != myRegex1CFull);
            }
            Param.Check(false);
            return symbolNameWithoutQuotes;
        }
        /// <summary>
        /// Rebuilds the quoted symbol with a four-digit year whether or not the contract has
        /// expired; only the year group is replaced, while prefix, month and suffix keep their
        /// matched text.
        /// </summary>
        private static string EvalFromActiveToExpiredAlways(Match match, bool invertedMY)
        {
            string y = match.Groups["year"].Value;
            string month = match.Groups["month"].Value;
            int tmonth = "FGHJKMNQUVXZ".IndexOf(month) + 1;
            Param.Check(y.Length == 1 || y.Length == 2);
            // eval the new year, since this one is active - convert to 4 digits
            System.DateTime now = System.DateTime.Now;
            string currentYearText = now.Year.ToString();
            string currentYearDigits = currentYearText.Substring(currentYearText.Length - y.Length);
            // mul is 10 for one digit and 100 for two; cdecade is the current year with that many
            // digits dropped, e.g. 203 or 20 for 2031.
            int mul = (y.Length == 2) ? 100 : 10;
            int cdecade = now.Year / mul;
            // When the digits sort before the current year's trailing digits, one more decade or
            // century is added. With now.Year 2031: "5" gives 2035, "0" gives 2040, "31" gives
            // 2031 and "29" gives 2129.
            int fullYear = int.Parse(y) + (cdecade * mul) + ((y.CompareTo(currentYearDigits) < 0) ? mul : 0);
            if (invertedMY)
                return match.Result("'${prefix} " + fullYear.ToString() + "${month}${suffix}'");
            return match.Result("'${prefix} ${month}" + fullYear.ToString() + "${suffix}'");
        }
        /// <summary>
        /// Returns the four-digit form if the contract has expired, otherwise the short form it
        /// came in with.
        /// </summary>
        private static string EvalFromActiveToActiveOrExpired(Match match, bool invertedMY)
        {
            string y = match.Groups["year"].Value;
            string month = match.Groups["month"].Value;
            int tmonth = "FGHJKMNQUVXZ".IndexOf(month) + 1;
            Param.Check(y.Length == 1 || y.Length == 2);
            // eval the new year, since this one is active - convert to 4 digits
            System.DateTime now = System.DateTime.Now;
            string currentYearText = now.Year.ToString();
            string currentYearDigits = currentYearText.Substring(currentYearText.Length - y.Length);
            int mul = (y.Length == 2) ? 100 : 10;
            int cdecade = now.Year / mul;
            int fullYear = int.Parse(y) + (cdecade * mul) + ((y.CompareTo(currentYearDigits) < 0) ? mul : 0);
            // fullYearSymbol is the unquoted table key, and the two quoted strings are the
            // possible results. With a table entry, the four-digit form is returned only after
            // IsAfterExpiryDate. Without one, a year before the current year, or the current year
            // with an earlier month, counts as expired.
            string fullYearSymbol;
            string quotedFullYearSymbol;
            string quotedSymbolAsWritten;
            if (invertedMY)
            {
                fullYearSymbol = match.Result("${prefix} " + fullYear.ToString() + "${month}${suffix}");
                quotedFullYearSymbol = match.Result("'${prefix} " + fullYear.ToString() + "${month}${suffix}'");
                quotedSymbolAsWritten = match.Result("'${prefix} ${year}${month}${suffix}'");
            } else {
                fullYearSymbol = match.Result("${prefix} ${month}" + fullYear.ToString() + "${suffix}");
                quotedFullYearSymbol = match.Result("'${prefix} ${month}" + fullYear.ToString() + "${suffix}'");
                quotedSymbolAsWritten = match.Result("'${prefix} ${month}${year}${suffix}'");
            }
            // determine if front month expired yet
            if (SymbolToExpDateMapper.HasExpDateFor(fullYearSymbol))
            {
                DateTime dt = SymbolToExpDateMapper.GetExpDateFor(fullYearSymbol);
                if (IsAfterExpiryDate(now, dt))
                    return quotedFullYearSymbol;
                return quotedSymbolAsWritten;
            }
            // if expired - use the 4 digit year
            if ((fullYear < System.DateTime.Now.Year) || (fullYear == now.Year && tmonth < now.Month))
                return quotedFullYearSymbol;
            // keep as it is - since the year is active
            return quotedSymbolAsWritten;
        }
        /// <summary>
        /// Parses the four-digit year and month letter and asks EncodeYear for the year text; the
        /// result is unquoted and keeps the match's layout.
        /// </summary>
        private static string EvalFromExpiredToActiveOrExpired(Match match, bool invertedMY)
        {
            string y = match.Groups["year"].Value;
            string month = match.Groups["month"].Value;
            string prefix = match.Groups["prefix"].Value;
            string suffix = match.Groups["suffix"].Value;
            int tmonth = "FGHJKMNQUVXZ".IndexOf(month) + 1;
            int year = int.Parse(y);
            string newYear = EncodeYear(year, tmonth, prefix, suffix, invertedMY);
            if (invertedMY)
                return match.Result("${prefix} " + newYear + "${month}${suffix}");
            return match.Result("${prefix} ${month}" + newYear + "${suffix}");
        }

        /// <summary>
        /// A contract counts as expired only once now is strictly later than 06:00 on the day after
        /// the expiry date. That moment is passed through Time.UTCToLocal before it is compared
        /// with the local now; e.g. expiry on the 19th means after the 20th at 06:00.
        /// </summary>
        private static bool IsAfterExpiryDate(System.DateTime now, DateTime expDate)
        {
            System.DateTime dt = expDate.AddDays(1).AddHours(6);
            System.DateTime dtt = DalleZo.Utility.Time.UTCToLocal(dt);
            return now.CompareTo(dtt) > 0;
        }

        /// <summary>
        /// After Time.LocalToUTC, six hours are subtracted and only the date is kept, matching the
        /// six-hour offset used by IsAfterExpiryDate; e.g. 05:00 UTC on the 20th gives the 19th.
        /// </summary>
        public static System.DateTime TranslateDateTimeToReferenceTime(System.DateTime now)
        {
            System.DateTime utcnow = DalleZo.Utility.Time.LocalToUTC(now);
            return utcnow.Subtract(System.TimeSpan.FromHours(6)).Date;
        }

        public static System.DateTime TranslateNowToReferenceTime()
        {
            return TranslateDateTimeToReferenceTime(System.DateTime.Now);
        }
        #endregion
        #endregion
        #region Private data
        /// <summary>
        /// Short-year patterns over a fully quoted symbol: a quote-free prefix, a space, then one
        /// of the twelve month letters and a one- or two-digit year. Regular and 1C put the letter
        /// first, Inverted and LME the year first. Regular and Inverted suffixes exclude digits and
        /// quotes, LME suffixes must end in -LME, and 1C needs exactly "-1C".
        /// </summary>
        private static Regex myRegexRegular = new Regex("'(?<prefix>[^']+) (?<month>[FGHJKMNQUVXZ])(?<year>[0-9][0-9]?)(?<suffix>[^'0-9]*)'");
        private static Regex myRegexInverted = new Regex("'(?<prefix>[^']+) (?<year>[0-9][0-9]?)(?<month>[FGHJKMNQUVXZ])(?<suffix>[^'0-9]*)'");
        private static Regex myRegexLME = new Regex("'(?<prefix>[^']+) (?<year>[0-9][0-9]?)(?<month>[FGHJKMNQUVXZ])(?<suffix>[^'-]*-LME)'");
        private static Regex myRegex1C = new Regex("'(?<prefix>[^']+) (?<month>[FGHJKMNQUVXZ])(?<year>[0-9][0-9]?)(?<suffix>-1C)'");
        /// <summary>
        /// Matches "'ROOT Mn-LME'" where n is one or more digits.
        /// </summary>
        private static Regex myRegexLMEForward = new Regex("'(?<root>[^']+) M(?<months>[0-9]+)-LME'");
        /// <summary>
        /// Four-digit-year LME names with a day number between the month letter and the -LME
        /// suffix.
        /// </summary>
        private static Regex myRegexLME4DigitYear = new Regex("'(?<prefix>[^']+) (?<year>[0-9][0-9][0-9][0-9])(?<month>[FGHJKMNQUVXZ])(?<day>[0-9]+)(?<suffix>[^'0-9]*-LME)'");
        /// <summary>
        /// Full-form counterparts of the short patterns that require exactly four year digits;
        /// GetSymbolNameInAppropriateForm uses them.
        /// </summary>
        private static Regex myRegexRegularFull = new Regex("'(?<prefix>[^']+) (?<month>[FGHJKMNQUVXZ])(?<year>[0-9][0-9][0-9][0-9])(?<suffix>[^'0-9]*)'");
        private static Regex myRegexInvertedFull = new Regex("'(?<prefix>[^']+) (?<year>[0-9][0-9][0-9][0-9])(?<month>[FGHJKMNQUVXZ])(?<suffix>[^'0-9]*)'");
        private static Regex myRegexLMEFull = new Regex("'(?<prefix>[^']+) (?<year>[0-9][0-9][0-9][0-9])(?<month>[FGHJKMNQUVXZ])(?<suffix>[^'-]*-LME)'");
        private static Regex myRegex1CFull = new Regex("'(?<prefix>[^']+) (?<month>[FGHJKMNQUVXZ])(?<year>[0-9][0-9][0-9][0-9])(?<suffix>-1C)'");
        #endregion
    }
    /// <summary>
    /// Reads keys from the [valsanix] section of valsanix.ini. A relative file name makes
    /// GetPrivateProfileString look in the Windows directory.
    /// </summary>
    public class ValsanixIniReader
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        private static extern int GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, byte[] returnedString, int nSize, string lpFileName);
        /// <summary>
        /// Read again from the ini file on every access; nothing is cached.
        /// </summary>
        public static string FilePath { get { return Read("FilePath"); } }
        public static string Read(string key)
        {
            // At most 255 characters fit the 256-byte buffer, and a missing key yields the empty
            // default. The bytes are decoded as UTF-8 and the zero padding is removed before
            // trimming.
            byte[] buffer = new byte[256];
            GetPrivateProfileString("valsanix", key, "", buffer, buffer.Length, "valsanix.ini");
            string s = Encoding.UTF8.GetString(buffer);
            return s.Replace("\0", "").Trim();
        }
    }
    /// <summary>
    /// Serialization stores only the symbol text, so the kit and the time-series properties must be
    /// supplied again through the deserialization context.
    /// </summary>
    [Serializable]
    public class SymbolDataSource : DalleZo.Utility.RefCountedImpl, ChartDataSource, DalleZo.Avalanche.TimeSeriesSuite.FieldCollection, System.Runtime.Serialization.ISerializable
    {
        public SymbolDataSource(DalleZo.Avalanche.KitSupport.Kit kit, SymbolName symbol, DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesProperties properties)
        {
            myKit = kit;
            mySymbol = symbol;
            myTimeSeriesProperties = properties;
        }
        /// <summary>
        /// StreamingContext.Context must be an IDictionary. It holds the TimeSeriesProperties under
        /// its type's Name string and the Kit under the Kit Type object itself. Another context
        /// type throws InvalidCastException.
        /// </summary>
        public SymbolDataSource(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(0)
        {
            mySymbol = new SymbolName(info.GetString("mySymbol"));
            System.Collections.IDictionary d = (System.Collections.IDictionary)context.Context;
            myTimeSeriesProperties = ((DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesProperties)(d[typeof(DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesProperties).Name]));
            myKit = (DalleZo.Avalanche.KitSupport.Kit)d[typeof(DalleZo.Avalanche.KitSupport.Kit)];
        }
        /// <summary>
        /// Every listed display kind returns the symbol text; Individual and any unlisted kind
        /// return an empty string.
        /// </summary>
        public string GetName(KindOfName kind)
        {
            switch (kind)
            {
                case KindOfName.ShortAsEntered:
                case KindOfName.LongAsEntered:
                case KindOfName.ShortAsDisplayed:
                case KindOfName.Common:
                case KindOfName.LongAsDisplayed:
                    return mySymbol.Value;
                case KindOfName.Individual:
                    return "";
            }
            return "";
        }
        public bool IsAggregationSpecific()
        {
            return false;
        }
        public bool IsWithDefaultField()
        {
            return true;
        }
        public bool DependsOn(ChartDataSource chartDataSource)
        {
            // Only this same instance counts, compared by reference.
            return chartDataSource == this;
        }
        /// <summary>
        /// No extended info is offered; both overloads return null.
        /// </summary>
        public ExtendedTimeSeriesInfoAtTime GetExtendedTimeSeriesInfoAtTime(DateTime d)
        {
            return null;
        }
        public ExtendedTimeSeriesInfoAtTime GetExtendedTimeSeriesInfoAtTime(DateTime d1, DateTime d, DateTime d2)
        {
            return null;
        }
        public bool TimeSeriesHasFirstTime
        {
            get
            {
                return false;
            }
        }

        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            info.AddValue("mySymbol", mySymbol.ToString());
        }
        /// <summary>
        /// The kit must implement TimeSeriesFacet and SymbolInfoFacet, or this cast and those below
        /// throw InvalidCastException. Each call asks the kit anew; nothing is cached here.
        /// </summary>
        public DalleZo.Avalanche.TimeSeriesSuite.TimeSeries GetTimeSeries()
        {
            return ((DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesFacet)myKit).GetTimeSeriesFor(mySymbol, myTimeSeriesProperties);
        }
        public LiveFormatDef GetFormatDef()
        {
            return ((SymbolInfoFacet)myKit).GetFormatDefFor(mySymbol);
        }
        public ErgonomicName GetErgonomicName()
        {
            return ((SymbolInfoFacet)myKit).GetErgonomicNameFor(mySymbol);
        }
        public TimeZoneOffset GetTimeZoneOffset()
        {
            return ((SymbolInfoFacet)myKit).GetTimeZoneOffsetFor(mySymbol);
        }
        public DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesField[] Fields
        {
            get
            {
                return ((DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesFacet)myKit).GetFieldsFor(mySymbol, myTimeSeriesProperties);
            }
        }
        public DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesField DefaultField
        {
            get
            {
                return ((DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesFacet)myKit).GetDefaultFieldFor(mySymbol, myTimeSeriesProperties);
            }
        }

        // DalleZo.Utility.RefCounted
        protected override void dispose()
        {
        }
        #region Private data
        private DalleZo.Avalanche.KitSupport.Kit myKit;
        private SymbolName mySymbol;
        private DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesProperties myTimeSeriesProperties;
        #endregion
    }
    /// <summary>
    /// Pairs a chain symbol with its expiry. Ordering compares expiry only, so List.Sort leaves
    /// entries with equal dates in unspecified order.
    /// </summary>
    internal class ExpChainItem : IComparable<ExpChainItem>
    {
        public readonly string Symbol;
        public readonly System.DateTime Expiration;
        public ExpChainItem(string symbol, System.DateTime expiration)
        {
            Symbol = symbol;
            Expiration = expiration;
        }
        public int CompareTo(ExpChainItem e)
        {
            return System.DateTime.Compare(Expiration, e.Expiration);
        }
    }
    /// <summary>
    /// Holds a process-wide map of symbol to expiry and root to sorted chain, taken from
    /// ExpChains.tab in the folder named by valsanix.ini. The map is reloaded when the file's write
    /// time advances.
    /// </summary>
    internal class SymbolToExpDateMapper
    {
        #region Methods
        public static bool HasExpDateFor(string symbol)
        {
            EnsureMapLoadedAndValid();
            return ourMap.ContainsKey(symbol);
        }
        /// <summary>
        /// Unknown symbols yield MinValue, so the callers above pair this with HasExpDateFor to
        /// tell a missing entry from a real date.
        /// </summary>
        public static System.DateTime GetExpDateFor(string symbol)
        {
            EnsureMapLoadedAndValid();
            if (!ourMap.ContainsKey(symbol))
                return DateTime.MinValue;
            return ourMap[symbol];
        }
        /// <summary>
        /// Returns the stored list itself, not a copy, or a new empty list for an unknown root.
        /// </summary>
        public static System.Collections.Generic.List<ExpChainItem> GetChainFor(string root)
        {
            EnsureMapLoadedAndValid();
            if (!ourChainMap.ContainsKey(root))
                return new System.Collections.Generic.List<ExpChainItem>();
            return ourChainMap[root];
        }
        #endregion
        #region Helper methods
        /// <summary>
        /// The path is rebuilt from ValsanixIniReader on every call. The first call creates the
        /// maps even when the file is absent, leaving them empty. Later, a missing file keeps
        /// whatever was loaded before.
        /// </summary>
        private static void EnsureMapLoadedAndValid()
        {
            if (ourMap == null)
            {
                ourMap = new System.Collections.Generic.Dictionary<string, DateTime>();
                ourChainMap = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<ExpChainItem>>();
                string path = Path.Combine(ValsanixIniReader.FilePath, "ExpChains.tab");
                if (File.Exists(path))
                {
                    ourLoadedFileTime = File.GetLastWriteTimeUtc(path);
                    Load(path);
                }
            }
            else
            {
                string path = Path.Combine(ValsanixIniReader.FilePath, "ExpChains.tab");
                if (File.Exists(path))
                {
                    DateTime fileTime = File.GetLastWriteTimeUtc(path);
                    if (fileTime > ourLoadedFileTime)
                    {
                        ourLoadedFileTime = fileTime;
                        // Both maps are cleared before reloading so entries dropped from the file
                        // disappear.
                        ourMap.Clear();
                        ourChainMap.Clear();
                        Load(path);
                    }
                }
            }
        }
        /// <summary>
        /// Each line holds a symbol, a tab, then month/day/year, and the whole line is uppercased,
        /// so keys are upper case. Example: "XX H2031-LME\t3/19/2031" maps that symbol to 19 March
        /// 2031 and adds it to chain "XX-LME".
        /// </summary>
        private static void Load(string path)
        {
            // Any exception, such as a malformed number, ends loading silently; entries read
            // before it stay, and the chains are then left unsorted.
            try
            {
                StreamReader sr = new StreamReader(path);
                try
                {
                    while (true)
                    {
                        string line = sr.ReadLine();
                        if (line == null)
                            break;
                        line = line.Trim().ToUpper(CultureInfo.InvariantCulture);
                        int j = line.IndexOf('\t');
                        if (j >= 0)
                        {
                            string l = line.Substring(0, j).Trim();
                            string r = line.Substring(j + 1).Trim();
                            string[] ss = r.Split(new char[] { '/' });
                            // Lines without a tab or without exactly three date parts are skipped.
                            // A repeated symbol overwrites its map entry but is added to its chain
                            // again.
                            if (ss.Length == 3)
                            {
                                DateTime date = new DateTime(int.Parse(ss[2].Trim()), int.Parse(ss[0].Trim()), int.Parse(ss[1].Trim()));
                                ourMap[l] = date;
                                int n = l.IndexOf(' ');
                                if (n >= 0)
                                {
                                    string left = l.Substring(0, n).Trim();
                                    // The chain key is the text before the first space plus the
                                    // part from the last '-' (or, failing that, the last '=')
                                    // onward. For example, "XX H2031" gives "XX" and "XX 31H-LME"
                                    // gives "XX-LME".
                                    int k = l.LastIndexOf('-');
                                    if (k == -1)
                                        k = l.LastIndexOf('=');
                                    if (k > 0)
                                        left += l.Substring(k).Trim();
                                    System.Collections.Generic.List<ExpChainItem> list = ourChainMap.ContainsKey(left) ? ourChainMap[left] : null;
                                    if (list == null)
                                    {
                                        list = new System.Collections.Generic.List<ExpChainItem>();
                                        ourChainMap[left] = list;
                                    }
                                    list.Add(new ExpChainItem(l, date));
                                }
                            }
                        }
                    }
                    // Sorting after every line is read makes each chain ascending by expiry, which
                    // GetExpDateChain and GetSymbolsInRange iterate in order.
                    foreach (string key in ourChainMap.Keys)
                    {
                        System.Collections.Generic.List<ExpChainItem> list = ourChainMap[key];
                        list.Sort();
                    }
                }
                finally
                {
                    sr.Close();
                }
            }
            catch
            { /* do nothing */
            }
        }
        #endregion
        #region Private data
        /// <summary>
        /// Symbol to expiry and chain key to sorted items; both stay null until the first lookup.
        /// </summary>
        static System.Collections.Generic.Dictionary<string, DateTime> ourMap;
        static System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<ExpChainItem>> ourChainMap;
        #endregion
        /// <summary>
        /// Write time of the last load; it stays MinValue until a file has been loaded.
        /// </summary>
        private static DateTime ourLoadedFileTime = DateTime.MinValue;
    }
}
