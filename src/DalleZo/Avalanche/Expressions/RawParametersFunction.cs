/*
 * A function that checks its raw parameter text against a symbol checker at a given input
 * position.
 */
using DalleZo.Utility;

namespace DalleZo.Avalanche.Expressions
{
	public interface RawParametersFunction : Function
	{
		void CheckParameters(string rawParameters, InputPosition pos, DalleZo.Utility.SymbolValidityChecker checker);
	}
}
