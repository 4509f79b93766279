/*
 * Picks a validity checker: the factory's own when a factory is given, otherwise a generic
 * checker.
 */
using CommonUtility;

namespace DalleZo.Utility
{
	public class SymbolValidityCheckerUtility
	{
		[ParametersChecked]
		static public SymbolValidityChecker CreateFrom( SymbolValidityCheckerFactory svcf )
		{
			if( svcf == null )
			{
				return new SymbolValidityChecker_Generic();
			}
			else
				return svcf.GetSymbolValidityChecker();
		}
	}
}
