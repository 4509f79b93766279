/*
 * Live sorted view over a referenced list; its edits show at once, and a null list reads as empty.
 */
using System.Collections.Generic;

namespace CU.Core
{
	internal class CoreSortedArrayView_List<T> :
		CoreSortedArrayViewBase<T>
	{
		public CoreSortedArrayView_List(
			IList<T> items)
		{
			myItems = items;
		}

		protected override int getCount()
		{
			return myItems?.Count ?? 0;
		}

		protected override T getValueAt(int index)
		{
			return myItems[index];
		}

		IList<T> myItems;
	}
}
