/*
 * Copies source edits into a plain list by index. Between the outermost BeginWrite and its
 * matching EndWrite, edits go to a private copy of the list. The destination is rebuilt from that
 * copy only when the batch ends.
 */
using System.Collections.Generic;

namespace CU.Core
{
	internal class CoreArrayLinkToList<T> : ICoreArrayLinkedCollectionT<T>
	{
		private IList<T> myDstList;

		public CoreArrayLinkToList(IList<T> dstList)
		{
			myDstList = dstList;
		}

		public void BeginWrite()
		{
			// The counter allows nested batches: only the first BeginWrite copies the list, and
			// only the EndWrite that brings the counter back to 0 writes it out.
			if (myBeginWriteCounter++ == 0)
				myShadowList = new List<T>(myDstList);
		}

		public void EndWrite()
		{
			if (--myBeginWriteCounter == 0)
			{
				myDstList.Clear();
				foreach (var value in myShadowList )
					myDstList.Add(value);
				myShadowList = null;
			}
		}

		public void Clear()
		{
			WriteToList.Clear();
		}

		public void Set(ICoreArrayViewT<T> values)
		{
			var list = WriteToList;
			list.Clear();
			for (int i = 0; i < values.Count; i++)
				list.Insert(i, values.GetAt(i));
		}

		public void InsertAt(int index, T value)
		{
			if (myShadowList != null)
				myShadowList.Insert(index, value);
			else
				myDstList.Insert(index, value);
		}

		public void SetAt(int index, T prevValue, T value)
		{
			WriteToList[index] = value;
		}

		public void RemoveAt(int index, T prevValue)
		{
			WriteToList.RemoveAt(index);
		}

		public void Swap(int i, int j, T iValue, T jValue)
		{
			var list = WriteToList;
			var temp = list[i];
			list[i] = list[j];
			list[j] = temp;
		}

		public object ObjCollection
		{
			get { return myDstList; }
		}

		private IList<T> WriteToList
		{
			get { return myShadowList ?? myDstList; }
		}

		private int myBeginWriteCounter = 0;
		private List<T> myShadowList = null;
	}
}
