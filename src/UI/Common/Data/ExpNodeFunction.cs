/*
 * A function-call node hands its calculation to a pluggable calculator. CalculateValue raises
 * ValueChanging and passes the current values of all parameter nodes to the calculator. The result
 * comes back through the calculator's ValueCalculated event, whose handler stores it, marks the
 * node calculated and raises ValueChanged.
 */
using System;
using System.Linq;
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
    /// <summary>
    /// Represents a function in the formula
    /// </summary>
    public class ExpNodeFunction : ExpNode
    {
        public IFunctionValueCalculator FunctionCalculator;

        public ExpNodeFunction()
        {
        }

        public override void CalculateValue()
        {
            FireValueChanging();

            // Without a calculator, the node settles on the empty value at once.
            if (FunctionCalculator == null)
            {
                IsCalculationNeeded = false;
                Value = ExpValue.EmptyValue;
                return;
            }

            // The result is not assigned here. It is applied in FunctionCalculator_ValueCalculated
            // whenever the calculator raises its event.
            FunctionCalculator.CalculateValue(Parameters.Select(p => p.Value).ToList());
        }
        
        /// <summary>
        /// Sets function calculator that will be used during calculation
        /// </summary>
        /// <param name="calculator">function calculator</param>
        public void SetFunctionCalculator(IFunctionValueCalculator calculator)
        {
            // Unsubscribing from the old calculator first stops a replaced calculator from still
            // pushing its results into this node.
            if (FunctionCalculator != null)
            {
                FunctionCalculator.ValueCalculated -= FunctionCalculator_ValueCalculated;
            }

            FunctionCalculator = calculator;

            if (FunctionCalculator != null)
            {
                FunctionCalculator.ValueCalculated += FunctionCalculator_ValueCalculated;
            }
        }

        private void FunctionCalculator_ValueCalculated(IFunctionValueCalculator sender, IExpValue result)
        {
            IsCalculationNeeded = false;
            Value = result;
            FireValueChanged();
        }

        public override void Dispose()
        {
            // Only a disposable calculator is released and cleared here. The base disposal runs in
            // every case.
            if(FunctionCalculator is IDisposable)
            {
                (FunctionCalculator as IDisposable).Dispose();
                FunctionCalculator = null;
            }

            base.Dispose();
        }
    }
}
