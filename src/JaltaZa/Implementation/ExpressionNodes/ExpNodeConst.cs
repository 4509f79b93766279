/*
 * A leaf node that holds a raw object from construction; each calculation wraps that object in a
 * new ExpValue.
 */
using JaltaZa.Implementation.Values;

namespace JaltaZa.Implementation.ExpressionNodes
{
    public class ExpNodeConst : ExpNode
    {
        public ExpNodeConst(object originalValue)
            : base()
        {
            myOriginalValue = originalValue;
        }

        public override void CalculateValue()
        {
            FireValueChanging();

            Value = new ExpValue(myOriginalValue);

            IsCalculationNeeded = false;
            FireValueChanged();
        }

        /// <summary>
        /// Only the constructor assigns this field, so every recalculation wraps the same object.
        /// </summary>
        private object myOriginalValue;
    }
}
