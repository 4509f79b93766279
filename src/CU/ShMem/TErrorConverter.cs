using System;
using System.Runtime.CompilerServices;
using System.Linq;
using CU.Core;
using CU;

using ACL = System.Action<CU.Logger.ITreeWriter>;

namespace CU.ShMem
{
	// FT_Err allocations are only allowed through allocator, never slaved 
	class TErrorConverter : TFlatConverterBase<Error>
	{
		// allocate a new error - unsafe
		public override FlatPtr AllocPtr(Error s) {	return FlatPtr.AllocError(s);	}
		// retrieve error from allocation - unsafe
		public override Error FromPtr(FlatPtr ptr) {	return ptr.GetError();	}
	}
}
