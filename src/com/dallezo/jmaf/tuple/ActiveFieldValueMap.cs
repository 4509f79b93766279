/*
 * Stores values for active fields in a list indexed by position. Each field's position comes from
 * a static dictionary and list shared by every instance, so once any map first stores a field,
 * that field gets the same slot in all maps. A null slot means absent: size counts non-null slots
 * and lastIndex marks the highest slot that was filled, which bounds enumeration. Put and
 * RemoveInternal keep both counters in step, while EntrySet and MyIterator walk the slots up to
 * lastIndex and skip nulls. The overridden Hashtable members route through Get, Put and
 * RemoveInternal instead of the base table.
 */
namespace com.dallezo.jmaf.tuple
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using CommonUtility;

    /// <summary>
    /// A map from active fields to their values. The position of each field
    /// is kept in a field index shared by all instances.
    /// </summary>
    public class ActiveFieldValueMap : Hashtable, IEnumerable
    {
        /// <summary>
        /// Indexes are handed out in first-seen order and nothing here ever removes them; Clear on
        /// a map leaves them in place, so slot numbers only grow.
        /// </summary>
        private static readonly Dictionary<ActiveField, int> fieldIndexes = new Dictionary<ActiveField, int>();
        private static readonly List<ActiveField> fieldList = new List<ActiveField>();

        /// <summary>
        /// Views one slot of the outer map by position; the key comes from the shared list and the
        /// value is read live, so a later Put on that field shows through an existing Entry.
        /// </summary>
        private class Entry
        {
            private readonly ActiveFieldValueMap outerInstance;
            internal int index;

            internal Entry(ActiveFieldValueMap outerInstance, int index)
            {
                this.outerInstance = outerInstance;
                this.index = index;
            }

            public virtual ActiveField Key => fieldList[index];

            public virtual object Value => outerInstance.values[index];

            /// <summary>
            /// Returns the value just stored, as the assignment expression yields it, not the
            /// previous value.
            /// </summary>
            public virtual object SetValue(object value)
            {
                return outerInstance.values[index] = value;
            }
        } // Entry

        /// <summary>
        /// The inherited HashSet storage stays empty; foreach over this type uses the new
        /// GetEnumerator, which walks the outer map's slots, and Size and Empty forward to the
        /// outer counter.
        /// </summary>
        private class EntrySet : HashSet<KeyValuePair<ActiveField, object>>, IEnumerable<KeyValuePair<ActiveField, object>>
        {
            private readonly ActiveFieldValueMap outerInstance;

            public EntrySet(ActiveFieldValueMap outerInstance)
            {
                this.outerInstance = outerInstance;
            }

            public virtual int Size => outerInstance.size;

            public virtual bool Empty => outerInstance.size == 0;

            public new IEnumerator<KeyValuePair<ActiveField, object>> GetEnumerator()
            {
                return new MyIterator(outerInstance);

            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();

            }
        } // EntrySet

        /// <summary>
        /// Starts before slot 0 and reads the outer map live, so changes made during iteration are
        /// seen by later steps.
        /// </summary>
        private class MyIterator : IEnumerator<KeyValuePair<ActiveField, object>>
        {
            private readonly ActiveFieldValueMap outerInstance;

            internal int index = -1;

            public MyIterator(ActiveFieldValueMap outerInstance)
            {
                this.outerInstance = outerInstance;
            }
            /// <summary>
            /// Clears the current slot and, if it was the last occupied one, walks lastIndex back
            /// to the nearest non-null slot; size &gt; 0 means such a slot exists. Example: slots
            /// [a, null, b] at index 2 leave size 1 and lastIndex 0.
            /// </summary>
            public virtual void Remove()
            {
                outerInstance.values[index] = null;
                outerInstance.size--;
                if (index == outerInstance.lastIndex)
                {
                    if (outerInstance.size > 0)
                    {
                        while (outerInstance.values[outerInstance.lastIndex] == null)
                        {
                            outerInstance.lastIndex--;
                        }
                    }
                    else
                    {
                        outerInstance.lastIndex = -1;
                    }
                }
            }

            public void Dispose()
            {
            }

            /// <summary>
            /// The first check stops an exhausted iterator from advancing further; otherwise it
            /// steps past null slots. With slots [a, null, b] it yields indexes 0 and 2, then
            /// returns false.
            /// </summary>
            public bool MoveNext()
            {
                if (index > outerInstance.lastIndex)
                {
                    return false;
                }
                index++;
                while (index <= outerInstance.lastIndex && outerInstance.values[index] == null)
                {
                    index++;
                }
                if (index > outerInstance.lastIndex)
                {
                    return false;
                }
                return true;
            }

            public KeyValuePair<ActiveField, object> Current
            {
                get
                {
                    // Before the first MoveNext or after the end, a pair with null key and null
                    // value is returned instead of throwing.
                    if (index < 0 || index > outerInstance.lastIndex)
                    {
                        return new KeyValuePair<ActiveField, object>(null, null);
                    }
                    Entry e = new Entry(outerInstance, index);
                    return new KeyValuePair<ActiveField, object>(e.Key, e.Value);
                }
            }

            object IEnumerator.Current => Current;

            public void Reset()
            {
                index = -1;
            }
        } // MyIterator

        private void InitializeInstanceFields()
        {
            entrySet = new EntrySet(this);
        }

        private bool InstanceFieldsInitialized = false;
        /// <summary>
        /// Each constructor builds the EntrySet once; the flag starts false on every new instance,
        /// so the guard passes here.
        /// </summary>
        public ActiveFieldValueMap()
        {
            if (!InstanceFieldsInitialized)
            {
                InitializeInstanceFields();
                InstanceFieldsInitialized = true;
            }
        }

        public ActiveFieldValueMap(Hashtable map)
        {
            if (!InstanceFieldsInitialized)
            {
                InitializeInstanceFields();
                InstanceFieldsInitialized = true;
            }
            // Each source key is cast to ActiveField, so a key of another type throws
            // InvalidCastException; null values are stored as absent slots by Put.
            foreach (ActiveField key in map.Keys)
            {
                Put(key, map[key]);
            }
        }

        private List<Object> values = new List<object>();
        private int lastIndex = -1;
        private int size;
        private EntrySet entrySet;

        public override int Count => size;

        /// <summary>
        /// Enumerates a snapshot Hashtable, so later changes to this map do not affect it, and the
        /// order follows that table, not slot order.
        /// </summary>
        public override IDictionaryEnumerator GetEnumerator()
        {
            Hashtable copy = new Hashtable();
            foreach (KeyValuePair<ActiveField, object> e in entrySet)
            {
                copy[e.Key] = e.Value;
            }
            return copy.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Writes one DictionaryEntry per non-null slot from arrayIndex on; the array needs room
        /// for Count elements from there.
        /// </summary>
        public override void CopyTo(Array array, int arrayIndex)
        {
            foreach (KeyValuePair<ActiveField, object> e in entrySet)
            {
                array.SetValue(new DictionaryEntry(e.Key, e.Value), arrayIndex++);
            }
        }

        /// <summary>
        /// Keys that are not ActiveField become null through the as cast and are passed on as null.
        /// </summary>
        public override object this[object key]
        {
            get => Get(key as ActiveField);

            set => Put(key as ActiveField, value);
        }

        public override void Add(object key, object value)
        {
            Put(key as ActiveField, value);
        }

        /// <summary>
        /// A field counts as present only when its slot lies within this map's list and holds a
        /// non-null value; fields that other maps registered are absent here.
        /// </summary>
        public override bool Contains(object key)
        {
            if (!fieldIndexes.ContainsKey(key as ActiveField))
            {
                return false;
            }
            int index = fieldIndexes[key as ActiveField];
            return (index < values.Count && values[index] != null);
        }

        /// <summary>
        /// Lists every field in the shared index, in slot order, including fields with no value in
        /// this map.
        /// </summary>
        public override ICollection Keys => fieldList.ToArray();

        /// <summary>
        /// Exposes the slot list itself, with a null for each empty slot.
        /// </summary>
        public override ICollection Values => values;

        public override bool ContainsKey(object key)
        {
            if (!fieldIndexes.ContainsKey(key as ActiveField))
            {
                return false;
            }
            int index = fieldIndexes[key as ActiveField];
            return (index < values.Count && values[index] != null);
        }

        public override void Remove(object key)
        {
            RemoveInternal(key as ActiveField);
        }

        /// <summary>
        /// Tests if this map contains no key-value mappings.
        /// </summary>
        public bool Empty => size == 0;

        /// <summary>
        /// Null is never reported as contained, because null marks an empty slot.
        /// </summary>
        public override bool ContainsValue(object value)
        {
            if (value == null)
            {
                return false;
            }
            foreach (object v in values)
            {
                if (v != null && value.Equals(v))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the value to which this map maps the given ActiveField, or 
        /// null if the map contains no mapping for the key.
        /// 
        /// @param key the key whose associated value is to be returned.  
        /// 
        /// @return the value to which this map maps the key, or null if 
        /// the map contains no mapping for this key.
        /// </summary>
        public object Get(ActiveField key)
        {
            if (!fieldIndexes.ContainsKey(key))
            {
                return null;
            }
            int index = fieldIndexes[key];
            // A field that another map registered with a slot past this map's list end reads as
            // null rather than throwing.
            if (index >= values.Count)
            {
                return null;
            }
            return values[index];
        }

        /// <summary>
        /// Associates the specified value with the specified ActiveField in this map.  
        /// If the map previously contained a mapping for this key, the
        /// old value is replaced.
        /// 
        /// @param key key with which the specified value is to be associated.  
        /// @param value value to be associated with the specified key.
        /// @return previous value associated with specified 
        /// <code>ActiveField</code>, or <code>null</code> if there was no mapping
        /// for <code>key</code>.
        /// </summary>
        public object Put(ActiveField key, object value)
        {
            // Example: other maps registered A, B and C at slots 0 to 2, and this empty map stores
            // v for C. The list is padded to [null, null, v], size becomes 1, lastIndex becomes 2,
            // and null is returned.
            int index;
            if (!fieldIndexes.ContainsKey(key))
            {
                index = fieldList.Count;
                fieldList.Add(key);
                fieldIndexes[key] = index;
            }
            else
            {
                index = fieldIndexes[key];
            }
            object response = null;
            if (values.Count <= index)
            {
                for (int i = values.Count; i <= index; i++)
                {
                    values.Add(null);
                }
            }
            else
            {
                response = values[index];
            }
            // A slot that was empty before counts as a new entry once it holds a value.
            if (response == null && value != null)
            {
                size++;
            }
            // Storing null makes the slot count as absent to later reads, so size is reduced, but
            // lastIndex is not.
            else if (response != null && value == null)
            {
                size--;
            }
            values[index] = value;
            // Raising lastIndex lets enumeration reach the newly written slot.
            if (index > lastIndex)
            {
                lastIndex = index;
            }
            return response;
        }

        public object RemoveInternal(ActiveField key)
        {
            if (!fieldIndexes.ContainsKey(key))
            {
                return null;
            }
            int index = fieldIndexes[key];
            // A slot past the list end counts as absent, so nothing changes and null is returned.
            object response = index < values.Count ? values[index] : null;
            if (response != null)
            {
                size--;
                values[index] = null;
                // Same walk-back as MyIterator.Remove: with slots [a, null, b], removing b leaves
                // size 1 and lastIndex 0. When size reaches 0 the walk is skipped and lastIndex
                // resets to -1.
                if (index == lastIndex)
                {
                    if (size > 0)
                    {
                        while (values[lastIndex] == null)
                        {
                            lastIndex--;
                        }
                    }
                    else
                    {
                        lastIndex = -1;
                    }
                }
            }
            return response;
        }

        /// <summary>
        /// Removes all mappings from this map.
        /// </summary>
        public override void Clear()
        {
            // Only this map's slots are dropped; the shared index keeps its assignments, so a
            // later Put reuses each field's old slot.
            values.Clear();
            size = 0;
            lastIndex = -1;
        }
    }
}
