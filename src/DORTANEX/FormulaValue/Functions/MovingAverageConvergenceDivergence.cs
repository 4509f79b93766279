/*
 * Builds MACD as three expression trees over one input series. The first is the difference of two
 * exponential moving averages, the second is an exponential moving average of that difference, and
 * the third is the gap between them. CreateRoot passes its arguments to the enumerator-based
 * CreateNodes, which checks them and calls the typed CreateNodes. The three nodes become the
 * base's children, and Calculate wraps their evaluated columns in a
 * MovingAverageConvergenceDivergenceOutputParameter.
 */
using ExpressionEngine.Exceptions;
using ExpressionEngine.Functions;
using ExpressionEngine.Interfaces;
using System.Collections.Generic;
using System.Linq;
using DORTANEX.FormulaValue.Functions.Common;
using DORTANEX.FormulaValue.Parameters;
using Function = DORTANEX.FormulaValue.Functions.Common.Function;

namespace DORTANEX.FormulaValue.Functions
{
    internal class MovingAverageConvergenceDivergence : CompositeStudy
    {
        public override string Name { get { return ID; } }

        public const string ID = "MACD";

        /// <summary>
        /// Default periods for the fast EMA, slow EMA and signal EMA, used where the matching
        /// argument is left out.
        /// </summary>
        public const int DEFAULT_PERIOD_1 = 12;
        public const int DEFAULT_PERIOD_2 = 26;
        public const int DEFAULT_PERIOD_3 = 9;

        public MovingAverageConvergenceDivergence(ExpressionEngine engine) : base(engine)
        {
        }

        public static INode Invoke(IExpressionEngine eng,
            params INode[] parameters) => Function.Invoke(eng, ID, parameters);

        /// <summary>
        /// ToArray drives the lazy iterator so all three nodes exist before the base receives them.
        /// </summary>
        protected override INode CreateRoot(string creationString,
            IList<INode> parameters)
            => base.CreateRoot(creationString, CreateNodes(Engine, parameters.GetEnumerator()).ToArray());

        /// <summary>
        /// This overload has no yield, so its checks run as soon as CreateRoot calls it. No
        /// arguments is a SyntaxError, up to three periods may follow the series, and a fifth
        /// argument is a parameter-count SyntaxError.
        /// </summary>
        private static IEnumerable<INode> CreateNodes(IExpressionEngine e, IEnumerator<INode> parameters)
        {
            if (!parameters.MoveNext())
            {
                throw new SyntaxError("Invalid input: Expected Time Series type.");
            }

            var ts = parameters.Current;
            INode level1 = null, level2 = null, level3 = null;

            if (parameters.MoveNext())
            {
                level1 = parameters.Current;
                if (parameters.MoveNext())
                {
                    level2 = parameters.Current;
                    if (parameters.MoveNext())
                    {
                        level3 = parameters.Current;
                    }
                }
            }

            if (parameters.MoveNext())
            {
                throw new SyntaxError("Parameter count mismatch.");
            }

            return CreateNodes(e, ts, level1, level2, level3);
        }

        private static IEnumerable<INode> CreateNodes(IExpressionEngine e,
            INode ts,
            INode period1,
            INode period2,
            INode period3)
        {

            // With defaults this is EMA(ts, 12) - EMA(ts, 26); the series is cloned for the second
            // EMA so one node instance is not placed twice in the tree.
            INode macd = Sub.Invoke(e,
                ExponentialMovingAverage
                .Invoke(e,
                    ts,
                    period1 ?? global::ExpressionEngine.Functions.Constant.Invoke((global::ExpressionEngine.Parameters.Integer)DEFAULT_PERIOD_1)),
                ExponentialMovingAverage
                .Invoke(e,
                    ts.Clone(),
                    period2 ?? global::ExpressionEngine.Functions.Constant.Invoke((global::ExpressionEngine.Parameters.Integer)DEFAULT_PERIOD_2)));

            // The signal line uses 9 when no third period is given; macd and emaosc are cloned
            // wherever they are reused, so no node instance appears twice.
            INode emaosc = ExponentialMovingAverage
                .Invoke(e,
                    macd.Clone(),
                    period3 ?? global::ExpressionEngine.Functions.Constant.Invoke((global::ExpressionEngine.Parameters.Integer)9));
            INode diff = Sub.Invoke(e,
                macd.Clone(),
                emaosc.Clone());

            // The three children are produced as MACD line, signal line, then their difference.
            yield return macd;
            yield return emaosc;
            yield return diff;
        }

        protected override IParameter Calculate(IEnumerable<TimeSeriesColumnParameter> parameters)
        {
            return new MovingAverageConvergenceDivergenceOutputParameter(parameters);
        }
    }
}
