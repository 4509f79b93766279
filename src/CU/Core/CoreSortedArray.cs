/*
 * A list kept in comparer order over an inner CoreArray: Add and Replace find positions by binary
 * search, while the Unsafe methods write at a given index without checking order. Index lookups,
 * Contains and Remove all search with the same comparer, so their results are correct only while
 * that order holds.
 */
using System;
using System.Collections.Generic;

namespace CU.Core
{
	public class CoreSortedArray<T> : 
		ICoreSortedArrayT<T> 
	{
		public CoreSortedArray(
			IComparer<T> comparer = null)
		{
			myComparer = comparer;
			// A null comparer is handed to CoreUtil to resolve before any search uses it.
			CoreUtil.ResolveComparerOrThrow(ref myComparer);
		}

		public CoreSortedArray(
			Func<T, T, int> dCompare)
		{
			myComparer = CoreUtil.ConstructComparer(dCompare);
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
		}

		public void RemoveAt(int index)
		{
			myInner.RemoveAt(index);
		}

		public int IndexOf(
			T value, ECoreCompare cc = ECoreCompare.EQ)
		{ 
			return myInner.SortedIndexOf(value, cc, myComparer);
		}

		public int IndexOfObj(object objValue, ECoreCompare cc = ECoreCompare.EQ)
		{ 
			if (objValue is T value)
				return IndexOf(value, cc);
			else
				return -1;
		}

		public bool Contains(T value) 	
		{ 
			return myInner.SortedContains(value, myComparer);
		}

		public bool ContainsObj(object objValue) 
		{
			if (objValue is T value)
				return Contains(value);
			else 
				return false;
		}

		public T GetAt(int index)
		{
			return myInner.GetAt(index);
		}

		public object GetObjAt(int index)
		{
			return myInner.GetObjAt(index);
		}
		
		public bool Add(T value)
		{
			// BinaryInsert supplies the insert position; a negative value means none, and then
			// nothing is added.
			int i = CoreFind.BinaryInsert(myInner, value, myComparer);
			if (i < 0) 
				return false;

			return myInner.InsertAt(i, value);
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
			int i = myInner.SortedIndexOf(value, ECoreCompare.EQ, myComparer);
			if (i < 0) return false;

			myInner.RemoveAt(i);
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
			int i = IndexOf(value, ECoreCompare.EQ);
			// With no equal value stored, Replace falls back to Add; otherwise the stored element
			// is overwritten, which keeps the order since both compare equal.
			if (i < 0) return Add(value);

			myInner.SetAt(i, value);
			return true;
		}

		public bool ReplaceObj(object objValue)
		{
			if (objValue is T value)
				return Replace(value);
			else
				return false;
		}

		/// <summary>
		/// The caller must pick an index that keeps the order, or later binary searches give wrong
		/// answers.
		/// </summary>
		public bool UnsafeInsertAt(int index, T value)
		{
			return myInner.InsertAt(index, value);
		}

		public bool UnsafeInsertObjAt(int index, object objValue)
		{
			if (objValue is T value)
				return UnsafeInsertAt(index, value);
			else
				return false;
		}

		public void UnsafeSetAt(int index, T value)
		{
			myInner.SetAt(index, value);
		}

		public int Compare(T x, T y)
		{
			return myComparer.Compare(x, y);
		}

		IComparer<T> myComparer;
		CoreArray<T> myInner = new CoreArray<T>();
	}
}
