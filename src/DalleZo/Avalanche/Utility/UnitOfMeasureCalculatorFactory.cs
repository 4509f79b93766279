/*
 * Returns a new UnitOfMeasureCalculator on every Create call for the engine to use.
 */
using JaltaZa.Interfaces;

namespace DalleZo.Avalanche.Utility
{
    public class UnitOfMeasureCalculatorFactory : IFunctionValueCalculatorFactory
    {
        public IFunctionValueCalculator Create()
        {
            return new UnitOfMeasureCalculator();
        }
    }
}
