/*
 * Combines checkers so a string is accepted only when every underlying checker accepts it, as a
 * full symbol or as a beginning; checking stops at the first rejection, and an empty list accepts
 * everything.
 */
using assert = CommonUtility.Param;

namespace DalleZo.Utility
{
	public class SymbolValidityChecker_AllOf : SymbolValidityChecker
	{
		private SymbolValidityChecker[] myUnderlyingCheckers;
		public SymbolValidityChecker_AllOf( params SymbolValidityChecker[] underlyingCheckers )
		{
			myUnderlyingCheckers = underlyingCheckers;
		}

		public bool IsValidSymbol(string s)
		{
			assert.NotNull(s);
			foreach( SymbolValidityChecker svc in myUnderlyingCheckers )
			{
				if( !svc.IsValidSymbol(s) )
					return false;
			}
			return true;
		}

		public bool IsValidSymbolBeginning(string s)
		{
			assert.NotNull(s);
			foreach( SymbolValidityChecker svc in myUnderlyingCheckers )
			{
				if( !svc.IsValidSymbolBeginning(s) )
					return false;
			}
			return true;
		}
	}
}
