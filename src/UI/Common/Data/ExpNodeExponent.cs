/*
 * Raises the left child's number to the power of the right child's number with Math.Pow.
 * Not-calculated and empty operands pass straight through as the result. Any operand that is not a
 * double gives an invalid-parameter-type error. IsCalculationNeeded is cleared before
 * FireValueChanged is raised.
 */
namespace UI.Common.Data
{
    using System;
    using System.Linq;
    using UI.Common.Data.Interfaces;
    using UI.Common.Helpers;

    public class ExpNodeExponent : ExpNodeBinary
    {
        public ExpNodeExponent(IExpNode leftNode, IExpNode rightNode) : base(leftNode, rightNode) {}

        public override void CalculateValue()
        {
            FireValueChanging();
            // Not calculated is checked before empty, so an empty left value with a not-calculated
            // right value gives NotCalculatedValue.
            if (ExpValue.IsNotCalculated(LeftNode.Value) || ExpValue.IsNotCalculated(RightNode.Value))
            {
                Value = ExpValue.NotCalculatedValue;
            }
            else if (ExpValue.IsEmpty(LeftNode.Value) || ExpValue.IsEmpty(RightNode.Value))
            {
                Value = ExpValue.EmptyValue;
            }
            else if (LeftNode.Value.IsDouble && RightNode.Value.IsDouble)
            {
                // For example, 2 and 3 give 8, while a negative base with a fractional exponent,
                // such as -8 and 0.5, gives NaN from Math.Pow.
                Value = new ExpValue(Math.Pow(LeftNode.Value.AsDouble, RightNode.Value.AsDouble));
            }
            else
            {
                Value = ErrorMessageHelper.CreateInvalidParameterTypeError(Parameters.Select(p => p.Value).ToArray());
            }
            IsCalculationNeeded = false;
            FireValueChanged();
        }
    }
}
