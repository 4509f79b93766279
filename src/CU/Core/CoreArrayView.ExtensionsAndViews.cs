using CU.Logger;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO.Compression;

using System.Collections.Generic;
using System.Linq;

namespace CU.Core
{
    public static class CoreArrayView
    {
        // Construct

        /// <summary>
        /// Returns a view of 0 length.
        /// </summary>
        /// <typeparam name="T">Type of items in the view.</typeparam>
        /// <returns>A view with no items.</returns>
        public static ICoreArrayViewT<T> Empty<T>() { return new CoreArrayView_Empty<T>(); }

        /// <summary>
        /// Constructs a view over the specified list instance.
        /// </summary>
        /// <typeparam name="T">Type of items in the resulting view.</typeparam>
        /// <param name="list">Getting access to items in the returned view.</param>
        /// <returns>View of the specified underlying ilsit.</returns>
        public static ICoreArrayViewT<T> Construct<T>(IList<T> list) { return new CoreArrayView_List<T>(list); }

        /// <summary>
        /// Constructs a view over the specified array.
        /// </summary>
        /// <typeparam name="T">Type of items in the resulting view.</typeparam>
        /// <param name="arr">Getting access to items in the returned view.</param>
        /// <returns>View of the specified underlying array.</returns>
        public static ICoreArrayViewT<T> Construct<T>(T[] arr) { return new CoreArrayView_Array<T>(arr); }

        /// <summary>
        /// Constructs a view over an <see cref="IEnumerable{T}"/>. This method will copy all items from the <see cref="IEnumerable{T}"/>
        /// into a new array.
        /// </summary>
        /// <typeparam name="T">Type of items in the resulting view.</typeparam>
        /// <param name="items">Provides the items for the returned view.</param>
        /// <returns>View of the items in the specifed <see cref="IEnumerable{T}"/>.</returns>
        public static ICoreArrayViewT<T> Construct<T>(IEnumerable<T> items) { return new CoreArrayView_Array<T>(items.ToArray()); }

        /// <summary>
        /// Constructs a view with the spcifed count and will call dGetValueAt(index) for every get request.
        /// </summary>
        /// <typeparam name="T">item type of the returned view</typeparam>
        /// <param name="count">Count of the returned view</param>
        /// <param name="dGetValueAt">Mehtod to providing the items of the view</param>
        /// <returns>A view with the specified count and methods for getting values from it.</returns>
        public static ICoreArrayViewT<T> Construct<T>(int count, Func<int, T> dGetValueAt) { return new CoreArrayView_GetValue<T>(count, dGetValueAt); }
    
        /// <summary>
        /// Constructs a view consting of count repetitions of the given value.
        /// </summary>
        /// <typeparam name="T">Type of items in the resulting view.</typeparam>
        /// <param name="count">Cout of items in the resulting view.</param>
        /// <param name="value">Valued returend for any index.</param>
        /// <returns>A view where any value is equal to <paramref name="value"/>.</returns>
        public static ICoreArrayViewT<T> Construct<T>(int count, T value) { return new CoreArrayView_Const<T>(count, value); }

        public static ICoreArrayViewT<int> ConstructSequence(int count) { return CoreArrayView.Construct<int>(count, (index) => index); }
        public static ICoreArrayViewT<int> ConstructSequence(int count, int start) { return CoreArrayView.Construct<int>(count, (index) => start + index); }
        /// <summary>
        /// Example: a count of 4, start 10 and step -2 gives 10, 8, 6 and 4. The values are
        /// computed on each read and never stored.
        /// </summary>
        public static ICoreArrayViewT<int> ConstructSequence(int count, int start, int step) { return CoreArrayView.Construct<int>(count, (index) => start + step * index); }

        public static ICoreArrayViewT<Date> ConstructSequence(int count, Date start) { return CoreArrayView.Construct<Date>(count, (index) => start + index); }
        public static ICoreArrayViewT<Date> ConstructSequence(int count, Date start, int step) { return CoreArrayView.Construct<Date>(count, (index) => start + step * index); }
        /// <summary>
        /// The count is the number of days between the two dates, so end is excluded. Example: from
        /// day 10 to day 13 gives 10, 11 and 12.
        /// </summary>
        public static ICoreArrayViewT<Date> ConstructSequence(Date start, Date end) { return CoreArrayView.Construct<Date>(end - start, (index) => start + index); }
        /// <summary>
        /// Integer division drops a final partial step, so end is never included. Example: start 0,
        /// end 10 and step 3 gives a count of 3, which is 0, 3 and 6; the value 9 is left out.
        /// </summary>
        public static ICoreArrayViewT<Date> ConstructSequence(Date start, Date end, int step) { return CoreArrayView.Construct<Date>((end - start) / step, (index) => start + step * index); }

        /// <summary>
        /// List of Lists to ICoreAreayView
        /// </summary>
        /// <typeparam name="T">type of ICoreArrayViewT in resulting</typeparam>
        /// <param name="src">IList of IList<T> to select column form</param>
        /// <param name="columnIndex">column index</param>
        /// <returns>ICoreArrayView of the column in the List of Lists</returns>

        public static ICoreArrayViewT<T> Construct<T>(IList<IList<T>> src, int columnIndex)
        { return new CoreArrayView_ListOfListsColumn<T>(src, columnIndex); }

        /// <summary>
        /// List of Lists to set of ICOreArrayViews
        /// </summary>
        /// <typeparam name="T">type of ICoreArrayViewT returned</typeparam>
        /// <param name="src">IList ofIList<T> to select rows forms</param>
        /// <param name="reverse">whether or not to reverse the ICoreArrayViewT</param>
        public static ICoreArrayViewT<T>[] ConstructAll<T>(IList<IList<T>> src, bool reverse)
        {
            // The number of columns is taken from the first row only, and each column becomes one
            // view. A null or empty src gives an empty array.
            int count = src == null ? 0 : src.Count > 0 ? src[0].Count : 0;
            ICoreArrayViewT<T>[] rows = new ICoreArrayViewT<T>[count];

            for (int i = 0; i < count; i++)
                rows[i] = Construct(src, i).GetReversedIf(reverse);

            return rows;
        }

        // Comparing

