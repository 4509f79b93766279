/*
 * Keeps one pending value per topic ID as two parallel arrays: keys sorted ascending, with each
 * value at the same index as its key. The cache holds a reference on every stored FlatPtr. Adding
 * or replacing takes a reference, and replacing, removing or clearing releases the old one.
 * GetRefreshData decodes every entry into Excel's two-row array in key order and then empties the
 * cache.
 */
using CU.Core;
using System;
using System.Diagnostics.Contracts;
using System.Runtime.CompilerServices;
using CU.ShMem;
using DORLABEX.Base;
using XL.Services;

namespace XL.Rtd
{
	internal unsafe class RtdValueCache: CoreMapBase<int, FlatPtr>
	{
		public override int Count => myKeys.Count;
		public override bool ContainsKey(int key) => myKeys.Contains(key);

		public override void Clear()
		{
			myKeys.Clear();
			for(var i=0; i<myValues.Count; i++)
				myValues.GetAt(i).Release();
			myValues.Clear();
		}

		public override bool Add(int key, FlatPtr value)
		{
			// A negative position makes Add return false with no change; Replace is the path that
			// overwrites.
			var find = CoreFind.BinaryInsert(myKeys, key);
			if(find < 0) return false;
			// Space is reserved in both arrays before either changes, so a failed reservation
			// leaves keys and values aligned.
			if(!PrepareAppend(1)) return false;
			myKeys.UnsafeInsertAt(find, key);
			myValues.InsertAt(find, value);
			value.AddRef();
			return true;
		}

		public override bool Replace(int key, FlatPtr value)
		{
			var find = CoreFind.BinarySearch(myKeys, key);
			if(find.IsEQ) {
				var index = find.IndexEQ();
				// The old value's reference is released before the new value, which gains its own
				// reference, takes its slot.
				myValues.GetAt(index).Release();
				value.AddRef();
				myValues.SetAt(find.IndexEQ(), value);
				return true;
			}
			if(!PrepareAppend(1)) return false;
			var insert = find.InsertIndex();
			myKeys.UnsafeInsertAt(insert, key);
			myValues.InsertAt(insert, value);
			value.AddRef();
			return true;
		}

		public override bool Remove(int key)
		{
			var index = myKeys.IndexOf(key);
			if(index < 0) return false;
			myValues.GetAt(index).Release();
			myKeys.RemoveAt(index);
			myValues.RemoveAt(index);
			return true;
		}

		public bool PrepareAppend(int appendCount) =>
			myKeys.PrepareAppend(appendCount) && myValues.PrepareAppend(appendCount);

		public override ICoreMapViewTT<int, FlatPtr> GetView() => CoreMapView.Construct(myKeys, myValues);
		public override ICoreMapIteratorTT<int, FlatPtr> GetIterator() =>
			new CoreMapIterator<int, FlatPtr>(GetView());

		public bool Merge(ICoreMapTT<int, FlatPtr> mergeFrom)
		{
			var result = true;
			using(var it = mergeFrom.GetIterator()) {
				it.MoveBeforeFirst();
				// Each entry goes through Replace, so this cache takes its own references while
				// the source keeps its own. The result is false if any entry fails, yet the rest
				// are still merged.
				while(((System.Collections.IEnumerator)it).MoveNext())
					if(!Replace(it.CurrentKey, it.CurrentValue))
						result = false;
			}
			return result;
		}

		public Array GetRefreshData(ref int topicCount)
		{
			var nCount = Count;

			var returnedValues = new object[2, nCount];
			for(var nUpdate=0; nUpdate < nCount; nUpdate++) {
				returnedValues[0, nUpdate] = myKeys.GetAt(nUpdate);
				returnedValues[1, nUpdate] = RtdValueDecoder.GetObject(myValues.GetAt(nUpdate));
			}
			topicCount = nCount;
			Clear();
			return returnedValues;
		}

		private CoreSortedArray<int> myKeys = new();
		private CoreArray<FlatPtr> myValues = new();
	}
}
