namespace EvbeRix
{
	/// <summary>
	/// The ExtIdListener interface.
	/// </summary>
	public interface ExtIdListener
	{
		/// <summary>
		/// Carries the converted symbols for an external id, or an error text.
		/// </summary>
		void OnExtIdSymbolConverted(string extId, string[][] convertedSymbols, string error);
	}
}
