using System;
using System.Runtime.CompilerServices;
using System.Linq;
using CU.Core;
using CU;

using ACL = System.Action<CU.Logger.ITreeWriter>;

namespace CU.ShMem
{
	// serializable binary objects
	class TBlobConverter : TFlatConverterBase<byte[]>
	{
		// allocate a new blob - unsafe
		public override FlatPtr AllocPtr(byte[] s) {	return FlatPtr.AllocBlob(s);	}
		// retrieve blob from allocation - unsafe
		public override byte[] FromPtr(FlatPtr ptr) {	return ptr.GetBlob();	}
	}
}