        public static int Compare<T>(ICoreArrayViewT<T> x, ICoreArrayViewT<T> y, IComparer<T> valueComparer = null)
        {
            // When no comparer can be resolved, the views are treated as equal, and the result is
            // 0.
            if (!CoreUtil.ResolveComparer<T>(ref valueComparer))
                return 0;

            int minCount = Math.Min(x.Count, y.Count);
            for (int i = 0; i < minCount; i++)
            {
                int c = valueComparer.Compare(x.GetAt(i), y.GetAt(i));
                if (c != 0)
                    return c;
            }

            // When all shared positions are equal, the shorter view sorts first.
            return CoreUtil.DefaultCompare<int>(x.Count, y.Count);
        }

        public static bool IsEqual<T>(ICoreArrayViewT<T> x, ICoreArrayViewT<T> y, IEqualityComparer<T> valueEqualityComparer = null)
        {
            if (x.Count != y.Count)
                return false;

            // Unlike Compare, if no equality comparer can be resolved, the views are reported as
            // not equal, even when both are empty.
            if (!CoreUtil.ResolveEqualityComparer<T>(ref valueEqualityComparer))
                return false;

            for (int i = 0; i < x.Count; i++)
                if (!valueEqualityComparer.Equals(x.GetAt(i), y.GetAt(i)))
                    return false;

            return true;
        }

        // toplevel functions:

        public static bool IsEmpty(this ICoreArrayView src) { return src.Count == 0; }

        /// <summary>
        /// System Independent version of src.Count > 0 ? src[0] : notFound
        /// </summary>
        /// <typeparam name="T">Item type of ICoreArrayViewT</typeparam>
        /// <param name="src">ICoreArrayView of some type</param>
        /// <param name="notFound">Value to return if first doesnt exist</param>
        /// <returns>First member of ICoreArrayView or notfound</returns>
        public static T GetFirst<T>(this ICoreArrayViewT<T> src, T notFound = default) { return IsEmpty(src) ? notFound : src.GetAt(0); }

        /// <summary>
        /// System Independent version of src.Count > 0 ? src[src.Count - 1] : notFound
        /// </summary>
        /// <typeparam name="T">Item type of ICoreArrayViewT</typeparam>
        /// <param name="src">ICoreArrayView of some type</param>
        /// <param name="notFound">Value to return if last doesnt exist</param>
        /// <returns>Last member of ICoreArrayView or notfound</returns>

        public static T GetLast<T>(this ICoreArrayViewT<T> src, T notFound = default) { return IsEmpty(src) ? notFound : src.GetAt(src.Count - 1); }
        /// <summary>
        /// Repeats the sequence repeatCount times.
        /// </summary>
        /// <typeparam name="T">Type of items in the resulting view.</typeparam>
        /// <param name="src">Repeated sequence</param>
        /// <param name="repeatCount">How many times to repeat</param>
        /// <returns>a new ICoreArrayViewT that repeats the source ICoreArrayView repeatCount times.</returns>
        public static ICoreArrayViewT<T> Repeat<T>(this ICoreArrayViewT<T> src, int repeatCount) { return new CoreArrayView_Repeat<T>(src, repeatCount); }

        /// <summary>
        /// Joins the series segments into a single view.
        /// </summary>
        /// <typeparam name="T">Type of items in the resulting view.</typeparam>
        /// <param name="segments">An IEnumerable sequence of segments to join.</param>
        /// <returns>The single concatenated segment.</returns>
        public static ICoreArrayViewT<T> Join<T>(IEnumerable<ICoreArrayViewT<T>> segments) { return CoreArrayView_Composite<T>.Join(segments); }

        /// <summary>
        /// Joins the series segments into a single view.
        /// </summary>
        /// <typeparam name="T">Type of items in the resulting view.</typeparam>
        /// <param name="segments">An IList sequence of segments to join.</param>
        /// <returns>The single concatenated segment.</returns>
        public static ICoreArrayViewT<T> Join<T>(IList<ICoreArrayViewT<T>> segments) { return CoreArrayView_Composite<T>.Join(segments); }

        /// <summary>
        /// Joins the series segments into a single view.
        /// </summary>
        /// <typeparam name="T">Type of items in the resulting view.</typeparam>
        /// <param name="segments">An array of segments to join.</param>
        /// <returns>The single concatenated segment.</returns>
        public static ICoreArrayViewT<T> Join<T>(params ICoreArrayViewT<T>[] segments) { return CoreArrayView_Composite<T>.Join(segments); }

        /// <summary>
        /// Selects a view with up to count items starting at fromIndex.
        /// </summary>
        /// <typeparam name="T">item type of the source view and the returned view.</typeparam>
        /// <param name="src">Source view.</param>
        /// <param name="fromIndex">Index of first item in thenew view.</param>
        /// <param name="count">Number of items in the new view.</param>
        /// <returns>A view with up to count items starting at fromIndex.</returns>

        public static ICoreArrayViewT<T> Mid<T>(this ICoreArrayViewT<T> src, int fromIndex, int count) { return CoreArrayView_Select<T>.Mid(src, fromIndex, count); }

        /// <summary>
        /// Selects a view with count items starting at fromIndex.
        /// </summary>
        /// <typeparam name="T">item type of the source view and the returned view.</typeparam>
        /// <param name="src">Source view.</param>
        /// <param name="fromIndex">Index of first item in thenew view.</param>
        /// <returns>A view with the last fromIndex items.</returns>
        public static ICoreArrayViewT<T> Mid<T>(this ICoreArrayViewT<T> src, int fromIndex) { return CoreArrayView_Select<T>.Mid(src, fromIndex); }

        /// <summary>
        /// Selects the leftmost count items from a view into a new view.
        /// </summary>
        /// <typeparam name="T">Item type of the source view and the returned view.</typeparam>
        /// <param name="src">Source view.</param>
        /// <param name="count">Number of items in the new view.</param>
        /// <returns>A view with up to count items starting at index 0.</returns>

        public static ICoreArrayViewT<T> Left<T>(this ICoreArrayViewT<T> src, int count) { return CoreArrayView_Select<T>.Left(src, count); }

