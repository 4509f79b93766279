using System.Text;
using System.Text.RegularExpressions;

namespace DORLABEX.IDAPI.Data
{
    /// <summary>
    /// Check digits of security identifiers (modulus 10 "double add double").
    /// </summary>
    public static class SecuritiesValidation
    {
        /// <summary>
        /// byCharacter: each character counts with its own value (digits 0-9, letters A=10 ... Z=35) and
        /// every second one from the left is doubled, as for CUSIP and FIGI. Otherwise letters are first
        /// written out as their two-digit values and the digit string is doubled from the right, as for ISIN.
        /// cusipSymbols lets '*', '@' and '#' count 36, 37 and 38.
        /// </summary>
        public static int CalculateChecksum(string payload, bool byCharacter, bool cusipSymbols = false)
        {
            int sum = 0;
            if (byCharacter)
            {
                for (int i = 0; i < payload.Length; i++)
                {
                    int v = valueOf(payload[i], cusipSymbols);
                    if (i % 2 == 1)
                        v *= 2;
                    sum += v / 10 + v % 10;
                }
            }
            else
            {
                var digits = new StringBuilder();
                foreach (char c in payload)
                    digits.Append(valueOf(c, cusipSymbols));
                for (int i = digits.Length - 1, n = 0; i >= 0; i--, n++)
                {
                    int v = digits[i] - '0';
                    if (n % 2 == 0)
                        v *= 2;
                    sum += v / 10 + v % 10;
                }
            }
            return (10 - sum % 10) % 10;
        }

        /// <summary>
        /// SEDOL check digit of the first six characters (weights 1, 3, 1, 7, 3, 9); -1 when the
        /// characters match the excluded (vowel) pattern.
        /// </summary>
        public static int SedolChecksum(string payload, Regex excluded)
        {
            if (excluded != null && excluded.IsMatch(payload))
                return -1;

            int[] weights = { 1, 3, 1, 7, 3, 9 };
            int sum = 0;
            for (int i = 0; i < payload.Length && i < weights.Length; i++)
                sum += valueOf(payload[i], false) * weights[i];
            return (10 - sum % 10) % 10;
        }

        private static int valueOf(char c, bool cusipSymbols)
        {
            c = char.ToUpperInvariant(c);
            if (c >= '0' && c <= '9')
                return c - '0';
            if (c >= 'A' && c <= 'Z')
                return c - 'A' + 10;
            if (cusipSymbols)
            {
                switch (c)
                {
                    case '*': return 36;
                    case '@': return 37;
                    case '#': return 38;
                }
            }
            return 0;
        }
    }
}
