namespace DalleZo.Utility
{
	/// <summary>
	/// One suggestion of the symbols auto-complete service: symbol ("t"), description ("d") and
	/// exchange ("e").
	/// </summary>
	public class AutoCompleteSymbol
	{
		public AutoCompleteSymbol(string symbolName, string symbolDescription, string exchange)
		{
			SymbolName = symbolName;
			SymbolDescription = symbolDescription;
			Exchange = exchange;
		}

		public string SymbolName { get; private set; }
		public string SymbolDescription { get; private set; }
		public string Exchange { get; private set; }
	}
}
