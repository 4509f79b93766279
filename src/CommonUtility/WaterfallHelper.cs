/*
 * String helpers for waterfall formulas: extracting text between markers, turning an "X-Y" numeric
 * range into a ">=X&&<=Y" condition, and packing a separator-delimited list into chunks bounded by
 * the cell character limit.
 */
using System.Text.RegularExpressions;
using System.Globalization;
using System.Linq;
using System.Collections.Generic;

namespace CommonUtility
{
    public static class WaterfallHelper
    {
        /// <summary>
        /// Returns a string by excluding the left side the keyword maching the start parameter and the right side matching the end parameter.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public static string ExtractBetween(string text, string start, string end)
        {
            // Example: with text "a[bc]d", start "[" and end "]", index 1 becomes 2 and the end
            // index is 4, so the result is "bc". A missing start means 0, and a missing or earlier
            // end means the text's end.
            var contentStart = text.IndexOf(start);
            contentStart = (contentStart == -1) ? 0 : contentStart + start.Length;
            var contentEnd = text.LastIndexOf(end);
            if (contentEnd < contentStart)
                contentEnd = text.Length;
            int endPos = contentEnd - contentStart;
            return text.Substring(contentStart, endPos);
        }

        /// <summary>
        /// Converts input X-Y to >=X&&<=Y if needed.
        /// </summary>
        /// <param name="input">X-Y range string</param>
        /// <returns>Converted string or original input string if no conversion is desired</returns>
        public static string ConvertInputRange(string input)
        {
            string from = string.Empty, to = string.Empty;
            double fromValue, toValue;
            // "1 - 5" becomes ">=1&&<=5"; values are reformatted in the current culture, and input
            // that does not match the range pattern comes back unchanged.
            if (WaterfallRange(input, ref from, ref to) && double.TryParse(from, out fromValue) && double.TryParse(to, out toValue))
            {
                return string.Format(">={0}&&<={1}", fromValue, toValue);
            }
            else
            {
                return input;
            }
        }

        public static string[] ParseLongList(string input, char separator = ';')
        {
            var result = new List<string>();
            List<string> items = input.Split(separator).ToList();
            string chunk = "";
            for (int i = 0;i < items.Count; ++i)
            {
                var item = items[i];
                // Flushes before adding an item that would push the chunk past the limit; the
                // chunk carries a leading separator. With 100-character items, two fit (202), a
                // third would give 303, so "a;b" is emitted and a new chunk starts.
                if (chunk.Length + item.Length + 1 > myMaxCellCharacters)
                {
                    result.Add(chunk.Trim(separator));
                    chunk = "";
                }
                
                chunk += separator + item;
            }
            result.Add(chunk.Trim(separator));

            return result.ToArray();
        }

        private static bool WaterfallRange(string input, ref string from, ref string to)
        {
            // Each number is an optional minus, then 0 or digits without a leading zero, then an
            // optional fraction using the current culture's escaped decimal separator; "01-5"
            // fails.
            var regex = new Regex($@"^\s*(?<From>(-?)(0|([1-9][0-9]*))(\{CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator}[0-9]+)?)\s*-\s*(?<To>(-?)(0|([1-9][0-9]*))(\{CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator}[0-9]+)?)\s*$");
            var match = regex.Match(input.Trim());
            if (match.Success)
            {
                from = match.Groups["From"].Value;
                to = match.Groups["To"].Value;
                return true;
            }
            return false;
        }

        #region private fields
        private static int myMaxCellCharacters = 256;

        #endregion
    }
}
