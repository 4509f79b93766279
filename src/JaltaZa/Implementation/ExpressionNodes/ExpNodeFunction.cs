/*
 * Function-call node that hands its parameter values to a pluggable calculator and takes the
 * result back through the calculator's ValueCalculated event. CalculateValue raises the changing
 * notification and passes the values in parameter order. The event handler then stores the result,
 * clears the recalculation flag and raises the changed notification. With no calculator, the value
 * becomes empty at once.
 */
using JaltaZa.Implementation.Values;
using JaltaZa.Interfaces;
using System.Linq;

namespace JaltaZa.Implementation.ExpressionNodes
{
    /// <summary>
    /// An expression unit representing a function
    /// </summary>
    public class ExpNodeFunction : ExpNode
    {
        #region Public Properties

        /// <summary>
        /// Assign this through SetFunctionCalculator, because setting the field directly leaves the
        /// event unsubscribed and results never reach Value.
        /// </summary>
        public IFunctionValueCalculator FunctionCalculator;

        #endregion Public Properties

        /// <summary>
        /// Constructor
        /// </summary>
        public ExpNodeFunction()
        {
        }

        public override void CalculateValue()
        {
            FireValueChanging();
            if (FunctionCalculator == null)
            {
                IsCalculationNeeded = false;
                Value = ExpValue.EmptyValue;
            }
            else
                FunctionCalculator.CalculateValue(Parameters.Select(p => p.Value).ToList());
        }

        #region Public Functions

        /// <summary>
        /// Method which sets the function calculator (if there is one) for this function
        /// this sets up proper linking to the callback
        /// </summary>
        /// <param name="calculator"></param>
        public void SetFunctionCalculator(IFunctionValueCalculator calculator)
        {
            if (this.FunctionCalculator != null)
            {
                // Detaching the old calculator stops it from overwriting this node's Value later.
                this.FunctionCalculator.ValueCalculated -= FunctionCalculator_ValueCalculated;
            }

            this.FunctionCalculator = calculator;
            if (this.FunctionCalculator != null)
                this.FunctionCalculator.ValueCalculated += new ValueCalculatedEventHandler(FunctionCalculator_ValueCalculated);
        }

        private void FunctionCalculator_ValueCalculated(IFunctionValueCalculator sender, IExpValue result)
        {
            IsCalculationNeeded = false;
            Value = result;
            FireValueChanged();
        }

        #endregion Public Functions

        public override void Dispose()
        {
            // Only a disposable calculator is disposed and cleared here; any other calculator
            // stays attached.
            if (this.FunctionCalculator is System.IDisposable)
            {
                (this.FunctionCalculator as System.IDisposable).Dispose();
                this.FunctionCalculator = null;
            }

            base.Dispose();
        }
    }
}
