/*
 * Works like RtdValueCache but stores FlatHandle values, each carrying a FileID. The default
 * refresh first checks each distinct nonzero FileID with FileManagerUtil.TryResolveFile. It
 * returns only null handles and handles whose file resolves. Clearing afterwards releases only the
 * handles in resolved files. UnsafeGetRefreshData instead decodes and releases every entry.
 */
using CU.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Runtime.CompilerServices;
using CU.ShMem;
using DORLABEX.Base;
using XL.Services;

namespace XL.Rtd
{
	internal unsafe class RtdValueCache2: CoreMapBase<int, FlatHandle>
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

		/// <summary>
		/// Releases only handles whose FileID is in the given set and drops the others without
		/// releasing them; keys and values are emptied either way.
		/// </summary>
		public void SafeClear(ICoreSortedArrayT<ushort> validFileIDs)
		{
			myKeys.Clear();
			for(var i=0; i<myValues.Count; i++) {
				var ptr = myValues.GetAt(i);
				if(validFileIDs.Contains(ptr.FileID))
					ptr.Release();
			}
			myValues.Clear();
		}

		public override bool Add(int key, FlatHandle value)
		{
			var find = CoreFind.BinaryInsert(myKeys, key);
			if(find < 0) return false;
			if(!PrepareAppend(1)) return false;
			myKeys.UnsafeInsertAt(find, key);
			myValues.InsertAt(find, value);
			value.AddRef();
			return true;
		}

		public override bool Replace(int key, FlatHandle value)
		{
			var find = CoreFind.BinarySearch(myKeys, key);
			if(find.IsEQ) {
				var index = find.IndexEQ();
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

		public override ICoreMapViewTT<int, FlatHandle> GetView() => CoreMapView.Construct(myKeys, myValues);
		public override ICoreMapIteratorTT<int, FlatHandle> GetIterator() =>
			new CoreMapIterator<int, FlatHandle>(GetView());

		public bool Merge(ICoreMapTT<int, FlatHandle> mergeFrom)
		{
			var result = true;
			using(var it = mergeFrom.GetIterator()) {
				it.MoveBeforeFirst();
				while(((System.Collections.IEnumerator)it).MoveNext())
					if(!Replace(it.CurrentKey, it.CurrentValue))
						result = false;
			}
			return result;
		}

		/// <summary>
		/// Excel's refresh goes through the checked path.
		/// </summary>
		public Array GetRefreshData(ref int topicCount) => SafeGetRefreshData(ref topicCount);

		public Array UnsafeGetRefreshData(ref int topicCount)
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

		public Array SafeGetRefreshData(ref int topicCount)
		{
			// Gathers each distinct nonzero FileID once, so each file is resolved once; handles in
			// files 3, 3 and 7 give {3, 7}.
			var fileIDs = new CoreSortedArray<ushort>();
			foreach(var handle in myValues.GetEnumerable()) {
				var fileID = handle.FileID;
				if(fileID != 0 && !fileIDs.Contains(fileID))
					fileIDs.Add(fileID);
			}

			var validFileIDs = new CoreSortedArray<ushort>();
			foreach(var fileID in fileIDs.GetEnumerable()) {
				// Files that fail to resolve are left out, so their handles are neither decoded
				// nor released.
				if(FileManagerUtil.TryResolveFile(fileID))
					validFileIDs.Add(fileID);
			}

			var keys = new CoreSortedArray<int>();
			var handles = new CoreArray<FlatHandle>();
			for(var i=0; i < Count; i++) {
				var value = myValues.GetAt(i);
				// A null handle is kept whatever its FileID, so the topic still gets its update.
				if(value.IsNull || validFileIDs.Contains(value.FileID)) {
					var key = myKeys.GetAt(i);
					// Keys are read in ascending order from myKeys, so the rebuilt list stays
					// sorted and aligned with handles.
					keys.Add(key);
					handles.Append(value);
				}
			}

			var nCount = keys.Count;
			var returnedValues = new object[2, nCount];
			for(var nUpdate=0; nUpdate < nCount; nUpdate++) {
				returnedValues[0, nUpdate] = keys.GetAt(nUpdate);
				returnedValues[1, nUpdate] = RtdValueDecoder.GetObject(handles.GetAt(nUpdate));
			}
			topicCount = nCount;
			// Every entry is dropped after the call, including skipped ones, so a topic whose file
			// did not resolve gets no value from this refresh.
			SafeClear(validFileIDs);
			return returnedValues;
		}

		private CoreSortedArray<int> myKeys = new();
		private CoreArray<FlatHandle> myValues = new();
	}
}
