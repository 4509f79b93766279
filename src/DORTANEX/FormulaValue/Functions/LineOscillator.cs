/*
 * Builds an oscillator line and its signal line from one input series and up to three periods.
 * CreateRoot hands the parameter enumerator to the parsing overload of CreateNodes, which fills
 * missing periods with 15, 30 and 50. The node overload subtracts a slow moving average from a
 * fast one and then averages that difference. Calculate wraps the two resulting columns in a
 * LineOscillatorOutputParameter.
 */
using System.Collections.Generic;
using DORTANEX.FormulaValue.Functions.Common;
using DORTANEX.FormulaValue.Parameters;
using ExpressionEngine;
using ExpressionEngine.Exceptions;
using ExpressionEngine.Functions;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;
using System.Linq;
using Function = DORTANEX.FormulaValue.Functions.Common.Function;

namespace DORTANEX.FormulaValue.Functions
{
    class LineOscillator : CompositeStudy
    {
        public const string ID = "LOSC";
        public const int DEFAULT_PERIOD_1 = 15;
        public const int DEFAULT_PERIOD_2 = 30;
        public const int DEFAULT_PERIOD_3 = 50;

        public override string Name => ID;

        public LineOscillator(ExpressionEngine engine)
            : base(engine)
        {
        }

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
        {
            return Function.Invoke(eng, ID, parameters);
        }

        protected override INode CreateRoot(string creationString, IList<INode> parameters)
        {
            // ToArray runs the lazy node overload at once, so all nodes exist before the base
            // class builds the root.
            return
                base.CreateRoot(creationString, CreateNodes(Engine, parameters.GetEnumerator()).ToArray());
        }

        private static IEnumerable<INode> CreateNodes(IExpressionEngine e, IEnumerator<INode> parameters)
        {
            // Only an empty list raises this error; the first parameter's type is never checked.
            if (!parameters.MoveNext())
            {
                throw new SyntaxError("Invalid input: Expected Time Series type.");
            }

            var ts = parameters.Current;
            if (!parameters.MoveNext())
            {
                return CreateNodes(
                    e,
                    ts,
                    Constant.Invoke(new Integer(DEFAULT_PERIOD_1)),
                    Constant.Invoke(new Integer(DEFAULT_PERIOD_2)),
                    Constant.Invoke(new Integer(DEFAULT_PERIOD_3)));
            }

            // Periods are taken by position with no type check, so any node is accepted.
            var period1 = parameters.Current;
            if (!parameters.MoveNext())
            {
                return CreateNodes(
                    e,
                    ts,
                    period1,
                    Constant.Invoke(new Integer(DEFAULT_PERIOD_2)),
                    Constant.Invoke(new Integer(DEFAULT_PERIOD_3)));
            }

            var period2 = parameters.Current;
            if (!parameters.MoveNext())
            {
                return CreateNodes(e, ts, period1, period2, Constant.Invoke(new Integer(DEFAULT_PERIOD_3)));
            }

            var period3 = parameters.Current;
            // More than four parameters is an error.
            if (parameters.MoveNext())
            {
                throw new SyntaxError("Parameter count mismatch.");
            }

            return CreateNodes(e, ts, period1, period2, period3);
        }

        private static IEnumerable<INode> CreateNodes(
            IExpressionEngine e,
            INode ts,
            INode period1,
            INode period2,
            INode period3)
        {
            var args = new[]
                { ts, period1 };
            var ma1 = MovingAverage.Invoke(e, args);

            args = new[]
                { ts.Clone(), period2 };
            var ma2 = MovingAverage.Invoke(e, args);

            args = new[]
                { ma1, ma2 };
            // line = MA(ts, period1) - MA(ts, period2); for example, averages of 105 and 100 give
            // 5.
            var line = Sub.Invoke(e, args);

            args = new[]
                { line.Clone(), period3 };
            // The signal averages a clone of line, because the original line node is also returned
            // on its own.
            var ma = MovingAverage.Invoke(e, args);

            // The oscillator line comes first, then its signal.
            yield return line;
            yield return ma;
        }

        protected override IParameter Calculate(IEnumerable<TimeSeriesColumnParameter> parameters)
        {
            return new LineOscillatorOutputParameter(parameters);
        }
    }
}