        /// <summary>
        /// Selects the rightmost count items from a view into a new view.
        /// </summary>
        /// <typeparam name="T">Item type of the source view and the returned view.</typeparam>
        /// <param name="src">Source view.</param>
        /// <param name="count">Number of items in the new view.</param>
        /// <returns>A view with the last count items from src.</returns>
        public static ICoreArrayViewT<T> Right<T>(this ICoreArrayViewT<T> src, int count) { return CoreArrayView_Select<T>.Right(src, count); }

        /// <summary>
        /// Trims count items from the left of a view into a new view.
        /// </summary>
        /// <typeparam name="T">item type of the source view and the returned view.</typeparam>
        /// <param name="src">Source view.</param>
        /// <param name="count">Number of items to trim.</param>
        /// <returns>A view with all but the first count items.</returns>

        public static ICoreArrayViewT<T> TrimLeft<T>(this ICoreArrayViewT<T> src, int count) { return CoreArrayView_Select<T>.TrimLeft(src, count); }

        /// <summary>
        /// Trims count items from the right of a view into a new view.
        /// </summary>
        /// <typeparam name="T">item type of the source view and the returned view.</typeparam>
        /// <param name="src">Source view.</param>
        /// <param name="count">Number of items to trim.</param>
        /// <returns>A view with all but the last count items.</returns>

        public static ICoreArrayViewT<T> TrimRight<T>(this ICoreArrayViewT<T> src, int count) { return CoreArrayView_Select<T>.TrimRight(src, count); }

        /// <summary>
        /// Selects a view with only the items for which dInclude returns true and the current set of item,
        /// </summary>
        /// <typeparam name="T">Item type of the source view and the returned view.</typeparam>
        /// <param name="src">Source view.</param>
        /// <param name="dInclude">Delegate to determine if an item should be included in the destination view.</param>
        /// <returns>A view containing items from src for which dInclude returned true.</returns>
        public static ICoreArrayViewT<T> Select<T>(this ICoreArrayViewT<T> src, Func<T, bool> dInclude) { return new CoreArrayViewFilter<T>(src, src.GetIndexer(dInclude)); }

        /// <summary>
        /// Selects a view with only the items for which the corresponding indexer item is non negative.
        /// The newly constructed view will contain items from src where the corresponding indexer value is nonnegative.
        /// </summary>
        /// <typeparam name="T">Item type of the source view and the returned view.</typeparam>
        /// <param name="src">Source view.</param>
        /// <param name="indexer">Provides the indices for the</param>
        /// <returns>A view containing only the items from indices for which the corresponding indexer value is nonnegative.</returns>
        public static ICoreArrayViewT<T> Select<T>(this ICoreArrayViewT<T> src, ICoreArrayViewT<int> indexer) { return new CoreArrayViewFilter<T>(src, indexer); }

        /// <summary>
        /// With no predicate, or when every item matches, a computed 0 to n-1 sequence is returned
        /// instead of a materialized array. Otherwise the result holds only the indices that
        /// matched, in ascending order.
        /// </summary>
        public static ICoreArrayViewT<int> GetIndexer<T>(this ICoreArrayViewT<T> src, Func<T, bool> dInclude = null)
        {
            if (dInclude == null)
                return ConstructSequence(src.Count);

            CoreArray<int> indexer = new CoreArray<int>();
            for (int i = 0; i < src.Count; i++)
                if (dInclude(src.GetAt(i)))
                    indexer.Append(i);

            if (indexer.Count == src.Count)
                return ConstructSequence(src.Count);

            return indexer;
        }

        public static bool IsSorted<T>(this ICoreArrayViewT<T> view, IComparer<T> comparer = null) { return CoreSort.IsSorted<T>(view, comparer); }

        public static bool IsSortedInReverse<T>(this ICoreArrayViewT<T> src, IComparer<T> comparer = null)
        { return src.GetReversed().IsSorted(comparer); }

        /// <summary>
        /// Asserts if the given comparer does not indicate that the visible part of the view is sorted.
        /// </summary>
        /// <typeparam name="T">Type of items in the view.</typeparam>
        /// <param name="view">Target view to verify.</param>
        /// <param name="comparer">Used for comparing items in the view.</param>
        /// <returns>True if the view is sorted, false if not.</returns>
		
        public static bool VerifyIsSorted<T>(this ICoreArrayViewT<T> view, IComparer<T> comparer = null)
        {
            if (view.IsSorted(comparer))
                return true;

            DebugUtil.Failed("VerifyIsSorted failed");
            return false;
        }

        public static ICoreArrayViewT<T> GetSorted<T>(this ICoreArrayViewT<T> src, IComparer<T> comparer = null)
        {
            if (src.IsSorted(comparer))
                return src;

            // A view already in descending order is returned as a reversed wrapper without
            // copying. Only unordered input is copied into a new CoreArray and sorted.
            if (src.IsSortedInReverse(comparer))
                return src.GetReversed();

            CoreArray<T> sorted = new CoreArray<T>(src);
            sorted.Sort(comparer);
            return sorted;
        }

        /// <summary>
        /// Returns a reversed view if src is sorted in reverse order, otherwise returns src.
        /// </summary>
        /// <typeparam name="T">Type of items in the views.</typeparam>
        /// <param name="src">Source view.</param>
        /// <param name="comparer">Used to compare items in the view.</param>
        /// <returns>Returns a reversed view if src is sorted in reverse order, otherwise returns src.</returns>

        public static ICoreArrayViewT<T> GetFixedSortOrder<T>(this ICoreArrayViewT<T> src, IComparer<T> comparer = null)
        {
            if (comparer == null)
                comparer = Comparer<T>.Default;
            // The direction is decided from the first two items only, and only when there are more
            // than two. Views of length 0 to 2 are never reversed.
            bool reverse = src.Count > 2 && comparer.Compare(src.GetAt(0), src.GetAt(1)) > 0;
            return src.GetReversedIf(reverse);
        }

        // Fetching a new sorted view

        public static ICoreArrayViewT<T> SelectSortedFrom<T>(this ICoreArrayViewT<T> src, T fromValue, bool includeFromValue = true)
        {
            // This is the first index whose item is at least fromValue, or strictly greater when
            // the bound is excluded. A negative index means nothing qualifies, so an empty view is
            // returned. src must already be sorted.
            ECoreCompare cc = includeFromValue ? ECoreCompare.GTEq : ECoreCompare.GT;
            int index = src.SortedIndexOf(fromValue, cc);
            return index >= 0 ? src.TrimLeft(index) : Empty<T>();
        }

