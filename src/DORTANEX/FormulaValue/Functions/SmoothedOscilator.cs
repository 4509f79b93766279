/*
 * Builds a smoothed oscillator as the difference between two exponential moving averages of the
 * same series. CreateRoot takes the child nodes without evaluating them: a series plus up to two
 * period expressions. CreateNode runs each period through Mul by two and then Dec to get the
 * length of each average.
 */
namespace DORTANEX.FormulaValue.Functions
{
    using DORTANEX.FormulaValue.Functions.Common;
    using DORTANEX.FormulaValue.Parameters;
    using global::ExpressionEngine;
    using global::ExpressionEngine.Exceptions;
    using global::ExpressionEngine.Functions;
    using global::ExpressionEngine.Interfaces;
    using global::ExpressionEngine.Parameters;
    using System.Collections.Generic;
    using Function = DORTANEX.FormulaValue.Functions.Common.Function;
    using ExpressionEngine = DORTANEX.FormulaValue.ExpressionEngine;

    internal class SmoothedOscilator : CompositeStudy
    {
        public const string ID = "SOSC";
        public const int DEFAULT_PERIOD_1 = 5;
        public const int DEFAULT_PERIOD_2 = 10;

        public override string Name => ID;

        public SmoothedOscilator(ExpressionEngine engine) : base(engine) { }

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
        {
            return Function.Invoke(eng, ID, parameters);
        }

        protected override INode CreateRoot(string creationString, IList<INode> children)
        {
            var it = children.GetEnumerator();
            // The series node is required. Zero children raise SyntaxError, and so does a fourth
            // child.
            if (!it.MoveNext())
            {
                throw new SyntaxError("Invalid input: Expected Time Series type.");
            }
            var ts = it.Current;
            INode period1 = null;
            INode period2 = null;
            if (it.MoveNext())
            {
                period1 = it.Current;
                if (it.MoveNext())
                {
                    period2 = it.Current;
                }
            }

            if (it.MoveNext())
            {
                throw new SyntaxError("Parameter count mismatch.");
            }

            return base.CreateRoot(creationString,
                                   new[] { CreateNode(Engine, ts, period1, period2) });
        }

        private static INode CreateNode(IExpressionEngine e,
                                        INode ts,
                                        INode period1,
                                        INode period2)
        {
            // A missing period falls back to 5 or 10, so with the defaults Mul yields 10 and 20
            // before Dec is applied. A supplied period can be any node, not only a constant.
            Integer two = 2;
            var period1Node = Dec.Invoke(e, Mul.Invoke(e, Constant.Invoke(two), period1
                                                         ?? Constant.Invoke((Integer)DEFAULT_PERIOD_1)));
            var node1 = ExponentialMovingAverage.Invoke(e, ts, period1Node);

            var period2Node = Dec.Invoke(e, Mul.Invoke(e, Constant.Invoke(two), period2
                                                         ?? Constant.Invoke((Integer)DEFAULT_PERIOD_2)));
            // The second average gets a Clone of the series node rather than the same instance.
            var node2 = ExponentialMovingAverage.Invoke(e, ts.Clone(), period2Node);

            // The result is the first average minus the second.
            return Sub.Invoke(e, node1, node2);
        }
    }
}
