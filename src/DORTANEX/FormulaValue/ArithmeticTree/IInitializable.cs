/*
 * Two-phase setup: TimeSeriesNode's InitializePeriod applies pending lookback and clears its flag,
 * so the next Initialize rebuilds its requests.
 */
namespace DORTANEX.FormulaValue.ArithmeticTree
{
    internal interface IInitializable
    {
        void InitializePeriod();
        void Initialize();
    }
}
