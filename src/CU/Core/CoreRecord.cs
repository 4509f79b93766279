/*
 * Holds a record as an ordered list of named values, each reachable by position or by name.
 * AcceptAddItem admits only ICoreNamedValue items with a new name. It gives each admitted item the
 * next index in a name-to-index map and re-raises the item's change events as the record's
 * ValueChanged, carrying the item's name. The Names view, the Values view and the map view are
 * built on first use and cached; adding a name drops all three so they are rebuilt with the new
 * count.
 */
using System;

namespace CU.Core {
	public class CoreRecord
		: StrLoadSaveExtList,
		  ICoreRecord {

		public CoreRecord()
			: base("{", "}") {
		}

		//============================================================
		// ICoreRecord implementation

		public int IndexOfName(string name) {
			// Resolves through the cached map view; the result for an unknown name comes from
			// CoreMapView.GetValue.
			return getNameIndex(name);
		}

		public ICoreArrayViewT<string> Names { get {
			return getNamesView();
		} }

		public ICoreArrayViewT<object> Values { get {
			return getValuesView();
		} }

		public int Count { get {
			return myRWItems.Count;
		} }

		public string GetNameAt(int index) {
			return Names.GetAt(index);
		}

		public object GetValueAt(int index) {
			return Values.GetObjAt(index);
		}

		public object GetValue(string name) {
			return GetValueAt(IndexOfName(name));
		}

		public object[] GetValues() {
			return CoreArrayView.ToArray(Values);
		}

		//============================================================

		public bool ClearValueAt(int index) {
			ICoreNamedValue namedValue = getNamedValueAt(index);
			if (namedValue == null) {
				return false;
			}
			namedValue.Clear();
			return true;
		}

		public bool ClearValue(string name) {
			int index = IndexOfName(name);
			return ClearValueAt(index);
		}

		/// <summary>
		/// Keeps clearing after a failure, and returns false if any position failed.
		/// </summary>
		public bool ClearValues() {
			bool ok = true;
			for (int i = 0; i < Count; ++i) {
				if (!ClearValueAt(i)) {
					ok = false;
				}
			}
			return ok;
		}

		public bool SetValueAt(int index, object value) {
			ICoreNamedValue namedValue = getNamedValueAt(index);
			if (namedValue == null) {
				return false;
			}
			return namedValue.TrySetObjValue(value);
		}

		public bool SetValue(string name, object value) {
			int index = IndexOfName(name);
			return SetValueAt(index, value);
		}

		/// <summary>
		/// Sets only the first min(values.Length, Count) positions and stops at the first value an
		/// item rejects, leaving the earlier ones set. With 3 values on a 5-item record, items 3
		/// and 4 are left untouched.
		/// </summary>
		public bool SetValues(object[] values) {
			int count = Math.Min(values.Length, Count);
			for (int i = 0; i < count; ++i) {
				if (!SetValueAt(i, values[i])) {
					return false;
				}
			}
			return true;
		}

		public event Action<string> ValueChanged;

		//============================================================
		// CoreRecord utilities

		protected bool HasNamedValueChangedListener {
			get {
				return (ValueChanged != null);
			}
		}

		protected virtual void fireNamedValueChanged(string name) {
			ValueChanged?.Invoke(name);
		}

		//============================================================
		// StrLoadSaveExtList overrides

		protected bool AddItem(ICoreNamedValue item) {
			// Narrows the parameter of the base AddItem to named values.
			return base.AddItem(item);
		}

		override protected bool AcceptAddItem(IStrLoadSaveExt item) {
			ICoreNamedValue namedValue = item as ICoreNamedValue;
			if (namedValue != null) {
				// The name is registered before subscribing, so a duplicate is rejected before any
				// handler is attached.
				if (!tryAddName(namedValue.Name)) {
					return false;
				}
				namedValue.ValueChanged += OnValueChanged;
				return true;
			}
			return false;
		}

		virtual protected void OnValueChanged(ICoreNamedValue namedValue) {
			ValueChanged?.Invoke(namedValue.Name);
		}

		//============================================================

		private bool tryAddName(string name) {
			if (containsName(name)) {
				DebugUtil.Failed("Name " + name + " already exists");
				return false;
			}
			// The new index is the number of names so far. It matches the item's position only if
			// each accepted item is appended to myRWItems in the order it was accepted.
			int index = myNameToIndexMap.Count;
			myNameToIndexMap.Add(name, index);
			invalidateViews();
			return true;
		}

		private void invalidateViews() {
			myNamesView = null;
			myValuesView = null;
			myNameToIndexView = null;
		}

		//============================================================
		// Views construction

		private ICoreArrayViewT<string> getNamesView() {
			if (myNamesView == null) {
				myNamesView = constructNamesView();
			}
			return myNamesView;
		}

		private ICoreArrayViewT<object> getValuesView() {
			if (myValuesView == null) {
				myValuesView = constructValuesView();
			}
			return myValuesView;
		}

		private ICoreMapViewTT<string, int> getNameToIndexView() {
			if (myNameToIndexView == null) {
				myNameToIndexView = constructNameToIndexView();
			}
			return myNameToIndexView;
		}

		/// <summary>
		/// The view's length is fixed when it is built, which is why adding a name must drop this
		/// cache; each name is read through getNameAt when it is accessed.
		/// </summary>
		private ICoreArrayViewT<string> constructNamesView() {
			return CoreArrayView.Construct(myRWItems.Count,
				new Func<int, string>(getNameAt));
		}

		private ICoreArrayViewT<object> constructValuesView() {
			return CoreArrayView.Construct(myRWItems.Count,
				new Func<int, object>(getValueAt));
		}

		private ICoreMapViewTT<string, int> constructNameToIndexView() {
			return myNameToIndexMap.GetView();
		}

		//============================================================
		// Methods using data

		private bool containsName(string name) {
			return myNameToIndexMap.ContainsKey(name);
		}

		private int getNameIndex(string name) {
			return CoreMapView.GetValue(getNameToIndexView(), name);
		}

		private string getNameAt(int index) {
			return getNamedValueAt(index)?.Name;
		}

		private object getValueAt(int index) {
			return getNamedValueAt(index)?.ObjValue;
		}

		/// <summary>
		/// Indexes out of range, and items that are not named values, give null, which the callers
		/// turn into false or null.
		/// </summary>
		private ICoreNamedValue getNamedValueAt(int index) {
			if (index < 0 || index >= myRWItems.Count) {
				return null;
			}
			IStrLoadSaveExt item = myRWItems[index];
			return (item as ICoreNamedValue);
		}

		//============================================================
		// Data

		private CoreMap<string, int> myNameToIndexMap
			= new CoreMap<string, int>();
		private ICoreArrayViewT<string> myNamesView;
		private ICoreArrayViewT<object> myValuesView;
		private ICoreMapViewTT<string, int> myNameToIndexView;
	}
}
