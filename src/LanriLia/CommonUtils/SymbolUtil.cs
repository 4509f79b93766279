/*
 * Sorts symbol strings into futures categories with regular expressions. Each Is predicate tests
 * one contract shape, told apart by the letter that starts the expiry code. GetFutureCategory
 * tries these tests in a fixed order and returns the code of the first match, or "M" when nothing
 * matches. No pattern is anchored, so a test passes when its shape appears anywhere in the string.
 */
using System;
using System.Text.RegularExpressions;
using com.dallezo.jmafkit.marketcenter;

namespace LanriLia.CommonUtils {

    public static class SymbolUtil {
        private static readonly string s2fPattern = "((\\w+\\.{0,1}\\w+\\s{0,1}[\\!\\w]+|\\w+)|(\\w+\\.\\w+))\\-(IEU|IUS|IPL|ING|IUSH|ICR)";
        private static string monthlyFuturePattern = @"[A-Za-z0-9\.]{1,} {1,}[FGHJKMNQUVXZ][0-9]{1,2}-[A-Za-z]{3,3}";
        private static string dailyFuturePattern = @"[^ ]*\s{1,}\d{1,4}[FGHJKMNQUVXZ]\d{1,2}(-[A-Za-z]{1,})?";
        private static string quarterlyFuturePattern = @"[A-Za-z0-9\.]{1,} {1,}Q(([1-4][0-9]{1,2})|([0-9]{1,4}\!))(-[A-Za-z]{1,})?";
        private static string weeklyFuturePattern = @"[A-Za-z0-9\.]{1,} {1,}W(([0-9]{1,2})|([0-9]{1,4}\!))(-[A-Za-z]{1,})?";
        private static string calendarFuturePattern = @"[A-Za-z0-9\.]{1,} {1,}C(([0-9]{1,2})|([0-9]{1,4}\!))(-[A-Za-z]{1,})?";
        private static string ignoredFuturePattern = @"[A-Za-z0-9\.]{1,} {1,}(SW|SR|GY|D)(([1-4][0-9]{1,2})|([0-9]{1,4}\!))(-[A-Za-z]{1,})?";
        
        private static readonly string idirPattern = "((\\w+\\.{0,1}\\w+\\s{0,1}[\\!\\w]+|\\w+)|(\\w+\\.\\w+))\\-(IDIR)";
        public static bool IsS2FSymbol(this String symbol){
            if(symbol == null){
                return false;
            }
            symbol = symbol.ToUpperInvariant(); // S2F API is not consistent with case so we need to ignore case
            return Regex.IsMatch(symbol, s2fPattern);
        }
        
         public static bool IsS2FMonthlyFuture(this String symbol) {
                if(!IsS2FSymbol(symbol)) return false;

                // Matches against the caller's original casing, because the upper-casing in
                // IsS2FSymbol changes only its own copy. The month letter must already be upper
                // case to match.
                return Regex.IsMatch(symbol, monthlyFuturePattern);
        }
        
        public static bool IsS2FDailyFuture(String symbol) {
                if(!IsS2FSymbol(symbol)) return false;
                return Regex.IsMatch(symbol, dailyFuturePattern);
        }
        
        /// <summary>
        /// Unlike the S2F checks, this method and the plain predicates below throw on a null
        /// symbol, because Regex.IsMatch rejects null input.
        /// </summary>
        public static bool IsDailyFuture(String symbol) {
            return Regex.IsMatch(symbol, dailyFuturePattern);
        }
        
        public static bool IsQuarterlyFuture(String symbol) {
           return Regex.IsMatch(symbol, quarterlyFuturePattern);
        }
        
        public static bool IsWeeklyFuture(String symbol) {
           return Regex.IsMatch(symbol, weeklyFuturePattern);
        }
        
        public static bool IsCalendarFuture(String symbol) {
           return Regex.IsMatch(symbol, calendarFuturePattern);
        }
        
        public static bool IsIgnoredFuture(String symbol) {
           return Regex.IsMatch(symbol, ignoredFuturePattern);
        }
        
        public static string GetFutureCategory(string symbolName)
        {
            if (Regex.IsMatch(symbolName, idirPattern))
                return "D";

            if(IsDailyFuture(symbolName))
                return "D";

            string quarterlyCode = ExtractQuarterlyFutureCode(symbolName);

            // A code counts only when it is absent (the '!' form) or three or five characters
            // long. For example, 'ES Q124-IUS' yields '124' and is quarterly, while 'ES Q1234'
            // yields '1234' and falls through to the later tests.
            if (IsQuarterlyFuture(symbolName) && (quarterlyCode == null || quarterlyCode.Length == 3 || quarterlyCode.Length == 5))
                return "Q";

            if(IsCalendarFuture(symbolName))
                return "Y";
			
            if(IsIgnoredFuture(symbolName))
                return "I";
            
            // This test sits after the ignored-pattern test and before the weekly one. So when
            // SupportsPerpetualFutures is true for a symbol without '!', the result is "I" even if
            // the symbol has a weekly shape.
            if (McSymbolListProvider.SupportsPerpetualFutures(symbolName) && !symbolName.Contains("!"))
                return "I";

            if(IsWeeklyFuture(symbolName))
                return "W";

            return "M";
        }

        private static string ExtractQuarterlyFutureCode(string symbol) {

            if(symbol.Contains("!"))
                return null; // ex.: S&P 500 Q!

            // Adding two to the first space's index skips the space and the letter Q. With no
            // space, IndexOf gives -1 and the start becomes 1.
            int codeStart = 2 + symbol.IndexOf(' ');
            // IndexOf throws when its start index is past the length, so such starts skip the
            // search. For example, 'AB ' gives start 4 and end 3, which yields an empty code that
            // is not quarterly.
            int codeEnd = codeStart <= symbol.Length ? symbol.IndexOf('-', codeStart) : -1;
            if(codeEnd == -1)
                codeEnd = symbol.Length;
            if(codeStart > codeEnd)
                return string.Empty;

            return symbol.Substring(codeStart, codeEnd - codeStart);
        }
    }
}
