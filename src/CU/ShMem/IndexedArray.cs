/*
 * TIndexedArray keeps unique values in insertion order, plus a sorted copy for lookup. A third
 * array maps each sorted position back to an insertion index. All three arrays are children of one
 * TFlatParent, which is the proxy's inner object. TIndexedArrayView reads them back by child
 * positions 0, 1 and 2.
 */
namespace CU.ShMem {
	public class TIndexedArray<T>: TFlatObjectProxyT<TIndexedArrayView<T>> where T: unmanaged {
		private	readonly TFlatArray<T>	myValues;
		private readonly TSortedArray<T>	mySortedValues;
		private readonly TFlatArray<int>		myExternalIndices;
		private readonly TFlatParent		myResult;

		public TIndexedArray(ushort userID = 0): base(null) {
			myValues = new TFlatArray<T>();
			mySortedValues = new TSortedArray<T>();
			myExternalIndices = new TFlatArray<int>();

			myResult = new TFlatParent(userID);
			// This order fixes the child positions that TIndexedArrayView reads.
			myResult.AppendList(new IFlatObject[] { myValues, mySortedValues, myExternalIndices });
			SetInner(myResult);
		}

		public bool Add(T value) {
			if (Contains(value))
				return false;

			// The new value's insertion index is the count before appending.
			var vi = (int)myValues.Count;
			myValues.Append(value);

			// The insertion index is stored at the sorted position returned here. For example,
			// with values [30, 10], sorted [10, 30] and indices [1, 0], adding 20 at sorted
			// position 1 gives indices [1, 2, 0].
			var si = mySortedValues.ReplaceX(value);
			myExternalIndices.Insert((uint)si, vi);
			return true;
		}

		public uint Count => myValues.Count;
		public bool Contains(T value) => mySortedValues.ContainsX(value);
		public int  IndexOf(T value) {
			var si = mySortedValues.IndexOfX(value);
			// The sorted position found for the value is mapped back to its insertion index.
			return si < 0 ? -1 : myExternalIndices[(uint)si];
		}
		public T GetItemAt(uint index) => myValues[index];

		public T this[uint index]  => myValues[index];
	}

	public unsafe readonly struct TIndexedArrayView<T> where T: unmanaged {
		private readonly TVarArrayView	myResultView;
		public TIndexedArrayView(FlatHandle h) {
			myResultView = new TVarArrayView(h);
		}
		public TIndexedArrayView(FlatPtr ptr) {
			myResultView = new TVarArrayView(ptr);
		}

		public uint Count => Values.Count;
		public bool Contains(T value) => SortedValues.ContainsT(value);
		public int IndexOf(T value) {
			var si = SortedValues.IndexOfEQT(value);
			return si < 0 ? -1 : ExternalIndices.GetAt((uint)si);
		}
		public T GetItemAt(uint index) => Values.GetAt(index);
		public T this[uint index]  => GetItemAt(index);

		public TFlatArrayView<T, T, T> Values => new TFlatArrayView<T, T, T>(myResultView.GetHandleAt(0));
		public TSortedArrayView<T, T, T> SortedValues => new TSortedArrayView<T, T, T>(myResultView.GetHandleAt(1));
		public TFlatArrayView<int, int, int> ExternalIndices => new TFlatArrayView<int, int, int>(myResultView.GetHandleAt(2));
	}
}
