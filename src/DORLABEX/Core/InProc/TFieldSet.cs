/*
 * An ordered collection of fields built on DLSetOfNamed that also presents itself as an IDLField
 * array, so a field set can be read like any typed array. The array views read by position through
 * the inherited indexer and Count. The constructors add fields one at a time through the inherited
 * Add.
 */
using System.Collections;
using System.Collections.Generic;



namespace DORLABEX.Core.InProc
 {
	internal class TFieldSet :
	 DLSetOfNamed<IDLField>, IDLFieldSet, IDLArrayT<IDLField>
	 {
		public TFieldSet ()
		 {
		 }  // TFieldSet

		public TFieldSet (IEnumerable<IDLField> flds)
		 {
			foreach (IDLField fld in flds)
			 {
				Add(fld);
			 }	// foreach
		 }  // TFieldSet
			

		public TFieldSet (IEnumerable<string> fldNames)
		 {
			foreach (string fldName in fldNames)
			 {
				// Each name becomes an untyped TField, so these fields have a null Type.
				Add(new TField(fldName));
			 }	// foreach
		 }  // TFieldSet

		//-------------------------------------------------------------------------
		#region IDLVarArray

		 object	IDLVarArray.GetObjValueAt (int index)
		  {  return this[index]; }


		 object[]	IDLVarArray.GetObjValues ()
		  {
			  // Builds a new array on each call; changing it does not touch the set.
			  object[]	values= new object[Count];
			  for (int index= 0;  index < Count;  index++)
			   {
				  values[index]= this[index];
			   }  // for (int index)

			  return values;
		  }	// GetObjValues


		 IDLField	IDLArrayT<IDLField>.GetTypedValueAt (int index)
		  {
			  return this[index];
		  }	// GetTypedValueAt


		 IDLField[]	IDLArrayT<IDLField>.GetTypedValues ()
		  {
			  IDLField[] values= new IDLField[Count];
			  for (int index= 0;  index < Count;  index++)
			   {
				  values[index]= this[index];
			   }  // for (int index)

			  return values;
		  }	// GetTypedValues


		 /// <summary>
		 /// Wraps the field in a new DLValueT&lt;IDLField&gt; on every call.
		 /// </summary>
		 IDLValue	IDLVarArray.GetValueAt (int index)
		  {  return new DLValueT<IDLField>(this[index]); }


		 IDLValue[]	IDLVarArray.GetValues ()
		  {
			  IDLValue[]	values= new IDLValue[Count];
			  for (int index= 0;  index < Count;  index++)
			   {
				  values[index]= new DLValueT<IDLField>(this[index]);
			   }  // for (int index)

			  return values;
		  }	// GetValues


		 /// <summary>
		 /// Reads only when TOther is IDLField and the index is in range; otherwise gives default and
		 /// false.
		 /// </summary>
		 bool IDLVarArray.TryGetTypedValueAt<TOther> (int index, out TOther value)
		  {
				IDLArrayT<TOther>	typed= this as IDLArrayT<TOther>;
				if (typed != null && index >= 0 && index < Count)
				 {
					// Here typed is this set itself, so the read goes through the explicit
					// GetTypedValueAt and from there the inherited indexer.
					value= typed.GetTypedValueAt(index);
					return true;
				 }	// if (typed != null)
				value= default(TOther);
				return false;
		  }	// TryGetTypedValueAt


		/// <summary>
		/// Always default and false; working typed reads go through the IDLField overload or the
		/// IDLVarArray interface.
		/// </summary>
		public bool TryGetTypedValueAt<TOther> (int index, out TOther value)
		 {
			value= default(TOther);
			return false;
		 }  // TryGetTypedValueAt

		/// <summary>
		/// No range check here, unlike the IDLVarArray form; index handling is left to the
		/// inherited indexer.
		/// </summary>
		public bool TryGetTypedValueAt (int index, out IDLField value)
		 {
			 value= this[index];
			 return true;
		 }  // TryGetTypedValueAt

		#endregion
		//---------------------------------------------------------------------------

		public TFieldSet Clone ()
		 {  return new TFieldSet((IEnumerable<IDLField>) this); }
	 }	// class TFieldSet
 }	// namespace DL.Core.InProc
