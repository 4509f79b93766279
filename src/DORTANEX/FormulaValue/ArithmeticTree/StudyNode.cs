/*
 * Takes the study's period as the first Integer among its parameters after the first one. It falls
 * back to the default when there is none or it is negative. It then adds that period to the
 * lookback of every TimeSeriesNode below it.
 */
using ExpressionEngine.ArithmeticTree;
using System.Collections.Generic;
using System.Linq;
using INode = ExpressionEngine.Interfaces.INode;
using Integer = ExpressionEngine.Parameters.Integer;

namespace DORTANEX.FormulaValue.ArithmeticTree
{
    internal class StudyNode : Node, ITimeSeriesNode
    {
        public StudyNode(string creationString, global::ExpressionEngine.Interfaces.IFunction function, IEnumerable<INode> children, int defaultPeriod)
            : base(creationString, function, children)
        {
            Integer intParam = null;
            var period = Parameters?.Skip(1).FirstOrDefault(it => it.TryCast<Integer>(out intParam)) is object && intParam.IntegerValue >= 0
                ? (int)intParam.IntegerValue
                : defaultPeriod;

            // A zero period leaves the descendants untouched.
            if (period > 0)
            {
                UpdatePeriod(period);
            }
        }

        private void UpdatePeriod(int period)
        {
            foreach (var node in AllDescendants.Select(it => it.This).OfType<TimeSeriesNode>().Distinct())
            {
                node.UpdatePeriod(period);
            }
        }
    }
}
