using System.Collections.Generic;

using CU;



namespace DORLABEX.Core.InProc
 {
	/// <summary>
	/// Holds columns both in order and by name.
	/// </summary>
	internal class TRecordSet : IDLRecordSet
	 {
		public IDLFieldSet	Fields
		 {
			get
			 {
				TFieldSet	flds= new TFieldSet();
				foreach (IDataColumn col in myColumns)
				 {
					flds.Add(new TField(col.Type, col.Name));
				 }	// foreach
				return flds;
			 }	// get Fields
		 }	// Fields


		/// <summary>
		/// All columns hold one value a record, so the first column's length is the record count.
		/// </summary>
		public int	RecordCount	{	get { return myColumns.Count == 0 ? 0 : myColumns[0].Count; } }


		public IDLRecord	this[int recordIndex]
		 {
			get
			 {
				IDLValue[]	values= new IDLValue[myColumns.Count];
				for (int index= 0;  index < myColumns.Count;  index++)
				 {
					values[index]= new TObjValue(myColumns[index].Type, myColumns[index].GetObjValueAt(recordIndex));
				 }	// for (int index)
				return new TRecord(Fields, new TVarArray(values));
			 }	// get this[]
		 }	// this[]


		public IDLRecordSetReader	GetReader ()
		 {
			return new TReader(this);
		 }	// GetReader

		/// <summary>
		/// Forward reader over the records; Peek and Read give null past the end.
		/// </summary>
		private class TReader : IDLRecordSetReader
		 {
			public TReader (TRecordSet recordSet)	{	myRecordSet= recordSet; }

			public bool	Rewind ()	{	myIndex= 0;  return myRecordSet.RecordCount > 0; }

			public bool	Skip ()
			 {
				if (myIndex >= myRecordSet.RecordCount)
				 {
					return false;
				 }	// if
				myIndex++;
				return true;
			 }	// Skip

			public IDLRecord	Peek ()	{	return myIndex < myRecordSet.RecordCount ? myRecordSet[myIndex] : null; }

			public IDLRecord	Read ()
			 {
				IDLRecord	rec= Peek();
				if (rec != null)
				 {
					myIndex++;
				 }	// if
				return rec;
			 }	// Read

			private TRecordSet	myRecordSet;
			private int			myIndex;
		 }	// class TReader

		//--------------------------------------------------------------------------

		private DLSetOfNamed<IDataColumn>	myByName;
		private List<IDataColumn>	myColumns;
	 }	// class TRecordSet
 }	// namespace DL.Core.InProc
