/*
 * Forwards sorting and ordered searches on a TRange to SortUtil's pointer methods, taking PtrBegin
 * with PtrEnd (or Count for Sort) from the range and passing every comparer through SafeComparer
 * first. Default comparers come from TFlatValueComparer's Instance for the chosen type pair, and
 * the static Compare and IsEqual helpers wrap those delegates. Each search comes in three forms: a
 * TItem key, a key of any type T routed to SortUtil's X-realm methods, and a TXItem key that just
 * calls the T form. The Contains methods reduce an EQ search to a bool. Search results are indexes
 * relative to PtrBegin, with -1 for no match.
 */
using System;

namespace CU.ShMem
{
    /// <summary>
    /// Typed front end over SortUtil for TRange ranges. A null comparer falls back to the
    /// TFlatValueComparer default for TItem, so callers can leave the comparer out.
    /// </summary>
    public class TSortUtil<TItem, TItemView, TXItem> where TItem : unmanaged where TItemView : unmanaged {
        /// <summary>
        /// T1 and T2 pick the pair being compared: TItem with TItem, or TItem with another key
        /// type.
        /// </summary>
        public static IFlatValueComparer<T1, T2> GetDefaultComparer<T1, T2>() {
            return TFlatValueComparer<TItem, TItemView, T1, T2>.Instance;
        }

        public static DCompare<TItem> GetDefaultCompareItem() {
            // Both type parameters are set to TItem, and the comparer's Compare method becomes the
            // delegate.
            return TSortUtil<TItem, TItemView, TXItem>.GetDefaultComparer<TItem, TItem>().Compare;
        }

        public static DXCompare<TItem, TX> GetDefaultCompareItem<TX>() {
            // Pairs TItem with TX, so a search key need not be a whole item.
            return TSortUtil<TItem, TItemView, TXItem>.GetDefaultComparer<TItem, TX>().Compare;
        }

        public static DIsEqual<TItem> GetDefaultIsEqualItem() {
            return TSortUtil<TItem, TItemView, TXItem>.GetDefaultComparer<TItem, TItem>().IsEqual;
        }

        public static DXIsEqual<TItem, TX> GetDefaultIsEqualItem<TX>() {
            return TSortUtil<TItem, TItemView, TXItem>.GetDefaultComparer<TItem, TX>().IsEqual;
        }

        /// <summary>
        /// Looks up the default comparer on every call rather than caching the delegate.
        /// </summary>
        public static int Compare(TItem t1, TItem t2) {
            return TSortUtil<TItem, TItemView, TXItem>.GetDefaultCompareItem()(t1, t2);
        }

        public static bool IsEqual(TItem t1, TItem t2) {
            // Goes through the comparer's own IsEqual member rather than testing Compare for 0.
            return TSortUtil<TItem, TItemView, TXItem>.GetDefaultIsEqualItem()(t1, t2);
        }

        public static int Compare<TX>(TItem t1, TX t2) {
            // The key is always the second argument, which matches how the X-realm searches call
            // the comparer: item first, key second.
            return TSortUtil<TItem, TItemView, TXItem>.GetDefaultCompareItem<TX>()(t1, t2);
        }

        public static bool IsEqual<TX>(TItem t1, TX t2) {
            return TSortUtil<TItem, TItemView, TXItem>.GetDefaultIsEqualItem<TX>()(t1, t2);
        }
        
        /// <summary>
        /// Used by every range method below, so passing null always means default ordering.
        /// </summary>
        public static DCompare<TItem> SafeComparer(DCompare<TItem> dCompare) {
            // When dCompare is null, the default is fetched anew on each call.
            return dCompare ?? TSortUtil<TItem, TItemView, TXItem>.GetDefaultCompareItem();
        }

        public static DXCompare<TItem, TX> SafeComparer<TX>(DXCompare<TItem, TX> dxCompare) {
            return dxCompare ?? TSortUtil<TItem, TItemView, TXItem>.GetDefaultCompareItem<TX>();
        }
        
        /// <summary>
        /// Sort returns nothing, so if RawAllocator runs out of memory the range is left partly
        /// sorted with no signal to the caller.
        /// </summary>
        public static unsafe void Sort(TRange<TItem> range, DCompare<TItem> compareItem = null) {
            // Count is cast to int because SortUtil.Sort takes an int count. Ranges of two or
            // fewer items are sorted in place, and larger ones are merge-sorted with temp storage.
            SortUtil.Sort(range.PtrBegin, (int)range.Count, TSortUtil<TItem, TItemView, TXItem>.SafeComparer(compareItem));
        }
 
