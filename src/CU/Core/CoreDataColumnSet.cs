/*
 * Keeps an ordered list of columns that share one key type, together with a string indexer that
 * maps each column name to its list position. Columns are created by the abstract Construct(name,
 * valueType), which the concrete set implements for a fixed list of value types. Append adds a
 * column only when its name is new and construction succeeded, and GetOrAppend reuses an existing
 * column when its value type matches. The explicit interface members only forward to these typed
 * methods.
 */
using System;
using System.Collections.Generic;

namespace CU.Core {

	public abstract class CoreDataColumnSetBase<TKey>
		: ICoreDataColumnSetT<TKey> {

		public CoreDataColumnSetBase() { }

		//============================================================
		// ICoreDataColumnFactory implementation

		public ICoreDataColumn Construct(String name, Type keyType,
										   Type valueType) {
			// A key type other than TKey yields null and creates no column.
			if (keyType != typeof(TKey)) {
				string s = "Key type mismatch: " + keyType.Name +
					"; expected " + typeof(TKey).Name;
				return null;
			}
			return Construct(name, valueType);
		}

		//============================================================
		// ICoreDataColumnFactoryT<TKey> implementation

		public ICoreDataColumnTT<TKey, TValue>
		Construct<TValue>(String name) {
			// The as cast gives null both when Construct fails and when the column built does not
			// have TValue as its value type.
			ICoreDataColumn col = Construct(name, typeof(TValue));
			return col as ICoreDataColumnTT<TKey, TValue>;
		}

		public abstract ICoreDataColumnT<TKey> Construct(String name, Type valueType);

		//============================================================
		// ICoreDataColumnSet implementation

		public int Count { get { return myList.Count; } }

		public int IndexOf(String colName) {
			return myIndexer.IndexOf(colName);
		}

		public bool Contains(String colName) {
			return myIndexer.Contains(colName);
		}

		ICoreDataColumnSetView ICoreDataColumnSet.GetView() {
			return GetView();
		}

		//============================================================
		// ICoreDataColumnSetBuilder implementation

		ICoreDataColumn ICoreDataColumnSetBuilder.Get(String colName) {
			return Get(colName);
		}

		ICoreDataColumn ICoreDataColumnSetBuilder.GetAt(int colIndex) {
			return GetAt(colIndex);
		}

		ICoreDataColumn ICoreDataColumnSetBuilder.Append(
			ICoreDataColumnBuilder col) {
			// A column built for a different key type fails this cast and is rejected with null.
			ICoreDataColumnT<TKey> colType = col as ICoreDataColumnT<TKey>;
			if (colType == null) {
				return null;
			}
			return Append(colType);
		}

		ICoreDataColumn ICoreDataColumnSetBuilder.Append(String name,
											   Type valueType) {
			return Append(name, valueType);
		}

		ICoreDataColumn ICoreDataColumnSetBuilder.AppendT<TValue>(string name) {
			return AppendT<TValue>(name);
		}

		ICoreDataColumn ICoreDataColumnSetBuilder.GetOrAppend(
											  String name, Type valueType) {
			return GetOrAppend(name, valueType);
		}

		ICoreDataColumn ICoreDataColumnSetBuilder.GetOrAppendT<TValue>(
											   string name) {
			return GetOrAppendT<TValue>(name);
		}

		//============================================================
		// ICoreDataColumnSetBuilderT<TKey> implementation

		public ICoreDataColumnT<TKey> Get(String colName) {
			// Finds the position by name and then the column; GetAt turns any position outside
			// 0..Count-1 into null.
			return GetAt(IndexOf(colName));
		}

		public ICoreDataColumnT<TKey> GetAt(int colIndex) {
			if (colIndex < 0 || colIndex >= Count) {
				return null;
			}
			return myList[colIndex];
		}

		/// <summary>
		/// The name is checked before anything changes, so a duplicate leaves both the indexer and
		/// the list as they were.
		/// </summary>
		private ICoreDataColumnT<TKey> Append(ICoreDataColumnT<TKey> col) {
			if (Contains(col.Name)) {
				string s = "Unexpected condition: column name "
					+ col.Name + " already exists";
				return null;
			}
			// IndexOf results are used directly as list positions, so the indexer entry and the
			// list entry must be added together and in the same order.
			myIndexer.Append(col.Name);
			myList.Add(col);
			return col;
		}

		public ICoreDataColumnTT<TKey, TValue> AppendT<TValue>(string name) {
			ICoreDataColumn colU = Append(name, typeof(TValue));
			ICoreDataColumnTT<TKey, TValue> cul =
				colU as ICoreDataColumnTT<TKey, TValue>;
			return cul;
		}

		public ICoreDataColumnT<TKey> Append(String name, Type itemType) {
			// A name already in use yields null instead of the existing column; GetOrAppend is the
			// call that reuses a column.
			if (Contains(name)) {
				return null;
			}
			// Construct returns null for a value type it does not handle; that too returns null
			// and leaves the set unchanged.
			ICoreDataColumnT<TKey> col = Construct(name, itemType);
			if (col == null) {
				return null;
			}
			myIndexer.Append(col.Name);
			myList.Add(col);
			return col;
		}

		public ICoreDataColumnT<TKey> GetOrAppend(String name, Type itemType) {
			ICoreDataColumnT<TKey> codaCol = Get(name);
			if (codaCol != null) {
				// An existing column with a different value type gives null, and the set is left
				// unchanged; no second column with that name is added.
				if (codaCol.GetValueType() != itemType) {
					return null;
				}
				return codaCol;
			}
			return Append(name, itemType);
		}

		public ICoreDataColumnTT<TKey, TValue> GetOrAppendT<TValue>(
											   string name) {
			ICoreDataColumnT<TKey> cod = Get(name);
			if (cod != null) {
				if (cod.GetValueType() != typeof(TValue)) {
					return null;
				}
				ICoreDataColumnTT<TKey, TValue> coda =
					cod as ICoreDataColumnTT<TKey, TValue>;
				return coda;
			}
			return AppendT<TValue>(name);
		}

		//============================================================
		// ICoreDataColumnSetT<TKey> implementation

		public abstract ICoreDataColumnSetViewT<TKey> GetView();

		//============================================================

		public void RemoveAll() {
			// Clears both structures together so the name indexes and list positions stay aligned.
			myList.Clear();
			myIndexer.Clear();
		}

		//============================================================
		// Data

		private List<ICoreDataColumnT<TKey>> myList
			= new List<ICoreDataColumnT<TKey>>();
		private TStringIndexer myIndexer = new TStringIndexer(true);
	}

