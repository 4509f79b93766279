using System;
using System.Runtime.CompilerServices;
using System.Linq;
using CU.Core;
using CU;

using ACL = System.Action<CU.Logger.ITreeWriter>;

namespace CU.ShMem
{
	// FlatConverter that missing in the model cause standard FlatType in not enough, but the overall allocator design still fits
	// and can be used for such types by integrating a converter
	class TMissingConverter<T> : TFlatConverterBase<T>
	{
		/// <summary>
		/// Every value allocates nothing and yields FlatPtr.Null, so any type routed here is stored
		/// as a null pointer and reads back as default(T).
		/// </summary>
		public override FlatPtr AllocPtr(T value) { return FlatPtr.Null;}
		// retrieve from FlatPtr
		public override T FromPtr(FlatPtr ptr) {	return default(T);	}
	}

	/// <summary>
	/// Non-generic variant for object values; AllocPtr always returns FlatPtr.Null and FromPtr
	/// always returns null.
	/// </summary>
	class TMissingConverter : TFlatConverterBase<object>
	{
		public override FlatPtr AllocPtr(object value) {return FlatPtr.Null;	}
		public override object FromPtr(FlatPtr ptr) {	return null;	}
	}
}
