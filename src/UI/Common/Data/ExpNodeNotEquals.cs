/*
 * Produces the negated equality of the two child values. Only not-calculated operands are passed
 * through, and the update runs between FireValueChanging and FireValueChanged.
 */
namespace UI.Common.Data
{
    using UI.Common.Data.Interfaces;

    public class ExpNodeNotEquals : ExpNodeBinary
    {
        public ExpNodeNotEquals(IExpNode leftNode, IExpNode rightNode) : base(leftNode, rightNode) {}

        public override void CalculateValue()
        {
            FireValueChanging();
            if (ExpValue.IsNotCalculated(LeftNode.Value) || ExpValue.IsNotCalculated(RightNode.Value))
            {
                Value = ExpValue.NotCalculatedValue;
            }
            else
            {
                // Empty values are not filtered out here, unlike in the arithmetic and ordering
                // nodes. They go straight into Equals.
                Value = new ExpValue(!LeftNode.Value.Equals(RightNode.Value));
            }
            IsCalculationNeeded = false;
            FireValueChanged();
        }
    }
}
