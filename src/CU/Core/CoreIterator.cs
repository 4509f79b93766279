/*
 * Moves an index over an array view, where -1 means before the first item and Count means after
 * the last. Each Move method only sets the index, without clamping, and returns whether the index
 * now names an item, which is what IEnumerator.MoveNext needs.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace CU.Core {
	public class CoreIterator<T>
		: ICoreIteratorT<T>,
		  IEnumerator<T> {

		public CoreIterator(ICoreArrayViewT<T> view, int index = -1) {
			myView = view;
			myIndex = index;
		}

		/// <summary>
		/// Drops the view, so members that read the view cannot be used after disposal.
		/// </summary>
		void IDisposable.Dispose() {
			myView = null;
		}

		//============================================================
		// ICoreIterator implementation

		public int Count { 
			get {
				return myView.Count;
			}
		}

		public int CurrentIndex { 
			get {
				return myIndex;
			}
		}

		public bool IsCurrentValid { 
			get {
				return (0 <= myIndex && myIndex < myView.Count);
			}
		}

		public bool IsBeforeFirst { 
			get {
				return (myIndex < 0);
			}
		}

		public bool IsAfterLast { 
			get {
				return (myIndex >= myView.Count);
			}
		}

		//============================================================
		// ICoreIteratorT<T> implementation

		public T Current { 
			get {
				// Out-of-range positions return default(T) instead of throwing, so only
				// IsCurrentValid tells such a position apart from a stored default value.
				if (!IsCurrentValid) {
					return default(T);
				}
				return myView.GetAt(myIndex);
			}
		}

		object IEnumerator.Current {
			get {
				return Current;
			}
		}

		/// <summary>
		/// The clone shares the view and starts at the same index, then moves independently of the
		/// original.
		/// </summary>
		public ICoreIteratorT<T> Clone() {
			return new CoreIterator<T>(myView, myIndex);
		}

		ICoreIterator ICoreIterator.Clone() {
			return Clone();
		}

		/// <summary>
		/// There is no clamping: MovePrev from -1 goes to -2, which is still before the first item,
		/// and MoveNext from -2 then goes to -1, not to 0.
		/// </summary>
		public bool MoveTo(int index) {
			myIndex = index;
			return IsCurrentValid;
		}

		public bool MoveFirst() {
			return MoveTo(0);
		}

		public bool MoveLast() {
			return MoveTo(myView.Count - 1);
		}

		public bool MovePrev() {
			return MoveTo(myIndex - 1);
		}

		public bool MoveNext() {
			return MoveTo(myIndex + 1);
		}

		public void MoveBeforeFirst() {
			MoveTo(-1);
		}

		public void MoveAfterLast() {
			MoveTo(myView.Count);
		}

        public void Reset() {
			MoveBeforeFirst();
		}

		//============================================================

		protected ICoreArrayViewT<T> myView;
		protected int myIndex;
	}
}
