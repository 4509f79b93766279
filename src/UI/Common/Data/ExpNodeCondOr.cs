/*
 * Evaluates a logical OR of two child nodes, where not-calculated operands take priority over
 * empty ones, and both take priority over the boolean type check.
 */
using System.Linq;
using UI.Common.Data.Interfaces;
using UI.Common.Helpers;

namespace UI.Common.Data
{
    public class ExpNodeCondOr : ExpNodeBinary
    {
        public ExpNodeCondOr(IExpNode leftNode, IExpNode rightNode) : base(leftNode, rightNode) { }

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
                Value = new ExpValue(LeftNode.Value.AsBool || RightNode.Value.AsBool);
            }
            else
            {
                // Non-boolean operands produce an invalid-type error listing the values of
                // Parameters.
                Value = ErrorMessageHelper.CreateInvalidParameterTypeError(Parameters.Select(p => p.Value).ToArray());
            }

            IsCalculationNeeded = false;
            FireValueChanged();
        }
    }
}
