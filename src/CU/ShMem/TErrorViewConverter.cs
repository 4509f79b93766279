using System;
using System.Runtime.CompilerServices;
using CU.Core;
using CU;

using ACL = System.Action<CU.Logger.ITreeWriter>;

namespace CU.ShMem
{
	// FT_ErrView - alias to string - as argument, so you can pass metadata to functions and return it as well
	class TErrorViewConverter : TFlatConverterBase<TErrorView>
	{
		/// <summary>
		/// The view's block is reused, not copied; AddRef balances the release by the pointer's new
		/// owner.
		/// </summary>
		public override FlatPtr AllocPtr(TErrorView s) { return s.FlatPtr.AddRef();}
		public override TErrorView FromPtr(FlatPtr ptr) {	return ptr.GetErrorView();	}
	}
}
