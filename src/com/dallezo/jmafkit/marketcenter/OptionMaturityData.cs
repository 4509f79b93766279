namespace com.dallezo.jmafkit.marketcenter
{
	/// <summary>
	/// Domain class for an option maturity month and year
	/// </summary>
	public sealed class OptionMaturityData
	{
		/// <summary>
		/// Month and year are stored as given, with no range checks.
		/// </summary>
		public readonly short Month;
		public readonly short Year;

		public OptionMaturityData(short month, short year)
		{
			Month = month;
			Year = year;
		}
	}
}
