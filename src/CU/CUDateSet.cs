/*
 * Holds a fixed set of Date values and answers membership, reducing any DateTime to a Date with
 * Date.From both when building the set and when querying it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CU {
    public class CUDateSet : ICUDateSet {
        /// <summary>
        /// Declared before Empty because static initializers run in text order; Empty's constructor
        /// assigns this set and would get null otherwise.
        /// </summary>
        private static readonly HashSet<Date> EmptySet = new HashSet<Date>();
        public static readonly CUDateSet Empty = new CUDateSet();

        private HashSet<Date> mySet = new HashSet<Date>();

        public CUDateSet() {
            mySet = EmptySet;
        }

        public CUDateSet(IEnumerable<Date> dates) {
            mySet = new HashSet<Date>(dates);
        }

        public CUDateSet(IEnumerable<DateTime> datetimes) {
            mySet = new HashSet<Date>();
            foreach (DateTime dt in datetimes) {
                mySet.Add(Date.From(dt));
            }
        }


        public bool Contains(Date d) {
            return mySet.Contains(d);
        }

        public bool Contains(DateTime dt) {
            return mySet.Contains(Date.From(dt));
        }
    }
}
