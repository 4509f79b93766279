using System;
using System.Collections.Generic;

namespace DORLABEX.Providers.Common.Comparers
{
    /// <summary>
    /// Comparer built from a comparison function; two items are equal when it returns 0. The
    /// function gives no hash, so every item hashes alike and equality decides.
    /// </summary>
    public sealed class GenericComparer<T> : IComparer<T>, IEqualityComparer<T>
    {
        private readonly Func<T, T, int> _compare;

        public GenericComparer(Func<T, T, int> compare)
        {
            _compare = compare;
        }

        public int Compare(T x, T y) => _compare(x, y);

        public bool Equals(T x, T y) => _compare(x, y) == 0;

        public int GetHashCode(T obj) => 0;
    }
}
