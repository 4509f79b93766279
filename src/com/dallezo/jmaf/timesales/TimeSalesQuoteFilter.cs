/*
 * Accepts bid and ask ticks, matching the long type without regard to case; trades and null ticks
 * are rejected.
 */
using System;

namespace com.dallezo.jmaf.timesales
{
	
	public class TimeSalesQuoteFilter:TimeSalesFilterBase
	{
		override public bool IsCondition(TimeSalesInfo timeSalesInfo, TimeSalesProvider timeSalesProvider)
		{
			if (timeSalesInfo != null)
			{
				System.String tickType = timeSalesInfo.LongType;
				return "BID".Equals(tickType, StringComparison.InvariantCultureIgnoreCase) || "ASK".Equals(tickType, StringComparison.InvariantCultureIgnoreCase);
			}
			return false;
		}
	}
}
