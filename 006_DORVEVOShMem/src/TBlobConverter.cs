using System;
using System.Runtime.CompilerServices;
using System.Linq;
using DORVEVO.Core;
using DORVEVO;

using ACL = System.Action<DORVEVO.Logger.ITreeWriter>;

namespace DORVEVO.ShMem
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