        public static ICoreArrayViewT<T> SelectSortedTo<T>(this ICoreArrayViewT<T> src, T toValue, bool includeToValue = false)
        {
            ECoreCompare cc = includeToValue ? ECoreCompare.LTEq : ECoreCompare.LT;
            int index = src.SortedIndexOf(toValue, cc);
            // This is the last index whose item is below toValue, or at most toValue when
            // included. Left(index + 1) keeps everything up to and including it.
            return index >= 0 ? src.Left(index + 1) : Empty<T>();
        }

        /// <summary>
        /// The lower bound is always inclusive. Only the upper bound's inclusion can be chosen.
        /// </summary>
        public static ICoreArrayViewT<T> SelectSortedRange<T>(this ICoreArrayViewT<T> src, T fromValue, T toValue, bool includeToValue = false)
        { return src.SelectSortedFrom(fromValue, true).SelectSortedTo(toValue, includeToValue); }


        // Binary searching

        public static int SortedIndexOf<T>(this ICoreArrayViewT<T> view, T value, ECoreCompare cc = ECoreCompare.EQ, IComparer<T> comparer = null)
        { return CoreFind.Binary<T>(view, value, cc, comparer); }


        public static bool SortedContains<T>(this ICoreArrayViewT<T> view, T value, IComparer<T> comparer = null)
        { return view.SortedIndexOf<T>(value, comparer: comparer) >= 0; }

        public static int SortedInsertIndex<T>(this ICoreArrayViewT<T> arr, T value, IComparer<T> comparer = null)
        { return CoreFind.BinaryInsert<T>(arr, value, comparer); }

        /// <summary>
        /// If this cast works, then view is an ICoreArrayViewT<T>
        /// </summary>
        /// <typeparam name="T">type of ICoreArrayViewT returned</typeparam>
        /// <param name="view">nongeneric that should be type ICoreArrayViewT<T></param>
        /// <param name="value">Value of T in ICoreAReayViewT<T></param>
        /// <param name="cc">Comparator method</param>
        /// <param name="comparer">Compare function</param>
        /// <returns>index of the found value, or -1 if the cast failed or the value was not found</returns>
        public static int SortedIndexOf<T>(this ICoreArrayView view, T value, ECoreCompare cc, IComparer<T> comparer = null)
        { return view is ICoreArrayViewT<T> typed ? typed.SortedIndexOf(value, cc, comparer) : -1; }

        /// <summary>
        /// Checks whether or not val is contained in ICoreAreayView<T>
        /// </summary>
        /// <typeparam name="T">items val and view are of</typeparam>
        /// <param name="view">container</param>
        /// <param name="value">item to be checked</param>
        /// <param name="comparer">used to compare items</param>
        /// <returns>if val is in view</returns>
        public static bool SortedContains<T>(this ICoreArrayView view, T value, IComparer<T> comparer = null)
        { return view.SortedIndexOf(value, ECoreCompare.EQ, comparer) >= 0; }

        // Reversing

        /// <summary>
        /// Selects a view out of an existing view in reverse order, ie view[0] is equal to source[source.Count - 1]
        /// </summary>
        /// <typeparam name="T">Type of items in the views.</typeparam>
        /// <param name="src">Source view.</param>
        /// <returns>If src is reversed, it will retrust the original source view. Otherwise will return a reversed view of src.</returns>

        public static ICoreArrayViewT<T> GetReversed<T>(this ICoreArrayViewT<T> src) { return CoreArrayView_Reversed<T>.GetReversed(src); }


        /// <summary>
        /// Selects a view out of an existing view in reverse order, ie view[0] is equal to source[source.Count - 1] if reverse
        /// </summary>
        /// <typeparam name="T">Type of items in the views.</typeparam>
        /// <param name="src">ICoreArrayViewT<T> source view.</param>
        /// <param name="reverse">boolean indicating whether or not to reverse</param>
        /// <returns>If src is reversed, it will retrust the original source view. Otherwise will return a
        /// reversed view of src if reverse is true.</returns>
        public static ICoreArrayViewT<T> GetReversedIf<T>(this ICoreArrayViewT<T> src, bool reverse)
        { return reverse ? src.GetReversed() : src; }

        // casting

        /// <summary>
        /// Creates a view of a view and attempts to cast the values of src to the value type of the return type. Values that cannot be cast will be nullValue in the resulting view.
        /// </summary>
        /// <typeparam name="T">Item type of the new view.</typeparam>
        /// <param name="srcView">Source view.</param>
        /// <param name="nullValue">Value to be returned when src items cannot be cast to T.</param>
        /// <returns>A new view that will attempt to cast the items of srcView to T and use nullValue when thr type cast fails.</returns>
        public static ICoreArrayViewT<T> Cast<T>(this ICoreArrayView srcView, T nullValue = default) { return new CoreArrayView_Cast<T>(srcView, nullValue); }

        //converting
        public static ICoreArrayViewT<TDst> Convert<TDst, TSrc>(this ICoreArrayViewT<TSrc> srcView, Func<TSrc, TDst> dConvert)
        { return new CoreArrayView_Convert<TDst, TSrc>(srcView, dConvert); }

        // enumerating
        public static ICoreIteratorT<T> GetIterator<T>(this ICoreArrayViewT<T> src, int index = -1) { return new CoreIterator<T>(src, index); }

        public static ICoreSortedIteratorT<T> GetSortedIterator<T>(this ICoreArrayViewT<T> view, int index = -1, IComparer<T> comparer = null)
        { return new CoreSortedIterator<T>(view, index, comparer); }

        public static ICoreSortedIteratorT<T> GetSortedIterator<T>(this ICoreArrayViewT<T> view, T value, ECoreCompare cc, IComparer<T> comparer = null)
        {
            // The search runs on a sorted view, so the iterator walks sorted order even when view
            // itself is not sorted.
            ICoreArrayViewT<T> sorted = view.GetSorted(comparer);
            int index = sorted.SortedIndexOf(value, cc, comparer);
            return new CoreSortedIterator<T>(sorted, index, comparer);
        }

