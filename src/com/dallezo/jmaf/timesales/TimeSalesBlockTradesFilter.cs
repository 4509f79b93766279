/*
 * Accepts trades whose value, price times size, reaches the provider's MinBlockTrade; quotes and
 * null ticks are rejected.
 */
using System;

namespace com.dallezo.jmaf.timesales
{
	
	public class TimeSalesBlockTradesFilter:TimeSalesFilterBase
	{
		override public bool IsCondition(TimeSalesInfo timeSalesInfo, TimeSalesProvider timeSalesProvider)
		{
			if (timeSalesInfo != null)
			{
				System.String tickType = timeSalesInfo.LongType;
                if ("TRADE".Equals(tickType, StringComparison.InvariantCultureIgnoreCase))
                {
                    double blockSize = timeSalesProvider.MinBlockTrade;
                    // Example: price 20 and size 600 give 12000, which passes a minimum of 10000.
                    // The bound is inclusive.
                    return timeSalesInfo.Price * timeSalesInfo.Size >= blockSize;
                }
			}
			return false;
		}
	}
}
