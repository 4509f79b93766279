/*
 * Builds a tree of buckets over ordered unmanaged values. Each node sorts its children by the
 * begin of the range that the range calculator gives for the node's level. A level 0 node holds
 * leaves, and a higher node holds nodes one level down. The root constructor starts at LevelCount
 * with an empty range. Replace builds missing children on the way down. Positional calls (GetAt,
 * RemoveAt, IndexOf) walk the children in key order and add up their counts, so a position spans
 * the whole subtree. Remove and RemoveAll empty the children but leave them in myChildren.
 */
using System;
using System.Collections.Generic;

namespace CU.ShMem.Composite
{
    internal class TCompositeSortedArrayNode<T> : ICompositeSortedArrayNode<T> where T : unmanaged, IComparable<T>
    {
        private CompositeRange<T> myRange;
        private ICompositeRangeCalculator<T> myRangeCalculator;
        private int myLevel;

        /// <summary>
        /// Children are keyed by their range Begin, so iterating Values visits buckets in ascending
        /// key order, which the positional methods rely on.
        /// </summary>
        private SortedList<T, ICompositeSortedArrayNode<T>> myChildren = new SortedList<T, ICompositeSortedArrayNode<T>>();

        public TCompositeSortedArrayNode(CompositeRange<T> range, ICompositeRangeCalculator<T> rangeCalculator, int level)
        {
            myRange = range;
            myRangeCalculator = rangeCalculator;
            myLevel = level;
        }

        public TCompositeSortedArrayNode(CompositeRange<T> range, T value, ICompositeRangeCalculator<T> rangeCalculator, int level) : this(range, rangeCalculator, level)
        {
            Replace(value);
        }

        /// <summary>
        /// Root constructor: the range is default and the level equals the calculator's LevelCount,
        /// so the root's children use the top level's ranges.
        /// </summary>
        public TCompositeSortedArrayNode(ICompositeRangeCalculator<T> rangeCalculator)
        {
            myRange = new CompositeRange<T>();
            myRangeCalculator = rangeCalculator;
            myLevel = myRangeCalculator.LevelCount;
        }

        public CompositeRange<T> Range => myRange;

        public int Level => myLevel;

        /// <summary>
        /// Recomputed on every read by walking the whole subtree; nothing is cached.
        /// </summary>
        public int Count => calcCount();

        public T GetAt(int index)
        {
            // Skips whole children until the remaining index falls inside one. Example: with child
            // counts 3 and 5, index 4 skips the first (4-3=1) and returns the second child's item
            // 1. An index past the end, or a negative one, returns default T.
            int posIndex = index;
            foreach (var child in myChildren.Values)
            {
                int childCount = child.Count;
                if (childCount <= posIndex)
                {
                    posIndex -= childCount;
                    continue;
                }
                return child.GetAt(posIndex);
            }
            return new T();
        }

        public int IndexOf(T value)
        {
            // The child is located through Calculate(...).Begin here, but through CalculateBegin
            // in FindChild, so both must give the same begin for a level.
            var begin = myRangeCalculator.Calculate(myLevel, value).Begin;
            int ichild = myChildren.Keys.IndexOf(begin);
            if (ichild < 0)
            {
                return -1;
            }
            int index = myChildren.Values[ichild].IndexOf(value);
            if (index < 0)
            {
                return -1;
            }

            // Adds the counts of all earlier children to the local index. Example: if the value is
            // at index 2 in child 1 and child 0 holds 3 values, the result is 5.
            int childIndexOffset = 0;
            for (int i = 0; i < ichild; i++)
            {
                childIndexOffset += myChildren.Values[i].Count;
            }

            int totalIndex = childIndexOffset + index;

            return totalIndex;
        }

        public bool Contains(T value)
        {
            var child = FindChild(value);
            if (child == null)
            {
                return false;
            }
            return child.Contains(value);
        }

        /// <summary>
        /// A missing bucket is created first, so Replace always reaches a leaf. Creating the child
        /// already inserts the value, and this call then runs Replace on it a second time.
        /// </summary>
        public bool Replace(T value)
        {
            var child = FindChild(value);
            if (child == null)
            {
                child = ConstructChild(value);
            }

            return child.Replace(value);
        }

        public bool Remove(T value)
        {
            var child = FindChild(value);
            if (child == null)
            {
                return false;
            }
            return child.Remove(value);
        }

        /// <summary>
        /// Works like GetAt. An index beyond the total count returns false.
        /// </summary>
        public bool RemoveAt(int index)
        {
            int posIndex = index;
            foreach (var child in myChildren.Values)
            {
                int childCount = child.Count;
                if (childCount <= posIndex)
                {
                    posIndex -= childCount;
                    continue;
                }

                return child.RemoveAt(posIndex);
            }
            return false;
        }

        /// <summary>
        /// Clears the values but keeps the child buckets, so later Replace calls reuse them.
        /// </summary>
        public void RemoveAll()
        {
            foreach (var child in myChildren.Values)
            {
                child.RemoveAll();
            }
        }

        /// <summary>
        /// The new child is built with the value, and that builds the whole chain of descendants
        /// down to a leaf holding it.
        /// </summary>
        private ICompositeSortedArrayNode<T> ConstructChild(T value)
        {
            var range = myRangeCalculator.Calculate(myLevel, value);
            ICompositeSortedArrayNode<T> child;
            if (myLevel == 0)
            {
                child = new TCompositeSortedArrayLeaf<T>(range, value);
            }
            else
            {
                child = new TCompositeSortedArrayNode<T>(range, value, myRangeCalculator, myLevel - 1);
            }

            // Stored under the child's own Range.Begin. FindChild must later compute the same key
            // from the value, or the child will not be found.
            myChildren[child.Range.Begin] = child;
            return child;
        }

        /// <summary>
        /// Returns null when no child bucket exists yet for the value's range at this level.
        /// </summary>
        private ICompositeSortedArrayNode<T> FindChild(T value)
        {
            var begin = myRangeCalculator.CalculateBegin(myLevel, value);
            myChildren.TryGetValue(begin, out ICompositeSortedArrayNode<T> child);
            return child;
        }

        private int calcCount()
        {
            int count = 0;
            foreach (var child in myChildren.Values)
            {
                count += child.Count;
            }
            return count;
        }

        /// <summary>
        /// Sums the counts of the children placed before childIndex in key order. It returns 0 for
        /// an index of 0 or less.
        /// </summary>
        private int calcCountBefore(int childIndex)
        {
            int count = 0;
            for (int i = 0; i < childIndex; i++)
            {
                count += myChildren.Values[i].Count;
            }
            return count;
        }

        private int calcCountBefore(ICompositeSortedArrayNode<T> child)
        {
            // IndexOfKey gives -1 for an unknown begin, and the sum is then 0.
            int childIndex = myChildren.IndexOfKey(child.Range.Begin);
            return calcCountBefore(childIndex);
        }
    }
}
