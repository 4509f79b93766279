using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace UI.BondAnalytics
{
    /// <summary>
    /// Provides extension sort methods for IList{T} classes.
    /// </summary>
    public static class SortAlgorithms
    {
        /// <summary>
        /// Represents an indexed item for sort algorithms.
        /// </summary>
        /// <typeparam name="T">Item type.</typeparam>
        private class IndexedItem<T> : ItemValue<T>, IComparable<IndexedItem<T>>
        {
            /// <summary>
            /// Index.
            /// </summary>
            readonly int _index;


            /// <summary>
            /// Constructor for IndexedItem class.
            /// </summary>
            /// <param name="item">Item.</param>
            /// <param name="index">Index of item.</param>
            /// <param name="propertyName">Property used to sort collection.</param>
            /// <param name="type">Item type.</param>
            public IndexedItem(T item, int index, string propertyName, Type type) :
                base(item, propertyName, type)
            {
                _index = index;
            }
            
            /// <summary>
            /// Compares the current instance with another index item of the same type and
            /// returns an integer that indicates whether the current instance precedes,
            /// follows, or occurs in the same position in the sort order as the other index item.
            /// </summary>
            /// <param name="other">An object to compare with this instance.</param>
            /// <returns>An value that indicates the relative order of the objects being compared.</returns>
            public int CompareTo(IndexedItem<T> other)
            {
                // Equal values fall back to the original position, so no two distinct entries
                // compare as equal, and a non-stable quick sort keeps equal items in their
                // original order when ascending.
                int res = base.CompareTo(other);
                return res != 0 ? res : _index - other._index;
            }           
        }


        /// <summary>
        /// Represents an item with value for sort algorithms.
        /// </summary>
        /// <typeparam name="T">Item type.</typeparam>
        private class Item<T>: ItemValue<T>
        {
            /// <summary>
            /// Item.
            /// </summary>
            readonly T _item;

            /// <summary>
            /// Constructor for Item class.
            /// </summary>
            /// <param name="item">Item.</param>
            /// <param name="propertyName">Property used to sort collection.</param>
            /// <param name="type">Item type.</param>
            public Item(T item, string propertyName, Type type) :
                base(item, propertyName, type)
            {
                _item = item;
            }

            /// <summary>
            /// Get stored item.
            /// </summary>
            /// <returns>Stored item.</returns>
            public T GetItem()
            {
                return _item;
            }
        }


        /// <summary>
        /// Represents an item value for sort algorithms.
        /// </summary>
        /// <typeparam name="T">ItemValue type.</typeparam>
        private class ItemValue<T> : IComparable<ItemValue<T>>
        {
            /// <summary>
            /// Item value.
            /// </summary>
            readonly object _value;

            /// <summary>
            /// Constructor for ItemValue class.
            /// </summary>
            /// <param name="item">Item.</param>
            /// <param name="propertyName">Property used to sort collection.</param>
            /// <param name="type">Item type.</param>
            public ItemValue(T item, string propertyName, Type type)
            {
                // The property value is read once here, so the comparisons that follow reuse it
                // instead of calling reflection again.
                _value = SortAlgorithms.GetValue(item, propertyName, type);
            }

            /// <summary>
            /// Get stored value.
            /// </summary>
            /// <returns>Stored value.</returns>
            public object GetValue()
            {
                return _value;
            }

            /// <summary>
            /// Compares the current instance with another item value of the same type and
            /// returns an integer that indicates whether the current instance value precedes,
            /// follows, or occurs in the same position in the sort order as the other index item.
            /// </summary>
            /// <param name="other">An object to compare with this instance.</param>
            /// <returns>An value that indicates the relative order of the objects being compared.</returns>
            public int CompareTo(ItemValue<T> other)
            {
                var val1 = this._value;
                var val2 = other._value;

                // Null values sort before any non-null value, and two nulls compare as equal.
                if (val1 is null)
                    return val2 is null ? 0 : -1;

                if (val2 is null)
                    return 1;

                // Only the left value is checked for IComparable. The right value is passed as is,
                // so both should have the same runtime type.
                if (val1 is IComparable comparable)
                    return comparable.CompareTo(val2);

                // Values without IComparable are ordered by their ToString text.
                return System.String.Compare(val1.ToString(), val2.ToString());
            }
        }


        /// <summary>
        /// Ascending predicate used to compare two objects values.
        /// </summary>
        /// <param name="fst">Fst object to compare.</param>
        /// <param name="snd">Snd object to compare.</param>
        /// <returns>True if Fst is greater than Snd, otherwise False.</returns>
        static bool AscendingPredicate(object fst, object snd)
        {
            // This returns true when fst must move after snd in ascending order. A null fst never
            // moves after anything, and a null snd always goes before a non-null fst, so nulls end
            // up first.
            if (fst == null)
                return false;

            if (snd == null)
                return true;

            if(fst is IComparable)
                return ((IComparable)fst).CompareTo(snd) > 0;            

            // Equal values return false, so callers do not swap them and their order is kept.
            return String.Compare(fst.ToString(), snd.ToString()) > 0; 
        }


        /// <summary>
        /// Ascending predicate used to compare two item values of the same type.
        /// </summary>
        /// <typeparam name="T">Item type.</typeparam>
        /// <param name="fst">Fst item to compare.</param>
        /// <param name="snd">Snd item to compare.</param>
        /// <returns>True if Fst is greater than Snd, otherwise False.</returns>
        static bool AscendingPredicate<T>(Item<T> fst, Item<T> snd)
        {
            return fst.CompareTo(snd) > 0;
        }


        /// <summary>
        /// Ascending predicate used to compare two items.
        /// </summary>
        /// <typeparam name="T">Item type.</typeparam>
        /// <param name="fst">Fst item to compare.</param>
        /// <param name="snd">Snd item to compare.</param>
        /// <param name="propertyName">Property used to compare values.</param>
        /// <returns>True if Fst is greater than Snd, otherwise False.</returns>
        static bool AscendingPredicate<T>(T fst, T snd, string propertyName)
        {
            return AscendingPredicate(GetValue<T>(fst, propertyName), GetValue<T>(snd, propertyName));
        }


        /// <summary>
        /// Descending predicate used to compare two objects values.
        /// </summary>
        /// <param name="fst">Fst object to compare.</param>
        /// <param name="snd">Snd object to compare.</param>
        /// <returns>True if Fst is less than Snd, otherwise False.</returns>
        static bool DescendingPredicate(object fst, object snd)
        {
            // This mirrors the ascending rule: true when fst must move after snd in descending
            // order. A null moves after any non-null value, so nulls end up last.
            if (fst == null)
                return snd != null;

            if (snd == null)
                return false;

            if (fst is IComparable)
                return ((IComparable)fst).CompareTo(snd) < 0;

            return String.Compare(fst.ToString(), snd.ToString()) < 0; 
        }


        /// <summary>
        /// Descending predicate used to compare two item values of the same type.
        /// </summary>
        /// <typeparam name="T">Item type.</typeparam>
        /// <param name="fst">Fst item to compare.</param>
        /// <param name="snd">Snd item to compare.</param>
        /// <returns>True if Fst is less than Snd, otherwise False.</returns>
        static bool DescendingPredicate<T>(Item<T> fst, Item<T> snd)
        {
            return fst.CompareTo(snd) < 0;
        }


        /// <summary>
        /// Descending predicate used to compare two items.
        /// </summary>
        /// <typeparam name="T">Item type.</typeparam>
        /// <param name="fst">Fst item to compare.</param>
        /// <param name="snd">Snd item to compare.</param>
        /// <param name="propertyName">Property used to compare values.</param>
        /// <returns>True if Fst is less than Snd, otherwise False.</returns>
        static bool DescendingPredicate<T>(T fst, T snd, string propertyName)
        {
            return DescendingPredicate(GetValue<T>(fst, propertyName), GetValue<T>(snd, propertyName));
        }


        /// <summary>
        /// Get value of property.
        /// </summary>
        /// <typeparam name="T">Item type.</typeparam>
        /// <param name="item">Item.</param>
        /// <param name="propertyName">Property name.</param>
        /// <returns>Value of property</returns>
        static object GetValue<T>(this T item, string propertyName)
        {
            // This uses the static type T, not the runtime type, to find the property. An unknown
            // property name yields null for every item, which leaves the order unchanged.
            return typeof(T).GetProperty(propertyName)?.GetValue(item, null);
        }


        /// <summary>
        /// Get value of property.
        /// </summary>
        /// <typeparam name="T">Item type.</typeparam>
        /// <param name="item">Item.</param>
        /// <param name="propertyName">Property name.</param>
        /// <param name="type">Item type.</param>
        /// <returns>Value of property.</returns>
        static object GetValue<T>(this T item, string propertyName, Type type)
        {
            // The property is looked up on the given type. If it is missing, the value is null.
            return type.GetProperty(propertyName)?.GetValue(item, null);
        }


        /// <summary>
        /// Sort list with Bubble Sort algorithm.
        /// </summary>
        /// <typeparam name="T">List item type.</typeparam>
        /// <param name="collection">List to sort.</param>
        /// <param name="sortDescription">Sort description,</param>
        public static void BubbleSort<T>(this IList<T> collection, SortDescription sortDescription)
        {
            Func<object, object, bool> predicate;
            
            if (sortDescription.Direction == ListSortDirection.Ascending)
                predicate = AscendingPredicate;
            else
                predicate = DescendingPredicate;

            bool swap;
            // After each pass the largest remaining item has reached the end of the range, so the
            // next pass can stop one place earlier. For an empty or single-item list the inner
            // loop never runs.
            int currentRange = collection.Count - 1;

            do
            {
                swap = false;

                for (int i = 0; i < currentRange; ++i)
                { 
                    // Values are read through reflection again on every comparison; nothing is
                    // cached.
                    if (predicate(GetValue(collection[i], sortDescription.PropertyName), 
                        GetValue(collection[i + 1], sortDescription.PropertyName)))
                    {
                        T temp = collection[i + 1];
                        collection[i + 1] = collection[i];
                        collection[i] = temp;
                        swap = true;
                    }
                }

                --currentRange;

            } while (swap);
        }


        /// <summary>
        /// Sort list with Merge Sort algorithm.
        /// </summary>
        /// <typeparam name="T">List item type.</typeparam>
        /// <param name="collection">List to sort.</param>
        /// <param name="sortDescription">Sort description,</param>
        public static void MergeSort<T>(this IList<T> collection, SortDescription sortDescription)
        {
            Func<object, object, bool> objPredicate;
            Func<Item<T>, Item<T>, bool> itemPredicate;
            
            if (sortDescription.Direction == ListSortDirection.Ascending)
            {
                objPredicate = AscendingPredicate;
                itemPredicate = AscendingPredicate;
            }
            else
            {
                objPredicate = DescendingPredicate;
                itemPredicate = DescendingPredicate;
            }

            int count = collection.Count;

            // Bottom-up merge: runs of width 1, 2, 4 and so on are merged in pairs. For 5 items
            // the widths are 1, 2 and 4.
            for (int size = 1; size < count; size <<= 1)
            {
                // Both queues are empty after each merge, so they are reused for every pair in
                // this pass.
                Type type = typeof(T);
                Queue<Item<T>> queue1 = new Queue<Item<T>>();
                Queue<Item<T>> queue2 = new Queue<Item<T>>();

                for (int start = 0; start < count; start += (size << 1))
                {
                    int left = start;
                    // Here middle is the exclusive end of the right run, clipped to count. The
                    // right run starts at right.
                    int middle = Math.Min(count, start + (size << 1));
                    int right = left + size;
                    
                    // A trailing run with no partner is already sorted and stays where it is.
                    if (right >= count)
                        continue;

                    int index1 = left;
                    int index2 = right;
                    
                    // Left items that need not move after the first right item are already in
                    // their final places, so merging starts at index1. For left [1,2,5] and right
                    // [3,4], merging starts at the 5.
                    while (index1 < right && !objPredicate(GetValue(collection[index1], sortDescription.PropertyName),
                        GetValue(collection[index2], sortDescription.PropertyName))) index1++;

                    // Items are copied into queues before the merge overwrites their slots in the
                    // list.
                    for (int i = index1; i < right; ++i)
                        queue1.Enqueue(new Item<T>(collection[i], sortDescription.PropertyName, type));

                    for (int i = right; i < middle; ++i)
                        queue2.Enqueue(new Item<T>(collection[i], sortDescription.PropertyName, type));

                    for (int i = index1; i < middle; i++)
                    {
                        if (queue1.Count == 0)
                        {
                            for (; i < middle; i++)
                                collection[i] = queue2.Dequeue().GetItem();

                            break;
                        }

                        if (queue2.Count == 0)
                        {
                            for (; i < middle; i++)
                                collection[i] = queue1.Dequeue().GetItem();

                            break;
                        }

                        // On ties the left item is taken first, which keeps equal items in their
                        // original order.
                        if (itemPredicate(queue1.Peek(), queue2.Peek()))
                            collection[i] = queue2.Dequeue().GetItem();
                        else
                            collection[i] = queue1.Dequeue().GetItem();
                    }
                }
            }
        }


        /// <summary>
        /// Sort list with Quick Sort algorithm.
        /// </summary>
        /// <typeparam name="T">List item type.</typeparam>
        /// <param name="collection">List to sort.</param>
        /// <param name="comparison">Comparison delegate.</param>
        /// <param name="first">Index of first item.</param>
        /// <param name="last">Index of last item.</param>
        public static void QuickSort<T>(this IList<T> collection, Comparison<T> comparison, int first, int last)
        {
            // This is the range base case: a range of zero or one item is already sorted. Both
            // bounds are inclusive.
            if (first >= last)
                return;

            // The first item of the range is the pivot and stays in place until the final swap.
            int next = first;
            int front = first;
            int back = last;

            do
            {
                while (front < last && comparison(collection[front], collection[next]) <= 0) ++front;
                while (back > next && comparison(collection[back], collection[next]) > 0) --back;

                // front stops at an item greater than the pivot, and back stops at one not
                // greater, so swapping them moves each to its side.
                if (front < back)
                {
                    T tmp = collection[front];
                    collection[front] = collection[back];
                    collection[back] = tmp;
                }

            } while (front < back);

            // back now marks the last item not greater than the pivot. Swapping the pivot there
            // puts it in its final position. For [3,1,4,2], back ends at 3 and the result is
            // [2,1,3,4].
            T t = collection[next];
            collection[next] = collection[back];
            collection[back] = t;

            // Recursion depth grows with the number of items when the input is already ordered,
            // because the first-item pivot then splits off only one item.
            QuickSort(collection, comparison, first, back - 1);
            QuickSort(collection, comparison, back + 1, last);
        }


        /// <summary>
        /// Sort list with Quick Sort algorithm.
        /// </summary>
        /// <typeparam name="T">List item type.</typeparam>
        /// <param name="collection">List to sort.</param>
        /// <param name="sortDescription">Sort description,</param>
        public static void QuickSort<T>(this IList<T> collection, SortDescription sortDescription)
        {
            Type type = typeof(T);
            int index = 0;
            // Items are used as dictionary keys, so the type T needs usable equality and hash
            // codes, and a null item cannot be added.
            Dictionary<T, IndexedItem<T>> indexedItems = new Dictionary<T, IndexedItem<T>>();

            foreach (T item in collection)
            {
                indexedItems[item] = new IndexedItem<T>(item, index++, sortDescription.PropertyName, type);
            }

            Comparison<T> comparison;            

            if (sortDescription.Direction == ListSortDirection.Ascending)
                comparison = (T fst, T snd) => { return indexedItems[fst].CompareTo(indexedItems[snd]); };
            else
                comparison = (T fst, T snd) => { return indexedItems[fst].CompareTo(indexedItems[snd]) * -1; };
            
            QuickSort(collection, comparison, 0, collection.Count - 1);
        }
    }
}
