/*
 * Rejects every string, both as a complete symbol and as a symbol beginning.
 */
using CommonUtility;

namespace DalleZo.Utility
{
	public class SymbolValidityChecker_None : SymbolValidityChecker
	{
		[ParametersChecked]
		public bool IsValidSymbol(string s)
		{
			return false;
		}

		[ParametersChecked]
		public bool IsValidSymbolBeginning(string s)
		{
			return false;
		}
	}
}
