using System;
using System.Runtime.CompilerServices;
using CU.Core;
using CU;

using ACL = System.Action<CU.Logger.ITreeWriter>;

namespace CU.ShMem
{
	// FTB - alias to blob - as argument, so you can pass metadata to functions and return it as well
	class TBlobViewConverter : TFlatConverterBase<TBlobView>
	{
		/// <summary>
		/// Shares the view's existing block, adding one reference so that both the view and the
		/// returned pointer can be released.
		/// </summary>
		public override FlatPtr AllocPtr(TBlobView s) { return s.FlatPtr.AddRef();}
		public override TBlobView FromPtr(FlatPtr ptr) {	return ptr.GetBlobView();	}
	}
}
