/*
 * Groups the option, underlying, interest-rate and flag inputs in one composer. The four groups
 * are registered with AddValues, so BlackScholesCalculator can check and clear their change state
 * through this object.
 */
namespace DalleZo.Avalanche.BlackScholes
{
    using DalleZo.Utility;

    public class BlackScholesInput : ValueEventComposer
    {
        public readonly OptionInput Option;
        public readonly UnderlyingInput Underlying;
        public readonly InterestRateInput InterestRate;
        public readonly CalculationFlagsInput CalculationFlags;

        public BlackScholesInput()
        {
            Option = new OptionInput();
            Underlying = new UnderlyingInput();
            InterestRate = new InterestRateInput();
            CalculationFlags = new CalculationFlagsInput();
            AddValues(Option, Underlying, InterestRate, CalculationFlags);
        }
    }
}
