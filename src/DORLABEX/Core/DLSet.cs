/*
 * Supplies the _bak implementations of fields, field sets and arrays. DLField_bak stores its name,
 * short name and long name in a fixed three-slot array that DLSetOfNamed reads through NameCount
 * and NameAt. DLFieldSet_bak is such a set of fields that also answers the array interfaces by
 * wrapping each field in a DLValueT_bak. DLVarArray_bak and DLArrayT_bak hold a plain array that
 * may be null, treat null as empty when counting and enumerating, and replace it with a larger
 * copy on AddRange.
 */
using CU;
using System;
using System.Collections.Generic;

namespace DORLABEX.Core
{
	public class DLField_bak: IDLField_bak
	{
		//--

		private DLField_bak()
		{
			myDLType = DLType.Null;
		}

		public DLField_bak(DLType dlType, string name, string shortName = null, string longName = null)
		{
			myDLType = dlType;
			// Slot order is fixed: 0 is the name, 1 the short name, 2 the long name; unset slots
			// stay null, and DLSetOfNamed skips them when indexing.
			myNames = new string[] { name, shortName, longName };
		}

		public DLField_bak(string name, string shortName = null, string longName = null)
		{
			myDLType = DLType.Null;
			myNames = new string[] { name, shortName, longName };
		}

		//--

		public DLType Type { get { return myDLType; } }

		public string Name { get { return myNames[0]; } }

		/// <summary>
		/// Example: new DLField_bak("Price") gives "Price" for ShortName and LongName too.
		/// </summary>
		public string ShortName { get { return myNames[1] ?? Name; } }

		public string LongName { get { return myNames[2] ?? Name; } }

		public string[] GetNames()
		{
			// Returns the stored array itself, so changes by the caller alter this field's names
			// without updating any set that already indexed them.
			return myNames;
		}

		/// <summary>
		/// Three for every public constructor, including slots left null.
		/// </summary>
		public int NameCount { get { return myNames.Length; } }

		public string NameAt(int nameIndex)
		{
			return myNames[nameIndex];
		}

		//--

		public override string ToString()
		{
			return Name;
		}

		//--

		DLType myDLType;
		string[] myNames;
	}

	//--

	public class DLFieldSet_bak: DLSetOfNamed<IDLField_bak>, IDLFieldSet_bak, IDLArrayT_bak<IDLField_bak>
	{
		public DLFieldSet_bak()
		{
		}

		public DLFieldSet_bak(IEnumerable<IDLField_bak> flds)
		{
			foreach (var fld in flds)
			{
				Add(fld);
			}
		}

		public DLFieldSet_bak(IEnumerable<string> fldNames)
		{
			foreach (var name in fldNames)
			{
				// Duplicate names, compared without regard to case, are dropped because Add
				// returns false for them.
				Add(new DLField_bak(name));
			}
		}

		//--

		public IDLField_bak[] All
		{
			get
			{
				// A new copy on every read, so changing it does not touch the set.
				var result = new IDLField_bak[base.Count];
				for (int i = 0; i < base.Count; i++)
				{
					result[i] = base[i];
				}
				return result;
			}
		}

		//--

		object IDLVarArray_bak.GetObjValueAt(int index)
		{
			return this[index];
		}

		object[] IDLVarArray_bak.GetObjValues()
		{
			var result = new object[Count];
			for (var i = 0; i < Count; i++)
			{
				result[i] = this[i];
			}
			return result;
		}

		IDLField_bak IDLArrayT_bak<IDLField_bak>.GetTypedValueAt(int index)
		{
			return this[index];
		}

		IDLField_bak[] IDLArrayT_bak<IDLField_bak>.GetTypedValues()
		{
			var result = new IDLField_bak[Count];
			for (var i = 0; i < Count; i++)
			{
				result[i] = this[i];
			}
			return result;
		}

		IDLValue_bak IDLVarArray_bak.GetValueAt(int index)
		{
			// Each call wraps the field in a new DLValueT_bak, whose Type comes from IDLField_bak
			// through its static constructor.
			return new DLValueT_bak<IDLField_bak>(this[index]);
		}

