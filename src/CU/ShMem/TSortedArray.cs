namespace CU.ShMem
{
	/// <summary>
	/// A flat array kept sorted and free of duplicates. Searches go through TSortedArrayView;
	/// Replace inserts an item at its sorted place, or overwrites the equal item, and returns its
	/// index (negative when nothing was stored).
	/// </summary>
	public class TSortedArray<TItem, TItemView, TXItem> : TFlatArray<TItem, TItemView, TXItem>
		where TItem : unmanaged
		where TItemView : unmanaged
	{
		public TSortedArray()
		{
		}

		public TSortedArray(FlatType flatType) : base(flatType)
		{
		}

		public static implicit operator TSortedArrayView<TItem, TItemView, TXItem>(TSortedArray<TItem, TItemView, TXItem> arr)
			=> arr.GetView();

		public new TSortedArrayView<TItem, TItemView, TXItem> GetView()
			=> new TSortedArrayView<TItem, TItemView, TXItem>(PeekPtr());

		#region search
		public int IndexOf(TItem item) => GetView().IndexOfEQ(item);
		public int IndexOfGE(TItem item) => GetView().IndexOfGE(item);
		public int IndexOfLE(TItem item) => GetView().IndexOfLE(item);
		public bool Contains(TItem item) => GetView().Contains(item);

		public int IndexOfX(TXItem item) => GetView().IndexOfEQX(item);
		public int IndexOfEQX(TXItem item) => GetView().IndexOfEQX(item);
		public int IndexOfGEX(TXItem item) => GetView().IndexOfGEX(item);
		public int IndexOfLEX(TXItem item) => GetView().IndexOfLEX(item);
		public bool ContainsX(TXItem item) => GetView().ContainsX(item);

		public int IndexOfT<T>(T item) => GetView().IndexOfEQT(item);
		public int IndexOfEQT<T>(T item) => GetView().IndexOfEQT(item);
		public int IndexOfGET<T>(T item) => GetView().IndexOfGET(item);
		public int IndexOfLET<T>(T item) => GetView().IndexOfLET(item);
		public bool ContainsT<T>(T item) => GetView().ContainsT(item);

		public int IndexOfEQVV(TVarView item) => GetView().IndexOfEQVV(item);
		public int IndexOfGEVV(TVarView item) => GetView().IndexOfGEVV(item);
		public int IndexOfLEVV(TVarView item) => GetView().IndexOfLEVV(item);
		public bool ContainsVV(TVarView item) => GetView().ContainsVV(item);

		public int IndexOfV(TVarValueView item) => IndexOfEQVV(TVarView.FromPtr(item.FlatPtr));
		public int IndexOfGEV(TVarValueView item) => IndexOfGEVV(TVarView.FromPtr(item.FlatPtr));
		public int IndexOfLEV(TVarValueView item) => IndexOfLEVV(TVarView.FromPtr(item.FlatPtr));
		public bool ContainsV(TVarValueView item) => ContainsVV(TVarView.FromPtr(item.FlatPtr));
		#endregion

		#region sorted insert and remove
		public int Replace(TItem item)
		{
			int index = IndexOf(item);
			if (index >= 0)
				return Replace((uint)index, item) ? index : -1;
			uint insertPos = (uint)(IndexOfLE(item) + 1);
			return Insert(insertPos, item) ? (int)insertPos : -1;
		}
		public int ReplaceX(TXItem item) => Replace(ConvertToItem(item));
		public int ReplaceT<T>(T item) => Replace(ConvertToItem(item));
		public int ReplaceV(TVarValueView item) => Replace(item.GetValue<TItem>());

		/// <summary>
		/// Inserts only a new item; -1 when an equal item is there.
		/// </summary>
		public int AddNew(TItem item) => Contains(item) ? -1 : Replace(item);

		public bool Remove(TItem item) => removeFound(IndexOf(item));
		public bool RemoveX(TXItem item) => removeFound(IndexOfEQX(item));
		public bool RemoveT<T>(T item) => removeFound(IndexOfEQT(item));
		public bool RemoveV(TVarValueView item) => removeFound(IndexOfV(item));
		public bool RemoveAt(uint index) => Remove(index);

		private bool removeFound(int index) => index >= 0 && Remove((uint)index);
		#endregion

		#region set operations
		/// <summary>
		/// Adds every item of other that is not here yet.
		/// </summary>
		public bool Union(TSortedArrayView<TItem, TItemView, TXItem> other)
		{
			for (uint i = 0; i < other.Count; ++i) {
				var item = other.GetAt(i);
				if (Contains(item))
					continue;
				if (Replace(addRef(item)) < 0)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Keeps only the items that other holds too.
		/// </summary>
		public bool Intersection(TSortedArrayView<TItem, TItemView, TXItem> other)
		{
			for (uint i = Count; i-- > 0; ) {
				if (!other.Contains(GetAt(i)) && !Remove(i))
					return false;
			}
			return true;
		}

		/// <summary>
		/// The items are put in order; count limits how many are taken (-1: all).
		/// </summary>
		public bool SetX(System.Collections.Generic.IEnumerable<TXItem> items, int count = -1)
		{
			RemoveAll();
			foreach (var item in items) {
				if (count-- == 0)
					break;
				if (ReplaceX(item) < 0)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Takes the items as they come, already in order and equal items kept (a forced key set);
		/// count limits how many are taken (-1: all).
		/// </summary>
		public bool Force(System.Collections.Generic.IEnumerable<TItem> items, int count = -1)
		{
			RemoveAll();
			if (count > 0 && !Reserve((uint)count))
				return false;
			foreach (var item in items) {
				if (count-- == 0)
					break;
				if (!Append(item))
					return false;
			}
			return true;
		}

		public bool Set(TSortedArrayView<TItem, TItemView, TXItem> other)
		{
			RemoveAll();
			return Union(other);
		}

		/// <summary>
		/// An item copied from another array takes its own reference when it is a block handle.
		/// </summary>
		private TItem addRef(TItem item)
		{
			if (IsBlockArray && item is FlatHandle h)
				FlatBlock.AddRef(h);
			return item;
		}
		#endregion
	}

	/// <summary>
	/// A sorted array of scalars.
	/// </summary>
	public class TSortedArray<T> : TSortedArray<T, T, T> where T : unmanaged
	{
		public TSortedArray()
		{
		}

		public TSortedArray(FlatType flatType) : base(flatType)
		{
		}
	}
}
