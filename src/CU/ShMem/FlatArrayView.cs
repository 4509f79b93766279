/*
 * Read-only views over an array block reached through a FlatPtr. FlatArrayView reads the header
 * without knowing the item type and returns items as variant views or boxed objects.
 * TFlatArrayView knows the item type: it adds typed pointer access, bounds-checked reads that fall
 * back to default, and conversions through TFlatArray's static helpers. It also offers ranges,
 * readers and enumeration. Both implement ICoreArrayView by casting between int and uint. The
 * constructors add no reference to the block, so it must stay alive while a view is used.
 */
using System;

namespace CU.ShMem {
	public readonly unsafe struct FlatArrayView: CU.Core.ICoreArrayView {
		private readonly FlatPtr myPtr;
		public FlatArrayView(FlatPtr ptr) {
			myPtr = ptr;
		}
		public FlatArrayView(FlatHandle h) {
			myPtr = (FlatPtr)h;
		}

		public bool IsNull     => myPtr.IsNull;
		public bool NotNull    => myPtr.NotNull;

		public FlatType ArrayType => IsNull ? FlatType.None : myPtr.ArrayPtr->ArrayType;
		/// <summary>
		/// The header keeps the item type in its ItemStorageID field, which is cast to FlatType
		/// here.
		/// </summary>
		public FlatType ItemType  => IsNull ? FlatType.None : (FlatType)myPtr.ArrayPtr->ItemStorageID;
		public uint     ItemSize  => IsNull ? 0u : myPtr.ArrayPtr->ItemSize;
		/// <summary>
		/// Like the other members, Count yields zero for a null view and otherwise reads the header directly.
		/// </summary>
		public uint     Count     => IsNull ? 0 : myPtr.ArrayPtr->Count;

		/// <summary>
		/// The raw header pointer and index go to TVarView.FromArrayItem, and GetObjAt boxes that
		/// result with ToValueObject.
		/// </summary>
		public TVarView GetVarViewAt(uint index) => TVarView.FromArrayItem(myPtr.ArrayPtr, index);
		public object   GetObjAt(uint index)     => GetVarViewAt(index).ToValueObject();

		int CU.Core.ICoreArrayView.Count => (int)Count;
		/// <summary>
		/// This untyped view reports object as its item type.
		/// </summary>
		Type CU.Core.ICoreArrayView.GetItemType() => typeof(object);
		/// <summary>
		/// The int index is cast to uint, so -1 becomes 4294967295 rather than a negative position.
		/// </summary>
		object CU.Core.ICoreArrayView.GetObjAt(int index) => GetObjAt((uint)index);
	}
	
	public readonly unsafe struct TFlatArrayView<TItem, TItemView, TXItem>: System.Collections.Generic.IEnumerable<TItem>, CU.Core.ICoreArrayViewT<TXItem>, CU.Core.ICoreArrayView
		where TItem: unmanaged 
		where TItemView: unmanaged {
		private readonly FlatPtr myPtr;
		public TFlatArrayView(TFlatArray<TItem, TItemView, TXItem> arr) {
			myPtr = arr.GetPtr(false);
		}
		public TFlatArrayView(FlatPtr ptr) {
			myPtr = ptr;
		}
		public TFlatArrayView(FlatHandle hBlk) {
			myPtr = (FlatPtr)hBlk;
		}

		public FlatPtr   FlatPtr   => myPtr;
		public FlatHandle FlatHandle => myPtr.Handle;

		public bool IsNull     => myPtr.IsNull;
		public bool NotNull    => myPtr.NotNull;

		public FlatType ArrayType => IsNull ? FlatType.None : myPtr.ArrayPtr->ArrayType;
		public FlatType ItemType  => IsNull ? FlatType.None : (FlatType)myPtr.ArrayPtr->ItemStorageID;
		/// <summary>
		/// Taken from sizeof(TItem), not from the header, so it is nonzero even for a null view.
		/// </summary>
		public uint     ItemSize  => (uint)sizeof(TItem);
		/// <summary>
		/// Unlike the untyped view, the count comes from FlatArray.GetCountFor and not from a
		/// direct header read.
		/// </summary>
		public uint     Count     => FlatArray.GetCountFor(myPtr.ArrayPtr);

		/// <summary>
		/// The block's storage is reinterpreted as TItem, using the begin and end pointers supplied
		/// by FlatArray.
		/// </summary>
		public TItem* PtrBegin => (TItem*)FlatArray.PtrBegin(myPtr.ArrayPtr);
		public TItem* PtrEnd => (TItem*)FlatArray.PtrEnd(myPtr.ArrayPtr);

		public TItem* PtrAt(uint index) => (TItem*)FlatArray.PtrAt(myPtr.ArrayPtr, index);

		/// <summary>
		/// These forward to TFlatArray's static helpers, so the view converts items exactly as the
		/// owning array does.
		/// </summary>
		private static TItemView    ConstructItemView(TItem item)           => TFlatArray<TItem, TItemView, TXItem>.ConstructItemView(item);
		private static TItem        ConvertToItem<TValue>(TValue value)     => TFlatArray<TItem, TItemView, TXItem>.ConvertToItem(value);
		private static TValue       ConvertToValue<TValue>(TItem item)      => TFlatArray<TItem, TItemView, TXItem>.ConvertToValue<TValue>(item);

		/// <summary>
		/// No bounds check is made here; GetAt below returns default(TItem) when index &gt;= Count,
		/// for example index 3 when Count is 3.
		/// </summary>
		public TItem   UncheckedGetItemAt(uint index) => *PtrAt(index);
		public TItem   GetAt(uint index)       => index < Count ? *PtrAt(index) : default(TItem);
		public T       GetTAt<T>(uint index)   => ConvertToValue<T>(GetAt(index));
		public TXItem  GetXAt(uint index)      => GetTAt<TXItem>(index);
		public TItemView GetViewAt(uint index) => ConstructItemView(GetAt(index));

		/// <summary>
		/// Past the end this yields TVarView.Null; otherwise the item value itself is turned into a
		/// variant through FromScalarOrHandle.
		/// </summary>
		public TVarView GetVarViewAt(uint index) => index >= Count ? TVarView.Null : TVarView.FromScalarOrHandle(*PtrAt(index));
		public object   GetObjAt(uint index)     => GetVarViewAt(index).ToValueObject();

		public TItem this[uint index]  => GetAt(index);

		public TRange<TItem> GetRange() => FlatArray.GetRange<TItem>(myPtr.ArrayPtr);
		public TItem[] GetArray() => GetRange().GetArray();
		public System.Collections.Generic.List<TItem> GetList() => GetRange().GetList();

		/// <summary>
		/// The reader adds its own reference to the block and should be disposed to release it.
		/// </summary>
		public TFlatArrayReader<TItem, TItemView, TXItem> GetReader() {
			return new TFlatArrayReader<TItem, TItemView, TXItem>(myPtr);
		}
		public System.Collections.Generic.IEnumerator<TItem> GetEnumerator() => GetRange().GetIterator();
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
		public TItem[] Value => GetArray();


		int CU.Core.ICoreArrayView.Count => (int)Count;
		/// <summary>
		/// Reports TXItem, matching the interface GetAt below, which converts each item to TXItem.
		/// </summary>
		Type CU.Core.ICoreArrayView.GetItemType() => typeof(TXItem);
		object CU.Core.ICoreArrayView.GetObjAt(int index) => GetObjAt((uint)index);
		TXItem CU.Core.ICoreArrayViewT<TXItem>.GetAt(int index) => GetXAt((uint)index);
	}
}
