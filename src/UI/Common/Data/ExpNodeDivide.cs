/*
 * Divides the left child node's value by the right's. Not-calculated and empty operands are passed
 * on before any arithmetic, and change notifications are fired around the update.
 */
using UI.Common.Data.Interfaces;
using UI.Common.Helpers;

namespace UI.Common.Data
{
    public class ExpNodeDivide : ExpNodeBinary
    {
        public ExpNodeDivide(IExpNode leftNode, IExpNode rightNode) : base(leftNode, rightNode) { }

        public override void CalculateValue()
        {
            FireValueChanging();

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
                // ExpValueHelper works out the quotient from the two operand values; this node
                // only screens their states.
                Value = ExpValueHelper.DivideExpressionValues(LeftNode.Value, RightNode.Value);
            }

            IsCalculationNeeded = false;
            FireValueChanged();
        }
    }
}
