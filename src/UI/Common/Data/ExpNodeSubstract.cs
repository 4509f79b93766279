/*
 * Subtracts the right child's value from the left child's value. Not-calculated operands pass
 * through first and empty operands second. IsCalculationNeeded is cleared before FireValueChanged
 * is raised.
 */
namespace UI.Common.Data
{
    using UI.Common.Data.Interfaces;
    using UI.Common.Helpers;

    public class ExpNodeSubstract : ExpNodeBinary
    {
        public ExpNodeSubstract(IExpNode leftNode, IExpNode rightNode) : base(leftNode, rightNode) {}

        public override void CalculateValue()
        {
            FireValueChanging();
            // Not calculated is checked before empty, so that state wins when both occur.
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
                // No type check is done here. The left and right values go to
                // ExpValueHelper.SubstractExpressionValues in that order, and its result is stored
                // unchanged.
                Value = ExpValueHelper.SubstractExpressionValues(LeftNode.Value, RightNode.Value);
            }
            IsCalculationNeeded = false;
            FireValueChanged();
        }
    }
}