	public class CoreDataColumnSet<TKey>
		: CoreDataColumnSetBase<TKey> {

		public CoreDataColumnSet() { }

		//============================================================
		// CoreDataColumnSetBase<TKey> implementation

		public override ICoreDataColumnT<TKey> Construct(String name,
														   Type valueType) {
			// Nine value types are supported. Any other type, including nullable forms such as
			// int?, gives null, and Append then fails.
			if (valueType == typeof(bool)) {
				return new CoreDataColumn<TKey, bool>(name);
			}
			if (valueType == typeof(byte)) {
				return new CoreDataColumn<TKey, byte>(name);
			}
			if (valueType == typeof(short)) {
				return new CoreDataColumn<TKey, short>(name);
			}
			if (valueType == typeof(int)) {
				return new CoreDataColumn<TKey, int>(name);
			}
			if (valueType == typeof(long)) {
				return new CoreDataColumn<TKey, long>(name);
			}
			if (valueType == typeof(double)) {
				return new CoreDataColumn<TKey, double>(name);
			}
			if (valueType == typeof(Date)) {
				return new CoreDataColumn<TKey, Date>(name);
			}
			if (valueType == typeof(DateTime)) {
				return new CoreDataColumn<TKey, DateTime>(name);
			}
			if (valueType == typeof(string)) {
				return new CoreDataColumn<TKey, string>(name);
			}
			return null;
		}

		public override ICoreDataColumnSetViewT<TKey> GetView() {
			// The view reads through to this set, so columns appended later show up in it.
			return new CoreDataColumnSetView<TKey>(this);
		}
	}
}