        // IEnumerable
        public static IEnumerable<T> GetEnumerable<T>(this ICoreArrayViewT<T> view)
        { return view as IEnumerable<T> ?? new CoreEnumerable<T>(view); }

        // Comparing
        public static bool IsEqualTo<T>(this ICoreArrayViewT<T> view, IEnumerable<T> other, IComparer<T> comparer = null)
        {
            CoreUtil.ResolveComparerOrThrow<T>(ref comparer);
            ICoreIteratorT<T> a = view.GetIterator();
            IEnumerator<T> b = other.GetEnumerator();
            while (true)
            {
                bool aHasValue = a.MoveNext(), bHasValue = b.MoveNext();
                // The loop stops when either side runs out, and the sequences are equal only if
                // both ran out on the same step.
                if (!(aHasValue && bHasValue))
                    return aHasValue == bHasValue;
                if (comparer.Compare(a.Current, b.Current) != 0)
                    return false;
            }
        }

        public static bool IsEqualTo<T>(this ICoreArrayViewT<T> view, ICoreArrayViewT<T> other, IComparer<T> comparer = null)
        {
            // The counts are checked first. A mismatch returns false before the comparer is
            // resolved, so a missing comparer only throws for views of equal length.
            if (view.Count != other.Count)
                return false;

            CoreUtil.ResolveComparerOrThrow<T>(ref comparer);
            for (int i = 0; i < view.Count; i++)
                if (comparer.Compare(view.GetAt(i), other.GetAt(i)) != 0)
                    return false;

            return true;
        }

        public static bool IsEqualTo<T>(this ICoreArrayViewT<T> view, T[] items, IComparer<T> comparer = null)
        {
            ICoreArrayViewT<T> other = new CoreArray<T>(items);
            return view.IsEqualTo(other, comparer);
        }

        // toArray
        public static T[] ToArray<T>(this ICoreArrayViewT<T> view)
        {
            T[] arr = new T[view.Count];
            for (int i = 0; i < view.Count; i++)
                arr[i] = view.GetAt(i);
            return arr;
        }

        public static object[] ToObjArray(this ICoreArrayView view)
        {
            object[] arr = new object[view.Count];
            for (int i = 0; i < view.Count; i++)
                arr[i] = view.GetObjAt(i);
            return arr;
        }

        public static List<T> ToList<T>(this ICoreArrayViewT<T> view)
        {
            List<T> list = new List<T>(view.Count);
            for (int i = 0; i < view.Count; i++)
                list.Add(view.GetAt(i));
            return list;
        }

        public static List<object> ToObjList(this ICoreArrayView view)
        {
            List<object> list = new List<object>(view.Count);
            for (int i = 0; i < view.Count; i++)
                list.Add(view.GetObjAt(i));
            return list;
        }

        /// <summary>
        /// An existing CoreArray is returned as is, not copied, so changes to the result show up in
        /// the source.
        /// </summary>
        public static CoreArray<T> ToCoreArray<T>(this ICoreArrayViewT<T> view)
        { return view is CoreArray<T> arr ? arr : new CoreArray<T>(view); }

        public static CoreArray<object> ToObjCoreArray(this ICoreArrayView view)
        { return view is CoreArray<object> arr ? arr : new CoreArray<object>(Cast<object>(view)); }

        // toXXStringArray
        public static string[] ToXLStringArray(this ICoreArrayViewT<string> view)
        {
            string[] strArr = new string[view.Count];
            for (int i = 0; i < view.Count; i++)
            {
                string str = view.GetAt(i);
                // Each non-empty string gets a leading apostrophe, which is the spreadsheet
                // convention for forcing a cell to be read as text. Null and empty strings are
                // passed through unchanged.
                string xlStr = !string.IsNullOrEmpty(str) ? "'" + str : str;
                strArr[i] = xlStr;
            }

            return strArr;
        }

    }

    /// <summary>
    /// Abstract base class for views.
    /// </summary>
    /// <typeparam name="T">Type of values inside view</typeparam>

    public abstract class CoreArrayViewBase<T> : ICoreArrayViewT<T>, ICoreArrayView
    {
        protected abstract int getCount();
        protected abstract T getValueAt(int index);
        protected bool isValidIndex(int index) => 0 <= index && index < getCount();
        #region ICoreArrayView<T> Members
        public int Count => getCount();
        /// <summary>
        /// Every read is bounds-checked here. An out-of-range index returns default(T), or null for
        /// GetObjAt, rather than throwing, so subclasses' getValueAt only ever sees indices from 0
        /// to Count - 1.
        /// </summary>
        public T GetAt(int index) => isValidIndex(index) ? getValueAt(index) : default;
        public object GetObjAt(int index) => isValidIndex(index) ? (object)getValueAt(index) : null;
        #endregion
        #region ICoreArrayView Members
        public System.Type GetItemType() => typeof(T);
        #endregion
    }

    /// <summary>
    /// Always has Count = 0
    /// </summary>
    /// <typeparam name="T">Type of items in the CoreArrayView</typeparam>
    internal class CoreArrayView_Empty<T> : CoreArrayViewBase<T>
    {
        protected override int getCount() => 0;
        protected override T getValueAt(int index) { DebugUtil.Failed("Unexpected call"); return default(T); }
    }

    /// <summary>
    /// ICoreArrayView wrapper around IList (created via CoreArrayView.Construct - interface extensions for IList
    /// </summary>
    /// <typeparam name="T">Type of items in the CoreArrayView</typeparam>

    internal class CoreArrayView_List<T> : CoreArrayViewBase<T>
    {
        private IList<T> myItems;
        public CoreArrayView_List(IList<T> items) { myItems = items; }
        protected override int getCount() => myItems?.Count ?? 0;
        protected override T getValueAt(int index) => myItems[index];
    }

    /// <summary>
    /// ICoreArrayView wrapper around array (created via CoreArrayView.Construct - interface extensions for arrays
    /// </summary>
    /// <typeparam name="T">Type of items in the CoreArrayView</typeparam>

    internal class CoreArrayView_Array<T> : CoreArrayViewBase<T>
    {
        private T[] myItems;
        public CoreArrayView_Array(T[] items) { myItems = items; }
        protected override int getCount() => myItems?.Length ?? 0;
        protected override T getValueAt(int index) => myItems[index];
    }

