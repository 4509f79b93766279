/*
 * Holds the values of one bottom-level bucket of the composite sorted array in a single
 * TSortedArray, and keeps the bucket range it was created for. Every query and edit goes straight
 * to that array. Signed int indexes are turned into the array's uint indexes on the way in, and
 * its uint Count is turned back into an int.
 */
using System;
using System.Collections.Generic;

namespace CU.ShMem.Composite
{
    internal class TCompositeSortedArrayLeaf<T> : TFlatObjectProxy, ICompositeSortedArrayNode<T> where T : unmanaged, IComparable<T>
    {
        private CompositeRange<T> myRange;
        private TSortedArray<T> myArray = new TSortedArray<T>();

        public TCompositeSortedArrayLeaf(CompositeRange<T> range) : base(null, false)
        {
            myRange = range;
            SetInner(myArray, true);
        }

        /// <summary>
        /// Builds the leaf and then inserts its first value at once, so a leaf created by a parent
        /// node is never empty at birth.
        /// </summary>
        public TCompositeSortedArrayLeaf(CompositeRange<T> range, T value) : this(range)
        {
            Replace(value);
        }

        public CompositeRange<T> Range => myRange;

        /// <summary>
        /// Level -1 puts the leaf one step below the lowest inner node, which has level 0 and is
        /// the node that creates leaves.
        /// </summary>
        public int Level => -1;

        public int Count => (int)myArray.Count;

        public T GetAt(int index)
        {
            // A negative index never reaches the array and yields a default T instead.
            if (index >= 0)
            {
                return myArray.GetAt((uint)index);
            }
            return new T();
        }

        public int IndexOf(T value)
        {
            return myArray.IndexOf(value);
        }

        public bool Contains(T value)
        {
            return myArray.Contains(value);
        }

        public bool Replace(T value)
        {
            // The call succeeds when the array's Replace result is zero or more.
            return myArray.Replace(value) >= 0;
        }

        public bool Remove(T value)
        {
            return myArray.Remove(value);
        }

        public bool RemoveAt(int index)
        {
            return myArray.RemoveAt((uint)index);
        }

        public void RemoveAll()
        {
            myArray.RemoveAll();
        }
    }
}
