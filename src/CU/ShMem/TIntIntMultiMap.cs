/*
 * Builds and edits the multimap that the view struct reads, keeping each (key, value) pair as one
 * packed long in a sorted array registered as the proxy's inner object, so a key's entries stay
 * contiguous. Lookups mirror the view's, using the same packing and key-range checks.
 */
using CU.Core;
using System;
using System.Collections.Generic;

namespace CU.ShMem
{
	public class TIntIntMultiMap : TFlatObjectProxyT<TIntIntMultiMapView>
	{
		public const int InvalidValue = int.MinValue;

		private TSortedArray<long> myArray;
		public TIntIntMultiMap() : base(null, false)
		{
			myArray = new TSortedArray<long>();
			
			SetInner(myArray, true);
		}

		/// <summary>
		/// Returns false without changing anything when the pair is already stored, so each pair
		/// appears at most once.
		/// </summary>
		public bool Add(int key, int value)
		{
			long lValue = IntUtil.Join(key, value);
			if (myArray.Contains(lValue))
			{
				return false;
			}

			myArray.Replace(lValue);
			return true;
		}
		public bool Remove(int key, int value)
		{
			long lValue = IntUtil.Join(key, value);
			return myArray.Remove(lValue);
		}
		public void RemoveAll()
		{
			myArray.RemoveAll();
		}
		public uint Count
		{
			get
			{
				return myArray.Count;
			}
		}
		public bool Contains(int key, int value)
		{
			long lValue = IntUtil.Join(key, value);
			return myArray.Contains(lValue);
		}
		public int IndexOf(int key, int value)
		{
			long lValue = IntUtil.Join(key, value);
			return myArray.IndexOf(lValue);
		}
		public int GetKeyBeginIndex(int key)
		{
			// Values pack as unsigned low words, so Join(key, 0) is the key's smallest entry; negative
			// values sort after the non-negative ones.
			long lValue = IntUtil.Join(key, 0);
			int index = myArray.IndexOfGE(lValue);

			if (index < 0)
			{
				return -1;
			}
			// The entry found may belong to the next larger key, so a mismatch means the key has
			// no entries.
			if (IntUtil.Split(myArray.GetAt((uint)index)).Item1 != key)
			{
				return -1;
			}

			return index;
		}
		public int GetKeyEndIndex(int key)
		{
			// -1 packs as the largest low word, so the key's negative values are included.
			long lValue = IntUtil.Join(key, -1);
			int index = myArray.IndexOfLE(lValue);

			if (index < 0)
			{
				return -1;
			}
			if (IntUtil.Split(myArray.GetAt((uint)index)).Item1 != key)
			{
				return -1;
			}

			// Exclusive end: GetKeyCount subtracts the begin index from it.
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
			// Out-of-range indices give InvalidItem, whose Key and Value are int.MinValue.
			if (index >= Count)
			{
				return TIntIntItem.InvalidItem;
			}

			return new TIntIntItem(myArray.GetAt(index));
		}
		public int GetKeyAt(uint index)
		{
			return GetAt(index).Key;
		}
		public int GetValueAt(uint index)
		{
			return GetAt(index).Value;
		}

	}
}
