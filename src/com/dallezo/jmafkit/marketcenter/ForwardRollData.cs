namespace com.dallezo.jmafkit.marketcenter
{
	/// <summary>
	/// Domain class for Rolls information
	/// </summary>
	internal sealed class ForwardRollData
	{
		/// <summary>
		/// Pairs a forward symbol with the symbol it maps to.
		/// </summary>
		public readonly string ForwardSymbol;
		public readonly string MappedSymbol;

		public ForwardRollData(string forwardSymbol, string mappedSymbol)
		{
			ForwardSymbol = forwardSymbol;
			MappedSymbol = mappedSymbol;
		}
	}
}
