/*
 * Static helpers that compare typed character ranges with each other or with managed strings, and
 * turn byte or char ranges into managed strings. Comparisons pass each range's raw begin and end
 * pointers to UtfUtil.
 */
using System;
using System.Text;

using CU.Utf;

namespace CU.ShMem
{
	internal struct TStringUtil
	{
		public static unsafe bool IsEqual<T1, T2>(TRange<T1> r1, TRange<T2> r2, bool ignoreCase)
			where T1 : unmanaged
			where T2 : unmanaged
		{
			return UtfUtil.IsEqual<T1, T2>(r1.PtrBegin, r1.PtrEnd, r2.PtrBegin, r2.PtrEnd, ignoreCase);
		}

		public static unsafe bool IsEqual<T>(TRange<T> r1, string s, bool ignoreCase)
			where T : unmanaged
		{
			return UtfUtil.IsEqual<T>(r1.PtrBegin, r1.PtrEnd, s, ignoreCase);
		}

		/// <summary>
		/// Equality does not depend on operand order, so the string-first form reuses the
		/// range-first one.
		/// </summary>
		public static bool IsEqual<T>(string s, TRange<T> r1, bool ignoreCase)
			where T : unmanaged
		{
			return IsEqual<T>(r1, s, ignoreCase);
		}

		public static unsafe int Compare<T1, T2>(TRange<T1> r1, TRange<T2> r2, bool ignoreCase)
			where T1 : unmanaged
			where T2 : unmanaged
		{
			return UtfUtil.Compare<T1, T2>(r1.PtrBegin, r1.PtrEnd, r2.PtrBegin, r2.PtrEnd, ignoreCase);
		}

		public static unsafe int Compare<T>(TRange<T> r1, string s, bool ignoreCase)
			where T : unmanaged
		{
			return UtfUtil.Compare<T>(r1.PtrBegin, r1.PtrEnd, s, ignoreCase);
		}

		/// <summary>
		/// The string stays the first operand here, because the sign of a comparison depends on
		/// operand order.
		/// </summary>
		public static unsafe int Compare<T>(string s, TRange<T> r1, bool ignoreCase)
			where T : unmanaged
		{
			return UtfUtil.Compare<T>(s, r1.PtrBegin, r1.PtrEnd, ignoreCase);
		}

		/// <summary>
		/// A null range gives null; a byte range is decoded as UTF-8 over Count bytes.
		/// </summary>
		public static unsafe string GetString(TRange<byte> range)
		{
			if (range.IsNull)
				return null;
			return UTF8Encoding.UTF8.GetString(range.PtrBegin, (int)range.Count);
		}

		public static unsafe string GetString(TRange<char> range)
		{
			if (range.IsNull)
				return null;
			return new string(range.PtrBegin, 0, (int)range.Count);
		}


	}
}
