/*
 * Index-range views over a sorted source: each factory turns its arguments into a start index and
 * count with SelectIndexCalc, then builds a view that reads the source at start plus index. A
 * subrange keeps the source's order, so these views stay sorted without copying.
 */
using System.Linq;
using System;

namespace CU.Core
{
	internal class CoreSortedArrayView_Select<T> : 
		CoreSortedArrayViewBase<T>
	{
		public static CoreSortedArrayView_Select<T> Mid(
			ICoreSortedArrayViewT<T> src, 
			int fromIndex, int count)
		{
			var (newFromIndex, newCount) =
				SelectIndexCalc.Mid(src.Count, fromIndex, count);

			return new CoreSortedArrayView_Select<T>(
				src, newFromIndex, newCount);
		}

		public static CoreSortedArrayView_Select<T> Mid(
			ICoreSortedArrayViewT<T> src,
			int fromIndex)
		{
			var (newFromIndex, newCount) =
				SelectIndexCalc.Mid(src.Count, fromIndex);

			return new CoreSortedArrayView_Select<T>(
				src, newFromIndex, newCount);
		}

		public static CoreSortedArrayView_Select<T> Left(
			ICoreSortedArrayViewT<T> src, int count)
		{
			var (newFromIndex, newCount) =
				SelectIndexCalc.Left(src.Count, count);

			return new CoreSortedArrayView_Select<T>(
				src, newFromIndex, newCount);
		}

		public static CoreSortedArrayView_Select<T> Right(
			ICoreSortedArrayViewT<T> src, int count)
		{
			var (newFromIndex, newCount) = 
				SelectIndexCalc.Right(src.Count, count);

			return new CoreSortedArrayView_Select<T>(
				src, newFromIndex, newCount);
		}

		public static CoreSortedArrayView_Select<T> TrimLeft(
			ICoreSortedArrayViewT<T> src, int count)
		{
			var (newFromIndex, newCount) =
				SelectIndexCalc.TrimLeft(src.Count, count);

			return new CoreSortedArrayView_Select<T>(
				src, newFromIndex, newCount);
		}

		public static CoreSortedArrayView_Select<T> TrimRight(
			ICoreSortedArrayViewT<T> src, int count)
		{
			var (newFromIndex, newCount) =
				SelectIndexCalc.TrimRight(src.Count, count);

			return new CoreSortedArrayView_Select<T>(
				src, newFromIndex, newCount);
		}

		private CoreSortedArrayView_Select(
			ICoreSortedArrayViewT<T> src, int fromIndex, int count)
		{
			mySrc = src;
			myFromIndex = fromIndex;
			// The count was computed from the immediate source's Count, which for a nested
			// selection is already the inner range's length.
			myCount = count;

			// Flatten nested views
			if(src is CoreSortedArrayView_Select<T> selectedSrc)
			{
				// Offsets add up, e.g. a selection starting at 2 over one starting at 3 reads the
				// original source from index 5, so each read costs one hop however deep the
				// nesting.
				mySrc = selectedSrc.mySrc;
				myFromIndex += selectedSrc.myFromIndex;
			}
		}

		protected override int getCount()
		{
			return myCount;
		}

		protected override T getValueAt(int index)
		{
			return mySrc.GetAt(myFromIndex + index);
		}

		ICoreSortedArrayViewT<T> mySrc;
		int myFromIndex;
		int myCount;
	}
}
