/*
 * Adds comparer-based binary search to a CoreArrayViewBase, whose count and values the subclasses
 * supply; Contains is an equal-match search.
 */
using System.Collections.Generic;
using System;

namespace CU.Core
{
	public abstract class CoreSortedArrayViewBase<T> :
		CoreArrayViewBase<T>,
		ICoreSortedArrayViewT<T>
	{ 
		public CoreSortedArrayViewBase(
			IComparer<T> comparer = null)
		{
			myComparer = comparer;
			// A null comparer goes to CoreUtil to be resolved.
			CoreUtil.ResolveComparerOrThrow(ref myComparer);
		}

		public CoreSortedArrayViewBase(Func<T, T, int> dCompare)
		{ 
			myComparer = CoreUtil.ConstructComparer(dCompare);
		}

		public int IndexOf(T value, ECoreCompare cc = ECoreCompare.EQ)
		{
			return CoreFind.Binary(this, value, cc, myComparer);
		}

		public bool Contains(T value)
		{
			return IndexOf(value, ECoreCompare.EQ) >= 0;
		}

		int ICoreSortedArrayView.IndexOfObj(object objValue, ECoreCompare cc)
		{
			// The object overloads answer -1 or false for a value not of type T, null included.
			if(objValue is T value)
				return IndexOf(value, cc);
			else
				return -1;
		}

		bool ICoreSortedArrayView.ContainsObj(object objValue)
		{
			if (objValue is T value)
				return Contains(value);
			else 
				return false;
		}
		
		public int Compare(T x, T y)
		{
			return myComparer.Compare(x, y);
		}

		IComparer<T> myComparer;
	}
}
