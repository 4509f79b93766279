/*
 * Returns a new QuoteCalculator on every Create call.
 */
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
	public class QuoteCalculatorFactory : IFunctionValueCalculatorFactory
	{
		public IFunctionValueCalculator Create()
		{
			return new QuoteCalculator();
		}
	}
}
