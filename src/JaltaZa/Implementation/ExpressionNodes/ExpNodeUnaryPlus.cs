/*
 * Identity operator for numbers and arrays: it passes the child's value through and rejects other
 * types.
 */
using JaltaZa.Implementation.Values;
using JaltaZa.Interfaces;
using System.Linq;

namespace JaltaZa.Implementation.ExpressionNodes
{
    public class ExpNodeUnaryPlus : ExpNodeUnary
    {
        public ExpNodeUnaryPlus(IExpNode childNode) : base(childNode)
        {
        }

        public override void CalculateValue()
        {
            FireValueChanging();

            // Only IsDouble and IsArray pass through, so a LongInteger, string or bool child falls
            // to the error branch. Not-calculated and empty children are checked first and carried
            // over as markers. For example, 2.5 stays 2.5, while "abc" becomes an
            // invalid-parameter-type error.
            if (ExpValue.IsNotCalculated(ChildNode.Value))
                Value = ExpValue.NotCalculatedValue;
            else if (ExpValue.IsEmpty(ChildNode.Value))
                Value = ExpValue.EmptyValue;
            else if (ChildNode.Value.IsDouble || ChildNode.Value.IsArray)
                Value = ChildNode.Value;
            else
                Value = ErrorMessageHelper.CreateInvalidParameterTypeError(this.Parameters.Select(p => p.Value).ToArray());

            // The value is in place before the flag is cleared and the changed event fires.
            IsCalculationNeeded = false;
            FireValueChanged();
        }
    }
}
