/*
 * Sorting helpers that first resolve the comparer through CoreUtil.ResolveComparer, which takes
 * the comparer by ref and reports whether a usable one was found. IsSorted scans a raw pointer
 * span for an out-of-order neighbour. BinarySearch searches an indexed array view and returns
 * either the match position or the insertion point.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace CU.Core.Mem
{
    public static class MemSort
    {
        private static bool ResolveComparer<T>(ref IComparer<T> comparer)
        {
            return CoreUtil.ResolveComparer(ref comparer);
        }
        
        private static bool ResolveEqualityComparer<T>(ref IEqualityComparer<T> comparer)
        {
            return CoreUtil.ResolveEqualityComparer(ref comparer);
        }
        
        /// <summary>
        /// Ranges with zero or one item count as sorted. A comparer that can't be resolved gives
        /// false.
        /// </summary>
        public static unsafe bool IsSorted<T>(T* ptrBegin, T* ptrEnd, IComparer<T> comparer = default) where T : unmanaged
        {
            if (!ResolveComparer(ref comparer))
                return false;

            // Equal neighbours are allowed, so the order only needs to be non-decreasing.
            for (T* p = ptrBegin + 1; p < ptrEnd; p++)
            {
                if (comparer.Compare(*(p - 1), *p) > 0)
                    return false;
            }

            return true;
        }
        
        public static BinarySearchResult BinarySearch<T>(ICoreArrayViewT<T> arr, T value, IComparer<T> comparer = default)
        {
            if (!CoreUtil.ResolveComparer(ref comparer))
                return BinarySearchResult.Error;

            int begin = 0;
            int end = arr.Count - 1;

            while (begin <= end)
            {
                // Search bounds are inclusive. For [1,3,5] and value 4: mid 1 gives begin 2; mid 2
                // gives end 1; the loop stops.
                int mid = (begin + end) / 2;
                int cmp = comparer.Compare(value, arr.GetAt(mid));

                if (cmp == 0)
                    return new BinarySearchResult(mid, isEq: true);

                if (cmp < 0)
                    end = mid - 1;
                else
                    begin = mid + 1;
            }
            
            // No match: begin is the insertion point that keeps the array sorted, 2 in the example
            // above.
            return new BinarySearchResult(begin, isEq: false);
        }
    }
}
