/*
 * Negates its child's value. Not-calculated and empty inputs pass through as their marker values.
 */
using JaltaZa.Implementation.Values;
using JaltaZa.Interfaces;

namespace JaltaZa.Implementation.ExpressionNodes
{
    public class ExpNodeUnaryMinus : ExpNodeUnary
    {
        public ExpNodeUnaryMinus(IExpNode childNode) : base(childNode)
        {
        }

        public override void CalculateValue()
        {
            // The changing and changed notifications bracket the whole recalculation.
            FireValueChanging();

            // Check order matters: not-calculated wins over empty, and only a real value reaches
            // ExpValueHelper.Negate.
            if (ExpValue.IsNotCalculated(ChildNode.Value))
                Value = ExpValue.NotCalculatedValue;
            else if (ExpValue.IsEmpty(ChildNode.Value))
                Value = ExpValue.EmptyValue;
            else
                Value = ExpValueHelper.Negate(ChildNode.Value);

            // The node is marked calculated before listeners learn of the new value.
            IsCalculationNeeded = false;
            FireValueChanged();
        }
    }
}
