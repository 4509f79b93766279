/*
 * Follows the same pattern as the unary minus node. A null child becomes an error, and child
 * errors and not-calculated states are passed on unchanged. A chart data source value is taken
 * over without building a new data source.
 */
using JaltaZa.Implementation.ExpressionNodes;
using JaltaZa.Implementation.Values;
using JaltaZa.Interfaces;

namespace DalleZo.Avalanche.Utility
{
    /// <summary>
    /// Unary plus that also passes a whole chart data source through; any other value type falls
    /// through to the base unary plus.
    /// </summary>
    public class ExpNodeUnaryPlusCDS : ExpNodeUnaryPlus
    {
        public ExpNodeUnaryPlusCDS(IExpNode childNode) : base(childNode)
        {
        }

        public override void CalculateValue()
        {
            FireValueChanging();
            if (ChildNode == null)
            {
                Value = ExpValue.CreateError("Uknown Error");
                IsCalculationNeeded = false;
                FireValueChanged();
                return;
            }
            if
                (ChildNode.Value.IsError)
            {
                Value = ChildNode.Value;
                IsCalculationNeeded = false;
                FireValueChanged();
                return;
            }
            if (ExpValue.IsNotCalculated(ChildNode.Value))
            {
                Value = ExpValue.NotCalculatedValue;
                IsCalculationNeeded = false;
                FireValueChanged();
                return;
            }
            if (ChildNode.Value is ExpValueChartDataSource)
            {
                
                // Plus changes nothing, so the child's value is assigned to this node's value as
                // it is.
                Value = ChildNode.Value;
                
            }
            else
            {
                // The return skips the reset and FireValueChanged below; those belong only to the
                // chart data source branch.
                base.CalculateValue();
                return;
            }
            IsCalculationNeeded = false;
            FireValueChanged();
        }
    }
}
