/*
 * Presents a plain view as sorted without reordering it; a null inner view counts as empty.
 */
namespace CU.Core
{
	internal class CoreSortedArrayView_FromUnsorted<T> :
		CoreSortedArrayViewBase<T>
	{
		public CoreSortedArrayView_FromUnsorted(
			ICoreArrayViewT<T> inner)
		{
			myInner = inner;
		}

		protected override int getCount()
		{
			return myInner?.Count ?? 0;
		}

		protected override T getValueAt(int index)
		{
			return myInner.GetAt(index);
		}

		ICoreArrayViewT<T> myInner;
	}
}
