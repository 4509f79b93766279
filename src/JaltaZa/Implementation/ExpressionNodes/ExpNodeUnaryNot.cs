/*
 * Logical negation of a single child value.
 */
using JaltaZa.Implementation.Values;
using JaltaZa.Interfaces;
using System.Linq;

namespace JaltaZa.Implementation.ExpressionNodes
{
    public class ExpNodeUnaryNot : ExpNodeUnary
    {
        public ExpNodeUnaryNot(IExpNode childNode) : base(childNode)
        {
        }

        /// <summary>
        /// The result is picked in a fixed order. A child that is not calculated stays not
        /// calculated, an empty child stays empty, and a bool child gives its inverse, so true
        /// becomes false.
        /// </summary>
        public override void CalculateValue()
        {
            FireValueChanging();

            // Any other type, such as a double 5.0, gives an error value built from the values of
            // all Parameters, here only the child.
            if (ExpValue.IsNotCalculated(ChildNode.Value))
                Value = ExpValue.NotCalculatedValue;
            else if (ExpValue.IsEmpty(ChildNode.Value))
                Value = ExpValue.EmptyValue;
            else if (ChildNode.Value.IsBool)
                Value = new ExpValue(!ChildNode.Value.AsBool);
            else
                Value = ErrorMessageHelper.CreateInvalidParameterTypeError(this.Parameters.Select(p => p.Value).ToArray());

            // The flag is cleared before FireValueChanged, so handlers see the node as already
            // calculated.
            IsCalculationNeeded = false;
            FireValueChanged();
        }
    }
}
