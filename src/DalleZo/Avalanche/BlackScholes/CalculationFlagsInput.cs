/*
 * Holds a single flag, registered so it belongs to the composite's values.
 */
namespace DalleZo.Avalanche.BlackScholes
{
    using DalleZo.Utility;

    public class CalculationFlagsInput : ValueEventComposer
    {
        public readonly BoolWithEvent IncludeNonTradingDays = new BoolWithEvent();

        public CalculationFlagsInput()
        {
            AddValues(IncludeNonTradingDays);
        }
    }
}
