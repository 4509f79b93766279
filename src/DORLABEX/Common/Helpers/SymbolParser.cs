using System;

namespace DORLABEX.Common.Helpers
{
    /// <summary>
    /// Splits symbol text of the form "[%]ROOT N![-SUFFIX][;PART]": a futures chain is named by its
    /// root and a chain index counted from 1 ("%ES 2!" is the second contract of ES); text after
    /// '!' is the dash suffix and text after ';' a further part. A symbol without '!' is no chain:
    /// its root is the whole symbol and its chain index 0.
    /// </summary>
    public static class SymbolParser
    {
        public static void Parse(string symbol, out string root, out int chainIndex, out string semicolonSuffix)
        {
            ParseChain(symbol, out root, out chainIndex, out _, out semicolonSuffix, true);
        }

        public static void ParseChain(string symbol, out string root, out int chainIndex)
        {
            ParseChain(symbol, out root, out chainIndex, out _, out _, true);
        }

        /// <param name="keepDash">false drops the leading '-' of the dash suffix.</param>
        public static void ParseChain(string symbol, out string root, out int chainIndex, out string dashSuffix, out string semicolonSuffix, bool keepDash)
        {
            string s = (symbol ?? string.Empty).Trim();

            semicolonSuffix = null;
            int semi = s.IndexOf(';');
            if (semi >= 0)
            {
                semicolonSuffix = s.Substring(semi + 1);
                s = s.Substring(0, semi).Trim();
            }

            if (s.StartsWith("%", StringComparison.Ordinal))
                s = s.Substring(1).TrimStart();

            int bang = s.IndexOf('!');
            if (bang < 0)
            {
                root = s;
                chainIndex = 0;
                dashSuffix = null;
                return;
            }

            dashSuffix = s.Substring(bang + 1).Trim();
            if (!keepDash && dashSuffix.StartsWith("-", StringComparison.Ordinal))
                dashSuffix = dashSuffix.Substring(1);

            // The chain index is the run of digits just before '!'; without one the front contract
            // (1) is meant.
            string head = s.Substring(0, bang).TrimEnd();
            int digits = head.Length;
            while (digits > 0 && char.IsDigit(head[digits - 1]))
                digits--;

            chainIndex = digits < head.Length ? int.Parse(head.Substring(digits)) : 1;
            root = head.Substring(0, digits).Trim();
        }
    }
}
