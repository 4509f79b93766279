/*
 * Builds a record step by step from a field set and a parallel value builder, kept aligned so that
 * index i in one matches index i in the other. Merge appends a new field and its value together,
 * or overwrites the value if the field is already present. Replace only overwrites values of
 * fields already present. ToRecord passes a cloned field set and the value builder's ToArray
 * result to a new TRecord.
 */
using System;



namespace DORLABEX.Core.InProc
 {
	internal class TRecordBuilder :
	 IDLRecordBuilder
	 {
		#region IDLRecord

		public IDLFieldSet Fields	{	get { return myFields; } }
		public IDLVarArray Values	{	get { return myValues; } }
		
		public IDLRecord	ToRecord ()
		 {
				// The field set is cloned so later Merge or Clear calls on this builder do not
				// change the returned record's fields.
				return new TRecord(myFields.Clone(), myValues.ToArray());
		 }  // ToRecord


		public IDLValue GetValue (int index)
		 {
			 return myValues.GetValueAt(index);
		 }	// GetValue


		public IDLValue GetValue (string name)
		 {
			 int	index= myFields.IndexOf(name);
			 return myValues.GetValueAt(index);
		 }	// GetValue


		public IDLValue GetValue (IDLField fld)
		 {
			 int	index= myFields.IndexOf(fld.Name);
			 return myValues.GetValueAt(index);
		 }	// GetValue


		public IDLValue[] GetValues ()
		 {
			 return myValues.GetValues();
		 }	// GetValues


		public object	GetObjValue (int index)
		 {
			 return GetValue(index).ObjValue;
		 }	// GetObjValue


		public object GetObjValue (string name)
		 {
			 return GetValue(name).ObjValue;
		 }	// GetObjValue


		public object	GetObjValue (IDLField fld)
		 {
			 return GetValue(fld).ObjValue;
		 }	// GetObjValue


		public object[]	GetObjValues ()
		 {
			 return myValues.GetObjValues();
		 }	// GetObjValues

		#endregion
		//=========================================================

		#region IDLRecordBuilder

		public void	Clear ()
		 {
			 myFields.Clear();
			 // Both sides are cleared together so fields and values stay aligned.
			 myValues.Clear();
		 }	// Clear


		public bool	Replace (IDLField fld, IDLValue value)
		 {
			// Finds the field by the field object, whereas GetValue(IDLField) looks it up by name.
			int	index= Fields.IndexOf(fld);
			if (index < 0)
			 {
				return false;
			 }  // if (index < 0)
			myValues.Replace(index, value);
			return true;
		 }  // ReplaceValue
		
		
		public bool Replace (IDLFieldSet fldSet, IDLVarArray values)
		 {
			 // True only when the counts match and every field was found; e.g. 3 fields here and 2
			 // passed, both found, still gives false. Fields that are found are replaced even when
			 // the result is false.
			 bool	replaced= (fldSet.Count == myFields.Count);
			 for (int index= 0;  index < fldSet.Count;  index++)
			  {
				if (!Replace(fldSet[index], values.GetValueAt(index)))
				 {
					 replaced= false;
				 }	// if (!Replace())
			  }	// for (int index)

			 return replaced;
		 }	// Replace


		 public void	Merge (IDLField fld, IDLValue value)
		  {
			int	index= Fields.IndexOf(fld);
			if (index < 0)
			 {
				// Field and value are appended together so they share the new last index.
				myFields.Add(fld);
				myValues.Add(value);
				return;
			 }  // if (index < 0)
			myValues.Replace(index, value);
		  }  // MergeValue
		
		 public void	Merge<T> (IDLField fld, T value)
		  {
			// The cast to IDLValue selects the non-generic Merge; without it, this generic
			// overload would be the better match and would call itself.
			Merge(fld, (IDLValue) new TValue<T>(value));
		  }  // MergeValue

		 public void Merge (IDLFieldSet flds, IDLVarArray values)
		 {
            // Only the shorter length is merged; e.g. 4 fields and 3 values merges the first 3 and
            // skips the 4th field.
            int len = Math.Min(flds.Count, values.Count);
            for (int fldIndex = 0; fldIndex < len; fldIndex++)
            {
                Merge(flds[fldIndex], values.GetValueAt(fldIndex));
            }	// for (int index)
		 }	// Merge

		
		 public void	Merge (IDLRecord r)
		  {
			  Merge(r.Fields, r.Values);
		  }	// Merge

		#endregion
		//=========================================================

		private TFieldSet	myFields= new TFieldSet();
		private TVarArrayBuilder	myValues= new TVarArrayBuilder();
	 }	// class TRecordBuilder
}	// namespace DL.Core.InProc