    /// <summary>
    /// Delegate based CoreArrayView (used for constructing virtual views that create their entries on demand
    /// </summary>
    /// <typeparam name="T">Type of items in the CoreArrayView</typeparam>

    internal class CoreArrayView_GetValue<T> : CoreArrayViewBase<T>
    {
        private Func<int, T> myDGetItem;
        private int myCount;
        public CoreArrayView_GetValue(int count, Func<int, T> dGetItem) { myCount = count; myDGetItem = dGetItem; }
        protected override int getCount() => myCount;
        protected override T getValueAt(int index) => myDGetItem(index);
    }

    /// <summary>
    /// Very simple ICoreArrayView that always returns the same value
    /// </summary>
    /// <typeparam name="T">Type of items in the CoreArrayView</typeparam>
    internal class CoreArrayView_Const<T> : CoreArrayViewBase<T>
    {
        private T myValue;
        private int myCount;
        public CoreArrayView_Const(int count, T value) { myValue = value; myCount = count; }
        protected override int getCount() => myCount;
        protected override T getValueAt(int index) => myValue;
    }

    /// <summary>
    /// A view that just repeats the source view as often as desired
    /// </summary>
    /// <typeparam name="T">Type of items in this CoreArrayView (and its source)</typeparam>
    internal class CoreArrayView_Repeat<T> : CoreArrayViewBase<T>
    {
        private ICoreArrayViewT<T> mySrc;
        private int myRepeatCount;
        private int myCount;
        /// <summary>
        /// The total count is fixed when the view is built from the source's count at that moment.
        /// Reads wrap using modulo of the source's current count. A source count of 0 gives a count
        /// of 0, so the modulo is never reached through the bounds-checked GetAt.
        /// </summary>
        public CoreArrayView_Repeat(ICoreArrayViewT<T> src, int repeatCount) { mySrc = src; myRepeatCount = repeatCount; myCount = src.Count * repeatCount; }
        protected override int getCount() => myCount;
        protected override T getValueAt(int index) { int i = index % mySrc.Count; return mySrc.GetAt(i); }
    }

    /// <summary>
    /// a wrapper to "cast" the ICoreArrayView to ICoreArrayView<T>
    /// </summary>
    /// <typeparam name="T">Type of items in this CoreArrayView</typeparam>
    internal class CoreArrayView_Cast<T> : CoreArrayViewBase<T>
    {
        private ICoreArrayView mySrcView;
        private T myNullValue;
        public CoreArrayView_Cast(ICoreArrayView srcView, T nullValue = default) { mySrcView = srcView; myNullValue = nullValue; }
        protected override int getCount() => mySrcView.Count;
        /// <summary>
        /// Items that are null or not of type T become myNullValue. The count always matches the
        /// source.
        /// </summary>
        protected override T getValueAt(int index) => mySrcView.GetObjAt(index) is T typed ? typed : myNullValue;
    }

    /// <summary>
    /// A view that converts each item of the source view with a delegate.
    /// </summary>
    /// <typeparam name="TDst">Type of items in this CoreArrayView</typeparam>
    /// <typeparam name="TSrc">Type of items in the SourceView</typeparam>
    internal class CoreArrayView_Convert<TDst, TSrc> : CoreArrayViewBase<TDst>
    {
        private ICoreArrayViewT<TSrc> mySrcView;
        private Func<TSrc, TDst> myDConvert;

        public CoreArrayView_Convert(ICoreArrayViewT<TSrc> srcView, Func<TSrc, TDst> dConvert)
        { mySrcView = srcView; myDConvert = dConvert; }
        protected override int getCount() => mySrcView.Count;
        protected override TDst getValueAt(int index) => myDConvert(mySrcView.GetAt(index));
    }

    /// <summary>
    /// Helpers for computing index ranges inside an ICoreArrayView
    /// </summary>
    internal static class SelectIndexCalc
    {
        /// <summary>
        /// Computes the fromIndex and the count for a specified fromIndex (and max count)
        /// </summary>
        /// <param name="srcCount"> count of source view</param>
        /// <param name="fromIndex"> first index to include</param>
        /// <param name="count"> max number of ITems in new view</param>
        /// <returns>the actual FromIndex and count for the new view</returns>

        public static (int FromIndex, int Count) Mid(int srcCount, int fromIndex, int count)
        {
            int fI = fixFromIndex(srcCount, fromIndex);
            int c = fixCount(srcCount, fI, count);
            return (fI, c);
        }

        // calculates new index for other Select functions (see below)

        /// <summary>
        /// Computes the fromIndex and the count for a specified fromIndex (with max count == int.MaxValue)
        /// </summary>
        /// <param name="srcCount"> count of source view</param>
        /// <param name="fromIndex"> first index to include</param>
        /// <returns>the actual FromIndex and count for the new view</returns>
        public static (int FromIndex, int Count) Mid(int srcCount, int fromIndex) => Mid(srcCount, fromIndex, int.MaxValue);

        /// <summary>
        /// Computes the fromIndex and the count for with fromIndex == 0
        /// </summary>
        /// <param name="srcCount"> count of source view</param>
        /// <param name="count"> max number of ITems in new view</param>
        public static (int FromIndex, int Count) Left(int srcCount, int count) => Mid(srcCount, 0, count);

        /// <summary>
        /// Computes the fromIndex and the count for the rightmost count items
        /// </summary>
        /// <param name="srcCount"> count of source view</param>
        /// <param name="count"> max number of ITems in new view</param>
        public static (int FromIndex, int Count) Right(int srcCount, int count) => Mid(srcCount, srcCount - count);

        /// <summary>
        /// Computes the fromIndex and the count with all but the leftmost count items
        /// </summary>
        /// <param name="srcCount"> count of source view</param>
        /// <param name="count"> number of items to trim</param>
        public static (int FromIndex, int Count) TrimLeft(int srcCount, int count) => Mid(srcCount, count);

        /// <summary>
        /// Computes the fromIndex and the count with all but the rightmost count items
        /// </summary>
        /// <param name="srcCount"> count of source view</param>
        /// <param name="count">  number of items to trim</param>
        public static (int FromIndex, int Count) TrimRight(int srcCount, int count) => Left(srcCount, srcCount - count);

