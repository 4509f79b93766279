/*
 * Copies source edits into a sorted core array that keeps its own order, so positions are ignored.
 * Values are added, replaced or removed by value, and only values passing the accept filter go in.
 * Swap has no effect because reordering the source does not change the sorted contents.
 */
using System;

namespace CU.Core
{
	internal class CoreArrayLinkToCoreSortedArray<T> : ICoreArrayLinkedCollectionT<T>
	{
		private ICoreSortedArrayT<T> myDstArray;
		private Func<T, bool> myDAccept;

		public CoreArrayLinkToCoreSortedArray(ICoreSortedArrayT<T> dstArray, Func<T, bool> dAccept)
		{
			myDstArray = dstArray;
			// A null filter becomes acceptAlways, so every value is accepted.
			myDAccept = dAccept ?? acceptAlways;
		}

		public object ObjCollection
		{
			get { return myDstArray; }
		}

		public void BeginWrite()
		{
		}

		public void EndWrite()
		{
		}

		public void Clear()
		{
			((ICoreSortedArray)myDstArray).Clear();
		}

		public void InsertAt(int index, T value)
		{
			if (accept(value))
				myDstArray.Add(value);
		}

		public void RemoveAt(int index, T prevValue)
		{
			myDstArray.Remove(prevValue);
		}

		public void Set(ICoreArrayViewT<T> values)
		{
			Clear();
			for (int i = 0; i < values.Count; i++)
			{
				var value = values.GetAt(i);
				if (accept(value))
					myDstArray.Replace(value);
			}
		}

		public void SetAt(int index, T prevValue, T value)
		{
			myDstArray.Remove(prevValue);
			if (accept(value))
				myDstArray.Replace(value);
		}

		public void Swap(int i, int j, T iValue, T jValue)
		{
		}

		private bool accept(T value)
		{
			return myDAccept(value);
		}

		private static bool acceptAlways(T value)
		{
			return true;
		}
	}
}
