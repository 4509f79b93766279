/*
 * Hands out a new QuoteFunctionCalculator on each Create call, so each use holds its own record
 * subscription.
 */
using JaltaZa.Interfaces;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.SymbolSearch;
using DalleZo.Avalanche.TimeSeriesSuite;

namespace DalleZo.Avalanche.Utility
{
	public class QuoteFunctionCalculatorFactory : IFunctionValueCalculatorFactory
	{
		#region IFunctionValueCalculatorFactory Members

		public IFunctionValueCalculator Create()
		{
			return new QuoteFunctionCalculator();
		}

		#endregion
	}
}
