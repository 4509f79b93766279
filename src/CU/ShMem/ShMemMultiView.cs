/*
 * Reads a sorted multimap of int pairs held in flat shared memory, where each (key, value) pair is
 * one packed long and all entries of a key sit next to each other in sort order. The view struct
 * wraps a sorted-array view and answers lookups through that view's search methods: exact pair
 * lookups pack both halves, while key-range lookups pack the key with the lowest and highest low
 * word and then check that the entry found really has that key. The reader class takes its own
 * reference on the memory, walks the view by index and must be disposed to give that reference
 * back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CU.Core;

namespace CU.ShMem
{
	public struct TIntIntMultiMapView : IEnumerable<TIntIntItem>
	{
		private TSortedArrayView<long, long, long> myView;

		/// <summary>
		/// A view over FlatPtr.Null; IsNull reports true on it, and the reader's Dispose assigns it
		/// to drop its view.
		/// </summary>
		public static TIntIntMultiMapView Null
		{
			get
			{
				return new TIntIntMultiMapView(FlatPtr.Null);
			}
		}
		public TIntIntMultiMapView(FlatHandle h)
		{
			myView = new TSortedArrayView<long, long, long>(h);
		}
		public TIntIntMultiMapView(FlatPtr ptr)
		{
			myView = new TSortedArrayView<long, long, long>(ptr);
		}

		public bool IsNull
		{
			get
			{
				return myView.IsNull;
			}
		}
		public bool NotNull
		{
			get
			{
				return myView.NotNull;
			}
		}
		public FlatPtr FlatPtr
		{
			get
			{
				return myView.FlatPtr;
			}
		}
		public FlatHandle FlatHandle
		{
			get
			{
				return myView.FlatHandle;
			}
		}

		public uint Count
		{
			get
			{
				return myView.Count;
			}
		}
		public bool Contains(int key, int value)
		{
			long lValue = IntUtil.Join(key, value);
			return myView.Contains(lValue);
		}
		public int IndexOf(int key, int value)
		{
			long lValue = IntUtil.Join(key, value);
			return myView.IndexOfEQ(lValue);
		}
		public int GetKeyBeginIndex(int key)
		{
			// Join(key, 0) is the key's smallest entry; negative values sort after the non-negative
			// ones, the same as in the map.
			long lValue = IntUtil.Join(key, 0);
			int index = myView.IndexOfGE(lValue);

			if (index < 0)
			{
				return -1;
			}
			// The first entry at or above Join(key, 0) may belong to a larger key, so the key is
			// absent unless that entry's high word matches.
			if (IntUtil.Split(myView.GetAt((uint)index)).Item1 != key)
			{
				return -1;
			}

			return index;
		}
		public int GetKeyEndIndex(int key)
		{
			// -1 packs as the largest low word, so the key's negative values are included.
			long lValue = IntUtil.Join(key, -1);
			int index = myView.IndexOfLE(lValue);

			if (index < 0)
			{
				return -1;
			}
			if (IntUtil.Split(myView.GetAt((uint)index)).Item1 != key)
			{
				return -1;
			}

			// Returns one past the last entry, so the result is an exclusive end and GetKeyCount
			// is end minus begin; entries at indices 4, 5 and 6 give 4 and 7, a count of 3.
			return index + 1;
		}

		public int GetKeyCount(int key)
		{
			int index1 = GetKeyBeginIndex(key);
			if (index1 < 0)
			{
				return 0;
			}
			int index2 = GetKeyEndIndex(key);

			return index2 - index1;
		}

		public TIntIntItem GetAt(uint index)
		{
			// An index past the end yields InvalidItem instead of throwing.
			if (index >= Count)
			{
				return TIntIntItem.InvalidItem;
			}

			return new TIntIntItem(myView.GetAt(index));
		}
		public int GetKeyAt(uint index)
		{
			return GetAt(index).Key;
		}
		public int GetValueAt(uint index)
		{
			return GetAt(index).Value;
		}

		public TIntIntMultiMapReader GetReader()
		{
			return new TIntIntMultiMapReader(this.FlatPtr);
		}
		public IEnumerator<TIntIntItem> GetEnumerator()
		{
			return GetReader();
		}
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetReader();
		}
	}

	public class TIntIntMultiMapReader : IDisposable, IEnumerator<TIntIntItem>
	{
		TIntIntMultiMapView myView;

		int myCurrentIndex;

		public TIntIntMultiMapReader(FlatPtr ptr)
		{
			// The reader holds its own reference on the memory for its lifetime; Dispose releases
			// it.
			myView = new TIntIntMultiMapView(ptr.AddRef());
			Reset();
		}
		public TIntIntMultiMapReader(FlatHandle h)
		{
			myView = new TIntIntMultiMapView(h.AddRef());
			Reset();
		}
		public void Dispose()
		{
			myView.FlatPtr.Release();
			myView = TIntIntMultiMapView.Null;
		}

		public bool IsCurrentValid
		{
			get
			{
				return (myCurrentIndex >= 0) && (myCurrentIndex < myView.Count);
			}
		}
		public TIntIntItem Current
		{
			get
			{
				if (IsCurrentValid == false)
				{
					return TIntIntItem.InvalidItem;
				}
				return myView.GetAt((uint)myCurrentIndex);
			}
		}
		object IEnumerator.Current
		{
			get
			{
				return Current;
			}
		}
		public int CurrentKey
		{
			get
			{
				return Current.Key;
			}
		}
		public int CurrentValue
		{
			get
			{
				return Current.Value;
			}
		}
		public void Reset()
		{
			// Starts before the first entry, so the first MoveNext lands on index 0.
			myCurrentIndex = -1;
		}
		public bool MoveNext()
		{
			myCurrentIndex++;
			return IsCurrentValid;
		}

		public bool FindFirst(int key)
		{
			// A missing key gives -1, which IsCurrentValid reports as not valid.
			myCurrentIndex = myView.GetKeyBeginIndex(key);
			return IsCurrentValid;
		}
		public bool FindNext(int key)
		{
			// Past the last entry Current is InvalidItem, so the key comparison fails and the walk
			// through the key's run stops.
			MoveNext();
			return CurrentKey == key;
		}
	}
}
