/*
 * Compares characters case-insensitively by upper-casing both sides, and hashes the upper-cased
 * character so that 'a' and 'A' land in the same HashSet bucket.
 */
using System.Collections.Generic;

namespace DORTANEX.FuturesChainGenerator
{
    internal class CharEqualityComparer : IEqualityComparer<char>
    {
        public static CharEqualityComparer Instance { get; } = new CharEqualityComparer();

        private CharEqualityComparer()
        {

        }

        public bool Equals(char x, char y)
        {
            return char.ToUpper(x) == char.ToUpper(y);
        }

        public int GetHashCode(char obj)
        {
            return char.ToUpper(obj).GetHashCode();
        }
    }
}
