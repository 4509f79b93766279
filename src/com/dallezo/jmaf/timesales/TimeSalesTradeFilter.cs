/*
 * Accepts only ticks whose long type is TRADE, ignoring case; a null tick is rejected.
 */
using System;

namespace com.dallezo.jmaf.timesales
{
	
	public class TimeSalesTradeFilter:TimeSalesFilterBase
	{
		override public bool IsCondition(TimeSalesInfo timeSalesInfo, TimeSalesProvider timeSalesProvider)
		{
			
			if (timeSalesInfo != null)
			{
				System.String tickType = timeSalesInfo.LongType;

                return "TRADE".Equals(tickType, StringComparison.InvariantCultureIgnoreCase);
			}
			return false;
		}
	}
}
