/*
 * Builds four moving-average studies as trees of expression-engine nodes: a triple exponential
 * average, a triangular average, a set of three simple averages, and a rate-of-change of a
 * triple-smoothed series. Each class checks its raw argument nodes in CreateRoot, fills in default
 * periods, and builds child nodes from the shared MovingAverage, ExponentialMovingAverage and
 * arithmetic functions before handing them to its base class. When one node would feed two places,
 * the second use gets a Clone, so no node object is placed twice in a tree. TRIX also overrides
 * Calculate to turn a column into percentage changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORTANEX.FormulaValue.Functions.Common;
using DORTANEX.FormulaValue.Parameters;
using ExpressionEngine;
using ExpressionEngine.Exceptions;
using ExpressionEngine.Functions;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;
using String = ExpressionEngine.Parameters.String;
using Double = ExpressionEngine.Parameters.Double;
using Function = DORTANEX.FormulaValue.Functions.Common.Function;

namespace DORTANEX.FormulaValue.Functions
{
    /// <summary>
    /// Triple exponential moving average: 3 × (EMA1 − EMA2) + EMA3, where each EMA smooths the one
    /// before it with the same period.
    /// </summary>
    internal class TEMA : CompositeStudy
    {
        public const string ID = "TEMA";
        public const int DEFAULT_PERIOD = 30;
        public override string Name => ID;
        protected override int DefaultPeriod => DEFAULT_PERIOD;

        public TEMA(ExpressionEngine engine)
            : base(engine)
        {
        }

        /// <summary>
        /// Builds a call to this function through the engine by its ID, so other studies can
        /// compose it the way this file composes ExponentialMovingAverage; each class here repeats
        /// this pattern.
        /// </summary>
        public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
        {
            return Function.Invoke(eng, ID, parameters);
        }

        /// <summary>
        /// Accepts a series and at most one period node. It throws when there are no arguments or
        /// more than two, and the single combined node becomes the only child given to the base.
        /// </summary>
        protected override INode CreateRoot(string creationString, IList<INode> children)
        {
            IEnumerator<INode> parameters = children.GetEnumerator();
            if (!parameters.MoveNext()) throw new SyntaxError("Invalid input: Expected Time Series type.");
            INode ts = parameters.Current;
            INode period = null;
            if (parameters.MoveNext()) period = parameters.Current;
            if (parameters.MoveNext()) throw new SyntaxError("Parameter count mismatch.");
            return base.CreateRoot(creationString, new INode[]{
                CreateNode(Engine, ts, period)
            });
        }

        private static INode CreateNode(IExpressionEngine e, INode ts, INode period)
        {
            // The default of 30 applies only when no period node was supplied; a supplied node is
            // used as it is.
            if (period == null) period = Constant.Invoke(new Integer(DEFAULT_PERIOD));
            INode a = ExponentialMovingAverage.Invoke(e, ts, period);
            // a and b each appear twice, as input to the next EMA and inside the difference, so
            // the copies passed onward are clones while the originals go into Sub.
            INode b = ExponentialMovingAverage.Invoke(e, a.Clone(), period.Clone());
            INode c = ExponentialMovingAverage.Invoke(e, b.Clone(), period.Clone());
            // Example with EMA values 10, 9 and 8: 3 × (10 − 9) + 8 = 11.
            return Add.Invoke(e, Mul.Invoke(e, Constant.Invoke(new Integer(3)), Sub.Invoke(e, a, b)), c);
        }
    }

    /// <summary>
    /// Triangular moving average, computed as a simple moving average of a simple moving average,
    /// both using a period derived from the requested one and an Up or Down type.
    /// </summary>
    internal class TriangularMovingAverage : CompositeStudy
    {
        public const string ID = "TMA";
        public static string DEFAULT_RN_TYPE = RNType.Up.ToString();

        public enum RNType
        {
            Up,
            Down
        }

        public override string Name => ID;

        public TriangularMovingAverage(ExpressionEngine engine)
            : base(engine)
        {
        }

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
        {
            return Function.Invoke(eng, ID, parameters);
        }

        protected override INode CreateRoot(string creationString, IList<INode> parameters)
        {
            // count starts at 1 for the series, and each recognised type or period adds one; any
            // argument left unclaimed makes the check below throw.
            int count = 1;
            String type = null;
            INode typeParameter = null;
            Integer period = null;
            INode periodParameter = null;

            // Scans from the end, so the type is only recognised when it is last or just before
            // the period.
            foreach (INode item in parameters.Reverse().Take(2))
            {
                IParameter param = item.GetValue();
                // Only one string is taken as the type, so a second string among the last two
                // matches neither branch and is left unclaimed.
                if (type == null && param.TryCast(out type))
                {
                    typeParameter = item;
                    count++;
                }
                else if (period == null && param.TryCast(out period))
                {
                    periodParameter = item;
                    count++;
                }
            }

            // For example, (series, 14, 10) claims only 10 as the period, so count 2 is less than
            // the 3 arguments and it throws.
            if (parameters.Count > count) throw new SyntaxError("Parameter count or type mismatch.");

            if (type == null) type = (String)DEFAULT_RN_TYPE;
            if (period == null) period = (Integer)DefaultPeriod;
            
            IExpressionEngine eng = Engine;
            INode ts = parameters.FirstOrDefault();
            Integer adjustedPeriod;
            // The type is matched without regard to case, and any string other than Down falls
            // through to the Up formula.
            if (type.StringValue.Equals(RNType.Down.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                // Down halves with rounding up: period 20 gives 10 and 21 gives 11.
                adjustedPeriod = (period.IntegerValue + 1) / 2;
            }
            else
            {
                // Up adds one after halving: period 20 gives 11 and 21 gives 11.
                adjustedPeriod = (period.IntegerValue / 2) + 1;
            }
            // Both passes use the same adjusted period, and each gets its own Constant node.
            INode sma_1st = MovingAverage.Invoke(eng, MovingAverage.Invoke(eng, ts, Constant.Invoke(adjustedPeriod)), Constant.Invoke(adjustedPeriod));

            System.Collections.Generic.List<INode> nodes = new System.Collections.Generic.List<INode>(3);
            nodes.Add(sma_1st);

            // The caller's original type and period nodes follow the averaged series, type before
            // period. They are added only if supplied; the defaults set above are not.
            if (typeParameter != null)
            {
                nodes.Add(typeParameter);
            }
            if (periodParameter != null)
            {
                nodes.Add(periodParameter);
            }

            return base.CreateRoot(creationString, nodes);
        }
    }

    /// <summary>
    /// Three simple moving averages of one series, with default periods 15, 30 and 50, built as
    /// three sibling children.
    /// </summary>
    internal class TripleMovingAverage : CompositeStudy
    {
        public const string ID = "TRMA";
        public const int DEFAULT_PERIOD_1 = 15;
        public const int DEFAULT_PERIOD_2 = 30;
        public const int DEFAULT_PERIOD_3 = 50;

        public override string Name => ID;

        public TripleMovingAverage(ExpressionEngine engine)
            : base(engine)
        {
        }

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
        {
            return Function.Invoke(eng, ID, parameters);
        }

        protected override INode CreateRoot(string creationString, IList<INode> parameters)
        {
            return base.CreateRoot(creationString, CreateChildren(Engine, parameters.GetEnumerator()).ToArray());
        }

        /// <summary>
        /// This method is not an iterator, so argument-count and missing-series errors are thrown
        /// as soon as it is called. Each early return leaves the later periods null so that their
        /// defaults apply.
        /// </summary>
        private static IEnumerable<INode> CreateChildren(IExpressionEngine e, IEnumerator<INode> parameters)
        {
            if (!parameters.MoveNext()) throw new SyntaxError("Invalid input: Expected Time Series type.");
            INode ts = parameters.Current;
            INode period1 = null;
            INode period2 = null;
            INode period3 = null;
            if (!parameters.MoveNext()) return CreateMANodes(e, ts, period1, period2, period3);
            period1 = parameters.Current;
            if (!parameters.MoveNext()) return CreateMANodes(e, ts, period1, period2, period3);
            period2 = parameters.Current;
            if (!parameters.MoveNext()) return CreateMANodes(e, ts, period1, period2, period3);
            period3 = parameters.Current;
            if (parameters.MoveNext()) throw new SyntaxError("Parameter count mismatch.");
            return CreateMANodes(e, ts, period1, period2, period3);
        }

        /// <summary>
        /// The first average takes the original series node and the other two take clones. As an
        /// iterator, it builds nodes only when enumerated, which ToArray in CreateRoot forces.
        /// </summary>
        private static IEnumerable<INode> CreateMANodes(IExpressionEngine e, INode ts, INode period1, INode period2, INode period3)
        {
            yield return MovingAverage.Invoke(e, ts, period1 ?? Constant.Invoke(new Integer(DEFAULT_PERIOD_1)));
            yield return MovingAverage.Invoke(e, ts.Clone(), period2 ?? Constant.Invoke(new Integer(DEFAULT_PERIOD_2)));
            yield return MovingAverage.Invoke(e, ts.Clone(), period3 ?? Constant.Invoke(new Integer(DEFAULT_PERIOD_3)));
        }
    }

    /// <summary>
    /// Triple-smoothed exponential average (default period 9), whose column Calculate turns into
    /// percentage changes between neighbouring numeric entries.
    /// </summary>
    internal class TRIX : Study
    {
        public const string ID = "TRIX";
        public override string Name => ID;

        public TRIX(ExpressionEngine engine)
            : base(engine)
        {
        }

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
        {
            return Function.Invoke(eng, ID, parameters);
        }

        protected override int GetPeriod(IList<IParameter> parameters)
        {
            return -1;
        }

        protected override INode CreateRoot(string creationString, IList<INode> children)
        {
            IEnumerator<INode> parameters = children.GetEnumerator();
            if (!parameters.MoveNext()) throw new SyntaxError("Invalid input: Expected Time Series type.");
            INode ts = parameters.Current;
            INode period = null;
            if (parameters.MoveNext()) period = parameters.Current;
            if (parameters.MoveNext()) throw new SyntaxError("Parameter count mismatch.");
            return base.CreateRoot(creationString, new INode[]{
                CreateNode(Engine, ts, period)
            });
        }

        private static INode CreateNode(IExpressionEngine e, INode ts, INode period)
        {
            if (period == null)
                period = Constant.Invoke(new Integer(9));

            // ema1 and ema2 each feed only the next average, so unlike in TEMA they are not
            // cloned; only the period node is reused.
            INode ema1 = ExponentialMovingAverage.Invoke(e, ts, period);
            INode ema2 = ExponentialMovingAverage.Invoke(e, ema1, period.Clone());
            return ExponentialMovingAverage.Invoke(e, ema2, period.Clone());
        }

        protected override TimeSeriesColumnParameter Calculate(TimeSeriesColumnParameter ts, int period, IList<IParameter> parameters)
        {
            // Results are written into the object returned by ts.Clone(), not through ts.
            TimeSeriesColumnParameter result = ts.Clone();

            int c = result.TotalCount();
            double prevVal = 0;
            // The first pass walks down from the highest index to the last numeric entry. It keeps
            // that value as the base and replaces the entry with NULL, since no higher-indexed
            // value exists to compare it with.
            while (c > 0)
            {
                c--;
                double d = 0;
                if (result.Get(c).Value?.TryGetDoubleValue(out d) == true)
                {
                    prevVal = d;
                    result.Set(c, NULL.Instance);
                    break;
                }
            }

            // The second pass continues from where the first stopped. Non-numeric entries are
            // skipped and leave prevVal unchanged.
            while (c > 0)
            {
                c--;
                double d = 0;
                if (result.Get(c).Value?.TryGetDoubleValue(out d) == true)
                {
                    // Each entry becomes its change relative to the next higher-indexed numeric
                    // value: 100, 110 and 121 at indexes 0–2 become −9.09, −9.09 and NULL. A
                    // prevVal of 0 makes the double division give infinity or NaN instead of
                    // throwing.
                    double v = (d - prevVal) / prevVal * 100;
                    result.Set(c, new Double(v));
                    prevVal = d;
                }
            }

            // An empty column, or one with no numeric entry, comes back with its values unchanged.
            return result;
        }
    }
}
