/*
 * Computes a subtraction node's value from its two children, giving a not-calculated child
 * priority over an empty one, and brackets the update with change notifications.
 */
using CommonUtility;
using JaltaZa.Implementation.Values;
using JaltaZa.Interfaces;

namespace JaltaZa.Implementation.ExpressionNodes
{
    public class ExpNodeSubstract : ExpNodeBinary
    {
        public ExpNodeSubstract(IExpNode leftNode, IExpNode rightNode) :
            base(leftNode, rightNode)
        {
            
        }

        public override void CalculateValue()
        {
            FireValueChanging();

            // Checked before emptiness, so a not-calculated left with an empty right yields
            // not-calculated.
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
                Value = ExpValueHelper.SubstractExpressionValues(LeftNode.Value, RightNode.Value);
            }

            // Cleared only after Value is assigned.
            IsCalculationNeeded = false;

            // Fires once Value and the flag are both final.
            FireValueChanged();
        }
    }
}
