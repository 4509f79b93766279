/*
 * Wraps a displaced time-series expression. The constructor reads period and displacement from
 * child nodes, and when the displacement reaches back a full period or more, it widens the
 * lookback of every TimeSeriesNode below it. BarSize is taken lazily as the smallest bar size
 * among those descendants and is appended to the node's parameters.
 */
using ExpressionEngine.ArithmeticTree;
using System;
using System.Collections.Generic;
using System.Linq;
using INode = ExpressionEngine.Interfaces.INode;
using Integer = ExpressionEngine.Parameters.Integer;
using TimeSpan = ExpressionEngine.Parameters.TimeSpan;

namespace DORTANEX.FormulaValue.ArithmeticTree
{
    internal class DisplacedNode: Node, ITimeSeriesNode
    {
        private TimeSpan _barSize;
        /// <summary>
        /// A null result is not cached, so the descendants are searched again on each read until
        /// one reports a bar size.
        /// </summary>
        public TimeSpan BarSize => _barSize ?? (_barSize = GetBarSize());

        protected override IEnumerable<global::ExpressionEngine.Interfaces.IParameter> Parameters => base.Parameters.Append(BarSize);

        public DisplacedNode(string creationString, global::ExpressionEngine.Interfaces.IFunction function, IEnumerable<INode> children, 
            INode period, INode displacement, int defaultPeriod, int defaultDisplacement)
            : base(creationString, function, children)
        {
            Integer intParam = null;
            // An argument counts only if it evaluates to an Integer; otherwise the matching
            // default is used.
            var p = period?.GetValue()?.TryCast<Integer>(out intParam) == true ? (int)intParam.IntegerValue : defaultPeriod;
            var d = displacement?.GetValue()?.TryCast<Integer>(out intParam) == true ? (int)intParam.IntegerValue : defaultDisplacement;

            if (d < 0 && -d >= p)
            {
                // Example: p=5, d=-7 gives 2-5+7=4. A zero period counts as 1, so p=0, d=-3 also
                // gives 4.
                UpdatePeriod(2 - (p == 0 ? 1 : p) - d);
            }
        }

        private void UpdatePeriod(int period)
        {
            foreach (var node in AllDescendants.Select(it => it.This).OfType<TimeSeriesNode>().Distinct())
            {
                node.UpdatePeriod(period);
            }
        }

        private TimeSpan GetBarSize()
        {
            var barSize = AllDescendants.Select(it => it.This)
                .OfType<TimeSeriesNode>()
                .Where(it => it.BarSize.HasValue)
                .Min(it => it.BarSize);
            if (barSize.HasValue)
                return new TimeSpan(barSize.Value);

            return null;
        }
    }
}
