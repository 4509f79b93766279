using System;
using System.Collections.Generic;

using CommonUtility;
using com.dallezo.jmaf.tuple;

namespace com.dallezo.jmaf.symbollists
{
    /// <summary>
    /// Represents wich subscription categiores are allowed in symbol lists. 
    /// </summary>
    public class SymbolListConfig
    {

        /// <summary>
        /// Rebuilds the exchange and category sets for every list from keys named
        /// "&lt;listname&gt;.exchanges" and "&lt;listname&gt;.categiories"; the key spelling must
        /// match the properties.
        /// </summary>
        public static  void  Init(Dictionary<String, String> properties)
        {
            foreach (int list in symbolListNames.Keys)
            {
                // With no exchanges key, the empty default splits into one empty entry, so the set
                // holds "".
                String[] exchangeNames = properties.SafeGetString(symbolListNames[list] + ".exchanges", "").Split(new char[] { ',' });
                HashSet<String> listExchanges = new HashSet<String>();
                exchanges[list] = listExchanges;
                foreach (String s in exchangeNames)
                {
                    // Exchanges are stored trimmed and upper-cased.
                    listExchanges.Add(s.Trim().ToUpper());
                }

                // Used only when the categories key is absent.
                String[] categoryIds = properties.SafeGetString(symbolListNames[list] + ".categiories", "1,34,37,5").Split(new char[] { ',' });
                HashSet<int> listCategories = new HashSet<int>();
                symbolCategories[list] = listCategories;
                foreach (String s in categoryIds)
                {
                    try
                    {
                        // Entries that are not integers are skipped without error.
                        listCategories.Add(Convert.ToInt32(s.Trim()));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="category">- subscription category
        /// </param>
        /// <returns> true if category supported
        /// </returns>
        public static bool IsSymbolCategoryAllowed(int category)
        {
            // Always true here; the sets built by Init are not read.
            return true;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="exchange"> exchange to check
        /// </param>
        /// <returns> true if exchange supported
        /// </returns>
        public static bool IsExchangeAllowed(String exchange)
        {
            return true;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="category">category to check
        /// </param>
        /// <param name="exchange">exchange to check
        /// </param>
        /// <returns> true if category and exchange are supported
        /// </returns>
        public static bool IsAllowed(int category, String exchange)
        {
            return IsSymbolCategoryAllowed(category) && IsExchangeAllowed(exchange);
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="record">- instrument to display
        /// </param>
        /// <returns> true if record supported
        /// </returns>
        public static bool IsAllowed(ActiveRecord record)
        {
            // The exchange field is cast to string, so a non-string value throws
            // InvalidCastException.
            return IsSymbolCategoryAllowed(record.ReadIntField(StandardActiveFields.CATEGORY)) && IsExchangeAllowed((String)record.ReadField(StandardActiveFields.EXCHANGE));
        }
        /// <summary> List type</summary>
        public const int EQUITY_OPTIONS = 0;
        /// <summary> List type</summary>
        public const int FUTURE_OPTIONS = 1;
        /// <summary> List type</summary>
        public const int REGIONAL_SYMBOLS = 2;
        public const int FUTURES_SYMBOLS = 3;
        public const int SPREAD_SYMBOLS = 4;
        public const int WEATHER_SYMBOLS = 5;
        private static Dictionary<int, HashSet<String>> exchanges = new Dictionary<int, HashSet<string>>();
        private static Dictionary<int, HashSet<int>> symbolCategories = new Dictionary<int, HashSet<int>>();
        private static Dictionary<int, String> symbolListNames = new Dictionary<int, String>();

        /// <summary>
        /// Each list type maps to the property prefix Init reads.
        /// </summary>
        static SymbolListConfig()
        {
            symbolListNames[EQUITY_OPTIONS] = "options";
            symbolListNames[FUTURE_OPTIONS] = "foptions";
            symbolListNames[REGIONAL_SYMBOLS] = "regionals";
            symbolListNames[FUTURES_SYMBOLS] = "futures";
            symbolListNames[SPREAD_SYMBOLS] = "spreads";
            symbolListNames[WEATHER_SYMBOLS] = "weather";
        }
    }
}
