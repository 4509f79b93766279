/*
 * Aligns every timestamp to midnight of its own date, dropping the time of day.
 */
using System;

namespace DalleZo.Avalanche.TimeSeriesSuite
{
	public class EmptyIntradayAlignment : IntradayAlignment
	{
		public DateTime GetAligmentFloor(DateTime value)
		{
			return value.Date;
		}
	}
}
