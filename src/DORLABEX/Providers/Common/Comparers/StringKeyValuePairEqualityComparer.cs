using System;
using System.Collections.Generic;

namespace DORLABEX.Providers.Common.Comparers
{
    /// <summary>
    /// Treats two key-value pairs as equal when their keys match, ignoring case; the values are
    /// not compared.
    /// </summary>
    public sealed class StringKeyValuePairEqualityComparer<T> : IEqualityComparer<KeyValuePair<string, T>>
    {
        public static StringKeyValuePairEqualityComparer<T> Instance { get; } = new StringKeyValuePairEqualityComparer<T>();

        private StringKeyValuePairEqualityComparer()
        {
        }

        public bool Equals(KeyValuePair<string, T> x, KeyValuePair<string, T> y)
        {
            return StringComparer.OrdinalIgnoreCase.Equals(x.Key, y.Key);
        }

        public int GetHashCode(KeyValuePair<string, T> obj)
        {
            return obj.Key == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(obj.Key);
        }
    }
}
