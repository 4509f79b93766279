/*
 * Defines a sentinel value for each type that stands for a missing value in flat storage, with
 * matching IsNull tests; FlatType uses None and handles use the null handle.
 */
using System;

namespace CU.ShMem
{
	/// <summary>
	/// Nullable values are defined by values similar to FlatBuffers
	/// </summary>
	public struct FlatNullable
	{ 
	
		/// <summary>
		/// For bool the sentinel is false, so IsNull treats every false value as null.
		/// </summary>
		public const bool Bool= false;
		public const byte Byte = 0;
		public const short Short = Int16.MinValue;
		public const int Int = Int32.MinValue;
		public const long Long = Int64.MinValue;

		/// <summary>
		/// NaN never equals itself, so IsNull(double) uses double.IsNaN rather than comparing with
		/// this constant.
		/// </summary>
		public const double Double = double.NaN;

		public static bool IsNull(bool value) =>  !value;
		public static bool IsNull(byte value) =>  value == 0;
		public static bool IsNull(short value) => value == short.MinValue;
		public static bool IsNull(int value) =>  value == Int;
		public static bool IsNull(long value) => value == Long;

		public static readonly Date Date = Date.MinValue;
		public static readonly DateTime DateTime = DateTime.MinValue;

		public static bool IsNull(Date value) => value == Date;
		public static bool IsNull(DateTime value) => value == DateTime;

		public static bool IsNull(double value) => double.IsNaN(value);
		public static readonly FlatType FlatType = ShMem.FlatType.None;
		public static readonly FlatHandle HBlock = FlatHandle.Null;

		public static bool IsNull(FlatType value) => value.IsNone;
		public static bool IsNull(FlatHandle value) => value.IsNull;
	}


}
