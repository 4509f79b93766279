/*
 * Extension helpers that swap separator characters for placeholder tokens and back, split long
 * text into Excel string-concatenation pieces, and trim a bracketed suffix from AGG@ symbols.
 * Escaping and unescaping walk one shared pair table in its listed order.
 */
using System;
using System.Collections.Generic;

namespace CommonUtility
{
    public static class StringUtility
    {
        static TupleList<string, string> ourPairs = new TupleList<string, string>
        {
            { ";", "__SC__" },
            { ",", "__CM__" },
            { "|", "__PP__" },
        };
        static TupleList<string, string> ourPairsNoPipes = new TupleList<string, string>
        {
            { ";", "__SC__" },
            { ",", "__CM__" },
        };

        public static string EscapePunctuation(this string s)
        {
            foreach (var pair in ourPairs)
            {
                s = s.Replace(pair.Item1, pair.Item2);
            }
            return s;
        }

        public static string EscapePunctuationNoPipes(this string s)
        {
            foreach (var pair in ourPairsNoPipes)
            {
                s = s.Replace(pair.Item1, pair.Item2);
            }
            return s;
        }

        /// <summary>
        /// Uses the full table, so it also restores '|' from __PP__. Text that already held a token
        /// such as __SC__ before escaping comes back as ';', so the round trip is exact only when
        /// the input holds no tokens.
        /// </summary>
        public static string UnescapePunctuation(this string s)
        {
            foreach (var pair in ourPairs)
            {
                s = s.Replace(pair.Item2, pair.Item1);
            }
            return s;
        }

        /// <summary>
        /// Inserts "&amp;" after every 200 characters. For example, a 450-character string becomes
        /// pieces of 200, 200 and 50 joined by it, and a string of 200 or fewer comes back
        /// unchanged.
        /// </summary>
        public static string BreakLongExcelString(this string s)
        {
            const int MAX = 200;
            var res = string.Empty;
            while (s.Length > MAX)
            {
                res += s.Substring(0, MAX) + "\"&\"";
                s = s.Substring(MAX);
            }
            res += s;
            return res;
        }

        /// <summary>
        /// Applies to AGG@ symbols in any case whose first '[' is past index 0, and returns the
        /// text before that '['. For example, AGG@X[1] gives AGG@X.
        /// </summary>
        public static string ShortSymbol(this string s)
        {
            if (s.StartsWith("AGG@", StringComparison.InvariantCultureIgnoreCase) && s.IndexOf('[') > 0)
                return s.Substring(0, s.IndexOf('['));
            return s;
        }
    }

    class TupleList<T1, T2> : List<Tuple<T1, T2>>
    {
        public void Add(T1 item, T2 item2)
        {
            Add(new Tuple<T1, T2>(item, item2));
        }
    }

}
