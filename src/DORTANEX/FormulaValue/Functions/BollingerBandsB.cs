/*
 * Computes the Bollinger %B series. CreateRoot reads up to four positional parameters (series,
 * period, multiplier and moving-average type) and fills missing trailing ones with defaults. The
 * virtual CreateNodes then builds the band nodes, which subclasses can replace, and the result
 * goes to the composite-study base.
 */
using DORTANEX.FormulaValue.Functions.Common;
using DORTANEX.FormulaValue.Parameters;
using ExpressionEngine;
using ExpressionEngine.Exceptions;
using ExpressionEngine.Functions;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;
using System;
using System.Collections.Generic;
using System.Linq;
using Function = DORTANEX.FormulaValue.Functions.Common.Function;

namespace DORTANEX.FormulaValue.Functions
{
    internal class BollingerBandsB : CompositeStudy
    {
        public const string ID = "PCNTB";

        public const int DEFAULT_STANDARD_DEVIATION_PERIOD = 20;
        public const int DEFAULT_STANDARD_DEVIATION_MULTIPLIER = 2;

        public enum MAType { Simple, Rolling, Exponential }
        /// <summary>
        /// This is the type name used when none is given; CreateMANode parses it
        /// case-insensitively.
        /// </summary>
        public static string DEFAULT_MA_TYPE = MAType.Simple.ToString();

        public override string Name => ID;

        /// <summary>
        /// The period default for this study and its subclasses, equal to the standard-deviation
        /// default.
        /// </summary>
        protected override int DefaultPeriod => DEFAULT_STANDARD_DEVIATION_PERIOD;

        public BollingerBandsB(ExpressionEngine engine) : base(engine)
        {}

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
            => Function.Invoke(eng, ID, parameters);

        protected override INode CreateRoot(string creationString, IList<INode> parameters)
            => base.CreateRoot(creationString, CreateNodes(Engine, parameters.GetEnumerator()).ToArray());

        /// <summary>
        /// Walks the parameters with a single enumerator. An empty list throws SyntaxError, and a
        /// fifth parameter throws a count mismatch.
        /// </summary>
        private IEnumerable<INode> CreateNodes(IExpressionEngine e, IEnumerator<INode> parameters)
        {
            if (!parameters.MoveNext())
                throw new SyntaxError("Invalid input: Expected Time Series type.");

            var ts = parameters.Current;

            if (!parameters.MoveNext())
            {
                return CreateNodes(e, ts,
                    Constant.Invoke((Integer)DEFAULT_STANDARD_DEVIATION_PERIOD),
                    Constant.Invoke((Integer)DEFAULT_STANDARD_DEVIATION_MULTIPLIER),
                    DEFAULT_MA_TYPE
                );
            }
            var period = parameters.Current;

            if (!parameters.MoveNext())
            {
                return CreateNodes(e, ts,
                    period,
                    Constant.Invoke((Integer)DEFAULT_STANDARD_DEVIATION_MULTIPLIER),
                    DEFAULT_MA_TYPE
                );
            }
            var mul = parameters.Current;

            if (!parameters.MoveNext())
            {
                return CreateNodes(e, ts, period, mul, DEFAULT_MA_TYPE);
            }
            var maType = parameters.Current;

            if (parameters.MoveNext())
                throw new SyntaxError("Parameter count mismatch.");

            // The type node is read for its name and also appended after the built nodes, so the
            // base receives it as an extra node. A null value falls back to the simple average.
            return CreateNodes(e, ts, period, mul, maType.GetValue()?.ToString()).Append(maType);
        }

        protected virtual IEnumerable<INode> CreateNodes(IExpressionEngine e, INode ts, INode standardDeviationPeriod, INode standardDeviationMultiplier, string movingAverageType)
        {
            var ma = CreateMANode(e, ts, standardDeviationPeriod, movingAverageType);
            var sd = Mul.Invoke(e, MovingStandardDeviation.Invoke(e, ts.Clone(), standardDeviationPeriod.Clone()), standardDeviationMultiplier);
            var up = Add.Invoke(e, ma, sd);
            var dn = Sub.Invoke(e, ma.Clone(), sd.Clone());
            // %B = (ts - dn) / (up - dn). For example, ts 110, up 120 and dn 100 give 10 / 20 =
            // 0.5, so 0 is the lower band and 1 the upper.
            var pcntv = Div.Invoke(e, Sub.Invoke(e, ts.Clone(), dn), Sub.Invoke(e, up, dn.Clone()));

            yield return pcntv;
        }

        /// <summary>
        /// Rolling and Exponential select their own averages; Simple, an unknown name or null falls
        /// through to MovingAverage.
        /// </summary>
        protected static INode CreateMANode(IExpressionEngine e, INode ts, INode period, string type)
        {
            if (Enum.TryParse<MAType>(type, true, out var t))
            {
                switch (t)
                {
                    case MAType.Rolling: return RollingMovingAverage.Invoke(e, ts, period);
                    case MAType.Exponential: return ExponentialMovingAverage.Invoke(e, ts, period);
                }
            }
            return MovingAverage.Invoke(e, ts, period);
        }
    }
}
