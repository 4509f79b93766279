/*
 * A leaf node with no inputs; its calculation sets ExpValue.EmptyValue between the changing and
 * changed notifications.
 */
using JaltaZa.Implementation.Values;

namespace JaltaZa.Implementation.ExpressionNodes
{
    public class ExpNodeEmpty : ExpNode
    {
        public override void CalculateValue()
        {
            FireValueChanging();

            Value = ExpValue.EmptyValue;

            IsCalculationNeeded = false;
            FireValueChanged();
        }
    }
}
