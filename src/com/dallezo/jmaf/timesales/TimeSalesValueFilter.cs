namespace com.dallezo.jmaf.timesales{
	
	/// <summary> This filter compares trade value with given value (value = price * size)
	/// 
	/// </summary>
	public class TimeSalesValueFilter:TimeSalesValueFilterBase
	{
		public TimeSalesValueFilter()
		{
            // Trade values are fractional, so strict bounds step by 1/100000.
            minExp = 100000.0;
        }
        /// <summary>Returns trade value as value to compare
		/// 
		/// </summary>
		/// <param name="timeSalesInfo"> current Time&Sales tick
		/// </param>
		/// <returns> value to compare
		/// </returns>
		protected internal override double GetValue(TimeSalesInfo timeSalesInfo)
		{
			// Price times size; an undefined price or size gives a meaningless product.
			return timeSalesInfo.Price * timeSalesInfo.Size;
		}

    }
}
