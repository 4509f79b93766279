/*
 * Pairs an engine with one Input and Output set and runs it on request. SetCalculator must come
 * first; it passes this object's Input and Output to the engine. Execute skips reruns when nothing
 * in Input has changed, while ForcedExecute always runs. CalculateCount counts the runs.
 */
using DalleZo.Utility;

namespace DalleZo.Avalanche.BlackScholes
{
    public class BlackScholesCalculator
    {
        public readonly BlackScholesInput Input = new BlackScholesInput();
        public readonly BlackScholesOutput Output = new BlackScholesOutput();

        private int myCalculateCount;
        private BlackScholesCalculatorEngine myCalculator;
        public int CalculateCount => myCalculateCount;
        private void Dbg(string s)
        {
        }

        public bool IsInitialized()
        {
            return myCalculator != null;
        }

        public void SetCalculator( BlackScholesCalculatorEngine calculator)
        {
            myCalculator = calculator;
            myCalculator.SetInputOutput( Input, Output);
        }

        /// <summary>
        /// The first call always runs because the count is 0; later calls run only when Input
        /// reports a change. Without an engine the flag is still cleared, but the count stays 0, so
        /// the next call still tries.
        /// </summary>
        public bool Execute()
        {
            if (!Input.IsValueChanged && myCalculateCount > 0)
                return false;
            Input.ClearValueChangedFlag();
            if (myCalculator != null)
            {
                ++myCalculateCount;
                return myCalculator.Calculate();
            }

            return false;
        }

        /// <summary>
        /// Ignores the change flag but still clears it, so a following Execute skips until new
        /// input arrives.
        /// </summary>
        public bool ForcedExecute()
        {
            if (myCalculator != null)
            {
                Input.ClearValueChangedFlag();
                ++myCalculateCount;
                return myCalculator.Calculate();
            }

            return false;
        }
    }
}
