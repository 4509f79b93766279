/*
 * Defines a named column that maps keys of one type to values of one type, plus a concrete column
 * backed by a CoreMap. The base class converts each object-typed Add, Replace, Remove and
 * ContainsKey call into a typed call after an is check, returning false when the key or value has
 * the wrong type. It also routes every interface version of GetView and GetIterator to a single
 * abstract typed method. As a result, the concrete class only forwards the typed operations to its
 * map.
 */
using System;
using System.Collections.Generic;

namespace CU.Core {

	public abstract class CoreDataColumnBase<TKey, TValue>
		: ICoreDataColumnTT<TKey, TValue> {

		protected CoreDataColumnBase(string name) {
			myName = name;
		}

		#region Count

		public abstract int Count { get; }

		#endregion

		//============================================================
		// String accessors

		public string Name { get { return myName; } }

		public abstract bool ContainsKey(TKey key);

		//============================================================
		// ICoreMapBuilder implementation

		public Type GetKeyType() { return typeof(TKey); }

		public Type GetValueType() { return typeof(TValue); }

		public abstract void Clear();

		//============================================================
		// ICoreMapBuilderT<TKey> implementation

		public bool ContainsKey(Object objKey) {
			// The is test is false for null, so a null key is reported as absent.
			if (objKey is TKey) {
				TKey key = (TKey)objKey;
				return ContainsKey(key);
			}
			return false;
		}

		public abstract bool Add(TKey key, TValue value);

		/// <summary>
		/// A null objValue fails the is test and is rejected even when TValue is a reference type,
		/// so a null value can be stored only through the typed overload.
		/// </summary>
		public bool Add(TKey key, Object objValue) {
			if (objValue is TValue) {
				TValue value = (TValue)objValue;
				return Add(key, value);
			}
			return false;
		}

		/// <summary>
		/// Checks the key here and leaves the value check to the overload above.
		/// </summary>
		public bool Add(Object objKey, Object objValue) {
			if (objKey is TKey) {
				TKey key = (TKey)objKey;
				return Add(key, objValue);
			}
			return false;
		}

		public abstract bool Replace(TKey key, TValue value);

		public bool Replace(TKey key, Object objValue) {
			if (objValue is TValue) {
				TValue value = (TValue)objValue;
				return Replace(key, value);
			}
			return false;
		}

		public bool Replace(Object objKey, Object objValue) {
			if (objKey is TKey) {
				TKey key = (TKey)objKey;
				return Replace(key, objValue);
			}
			return false;
		}

		public abstract bool Remove(TKey key);

		public bool Remove(Object objKey) {
			if (objKey is TKey) {
				TKey key = (TKey)objKey;
				return Remove(key);
			}
			return false;
		}

		//============================================================
		// ICoreMapBuilderTT<TKey, TValue> implementation

		public abstract ICoreDataColumnViewTT<TKey, TValue> GetView();

		/// <summary>
		/// Every explicit interface version returns the same typed view, so callers at any
		/// interface level get a single view implementation.
		/// </summary>
		ICoreDataColumnViewT<TKey> ICoreDataColumnT<TKey>.GetView() {
			return GetView();
		}

		ICoreDataColumnView ICoreDataColumn.GetView() {
			return GetView();
		}

		ICoreMapViewTT<TKey, TValue> ICoreMapTT<TKey, TValue>.GetView() {
			return GetView();
		}

		ICoreMapViewT<TKey> ICoreMapT<TKey>.GetView() {
			return GetView();
		}

		ICoreMapView ICoreMap.GetView() {
			return GetView();
		}

		//============================================================
		// ICoreMapT<TKey> implementation

		public abstract ICoreMapIteratorTT<TKey, TValue> GetIterator();

		ICoreMapIteratorT<TKey> ICoreMapT<TKey>.GetIterator() {
			return GetIterator();
		}

		ICoreMapIterator ICoreMap.GetIterator() {
			return GetIterator();
		}

		//============================================================
		// Data

		private readonly string myName;
	}

	public class CoreDataColumn<TKey, TValue>
		: CoreDataColumnBase<TKey, TValue> {

		public CoreDataColumn(string name)
			: base(name) { }

		#region Count

		public override int Count { get { return myMap.Count; } }

		#endregion

		//============================================================
		// ICoreMapBuilder implementation

		public override bool ContainsKey(TKey key) {
			return myMap.ContainsKey(key);
		}

		public override void Clear() {
			myMap.Clear();
		}

		//============================================================
		// CoreDataColumnBase<TKey, TValue> implementation

		public override bool Add(TKey key, TValue value) {
			// The success flag comes straight from CoreMap; this class adds no checks of its own
			// to Add, Replace or Remove.
			return myMap.Add(key, value);
		}

		public override bool Replace(TKey key, TValue value) {
			return myMap.Replace(key, value);
		}

		public override bool Remove(TKey key) {
			return myMap.Remove(key);
		}

		/// <summary>
		/// Each call wraps a fresh map view together with the column name; views are not cached
		/// here.
		/// </summary>
		public override ICoreDataColumnViewTT<TKey, TValue> GetView() {
			CU.Core.ICoreMapViewTT<TKey, TValue> mapView = myMap.GetView();
			CU.Core.ICoreDataColumnViewTT<TKey, TValue> colView
				= new CoreDataColumnView<TKey, TValue>(Name, mapView);
			return colView;
		}

		public override ICoreMapIteratorTT<TKey, TValue> GetIterator() {
			return myMap.GetIterator();
		}

		//============================================================
		// Data

		private CoreMap<TKey, TValue> myMap = new CoreMap<TKey, TValue>();
	}
}
