/*
 * Stock split record holding the split time, a multiplier and a divider.
 */
using System;

namespace com.dallezo.jmafkit.marketcenter
{
	/// <summary>
	/// Domain class for stock splits
	/// </summary>
	public sealed class Split
	{
		public readonly DateTime SplitTime;
		public readonly int SplitMultiplier;
		public readonly int SplitDivider;

		public double SplitCoef;

		public Split(DateTime splitTime, int splitMultiplier, int splitDivider)
		{
			SplitTime = splitTime;
			SplitMultiplier = splitMultiplier;
			SplitDivider = splitDivider;
			// This is floating division, so 3 and 2 give 1.5; a divider of 0 gives infinity, or
			// NaN when both are 0, rather than an exception.
			SplitCoef = (double)SplitMultiplier / SplitDivider;
		}
	}
}
