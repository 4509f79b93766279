/*
 * Returns a new TimeSeriesCalculator on every Create call, so each use gets a separate calculator
 * instance.
 */
using JaltaZa.Interfaces;
using DalleZo.Avalanche;
using DalleZo.Avalanche.Utility;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.SymbolSearch;
using DalleZo.Avalanche.TimeSeriesSuite;

namespace DalleZo.Avalanche.Utility
{
	public class TimeSeriesFunctionCalculatorFactory : IFunctionValueCalculatorFactory
	{
		#region IFunctionValueCalculatorFactory Members

		public IFunctionValueCalculator Create()
		{
			return new TimeSeriesCalculator();
		}

		#endregion
	}
}
