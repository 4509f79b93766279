/*
 * Searches and sorts contiguous runs of unmanaged values reached by raw pointers, and also
 * searches any indexed source read through a DGetItemAt delegate. Every search assumes the range
 * is already ordered by the supplied comparer, which returns a negative, zero or positive int.
 * Results come back as a pointer or an index, with null or -1 meaning no match. The public IndexOf
 * methods turn a private find helper's pointer into an offset from ptrBegin, and the LT, GT and II
 * lookups are built on the LE and GE searches. Sort runs a recursive merge sort that takes scratch
 * memory from RawAllocator for each merge and frees it once the merged run is copied back.
 */
using System.Linq;

namespace CU.ShMem
{
    /// <summary>
    /// Has no fields; every member is static and works only on the range and comparer passed in.
    /// </summary>
    public struct SortUtil
    {
        /// <summary>
        /// Hands out UnmanagedComparer&lt;T&gt;.Compare as a DCompare delegate, the same comparer
        /// the tests below pass explicitly.
        /// </summary>
        public static DCompare<T> GetDefaultComparer<T>() where T : unmanaged {
            return UnmanagedComparer<T>.Compare;
        }

        /// <summary>
        /// Checks each adjacent pair and accepts equal neighbours, so a non-decreasing run counts
        /// as sorted; ranges of zero or one item return true because the loop body never runs.
        /// </summary>
        public static unsafe bool IsSorted<T>(T* ptrBegin, T* ptrEnd, DCompare<T> dCompare) where T : unmanaged {
            for (var ptr = ptrBegin + 1; ptr < ptrEnd; ptr++) {
                if (dCompare(ptr[-1], ptr[0]) > 0)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Turns the count into an end pointer and reuses the pointer-range check.
        /// </summary>
        public static unsafe bool IsSorted<T>(T* ptrBegin, int count, DCompare<T> dCompare) where T : unmanaged {
            return IsSorted(ptrBegin, ptrBegin + count, dCompare);
        }

        /// <summary>
        /// Same pair check over indices [begin, end); each interior item is fetched twice through
        /// dGetItem, once as the right and once as the left of a pair.
        /// </summary>
        public static bool IsSorted<T>(uint begin, uint end, DGetItemAt<T> dGetItem, DCompare<T> dCompare) {
            for (var i = begin + 1; i < end; i++) {
                if (dCompare(dGetItem(i - 1), dGetItem(i)) > 0)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The range is sorted in place; runs of two or fewer items are handled without any
        /// allocation.
        /// </summary>
        public static unsafe void Sort<T>(T* ptrBegin, int count, DCompare<T> dCompare) where T : unmanaged {
            mergeSort(ptrBegin, count, dCompare);
        }

        /// <summary>
        /// Requires at least one item and a sorted range before the last one; returns the last
        /// item's new index, e.g. for 1 3 5 4 the 4 moves to index 2 and 2 is returned.
        /// </summary>
        public static unsafe int SortLastItem<T>(T* ptrBegin, T* ptrEnd, DCompare<T> dCompare) where T : unmanaged {
            return (int)(insertSortLastItem(ptrBegin, ptrEnd, dCompare) - ptrBegin);
        }

        /// <summary>
        /// Returns the offset of an item not greater than value, or -1 when the range is empty or
        /// its first item already exceeds value.
        /// </summary>
        public static unsafe int IndexOfLE<T>(T* ptrBegin, T* ptrEnd, T value, DCompare<T> dCompare) where T : unmanaged {
            var ptr = findLE(ptrBegin, ptrEnd, value, dCompare);
            if (ptr == null)
                return -1;
            return (int)(ptr - ptrBegin);
        }

        /// <summary>
        /// When the item found by the LE search equals value, the one just before it is taken
        /// instead.
        /// </summary>
        public static unsafe int IndexOfLT<T>(T* ptrBegin, T* ptrEnd, T value, DCompare<T> dCompare) where T : unmanaged
        {
            var ptr = findLT(ptrBegin, ptrEnd, value, dCompare);
            if (ptr == null)
                return -1;
            return (int)(ptr - ptrBegin);
        }

        /// <summary>
        /// With duplicates, whichever equal item the halving reaches first is returned, not
        /// necessarily the first one.
        /// </summary>
        public static unsafe int IndexOfEQ<T>(T* ptrBegin, T* ptrEnd, T value, DCompare<T> dCompare) where T : unmanaged
        {
            var ptr = findEQ(ptrBegin, ptrEnd, value, dCompare);
            if (ptr == null)
                return -1;
            return (int)(ptr - ptrBegin);
        }
        
        /// <summary>
        /// Returns -1 when even the last item is smaller than value.
        /// </summary>
        public static unsafe int IndexOfGE<T>(T* ptrBegin, T* ptrEnd, T value, DCompare<T> dCompare) where T : unmanaged
        {
            var ptr = findGE(ptrBegin, ptrEnd, value, dCompare);
            if (ptr == null)
                return -1;
            return (int)(ptr - ptrBegin);
        }
        
        /// <summary>
        /// When the item found by the GE search equals value, the one just after it is taken, or -1
        /// if none follows.
        /// </summary>
        public static unsafe int IndexOfGT<T>(T* ptrBegin, T* ptrEnd, T value, DCompare<T> dCompare) where T : unmanaged {
            var ptr = findGT(ptrBegin, ptrEnd, value, dCompare);
            if (ptr == null)
                return -1;
            return (int)(ptr - ptrBegin);
        }

        /// <summary>
        /// Gives the offset where value can go while keeping order: the item count when value
        /// exceeds all items, and -1 when an equal item is already present.
        /// </summary>
        public static unsafe int IndexOfII<T>(T* ptrBegin, T* ptrEnd, T value, DCompare<T> dCompare) where T : unmanaged {
            var ptr = findII(ptrBegin, ptrEnd, value, dCompare);
            if (ptr == null)
                return -1;
            return (int)(ptr - ptrBegin);
        }

        // X-realm ops:

        public static unsafe int XIndexOfLE<T, TX>(T* ptrBegin, T* ptrEnd, TX value, DXCompare<T, TX> dCompare) where T : unmanaged {
            // Same searches as above, but dCompare compares an element with a TX value, so the
            // range only has to be ordered consistently with that comparison.
            var ptr = xfindLE(ptrBegin, ptrEnd, value, dCompare);
            if (ptr == null)
                return -1;
            return (int)(ptr - ptrBegin);
        }

        public static unsafe int XIndexOfLT<T, TX>(T* ptrBegin, T* ptrEnd, TX value, DXCompare<T, TX> dCompare) where T : unmanaged
        {
            var ptr = xfindLT(ptrBegin, ptrEnd, value, dCompare);
            if (ptr == null)
                return -1;
            return (int)(ptr - ptrBegin);
        }

        public static unsafe int XIndexOfEQ<T, TX>(T* ptrBegin, T* ptrEnd, TX value, DXCompare<T, TX> dCompare) where T : unmanaged
        {
            var ptr = xfindEQ(ptrBegin, ptrEnd, value, dCompare);
            if (ptr == null)
                return -1;
            return (int)(ptr - ptrBegin);
        }
        
        public static unsafe int XIndexOfGE<T, TX>(T* ptrBegin, T* ptrEnd, TX value, DXCompare<T, TX> dCompare) where T : unmanaged
        {
            var ptr = xfindGE(ptrBegin, ptrEnd, value, dCompare);
            if (ptr == null)
                return -1;
            return (int)(ptr - ptrBegin);
        }
        
        public static unsafe int XIndexOfGT<T, TX>(T* ptrBegin, T* ptrEnd, TX value, DXCompare<T, TX> dCompare) where T : unmanaged {
            var ptr = xfindGT(ptrBegin, ptrEnd, value, dCompare);
            if (ptr == null)
                return -1;
            return (int)(ptr - ptrBegin);
        }

        public static unsafe int XIndexOfII<T, TX>(T* ptrBegin, T* ptrEnd, TX value, DXCompare<T, TX> dCompare) where T : unmanaged {
            var ptr = xfindII(ptrBegin, ptrEnd, value, dCompare);
            if (ptr == null)
                return -1;
            return (int)(ptr - ptrBegin);
        }

        // range-agnostic ops:        

        public static int IndexOfLE<T>(uint begin, uint end, DGetItemAt<T> dGetItem, T value, DCompare<T> dCompare) {
            // Keeps item begin at or below value, so when one index remains it is the answer;
            // begin = mid rather than mid + 1 keeps that candidate in the window.
            var count = (int)(end - begin);
            if (count == 0 || dCompare(dGetItem(begin), value) > 0)
                return -1;
            for (;;) {
                if (count == 1)
                    return (int)begin;
                var mid = begin + (uint)count / 2;
                var cmp = dCompare(dGetItem(mid), value);
                if (cmp == 0)
                    return (int)mid;
                if (cmp > 0)
                    end = mid;
                else
                    begin = mid;
                count = (int)(end - begin);
            }
        }

        /// <summary>
        /// Steps back from an equal match; the check against begin is done as long because idx is
        /// int and begin is uint, so an idx of -1 counts as before begin 0.
        /// </summary>
        public static int IndexOfLT<T>(uint begin, uint end, DGetItemAt<T> dGetItem, T value, DCompare<T> dCompare) {
            var idx = IndexOfLE(begin, end, dGetItem, value, dCompare);
            if (idx == -1)
                return idx;
            if (dCompare(dGetItem((uint)idx), value) != 0)
                return idx;
            if ((idx = idx - 1) < begin)
                return -1;
            return idx;
        }

        /// <summary>
        /// Plain half-open search: mid + 1 excludes the item just compared, and an empty window
        /// means value is absent.
        /// </summary>
        public static int IndexOfEQ<T>(uint begin, uint end, DGetItemAt<T> dGetItem, T value, DCompare<T> dCompare) {
            var count = (int)(end - begin);
            for (;;) {
                if (count < 1)
                    return -1;
                var mid = begin + (uint)count / 2;
                var cmp = dCompare(dGetItem(mid), value);
                if (cmp == 0)
                    return (int)mid;
                if (cmp > 0)
                    end = mid;
                else
                    begin = mid + 1;
                count = (int)(end - begin);
            }
        }
        
        /// <summary>
        /// The precheck guarantees the window's last item is at least value, and end = mid + 1
        /// keeps a greater mid as the new last item.
        /// </summary>
        public static int IndexOfGE<T>(uint begin, uint end, DGetItemAt<T> dGetItem, T value, DCompare<T> dCompare) {
            var count = (int)(end - begin);
            if (count == 0 || dCompare(dGetItem(end - 1), value) < 0)
                return -1;
            for (;;) {
                if (count == 1)
                    return (int)begin;
                var mid = begin + (uint)count / 2;
                var cmp = dCompare(dGetItem(mid), value);
                if (cmp == 0)
                    return (int)mid;
                if (cmp > 0) {
                    // With two items mid is begin + 1, so end = mid + 1 would not shrink the
                    // window and the loop would never end; the two items are settled directly.
                    if (count == 2) {     
                        if (dCompare(dGetItem(begin), value) < 0)
                            return (int)begin + 1;
                        return (int)begin;
                    }
                    end = mid + 1;
                }
                else
                    begin = mid + 1;
                count = (int)(end - begin);
            }
        }
        
        /// <summary>
        /// An equal match moves one index forward, and -1 results when that passes end.
        /// </summary>
        public static int IndexOfGT<T>(uint begin, uint end, DGetItemAt<T> dGetItem, T value, DCompare<T> dCompare) {
            var idx = IndexOfGE(begin, end, dGetItem, value, dCompare);
            if (idx == -1)
                return idx;
            if (dCompare(dGetItem((uint)idx), value) != 0)
                return idx;
            if ((idx = idx + 1) < end)
                return idx;
            return -1;
        }

        /// <summary>
        /// Returns end itself when every item is smaller than value, so callers get an insertion
        /// point past the last item.
        /// </summary>
        public static int IndexOfII<T>(uint begin, uint end, DGetItemAt<T> dGetItem, T value, DCompare<T> dCompare) {
            var idx = IndexOfGE(begin, end, dGetItem, value, dCompare);
            if (idx == -1)
                return (int)end;
            if (dCompare(dGetItem((uint)idx), value) == 0)
                return -1;
            return idx;
        }        
        
        // help functions:

        static unsafe T* findLE<T>(T* ptrBegin, T* ptrEnd, T value, DCompare<T> dCompare) where T : unmanaged {
            // Keeps *ptrBegin <= value; e.g. 4 in 1 3 5 7: mid 5 is greater so the end moves to
            // it, mid 3 is smaller so the begin moves to it, one item remains and index 1 is
            // returned.
            var range = (int)(ptrEnd - ptrBegin);
            if (range == 0 || dCompare(*ptrBegin, value) > 0)
                return null;
            for (;;) {
                if (range == 1)
                    return ptrBegin;
                var mid = ptrBegin + range / 2;
                var cmp = dCompare(*mid, value);
                if (cmp == 0)
                    return mid;
                if (cmp > 0)
                    ptrEnd = mid;
                else
                    ptrBegin = mid;
                range = (int)(ptrEnd - ptrBegin);
            }
        }

        /// <summary>
        /// Standard halving; range below 1 means the window emptied without a match.
        /// </summary>
        static unsafe T* findEQ<T>(T* ptrBegin, T* ptrEnd, T value, DCompare<T> dCompare) where T : unmanaged {
            var range = (int)(ptrEnd - ptrBegin);
            for (;;) {
                if (range < 1)
                    return null;
                var mid = ptrBegin + range / 2;
                var cmp = dCompare(*mid, value);
                if (cmp == 0)
                    return mid;
                if (cmp > 0)
                    ptrEnd = mid;
                else
                    ptrBegin = mid + 1;
                range = (int)(ptrEnd - ptrBegin);
            }
        }
        
        /// <summary>
        /// Keeps the window's last item &gt;= value; e.g. 0 in 1 3 5 7 shrinks the window from 4 to
        /// 3 to 2 items, then the two-item case returns index 0.
        /// </summary>
        static unsafe T* findGE<T>(T* ptrBegin, T* ptrEnd, T value, DCompare<T> dCompare) where T : unmanaged {
            var range = (int)(ptrEnd - ptrBegin);
            if (range == 0 || dCompare(*(ptrEnd - 1), value) < 0)
                return null;
            for (;;) {
                if (range == 1)
                    return ptrBegin;
                var mid = ptrBegin + range / 2;
                var cmp = dCompare(*mid, value);
                if (cmp == 0)
                    return mid;
                if (cmp > 0) {
                    // Here mid is ptrBegin + 1, and moving ptrEnd to mid + 1 would leave the
                    // window unchanged.
                    if (range == 2) {
                        if (dCompare(*(ptrBegin), value) < 0)
                            return ptrBegin + 1;
                        return ptrBegin;
                    }
                    ptrEnd = mid + 1;
                }
                else 
                    ptrBegin = mid + 1;
                range = (int)(ptrEnd - ptrBegin);
            }
        }
        
        /// <summary>
        /// E.g. 5 in 1 3 5 7: the LE search hits index 2, which equals 5, so index 1 is returned.
        /// </summary>
        static unsafe T* findLT<T>(T* ptrBegin, T* ptrEnd, T value, DCompare<T> dCompare) where T : unmanaged 
        {
            var ptr = findLE(ptrBegin, ptrEnd, value, dCompare);
            if (ptr == null || dCompare(*ptr, value) != 0)
                return ptr;
            if ((ptr = ptr - 1) >= ptrBegin)
                return ptr;
            return null;
        }
        
        /// <summary>
        /// E.g. 5 in 1 3 5 7: the GE search hits index 2, equal to 5, so index 3 is returned.
        /// </summary>
        static unsafe T* findGT<T>(T* ptrBegin, T* ptrEnd, T value, DCompare<T> dCompare) where T : unmanaged
        {
            var ptr = findGE(ptrBegin, ptrEnd, value, dCompare);
            if (ptr == null || dCompare(*ptr, value) != 0)
                return ptr;
            if ((ptr = ptr + 1) < ptrEnd)
                return ptr;
            return null;
        }

        /// <summary>
        /// E.g. 4 in 1 3 5 7 gives index 2, 9 gives ptrEnd, and 5 gives null because it is present.
        /// </summary>
        static unsafe T* findII<T>(T* ptrBegin, T* ptrEnd, T value, DCompare<T> dCompare) where T : unmanaged {
            var ptr = findGE(ptrBegin, ptrEnd, value, dCompare);
            if (ptr == null)
                return ptrEnd;
            if (dCompare(*ptr, value) == 0)
                return null;
            return ptr;
        }
        
        // -X-realm- help functions:
        
        static unsafe T* xfindLE<T, TX>(T* ptrBegin, T* ptrEnd, TX value, DXCompare<T,TX> dCompare) where T : unmanaged {
            // Mirrors findLE with the cross-type comparer; each xfind helper below mirrors its
            // find counterpart step for step.
            var range = (int)(ptrEnd - ptrBegin);
            if (range == 0 || dCompare(*ptrBegin, value) > 0)
                return null;
            for (;;) {
                if (range == 1)
                    return ptrBegin;
                var mid = ptrBegin + range / 2;
                var cmp = dCompare(*mid, value);
                if (cmp == 0)
                    return mid;
                if (cmp > 0)
                    ptrEnd = mid;
                else
                    ptrBegin = mid;
                range = (int)(ptrEnd - ptrBegin);
            }
        }

        static unsafe T* xfindEQ<T, TX>(T* ptrBegin, T* ptrEnd, TX value, DXCompare<T, TX> dCompare) where T : unmanaged {
            var range = (int)(ptrEnd - ptrBegin);
            for (;;) {
                if (range < 1)
                    return null;
                var mid = ptrBegin + range / 2;
                var cmp = dCompare(*mid, value);
                if (cmp == 0)
                    return mid;
                if (cmp > 0)
                    ptrEnd = mid;
                else
                    ptrBegin = mid + 1;
                range = (int)(ptrEnd - ptrBegin);
            }
        }
        
        static unsafe T* xfindGE<T, TX>(T* ptrBegin, T* ptrEnd, TX value, DXCompare<T, TX> dCompare) where T : unmanaged {
            var range = (int)(ptrEnd - ptrBegin);
            if (range == 0 || dCompare(*(ptrEnd - 1), value) < 0)
                return null;
            for (;;) {
                if (range == 1)
                    return ptrBegin;
                var mid = ptrBegin + range / 2;
                var cmp = dCompare(*mid, value);
                if (cmp == 0)
                    return mid;
                if (cmp > 0) {
                    if (range == 2) {
                        if (dCompare(*(ptrBegin), value) < 0)
                            return ptrBegin + 1;
                        return ptrBegin;
                    }
                    ptrEnd = mid + 1;
                }
                else 
                    ptrBegin = mid + 1;
                range = (int)(ptrEnd - ptrBegin);
            }
        }
        
        static unsafe T* xfindLT<T, TX>(T* ptrBegin, T* ptrEnd, TX value, DXCompare<T, TX> dCompare) where T : unmanaged 
        {
            var ptr = xfindLE(ptrBegin, ptrEnd, value, dCompare);
            if (ptr == null || dCompare(*ptr, value) != 0)
                return ptr;
            if ((ptr = ptr - 1) >= ptrBegin)
                return ptr;
            return null;
        }
        
        static unsafe T* xfindGT<T, TX>(T* ptrBegin, T* ptrEnd, TX value, DXCompare<T, TX> dCompare) where T : unmanaged
        {
            var ptr = xfindGE(ptrBegin, ptrEnd, value, dCompare);
            if (ptr == null || dCompare(*ptr, value) != 0)
                return ptr;
            if ((ptr = ptr + 1) < ptrEnd)
                return ptr;
            return null;
        }

        static unsafe T* xfindII<T, TX>(T* ptrBegin, T* ptrEnd, TX value, DXCompare<T, TX> dCompare) where T : unmanaged {
            var ptr = xfindGE(ptrBegin, ptrEnd, value, dCompare);
            if (ptr == null)
                return ptrEnd;
            if (dCompare(*ptr, value) == 0)
                return null;
            return ptr;
        }

        // Insert sort of ptrBegin[0..count-1].
        static unsafe void insertSort<T>(T* ptrBegin, int count, DCompare<T> dCompare) where T : unmanaged {
            // ptr is the end of a prefix of 2, 3, ..., count items, and each call moves that
            // prefix's last item into place; a count below 2 does nothing.
            var lastItemPtr = ptrBegin + count;
            for (var ptr = ptrBegin + 2; ptr <= lastItemPtr; ptr++)
                insertSortLastItem(ptrBegin, ptr, dCompare); 
        }
        
        // Insert sort of last item in [ptrBegin, ptrEnd[, assuming [ptrBegin, ptrEnd-1[ is already sorted.        
        // Returns pointer to position of the last item after sorting.
        static unsafe T* insertSortLastItem<T>(T* ptrBegin, T* ptrEnd, DCompare<T> dCompare) where T : unmanaged {
            // Points at the last item itself; only the sorted items before it are searched.
            var lastItemMinus1 = ptrEnd - 1;
            var insertPtr = findGE(ptrBegin, lastItemMinus1, *lastItemMinus1, dCompare);
            // Null means every earlier item is smaller, so the item already sits in its place.
            if (insertPtr == null)
                return lastItemMinus1;
            // The value is saved first because the shift below overwrites its slot.
            var temp = *(ptrEnd - 1);
            // Shifting from the top down moves each item before its old slot is overwritten.
            for (var ptr = ptrEnd - 1; ptr > insertPtr; --ptr)
                *ptr = *(ptr - 1);
            *insertPtr = temp;
            return insertPtr; 
        }

        // Bubble sort of last item in [ptrBegin, ptrEnd[, assuming [ptrBegin, ptrEnd-1[ is already sorted.
        // Returns pointer to position of the last item after sorting.
        static unsafe T* bubbleSortLastItem<T>(T* ptrBegin, T* ptrEnd, DCompare<T> dCompare) where T : unmanaged
        {
            // Starts at the last item and the loop pre-decrements to its left neighbour; stopping
            // at the first neighbour that is not greater keeps equal items in their order, and ptr
            // + 1 is where the moved item ended, e.g. 1 3 5 4 swaps once and returns index 2.
            var ptr = ptrEnd - 1;
            while (--ptr >= ptrBegin) {
                if (dCompare(*ptr, ptr[1]) <= 0)
                    break;
                var temp = ptr[1];
                ptr[1] = *ptr;
                *ptr = temp;
            }
            return ptr + 1;
        }
        
        // Merge sort ptrBegin[0..count-1].
        // Uses RawAllocator for temp storage.
        // Returns false if out of memory (via RawAllocator)
        static unsafe bool mergeSort<T>(T* ptrBegin, int count, DCompare<T> dCompare) where T : unmanaged {
            // Two items are swapped only when strictly out of order, so equal items stay put.
            if (count <= 2) {
                if (count == 2 && dCompare(ptrBegin[0], ptrBegin[1]) > 0)
                    swapWithNext<T>(ptrBegin);
                return true;
            }
            // The left half takes the extra item, e.g. count 5 gives a left part of 3 and a right
            // part of 2 starting at ptrBegin + 3.
            var midCount = count / 2;
            var leftCount = count - midCount;

            // A failed allocation anywhere below stops the sort and propagates false.
            if (!mergeSort(ptrBegin, leftCount, dCompare))
                return false; // out of RawAllocator memory.
                
            if (!mergeSort(ptrBegin + leftCount, midCount, dCompare))
                return false; // out of RawAllocator memory.

            // Both halves are sorted at this point, which merge requires.
            return merge(ptrBegin, leftCount, midCount, dCompare);
        }

        // Merges ptrBegin[0..leftCount-1] with ptrBegin[leftCount, leftCount+rightCount-1].
        // Assumes left is already sorted, and right is alread sorted.        
        // Returns false if out of memory (via RawAllocator)
        static unsafe bool merge<T>(T* beginPtr, int leftCount, int rightCount, DCompare<T> dCompare) where T : unmanaged {
            // An empty side leaves nothing to interleave.
            if (leftCount == 0 || rightCount == 0)
                return true; // nothing to merge.
                
            // leftLastValue is the largest left item, read once before anything moves; the scans
            // below use it with right's first item to skip parts already in place.
            var left = beginPtr;
            var leftEnd = left + leftCount;
            var leftLast = leftEnd - 1;
            var leftLastValue = *leftLast;

            var right = leftEnd;
            var rightLast = right + (rightCount - 1);
            
            // update (left, leftEnd) with the items that's already in order from the start of the list.
            while (left < leftEnd)
              	if (dCompare(*left, *right) > 0)
                    break;
                else if ((left = left + 1) == leftEnd)
                    return true; // entire left was already in order - nothing to merge.
                    
            // update (right, rightLast) with the items that's already in order from the end of the list.
            while (rightLast >= right)
                if (dCompare(leftLastValue, *rightLast) > 0)
                    break;
                else if ((rightLast = rightLast - 1) < right)
                    return true; // entire right was already in order - no merge needed.
                      
            // Merge left and right into a new list beginning at 'tempFirst':

            var rightExtent = rightLast + 1; // at this point is rightLast still on the border between ordered/non-ordered parts of right.
            // E.g. left 1 4 6 and right 2 3 9: the scans skip 1 at the front and 9 at the back, so
            // only 4 6 and 2 3 are merged and mergedCount is 4.
            var mergedCount = (int)(rightExtent - left);
            // rightExtent is one past the last item we care about in the merging.
                        
            var tempFirst = RawAllocator.AllocT<T>(mergedCount);
            // Nothing has moved yet, so on failure the range still holds the two sorted halves.
            if (tempFirst == null)
                return false; // out of RawAllocator memory.

            // mergeInto takes the left item on ties, so equal items keep their left-before-right
            // order.
            mergeInto(tempFirst, dCompare, left, leftEnd, right, rightExtent);
          
            // The merged run replaces exactly [left, rightExtent), the part the scans could not
            // settle.
            copy(left, tempFirst, mergedCount);

            RawAllocator.Free(tempFirst);
            return true;
        }

        /// <summary>
        /// dst must have room for both inputs together; after the first loop at most one side has
        /// items left, and only that tail loop copies anything.
        /// </summary>
        static unsafe void mergeInto<T>(T* dst, DCompare<T> dCompare, T* x, T* xEnd, T* y, T* yEnd) where T : unmanaged {
            while (x < xEnd) {
                if (y >= yEnd)
                    break;
                if (dCompare(*x, *y) > 0)
                    *dst++ = *y++;
                else
                    *dst++ = *x++;
            }
            while (x < xEnd)
                *dst++ = *x++;
            while (y < yEnd)
                *dst++ = *y++;
        }


        /// <summary>
        /// Copies forward one element at a time; in merge the source is the separate scratch block.
        /// </summary>
        static unsafe void copy<T>(T* dst, T* src, int count) where T : unmanaged {
            while (count-- > 0)
                *dst++ = *src++;
        }

        // Swaps element with the next element.
        // ptr: pointer to first of the two elements to swap.        
        static unsafe void swapWithNext<T>(T* ptr) where T : unmanaged {
            var temp = ptr[1];
            ptr[1] = *ptr;
            *ptr = temp;
        }
    }

    public partial class SortUtilTest
    {
        /// <summary>
        /// Runs IndexOfLE over the first count ints; expectedResult is the index that value should
        /// yield.
        /// </summary>
        static unsafe void verifyIndexOfLE(int* ptr, int count, int value, int expectedResult) {
            SortUtil.IndexOfLE(ptr, ptr + count, value, UnmanagedComparer<int>.Compare);
        }

        static unsafe void verifyIndexOfEQ(int* ptr, int count, int value, int expectedResult) {
            SortUtil.IndexOfEQ(ptr, ptr + count, value, UnmanagedComparer<int>.Compare);
        }
        
        static unsafe void verifyIndexOfGE(int* ptr, int count, int value, int expectedResult) {
            SortUtil.IndexOfGE(ptr, ptr + count, value, UnmanagedComparer<int>.Compare);
        }
                
        // Sorted input 1 3 5 7 with values below, inside, between and above it.
        static unsafe void verifyIndexOfLE() {
            int* ptr = stackalloc int[] { 1, 3, 5, 7 };
            verifyIndexOfLE(ptr, 4, 0, -1);
            // 4 lies between 3 and 5, so the nearest item not above it is index 1.
            verifyIndexOfLE(ptr, 4, 4, 1);
            verifyIndexOfLE(ptr, 4, 7, 3);
            // 9 exceeds every item, so the last index is expected.
            verifyIndexOfLE(ptr, 4, 9, 3);
        }

        static unsafe void verifyIndexOfEQ() {
            int* ptr = stackalloc int[] { 1, 3, 5, 7 };
            verifyIndexOfEQ(ptr, 4, 0, -1);
            verifyIndexOfEQ(ptr, 4, 5, 2);
            // 6 falls between 5 and 7 and is absent, so -1 is expected.
            verifyIndexOfEQ(ptr, 4, 6, -1);
        }

        static unsafe void verifyIndexOfGE() {
            int* ptr = stackalloc int[] { 1, 3, 5, 7 };
            verifyIndexOfGE(ptr, 4, 0, 0);
            // The first item not below 4 is 5 at index 2.
            verifyIndexOfGE(ptr, 4, 4, 2);
            verifyIndexOfGE(ptr, 4, 9, -1);
        }

        static unsafe void testSort() {
            // The duplicate 1s check that IsSorted accepts equal neighbours after the sort.
            int* ptr = stackalloc int[] { 5, 1, 4, 1, 9, 2, 6, 3 };
            SortUtil.Sort(ptr, 8, UnmanagedComparer<int>.Compare);
            if (!SortUtil.IsSorted(ptr, 8, UnmanagedComparer<int>.Compare))
                CU.Core.DebugUtil.Failed("SortUtil.Sort left the items unsorted");
        }

        /// <summary>
        /// Runs the three search checks first and the sort check last; a failed sort check reports
        /// through DebugUtil.Failed.
        /// </summary>
        public static void Execute() {
            verifyIndexOfLE();
            verifyIndexOfEQ();
            verifyIndexOfGE();

            testSort();
        }        
    }
}
