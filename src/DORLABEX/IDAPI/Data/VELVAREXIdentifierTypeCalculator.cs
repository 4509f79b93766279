namespace DORLABEX.IDAPI.Data
{
    using System.Linq;
    using System.Text.RegularExpressions;

    using DORLABEX.Base.Enums;

    /// <summary>
    /// Works out the identifier kind from its shape and, where there is one, its check digit.
    /// </summary>
    public class IDAPIIdentifierTypeCalculator
    {
        /// <summary>
        /// Should be the first two characters from the ISO 3166 one country codes: 2 upper case letters.
        /// Shold be the next 9 characters that are the NSIN (national securities identifying number): upper case letters or digits.
        /// Should be a check digit for a total of 12 characters.
        /// </summary>
        private static Regex ourISINRegex;

        /// <summary>
        /// Should be 8 characters in total: upper case letters or digits.
        /// </summary>
        private static Regex ourCUSIP8Regex;

        /// <summary>
        /// Should be 9 characters in total: upper case letters or digits.
        /// The first 8 characters are CUSIP, and the last character is a checksum.
        /// </summary>
        private static Regex ourCUSIP9Regex;

        /// <summary>
        /// Should be 12 characters in total: first 2 characters are upper case letters, followed by "G" and 8 more characters (no vowels),
        /// and the last character for checksum.
        /// E.g. BBG003310KC0
        /// </summary>
        private static Regex ourFIGIRegex;

        /// <summary>
        /// Example of the RTS tickers: 111,G0A3B0NVPND:GB00B473TR82
        /// CCC,IT000000000:SSSSSSSSSSSS
        /// CCC = RTS source id of 3 digits or more.
        /// IT123456789 = ticker of 2 characters or more.
        /// SSSSSSSSSSSS = symbol of 2 characters or more.
        /// </summary>
        private static Regex ourRTSRegex;

        /// <summary>
        /// Used to check the SEDOL check digit.  MUST NOT contain AEIOU.
        /// </summary>
        private static Regex ourConsonantsRegex;

        private static string ourISINRegexString;
        private static string ourCUSIP8RegexString;
        private static string ourCUSIP9RegexString;
        private static string ourFIGIRegexString;
        private static string ourRTSRegexString;
        private static string ourConsonantsRegexString;

        static IDAPIIdentifierTypeCalculator()
        {
            ourISINRegexString = @"^([A-Z]{2})([0-9A-Z]{9})([0-9]{1})$";
            ourCUSIP8RegexString = @"^[A-Z0-9]{8}$";
            ourCUSIP9RegexString = @"^[A-Z0-9]{8}[0-9]$";
            // Rejects the prefixes BS, BM, GG, GB, GH, KY and VG. The third character must be G,
            // then come 8 characters that are neither vowels nor underscore, then a digit. For
            // example, BBG003310KC0 passes.
            ourFIGIRegexString = @"^(?!B[SM]|G[GBH]|KY|VG)([A-Z]{2})G((?=[^AEIOU_])\w){8}\d$";
            // Matches the source,ticker:symbol form. The pattern is not anchored at
            // the end, so any text may follow the match.
            ourRTSRegexString = @"^[0-9]{3,},[0-9A-Z]{2,}:[0-9A-Z]{2,}";
            // Matches any vowel of either case, so a match means the text contains a vowel.
            ourConsonantsRegexString = "[AEIOUaeiou]+";

            ourISINRegex = new Regex(ourISINRegexString, RegexOptions.Compiled);
            ourCUSIP8Regex = new Regex(ourCUSIP8RegexString, RegexOptions.Compiled);
            ourCUSIP9Regex = new Regex(ourCUSIP9RegexString, RegexOptions.Compiled);
            ourFIGIRegex = new Regex(ourFIGIRegexString, RegexOptions.Compiled);
            ourRTSRegex = new Regex(ourRTSRegexString, RegexOptions.Compiled);
            ourConsonantsRegex = new Regex(ourConsonantsRegexString, RegexOptions.Compiled);
        }

        /// <summary>
        /// Checks the identifier type for the requested identifier string (which might contain auto app tokens - asterix etc)
        /// </summary>
        public static EIdentifierType CheckIdentifierType(string identifier)
        {
            if (string.IsNullOrWhiteSpace(identifier))
            {
                return EIdentifierType.Unknown;
            }

            // RTS is tested first, so an RTS match wins even when trailing text holds a space or
            // another AutoApp separator.
            if (isRTS(identifier))
            {
                return EIdentifierType.RTSTICKER;
            }

            /* Auto application */
            if (identifier.IndexOfAny(new char[] { '-', '_', ' ', ';' }) >= 0)
            {
                // Any of -, _, space or ; marks an auto application token string, and the checksum
                // tests are skipped; it is typed ICECONNECTSYMBOL.
                return EIdentifierType.ICECONNECTSYMBOL;
            }

            // FIGI is tried before ISIN. Both are 12 characters with a two-letter prefix, so a
            // string that passes both is reported as FIGI.
            if (isFIGI(identifier))
            {
                return EIdentifierType.FIGI;
            }

            if (isISIN(identifier))
            {
                return EIdentifierType.ISIN;
            }

            if (isCUSIP(identifier))
            {
                return EIdentifierType.CUSIP;
            }

            if (isSEDOL(identifier))
            {
                return EIdentifierType.SEDOL;
            }

            // Anything that fails every check falls back to ICECONNECTSYMBOL, as auto application tokens do.
            return EIdentifierType.ICECONNECTSYMBOL;
        }

        private static bool isRTS(string identifier)
        {
            return ourRTSRegex.IsMatch(identifier);
        }

        private static bool isFIGI(string identifier)
        {
            if (!ourFIGIRegex.IsMatch(identifier))
            {
                return false;
            }
            // The whole identifier must be vowel-free, including the prefix.
            if (ourConsonantsRegex.IsMatch(identifier))
            {
                return false;
            }
            var checksum = SecuritiesValidation.CalculateChecksum(identifier.Substring(0, 11), true);
            var checkdigit = identifier.Last() - '0';
            return checksum == checkdigit;
        }

        private static bool isISIN(string identifier)
        {
            if (!ourISINRegex.IsMatch(identifier))
            {
                return false;
            }
            var checksum = SecuritiesValidation.CalculateChecksum(identifier.Substring(0, 11), false);
            // The ISIN pattern guarantees the last character is a digit, so this gives its value
            // from 0 to 9.
            var checkdigit = identifier.Last() - '0';
            return checksum == checkdigit;
        }

        private static bool isCUSIP(string identifier)
        {
            if (identifier.Length == 9)
            {
                if (!ourCUSIP9Regex.IsMatch(identifier))
                {
                    return false;
                }
            }
            else if (identifier.Length == 8)
            {
                // An 8-character CUSIP has no check digit, so only the pattern is tested.
                return ourCUSIP8Regex.IsMatch(identifier);
            }
            else
            {
                return false;
            }
            /* We have the CUSIP9 pattern here, so check the checksum */
            var checksum = SecuritiesValidation.CalculateChecksum(identifier.Substring(0, 8), true, true);
            // Reached only for 9 characters that matched the CUSIP9 pattern. The first 8 feed the
            // checksum.
            var checkdigit = identifier.Last() - '0';
            return checksum == checkdigit;
        }

        private static bool isSEDOL(string identifier)
        {
            // Only the length is tested here. The first six characters go to SedolChecksum
            // together with the vowel pattern.
            if (identifier.Length != 7)
            {
                return false;
            }
            var checksum = SecuritiesValidation.SedolChecksum(identifier.Substring(0, 6), ourConsonantsRegex);
            var checkdigit = identifier.Last() - '0';
            return checksum == checkdigit;
        }
    }
}
