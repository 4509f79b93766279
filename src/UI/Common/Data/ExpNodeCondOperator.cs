using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
    public class ExpNodeCondOperator : ExpNodeTernary
    {
        /// <summary>
        /// If first node is true the value of the second node is used, otherwise the value of the third node is used
        /// </summary>
        public ExpNodeCondOperator(IExpNode firstNode, IExpNode secondNode, IExpNode thirdNode)
            : base(firstNode, secondNode, thirdNode)
        {
            FirstNode = firstNode;
            SecondNode = secondNode;
            ThirdNode = thirdNode;
        }

        /// <summary>
        /// Empty or not-calculated conditions propagate unchanged. A bool condition copies the
        /// chosen branch. A non-bool condition leaves the previous value in place.
        /// </summary>
        public override void CalculateValue()
        {
            FireValueChanging();
            if (ExpValue.IsNotCalculated(FirstNode.Value))
            {
                Value = ExpValue.NotCalculatedValue;
            }
            else if (ExpValue.IsEmpty(FirstNode.Value))
            {
                Value = ExpValue.EmptyValue;
            }
            else if (FirstNode.Value.IsBool)
            {
                // Both branch values are read lazily, but only the chosen one is evaluated here.
                Value = FirstNode.Value.AsBool ? SecondNode.Value : ThirdNode.Value;
            }
            IsCalculationNeeded = false;
            FireValueChanged();
        }
    }
}
