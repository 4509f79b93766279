/*
 * Describes a field as an optional DLType plus three names (main, short, long), kept together in
 * one array in that order. Short and long names fall back to the main name when they are absent.
 * Write and TryParse turn the type and the three names into a string list and back again.
 */
using System;
using System.Collections.Generic;

using CU;



namespace DORLABEX.Core.InProc
 {
	internal class TField : IDLField
	 {
		//-----------------------------------------------------------------------
		private TField ()	{}
		
		public TField (DLType dlType, string name, string shortName= null, string longName= null)
		 {
			 myDLType= dlType;
			 // Slot 0 holds the main name, 1 the short name and 2 the long name; NameAt and
			 // GetNames expose the raw slots, where absent names stay null.
			 myNames= new string[] {name, shortName, longName};
		 }  // TField

		public TField (string name, string shortName= null, string longName= null)
		 {
			 myDLType= null;
			 myNames= new string[] {name, shortName, longName};
		 }  // TField


		// --------------------------------------------------------------------
		#region IDLMultiNamed

		public DLType Type	{	get { return myDLType; } }

		public string Name 		{	get { return myNames[0]; } }
		/// <summary>
		/// e.g. new TField("Price") gives ShortName "Price" because slot 1 is null.
		/// </summary>
		public string ShortName	{	get { return myNames[1] ?? Name; } }
		public string LongName	{	get { return myNames[2] ?? Name; } }

		public string[]	GetNames ()	{	return myNames;	}

		public int	NameCount	{	get { return myNames.Length; } }
		public string	NameAt (int nameIndex)	{	return myNames[nameIndex];	}
		#endregion


		public override string ToString ()
		 {
			 return Name;
		 }  // ToString


		public void Write (StrWriter wr)
		 {
			 // An untyped field is written with an empty type name.
			 string	typeName= ((myDLType != null) ? myDLType.ToString() : "");
			 string	fldName= myNames[0];
			 string	shortName= myNames[1];
			 string	longName= myNames[2];

			 // Written in the order type, name, short, long; TryParse reads the parts back by
			 // these positions.
			 wr.Write((IEnumerable<string>) new string[] {typeName, fldName, shortName, longName});
		 }  // Write


		public static bool TryParse (StrReader rd, out IDLField value)
		 {
			IList<string>	parts= rd.String.ReadList();
			if (parts == null)
			 {
				value= null;
				return false;
			 }  // if (parts == null)

			// Parts are taken by position, so the list must have at least four entries; the type
			// name is resolved through DLType.FromName.
			DLType	dlType= DLType.FromName(parts[0]);
			string	name= parts[1];
			string	shortName= parts[2];
			string	longName= parts[3];

			value= new TField(dlType, name, shortName, longName);
			return true;
		 }  // TryParse


		public static bool TryParse (string s, out IDLField value)
		 {  return TryParse(new StrReader(s), out value);  }

		//-----------------------------------------------------------------------

		private DLType		myDLType;
		private string[]	myNames;
	 }	// class TField
 }	// namespace DL.Core.InProc
