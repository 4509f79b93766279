/*
 * Bit and alignment arithmetic on integers, plus packing of two 32-bit ints into one 64-bit value.
 * The power-of-two helpers build on MSBitIndex and the value & (value-1) test, and the int
 * overloads mirror negatives through the ulong ones. Join and Split reinterpret memory through an
 * explicit-layout struct, so which half is high depends on the machine's byte order.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

using Int    = System.Int32;    // 32 bit
using UInt   = System.UInt32;   // 32 bit
using Long   = System.Int64;    // 64 bit
using ULong  = System.UInt64;   // 64 bit

namespace CU {
	public class IntUtil {
		/// <summary>
		/// value &amp; (value-1) clears the lowest set bit, so the result is zero only for 0 or a
		/// single set bit.
		/// </summary>
		public static bool  IsSingleBitOrZero(ulong value) { return (value & (value-1)) == 0; }
		public static bool  IsSingleBit(ulong value) { return value != 0 && (value & (value-1)) == 0; }
		public static bool  IsPow2(ulong value) { return IsSingleBit(value); }
		public static int   MSBitIndex(ulong value)
		{
			int result = -1;

			// Counts shifts until the value is empty: 8 takes four shifts and gives 3, while 0
			// gives -1.
			while(value != 0) { value >>= 1; result++; }

			return result;
		}

		public static ulong Pow2(byte value) { return ((ulong) 1) << (int)value; }

		public static byte Log2Up(ulong value)   // if value is not Pow2 then result is the MSB index + 1
		{
			if (IsSingleBit(value)) {
				return (byte) MSBitIndex(value);
			}
			else {
				// 5 has MSB index 2, so the result is 3. For 0 the result is -1 + 1 = 0.
				return (byte) (MSBitIndex(value) + 1);
			}
		}

		public static byte Log2Down(ulong value)   // if value is not Pow2 then result is the MSB index
		{
			if (value == 0) return 0;
			else return (byte) MSBitIndex(value);
		}

		public static ulong AlignDownPow2(ulong value)
		{
			if (IsPow2(value)) return value;
			else return Pow2((byte) MSBitIndex(value));
		}

		public static ulong AlignUpPow2(ulong value)
		{
			if (IsPow2(value)) return value;
			else return Pow2((byte) (MSBitIndex(value)+1));
		}

		public static int AlignDownPow2(int value)
		{
			// Negatives are mirrored, so rounding down moves away from zero: -5 becomes
			// -(AlignUpPow2(5)) = -8.
			if (value < 0) return -((int) AlignUpPow2((ulong) -value));
			else return (int) AlignDownPow2((ulong) value);
		}

		public static int AlignUpPow2(int value)
		{
			if (value < 0) return -((int) AlignDownPow2((ulong) -value));
			else return (int) AlignUpPow2((ulong) value);
		}

		public static bool IsAligned(long value, long alignToStep)
		{
			return (value % alignToStep == 0);
		}

		public static long AlignUp(long value, long alignToStep)
		{
			// C# % keeps the sign of the dividend, so d is shifted into 0..step-1 first.
			// AlignUp(-5, 4) gets d = -1, shifted to 3, so delta is 1 and the result is -4.
			long d = value % alignToStep;
			if (d < 0) d += alignToStep;
			long delta = (d == 0) ? 0 : alignToStep - d;
			return value + delta;
		}

		public static long AlignDown(long value, long alignToStep)
		{
			long d = value % alignToStep;
			if (d < 0) d += alignToStep;
			return value - d;
		}

		public static bool IsAligned(long value, long alignToStep, long alignToBase)
		{
			return ((value - alignToBase) % alignToStep == 0);
		}

		public static long AlignDown(long value, long alignToStep, long alignToBase)
		{
			// Same rounding on a grid of base + k * step. AlignDown(10, 4, 1) gets d = 9 % 4 = 1
			// and returns 9.
			long d = (value - alignToBase) % alignToStep;
			if (d < 0) d += alignToStep;
			return value - d;
		}

		public static long AlignUp(long value, long alignToStep, long alignToBase)
		{
			long d = (value - alignToBase) % alignToStep;
			if (d < 0) d += alignToStep;
			long delta = (d == 0) ? 0 : alignToStep - d;
			return value + delta;
		}

		#region Unsafe

		// IntUtil assumes that Int is Int32, UInt is Uint32, Long is Int64 and ULong is Uint64

		[StructLayout(LayoutKind.Explicit)]
		private struct SIntPair {
			/// <summary>
			/// Lo sits at byte 0 and Hi at byte 4, so on a little-endian machine Lo is the low 32
			/// bits of the reinterpreted long.
			/// </summary>
			[FieldOffset(0)] public Int Lo;
			[FieldOffset(4)] public Int Hi;

			public SIntPair(Int hi, Int lo) { Lo = lo; Hi = hi; }
		};


		public static Long Join(Int hi, Int lo)
		{
			SIntPair pair = new SIntPair(hi, lo);
			unsafe { return *(Long*) &pair; }
		}

		public static (Int hi, Int lo) Split(Long pair)
		{
			SIntPair p;
			unsafe { p = *(SIntPair*) &pair; }
			return (p.Hi, p.Lo);
		}

		public static void Split(Long pair, out Int hi, out Int lo)
		{
			(hi, lo) = Split(pair);
		}

		public static Int GetHi(Long pair) { return Split(pair).hi; }
		public static Int GetLo(Long pair) { return Split(pair).lo; }

		public static void SetHi(ref Long pair, Int hi) { pair = IntUtil.Join(hi, IntUtil.GetLo(pair)); }
		public static void SetLo(ref Long pair, Int lo) { pair = IntUtil.Join(IntUtil.GetHi(pair), lo); }


		public static unsafe byte GetByteAt(Long buffer, int byteIndex)
		{
			// byteIndex must be 0..7. On little-endian, 0 is the lowest-order byte.
			byte* p = (byte*) &buffer;
			return p[byteIndex];
		}

		#endregion

	}


}
