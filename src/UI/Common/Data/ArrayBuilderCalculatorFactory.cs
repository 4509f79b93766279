/*
 * Returns a new ArrayBuilderCalculator on every Create call.
 */
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
	public class ArrayBuilderCalculatorFactory : IFunctionValueCalculatorFactory
	{
		public IFunctionValueCalculator Create()
		{
			return new ArrayBuilderCalculator();
		}
	}
}
