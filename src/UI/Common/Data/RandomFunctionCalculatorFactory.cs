/*
 * Returns a new RandomFunctionCalculator on every Create call.
 */
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
	public class RandomFunctionCalculatorFactory : IFunctionValueCalculatorFactory
	{
		public IFunctionValueCalculator Create()
		{
			return new RandomFunctionCalculator();
		}
	}
}
