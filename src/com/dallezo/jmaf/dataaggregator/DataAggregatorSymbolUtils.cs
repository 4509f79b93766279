/*
 * Defines the text format shared by aggregated-data symbols. It provides the regexes that
 * recognise AGG@alias[Source=name|criteria], the builder for SOURCE=...|... query text and the
 * server-side symbol name. It also escapes ',' and ';' inside criteria values.
 * DataAggregatorSymbol parses and rebuilds symbols with these helpers, and
 * DataAggregatorSymbolQuery calls DecodeValue after splitting criteria on those separators.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using com.dallezo.jmafkit.marketcenter;
using com.dallezo.jmafkit.marketcenter.flexdatadictionary;

namespace com.dallezo.jmaf.dataaggregator
{
    public class DataAggregatorSymbolUtils
    {
        /// <summary>
        /// The source group is lazy, so it ends at the first '|'; for AGG@A[Source=S|X=1|Y=2] the
        /// groups are A, S and X=1|Y=2.
        /// </summary>
        private const string symbolRegex = "^AGG@(.+)\\[Source=(.+?)\\|(.+)\\]$";

        /// <summary>
        /// Same pattern, also allowing a leading double quote and single quote and matching
        /// trailing ones, as when the symbol arrives wrapped in quotes.
        /// </summary>
        private static readonly string symbolExcelRegex = "^\"?'?AGG@(.+)\\[Source=(.+?)\\|(.+)\\]'?\"?$";

        private static readonly Regex pattern = new Regex(symbolRegex, RegexOptions.Compiled | RegexOptions.IgnoreCase);
        private static readonly Regex patternSymbolExcelRegex = new Regex(symbolExcelRegex, RegexOptions.Compiled | RegexOptions.IgnoreCase);

        private static readonly string[] ourEncodingCandidates = { ",", ";" };

        public static string SymbolRegex
        {
            get { return symbolRegex; }
        }

        public static Regex SymbolPattern
        {
            get { return pattern; }
        }

        public static bool IsDataAggregatorSymbol(string symbol)
        {
            return pattern.IsMatch(symbol);
        }

        public static bool IsDataAggregatorSymbolFromExcel(string symbol)
        {
            return patternSymbolExcelRegex.IsMatch(symbol);
        }

        public static string GenerateQuery(dictionary.DataAggregatorSourceDefinition source, string criteria)
        {
            if (source != null) {
                return GenerateQuery(source.name, criteria);
            }
            return null;
        }

        public static string GenerateQuery(string source, string criteria)
        {
            // Both parts are uppercased: source trades and criteria price>5 give
            // SOURCE=TRADES|PRICE>5; a null, empty or whitespace part yields null.
            if (!string.IsNullOrWhiteSpace(source) && !string.IsNullOrWhiteSpace(criteria)) {
                return "SOURCE=" + source.ToUpper() + "|" + criteria.ToUpper();
            }
            return null;
        }

        public static string GenerateServerSymbol(string symbol)
        {
            var userName = McSession.SessionProperties["auth.username"];
            // Dashes in the user name become underscores, so a-b becomes a_b.
            userName = userName.Replace("-", "_");
            // Drops the first symbol.Length characters of the processed symbol, keeping what was
            // appended after it; a shorter result makes Substring throw.
            var rootSymbol = FlexDictionaryManager.Instance.AdditionalSymbolProcessing(symbol).Substring(symbol.Length);
            string symbolHash;
            // The hash is 32 lowercase hex digits of the MD5 of the symbol's UTF-8 bytes, so equal
            // symbols map to the same server symbol for a given user.
            using (var md5 = MD5.Create()) {
                symbolHash = BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(symbol))).Replace("-", "").ToLowerInvariant();
            }
            return "AGG@" + symbolHash + ":" + userName + rootSymbol;
        }

        public static string EncodeValue(string value)
        {
            var str = value;
            foreach (var t in ourEncodingCandidates) {
                try {
                    // UrlEncode turns ',' into %2C and ';' into %3B, so 1,5 becomes 1%2C5 and
                    // survives the splitting on those characters in
                    // DataAggregatorSymbolQuery.Decode.
                    str = str.Replace(t, System.Net.WebUtility.UrlEncode(t));
                }
                catch (Exception ex) {
                    Console.Write(ex.StackTrace);
                }
            }
            return str;
        }

        public static string DecodeValue(string value)
        {
            var str = value;
            try {
                // Reverses EncodeValue once splitting is done; UrlDecode also turns '+' into a
                // space, and any exception is swallowed so the input comes back unchanged.
                str = System.Net.WebUtility.UrlDecode(value);
            }
            catch (System.Exception) {
            }
            return str;
        }
    }
}
