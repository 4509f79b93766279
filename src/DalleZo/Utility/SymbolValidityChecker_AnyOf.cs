/*
 * Combines checkers so a string is accepted as soon as one underlying checker accepts it, as a
 * full symbol or as a beginning; an empty list rejects everything. The checkers are passed as an
 * array, not a params list.
 */
using assert = CommonUtility.Param;

namespace DalleZo.Utility
{
	public class SymbolValidityChecker_AnyOf : SymbolValidityChecker
	{
		private SymbolValidityChecker[] myUnderlyingCheckers;
		public SymbolValidityChecker_AnyOf( SymbolValidityChecker[] underlyingCheckers )
		{
			myUnderlyingCheckers = underlyingCheckers;
		}

		public bool IsValidSymbol(string s)
		{
			assert.NotNull(s);
			foreach( SymbolValidityChecker svc in myUnderlyingCheckers )
			{
				if( svc.IsValidSymbol(s) )
					return true;
			}
			return false;
		}

		public bool IsValidSymbolBeginning(string s)
		{
			assert.NotNull(s);
			foreach( SymbolValidityChecker svc in myUnderlyingCheckers )
			{
				if( svc.IsValidSymbolBeginning(s) )
					return true;
			}
			return false;
		}
	}
}
