using System;
using System.Collections.Generic;
using System.Linq;

namespace CommonUtility
{
    public static class StringExtension
    {
        /// <summary>
        /// Convert a String to its hex representation
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns></returns>
        public static string StringToHex(this string input)
        {
            var sb = "";
            if (string.IsNullOrEmpty(input))
            {
                return string.Empty;
            }

            foreach (var o in input.ToCharArray())
            {
                var charCode = Convert.ToInt32(o);
                var hex = string.Format("{0:X}", charCode);
                sb += hex + " ";
            }
            return sb.Trim();
        }

        /// <summary>
        /// Convert a Hex string to String representation
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns></returns>
        public static string HexToString(this string input)
        {
            var sb = "";
            input = input.Trim();
            if (string.IsNullOrEmpty(input))
            {
                return string.Empty;
            }

            var splits = input.Split(' ');
            foreach (var str in splits)
            {
                var number = Convert.ToInt32(str, 16);
                // Each value becomes one UTF-16 char.
                var c = (char)number;
                sb += c.ToString();
            }
            return sb;
        }
        /// <summary>
        /// Need to get this from local since previous code used an annoying non constant count
        /// </summary>
        public static string ToCscreenCountString(this int input)
        {
            return $"Count: {input}";
        }

        /// <summary>
        /// "Count: 7" gives 7. A missing prefix or an unparsable number gives 0.
        /// </summary>
        public static int FromCscreenCountString(this string input)
        {
            input = input.Trim();
            if (!input.StartsWith("Count: "))
            {
                return 0;
            }
            input = input.Replace("Count: ", "");

            if (!int.TryParse(input, out var result))
            {
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// Drops only the milliseconds and keeps the Kind as Unspecified. Example: 10:15:30.789
        /// becomes 10:15:30.000.
        /// </summary>
        public static DateTime TrimMilliseconds(this DateTime dt)
        {
            return new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second, 0);
        }

        /// <summary>
        /// Converts a display, '|' joined, string to a List of strings. For use in time and date based currency definitions.
        /// </summary>
        public static List<string> DisplayToList(this string input)
        {
            // Empty segments are kept: "a||b" gives three items, one of them empty.
            return input.Split(new string[] { "|" }, System.StringSplitOptions.None).ToList();
        }
    }
}
