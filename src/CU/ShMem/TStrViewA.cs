/*
 * Holds a read-only byte range for string data; both constructors only copy the range, with no
 * checks.
 */
using System;
using System.Runtime.InteropServices;
using CU.Utf;

namespace CU.ShMem
{
	[StructLayout(LayoutKind.Sequential, Pack=1)]
	public unsafe struct TStrViewA
	{
		public readonly TRange<byte> Range;

		public TStrViewA(TRange<byte> range)
		{
			Range = range;
		}

		public TStrViewA(TStrViewA other)
		{
			Range = other.Range;
		}
	}
}
