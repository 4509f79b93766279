/*
 * Converts FlatHandle values by sharing the existing allocation: the allocation calls only add a
 * reference, and the reads return the handle as stored.
 */
using System;
using System.Runtime.CompilerServices;
using System.Linq;
using CU.Core;
using CU;

using ACL = System.Action<CU.Logger.ITreeWriter>;

namespace CU.ShMem
{
	// retrieves copies, no check
	// use only if safe
	class TFlatHandleConverter : TFlatConverterBase<FlatHandle>
	{
		public override FlatPtr AllocPtr(FlatHandle value) { return new FlatPtr(value).AddRef();}
		// retrieve from FlatPtr
		public override FlatHandle FromPtr(FlatPtr ptr) {	return ptr.Handle;	}

		/// <summary>
		/// AddRef skips null handles, so a null value comes back unchanged.
		/// </summary>
		public override FlatHandle AllocHandle(FlatHandle value) {	return value.AddRef();	}
		public override FlatHandle FromHandle(FlatHandle h){			return h;	}
	}
}
