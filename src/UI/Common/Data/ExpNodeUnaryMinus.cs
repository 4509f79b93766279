/*
 * Computes the negation of its single child's value through ExpValueHelper. It passes the child's
 * not-calculated and empty states through as the matching marker values and wraps the update in
 * ValueChanging and ValueChanged events.
 */
using UI.Common.Data.Interfaces;
using UI.Common.Helpers;

namespace UI.Common.Data
{
    /// <summary>
    /// Represents a unary minus operator, e.g -A1	
    /// </summary>
    public class ExpNodeUnaryMinus : ExpNodeUnary
    {
        public ExpNodeUnaryMinus(IExpNode childNode)
            : base(childNode)
        {
        }

        public override void CalculateValue()
        {
            FireValueChanging();

            // Not-calculated is checked before empty, so a pending child keeps this node pending.
            if (ExpValue.IsNotCalculated(ChildNode.Value))
            {
                Value = ExpValue.NotCalculatedValue;
            }
            else if (ExpValue.IsEmpty(ChildNode.Value))
            {
                Value = ExpValue.EmptyValue;
            }
            else
            {
                Value = ExpValueHelper.Negate(ChildNode.Value);
            }

            IsCalculationNeeded = false;

            FireValueChanged();
        }
    }
}
