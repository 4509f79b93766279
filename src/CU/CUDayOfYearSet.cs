/*
 * Models days of the year with no year attached. CUDayOfYearRange is a First/Last pair whose
 * validity sets its shape: an invalid First means empty, an invalid Last means a single day, equal
 * ends mean a whole year starting anywhere, and First after Last means a range wrapping past the
 * year end. CUDayOfYearSet keeps distinct CUDayOfYear values in a SortedSet, so enumeration and
 * arrays come out ascending. Date and DateTime inputs are wrapped by ProxyEnumerable with a
 * converter before reaching the set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CU.Core;

namespace CU {
    public struct CUDayOfYearRange : IEquatable<CUDayOfYearRange> {
        public static readonly CUDayOfYearRange Empty = new CUDayOfYearRange(CUDayOfYear.Invalid, CUDayOfYear.Invalid);
        public static readonly CUDayOfYearRange Complete = new CUDayOfYearRange(CUDayOfYear.YearStart, CUDayOfYear.YearEnd);

        public static CUDayOfYearRange CompleteFrom(CUDayOfYear start) {
            // Equal First and Last is the whole-year shape, so the range covers every day and is
            // anchored at start.
            return new CUDayOfYearRange(start, start);
        }

        public static CUDayOfYearRange CompleteFromNow {
            get { return CompleteFrom((CUDayOfYear)DateTime.Now); }
        }

        public static CUDayOfYearRange CompleteFromUtcNow {
            get { return CompleteFrom((CUDayOfYear)DateTime.UtcNow); }
        }

        public CUDayOfYear First;
        public CUDayOfYear Last;

        public CUDayOfYearRange(CUDayOfYear first, CUDayOfYear last) {
            First = first;
            Last = last;
        }

        public CUDayOfYearRange(CUDayOfYear singleDayOfYear) {
            First = singleDayOfYear;
            // An invalid Last marks the range as a single day.
            Last = CUDayOfYear.Invalid;
        }

        public bool IsValid {
            get { return First.IsValid; }
        }

        public bool IsEmpty {
            get { return !First.IsValid; }
        }

        public bool IsSingle {
            get { return First.IsValid && !(Last.IsValid); }
        }

        public bool IsComplete {
            get { return First.IsValid && (First == Last); }
        }

        public bool IsWrapped {
            get { return First > Last && Last.IsValid; }
        }

        /// <summary>
        /// Complete is tested before the ordered case, where First == Last would otherwise admit
        /// only that one day.
        /// </summary>
        public bool Contains(CUDayOfYear doy) {
            if (IsEmpty) {
                return false;
            }
            if (IsComplete) {
                return true;
            }
            if (IsSingle) {
                return doy == First;
            }
            if (IsWrapped) {
                // A wrapped range runs from First to the year end and from the year start to Last,
                // so a day passes if it lies in either tail.
                return doy >= First || doy <= Last;
            }
            // else everything is ordered properly
            return doy >= First && doy <= Last;
        }

        /// <summary>
        /// Two ranges overlap when either holds an endpoint of the other. The Last checks are
        /// skipped when that Last is invalid, which is the single-day shape.
        /// </summary>
        public bool IntersectsWith(CUDayOfYearRange other) {
            if (IsEmpty || other.IsEmpty) {
                return false;
            }
            if (IsComplete || other.IsComplete) {
                return true;
            }
            // Single case is degenerate
            if (Contains(other.First)) {
                return true;
            }
            if (other.Contains(First)) {
                return true;
            }
            if (other.Last.IsValid && Contains(other.Last)) {
                return true;
            }
            if (this.Last.IsValid && other.Contains(Last)) {
                return true;
            }
            return false;
        }

        public bool Equals(CUDayOfYearRange other) {
            // Field-wise comparison, so two complete ranges anchored at different days are not
            // equal.
            return First == other.First && Last == other.Last;
        }

        public override string ToString() {
            return string.Format("{0}:{1}", First, Last);
        }
    }

    public class CUDayOfYearSet : IEnumerable<CUDayOfYear> {
        private SortedSet<CUDayOfYear> mySet;

        public CUDayOfYearSet() {
            mySet = new SortedSet<CUDayOfYear>();
        }

        public CUDayOfYearSet(IEnumerable<CUDayOfYear> items) {
            mySet = new SortedSet<CUDayOfYear>();
            Add(items);
        }

        public CUDayOfYearSet(IEnumerable<Date> items) : this(convertEnumerable(items)) { }

        public CUDayOfYearSet(IEnumerable<DateTime> items) : this(convertEnumerable(items)) { }

        public int Count {
            get {
                return mySet.Count;
            }
        }

        public CUDayOfYear Min {
            get {
                // SortedSet.Min returns the default value when the set is empty, so check Count
                // first; Max below behaves the same.
                return mySet.Min;
            }
        }

        public CUDayOfYear Max {
            get {
                return mySet.Max;
            }
        }

        public bool Contains(CUDayOfYear item) {
            return mySet.Contains(item);
        }

        public bool ContainsAny(IEnumerable<CUDayOfYear> items) {
            // Overlaps is false for an empty items sequence, while IsSupersetOf in ContainsAll is
            // true for it.
            return mySet.Overlaps(items);
        }

        public bool ContainsAny(IEnumerable<Date> items) {
            return ContainsAny(convertEnumerable(items));
        }

        public bool ContainsAny(IEnumerable<DateTime> items) {
            return ContainsAny(convertEnumerable(items));
        }

        public bool ContainsAll(IEnumerable<CUDayOfYear> items) {
            return mySet.IsSupersetOf(items);
        }

        public bool ContainsAll(IEnumerable<Date> items) {
            return ContainsAll(convertEnumerable(items));
        }

        public bool ContainsAll(IEnumerable<DateTime> items) {
            return ContainsAll(convertEnumerable(items));
        }

        public void Clear() {
            mySet.Clear();
        }

        public bool Add(CUDayOfYear item) {
            return mySet.Add(item);
        }

        /// <summary>
        /// Counts only items that were new to the set, so duplicates already present or repeated
        /// within items add nothing.
        /// </summary>
        public int Add(IEnumerable<CUDayOfYear> items) {
            int result = 0;
            foreach (CUDayOfYear item in items) {
                if (Add(item)) {
                    ++result;
                }
            }
            return result;
        }

        public int Add(IEnumerable<Date> items) {
            return Add(convertEnumerable(items));
        }

        public int Add(IEnumerable<DateTime> items) {
            return Add(convertEnumerable(items));
        }

        public bool Remove(CUDayOfYear item) {
            return mySet.Remove(item);
        }

        public int Remove(IEnumerable<CUDayOfYear> items) {
            int result = 0;
            foreach (CUDayOfYear item in items) {
                if (Remove(item)) {
                    ++result;
                }
            }
            return result;
        }

        public int Remove(IEnumerable<Date> items) {
            return Remove(convertEnumerable(items));
        }

        public int Remove(IEnumerable<DateTime> items) {
            return Remove(convertEnumerable(items));
        }

        /// <summary>
        /// result must have room for Count items starting at startOffset.
        /// </summary>
        public void CopyTo(CUDayOfYear[] result, int startOffset = 0) {
            int index = startOffset;
            foreach (CUDayOfYear item in mySet) {
                result[index++] = item;
            }
        }

        public void CopyToReversed(CUDayOfYear[] result, int startOffset = 0) {
            // Reads ascending and writes from the far end backward, giving descending order.
            // Example: Count 3 and startOffset 2 write indices 4, 3, then 2.
            int index = startOffset + mySet.Count - 1;
            foreach (CUDayOfYear item in mySet) {
                result[index--] = item;
            }
        }

        public void CopyTo(CUDayOfYear[] result, int startOffset, bool reverse) {
            if (reverse) {
                CopyToReversed(result, startOffset);
            } else {
                CopyTo(result, startOffset);
            }
        }

        public CUDayOfYear[] ToArray(bool reverse = false) {
            var result = new CUDayOfYear[mySet.Count];
            CopyTo(result, 0, reverse);
            return result;
        }

        public IEnumerator<CUDayOfYear> GetEnumerator() {
            return mySet.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return mySet.GetEnumerator();
        }

        private static IEnumerable<CUDayOfYear> convertEnumerable(IEnumerable<Date> srcEnumerable) {
            // Each Date is turned into a CUDayOfYear through its constructor while ProxyEnumerable
            // wraps the source.
            CUDayOfYear convert(Date d) { return new CUDayOfYear(d); };
            return new ProxyEnumerable<CUDayOfYear, Date>(srcEnumerable, convert);
        }

        private static IEnumerable<CUDayOfYear> convertEnumerable(IEnumerable<DateTime> srcEnumerable) {
            CUDayOfYear convert(DateTime t) { return new CUDayOfYear(t); };
            return new ProxyEnumerable<CUDayOfYear, DateTime>(srcEnumerable, convert);
        }
    }
}
