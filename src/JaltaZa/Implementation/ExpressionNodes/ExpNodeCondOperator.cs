/*
 * A conditional node that copies its value from the second or third node, chosen by the first
 * node's boolean. A not-calculated or empty first value yields the matching ExpValue state.
 */
using JaltaZa.Implementation.Values;
using JaltaZa.Interfaces;

namespace JaltaZa.Implementation.ExpressionNodes
{
    public class ExpNodeCondOperator : ExpNodeTernary
    {
        public ExpNodeCondOperator(IExpNode firstNode, IExpNode secondNode, IExpNode thirdNode)
            : base(firstNode, secondNode, thirdNode)
        {
            FirstNode = firstNode;
            SecondNode = secondNode;
            ThirdNode = thirdNode;
        }

        public override void CalculateValue()
        {
            FireValueChanging();

            // Not-calculated and empty are tested before IsBool, so AsBool is only read on a value
            // already known to be boolean.
            if (ExpValue.IsNotCalculated(FirstNode.Value))
            {
                Value = ExpValue.NotCalculatedValue;
            }
            else if (ExpValue.IsEmpty(FirstNode.Value))
            {
                Value =  ExpValue.EmptyValue;
            }
            else if (FirstNode.Value.IsBool)
            {
                // The chosen branch's current Value is taken as it is; the other branch's value is
                // not read.
                Value = FirstNode.Value.AsBool ? SecondNode.Value : ThirdNode.Value;
            }

            // The flag is cleared before FireValueChanged, so handlers of the changed notification
            // already read it as false.
            IsCalculationNeeded = false;
            FireValueChanged();
        }
    }
}
