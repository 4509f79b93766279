using System;
using System.Runtime.CompilerServices;
using System.Text;
using CU.Core;
using CU;

using ACL = System.Action<CU.Logger.ITreeWriter>;

namespace CU.ShMem
{
	// StringConveter handles character strings with zero-termination
	// Unsafe for serialized naked strings
	// Zero termintaion avoids a lot of checks
	class TStringConverter : TFlatConverterBase<string>
	{
		// allocate a new string - unsafe
		public override FlatPtr AllocPtr(string s) {	return FlatPtr.AllocString(s);	}
		// retrieve reference to string allocation - unsafe
		public override string FromPtr(FlatPtr ptr) {	return ptr.GetString();}
	}
}
