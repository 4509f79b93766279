using System;
using CU.Core;
using CU;

using ACL = System.Action<CU.Logger.ITreeWriter>;
using System.IO.MemoryMappedFiles;
using System.Security.AccessControl;
using System.Security.Principal;


namespace CU.ShMem
{
	// serializable array of strings
	class TStringArrayConverter : TFlatConverterBase<string[]>
	{
		// allocate a new string array - unsafe
		public override FlatPtr AllocPtr(string[] s) {	return FlatPtr.AllocStringArray(s);	}
		/// <summary>
		/// Reads through a string-array view and materializes a managed string[] copy of the items.
		/// </summary>
		public override string[] FromPtr(FlatPtr ptr) {	return ptr.GetStringArrayView().GetStringArray();	}
	}
}
