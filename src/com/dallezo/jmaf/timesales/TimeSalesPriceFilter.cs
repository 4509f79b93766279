namespace com.dallezo.jmaf.timesales{
	
	/// <summary> This filter compares trade price with given value
	/// 
	/// </summary>
	public class TimeSalesPriceFilter:TimeSalesValueFilterBase
	{
		public TimeSalesPriceFilter()
		{
			// A step of 1/100000 lets ">" and "<" work on fractional prices.
			minExp = 100000.0;
		}
		/// <summary>Returns trade price as value to compare
		/// 
		/// </summary>
		/// <param name="timeSalesInfo"> current Time&Sales tick
		/// </param>
		/// <returns> value to compare
		/// </returns>
		protected internal override double GetValue(TimeSalesInfo timeSalesInfo)
		{
			return timeSalesInfo.Price;
		}
	}
}
