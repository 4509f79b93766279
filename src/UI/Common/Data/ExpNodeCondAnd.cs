/*
 * Evaluates a logical AND of two child nodes, checking operand states in priority order: a
 * not-calculated operand wins over an empty one, and both win over the type check.
 */
using System.Linq;
using UI.Common.Data.Interfaces;
using UI.Common.Helpers;

namespace UI.Common.Data
{
    public class ExpNodeCondAnd : ExpNodeBinary
    {
        public ExpNodeCondAnd(IExpNode leftNode, IExpNode rightNode) : base(leftNode, rightNode) { }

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
            else if (LeftNode.Value.IsBool && RightNode.Value.IsBool)
            {
                Value = new ExpValue(LeftNode.Value.AsBool && RightNode.Value.AsBool);
            }
            else
            {
                // Any other mix of operands yields an invalid-type error built from the values of
                // Parameters.
                Value = ErrorMessageHelper.CreateInvalidParameterTypeError(Parameters.Select(p => p.Value).ToArray());
            }

            IsCalculationNeeded = false;
            FireValueChanged();
        }
    }
}
