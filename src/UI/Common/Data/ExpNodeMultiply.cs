/*
 * Multiplies the values of the two child nodes. Not-calculated operands pass through first and
 * empty operands second. IsCalculationNeeded is cleared before FireValueChanged is raised.
 */
namespace UI.Common.Data
{
    using UI.Common.Data.Interfaces;
    using UI.Common.Helpers;

    public class ExpNodeMultiply : ExpNodeBinary
    {
        public ExpNodeMultiply(IExpNode leftNode, IExpNode rightNode) : base(leftNode, rightNode) {}

        public override void CalculateValue()
        {
            FireValueChanging();
            // If one side is not calculated and the other is empty, the result is
            // NotCalculatedValue.
            if (ExpValue.IsNotCalculated(LeftNode.Value) || ExpValue.IsNotCalculated(RightNode.Value))
            {
                Value = ExpValue.NotCalculatedValue;
            }
            else if (ExpValue.IsEmpty(LeftNode.Value) || ExpValue.IsEmpty(RightNode.Value))
            {
                Value = ExpValue.EmptyValue;
            }
            else
            {
                // This node does no type check of its own. Both values go directly to
                // ExpValueHelper.MultiplyExpressionValues, and its result is stored unchanged.
                Value = ExpValueHelper.MultiplyExpressionValues(LeftNode.Value, RightNode.Value);
            }
            IsCalculationNeeded = false;
            FireValueChanged();
        }
    }
}
