/*
 * Unary plus validates rather than computes. A number or array child value is passed through as it
 * is. Pending and empty child values become the not-calculated and empty markers, and any other
 * type becomes an invalid-parameter-type error built from the child's value.
 */
using System.Linq;
using UI.Common.Data.Interfaces;
using UI.Common.Helpers;

namespace UI.Common.Data
{
    /// <summary>
    /// Represents a unary plus operator, e.g +A1	
    /// </summary>
    public class ExpNodeUnaryPlus : ExpNodeUnary
    {
        public ExpNodeUnaryPlus(IExpNode childNode)
            : base(childNode)
        {
        }

        public override void CalculateValue()
        {
            FireValueChanging();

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
                if (ChildNode.Value.IsDouble || ChildNode.Value.IsArray)
                {
                    // Assigns the child's value object itself, so for a child of 3 this node holds
                    // the very same value instance.
                    Value = ChildNode.Value;
                }
                else
                {
                    IExpValue[] param = Parameters.Select(p => p.Value).ToArray<IExpValue>();
                    Value = ErrorMessageHelper.CreateInvalidParameterTypeError(param);
                }
            }

            IsCalculationNeeded = false;

            FireValueChanged();
        }
    }
}
