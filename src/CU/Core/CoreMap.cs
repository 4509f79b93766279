/*
 * Keyed maps with unique keys, built on an abstract base that turns the untyped and half-typed
 * builder interfaces into calls on the typed Add, Replace and Remove. CoreMap_Core keeps keys in a
 * sorted array and values in a parallel array, so the value for the key at index i sits at index i
 * too, and it finds positions with the binary search from CoreFind. CoreMap_Dict keeps a hash
 * dictionary and, whenever a view or iterator is requested, copies its entries into a fresh
 * CoreMap_Core so callers still see keys in sorted order. CoreMap is the sorted-array variant
 * under a plain name.
 */
using System;
using System.Collections.Generic;

namespace CU.Core
{
	//--------------------------------------------------------------------------
	// CoreMap
	//--------------------------------------------------------------------------
	/// <summary>Map implementation rules</summary>
	/// <remarks>
	///		Keys are unique, duplicated keys are rejected
	///		Add(TKey,TValue) - new unless previously existing
	///		Replace(TKey,TValue) - new or replaces existing
	///		Remove(TKey)
	/// </remarks>
	public abstract class CoreMapBase<TKey,TValue> : ICoreMapTT<TKey,TValue> {
		//--------------------------------------------------------------------------
		// ICoreMap
		//--------------------------------------------------------------------------
		public System.Type GetKeyType() { return typeof(TKey); }
		public System.Type GetValueType() { return typeof(TValue); }

		public abstract int Count { get; }
		public abstract bool ContainsKey(TKey key);
		/// <summary>
		/// A null key or a key of another type fails the type test and gives false without reaching
		/// the typed ContainsKey.
		/// </summary>
		public bool ContainsObjKey(object objKey) { return objKey is TKey && ContainsKey((TKey)objKey); }
		public abstract void Clear();

		//--------------------------------------------------------------------------
		// ICoreMapBuilder
		//--------------------------------------------------------------------------
		public abstract bool Add(TKey key, TValue value);
		/// <summary>
		/// The object-typed entry points check each argument's runtime type first; a mismatch
		/// returns false and leaves the map unchanged.
		/// </summary>
		bool ICoreMapBuilderT<TKey>.Add(TKey key, object objValue) {
			return objValue is TValue && Add(key, (TValue)objValue);
		}
		bool ICoreMapBuilder.Add(object objKey, object objValue) {
			return objKey is TKey key && objValue is TValue value && Add(key,value);
		}

		public abstract bool Replace(TKey key, TValue value);
		bool ICoreMapBuilderT<TKey>.Replace(TKey key, object objValue) {
			return objValue is TValue && Replace(key,(TValue)objValue);
		}
		bool ICoreMapBuilder.Replace(object objKey, object objValue) {
			return objKey is TKey && objValue is TValue && Replace((TKey)objKey, (TValue)objValue);
		}

		public abstract bool Remove(TKey key);
		bool ICoreMapBuilder.Remove(object objKey) {
			return objKey is TKey && Remove((TKey)objKey);
		}

		//--------------------------------------------------------------------------
		// ICoreMapT<TKey> and ICoreMap
		//--------------------------------------------------------------------------
		public abstract ICoreMapViewTT<TKey,TValue> GetView();
		public abstract ICoreMapIteratorTT<TKey,TValue> GetIterator();
		ICoreMapViewT<TKey> ICoreMapT<TKey>.GetView() { return GetView(); }
		ICoreMapView ICoreMap.GetView() { return GetView(); }
		ICoreMapIteratorT<TKey> ICoreMapT<TKey>.GetIterator() { return GetIterator(); }
		ICoreMapIterator ICoreMap.GetIterator() { return GetIterator(); }
	}

	/// <summary>
	/// Plain name for the sorted-array map; it adds nothing to CoreMap_Core.
	/// </summary>
	public class CoreMap<TKey,TValue> : CoreMap_Core<TKey,TValue> { }

	//--------------------------------------------------------------------------
	// CoreMap_Dict
	//--------------------------------------------------------------------------
	public class CoreMap_Dict<TKey,TValue> : CoreMapBase<TKey,TValue> {
		//--------------------------------------------------------------------------
		// ICoreMap
		//--------------------------------------------------------------------------
		public override int Count { get => myDict.Count; }
		public override bool ContainsKey(TKey key) { return myDict.ContainsKey(key); }
		public override void Clear() { myDict.Clear(); }

		//--------------------------------------------------------------------------
		// ICoreMapBuilder
		//--------------------------------------------------------------------------
		public override bool Add(TKey key, TValue value) {
			// Dictionary.Add throws on a duplicate key, so checking first keeps the base-class
			// contract of returning false instead.
			if (ContainsKey(key)) return false;
			myDict.Add(key, value);
			return true;
		}
		/// <summary>
		/// The indexer inserts a missing key or overwrites an existing one, so Replace reports
		/// success in both cases.
		/// </summary>
		public override bool Replace(TKey key, TValue value) {
			myDict[key] = value;
			return true;
		}
		public override bool Remove(TKey key) { return myDict.Remove(key); }

