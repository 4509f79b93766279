using System;
using System.Collections.Generic;

namespace DORLABEX.Common.Algorithms
{
    /// <summary>
    /// Binary max-heap ordered by the given comparison: Pop returns the item that compares
    /// highest. Used to merge several sorted columns into one sequence.
    /// </summary>
    public class MaxHeap<T>
    {
        private readonly List<T> myItems = new List<T>();
        private readonly Comparison<T> myCompare;

        public MaxHeap(IEnumerable<T> items, Comparison<T> compare)
        {
            myCompare = compare;
            foreach (var item in items)
                Push(item);
        }

        public bool IsEmpty => myItems.Count == 0;

        public int Count => myItems.Count;

        public void Push(T item)
        {
            myItems.Add(item);
            int child = myItems.Count - 1;
            while (child > 0)
            {
                int parent = (child - 1) / 2;
                if (myCompare(myItems[child], myItems[parent]) <= 0)
                    break;
                Swap(child, parent);
                child = parent;
            }
        }

        /// <summary>
        /// Removes and returns the highest item; throws on an empty heap.
        /// </summary>
        public T Pop()
        {
            if (myItems.Count == 0)
                throw new InvalidOperationException("The heap is empty.");

            T top = myItems[0];
            int last = myItems.Count - 1;
            myItems[0] = myItems[last];
            myItems.RemoveAt(last);

            int parent = 0;
            while (true)
            {
                int left = 2 * parent + 1;
                if (left >= myItems.Count)
                    break;
                int right = left + 1;
                int larger = right < myItems.Count && myCompare(myItems[right], myItems[left]) > 0 ? right : left;
                if (myCompare(myItems[larger], myItems[parent]) <= 0)
                    break;
                Swap(parent, larger);
                parent = larger;
            }
            return top;
        }

        private void Swap(int a, int b)
        {
            T tmp = myItems[a];
            myItems[a] = myItems[b];
            myItems[b] = tmp;
        }
    }
}
