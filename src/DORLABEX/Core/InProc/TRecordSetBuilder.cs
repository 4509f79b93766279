/*
 * Collects records column by column: each added field gets its own value builder, and AddRecord
 * appends one value to every column by looking that column's field up in the record.
 * ConstructBuilder maps a field's type ID to a typed array builder. It gives the untyped builder
 * when the field's type is null and null for type IDs it has no case for.
 */
using System;
using System.Collections.Generic;



namespace DORLABEX.Core.InProc
 {
	internal class TRecordSetBuilder
	 {
		public bool	AddColumn (IDLField fld)
		 {
			// A field already in the set is rejected with false, so each column appears once.
			if (myFields.Contains(fld))
			 {
				return false;
			 }	// if (myFields.Contains(fld))

			TVarArrayBuilder	bld= new TVarArrayBuilder();
			if  (bld == null)
			 {
				return false;
			 }	// if (bld == null)

			myFields.Add(fld);
			// The field and builder lists grow together, so index i in each refers to the same
			// column.
			myBuilders.Add(bld);
			return true;
		 }	// AddColumn


		public void	AddRecord (IDLRecord record)
		 {
			for (int index= 0;  index < myFields.Count;  index++)
			 {
				IDLField		fld= myFields[index];
				TVarArrayBuilder	bld= myBuilders[index];
				// With a TRecord this looks the field up by name, so the record's field order need
				// not match the column order.
				IDLValue		val= record.GetValue(fld);
				bld.Add(val);
			 }	// for (int index)
		 }	// AddRecord

		public IDLRecordSet ToRecordSet ()
		 {
			return null;
		 }	// ToRecordSet
		// ==========================================================

		private static IDLVarArray	ConstructBuilder (IDLField fld)
		 {
			if (fld.Type == null)
			 {
				// An untyped field gets the untyped builder, which holds IDLValue items.
				return new TVarArrayBuilder();
			 }	// if (fld.Type == null)

			switch (fld.Type.ID)
			 {
				case DLTypeID.Type		:	return new TArrayBuilder<DLType>();
				case DLTypeID.Bool		:	return new TArrayBuilder<bool>();
				case DLTypeID.Byte		:	return new TArrayBuilder<byte>();
				case DLTypeID.Int		:	return new TArrayBuilder<int>();
				case DLTypeID.Long		:	return new TArrayBuilder<long>();
				case DLTypeID.Double	:	return new TArrayBuilder<double>();
				case DLTypeID.String	:	return new TArrayBuilder<string>();
				case DLTypeID.Date		:	return new TArrayBuilder<CU.Date>();
				case DLTypeID.DateTime	:	return new TArrayBuilder<DateTime>();
				case DLTypeID.Error		:	return new TArrayBuilder<CU.Error>();
				case DLTypeID.Field		:	return new TArrayBuilder<IDLField>();
			 }	// switch (fld.Type.ID)
			
			// Any type ID without a case above gives null.
			return null;
		 }	// ConstructBuilder

		//-------------------------------------------------------------------------
		private TFieldSet						myFields= new TFieldSet();
		private List<TVarArrayBuilder>	myBuilders= new List<TVarArrayBuilder>();
	 }	// class TRecordSetBuilder
 }	// namespace DL.Core.InProc
