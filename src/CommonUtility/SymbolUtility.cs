/*
 * Classifies symbol strings as weather-forecast symbols by the model name after their last hyphen,
 * or as autolist entries by matching a fixed regular expression.
 */
using System;
using System.Text.RegularExpressions;

namespace CommonUtility
{
    public class SymbolUtility
    {
        public static bool IsWeatherForecastSymbol(string symbol)
        {
            var wecathorModelTypes = new[] { "gfs", "gefs", "ece", "ecm", "ecex" };
            if (string.IsNullOrWhiteSpace(symbol))
            {
                return false;
            }
            symbol = symbol.Trim().ToLowerInvariant();
            var lastIndexOf = symbol.LastIndexOf('-');
            if (lastIndexOf < 0)
            {
                return false;
            }

            // This is the text after the last '-'. For example, "x-gfs" yields gfs and matches,
            // while "x-gfs-1" yields 1 and does not.
            var weatherlastIndex = symbol.Substring(lastIndexOf + 1);
            return Array.IndexOf(wecathorModelTypes, weatherlastIndex) >= 0;
        }

        static string weatherAutoList = @"^([A-Za-z0-9_.]{1,}) {1,}((?i)mr|fdd|fdh|fcd)!((?i)_\d\dz){0,}-((?i)gfs|gefs|ece|ecm)( {1,}([0-9]{0,})-([0-9]{0,})){0,}$";
        public static bool IsWeatherForecastAutolist(string symbol)
        {
            return Regex.IsMatch(symbol, weatherAutoList);
        }
    }
}