        // helpers

        /// <summary>
        /// Computes the correct fromIndex for an CoreArrayView based on the input fromIndex
        /// </summary>
        /// <param name="srcCount"> Source view's count</param>
        /// <param name="index"> The suggestes  fromIndex for the new view </param>
        /// <returns>actual fromIndex for the new view</returns>

        public static int fixFromIndex(int srcCount, int index)
        {
            // The start index is clamped into the range 0 to srcCount. A start equal to srcCount
            // is allowed and yields an empty view.
            if (index < 0)
                return 0;
            if (index > srcCount)
                return srcCount;
            return index;
        }

        /// <summary>
        /// Computes the correct count for a CoreArray given an index and a count
        /// </summary>
        /// <param name="srcCount"> Source view's count</param>
        /// <param name="fromIndex"> The fromINdex for the new view </param>
        /// <param name="count"> the count requested for the new view</param>
        /// <returns>the actual count for the new CoreArrayView</returns>

        public static int fixCount(int srcCount, int fromIndex, int count)
        {
            // A negative count, or a start at or past the end, gives an empty range. Capping count
            // at srcCount before adding it to fromIndex keeps fromIndex + count from overflowing
            // when count is int.MaxValue, as it is for the Mid overload without a count.
            if (count < 0 || fromIndex >= srcCount)
                return 0;
            if (count > srcCount)
                count = srcCount;
            // This trims the range so it ends at the source's end. Example: with srcCount 10,
            // fromIndex 7 and count 5, the result is 3 items.
            if (fromIndex + count > srcCount)
                return Math.Max(0, srcCount - fromIndex);

            return count;
        }
    }

    /// <summary>
    /// This view is used for slicing a smaller sub-view of a larger view.
    /// Examples: TrimLeft, Mid, Right and Left select based on index selection mechanisms.
    /// </summary>
    /// <typeparam name="T">Type of items in this ICoreArrayView</typeparam>

    internal class CoreArrayView_Select<T> : CoreArrayViewBase<T>
    {
        private ICoreArrayViewT<T> mySrc;
        private int myFromIndex;
        private int myCount;


        // Normal selection
        /// <summary>
        /// Computes the sub view consisting of up to count items starting from fromIndex
        /// </summary>
        /// <param name="src"> Source view to slice</param>
        /// <param name="fromIndex"> First index to include in the returned view</param>
        /// <param name="count"> Number of items in the return view (max)</param>
        /// <returns>A new ICoreArrayViewT that is a subset of items due to slicing</returns>
        public static CoreArrayView_Select<T> Mid(ICoreArrayViewT<T> src, int fromIndex, int count)
        {
            var (fI, c) = SelectIndexCalc.Mid(src.Count, fromIndex, count);
            return new CoreArrayView_Select<T>(src, fI, c);
        }

        /// <summary>
        /// Computes the sub view count items starting from fromIndex.
        /// </summary>
        /// <param name="src"> Source view to slice</param>
        /// <param name="fromIndex"> First index to include in the returned view</param>
        /// <returns>A new ICoreArrayViewT that is a subset of items due to slicing</returns>
        public static CoreArrayView_Select<T> Mid(ICoreArrayViewT<T> src, int fromIndex)
        {
            var (fI, c) = SelectIndexCalc.Mid(src.Count, fromIndex);
            return new CoreArrayView_Select<T>(src, fI, c);
        }
        /// <summary>
        /// Computes the sub view consisting of the first count items 
        /// </summary>
        /// <param name="src"> Source view to slice</param>
        /// <param name="count"> Number of items in the return view</param>
        /// <returns>A new ICoreArrayViewT that is a subset of items due to slicing</returns>
        public static CoreArrayView_Select<T> Left(ICoreArrayViewT<T> src, int count)
        {
            var (fI, c) = SelectIndexCalc.Left(src.Count, count);
            return new CoreArrayView_Select<T>(src, fI, c);
        }

        /// <summary>
        /// Computes the sub view consisting of the last count items 
        /// </summary>
        /// <param name="src"> Source view to slice</param>
        /// <param name="count"> Number of items in the return view</param>
        /// <returns>A new ICoreArrayViewT that is a subset of items due to slicing</returns>
        public static CoreArrayView_Select<T> Right(ICoreArrayViewT<T> src, int count)
        {
            var (fI, c) = SelectIndexCalc.Right(src.Count, count);
            return new CoreArrayView_Select<T>(src, fI, c);
        }

        /// <summary>
        /// Computes the sub view consisting of all but the firslt count items 
        /// </summary>
        /// <param name="src"> Source view to slice</param>
        /// <param name="count"> Number of items to skip in the return view</param>
        /// <returns>A new ICoreArrayViewT that is a subset of items due to slicing</returns>
        public static CoreArrayView_Select<T> TrimLeft(ICoreArrayViewT<T> src, int count)
        {
            var (fI, c) = SelectIndexCalc.TrimLeft(src.Count, count);
            return new CoreArrayView_Select<T>(src, fI, c);
        }

        /// <summary>
        /// Computes the sub view consisting of all but the last count items 
        /// </summary>
        /// <param name="src"> Source view to slice</param>
        /// <param name="count"> Number of items to skip in the return view from the end</param>
        /// <returns>A new ICoreArrayViewT that is a subset of items due to slicing</returns>
        public static CoreArrayView_Select<T> TrimRight(ICoreArrayViewT<T> src, int count)
        {
            var (fI, c) = SelectIndexCalc.TrimRight(src.Count, count);
            return new CoreArrayView_Select<T>(src, fI, c);
        }

        /// <summary>
        /// A slice of a slice is collapsed onto the underlying source, with the offsets added
        /// together. This way nested Mid, Left and Right calls cost only one level of indirection.
        /// The bounds were already clamped against the inner slice's count, so the combined range
        /// stays inside it.
        /// </summary>
        private CoreArrayView_Select(ICoreArrayViewT<T> src, int fromIndex, int count)
        {
            mySrc = src; myFromIndex = fromIndex; myCount = count;
            if (src is CoreArrayView_Select<T> sourceSelect)
            {
                mySrc = sourceSelect.mySrc;
                myFromIndex += sourceSelect.myFromIndex;
            }
        }
        protected override int getCount() => myCount;
        protected override T getValueAt(int index) => mySrc.GetAt(myFromIndex + index);
    }

