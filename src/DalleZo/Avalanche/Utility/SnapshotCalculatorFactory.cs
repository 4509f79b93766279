/*
 * Returns a new SnapshotCalculator on each Create, so no walk state or subscription is shared.
 */
using JaltaZa.Interfaces;

namespace DalleZo.Avalanche.Utility
{
    public class SnapshotCalculatorFactory : IFunctionValueCalculatorFactory
    {
        public IFunctionValueCalculator Create()
        {
            return new SnapshotCalculator();
        }
    }
}
