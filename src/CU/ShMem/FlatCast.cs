/*
 * Reinterprets or boxes values between generic types. Unmanaged and LongBased reuse the source's
 * raw bytes; LongBased first writes them into a zeroed 8-byte long, so any bytes the source does
 * not fill read back as zero.
 */
using System.Diagnostics.Contracts;

namespace CU.ShMem
{
	public struct FlatCast
	{
		public static TDst Managed<TDst, TSrc>(TSrc src)
		{
			return (TDst)(object)src;
		}
		public static unsafe TDst Unmanaged<TDst, TSrc>(TSrc src) where TDst : unmanaged where TSrc : unmanaged
		{
			return *((TDst*)&src);
		}

		public static unsafe TDst LongBased<TDst, TSrc>(TSrc src) where TDst : unmanaged where TSrc : unmanaged
		{
			long Longer = 0;
			*((TSrc*)&Longer) = src;
			return *((TDst*)&Longer);
		}


		public static TDst AsUnmanaged<TDst, TSrc>(TSrc src) where TDst : unmanaged
		{
			if (typeof(TDst) == typeof(TSrc))
			{
				return Managed<TDst, TSrc>(src);
			}

			// Any pair with different types gets the default value rather than a conversion.
			return default(TDst);
		}
	}

}
