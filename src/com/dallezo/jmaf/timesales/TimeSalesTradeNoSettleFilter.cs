/*
 * Accepts trades except those whose qualifier string holds the final-settlement condition; quotes
 * and null ticks are rejected.
 */
using System;

namespace com.dallezo.jmaf.timesales
{
	
	public class TimeSalesTradeNoSettleFilter:TimeSalesFilterBase
	{
		/// <summary>
		/// The pipes around the name make it match a whole token of the pipe-delimited qualifier
		/// string.
		/// </summary>
		private System.String myCond = "|FinalSettle|";
		override public bool IsCondition(TimeSalesInfo timeSalesInfo, TimeSalesProvider timeSalesProvider)
		{
			if (timeSalesInfo != null)
			{
				System.String tickType = timeSalesInfo.LongType;
				if (!"TRADE".Equals(tickType, StringComparison.InvariantCultureIgnoreCase))
				{
					return false;
				}
				else
				{
					return !timeSalesInfo.QualifierCondition.Contains(myCond);
				}
			}
			return false;
		}
	}
}
