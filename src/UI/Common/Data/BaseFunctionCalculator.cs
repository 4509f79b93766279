/*
 * Base class for function calculators that leaves the computation abstract and gives subclasses
 * FireValueCalculated to publish a result to ValueCalculated subscribers.
 */
using System.Collections.Generic;
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
    public abstract class BaseFunctionCalculator : IFunctionValueCalculator
    {
        #region IFunctionValueCalculator Members
        public abstract void CalculateValue(List<IExpValue> parameters);

        public event ValueCalculatedEventHandler ValueCalculated;
        #endregion

        protected void FireValueCalculated(IFunctionValueCalculator sender, IExpValue result)
        {
            // With no subscribers the event is null, and the check turns the publish into a no-op.
            if (ValueCalculated != null)
                ValueCalculated(sender, result);
        }
    }
}
