using System;
using System.Runtime.CompilerServices;
using CU.Core;
using CU;

using ACL = System.Action<CU.Logger.ITreeWriter>;

namespace CU.ShMem
{
	// TStrView - alias to string - as argument, so you can pass metadata to functions and return it as well
	class TStringViewConverter : TFlatConverterBase<TStringView>
	{
		/// <summary>
		/// The view already owns a block; AddRef lets the returned pointer be released without
		/// freeing the view's memory.
		/// </summary>
		public override FlatPtr AllocPtr(TStringView s)		{ return s.FlatPtr.AddRef();	}
		public override TStringView FromPtr(FlatPtr ptr)	{	return ptr.GetStringView();	}
	}
}
