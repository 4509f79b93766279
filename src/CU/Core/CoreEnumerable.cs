/*
 * Wraps an array view so it can be used with foreach, handing out plain or sorted iterators over
 * it.
 */
using System.Collections.Generic;

namespace CU.Core {

	// Class providing Enumerator for an CoreArrayView.
	public class CoreEnumerable<T> : IEnumerable<T> {
		public CoreEnumerable(ICoreArrayViewT<T> view) {
			myView = view;
		}

		/// <summary>
		/// The default index of -1 places the iterator before the first item, so the first MoveNext
		/// lands on item 0.
		/// </summary>
		public ICoreIteratorT<T> GetIterator(int index = -1) {
			return new CoreIterator<T>(myView, index);
		}

		/// <summary>
		/// Passes no comparer to the sorted iterator.
		/// </summary>
		public ICoreSortedIteratorT<T> GetSortedIterator(int index = -1) {
			return new CoreSortedIterator<T>(myView, index);
		}

		//============================================================

		public IEnumerator<T> GetEnumerator() {
			return GetIterator();
		}

		System.Collections.IEnumerator
		System.Collections.IEnumerable.GetEnumerator() {
			return GetIterator();
		}

		private ICoreArrayViewT<T> myView;
	}
}
