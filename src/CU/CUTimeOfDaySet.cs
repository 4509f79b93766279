/*
 * Keeps distinct CUTimeOfDay values in a SortedSet, so enumeration and arrays are ascending, and
 * offers single and bulk add, remove and membership tests. DateTime input is wrapped by
 * ProxyEnumerable with a converter that builds a CUTimeOfDay from each item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CU.Core;

namespace CU {
    public class CUTimeOfDaySet : IEnumerable<CUTimeOfDay> {
        private SortedSet<CUTimeOfDay> mySet;

        public CUTimeOfDaySet() {
            mySet = new SortedSet<CUTimeOfDay>();
        }

        public CUTimeOfDaySet(IEnumerable<CUTimeOfDay> items) {
            mySet = new SortedSet<CUTimeOfDay>();
            Add(items);
        }

        public CUTimeOfDaySet(IEnumerable<DateTime> items) : this(convertEnumerable(items)) { }

        public int Count {
            get {
                return mySet.Count;
            }
        }

        public bool Contains(CUTimeOfDay item) {
            return mySet.Contains(item);
        }

        public bool ContainsAny(IEnumerable<CUTimeOfDay> items) {
            // Overlaps returns false for an empty items sequence, while IsSupersetOf in
            // ContainsAll returns true for one.
            return mySet.Overlaps(items);
        }

        public bool ContainsAny(IEnumerable<DateTime> items) {
            return ContainsAny(convertEnumerable(items));
        }

        public bool ContainsAll(IEnumerable<CUTimeOfDay> items) {
            return mySet.IsSupersetOf(items);
        }

        public bool ContainsAll(IEnumerable<DateTime> items) {
            return ContainsAll(convertEnumerable(items));
        }

        public bool Add(CUTimeOfDay item) {
            return mySet.Add(item);
        }

        /// <summary>
        /// Returns how many items were new to the set; duplicates count zero.
        /// </summary>
        public int Add(IEnumerable<CUTimeOfDay> items) {
            int result = 0;
            foreach (CUTimeOfDay item in items) {
                if (Add(item)) {
                    ++result;
                }
            }
            return result;
        }

        public int Add(IEnumerable<DateTime> items) {
            return Add(convertEnumerable(items));
        }

        public bool Remove(CUTimeOfDay item) {
            return mySet.Remove(item);
        }

        /// <summary>
        /// Returns how many items were actually present and removed.
        /// </summary>
        public int Remove(IEnumerable<CUTimeOfDay> items) {
            int result = 0;
            foreach (CUTimeOfDay item in items) {
                if (Remove(item)) {
                    ++result;
                }
            }
            return result;
        }

        public int Remove(IEnumerable<DateTime> items) {
            return Remove(convertEnumerable(items));
        }

        public void Clear() {
            mySet.Clear();
        }

        public CUTimeOfDay[] ToArray() {
            CUTimeOfDay[] result = new CUTimeOfDay[mySet.Count];
            int index = 0;
            foreach(CUTimeOfDay t in mySet) {
                result[index++] = t;
            }
            return result;
        }

        /// <summary>
        /// Reads ascending and writes from the last index down. Example: three items fill indices
        /// 2, 1, then 0, giving descending order.
        /// </summary>
        public CUTimeOfDay[] ToArrayReversed() {
            CUTimeOfDay[] result = new CUTimeOfDay[mySet.Count];
            int index = mySet.Count - 1;
            foreach(CUTimeOfDay t in mySet) {
                result[index--] = t;
            }
            return result;
        }

        public CUTimeOfDay[] ToArray(bool reverse) {
            return reverse ? this.ToArrayReversed() : this.ToArray();
        }

        public IEnumerator<CUTimeOfDay> GetEnumerator() {
            return mySet.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return mySet.GetEnumerator();
        }

        private static IEnumerable<CUTimeOfDay> convertEnumerable(IEnumerable<DateTime> srcEnumerable) {
            // Each DateTime goes through the CUTimeOfDay(DateTime) constructor as the wrapped
            // source is read.
            CUTimeOfDay convert(DateTime t) { return new CUTimeOfDay(t); }
            return new ProxyEnumerable<CUTimeOfDay, DateTime>(srcEnumerable, convert);
        }
    }
}
