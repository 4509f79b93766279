/*
 * Recognizes currency codes with a two-character prefix, ignoring case: only E: and M: count as
 * IDFX, while GetPlainCurrencyCode also strips S: and returns the rest uppercased.
 */
using System;

namespace CommonUtility
{
    public class IDFX
    {
        public static bool IsIDFXCurrency(string curr)
        {
            curr = curr.ToUpperInvariant();
            return curr.StartsWith("E:") || curr.StartsWith("M:");
        }

        public static string GetPlainCurrencyCode(string curr)
        {
            curr = curr.ToUpperInvariant();
            if (curr.StartsWith("S:") || curr.StartsWith("E:") || curr.StartsWith("M:"))
                return curr.Substring(2);
            else 
                return curr;
        }

    }
}
