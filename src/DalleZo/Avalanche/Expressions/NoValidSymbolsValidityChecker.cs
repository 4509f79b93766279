/*
 * Checker that rejects every symbol and every symbol prefix.
 */
namespace DalleZo.Avalanche.Expressions
{
	public class NoValidSymbolsValidityChecker : DalleZo.Utility.SymbolValidityChecker
	{
		public bool IsValidSymbol(string s)
		{
			return false;
		}

		public bool IsValidSymbolBeginning(string s)
		{
			return false;
		}
	}
}
