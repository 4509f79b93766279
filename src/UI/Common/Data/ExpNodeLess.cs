/*
 * Tests whether the left value is strictly less than the right one. Two doubles are compared as
 * numbers and two strings by culture-sensitive string.CompareTo. Not-calculated and empty operands
 * pass through as the result, and mixed kinds become an invalid-parameter-type error.
 */
namespace UI.Common.Data
{
    using System.Linq;
    using UI.Common.Data.Interfaces;
    using UI.Common.Helpers;

    public class ExpNodeLess : ExpNodeBinary
    {
        public ExpNodeLess(IExpNode leftNode, IExpNode rightNode) : base(leftNode, rightNode) {}

        public override void CalculateValue()
        {
            FireValueChanging();
            // Not calculated wins over empty, so an empty value paired with a not-calculated value
            // gives NotCalculatedValue.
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
                Value = new ExpValue(LeftNode.Value.AsDouble < RightNode.Value.AsDouble);
            }
            else if (LeftNode.Value.IsString && RightNode.Value.IsString)
            {
                // "apple" against "banana" gives a negative CompareTo result and therefore true.
                Value = new ExpValue(LeftNode.Value.AsString.CompareTo(RightNode.Value.AsString) < 0);
            }
            else
            {
                // The error is built from the values of all Parameters, for example a number and a
                // string.
                Value = ErrorMessageHelper.CreateInvalidParameterTypeError(Parameters.Select(p => p.Value).ToArray());
            }
            IsCalculationNeeded = false;
            FireValueChanged();
        }
    }
}
