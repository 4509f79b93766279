/*
 * Parses typed values one after another from a single string, advancing a shared CU.StrReader
 * cursor so that each Read call starts where the previous one stopped. Scalars go to the reader's
 * per-type token readers. DLType and IDLField names are peeked as strings, parsed, and consumed
 * only when parsing succeeds. Arrays are bracketed, comma-separated lists built item by item.
 */
using CU;
using System;
using System.Linq;

namespace DORLABEX.Core
{
    /// <summary>
    /// Reads DORLABEX values from a string.
    /// </summary>
    public class DLStringReader
    {
        //Fields
		//__________________________________________________
		//
		private CU.StrReader myRD = new CU.StrReader();

		//Construction
		//__________________________________________________
		//
        public DLStringReader(string s) { myRD = new CU.StrReader((CU.StrView)s); }

       //Interface
       //__________________________________________________
       //
		public bool ReadNull()         { return myRD.Null.Skip(); }
		//
		public bool Read(out string   value) { return myRD.String  .ReadValue(out value); }
		//
		public bool Read(out DLType   value) {
			value = null;
			// The string token is consumed only by the Skip below, after parsing succeeds; on a
			// failed parse value holds DLType.Unsupported rather than null, because TryParse
			// assigns it.
			if(!myRD.String.PeekValue(out var s)) { return false; }
			if(!DLType.TryParse      (s, out value)) { return false; }
			return ((CU.IStrTokenReader)myRD.String).Skip();
		}
		//
		public bool Read(out bool     value) { return myRD.Bool    .ReadValue(out value); }
		public bool Read(out byte     value) { return myRD.Byte    .ReadValue(out value); }
		public bool Read(out int      value) { return myRD.Integer .ReadValue(out value); }
		public bool Read(out long     value) { return myRD.Long    .ReadValue(out value); }
		public bool Read(out double   value) { return myRD.Double  .ReadValue(out value); }
		//
		public bool Read(out Date     value) { return myRD.Date    .ReadValue(out value); }
		public bool Read(out DateTime value) { return myRD.DateTime.ReadValue(out value); }
		public bool Read(out Error    value) { return myRD.Error   .ReadValue(out value); }
		//
		public bool Read(out IDLField value) {
			value = null;
			if(!myRD.String.PeekValue(out var s)) { return false; }
			if(!DLField.TryParse     (s, out value)) { return false; }
			return ((CU.IStrTokenReader)myRD.String).Skip();
		}
		//
		private bool skipArrayBegin    () { return myRD.Skip('[', false); }
		//
		private bool skipArraySeparator() { return myRD.Skip(',', false); }
		//
		private bool skipArrayEnd      () { return myRD.Skip(']', false); }
		//
		delegate bool DReadItem<T>(out T value);
		//
		private bool readArrayItems<T>(out IDLArrayT<T> value, DReadItem<T> rd) {
			value = null;
			var builder = new DLArrayBuilderT<T>();
			// Collects items until one fails to read or no comma follows, then requires ']'. For
			// "[1,2]" the loop adds 1 and 2 and stops at ']'; for "[]" the first item read fails
			// at ']', so an empty array is returned.
			if(!skipArrayBegin()) { return false; }
			while(true) {
				if(!rd(out var v)) { break; }
				builder.Add(v);
				if(!skipArraySeparator()) { break; }
			}
			// On any failure value stays null, and characters already consumed are not given back.
			if(!skipArrayEnd()) { return false; }
			value = builder.ToArray();
			return true;
		}
		//
		public bool Read(out IDLArrayT<DLType>  value) { return readArrayItems(out value, Read); }
		//
		public bool Read(out IDLArrayT<bool  >  value) { return readArrayItems(out value, Read); }
		/// <summary>
		/// Passing the Read method group lets overload resolution pick the Read(out T) that matches
		/// the item type, for example Read(out int) for IDLArrayT&lt;int&gt;.
		/// </summary>
		public bool Read(out IDLArrayT<byte  >  value) { return readArrayItems(out value, Read); }
		public bool Read(out IDLArrayT<int   >  value) { return readArrayItems(out value, Read); }
		public bool Read(out IDLArrayT<long  >  value) { return readArrayItems(out value, Read); }
		public bool Read(out IDLArrayT<double>  value) { return readArrayItems(out value, Read); }
		public bool Read(out IDLArrayT<Date  >  value) { return readArrayItems(out value, Read); }
		public bool Read(out IDLArrayT<DateTime>value) { return readArrayItems(out value, Read); }
		public bool Read(out IDLArrayT<Error>   value) { return readArrayItems(out value, Read); }
		//
		public bool Read(out IDLArrayT<IDLField> value) { return readArrayItems(out value, Read); }
	}
}
