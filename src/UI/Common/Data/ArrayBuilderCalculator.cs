using System.Collections.Generic;
using System.Linq;
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
    public class ArrayBuilderCalculator : BaseFunctionCalculator
    {
        public override void CalculateValue(List<IExpValue> parameters)
        {
            // Every parameter's value becomes one element of the array, in order.
            ExpValue result = new ExpValue(parameters.Select(p => p.ObjectValue).ToArray(), ExpressionValueType.Array);
            FireValueCalculated(this, result);
        }
    }
}
