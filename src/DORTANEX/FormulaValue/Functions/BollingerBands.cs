/*
 * Produces the upper, middle and lower Bollinger bands. It reuses the parameter parsing of
 * BollingerBandsB and replaces only the node construction and the wrapping of the result.
 */
using DORTANEX.FormulaValue.Parameters;
using ExpressionEngine;
using ExpressionEngine.Functions;
using ExpressionEngine.Interfaces;
using System.Collections.Generic;

namespace DORTANEX.FormulaValue.Functions
{
    internal class BollingerBands : BollingerBandsB
    {
        public new const string ID = "BOLL";

        public override string Name => ID;

        public BollingerBands(ExpressionEngine engine) : base(engine)
        {}

        public new static INode Invoke(IExpressionEngine eng, params INode[] parameters)
            => Function.Invoke(eng, ID, parameters);

        /// <summary>
        /// Yields three nodes in the order upper, middle, lower. The average and deviation nodes
        /// are cloned wherever they are reused, so no single node instance sits in two places in
        /// the tree.
        /// </summary>
        protected override IEnumerable<INode> CreateNodes(IExpressionEngine e, INode ts, INode standardDeviationPeriod, INode standardDeviationMultiplier, string movingAverageType)
        {
            var xma = CreateMANode(e, ts, standardDeviationPeriod, movingAverageType);
            var sd = Mul.Invoke(e, MovingStandardDeviation.Invoke(e, ts.Clone(), standardDeviationPeriod.Clone()), standardDeviationMultiplier);
            var up = Add.Invoke(e, xma.Clone(), sd);
            var dn= Sub.Invoke(e, xma.Clone(), sd.Clone());

            yield return up;  // Up = (MA + (2 * SD))
            yield return xma; // MA = 20-day MA
            yield return dn;  // Dn = (MA - (2 * SD))
        }

        /// <summary>
        /// Wraps the three evaluated columns in a BollingerBandsOutputParameter.
        /// </summary>
        protected override IParameter Calculate(IEnumerable<TimeSeriesColumnParameter> parameters)
            => new BollingerBandsOutputParameter(parameters);
    }
}
