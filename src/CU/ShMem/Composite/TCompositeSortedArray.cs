/*
 * Wraps one root node that is built from the given range calculator and passes every call to it.
 * The root starts at the calculator's top level, so values are grouped into nested range buckets
 * that end in sorted leaves. Count is summed over the whole tree on each read.
 */
using System;
using System.Collections.Generic;

namespace CU.ShMem.Composite
{
    /// <summary>
    /// Public entry point. All operations go to a root node built from the given range calculator.
    /// </summary>
    public class TCompositeSortedArray<T> : ICompositeSortedArray<T> where T : unmanaged, IComparable<T>
    {
        private TCompositeSortedArrayNode<T> myRoot;

        public TCompositeSortedArray(ICompositeRangeCalculator<T> rangeCalculator)
        {
            myRoot = new TCompositeSortedArrayNode<T>(rangeCalculator);
        }

        public int Count => myRoot.Count;

        public T GetAt(int index)
        {
            // An index past the end returns a default T.
            return myRoot.GetAt(index);
        }

        public int IndexOf(T value)
        {
            return myRoot.IndexOf(value);
        }

        public bool Contains(T value)
        {
            return myRoot.Contains(value);
        }

        public bool Replace(T value)
        {
            // Missing range nodes on the value's path are created first.
            return myRoot.Replace(value);
        }

        public bool Remove(T value)
        {
            return myRoot.Remove(value);
        }

        public bool RemoveAt(int index)
        {
            // An index past the end returns false.
            return myRoot.RemoveAt(index);
        }

        public void RemoveAll()
        {
            myRoot.RemoveAll();
        }
    }
}
