namespace com.dallezo.jmaf.timesales{
	
	/// <summary> This filter compares trade size with given value
	/// 
	/// </summary>
	public class TimeSalesSizeFilter:TimeSalesValueFilterBase
	{
		/// <summary>Returns trade size as value to compare
		/// 
		/// </summary>
		/// <param name="timeSalesInfo"> current Time&Sales tick
		/// </param>
		/// <returns> value to compare
		/// </returns>
		protected internal override double GetValue(TimeSalesInfo timeSalesInfo)
		{
			// Int32.MinValue marks a missing size; NaN is returned so the base filter rejects the
			// tick.
			return (timeSalesInfo.Size != - 2147483648.0)?timeSalesInfo.Size:System.Double.NaN;
		}
	}
}
