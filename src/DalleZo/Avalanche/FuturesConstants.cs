namespace DalleZo.Avalanche
{
	/// <summary>
	/// Fixed figures of the futures series and session calendars.
	/// </summary>
	public static class FuturesConstants
	{
		/// <summary>
		/// Session times count minutes from the start of the week: 7 * 24 * 60.
		/// </summary>
		public const int SERIES_MINUTES_PER_WEEK = 7 * 24 * 60;
	}
}
