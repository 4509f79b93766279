using JaltaZa.Interfaces;
using JaltaZa.Implementation.Values;

namespace JaltaZa.Implementation.ExpressionNodes
{
    public class ExpNodeAdd : ExpNodeBinary
    {
        public ExpNodeAdd(IExpNode leftNode, IExpNode rightNode) : base(leftNode, rightNode) { }

        public override void CalculateValue()
        {
            FireValueChanging();

            // Not-calculated is checked before empty, so a not-calculated operand wins even when
            // the other operand is empty.
            if (ExpValue.IsNotCalculated(LeftNode.Value) || ExpValue.IsNotCalculated(RightNode.Value))
            {
                Value = ExpValue.NotCalculatedValue;
                // The early return still clears the flag and raises ValueChanged to pair with the
                // earlier ValueChanging.
                IsCalculationNeeded = false;
                FireValueChanged();
                return;
            }

            if (ExpValue.IsEmpty(LeftNode.Value) || ExpValue.IsEmpty(RightNode.Value))
            {
                Value = ExpValue.EmptyValue;
            }
            else
            {
                Value = ExpValueHelper.AddExpressionValues(LeftNode.Value, RightNode.Value);
            }

            IsCalculationNeeded = false;

            FireValueChanged();
        }
    }
}
