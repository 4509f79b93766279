/*
 * TFlatArrayReader is a cursor over an array block that holds its own reference: Link adds a
 * reference and resets, and Unlink or Dispose releases it. It is both enumerable and enumerator.
 * Current returns the reader itself, so the item, view, converted item and variant view are read
 * at the cursor. Each GetEnumerator call builds a new reader on the same block with another
 * reference. TFlatArrayReader<T> narrows Current to the item.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace CU.ShMem {
	public class TFlatArrayReader<TItem, TItemView, TXItem>: IFlatArrayItem<TItem, TItemView, TXItem>, IFlatArrayReader<TItem, TItemView, TXItem>, IDisposable,
		IEnumerable<IFlatArrayItem<TItem, TItemView, TXItem>>, IEnumerator<IFlatArrayItem<TItem, TItemView, TXItem>> 
		where TItem: unmanaged 
		where TItemView: unmanaged {
		protected TFlatArrayView<TItem, TItemView, TXItem> myView;
		private int myIndex;

		public TFlatArrayReader(FlatPtr ptr) {
			Link(ptr);
		}
		public TFlatArrayReader(FlatHandle h) {
			Link(h);
		}
		
		public FlatPtr FlatPtr => myView.FlatPtr;
		public void Dispose() {
			Unlink();
		}
		public void Link(FlatPtr ptr) {
			// The reader's own reference, released in Unlink.
			ptr.AddRef();
			myView = new TFlatArrayView<TItem, TItemView, TXItem>(ptr);
			Reset();
		}
		public void Link(FlatHandle h) {
			Link(new FlatPtr(h));
		}
		public void Unlink() {
			myView.FlatPtr.Release();
			myView = new TFlatArrayView<TItem, TItemView, TXItem>(FlatPtr.Null);
			Reset();
		}
		public void Reset() {
			// Starting at -1 lets the first MoveNext land on index 0.
			myIndex = -1;
		}
		
		public bool MoveNext() {
			myIndex++;
			return IsValidIndex;
		}
		public bool MoveTo(int index) {
			myIndex = index;
			return IsValidIndex;
		}
		public int Count => (int)myView.Count;
		public int Index => myIndex;
		/// <summary>
		/// Reads outside 0 to Count-1 give default values instead of touching the block.
		/// </summary>
		public bool IsValidIndex => myIndex >= 0 && myIndex < Count;

		public TItem      CurrentItem    => IsValidIndex ? myView.GetAt((uint)myIndex)      : default(TItem);
		public TItemView  CurrentView    => IsValidIndex ? myView.GetViewAt((uint)myIndex)  : default(TItemView);
		public TXItem     CurrentXItem   => IsValidIndex ? myView.GetXAt((uint)myIndex)     : default(TXItem);
		public TVarView   CurrentVarView => IsValidIndex ? myView.GetVarViewAt((uint)myIndex): default(TVarView);

		public IEnumerator<IFlatArrayItem<TItem, TItemView, TXItem>> GetEnumerator() {
			// A separate reader keeps a foreach from moving this reader's cursor; foreach disposes
			// it, releasing its reference.
			return new TFlatArrayReader<TItem, TItemView, TXItem>(myView.FlatPtr);
		}
		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
		public IFlatArrayItem<TItem, TItemView, TXItem> Current => this;
		object IEnumerator.Current => Current;

		TItem      IFlatArrayItem<TItem, TItemView, TXItem>.Item    => CurrentItem;
		TXItem     IFlatArrayItem<TItem, TItemView, TXItem>.XItem   => CurrentXItem;
		TItemView  IFlatArrayItem<TItem, TItemView, TXItem>.View    => CurrentView;
		TVarView   IFlatArrayItem<TItem, TItemView, TXItem>.VarView => CurrentVarView;
	}
	
	public class TFlatArrayReader<T>: TFlatArrayReader<T, T, T>, IEnumerable<T>, IEnumerator<T> 
		where T: unmanaged {
		public TFlatArrayReader(FlatPtr ptr): base(ptr) {}
		public TFlatArrayReader(FlatHandle h): base(h) {}
		
		/// <summary>
		/// Hides the base Current so enumerating as IEnumerable&lt;T&gt; yields items instead of
		/// the reader.
		/// </summary>
		public new T Current => base.Current.Item;
		public new IEnumerator<T> GetEnumerator() {
			return new TFlatArrayReader<T>(myView.FlatPtr);
		}
		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
	}
}
