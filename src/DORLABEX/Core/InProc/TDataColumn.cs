/*
 * Column storage for record sets in two forms, both implementing IDataColumn. TVarDataColumn holds
 * one IDLValue per row and has no column type, while TDataColumn<T> holds a plain T[] whose DLType
 * is worked out once per T. Reads index straight into the backing array; a null array gives Count
 * 0, but indexed reads and enumeration need a non-null array. Typed reads succeed only on a type
 * match: TVarDataColumn asks each stored value through its own TryGet, while TDataColumn<T> checks
 * whether the requested type is T.
 */
using System;
using System.Collections;
using System.Collections.Generic;



namespace DORLABEX.Core.InProc
 {
	/// <summary>
	/// Each value can carry its own type, so the column reports DLType.Null as its Type and false
	/// for IsTyped.
	/// </summary>
	internal class TVarDataColumn :
	 IDLVarArray, IDataColumn
	 {
		public TVarDataColumn (string name, IDLValue[] values)
		 {
			myName= name;
			// The caller's array is kept, not copied, and GetValues hands back that same array, so
			// changes made through either side are shared.
			myValues= values;
			} // TVarDataColumn

		#region IDataColumn

	 public string Name	{	get { return myName; } }
	 public DLType Type	{	get { return DLType.Null; } }

	 public bool IsTyped	{	get { return false; } }

	 public bool TryGetValueAt<T> (int index, out T value)
	  {
		 // True only when the index is in range and the stored value's own TryGet<T> succeeds.
		 return TryGetTypedValueAt(index, out value);
	  }	// TryGetValue{At|T}


	 /// <summary>
	 /// A row counts as null when its value's ObjValue is null, as with a TNullValue entry; a null
	 /// entry in the array fails when ObjValue is read.
	 /// </summary>
	 public bool IsNullAt (int index)	{	return (GetObjValueAt(index) == null); }
		#endregion
		// ===============================================================================

		#region IDLVarArray

		 public int Count
		 {
			 get
			 {
				 if (myValues == null)
				  {
					return 0;
				  }	// if (myValues == null)
				 
				 return myValues.Length;
			 }	// get Count
		 }	// Count


		 public IDLValue	GetValueAt (int index)
		 {
			 return myValues[index];
		 }	// GetValueAt


		 public IDLValue[]	GetValues ()
		 {
			 return myValues;
		 }	// GetValues


		 public object	GetObjValueAt (int index)
		 {
			 return GetValueAt(index).ObjValue;
		 }	// GetObjValueAt


		 public object[]	GetObjValues ()
		 {
			 object[] values= new object[Count];
			 for (int index= 0; index < Count; index++)
			  {
				values[index]= GetObjValueAt(index);
			  }	// for (int index)

			 return values;
		 }	// GetObjValues
		
		
		 public bool	TryGetTypedValueAt<T> (int index, out T value)
		  {
			  value= default(T);
			  // The range check runs first and short-circuits, so an out-of-range index returns
			  // false with value left at default instead of throwing.
			  return index >= 0 && index < Count && GetValueAt(index).TryGet(out value);
		  }	// TryGetTypedValueAt

		#endregion
		// =============================================================
		#region IEnumerable<IDLValue>

		public IEnumerator<IDLValue>	GetEnumerator ()
		 {
			return ((IEnumerable<IDLValue>) myValues).GetEnumerator();
		 }	// GetEnumerator


		IEnumerator	IEnumerable.GetEnumerator ()
		 {
			return myValues.GetEnumerator();
		 }	// GetEnumerator

		public IEnumerable	EnumerateObjValues ()
		 {
			// Iterator method: rows are read lazily, one per step, only once enumeration begins.
			foreach (IDLValue value in myValues)
			 {
				yield return value.ObjValue;
			 }	// foreach
		 }	// EnumerateObjValues

		#endregion
			
		private string		myName;
		private IDLValue[]	myValues;
	 }	// class TVarDataColumn

	/// <summary>
	/// Every row is a T, so IsNullAt gives false for every index without reading the array.
	/// </summary>
	internal class TDataColumn<T> :
	 IDLArrayT<T>, IDataColumn
	 {
		public TDataColumn (string name, T[] values)
		 {
			myName= name;
			myValues= values;
		 }  // TDataColumn

		#region IDataColumn
		
		 public string Name	{	get { return myName; } }
		 public DLType Type	{	get { return ourDLType; } }

		 public bool IsTyped	{	get { return true; } }

		 public bool TryGetValueAt<U> (int index, out U value)
		  {
			 // Goes through the explicit IDLVarArray implementation, because the public generic
			 // TryGetTypedValueAt<TOther> always returns false.
			 return ((IDLVarArray) this).TryGetTypedValueAt(index, out value);
		  }	// TryGetValue{At|T}


		 public bool IsNullAt (int index)	{	return false;	}
		#endregion
		// ===============================================================================

		#region IDLVarArray

		 public int Count
		 {
			 get
			 {
				 if (myValues == null)
				  {
					return 0;
				  }	// if (myValues == null)
				 
				 return myValues.Length;
			 }	// get Count
		 }	// Count


		 public IDLValue	GetValueAt (int index)
		 {
			 // Each call wraps the element in a new DLValueT<T>, so GetValues builds a fresh array
			 // of new wrappers.
			 return new DLValueT<T>(myValues[index]);
		 }	// GetValueAt


		 public IDLValue[]	GetValues ()
		 {
			 IDLValue[]	values= new IDLValue[Count];
			 for (int index= 0; index < Count; index++)
			  {
				values[index]= GetValueAt(index);
			  }	// for (int index)

			 return values;
		 }	// GetValues


		 public object	GetObjValueAt (int index)
		 {
			 return myValues[index];
		 }	// GetObjValueAt


		 public object[]	GetObjValues ()
		 {
			 object[] values= new object[Count];
			 for (int index= 0; index < Count; index++)
			  {
				values[index]= GetObjValueAt(index);
			  }	// for (int index)

			 return values;
		 }	// GetObjValues
		
		
		public T	GetTypedValueAt (int index)	
		 {
			return myValues[index];
		 }	// GetTypedValueAt

		
		public T[]	GetTypedValues ()
		 {
			// Returns the backing array itself, not a copy.
			return myValues;
		 }	// GetTypedValues

		/// <summary>
		/// Reads only when TOther is T and the index is in range; otherwise gives default and false.
		/// </summary>
		bool IDLVarArray.TryGetTypedValueAt<TOther> (int index, out TOther value)
		 {
			IDLArrayT<TOther>	typed= this as IDLArrayT<TOther>;
			if (typed != null && index >= 0 && index < Count)
			 {
				// The compiler cannot convert T to TOther directly, so the value is cast through
				// object; the check above means this cast succeeds.
				value= (TOther) (object) myValues[index];
				return true;
			 }	// if (typed != null)

			value= default(TOther);
			return false;
		 }	// TryGetTypedValue

		 public bool	TryGetTypedValueAt<TOther> (int index, out TOther value)
		  {
			  // Always default and false; working typed reads use the T overload or go through
			  // IDLVarArray.
			  value= default(TOther);
			  return false;
		  }	// TryGetTypedValueAt


		 public bool	TryGetTypedValueAt (int index, out T value)
		  {
			 // No range check, so an index outside 0..Count-1 throws instead of returning false.
			 value= myValues[index];
			 return true;
		  }	// TryGetTypedValueAt

		#endregion
		// =============================================================
		#region IEnumerable<T>

		public IEnumerator<T>	GetEnumerator ()
		 {
			return ((IEnumerable<T>) myValues).GetEnumerator();
		 }	// GetEnumerator


		IEnumerator	IEnumerable.GetEnumerator ()
		 {
			return myValues.GetEnumerator();
		 }	// GetEnumerator

		#endregion

		static TDataColumn ()
		 {
			// Runs once per closed type, e.g. once for TDataColumn<int>, so all int columns share
			// one DLType.
			ourDLType = DLType.FromSystemType(typeof(T));
		 }	// static TDataColumn
			
		private string	myName;
		private T[]		myValues;
		private static DLType	ourDLType;
	 }	// class TDataColumn
 }	// namespace DL.Core.InProc
