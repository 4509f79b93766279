/*
 * Default filter that accepts every tick and ignores any filter value it is given.
 */
namespace com.dallezo.jmaf.timesales
{
	public class TimeSalesFilterBase : ITimeSalesFilter
	{
		public virtual bool IsCondition(TimeSalesInfo timeSalesInfo, TimeSalesProvider timeSalesProvider)
		{
			return true;
		}

		public virtual string FilterValue
		{
			set
			{
				return;
			}
		}
	}
}
