/*
 * Iterates over a sorted form of an array view, obtained from CoreArrayView.GetSorted with the
 * given comparer, and can jump to a value with Find.
 */
using System;
using System.Collections.Generic;

namespace CU.Core {
	public class CoreSortedIterator<T>
		: CoreIterator<T>,
		  ICoreSortedIteratorT<T>,
		  ICoreSortedIterator {

		public CoreSortedIterator(
			ICoreArrayViewT<T> view, int index = -1,
			IComparer<T> comparer = null)
			: base(CoreArrayView.GetSorted(view, comparer), index) {
			myComparer = comparer;
		}

		public bool Find(
			T value,
			ECoreCompare cc = ECoreCompare.EQ) {
			// The search uses the comparer the view was sorted with.
			int index = CoreArrayView.SortedIndexOf(myView, value, cc, myComparer);
			// Returns whether the index found names an item; the position is moved even when it
			// does not.
			return MoveTo(index);
		}

		public bool Find(Object objValue, ECoreCompare cc = ECoreCompare.EQ) {
			int index = CoreArrayView.SortedIndexOf(
				myView as ICoreArrayView, objValue, cc, myComparer as IComparer<Object>);
			return MoveTo(index);
		}

		/// <summary>
		/// Keeps the same comparer and index, so the clone orders items the same way and starts at
		/// the same position.
		/// </summary>
		public ICoreSortedIteratorT<T> Clone() {
			return new CoreSortedIterator<T>(myView, myIndex, myComparer);
		}

		ICoreSortedIterator ICoreSortedIterator.Clone() {
			return Clone();
		}

		private IComparer<T> myComparer;
	}
}
