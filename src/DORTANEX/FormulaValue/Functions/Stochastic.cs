/*
 * Builds the fast stochastic study as an expression tree. Argument values are evaluated, a
 * trailing Integer is split off as id, and the rest is parsed by position into a symbol, field
 * names, periods and one moving-average type. K is the unsmoothed ratio of last price within the
 * highest-high/lowest-low range, and D averages K. Both go to the CompositeStudy base, and
 * Calculate wraps the columns in a StochasticOutputParameter.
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
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Function = DORTANEX.FormulaValue.Functions.Common.Function;
    using String = global::ExpressionEngine.Parameters.String;
    using Double = global::ExpressionEngine.Parameters.Double;
    using ExpressionEngine = DORTANEX.FormulaValue.ExpressionEngine;

    internal class Stochastic : CompositeStudy
    {
        public enum MAType { MA, RMA, EMA }

        public const string ID = "STO";
        public const string DEFAULT_HIGH_FIELD = "High";
        public const string DEFAULT_LOW_FIELD = "Low";
        public const string DEFAULT_LAST_FIELD = "Last";
        public static string DEFAULT_MA_TYPE = MAType.MA.ToString();
        public const int DEFAULT_DPERIOD = 9;

        public override string Name => ID;

        protected override bool OnlyFirstParamAsTimeSeries => false;

        public Stochastic(ExpressionEngine engine) : base(engine) { }

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
        {
            return Function.Invoke(eng, ID, parameters);
        }

        protected override INode CreateRoot(string creationString, IList<INode> parameters)
        {
            // Each child node is evaluated and disposed immediately, so only the values are
            // parsed.
            var ps = parameters.Select(it => { using (it) { return it.GetValue(); } }).ToArray();
            IParameter id = null;
            Integer x = null;
            // A last value that is an Integer is always taken as id. Otherwise id is
            // NULL.Instance.
            if (ps?.LastOrDefault()?.TryCast(out x) ?? false)
            {
                id = x;
            }
            else
            {
                id = NULL.Instance;
            }
            // ToArray makes the lazy builder run now, so parse errors surface in CreateRoot.
            // TakeWhile stops at the first value for which it != id is false.
            return base.CreateRoot(creationString,
                       CreateNodes(Engine,
                       ps.TakeWhile(it => it != id).GetEnumerator(),
                       id).ToArray());
        }

        /// <summary>
        /// Reads the values in this order: a required String symbol, up to three Strings (last, low
        /// and high field), an Integer period, an Integer D period, and a closing String average
        /// type. For example, ("AAA", 14, 3, "EMA") gives period 14, D period 3 and EMA.
        /// </summary>
        private static IEnumerable<INode> CreateNodes(IExpressionEngine e,
                                                      IEnumerator<IParameter> parameters,
                                                      IParameter id)
        {
            // No values, or a first value that is not a String, raises SyntaxError.
            if (!parameters.MoveNext()
                || !parameters.Current.TryCast(out String symbol))
            {
                throw new SyntaxError("Invalid input: Expected String type.");
            }

            String highField = null;
            String lowField = null;
            String lastField = null;
            Integer period = null;
            Integer dPeriod = null;
            String maType = null;
            // Each time no value remains, the method returns with what it has, so the rest keeps
            // null and takes its default.
            if (!parameters.MoveNext())
            {
                return CreateNodes(e, symbol, highField, lowField,
                                          lastField, period, dPeriod, maType, id);
            }
            // Strings after the symbol fill the last, low and high fields in that order, so
            // ("AAA", "Close") sets only the last field.
            if (parameters.Current.TryCast(out String lastFieldName))
            {
                lastField = lastFieldName;
                if (!parameters.MoveNext())
                {
                    return CreateNodes(e, symbol, highField, lowField,
                                              lastField, period, dPeriod, maType, id);
                }
                if (parameters.Current.TryCast(out String lowFieldName))
                {
                    lowField = lowFieldName;
                    if (!parameters.MoveNext())
                    {
                        return CreateNodes(e, symbol, highField, lowField,
                                              lastField, period, dPeriod, maType, id);
                    }
                    if (parameters.Current.TryCast(out String highFieldName))
                    {
                        highField = highFieldName;
                        if (!parameters.MoveNext())
                        {
                            return CreateNodes(e, symbol, highField, lowField,
                                                      lastField, period, dPeriod, maType, id);
                        }
                    }
                }
            }
            if (parameters.Current.TryCast(out Integer periodValue))
            {
                period = periodValue;
                if (!parameters.MoveNext())
                {
                    return CreateNodes(e, symbol, highField, lowField,
                                              lastField, period, dPeriod, maType, id);
                }
                // A D period is read only directly after period, so a single Integer after the
                // fields always becomes period.
                if (parameters.Current.TryCast(out Integer dPeriodValue))
                {
                    dPeriod = dPeriodValue;
                    if (!parameters.MoveNext())
                    {
                        return CreateNodes(e, symbol, highField, lowField,
                                                  lastField, period, dPeriod, maType, id);
                    }
                }
            }

            // Any value left over must be a String and is the average type, so ("AAA", 14, "EMA")
            // keeps the default D period of 9. A non-String raises ArgumentEEException, and a
            // value after it raises SyntaxError.
            if (!parameters.Current.TryCast(out String maTypeName))
            {
                throw new ArgumentEEException("Parameter type mismatch. Expected String type.");
            }
            maType = maTypeName;
            if (parameters.MoveNext())
            {
                throw new SyntaxError("Parameter count mismatch.");
            }

            return CreateNodes(e, symbol, highField, lowField,
                                      lastField, period, dPeriod, maType, id);
        }

        /// <summary>
        /// This is an iterator, so nothing is built until it is enumerated. Period serves as both
        /// the high and the low lookback, defaulting to 9.
        /// </summary>
        private static IEnumerable<INode> CreateNodes(IExpressionEngine e,
                                                      String symbol,
                                                      String highField,
                                                      String lowField,
                                                      String lastField,
                                                      Integer period,
                                                      Integer dPeriod,
                                                      String maType,
                                                      IParameter id)
        {
            var timeSeriesLast = CreateTSNode(e, symbol, lastField ?? DEFAULT_LAST_FIELD, id);
            var hhllNode = CreateHHLLNode(e, symbol,
                                                  highField ?? DEFAULT_HIGH_FIELD,
                                                  lowField ?? DEFAULT_LOW_FIELD,
                                                  period ?? DEFAULT_DPERIOD,
                                                  period ?? DEFAULT_DPERIOD,
                                                  id);
            // Element 0 is read as the high and element 1 as the low. Each later use of a node
            // takes a Clone.
            var highNode = ElementAt.Invoke(e, hhllNode, Constant.Invoke((Integer)0));
            var lowNode = ElementAt.Invoke(e, hhllNode.Clone(), Constant.Invoke((Integer)1));
            // Computes (last - low) / (high - low), with 0.01 passed as a third argument to Div.
            var xNode = Div.Invoke(e, Sub.Invoke(e, timeSeriesLast, lowNode),
                                                         Sub.Invoke(e, highNode, lowNode.Clone()),
                                                         Constant.Invoke((Double)0.01));

            // K is the raw ratio with no smoothing, unlike the slow study. D averages a clone of K
            // over the D period.
            var kNode = xNode;
            var dNode = CreateMANode(e, kNode.Clone(), Constant.Invoke(dPeriod ?? DEFAULT_DPERIOD), (string)maType);

            yield return kNode;
            yield return dNode;
            // A Constant for the type is added only when one was given, so two or three nodes
            // result.
            if (maType != null) yield return Constant.Invoke(maType);
        }

        private static INode CreateTSNode(IExpressionEngine e,
                                 String symbol,
                                 String field,
                                 IParameter id)
        {
            // The series name is made by Add over the symbol, "." and the field, e.g. AAA, . and
            // Last.
            var timeSeriesSymbol = Add.Invoke(e, Constant.Invoke(symbol),
                                                 Constant.Invoke((String)"."),
                                                 Constant.Invoke(field));
            return Common.TimeSeries.Invoke(e, timeSeriesSymbol, Constant.Invoke(id));
        }

        private static INode CreateHHLLNode(IExpressionEngine e,
                                            String symbol,
                                            String highField,
                                            String lowField,
                                            Integer highPeriod,
                                            Integer lowPeriod,
                                            IParameter id)
        {
            return HighestHighLowestLow.Invoke(e, Constant.Invoke(symbol),
                                                             Constant.Invoke(highField),
                                                             Constant.Invoke(lowField),
                                                             Constant.Invoke(highPeriod),
                                                             Constant.Invoke(lowPeriod),
                                                             Constant.Invoke(id));
        }

        private static INode CreateMANode(IExpressionEngine e, INode ts, INode period, string type)
        {
            // The match ignores case and accepts numeric strings such as "1" for RMA. Null or an
            // unknown name falls back to MovingAverage.
            if(Enum.TryParse(type, true, out MAType t)){
                switch (t)
                {
                    case MAType.RMA: return RollingMovingAverage.Invoke(e, ts, period);
                    case MAType.EMA: return ExponentialMovingAverage.Invoke(e, ts, period);            
                }
            }
            return MovingAverage.Invoke(e, ts, period);
        }

        protected override IParameter Calculate(IEnumerable<TimeSeriesColumnParameter> parameters)
        {
            // Uses the same output type as the slow study.
            return new StochasticOutputParameter(parameters);
        }
    }
}
