/*
 * Builds the oscillator as the difference of two simple moving averages of one series, MA(ts, 5) -
 * MA(ts, 10) with the default periods. CreateRoot reads the series and up to two optional periods
 * from its children. It then passes the single Sub node built by CreateNode to the base as the
 * root's only child.
 */
using ExpressionEngine.Exceptions;
using ExpressionEngine.Functions;
using ExpressionEngine.Interfaces;
using System.Collections.Generic;
using DORTANEX.FormulaValue.Functions.Common;
using Function = DORTANEX.FormulaValue.Functions.Common.Function;

namespace DORTANEX.FormulaValue.Functions
{
    internal class Oscilator : CompositeStudy
    {
        public override string Name { get { return ID; } }

        public const string ID = "OSC";

        public const int DEFAULT_PERIOD_1 = 5;
        public const int DEFAULT_PERIOD_2 = 10;

        public Oscilator(ExpressionEngine engine) : base(engine)
        {
        }

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
            => Function.Invoke(eng, ID, parameters);


        /// <summary>
        /// No children is a SyntaxError, and a fourth child is a parameter-count SyntaxError; a
        /// missing period stays null and CreateNode replaces it with its default.
        /// </summary>
        protected override INode CreateRoot(string creationString, IList<INode> children)
        {
            var enumerator = children.GetEnumerator();
            if (!enumerator.MoveNext())
            {
                throw new SyntaxError("Invalid input: Expected Time Series type.");
            }

            var ts = enumerator.Current;
            INode level1 = null, level2 = null;

            if (enumerator.MoveNext())
            {
                level1 = enumerator.Current;
                if (enumerator.MoveNext())
                {
                    level2 = enumerator.Current;
                }
            }

            if (enumerator.MoveNext())
            {
                throw new SyntaxError("Parameter count mismatch.");
            }

            return base.CreateRoot(creationString, new[] { CreateNode(Engine, ts, level1, level2) });
        }


        /// <summary>
        /// The series is cloned for the second average so one node instance is not placed in both
        /// branches; for periods 3 and 7 the result is MA(ts, 3) - MA(ts, 7).
        /// </summary>
        private static INode CreateNode(
            IExpressionEngine e,
            INode ts,
            INode period1,
            INode period2)
            => Sub.Invoke(e,
                        MovingAverage
                        .Invoke(e,
                            ts,
                            period1 ?? global::ExpressionEngine.Functions.Constant.Invoke((global::ExpressionEngine.Parameters.Integer)DEFAULT_PERIOD_1)),
                        MovingAverage
                        .Invoke(e,
                            ts.Clone(),
                            period2 ?? global::ExpressionEngine.Functions.Constant.Invoke((global::ExpressionEngine.Parameters.Integer)DEFAULT_PERIOD_2)));


    }
}
