using System;
using System.Runtime.CompilerServices;
using System.Text;
using CU.Core;
using CU;

using ACL = System.Action<CU.Logger.ITreeWriter>;

namespace CU.ShMem
{
	// BUILT-IN SCALAR TYPE GENERIC CONVERTER (AllocPtr etc.)
	class TScalarConverter<T> : TFlatConverterBase<T> where T : unmanaged
	{
		// allocate a value
		public override FlatPtr AllocPtr(T value) {		return FlatPtr.AllocScalar(value);		}
		// retrieve scalar value; can be called safely if ptr.FlatType is #same as# FT<T>.ID
		public override T FromPtr(FlatPtr ptr) {return ptr.GetScalar<T>();	}

		/// <summary>
		/// Marks this converter as scalar so callers may use ToScalar and FromScalar instead of
		/// pointer round-trips.
		/// </summary>
		public override bool IsScalar => true;

		/// <summary>
		/// Exact type match only; int and long are not treated as the same scalar here.
		/// </summary>
		public override bool IsScalarT<TX>()
		{
			return typeof(T) == typeof(TX);
		}

		/// <summary>
		/// Conversion between the two unmanaged types is done by TUnmanagedConverter, in both
		/// directions.
		/// </summary>
		public override TX ToScalar<TX>(T value){ return TUnmanagedConverter<TX, T>.Convert(value);}
		public override T FromScalar<TX>(TX scalar) { return TUnmanagedConverter<T, TX>.Convert(scalar);}
	}
}
