/*
 * Immutable summary for an option root symbol: the minimum and maximum strike plus maturity
 * month/year entries. The array reference is stored as given, not copied.
 */
namespace com.dallezo.jmafkit.marketcenter
{
	/// <summary>
	/// Domain class for option info
	/// </summary>
	public sealed class OptionInfo
	{
		public readonly string RootSymbol;
		public readonly double MinStrike;
		public readonly double MaxStrike;
		public readonly OptionMaturityData[] Maturities;

		public OptionInfo(string rootSymbol, double minStrike, double maxStrike, OptionMaturityData[] maturities)
		{
			RootSymbol = rootSymbol;
			MinStrike = minStrike;
			MaxStrike = maxStrike;
			Maturities = maturities;
		}
	}
}
