/*
 * Sorted view whose count is fixed at construction and whose items come from the delegate on every
 * access, without caching.
 */
using System;

namespace CU.Core
{
	internal class CoreSortedArrayView_GetValue<T> :
		CoreSortedArrayViewBase<T>
	{
		public CoreSortedArrayView_GetValue(
			int count, Func<int, T> dGetItem)
		{
			myCount = count;
			myDGetItem = dGetItem;
		}

		protected override int getCount()
		{
			return myCount;
		}

		protected override T getValueAt(int index)
		{
			return myDGetItem(index);
		}

		int myCount;
		Func<int, T> myDGetItem;
	}
}
