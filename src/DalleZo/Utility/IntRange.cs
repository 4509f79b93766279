/*
 * Serializable pairs of From and To bounds, one for doubles and one for ints; the constructors
 * store the values without checking their order.
 */
using System;

namespace DalleZo.Utility
{
	[Serializable]
	public struct DoubleRange
	{
		public double From;
		public double To;

		public DoubleRange(double from, double to)
		{
			From = from;
			To = to;
		}
	}

	[Serializable]
	public struct IntRange
	{
		public int From;
		public int To;

		public IntRange(int from, int to)
		{
			From = from;
			To = to;
		}
	}
}
