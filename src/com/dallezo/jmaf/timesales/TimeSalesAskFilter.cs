/*
 * Accepts only ticks whose LongType equals "ASK", ignoring case; a null tick is rejected.
 */
using System;

namespace com.dallezo.jmaf.timesales
{
	public class TimeSalesAskFilter : TimeSalesFilterBase
	{
		public override bool IsCondition(TimeSalesInfo timeSalesInfo, TimeSalesProvider timeSalesProvider)
		{
			if (timeSalesInfo != null)
			{
				string typeName = timeSalesInfo.LongType;
				return "ASK".Equals(typeName, StringComparison.InvariantCultureIgnoreCase);
			}
			return false;
		}
	}
}
