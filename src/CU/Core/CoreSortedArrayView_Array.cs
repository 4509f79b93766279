/*
 * Sorted view over an array held by reference; a null array reads as empty.
 */
namespace CU.Core
{
	internal class CoreSortedArrayView_Array<T> :
		CoreSortedArrayViewBase<T>
	{
		public CoreSortedArrayView_Array(T[] items)
		{
			myItem = items;
		}

		protected override int getCount()
		{
			return myItem?.Length ?? 0;
		}

		protected override T getValueAt(int index)
		{
			return myItem[index];
		}

		T[] myItem;
	}
}
