/*
 * Returns a new TimeSeriesCalculator on every Create call.
 */
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
	public class TimeSeriesCalculatorFactory : IFunctionValueCalculatorFactory
	{
		public IFunctionValueCalculator Create()
		{
			return new TimeSeriesCalculator();
		}
	}
}
