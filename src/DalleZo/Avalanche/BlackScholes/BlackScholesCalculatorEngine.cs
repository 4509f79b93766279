/*
 * Base for pricing engines. SetInputOutput must be called before Calculate, because both
 * calculateInner and calculateCommon read myInput and write myOutput. Calculate runs the
 * subclass's computation, then copies the underlying price and moneyness, and returns the
 * subclass's result.
 */
namespace DalleZo.Avalanche.BlackScholes
{
    public abstract class BlackScholesCalculatorEngine
    {
        /// <summary>
        /// Converts day counts to years and yearly theta to daily theta in subclasses.
        /// </summary>
        protected double daysPerYear = 365.0;
        protected bool myIsUserDefinedVolatility = false;
        protected BlackScholesInput myInput;
        protected BlackScholesOutput myOutput;

        protected abstract bool calculateInner();
        public void SetInputOutput( BlackScholesInput Input, BlackScholesOutput Output)
        {
            myInput = Input;
            myOutput = Output;
        }
        public bool Calculate()
        {
            var val = calculateInner();
            calculateCommon();
            return val;
        }
        protected void calculateCommon()
        {
            myOutput.UnderlyingPrice.Value = myInput.Underlying.Price.Value;
            myOutput.InOutOfMoneyPercent.Value = BaseBSCalculator.InOutOfMoneyPercent( myInput.Option.Strike.SafeValue, myInput.Underlying.Price.Value );
        }
    }
}
