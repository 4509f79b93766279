/*
 * Copies source edits into a destination core array by position, so index i in the source is index
 * i in the destination. The batching calls do nothing here.
 */
namespace CU.Core
{
	class CoreArrayLinkToCoreArray<T> : ICoreArrayLinkedCollectionT<T>
	{
		private ICoreArrayT<T> myDstArray;

		public CoreArrayLinkToCoreArray(ICoreArrayT<T> dstArray)
		{
			myDstArray = dstArray;
		}

		public void BeginWrite()
		{
		}

		public void EndWrite()
		{
		}

		public void Clear()
		{
			myDstArray.Clear();
		}

		public void Set(ICoreArrayViewT<T> values)
		{
			myDstArray.Clear();
			for (int i = 0; i < values.Count; i++)
				myDstArray.InsertAt(i, values.GetAt(i));
		}

		public void InsertAt(int index, T value)
		{
			myDstArray.InsertAt(index, value);
		}

		public void SetAt(int index, T prevValue, T value)
		{
			// The previous value is not needed, since the slot is addressed by index.
			myDstArray.SetAt(index, value);
		}

		public void RemoveAt(int index, T prevValue)
		{
			myDstArray.RemoveAt(index);
		}

		public void Swap(int i, int j, T iValue, T jValue)
		{
			myDstArray.Swap(i, j);
		}

		public object ObjCollection
		{
			get { return myDstArray; }
		}
	}
}
