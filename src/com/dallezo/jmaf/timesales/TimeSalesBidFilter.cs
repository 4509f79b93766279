/*
 * Accepts a tick only when its long type is BID, ignoring case; a null tick is rejected.
 */
using System;

namespace com.dallezo.jmaf.timesales
{
	
	public class TimeSalesBidFilter:TimeSalesFilterBase
	{
		override public bool IsCondition(TimeSalesInfo timeSalesInfo, TimeSalesProvider timeSalesProvider)
		{
			if (timeSalesInfo != null)
			{
				System.String tickType = timeSalesInfo.LongType;
                return "BID".Equals(tickType, StringComparison.InvariantCultureIgnoreCase);
			}
			return false;
		}
	}
}