		//--------------------------------------------------------------------------
		// ICoreMapT<TKey> and ICoreMap
		//--------------------------------------------------------------------------
		public override ICoreMapViewTT<TKey,TValue> GetView() {
			// The dictionary's keys are not ordered; they are copied into a sorted map first,
			// keeping each value aligned with its key.
			CoreMap_Core<TKey,TValue> sorted = new CoreMap_Core<TKey,TValue>();
			foreach (KeyValuePair<TKey,TValue> kv in myDict) sorted.Add(kv.Key, kv.Value);
			return sorted.GetView();
		}
		/// <summary>Returns initial iterator</summary>
		public override ICoreMapIteratorTT<TKey,TValue> GetIterator() {
			// Each call builds a new sorted copy, so an iterator sees the entries as they were
			// when it was created and later changes to this map do not reach it.
			return new CoreMapIterator<TKey,TValue>(GetView());
		}
		//--------------------------------------------------------------------------
		private Dictionary<TKey,TValue> myDict = new Dictionary<TKey,TValue>();
	}

	//--------------------------------------------------------------------------
	// CoreMap_Core
	//--------------------------------------------------------------------------
	public class CoreMap_Core<TKey,TValue> : CoreMapBase<TKey,TValue> {
		//--------------------------------------------------------------------------
		// ICoreMap
		//--------------------------------------------------------------------------
		public override int Count { get => myKeys.Count; }
		public override bool ContainsKey(TKey key) { return myKeys.Contains(key); }
		public override void Clear() { myKeys.Clear(); myValues.Clear(); }

		//--------------------------------------------------------------------------
		// ICoreMapBuilder
		//--------------------------------------------------------------------------
		public override bool Add(TKey key, TValue value) {
			// BinaryInsert gives the position that keeps the keys ascending, or -1 when the key is
			// already present; with keys {2,4,6}, key 5 gives index 2 and key 4 gives -1.
			int index = CoreFind.BinaryInsert(myKeys, key);
			if (index < 0) return false; // Exists
			// Both arrays must report room before either is touched, so a key and its value are
			// inserted together and the two arrays keep the same length.
			if (!PrepareAppend(1)) return false;
			myKeys.UnsafeInsertAt(index, key);
			myValues.InsertAt(index, value);
			return true;
		}
		public override bool Replace(TKey key, TValue value) {
			// One search serves both branches: an equal match gives the slot whose value is
			// overwritten, otherwise RawIndexGE is where the new key goes. With keys {2,4,6},
			// Replace(4, v) overwrites slot 1, while Replace(7, v) inserts at index 3.
			BinarySearchResult br = CoreFind.BinarySearch(myKeys, key);
			if (br.IsEQ) {
				myValues.SetAt(br.IndexEQ(),value);
				return true;
			} else {
				if (!PrepareAppend(1)) return false;
				int index = br.InsertIndex();
				myKeys.UnsafeInsertAt(index, key);
				myValues.InsertAt(index, value);
				return true;
			}
		}
		public override bool Remove(TKey key) {
			// The same index is removed from both arrays so each remaining value stays beside its
			// key.
			int index = myKeys.IndexOf(key, ECoreCompare.EQ);
			if (index < 0) return false;
			myKeys.RemoveAt(index);
			myValues.RemoveAt(index);
			return true;
		}

		/// <summary>
		/// Short-circuits: if the key array refuses, the value array is not asked.
		/// </summary>
		public bool PrepareAppend(int appendCount) {
			return myKeys.PrepareAppend(appendCount) && myValues.PrepareAppend(appendCount);
		}

		//--------------------------------------------------------------------------
		// ICoreMapT<TKey> and ICoreMap
		//--------------------------------------------------------------------------
		public override ICoreMapViewTT<TKey,TValue> GetView() {
			return CoreMapView.Construct(myKeys, myValues);
		}
		/// <summary>Returns initial iterator</summary>
		public override ICoreMapIteratorTT<TKey,TValue> GetIterator() {
			return new CoreMapIterator<TKey,TValue>(GetView());
		}
		//--------------------------------------------------------------------------
		private CoreSortedArray<TKey> myKeys = new CoreSortedArray<TKey>();
		/// <summary>
		/// Parallel to myKeys: myValues[i] belongs to myKeys[i], and every insert and removal
		/// applies to both at the same index.
		/// </summary>
		private CoreArray<TValue> myValues = new CoreArray<TValue>();
	}

	//--------------------------------------------------------------------------
	// CoreMapUnitTest
	//--------------------------------------------------------------------------
	public static class CoreMapUnitTest {
		public static void Execute() {
			CoreMap<DateTime,int> test = new CoreMap<DateTime,int>();
			ICoreMapBuilder builder = test;
			ICoreMapBuilderT<DateTime> builderT = test;
			ICoreMapBuilderTT<DateTime,int> builderTT = test;
			DateTime baseValue = new DateTime(2000,1,1);

			// The three loops go through the untyped, half-typed and fully typed builder
			// interfaces, which all end in the same typed Add, giving 29 dates one to 29 days
			// after the base, each paired with its day offset.
			for(int ix = 1; ix < 10; ix++) builder.Add(baseValue.AddDays(ix),ix);
			for(int ix = 10; ix < 20; ix++) builderT.Add(baseValue.AddDays(ix),ix);
			for(int ix = 20; ix < 30; ix++) builderTT.Add(baseValue.AddDays(ix),ix);

		}
	}
}