        public static unsafe int SortLastItem(TRange<TItem> range, DCompare<TItem> compareItem = null) {
            // Expects every item but the last to be sorted already. Finds the slot with findGE
            // over that prefix, shifts the items right by one, and returns the new index of the
            // last item.
            return SortUtil.SortLastItem(range.PtrBegin, range.PtrEnd, TSortUtil<TItem, TItemView, TXItem>.SafeComparer(compareItem));
        }

        public static unsafe bool IsSorted(TRange<TItem> range, DCompare<TItem> compareItem = null) {
            // An empty or one-item range counts as sorted, and equal neighbours also pass.
            return SortUtil.IsSorted(range.PtrBegin, range.PtrEnd, TSortUtil<TItem, TItemView, TXItem>.SafeComparer(compareItem));
        }

        public static unsafe int IndexOfLE(TRange<TItem> range, TItem value, DCompare<TItem> compareItem = null) {
            // For items 1,3,5,7: value 4 gives 1, value 9 gives 3, and value 0 gives -1 because
            // the first item is already greater.
            return SortUtil.IndexOfLE(range.PtrBegin, range.PtrEnd, value, TSortUtil<TItem, TItemView, TXItem>.SafeComparer(compareItem));
        }

        /// <summary>
        /// The T suffix searches with a key of any type T; the X suffix below fixes that key type
        /// to TXItem.
        /// </summary>
        public static unsafe int IndexOfLET<T>(TRange<TItem> range, T value, DXCompare<TItem, T> compareItem = null) {
            // Same search as the TItem form, but value is only ever passed as the comparer's
            // second argument, so it can be of any type T.
            return SortUtil.XIndexOfLE(range.PtrBegin, range.PtrEnd, value, TSortUtil<TItem, TItemView, TXItem>.SafeComparer(compareItem));
        }

        public static int IndexOfLEX(TRange<TItem> range, TXItem value, DXCompare<TItem, TXItem> compareItem = null) {
            // A null compareItem is resolved later, inside IndexOfLET's SafeComparer call.
            return TSortUtil<TItem, TItemView, TXItem>.IndexOfLET(range, value, compareItem);
        }


        public static unsafe int IndexOfLT(TRange<TItem> range, TItem value, DCompare<TItem> compareItem = null)
        {
            // Built on LE. An LE hit that compares unequal is returned as is. An equal hit steps
            // back one index, giving -1 when it was the first item.
            return SortUtil.IndexOfLT(range.PtrBegin, range.PtrEnd, value, TSortUtil<TItem, TItemView, TXItem>.SafeComparer(compareItem));
        }

        public static unsafe int IndexOfLTT<T>(TRange<TItem> range, T value, DXCompare<TItem, T> compareItem = null) {
            return SortUtil.XIndexOfLT(range.PtrBegin, range.PtrEnd, value, TSortUtil<TItem, TItemView, TXItem>.SafeComparer(compareItem));
        }

        public static int IndexOfLTX(TRange<TItem> range, TXItem value, DXCompare<TItem, TXItem> compareItem = null) {
            return TSortUtil<TItem, TItemView, TXItem>.IndexOfLTT(range, value, compareItem);
        }


        public static unsafe int IndexOfGE(TRange<TItem> range, TItem value, DCompare<TItem> compareItem = null) {
            // For items 1,3,5,7: value 0 gives 0, value 4 gives 2, and value 9 gives -1 because
            // even the last item is below it.
            return SortUtil.IndexOfGE(range.PtrBegin, range.PtrEnd, value, TSortUtil<TItem, TItemView, TXItem>.SafeComparer(compareItem));
        }

        public static unsafe int IndexOfGET<T>(TRange<TItem> range, T value, DXCompare<TItem, T> compareItem = null) {
            return SortUtil.XIndexOfGE(range.PtrBegin, range.PtrEnd, value, TSortUtil<TItem, TItemView, TXItem>.SafeComparer(compareItem));
        }

        public static int IndexOfGEX(TRange<TItem> range, TXItem value, DXCompare<TItem, TXItem> compareItem = null) {
            return TSortUtil<TItem, TItemView, TXItem>.IndexOfGET(range, value, compareItem);
        }


