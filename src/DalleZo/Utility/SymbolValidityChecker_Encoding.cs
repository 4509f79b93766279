/*
 * Wraps another checker and strips the quote encoding before delegating, so the inner checker sees
 * the bare name.
 */
using assert = CommonUtility.Param;

namespace DalleZo.Utility
{
	public class SymbolValidityChecker_Encoding : SymbolValidityChecker
	{
		private SymbolValidityChecker myInner;

		public SymbolValidityChecker_Encoding( SymbolValidityChecker inner )
		{
			myInner = inner;
		}
	
		public bool IsValidSymbol(string s)
		{
			assert.NotNull(s);
			if( SymbolNameEncoder.IsEncoded(s) )
			{
				return myInner.IsValidSymbol( SymbolNameEncoder.Decode(s) );
			}
			else
				return myInner.IsValidSymbol(s);
		}

		public bool IsValidSymbolBeginning(string s)
		{
			assert.NotNull(s);
			// A fully quoted string is closed, so it must pass as a complete symbol; an opening
			// quote alone, as in "'ab c", is stripped to "ab c" and checked as a beginning.
			if( SymbolNameEncoder.IsEncoded(s) )
			{
				return myInner.IsValidSymbol( SymbolNameEncoder.Decode(s) );
			}
			else if( SymbolNameEncoder.IsEncodedBeginning(s) )
			{
				return myInner.IsValidSymbolBeginning( SymbolNameEncoder.DecodePart(s) );
			}
			else
				return myInner.IsValidSymbolBeginning(s);
		}
	}
}