    /// <summary>
    /// Provides a wrapper around an ICOreArrayViewT that reverses the order of the storage
    /// </summary>
    /// <typeparam name="T">Type of items in this ICoreArrayView</typeparam>
    internal class CoreArrayView_Reversed<T> : CoreArrayViewBase<T>
    {
        private ICoreArrayViewT<T> mySrc;
        private int myCount;
        /// <summary>
        /// Reversing a reversed view unwraps it instead of nesting, so calling GetReversed twice
        /// returns the original view object.
        /// </summary>
        public static ICoreArrayViewT<T> GetReversed(ICoreArrayViewT<T> src)
        { return src is CoreArrayView_Reversed<T> reversed ? reversed.mySrc : new CoreArrayView_Reversed<T>(src); }

        /// <summary>
        /// Count is captured once at construction. If the source grows or shrinks afterwards, the
        /// reversed indices are computed from this stale count.
        /// </summary>
        public CoreArrayView_Reversed(ICoreArrayViewT<T> src) { mySrc = src; myCount = src?.Count ?? 0; }
        protected override int getCount() => myCount;
        protected override T getValueAt(int index) => mySrc.GetAt(reversedIndex(index));
        /// <summary>
        /// Example: with a count of 4, view index 0 maps to source index 3 and index 3 maps to 0.
        /// </summary>
        private int reversedIndex(int index) => myCount - 1 - index;
    }


    /// <summary>
    /// Provides a wrapper around an IList<IList> that returns its columns as ICoreArrayViewT<T>
    /// </summary>
    /// <typeparam name="T">Type of items in this ICoreArrayView</typeparam>

    internal class CoreArrayView_ListOfListsColumn<T> : CoreArrayViewBase<T>
    {
        private IList<IList<T>> mySrc;
        private int myColumnIndex;

        public CoreArrayView_ListOfListsColumn(IList<IList<T>> src, int columnIndex)
        {
            mySrc = src; myColumnIndex = columnIndex;
        }
        /// <summary>
        /// The count is the number of rows, and each item is one row's cell at myColumnIndex. Every
        /// row must be long enough to hold that column, or reading it throws.
        /// </summary>
        protected override int getCount() => mySrc?.Count ?? 0;
        protected override T getValueAt(int index) => mySrc[index][myColumnIndex];
    }
    /// <summary>
    /// A view that is a concatenation of an array of views
    /// </summary>
    /// <typeparam name="T">Type of items in this CoreArrayView</typeparam>
    internal class CoreArrayView_Composite<T> : CoreArrayViewBase<T>
    {
        private CoreArray<ICoreArrayViewT<T>> mySegments = new CoreArray<ICoreArrayViewT<T>>();
        private CoreArray<int> myAggCounts = new CoreArray<int>();
        private int myCount;

        // creation
        public static ICoreArrayViewT<T> Join(IEnumerable<ICoreArrayViewT<T>> segments, int sizeHint)
        {
            CoreArrayView_Composite<T> joined = new CoreArrayView_Composite<T>();
            // When reserving or appending fails, the join returns null rather than a partial view,
            // so callers of Join must handle null.
            if (!joined.Append(segments, sizeHint))
                return null;
            return joined;
        }

        public static ICoreArrayViewT<T> Join(IEnumerable<ICoreArrayViewT<T>> segments) { return Join(segments, 0); }
        /// <summary>
        /// The number of segments is passed as the capacity hint. The IEnumerable overload passes 0
        /// because it cannot know the count without enumerating the source.
        /// </summary>
        public static ICoreArrayViewT<T> Join(params ICoreArrayViewT<T>[] segments) { return Join(segments, segments.Length); }
        public static ICoreArrayViewT<T> Join(IList<ICoreArrayViewT<T>> segments) { return Join(segments, segments.Count); }

        public void Clear() { mySegments.Clear(); myAggCounts.Clear(); myCount = 0; }
        public bool Reserve(int totalSegmentCount)
            => mySegments.Reserve(totalSegmentCount) && myAggCounts.Reserve(totalSegmentCount);

        public bool Append(ICoreArrayViewT<T> segment)
        {
            // Empty segments are skipped so every stored total is strictly greater than the one
            // before it. Without this, duplicate totals would let the search land on a zero-length
            // segment.
            if (segment.Count == 0)
                return true;
            if (!mySegments.Append(segment))
                return false;

            // After each append, myAggCounts holds the end index (exclusive) of every segment so
            // far, and myCount equals the last total. Clear resets all three together to keep them
            // in step.
            myCount += segment.Count;
            myAggCounts.Append(myCount);
            return true;
        }

        public bool Append(IEnumerable<ICoreArrayViewT<T>> segments)
        {
            foreach (var segment in segments)
                if (!Append(segment)) return false;
            return true;
        }

        /// <summary>
        /// Appends
        /// </summary>
        /// <param name="segments">The ICoreArrayViewT's to join</param>
        /// <param name="appendCountHint">how much do we expect to be ading?</param>
        public bool Append(IEnumerable<ICoreArrayViewT<T>> segments, int appendCountHint)
        {
            if (!Reserve(this.Count + appendCountHint))
                return false;
            return Append(segments);
        }

        // access
        protected override int getCount() => myCount;
        /// <summary>
        /// Finds the segment holding index via the running totals. BinaryGT is expected to return
        /// the first segment whose cumulative end is greater than index. Example: with segment
        /// counts 3, 2, 4 the totals are 3, 5, 9, so index 4 lands in segment 1, which starts at 3,
        /// and that gives index 1 inside it.
        /// </summary>
        protected override T getValueAt(int index)
        {
            // first witout error check:
            int segmentIndex = CoreFind.BinaryGT<int>(myAggCounts, index, null);

            ICoreArrayViewT<T> segment = mySegments.GetAt(segmentIndex);
            // The start of a segment is the running total of the segment before it. The first
            // segment always starts at 0 because no total is stored for "before segment 0".
            int segmentStart = (segmentIndex == 0) ? 0 : myAggCounts.GetAt(segmentIndex - 1);

            int indexInSegment = index - segmentStart;
            return segment.GetAt(indexInSegment);
        }
    }
}