		IDLValue_bak[] IDLVarArray_bak.GetValues()
		{
			var result = new IDLValue_bak[Count];
			for (var i = 0; i < Count; i++)
			{
				result[i] = new DLValueT_bak<IDLField_bak>(this[i]);
			}
			return result;
		}
	}


	//--

	public class DLVarArray_bak: IDLVarArray_bak, IEnumerable<IDLValue_bak>
	{
		public DLVarArray_bak()
		{
			// A null backing array reports Count 0 and enumerates as empty, but GetValues returns
			// null.
			myValues = null;
		}

		public DLVarArray_bak(IDLValue_bak[] values)
		{
			myValues = values;
		}

		//--

		public int Count
		{
			get
			{
				return (myValues == null) ? 0 : myValues.Length;
			}
		}

		public IDLValue_bak GetValueAt(int index)
		{
			// Throws when the backing array is null, even for index 0, since only Count and
			// enumeration check for null.
			return myValues[index];
		}

		public IDLValue_bak[] GetValues()
		{
			// Returns the backing array, not a copy.
			return myValues;
		}

		public object GetObjValueAt(int index)
		{
			return GetValueAt(index).ObjValue;
		}

		public object[] GetObjValues()
		{
			var result = new object[Count];
			for (var i = 0; i < Count; i++)
			{
				result[i] = GetObjValueAt(i);
			}
			return result;
		}

		//--

		public void AddRange(IEnumerable<IDLValue_bak> values)
		{
			// Appends to the current contents.
			var a = new List<IDLValue_bak>(myValues ?? new IDLValue_bak[0]);
			a.AddRange(values);
			// Each call allocates a new array, so adding n values one call at a time copies the
			// contents n times.
			myValues = a.ToArray();
		}

		//--

		IDLValue_bak[] myValues;


		//--

		public IEnumerator<IDLValue_bak> GetEnumerator()
		{
			return ((IEnumerable<IDLValue_bak>) (myValues ?? new IDLValue_bak[0])).GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return (myValues ?? new IDLValue_bak[0]).GetEnumerator();
		}
	}

	public class DLArrayT_bak<T>: IDLArrayT_bak<T>, IEnumerable<T>
	{
		public DLArrayT_bak()
		{
			myValues = null;
		}

		public DLArrayT_bak(T[] values)
		{
			myValues = values;
		}

		//--

		public int Count
		{
			get
			{
				return (myValues == null) ? 0 : myValues.Length;
			}
		}

		public IDLValue_bak GetValueAt(int index)
		{
			// Wraps the element in a new DLValueT_bak<T>, typed from T.
			return new DLValueT_bak<T>(myValues[index]);
		}

		public IDLValue_bak[] GetValues()
		{
			var result = new IDLValue_bak[Count];
			for (var i = 0; i < Count; i++)
			{
				result[i] = GetValueAt(i);
			}
			return result;
		}

		public object GetObjValueAt(int index)
		{
			return myValues[index];
		}

		public object[] GetObjValues()
		{
			var result = new object[Count];
			for (var i = 0; i < Count; i++)
			{
				result[i] = GetObjValueAt(i);
			}
			return result;
		}

		public T GetTypedValueAt(int index)
		{
			return myValues[index];
		}

		public T[] GetTypedValues()
		{
			// Returns the backing array, or null when none was given, not a copy.
			return myValues;
		}

		//--

		T[] myValues;

		//--

		public IEnumerator<T> GetEnumerator()
		{
			return ((IEnumerable<T>) (myValues ?? new T[0])).GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return (myValues ?? new T[0]).GetEnumerator();
		}

		//--

		public void AddRange(IEnumerable<T> values)
		{
			// Appends to the existing values.
			var a = new List<T>(myValues ?? new T[0]);
			a.AddRange(values);
			myValues = a.ToArray();
		}


	}
}
