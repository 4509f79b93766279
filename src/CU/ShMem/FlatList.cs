/*
 * TFlatList stores flat objects in a TVarArray and exposes it through a proxy whose view is
 * TFlatListView. Each edit forwards to the inner array and returns its success flag. Text loading
 * either releases the array when it reads a null token, or appends each loaded item and then
 * disposes it. TFlatListView reads item handles from a variant-array view and turns them into
 * typed item views through one shared TItem instance. TFlatListReader walks such a view with a
 * cursor that is clamped to the item count.
 */
using System;

namespace CU.ShMem {
	public class TFlatList<TItem, TItemView>: 
		TFlatObjectProxyT<TFlatListView<TItem, TItemView>>, IStrLoadSave
		where TItem: IFlatObjectT<TItemView>, IStrLoadSave  
		where TItemView: unmanaged {
		private TVarArray myArray = new TVarArray();
		/// <summary>
		/// Field initializers run before the base constructor, so myArray already exists when the
		/// proxy is pointed at it.
		/// </summary>
		public TFlatList(): base(null) {
			SetInner(myArray);
		}

		public uint Count   => myArray.Count;
		public bool IsEmpty => myArray.IsEmpty;

		public TFlatListReader<TItem, TItemView> GetReader() {
			return new TFlatListReader<TItem, TItemView>(GetHandle(false));
		}

		public bool Reserve(uint totalCount) => myArray.Reserve(totalCount);

		public bool Insert(uint insertPos, TItem item) => myArray.Insert(insertPos, item);
		public bool Append(TItem item)                 => myArray.Append(item);
		public bool Replace(uint replacePos, TItem item) => myArray.Replace(replacePos, item);

		public bool RemoveFront(uint trimCount) => myArray.RemoveFront(trimCount);
		public bool RemoveBack(uint trimCount) => myArray.RemoveBack(trimCount);
		public void RemoveAll() => myArray.RemoveAll();
		public bool Remove(uint removePos) => myArray.Remove(removePos);
		public bool RemoveRange(uint removePos, uint removeCount) => myArray.RemoveRange(removePos, removeCount);

		public override void Save(StrWriter wr) => GetVarView().Save(wr);
		/// <summary>
		/// Each item built by the list loader is appended and then disposed.
		/// </summary>
		private void loadItem(TItem item) {
			Append(item);
			item.Dispose();
		}
		public override bool Load(StrReader rd)   {
			// A null token releases the array and counts as a successful load.
			if (StrLoadSave.TNull.Load(rd)) {
				myArray.Release();
				return true;
			}

			// The array is not cleared here, so loaded items follow any items already present.
			return StrLoadSave.TList<TItem>.LoadNewItems(rd, loadItem);
		}
	}

	public readonly struct TFlatListView<TItem, TItemView> where TItem: IFlatObjectT<TItemView> where TItemView: unmanaged  {
		private readonly TVarArrayView			myView;
		/// <summary>
		/// One instance per closed generic type, built with its parameterless constructor, serves
		/// only as a factory for ConstructView.
		/// </summary>
		private static TItem					ourItem = (TItem)Activator.CreateInstance(typeof(TItem));
		
		public TFlatListView(FlatHandle flatHandle) {
			myView = new TVarArrayView(flatHandle);
		}
		public TFlatListView(FlatPtr ptr) {
			myView = new TVarArrayView(ptr);
		}

		public FlatPtr   FlatPtr   => myView.FlatPtr;
		public FlatHandle FlatHandle => myView.FlatHandle;

		public bool IsNull  => myView.IsNull;
		public bool NotNull => myView.NotNull;

		public uint Count => myView.Count;

		public FlatHandle GetHandleAt(uint index)  => myView.GetHandleAt(index);
		public FlatPtr    GetPtrAt(uint index)     => new FlatPtr(GetHandleAt(index));
		public FlatType   GetTypeAt(uint index)    => GetPtrAt(index).FlatType;

		public TVarView   GetVarViewAt(uint index) => TVarView.FromHandle(GetHandleAt(index));
		public TItemView  GetViewAt(uint index)    => ourItem.ConstructView(GetHandleAt(index));

		public TFlatListReader<TItem, TItemView> GetReader() => new TFlatListReader<TItem, TItemView>(myView.FlatHandle);

		/// <summary>The item views in order.</summary>
		public System.Collections.Generic.IEnumerable<TItemView> AsEnumerable() {
			// Count is re-read on every step of the loop.
			for (uint i = 0; i < Count; i++)
				yield return GetViewAt(i);
		}
	}

	public class TFlatListReader<TItem, TItemView> where TItem: IFlatObjectT<TItemView> where TItemView: unmanaged  {
		private readonly TFlatListView<TItem, TItemView> myView;
		private uint myCount, myIndex;
		public TFlatListReader(FlatHandle flatHandle) {
			myView = new TFlatListView<TItem, TItemView>(flatHandle);
			// The count is captured once, so the reader's bounds do not follow later changes to
			// the list.
			myCount = myView.Count;
			myIndex = 0;
		}
		public TFlatListReader(FlatPtr ptr) {
			myView = new TFlatListView<TItem, TItemView>(ptr);
			myCount = myView.Count;
			myIndex = 0;
		}
		public TFlatListReader(TFlatListView<TItem, TItemView> view) {
			myView = view;
			myCount = myView.Count;
			myIndex = 0;
		}

		public uint Count   => myCount;
		public uint Index   => myIndex;
		public bool IsEmpty => myCount == 0;
		public bool IsEnd   => myIndex == myCount;
		public bool NotEnd  => myIndex < myCount;

		public bool GoTo(uint index) {
			// Assigns and then clamps, so any index above the count lands on the end position.
			// Because the index is uint, GoPrev at 0 wraps to uint.MaxValue and clamps to the end.
			// GoLast on an empty list wraps the same way and returns false.
			if ((myIndex = index) > myCount)
				myIndex = myCount;
			return NotEnd;
		}
		public bool GoFirst() => GoTo(0);
		public bool GoLast() => GoTo(myCount - 1);
		public bool GoPrev() => GoTo(myIndex - 1);
		public bool GoNext() => GoTo(myIndex + 1);
		public bool GoEnd() => GoTo(myCount);

		public TVarView  VarCurrent => myView.GetVarViewAt(myIndex);
		/// <summary>
		/// Reads at myIndex through the view without checking it against myCount.
		/// </summary>
		public TItemView Current    => myView.GetViewAt(myIndex);
	}
}
