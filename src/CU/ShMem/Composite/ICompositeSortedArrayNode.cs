/*
 * Internal node contract that repeats the composite sorted array's members and adds the node's
 * level and its range of comparable values.
 */
using System;

namespace CU.ShMem.Composite
{
    interface ICompositeSortedArrayNode<T> where T: IComparable<T>
    {
        CompositeRange<T> Range { get; }
        int Level { get; }
        int Count { get; }

        T GetAt(int index);
        int IndexOf(T value);
        bool Contains(T value);

        bool Replace(T value);
        bool Remove(T value);
        bool RemoveAt(int index);
        void RemoveAll();

    }
}
