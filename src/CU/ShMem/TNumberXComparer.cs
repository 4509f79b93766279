/*
 * Compares two unmanaged numbers of possibly different types through one routine, chosen once per
 * type pair in the static constructor. A double is read by reinterpreting its bytes. Any other
 * value is copied into a zeroed long, and when exactly one side is double the long side is
 * numerically converted to double. Equality is defined as Compare returning 0.
 */
using System;
using System.Linq;

namespace CU.ShMem
{
	internal class TNumberXComparer<TX, TY> : IFlatComparer<TX, TY> where TX : unmanaged where TY : unmanaged
	{
		private delegate int DCompare(TX x, TY y);
		private delegate bool DIsEqual(TX x, TY y);
		/// <summary>
		/// Shared by every instance of the same closed generic type.
		/// </summary>
		private static DCompare ourDCompare;
		
		static TNumberXComparer()
		{
			bool bXDouble = typeof(TX) == typeof(double);
			bool bYDouble = typeof(TY) == typeof(double);
			
			if (bXDouble && bYDouble)
			{ // both double
				ourDCompare = compareDoubleDouble;
				return;
			}
			if (bXDouble)
			{ // y must be promoted to double
				ourDCompare = compareDoubleLong;
				return;
			}
			if (bYDouble)
			{ // x must be promoted to double
				ourDCompare = compareLongDouble;
				return;
			}
			ourDCompare = compareLongLong;
			
		}

		public int Compare(TX x, TY y) => ourDCompare(x, y);

		public bool IsEqual(TX x, TY y) => ourDCompare(x, y) == 0;

		// long conversions
		private static long xLong(TX x) => FlatCast.LongBased<long, TX>(x);
		/// <summary>
		/// Values narrower than 8 bytes fill only part of the zeroed long, and the remaining bytes
		/// stay zero.
		/// </summary>
		private static long yLong(TY y) => FlatCast.LongBased<long, TY>(y);

		// double conversions from long based
		private static unsafe double xDouble(TX x) => *((double*)&x);
		/// <summary>
		/// Valid only when the type is double, which the static constructor ensures before choosing
		/// a routine that calls this.
		/// </summary>
		private static unsafe double yDouble(TY y) => *((double*)&y);

		// conversions for promoted long based comparison
		private static double xPromotedDouble(TX x) => xLong(x);
		/// <summary>
		/// This is a numeric conversion, not a reinterpretation: 5 becomes 5.0, so comparing 5 with
		/// 5.0 returns 0.
		/// </summary>
		private static double yPromotedDouble(TY y) => yLong(y);

		// comparisons
		private static int compareLongLong(TX x, TY y)
		{
			long xLong = TNumberXComparer<TX, TY>.xLong(x);
			long yLong = TNumberXComparer<TX, TY>.yLong(y);
			return xLong.CompareTo(yLong);
		}
		private static bool isEqualLongLong(TX x, TY y) => compareLongLong(x, y) == 0;


		private static int compareLongDouble(TX x, TY y)
		{
			double xDouble = TNumberXComparer<TX, TY>.xPromotedDouble(x);
			double yDouble = TNumberXComparer<TX, TY>.yDouble(y);
			return xDouble.CompareTo(yDouble);
		}
		private static bool isEqualLongDouble(TX x, TY y) => compareLongDouble(x, y) == 0;


		private static int compareDoubleLong(TX x, TY y)
		{
			double xDouble = TNumberXComparer<TX, TY>.xDouble(x);
			double yDouble = TNumberXComparer<TX, TY>.yPromotedDouble(y);
			return xDouble.CompareTo(yDouble);
		}
		private static bool isEqualDoubleLong(TX x, TY y) => compareDoubleLong(x, y) == 0;

		private static int compareDoubleDouble(TX x, TY y)
		{
			double xDouble = TNumberXComparer<TX, TY>.xDouble(x);
			double yDouble = TNumberXComparer<TX, TY>.yDouble(y);
			// double.CompareTo ranks NaN below every number and equal to itself, so NaN compared
			// with NaN gives 0.
			return xDouble.CompareTo(yDouble);
		}
		private static bool isEqualDoubleDouble(TX x, TY y) => compareDoubleDouble(x, y) == 0;
	}

}
