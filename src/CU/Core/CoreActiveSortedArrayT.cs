/*
 * Keeps values in sorted order in an inner CoreSortedArray and mirrors every change onto a set of
 * linked destination arrays and lists. Each mutation first updates the inner array and then passes
 * the same index and value to the link set, so linked targets follow the inner array change by
 * change. Searches pass the inner array as the comparer, so lookups use the same ordering it was
 * built with.
 */
using System;
using System.Collections.Generic;

namespace CU.Core
{
	/// <summary> Sorted, eventing, and active array </summary>
	public class CoreActiveSortedArrayT<T> :
		ICoreActiveSortedArrayT<T>
	{
		public CoreActiveSortedArrayT(
			IComparer<T> comparer = null)
		{
			myInner = new CoreSortedArray<T>(comparer);
		}

		public CoreActiveSortedArrayT(
			Func<T, T, int> dCompare)
		{
			myInner = new CoreSortedArray<T>(dCompare);
		}
		
		public Type GetItemType() => typeof(T);

		public int Count => myInner.Count;

		public int Capacity => myInner.Capacity;

		public bool Reserve(int minCapacity)
		{
			return myInner.Reserve(minCapacity);
		}

		public void Clear()
		{
			myInner.Clear();
			myLinks.Clear();
		}

		public void RemoveAt(int index)
		{
			// The value is read before removal because afterwards that index holds the next
			// element, and the link set needs the removed value.
			T value = GetAt(index);

			myInner.RemoveAt(index);
			myLinks.RemoveAt(index, value);
		}

		public T GetAt(int index)
		{
			return myInner.GetAt(index);
		}

		public object GetObjAt(int index)
		{
			return myInner.GetObjAt(index);
		}

		public int IndexOf(
			T value,
			ECoreCompare cc = ECoreCompare.EQ)
		{ 
			return myInner.SortedIndexOf(value, cc, myInner);
		}

		public int IndexOfObj(
			object objValue,
			ECoreCompare cc = ECoreCompare.EQ)
		{ 
			if (objValue is T value)
				return IndexOf(value, cc);
			else
				return -1;
		}

		public bool Contains(T value) 	
		{ 
			return myInner.SortedContains(value, myInner);
		}

		public bool ContainsObj(object objValue) 
		{
			if (objValue is T value)
				return Contains(value);
			else 
				return false;
		}
		
		public bool Add(T value)
		{
			// Binary search finds the insert position once; a negative result means no position,
			// so nothing is added or linked.
			int index = 
				CoreFind.BinaryInsert(myInner, value, myInner);

			if (index < 0) 
				return false;
		
			// The unchecked insert skips a second search, since the index found above already
			// keeps the order.
			if (!myInner.UnsafeInsertAt(index, value))
				return false;

			myLinks.InsertAt(index, value);
			return true;
		}

		public bool AddObj(object objValue)
		{
			if (objValue is T value)
				return Add(value);
			else
				return false;
		}

		public bool Remove(T value)
		{
			int index = IndexOf(value);
			if (index < 0) 
				return false;

			myInner.RemoveAt(index);
			myLinks.RemoveAt(index, value);
			return true;
		}

		public bool RemoveObj(object objValue)
		{
			if (objValue is T value)
				return Remove(value);
			else
				return false;
		}

		public bool Replace(T value)
		{
			int index = IndexOf(value);
			if (index < 0)
				return Add(value);

			// An equal-comparing value overwrites the old one in place, which keeps the order; the
			// old and new values both go to the link set.
			T valueOld = GetAt(index);
			myInner.UnsafeSetAt(index, value);
			myLinks.SetAt(index, valueOld, value);

			return true;
		}

		public bool ReplaceObj(object objValue)
		{
			if (objValue is T value)
				return Replace(value);
			else
				return false;
		}

		public int Compare(T x, T y)
		{
			return myInner.Compare(x, y);
		}

		public bool AddLink(
			ICoreArrayT<T> dstArray, 
			ICoreArrayViewT<T> srcArray)
		{
			return myLinks.AddLink(dstArray, srcArray);
		}

		public bool RemoveLink(ICoreArrayT<T> dstArray)
		{
			return myLinks.RemoveLink(dstArray);
		}

		public bool AddLink(
			IList<T> dstList, 
			ICoreArrayViewT<T> srcArray)
		{
			return myLinks.AddLink(dstList, srcArray);
		}

		public bool RemoveLink(IList<T> dstList)
		{
			return myLinks.RemoveLink(dstList);
		}

		public bool AddLink(
			ICoreSortedArrayT<T> dstArray, 
			ICoreArrayViewT<T> srcArray, 
			Func<T ,bool> dAccept = null)
		{
			return myLinks.AddLink(dstArray, srcArray, dAccept);
		}

		public bool RemoveLink(ICoreSortedArrayT<T> dstArray)
		{
			return myLinks.RemoveLink(dstArray);
		}
		
		CoreSortedArray<T> myInner;
		CoreArrayLinkSetT<T> myLinks = new CoreArrayLinkSetT<T>();
	}
}
