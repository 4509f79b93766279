/*
 * Constant node that wraps the object given to its constructor in a new ExpValue at construction
 * and again on each recalculation, raising change notifications only on recalculation.
 */
using JaltaZa.Implementation.Values;
using JaltaZa.Interfaces;

namespace JaltaZa.Implementation.ExpressionNodes
{
    public class ExpNodeName : ExpNode
    {
        public ExpNodeName(object originalValue)
        {
            myOriginalValue = originalValue;
            Value = new ExpValue(myOriginalValue);
            IsCalculationNeeded = false;
        }

        public override void CalculateValue()
        {
            FireValueChanging();
            Value = new ExpValue(myOriginalValue);
            IsCalculationNeeded = false;
            FireValueChanged();
        }

        private object myOriginalValue;
    }
}
