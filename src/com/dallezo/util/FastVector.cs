/*
 * Keeps an ordered list of objects in the array elementData, where only the first elementCount
 * slots hold live elements. Every add or insert calls EnsureCapacityHelper first, which replaces
 * the array with a larger copy when it is full. Every removal shifts the tail down and nulls the
 * vacated slots, so slots from elementCount up to the array length stay null. Most structural
 * changes increment modCount, and Clone resets it. Index checks compare against elementCount
 * rather than the array length, and many methods leave a negative index to the array access.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;

namespace com.dallezo.util
{
    /// <summary>
    /// Growable object list; only slots below elementCount are live, and vacated slots are nulled
    /// so they hold no references.
    /// </summary>
    [Serializable]
    public class FastVector : System.ICloneable
    {
        /// <summary>
        /// Backing store whose length is the capacity; growth and TrimToSize replace it with a new
        /// array rather than resizing in place.
        /// </summary>
        protected internal object[] elementData;
        /// <summary>
        /// Number of live elements; all upper-bound index checks in this class compare against it.
        /// </summary>
        protected internal int elementCount;
        /// <summary>
        /// Fixed at construction; the two-argument constructor is the only one that sets it, and
        /// the others pass 0, so they grow by doubling.
        /// </summary>
        protected internal int capacityIncrement;

        private const long serialVersionUID = -2767605614048989439L;

        /// <summary>
        /// Not serialized, so it restarts at zero after deserialization, matching the reset in
        /// Clone.
        /// </summary>
        [NonSerialized]
        protected internal int modCount;

        /// <summary>
        /// Rejects only a negative capacity; zero is accepted, and elementCount starts at 0.
        /// </summary>
        public FastVector(int initialCapacity, int capacityIncrement)
        {
            if (initialCapacity < 0)
                throw new System.ArgumentException("Illegal Capacity: " + initialCapacity);
            elementData = new object[initialCapacity];
            this.capacityIncrement = capacityIncrement;
        }

        /// <summary>
        /// Presizes to exactly the other vector's size and appends its elements in order, so the
        /// elements are shared but the arrays are not; an empty source gives capacity 0.
        /// </summary>
        public FastVector(FastVector other) : this(other.Size)
        {
            for (int i = 0; i < other.Size; i++)
                Add(other.ElementAt(i));
        }

        public FastVector(int initialCapacity)
            : this(initialCapacity, 0)
        {
        }

        /// <summary>
        /// Default capacity 10, growing by doubling.
        /// </summary>
        public FastVector() : this(10)
        {
        }

        /// <summary>
        /// Copies only the live elements; anArray must hold at least elementCount slots, otherwise
        /// Array.Copy throws.
        /// </summary>
        public void CopyInto(object[] anArray)
        {
            Array.Copy(elementData, 0, anArray, 0, elementCount);
        }

        /// <summary>
        /// Shrinks capacity to exactly elementCount; for example, 3 elements in a capacity of 10
        /// leave an array of length 3, and an empty vector gets a zero-length array.
        /// </summary>
        public void TrimToSize()
        {
            modCount++;
            int oldCapacity = elementData.Length;
            if (elementCount < oldCapacity)
            {
                object[] oldData = elementData;
                elementData = new object[elementCount];
                Array.Copy(oldData, 0, elementData, 0, elementCount);
            }
        }

        /// <summary>
        /// Counts as a modification even when the capacity is already large enough and nothing is
        /// reallocated.
        /// </summary>
        public void EnsureCapacity(int minCapacity)
        {
            modCount++;
            EnsureCapacityHelper(minCapacity);
        }

        private void EnsureCapacityHelper(int minCapacity)
        {
            int oldCapacity = elementData.Length;
            if (minCapacity > oldCapacity)
            {
                object[] oldData = elementData;
                // A positive capacityIncrement grows linearly, otherwise capacity doubles.
                // Example: capacity 10 with increment 0 grows to 20; a minCapacity of 25 raises it
                // to 25.
                int newCapacity = (capacityIncrement > 0) ? (oldCapacity + capacityIncrement) : (oldCapacity * 2);
                if (newCapacity < minCapacity)
                {
                    // Doubling a zero capacity stays zero, so the required minimum always wins
                    // here.
                    newCapacity = minCapacity;
                }
                elementData = new object[newCapacity];
                // Copies only live slots, so every slot from elementCount onward in the new array
                // is null.
                Array.Copy(oldData, 0, elementData, 0, elementCount);
            }
        }

        /// <summary>
        /// Example: with size 5, setting 3 nulls slots 3 and 4; setting 8 grows capacity to at
        /// least 8, and slots 5 to 7 read as null.
        /// </summary>
        public int Size
        {
            get => elementCount;
            set
            {
                modCount++;
                if (value > elementCount)
                {
                    EnsureCapacityHelper(value);
                }
                else
                {
                    // Shrinking nulls the dropped slots; growing leaves the new slots as null from
                    // the fresh array.
                    for (int i = value; i < elementCount; i++)
                        elementData[i] = null;
                }
                elementCount = value;
            }
        }

        public int Capacity()
        {
            return elementData.Length;
        }

        public bool Empty => elementCount == 0;

        /// <summary>
        /// Returns a live view over this vector, not a snapshot; changes made during enumeration
        /// are seen by later MoveNext and Current calls.
        /// </summary>
        public IEnumerator Elements()
        {
            return new EnumerationAnonymousInnerClassHelper(this);
        }

        private class EnumerationAnonymousInnerClassHelper : IEnumerator
        {
            private readonly FastVector outerInstance;

            public EnumerationAnonymousInnerClassHelper(FastVector outerInstance)
            {
                this.outerInstance = outerInstance;
                // Starts before the first element, so the first MoveNext moves to index 0.
                count = -1;
            }

            internal int count;

            public bool MoveNext()
            {
                // Checks against the live count on each call, so removals during enumeration end
                // it early rather than reading stale slots.
                if (count + 1 >= outerInstance.elementCount)
                    return false;
                count++;
                return true;
            }

            public object Current
            {
                get
                {
                    if (count < outerInstance.elementCount)
                        return outerInstance.elementData[count];
                    throw new Exception("FastVector Enumeration");
                }
            }

            public void Reset()
            {
                count = -1;
            }

        }

        public bool Contains(object elem)
        {
            return IndexOf(elem, 0) >= 0;
        }

        public int IndexOf(object elem)
        {
            return IndexOf(elem, 0);
        }

        /// <summary>
        /// Searches forward from index; null is matched by reference and anything else by
        /// elem.Equals, so the element's own equality decides. A start index at or past
        /// elementCount finds nothing.
        /// </summary>
        public int IndexOf(object elem, int index)
        {
            if (elem == null)
            {
                for (int i = index; i < elementCount; i++)
                    if (elementData[i] == null)
                        return i;
            }
            else
            {
                for (int i = index; i < elementCount; i++)
                    if (elem.Equals(elementData[i]))
                        return i;
            }
            return -1;
        }

        public int LastIndexOf(object elem)
        {
            // On an empty vector this passes -1, so the loop does not run and -1 is returned.
            return LastIndexOf(elem, elementCount - 1);
        }

        /// <summary>
        /// Searches backward from index down to 0 inclusive, using the same null and Equals rules
        /// as IndexOf.
        /// </summary>
        public int LastIndexOf(object elem, int index)
        {
            if (elem == null)
            {
                for (int i = index; i >= 0; i--)
                    if (elementData[i] == null)
                        return i;
            }
            else
            {
                for (int i = index; i >= 0; i--)
                    if (elem.Equals(elementData[i]))
                        return i;
            }
            return -1;
        }

        public object ElementAt(int index)
        {
            // A negative index passes this check and is caught by the array access below.
            if (index >= elementCount)
            {
                throw new System.IndexOutOfRangeException(index + " >= " + elementCount);
            }

            try
            {
                return elementData[index];
            }
            catch (IndexOutOfRangeException)
            {
                // The only way to reach this is a negative index, so the rethrown message reports
                // it as below zero.
                throw new System.IndexOutOfRangeException(index + " < 0");
            }
        }

        public object FirstElement()
        {
            // Throws on an empty vector rather than returning null.
            if (elementCount == 0)
                throw new Exception();
            return elementData[0];
        }

        public object LastElement()
        {
            if (elementCount == 0)
                throw new Exception();
            return elementData[elementCount - 1];
        }

        /// <summary>
        /// Replaces a slot in place; this is not a structural change, so modCount is untouched.
        /// </summary>
        public void SetElementAt(object obj, int index)
        {
            if (index >= elementCount)
                throw new System.IndexOutOfRangeException(index + " >= " + elementCount);
            elementData[index] = obj;
        }

        public void RemoveElementAt(int index)
        {
            modCount++;
            if (index >= elementCount)
            {
                throw new System.IndexOutOfRangeException(index + " >= " + elementCount);
            }
            if (index < 0)
            {
                throw new System.IndexOutOfRangeException(index.ToString());
            }
            // j is the number of elements after index that shift down by one.
            int j = elementCount - index - 1;
            if (j > 0)
            {
                Array.Copy(elementData, index + 1, elementData, index, j);
            }
            elementCount--;
            elementData[elementCount] = null; /* to let gc do its work */
        }

        public void RemoveRangeAt(int index, int count)
        {
            // Requires index + count to stay strictly below the size, so a range reaching the last
            // element is rejected.
            if (index + count >= elementCount)
            {
                throw new System.IndexOutOfRangeException((index + count) + " >= " + elementCount);
            }
            if (index < 0)
            {
                throw new System.IndexOutOfRangeException(index.ToString());
            }
            // Converts the count into the exclusive end index RemoveRange expects; for example,
            // index 2 and count 3 remove slots 2, 3 and 4, and the check requires a size of at
            // least 6.
            RemoveRange(index, index + count);
        }

        public void InsertElementAt(object obj, int index)
        {
            modCount++;
            // index may equal elementCount, which appends.
            if (index >= elementCount + 1)
                throw new System.IndexOutOfRangeException(index + " > " + elementCount);
            EnsureCapacityHelper(elementCount + 1);
            // Shifts the tail right by one; Array.Copy handles the overlapping ranges. Example:
            // with size 4, inserting at 1 moves elements 1 to 3 into slots 2 to 4.
            Array.Copy(elementData, index, elementData, index + 1, elementCount - index);
            elementData[index] = obj;
            elementCount++;
        }

        public void InsertRangeAt(object[] range, int index)
        {
            modCount++;
            if (index >= elementCount + 1)
                throw new System.IndexOutOfRangeException(index + " > " + elementCount);
            // Capacity grows before the shift so the moved tail and the inserted range both fit.
            EnsureCapacityHelper(elementCount + range.Length);
            Array.Copy(elementData, index, elementData, index + range.Length,
                       elementCount - index);
            // Fills the gap the shift opened; the elements of range are shared, not copied.
            Array.Copy(range, 0, elementData, index, range.Length);
            elementCount += range.Length;
        }

        public void AddElement(object obj)
        {
            modCount++;
            EnsureCapacityHelper(elementCount + 1);
            // The post-increment writes at the old count before bumping it.
            elementData[elementCount++] = obj;
        }

        public bool RemoveElement(object obj)
        {
            // Increments modCount even when nothing is found; a hit increments it again inside
            // RemoveElementAt.
            modCount++;
            int i = IndexOf(obj);
            if (i >= 0)
            {
                RemoveElementAt(i);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Keeps the current capacity; only the live slots are nulled.
        /// </summary>
        public void RemoveAllElements()
        {
            for (int i = 0; i < elementCount; i++)
                elementData[i] = null; /* to let gc do its work */
            elementCount = 0;
        }

        /// <summary>
        /// Returns a clone of this vector.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            try
            {
                // MemberwiseClone copies every field, including capacityIncrement, before the
                // array is replaced.
                FastVector vector = (FastVector)MemberwiseClone();
                // The backing array is copied so the clone and the original do not share storage;
                // the elements themselves are shared.
                vector.elementData = new object[elementCount];
                // The clone's capacity equals elementCount, not the original capacity.
                Array.Copy(elementData, 0, vector.elementData, 0, elementCount);
                vector.modCount = 0;
                return vector;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Casts each element to T, so an element of another type throws InvalidCastException, and
        /// a null element with a value-type T throws NullReferenceException.
        /// </summary>
        public T[] ToArray<T>()
        {
            var array = new T[elementCount];
            for (int i = 0; i < elementCount; i++)
                array[i] = (T)elementData[i];
            return array;
        }

        /// <summary>
        /// Same result as ElementAt, but a negative index surfaces as the raw array exception.
        /// </summary>
        public object Get(int index)
        {
            if (index >= elementCount)
                throw new System.IndexOutOfRangeException(index.ToString());
            return elementData[index];
        }

        /// <summary>
        /// Returns the replaced value; this is not a structural change, so modCount is untouched.
        /// </summary>
        public object Set(int index, object element)
        {
            if (index >= elementCount)
                throw new System.IndexOutOfRangeException(index.ToString());
            object oldValue = elementData[index];
            elementData[index] = element;
            return oldValue;
        }

        /// <summary>
        /// Same as AddElement; it returns true on every path.
        /// </summary>
        public bool Add(object o)
        {
            modCount++;
            EnsureCapacityHelper(elementCount + 1);
            elementData[elementCount++] = o;
            return true;
        }

        public bool Remove(object o)
        {
            return RemoveElement(o);
        }

        public void Add(int index, object element)
        {
            InsertElementAt(element, index);
        }

        /// <summary>
        /// Same shift as RemoveElementAt, but returns the removed element.
        /// </summary>
        public object Remove(int index)
        {
            modCount++;
            if (index >= elementCount)
                throw new System.IndexOutOfRangeException(index.ToString());
            object oldValue = elementData[index];

            int numMoved = elementCount - index - 1;
            if (numMoved > 0)
            {
                Array.Copy(elementData, index + 1, elementData, index, numMoved);
            }
            // The pre-decrement drops the count and then nulls the old last slot, which the shift
            // has already copied down.
            elementData[--elementCount] = null; /* to let gc do its work */

            return oldValue;
        }

        public void Clear()
        {
            RemoveAllElements();
        }

        /// <summary>
        /// Expects fromIndex &lt;= toIndex &lt;= elementCount. Example: size 6, from 2 to 5:
        /// numMoved is 1, so element 5 moves to slot 2, the new count is 3, and slots 5, 4 and 3
        /// are nulled.
        /// </summary>
        protected internal void RemoveRange(int fromIndex, int toIndex)
        {
            modCount++;
            // Moves the tail from toIndex down to fromIndex; toIndex itself is excluded, so
            // toIndex - fromIndex elements are removed.
            int numMoved = elementCount - toIndex;
            Array.Copy(elementData, toIndex, elementData, fromIndex,
                         numMoved);

            // Let gc do its work
            int newElementCount = elementCount - (toIndex - fromIndex);
            // Nulls from the old end downward until the count reaches its new value, which also
            // leaves elementCount correct.
            while (elementCount != newElementCount)
                elementData[--elementCount] = null;
        }
    }
}
