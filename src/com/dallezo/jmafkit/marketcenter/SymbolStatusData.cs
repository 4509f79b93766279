/*
 * Immutable status record for one symbol: a category code and two status integers, kept as given
 * without interpretation.
 */
namespace com.dallezo.jmafkit.marketcenter
{
	/// <summary>
	/// Domain class for symbol status
	/// </summary>
	public sealed class SymbolStatusData
	{
		public readonly string Symbol;
		public readonly int CategoryCode;
		public readonly int MStatus;
		public readonly int StatusELJ;

		public SymbolStatusData(string symbol, int categoryCode, int mStatus, int statusELJ)
		{
			Symbol = symbol;
			CategoryCode = categoryCode;
			MStatus = mStatus;
			StatusELJ = statusELJ;
		}
	}
}
