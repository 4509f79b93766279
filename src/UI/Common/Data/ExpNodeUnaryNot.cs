/*
 * Logical negation of one child. A pending child value gives the not-calculated marker and an
 * empty one gives the empty marker. A boolean is inverted, and any other type yields an
 * invalid-parameter-type error value. In each case the node is then marked calculated and
 * ValueChanged is raised.
 */
using System.Linq;
using UI.Common.Data.Interfaces;
using UI.Common.Helpers;

namespace UI.Common.Data
{
    /// <summary>
    /// Represents a unary not operator, e.g !true	
    /// </summary>
    public class ExpNodeUnaryNot : ExpNodeUnary
    {
        public ExpNodeUnaryNot(IExpNode childNode)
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
            else if (ChildNode.Value.IsBool)
            {
                Value = new ExpValue(!ChildNode.Value.AsBool);
            }
            else
            {
                // The error is built from the values of all parameters, which for this unary node
                // is just the child's value.
                IExpValue[] param = Parameters.Select(p => p.Value).ToArray<IExpValue>();
                Value = ErrorMessageHelper.CreateInvalidParameterTypeError(param);
            }

            IsCalculationNeeded = false;

            FireValueChanged();
        }
    }
}
