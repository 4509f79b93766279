/*
 * Gives read-only access to a column set. The base class builds name lookups from IndexOf and
 * GetAt, and the concrete view forwards both to the live set, returning each column's own view.
 */
using System;

namespace CU.Core {
	public abstract class CoreDataColumnSetViewBase<TKey>
		: ICoreDataColumnSetViewT<TKey> {

		protected CoreDataColumnSetViewBase() { }

		//============================================================
		// ICoreDataColumnSetView implementation

		public abstract int Count { get; }

		ICoreDataColumnView ICoreDataColumnSetView.Get(String colName) {
			return Get(colName);
		}

		ICoreDataColumnView ICoreDataColumnSetView.GetAt(int colIndex) {
			return GetAt(colIndex);
		}

		//============================================================
		// ICoreDataColumnSetViewT<TKey> implementation

		public String GetNameAt(int colIndex) {
			// Returns null for an index outside the set.
			ICoreDataColumnViewT<TKey> col = GetAt(colIndex);
			if (col == null) {
				return null;
			}
			return col.Name;
		}

		public bool Contains(String colName) {
			// Treats any negative index from IndexOf as not found.
			return IndexOf(colName) >= 0;
		}

		public ICoreDataColumnViewT<TKey> Get(String colName) {
			return GetAt(IndexOf(colName));
		}

		public abstract int IndexOf(String colName);

		public abstract ICoreDataColumnViewT<TKey> GetAt(int colIndex);
	}

	public class CoreDataColumnSetView<TKey>
		: CoreDataColumnSetViewBase<TKey> {

		public CoreDataColumnSetView(ICoreDataColumnSetT<TKey> colSet) {
			myColSet = colSet;
		}

		//============================================================
		// ICoreDataColumnSetView implementation

		public override int Count { get { return myColSet.Count; } }

		//============================================================
		// ICoreDataColumnSetViewT<TKey> implementation

		public override int IndexOf(String colName) {
			return myColSet.IndexOf(colName);
		}

		/// <summary>
		/// A new column view is requested on every call, so repeated calls for the same index can
		/// return different view objects.
		/// </summary>
		public override ICoreDataColumnViewT<TKey> GetAt(int colIndex) {
			ICoreDataColumnT<TKey> col = myColSet.GetAt(colIndex);
			if (col == null) {
				return null;
			}
			return col.GetView();
		}

		//============================================================
		// Data

		private ICoreDataColumnSetT<TKey> myColSet;
	}
}
