/*
 * Pairs a field set with a value array and matches them by position: a field's index in the set is
 * the index of its value. Name and field lookups find that index through the field set, then read
 * the value array.
 */
using System;



namespace DORLABEX.Core.InProc
 {
	internal class TRecord
	 : IDLRecord
	 {
		public TRecord (IDLFieldSet fields, IDLVarArray values)
		 {
			 // Both are stored as given; the constructor does not compare their counts.
			 myFields= fields;
			 myValues= values;
		 }	// TRecord


		public IDLFieldSet Fields	{ get { return myFields; } }
		public IDLVarArray Values	{	get { return myValues; } }

		public IDLValue	GetValue (int index)
		 {
			 return myValues.GetValueAt(index);
		 }	// GetValue


		public IDLValue	GetValue (string name)
		 {
			 // The result of IndexOf is passed straight to GetValueAt.
			 int	index= myFields.IndexOf(name);
			 return myValues.GetValueAt(index);
		 }	// GetValue (string)


		public IDLValue	GetValue (IDLField fld)
		 {
			 // Looks up by the field's main name only, so any field with the same name matches,
			 // whatever its type.
			 int	index= myFields.IndexOf(fld.Name);
			 return myValues.GetValueAt(index);
		 }	// GetValue (IDLField)

		public IDLValue[]	GetValues ()
		 {
			 return myValues.GetValues();
		 }	// GetValues


		public object	GetObjValue (int index)
		 {
			 return GetValue(index).ObjValue;
		}	// GetObjValue(int)

		
		public object	GetObjValue (string name)
		 {
			 return GetValue(name).ObjValue;
		}	// GetObjValue (string)

		
		public object	GetObjValue (IDLField fld)
		 {
			 return GetValue(fld).ObjValue;
		}	// GetObjValue (IDLField)

		
		public object[]	GetObjValues ()
		 {
			 return myValues.GetObjValues();
		 }	// GetObjValues

		
		//-------------------------------------------------------------
		
		private IDLFieldSet	myFields;
		private IDLVarArray		myValues;
	 }	// class TRecord
 }	// namespace DL.Core.InProc
