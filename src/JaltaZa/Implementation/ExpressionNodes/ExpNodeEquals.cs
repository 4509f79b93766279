namespace JaltaZa.Implementation.ExpressionNodes
{
    using JaltaZa.Implementation.Values;
    using JaltaZa.Interfaces;

    public class ExpNodeEquals : ExpNodeBinary
    {
        public ExpNodeEquals(IExpNode leftNode, IExpNode rightNode) : base(leftNode, rightNode) {}

        public override void CalculateValue()
        {
            // Listeners get ValueChanging before any input is read and ValueChanged only after
            // Value is set and the flag is cleared.
            FireValueChanging();
            if (ExpValue.IsNotCalculated(LeftNode.Value) || ExpValue.IsNotCalculated(RightNode.Value))
            {
                Value = ExpValue.NotCalculatedValue;
            }
            else
            {
                // A null left value yields false without calling Equals, which would throw on
                // null. Empty values are not filtered out and compare like any other value.
                if (LeftNode.Value == null)
                {
                    Value = new ExpValue(false);
                }
                else
                {
                    Value = new ExpValue(LeftNode.Value.Equals(RightNode.Value), ExpressionValueType.Bool);
                }
            }
            IsCalculationNeeded = false;
            FireValueChanged();
        }
    }
}
