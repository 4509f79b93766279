/*
 * Collects static helpers: comparer and equality-comparer resolution with delegate adapters,
 * checked casts, index tests, binary-search lookups on sorted arrays and lists, and merge-style
 * algorithms over sorted iterators. The set operations walk two sorted iterators in step, compare
 * their current items with a resolved comparer, and append to an array builder. The fill and
 * interpolation methods clear a destination map, walk the destination keys, look up each one in a
 * source map iterator with Find, and add one value per key. Each builder method resets the
 * iterators it walks with MoveFirst and returns false on the first failed Add, leaving a partial
 * result.
 */
using System;
using System.Collections.Generic;

namespace CU.Core
{
    public class CoreUtil
    {
        /// <summary>
        /// Uses Comparer&lt;T&gt;.Default, so T must implement IComparable&lt;T&gt; or IComparable
        /// for non-null values to be compared.
        /// </summary>
        public static int DefaultCompare<T>(T x, T y)
        {
            return Comparer<T>.Default.Compare(x, y);
        }
        /// <summary>
        /// Replaces a null comparer with Comparer&lt;T&gt;.Default through the ref parameter; a
        /// comparer that is already set is left untouched. The set operations below call this, so
        /// their comparer argument can be omitted.
        /// </summary>
        public static bool ResolveComparer<T>(ref IComparer<T> comparer)
        {
            if(comparer == null)
            {
                comparer = Comparer<T>.Default;
                if(comparer == null)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Wraps ResolveComparer for callers that prefer an exception to a false return.
        /// </summary>
        public static void ResolveComparerOrThrow<T>(ref IComparer<T> comparer)
        {
            if(!ResolveComparer(ref comparer))
            {
                throw new Exception($"Error resolving comparer for type {typeof(T).Name}");
            }
        }
        /// <summary>
        /// Adapts a comparison delegate to IComparer&lt;T&gt;; the delegate must return negative,
        /// zero or positive in the same way as Compare.
        /// </summary>
        public static IComparer<T> ConstructComparer<T>(Func<T, T, int> dCompare)
        {
            return new DelegateComparer<T>(dCompare);
        }

        public static bool DefaultEquals<T>(T x, T y)
        {
            return EqualityComparer<T>.Default.Equals(x, y);
        }
        /// <summary>
        /// Same contract as ResolveComparer, for equality: a null comparer becomes
        /// EqualityComparer&lt;T&gt;.Default.
        /// </summary>
        public static bool ResolveEqualityComparer<T>(ref IEqualityComparer<T> comparer)
        {
            if (comparer != null) return true;

            comparer = EqualityComparer<T>.Default;
            if (comparer == null) return false;

            return true;
        }
        public static void ResolveEqualityComparerOrThrow<T>(ref IEqualityComparer<T> comparer)
        {
            if (!ResolveEqualityComparer(ref comparer))
            {
                throw new Exception($"Error resolving equality comparer for type {typeof(T).Name}");
            }
        }
        public static IEqualityComparer<T> ConstructEqualityComparer<T>(Func<T, T, bool> dEquals)
        {
            return new DelegateEqualityComparer<T>(dEquals);
        }

        private class DelegateComparer<T> : IComparer<T>
        {
            private Func<T, T, int> myDCompare;
            public DelegateComparer(Func<T, T, int> dCompare)
            {
                myDCompare = dCompare;
            }
            public int Compare(T x, T y)
            {
                return myDCompare(x, y);
            }
        }
        private class DelegateEqualityComparer<T> : IEqualityComparer<T>
        {
            private Func<T, T, bool> myDEquals;
            public DelegateEqualityComparer(Func<T, T, bool> dEquals)
            {
                myDEquals = dEquals;
            }

            public bool Equals(T x, T y)
            {
                return myDEquals(x, y);
            }

            /// <summary>
            /// Hash codes come from the object's own GetHashCode, not from the delegate. In
            /// hash-based collections, values the delegate treats as equal share a bucket only if
            /// their own hash codes also match.
            /// </summary>
            public int GetHashCode(T obj)
            {
                if (obj == null)
                {
                    return 0;
                }
                return obj.GetHashCode();
            }
        }

        /// <summary>
        /// The message reads "&lt;runtime type of srcValue, or Null&gt; =&gt; &lt;name of
        /// TDst&gt;".
        /// </summary>
        public static string InvalidCastText<TDst>(object srcValue)
        {
            string srcType = typeof(TDst).Name;
            string dstType = (srcValue != null) ? srcValue.GetType().Name : "Null";
            return $"Invalid cast: {dstType} => {srcType}";
        }
        /// <summary>
        /// Shared notification point for every failed cast in this class: TryCast, SafeCast and
        /// ThrowInvalidCast call it before returning the fallback or throwing.
        /// </summary>
        public static void NotifyInvalidCast<TDst>(object srcValue)
        {
        }
        public static void ThrowInvalidCast<TDst>(object srcValue)
        {
            NotifyInvalidCast<TDst>(srcValue);
            throw new InvalidCastException(InvalidCastText<TDst>(srcValue));
        }
        /// <summary>
        /// The is test fails for null, so a null source yields false and default even when TDst is
        /// a reference or nullable type.
        /// </summary>
        public static bool TryCast<TDst>(object objSrc, out TDst value)
        {
            if (objSrc is TDst)
            {
                TDst tval = (TDst)(objSrc);
                value = tval;
                return true;
            }
            NotifyInvalidCast<TDst>(objSrc);
            value = default(TDst);
            return false;
        }
        /// <summary>
        /// Forwards to the object overload; a value-type TSrc is boxed on the way.
        /// </summary>
        public static TDst SafeCast<TDst, TSrc>(TSrc src) => SafeCast<TDst>(src);
        /// <summary>
        /// Like TryCast, but it returns default(TDst) on failure, so a failed cast looks the same
        /// as a genuine default value such as 0 or null.
        /// </summary>
        public static TDst SafeCast<TDst>(object objSrc)
        {
            if (objSrc is TDst)
            {
                TDst tval = (TDst)(objSrc);
                return tval;
            }
            NotifyInvalidCast<TDst>(objSrc);
            return default(TDst);
        }
        public static TDst CastOrThrow<TDst>(object objSrc)
        {
            if (objSrc is TDst)
            {
                TDst tval = (TDst)(objSrc);
                return tval;
            }
            // ThrowInvalidCast always throws, so the return below is never reached; it only
            // satisfies the method's return type.
            ThrowInvalidCast<TDst>(objSrc);
            return default(TDst);
        }
        /// <summary>
        /// Range checks for results of the Sorted* lookups below. There, -1 means no element before
        /// and count means no element after.
        /// </summary>
        public static bool IsValidIndex(int index, int count)
        {
            return (0 <= index) && (index < count);
        }
        public static bool IsBeforeFirst(int index)
        {
            return (index < 0);
        }
        public static bool IsAfterLast(int index, int count)
        {
            return (index >= count);
        }
        /// <summary>
        /// Relies on Array.BinarySearch. The array must be sorted by the default comparer. A hit
        /// returns its index; a miss returns the bitwise complement of the insertion point, which
        /// is always negative.
        /// </summary>
        public static int SortedIndexOf<T>(T[] list, T value)
        {
            return Array.BinarySearch(list, value);
        }
        public static int SortedIndexOfEQ<T>(T[] list, T value)
        {
            return SortedIndexOf(list, value);
        }
        /// <summary>
        /// Turns a miss into the insertion point, the first element not below value. With {10, 20,
        /// 30}, value 25 gives ~2, so GE is 2, LE 1, GT 2 and LT 1. Value 20 hits index 1, so GE is
        /// 1, LE 1, GT 2 and LT 0. A result of -1 or the length means no such element.
        /// </summary>
        public static int SortedIndexOfGE<T>(T[] list, T value)
        {
            int idx = SortedIndexOf(list, value);
            return (idx >= 0) ? idx : ~idx;
        }
        public static int SortedIndexOfLE<T>(T[] list, T value)
        {
            int idx = SortedIndexOf(list, value);
            // ~idx - 1 is the element just before the insertion point.
            return (idx >= 0) ? idx : ~idx - 1;
        }
        public static int SortedIndexOfGT<T>(T[] list, T value)
        {
            int idx = SortedIndexOf(list, value);
            // With duplicates, BinarySearch may return any matching index, so the hit branches
            // here and in LT step from that particular match.
            return (idx >= 0) ? idx + 1 : ~idx;
        }
        public static int SortedIndexOfLT<T>(T[] list, T value)
        {
            int idx = SortedIndexOf(list, value);
            return (idx >= 0) ? idx - 1 : ~idx - 1;
        }
        /// <summary>
        /// Same hit and complement convention as the array overload, using List.BinarySearch.
        /// </summary>
        public static int SortedIndexOf<T>(List<T> list, T value)
        {
            return list.BinarySearch(value);
        }
        public static bool SortedContains<T>(List<T> list, T value)
        {
            return (SortedIndexOf(list, value) >= 0);
        }
        /// <summary>
        /// Returns -1 when value is already present, so callers can skip duplicate inserts.
        /// Otherwise it returns the index at which List.Insert keeps the list sorted.
        /// </summary>
        public static int SortedInsertIndex<T>(List<T> list, T value)
        {
            int idx = list.BinarySearch(value);
            return (idx >= 0) ? -1 : ~idx;
        }
        /// <summary>
        /// Runs fn only when objParam is a TParam; null or another type returns false without
        /// calling fn.
        /// </summary>
        public static bool FnProxy<TParam>(object objParam, Func<TParam, bool> fn)
        {
            if(objParam is TParam t)
            {
                return fn(t);
            }
            return false;
        }
        public static bool FnProxy<TParam>(int index, object objParam, Func<int, TParam, bool> fn)
        {
            if (objParam is TParam t)
            {
                return fn(index, t);
            }
            return false;
        }

        /// <summary>
        /// Merges two ascending sequences as in a merge sort: the smaller current item is added and
        /// its side advances. Equal items are added once, taken from rd1, and both sides advance.
        /// Example: {1, 3, 5} and {3, 4} give {1, 3, 4, 5}. Repeats within one input are kept: {3,
        /// 3} and {3} give {3, 3}.
        /// </summary>
        public static bool SortedUnion<T>(ICoreArrayBuilderT<T> result, ICoreSortedIteratorT<T> rd1, ICoreSortedIteratorT<T> rd2, IComparer<T> comparer = null)
        {
            if (!ResolveComparer(ref comparer))
            {
                return false; // Comparison couldn't be resolved
            }

            result.Clear();

            int maxCount = Math.Max(rd1.Count, rd2.Count);
            // The union can't be smaller than its larger input, so that count is the initial
            // reservation.
            result.Reserve(maxCount);

            rd1.MoveFirst();
            rd2.MoveFirst();

            while (rd1.IsCurrentValid && rd2.IsCurrentValid)
            {
                int compare = comparer.Compare(rd1.Current, rd2.Current);
                if (compare < 0)
                {
                    if (!result.Add(rd1.Current))
                    { // Add failed
                        return false;
                    }
                    rd1.MoveNext();
                }
                else if (compare > 0)
                {
                    if (!result.Add(rd2.Current))
                    { // Add failed
                        return false;
                    }
                    rd2.MoveNext();
                }
                else
                {
                    if (!result.Add(rd1.Current))
                    { // Add failed
                        return false;
                    }
                    rd1.MoveNext();
                    rd2.MoveNext();
                }
            }

            // Once one input runs out, the other's remaining items are all larger and are appended
            // in order. At most one of these two loops does any work.
            while (rd1.IsCurrentValid)
            {
                if (!result.Add(rd1.Current))
                { // Add failed
                    return false;
                }
                rd1.MoveNext();
            }
            while (rd2.IsCurrentValid)
            {
                if (!result.Add(rd2.Current))
                { // Add failed
                    return false;
                }
                rd2.MoveNext();
            }

            return true;
        }

        /// <summary>
        /// Keeps the items of rd1 that have no equal in rd2. Example: {1, 3, 5} minus {3, 4} gives
        /// {1, 5}. Items found only in rd2 are skipped, and each equal pair uses up one item from
        /// each side.
        /// </summary>
        public static bool SortedDifference<T>(ICoreArrayBuilderT<T> result, ICoreSortedIteratorT<T> rd1, ICoreSortedIteratorT<T> rd2, IComparer<T> comparer = null)
        {
            if (!ResolveComparer(ref comparer))
            {
                return false; // Comparison couldn't be resolved
            }

            result.Clear();

            if (rd1.Count > rd2.Count)
            {
                // At least rd1.Count - rd2.Count items must remain, so that many are reserved, but
                // only when the difference is positive.
                int maxCount = rd1.Count - rd2.Count;
                result.Reserve(maxCount);
            }

            rd1.MoveFirst();
            rd2.MoveFirst();

            while (rd1.IsCurrentValid && rd2.IsCurrentValid)
            {
                int compare = comparer.Compare(rd1.Current, rd2.Current);
                if (compare < 0)
                {
                    if (!result.Add(rd1.Current))
                    { // Add failed
                        return false;
                    }
                    rd1.MoveNext();
                }
                else if (compare > 0)
                {

                    rd2.MoveNext();
                }
                else
                {

                    rd1.MoveNext();
                    rd2.MoveNext();
                }
            }

            // Items of rd1 beyond rd2's last item can't match anything, so all of them remain.
            while (rd1.IsCurrentValid)
            {
                if (!result.Add(rd1.Current))
                { // Add failed
                    return false;
                }
                rd1.MoveNext();
            }

            return true;
        }

        /// <summary>
        /// Keeps items present in both inputs, advancing whichever side is smaller until one runs
        /// out. Example: {1, 3, 5} and {3, 4} give {3}. Nothing is reserved, because the result may
        /// be empty.
        /// </summary>
        public static bool SortedIntersection<T>(ICoreArrayBuilderT<T> result, ICoreSortedIteratorT<T> rd1, ICoreSortedIteratorT<T> rd2, IComparer<T> comparer = null)
        {
            if (!ResolveComparer(ref comparer))
            {
                return false; // Comparison couldn't be resolved
            }

            result.Clear();

            rd1.MoveFirst();
            rd2.MoveFirst();

            while (rd1.IsCurrentValid && rd2.IsCurrentValid)
            {
                int compare = comparer.Compare(rd1.Current, rd2.Current);
                if (compare < 0)
                {
                    rd1.MoveNext();
                }
                else if (compare > 0)
                {
                    rd2.MoveNext();
                }
                else
                {
                    if (!result.Add(rd1.Current))
                    { // Add failed
                        return false;
                    }
                    rd1.MoveNext();
                    rd2.MoveNext();
                }
            }

            return true;
        }

        /// <summary>
        /// Takes the value at the largest source key not above dstKey. When dstKey precedes every
        /// source key, it falls back to the first source value; it returns default only when the
        /// source is empty. With source {10: a, 20: b}, dstKey 5 gives a, 15 gives a and 25 gives
        /// b.
        /// </summary>
        public static TValue FillForwardValue<TKey, TValue>(TKey dstKey, ICoreMapIteratorTT<TKey, TValue> src)
        {
            if(!src.Find(dstKey, ECoreCompare.LE) && !src.MoveFirst())
            {
                return default(TValue);
            }
            return src.CurrentValue;
        }

        /// <summary>
        /// Each destination key is looked up on its own with Find, so dstKeys need not line up with
        /// the source keys. An empty dstKeys succeeds with dst cleared. An empty source fails,
        /// because there is no value to fill with.
        /// </summary>
        public static bool FillForward<TKey, TValue>(ICoreMapBuilderTT<TKey, TValue> dst, ICoreSortedIteratorT<TKey> dstKeys, ICoreMapIteratorTT<TKey, TValue> src)
        {
            dst.Clear();

            if (!dstKeys.MoveFirst()) // Moving through sorted destination keys
            {
                return true;
            }
            
            if(src.Count == 0)
            {
                return false;
            }

            while (dstKeys.IsCurrentValid)
            {
                TKey dstKey = dstKeys.Current;
                TValue dstValue = FillForwardValue(dstKey, src);
                
                if(!dst.Add(dstKey, dstValue))
                {
                    return false;
                }

                dstKeys.MoveNext();
            }

            return true;
        }

        /// <summary>
        /// Mirror of FillForwardValue: takes the value at the smallest source key not below dstKey,
        /// the last source value when no such key exists, or default for an empty source.
        /// </summary>
        public static TValue FillBackwardValue<TKey, TValue>(TKey dstKey, ICoreMapIteratorTT<TKey, TValue> src)
        {
            if (!src.Find(dstKey, ECoreCompare.GE) && !src.Find(dstKey, ECoreCompare.LE))
            {
                return default(TValue);
            }
            return src.CurrentValue;
        }

        /// <summary>
        /// Same walk as FillForward, with FillBackwardValue supplying each value.
        /// </summary>
        public static bool FillBackward<TKey, TValue>(ICoreMapBuilderTT<TKey, TValue> dst, ICoreSortedIteratorT<TKey> dstKeys, ICoreMapIteratorTT<TKey, TValue> src)
        {
            dst.Clear();

            if (!dstKeys.MoveFirst()) // Moving through sorted destination keys
            {
                return true;
            }

            if (src.Count == 0)
            {
                return false;
            }

            while (dstKeys.IsCurrentValid)
            {
                TKey dstKey = dstKeys.Current;
                TValue dstValue = FillBackwardValue(dstKey, src);

                if (!dst.Add(dstKey, dstValue))
                {
                    return false;
                }

                dstKeys.MoveNext();
            }

            return true;
        }

        /// <summary>
        /// Fraction of the way dstKey lies from prevKey to nextKey: 0 at prevKey, 1 at nextKey.
        /// Keys 10 and 20 with dstKey 12 give 0.2.
        /// </summary>
        private static double calcInterpolationFactor(double dstKey, double prevKey, double nextKey)
        {
            double distance = nextKey - prevKey;
            double factor = (dstKey - prevKey) / distance;
            return factor;
        }
        /// <summary>
        /// Date keys are measured in days through TotalDays, so the factor is a fraction of days.
        /// </summary>
        private static double toDouble(Date date)
        {
            double dayT = date.TotalDays;
            return dayT;
        }
        private static double calcInterpolationFactor(Date dstKey, Date prevKey, Date nextKey)
        {
            return calcInterpolationFactor(toDouble(dstKey), toDouble(prevKey), toDouble(nextKey));
        }
        /// <summary>
        /// Converts to seconds, keeping fractions of a second.
        /// </summary>
        private static double toDouble(DateTime dt)
        {
            // DateTime ticks are 100 ns each, so 10,000,000 ticks make one second.
            double timeT = dt.Ticks / 10000000.0;
            return timeT;
        }
        private static double calcInterpolationFactor(DateTime dstKey, DateTime prevKey, DateTime nextKey)
        {
            return calcInterpolationFactor(toDouble(dstKey), toDouble(prevKey), toDouble(nextKey));
        }

        /// <summary>
        /// Weighted blend: prevFactor weights prevValue, and the remainder weights nextValue.
        /// </summary>
        private static double calcInterpolatedValue(double prevFactor, double prevValue, double nextValue)
        {
            double nextFactor = 1 - prevFactor;
            return prevValue * prevFactor + nextValue * nextFactor;
        }
        private static double calcInterpolatedValue(Date dstKey, Date prevKey, Date nextKey, double prevValue, double nextValue)
        {
            // Passing 1 - factor makes each neighbor's weight fall as dstKey moves away from it.
            // With keys 10 and 20, values 2 and 4, and dstKey 12, the factor is 0.2, giving 2 ×
            // 0.8 + 4 × 0.2 = 2.4.
            double factor = calcInterpolationFactor(dstKey, prevKey, nextKey);
            return calcInterpolatedValue(1 - factor, prevValue, nextValue);
        }
        private static double calcInterpolatedValue(DateTime dstKey, DateTime prevKey, DateTime nextKey, double prevValue, double nextValue)
        {
            double factor = calcInterpolationFactor(dstKey, prevKey, nextKey);
            return calcInterpolatedValue(1 - factor, prevValue, nextValue);
        }

        /// <summary>
        /// Linear interpolation between the source points around dstKey. Find with LE lands on the
        /// nearest key at or below dstKey, and MoveNext steps to the following key. An exact key
        /// match returns its value directly. With a neighbor on one side only, that neighbor's
        /// value is held flat; with neither, 0.0 is returned.
        /// </summary>
        public static double InterpolateValue(Date dstKey, ICoreMapIteratorTT<Date, double> src)
        {
            bool prevFound = src.Find(dstKey, ECoreCompare.LE);
            
            // Key and value are read before the flags are checked; each pair is used only when its
            // found flag is true.
            Date prevKey = src.CurrentKey;
            double prevValue = src.CurrentValue;
            if (prevFound && prevKey == dstKey)
            {
                return prevValue;
            }
            
            // The following point is whatever MoveNext reaches from the iterator's position after
            // Find.
            bool nextFound = src.MoveNext();
            Date nextKey = src.CurrentKey;
            double nextValue = src.CurrentValue;

            if(prevFound && nextFound)
            {
                return calcInterpolatedValue(dstKey, prevKey, nextKey, prevValue, nextValue);
            }
            else if(prevFound)
            {
                return prevValue;
            }
            else if(nextFound)
            {
                return nextValue;
            }
            else
            {
                return 0.0;
            }
        }
        /// <summary>
        /// Same algorithm as the Date overload, with keys measured in seconds instead of days.
        /// </summary>
        public static double InterpolateValue(DateTime dstKey, ICoreMapIteratorTT<DateTime, double> src)
        {
            bool prevFound = src.Find(dstKey, ECoreCompare.LE);

            DateTime prevKey = src.CurrentKey;
            double prevValue = src.CurrentValue;
            if (prevFound && prevKey == dstKey)
            {
                return prevValue;
            }

            bool nextFound = src.MoveNext();
            DateTime nextKey = src.CurrentKey;
            double nextValue = src.CurrentValue;

            if (prevFound && nextFound)
            {
                return calcInterpolatedValue(dstKey, prevKey, nextKey, prevValue, nextValue);
            }
            else if (prevFound)
            {
                return prevValue;
            }
            else if (nextFound)
            {
                return nextValue;
            }
            else
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Same walk as FillForward, with each value interpolated linearly between its source
        /// neighbors.
        /// </summary>
        public static bool Interpolate(ICoreMapBuilderTT<Date, double> dst, ICoreSortedIteratorT<Date> dstKeys, ICoreMapIteratorTT<Date, double> src)
        {
            dst.Clear();

            if (!dstKeys.MoveFirst()) // Moving through sorted destination keys
            {
                return true;
            }

            if (src.Count == 0)
            {
                return false;
            }

            while (dstKeys.IsCurrentValid)
            {
                Date dstKey = dstKeys.Current;
                double dstValue = InterpolateValue(dstKey, src);

                if (!dst.Add(dstKey, dstValue))
                {
                    return false;
                }

                dstKeys.MoveNext();
            }

            return true;
        }

        public static bool Interpolate(ICoreMapBuilderTT<DateTime, double> dst, ICoreSortedIteratorT<DateTime> dstKeys, ICoreMapIteratorTT<DateTime, double> src)
        {
            dst.Clear();

            if (!dstKeys.MoveFirst()) // Moving through sorted destination keys
            {
                return true;
            }

            if (src.Count == 0)
            {
                return false;
            }

            while (dstKeys.IsCurrentValid)
            {
                DateTime dstKey = dstKeys.Current;
                double dstValue = InterpolateValue(dstKey, src);

                if (!dst.Add(dstKey, dstValue))
                {
                    return false;
                }

                dstKeys.MoveNext();
            }

            return true;
        }

        /// <summary>
        /// Dispatches to the Date or DateTime overload by checking TValue and TKey at runtime. The
        /// as casts succeed because the type checks make the constructed interface types identical.
        /// Any other value or key type returns false before dst is cleared, so dst is left
        /// untouched.
        /// </summary>
        public static bool Interpolate<TKey, TValue>(ICoreMapBuilderTT<TKey, TValue> dst, ICoreSortedIteratorT<TKey> dstKeys, ICoreMapIteratorTT<TKey, TValue> src)
        {
            if(typeof(TValue) != typeof(double))
            {
                return false;
            }

            if(typeof(TKey) == typeof(DateTime))
            {
                ICoreMapBuilderTT<DateTime, double> dstR = (dst as ICoreMapBuilderTT<DateTime, double>);
                ICoreSortedIteratorT<DateTime> dstKeysR = (dstKeys as ICoreSortedIteratorT<DateTime>);
                ICoreMapIteratorTT<DateTime, double> srcR = (src as ICoreMapIteratorTT<DateTime, double>);
                return Interpolate(dstR, dstKeysR, srcR);
            }

            if(typeof(TKey) == typeof(Date))
            {
                ICoreMapBuilderTT<Date, double> dstR = (dst as ICoreMapBuilderTT<Date, double>);
                ICoreSortedIteratorT<Date> dstKeysR = (dstKeys as ICoreSortedIteratorT<Date>);
                ICoreMapIteratorTT<Date, double> srcR = (src as ICoreMapIteratorTT<Date, double>);
                return Interpolate(dstR, dstKeysR, srcR);
            }

            return false;
        }
    }
}