        public static unsafe int IndexOfGT(TRange<TItem> range, TItem value, DCompare<TItem> compareItem = null) {
            // Built on GE. A GE hit that compares unequal is returned as is. An equal hit steps
            // forward one index, giving -1 when it was the last item.
            return SortUtil.IndexOfGT(range.PtrBegin, range.PtrEnd, value, TSortUtil<TItem, TItemView, TXItem>.SafeComparer(compareItem));
        }

        public static unsafe int IndexOfGTT<T>(TRange<TItem> range, T value, DXCompare<TItem, T> compareItem = null) {
            return SortUtil.XIndexOfGT(range.PtrBegin, range.PtrEnd, value, TSortUtil<TItem, TItemView, TXItem>.SafeComparer(compareItem));
        }

        public static int IndexOfGTX(TRange<TItem> range, TXItem value, DXCompare<TItem, TXItem> compareItem = null) {
            return TSortUtil<TItem, TItemView, TXItem>.IndexOfGTT(range, value, compareItem);
        }


        public static unsafe int IndexOfEQ(TRange<TItem> range, TItem value, DCompare<TItem> compareItem = null) {
            // Plain binary search that returns the first equal item it meets, so with duplicates
            // the index is not necessarily the lowest.
            return SortUtil.IndexOfEQ(range.PtrBegin, range.PtrEnd, value, TSortUtil<TItem, TItemView, TXItem>.SafeComparer(compareItem));
        }

        public static unsafe int IndexOfEQT<T>(TRange<TItem> range, T value, DXCompare<TItem, T> compareItem = null) {
            return SortUtil.XIndexOfEQ(range.PtrBegin, range.PtrEnd, value, TSortUtil<TItem, TItemView, TXItem>.SafeComparer(compareItem));
        }

        public static int IndexOfEQX(TRange<TItem> range, TXItem value, DXCompare<TItem, TXItem> compareItem = null) {
            return TSortUtil<TItem, TItemView, TXItem>.IndexOfEQT(range, value, compareItem);
        }


        /// <summary>
        /// Returns the insertion index, count when value goes after every item, or -1 when an equal
        /// item is present.
        /// </summary>
        public static unsafe int IndexOfII(TRange<TItem> range, TItem value, DCompare<TItem> compareItem = null) {
            // For items 1,3,5,7: value 4 gives 2, value 9 gives 4 (the count), and value 5 gives
            // -1.
            return SortUtil.IndexOfII(range.PtrBegin, range.PtrEnd, value, TSortUtil<TItem, TItemView, TXItem>.SafeComparer(compareItem));
        }

        public static unsafe int IndexOfIIT<T>(TRange<TItem> range, T value, DXCompare<TItem, T> compareItem = null) {
            // Same as the TItem form, with an empty range giving 0 because the end pointer minus
            // the begin pointer is zero.
            return SortUtil.XIndexOfII(range.PtrBegin, range.PtrEnd, value, TSortUtil<TItem, TItemView, TXItem>.SafeComparer(compareItem));
        }

        public static int IndexOfIIX(TRange<TItem> range, TXItem value, DXCompare<TItem, TXItem> compareItem = null) {
            return TSortUtil<TItem, TItemView, TXItem>.IndexOfIIT(range, value, compareItem);
        }
        
        // same but returns bool whether index was != -1       

        public static bool Contains(TRange<TItem> range, TItem value, DCompare<TItem> compareItem = null) {
            // Index 0 is a real match, so the test is >= 0 rather than > 0.
            return TSortUtil<TItem, TItemView, TXItem>.IndexOfEQ(range, value, compareItem) >= 0;
        }

        public static bool ContainsT<T>(TRange<TItem> range, T value, DXCompare<TItem, T> compareItem = null) {
            // Follows the same rule as the first EQ search hit, so the element's position among
            // duplicates does not matter here.
            return TSortUtil<TItem, TItemView, TXItem>.IndexOfEQT(range, value, compareItem) >= 0;
        }

        public static bool ContainsX(TRange<TItem> range, TXItem value, DXCompare<TItem, TXItem> compareItem = null) {
            return TSortUtil<TItem, TItemView, TXItem>.IndexOfEQX(range, value, compareItem) >= 0;
        }
    }
}
