/*
 * Builds the slow stochastic study as an expression tree. Argument values are evaluated, a
 * trailing Integer is split off as id, and the rest is parsed by position into a symbol, field
 * names, periods and moving-average types. With defaults filled in, these values become a ratio
 * node built from the last-price series and the highest-high/lowest-low node. That ratio is
 * smoothed once into K and again into D, and those nodes go to the CompositeStudy base as
 * children. Calculate wraps the resulting columns in a StochasticOutputParameter.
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

    internal class SlowStohastic : CompositeStudy
    {
        /// <summary>
        /// Kinds of moving average chosen by CreateMANode. Names match without regard to case, and
        /// anything else falls back to MA.
        /// </summary>
        public enum MAType { MA, RMA, EMA }

        public const string ID = "SSTO";
        public const string DEFAULT_HIGH_FIELD = "High";
        public const string DEFAULT_LOW_FIELD = "Low";
        public const string DEFAULT_LAST_FIELD = "Last";
        public static string DEFAULT_KMA_TYPE = MAType.MA.ToString();
        public static string DEFAULT_DMA_TYPE = MAType.MA.ToString();
        /// <summary>
        /// Used both for the highest-high/lowest-low window and for the K smoothing when no period
        /// is given.
        /// </summary>
        public const int DEFAULT_KPERIOD = 9;
        public const int DEFAULT_DPERIOD = 9;

        public override string Name => ID;

        protected override bool OnlyFirstParamAsTimeSeries => false;

        public SlowStohastic(ExpressionEngine engine) : base(engine) { }

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
        {
            return Function.Invoke(eng, ID, parameters);
        }

        protected override INode CreateRoot(string creationString, IList<INode> parameters)
        {
            // Each child node is evaluated and disposed right away, so only the IParameter values
            // are used from here on.
            var ps = parameters.Select(it => { using (it) { return it.GetValue(); } }).ToArray();
            IParameter id = null;
            Integer x = null;
            // Whenever the last value is an Integer, it becomes id rather than a period. Otherwise
            // id is NULL.Instance.
            if (ps?.LastOrDefault()?.TryCast(out x) ?? false)
            {
                id = x;
            }
            else
            {
                id = NULL.Instance;
            }
            // TakeWhile passes on the values up to the first one for which it != id is false.
            // ToArray makes the lazy node builder run here, so its parse errors surface inside
            // CreateRoot.
            return base.CreateRoot(creationString,
                       CreateNodes(Engine,
                       ps.TakeWhile(it => it != id).GetEnumerator(),
                       id).ToArray());
        }

        /// <summary>
        /// Reads the values in this order: a required String symbol, up to three Strings (last, low
        /// and high field), an Integer period, an Integer K period with an optional String K type,
        /// an Integer D period, and a closing String D type. Optional groups can be skipped. For
        /// example, ("AAA", 14, 3, "EMA", 5, "RMA") gives period 14, K period 3 with EMA, and D
        /// period 5 with RMA.
        /// </summary>
        private static IEnumerable<INode> CreateNodes(IExpressionEngine e,
                                                      IEnumerator<IParameter> parameters,
                                                      IParameter id)
        {
            // The symbol is mandatory. No values, or a first value that is not a String, raises
            // SyntaxError.
            if (!parameters.MoveNext()
                || !parameters.Current.TryCast(out String symbol))
            {
                throw new SyntaxError("Invalid input: Expected String type.");
            }

            String highField = null;
            String lowField = null;
            String lastField = null;
            Integer period = null;
            Integer kPeriod = null;
            String kmaType = null;
            Integer dPeriod = null;
            String dmaType = null;
            // Each time no value remains, the method returns at once, so later arguments keep null
            // and take their defaults.
            if (!parameters.MoveNext())
            {
                return CreateNodes(e, symbol, highField, lowField,
                                          lastField, period, kPeriod,
                                          kmaType, dPeriod, dmaType, id);
            }
            // Strings after the symbol fill the last, low and high fields in that order, so
            // ("AAA", "Close", "Lo") sets only the last and low fields.
            if (parameters.Current.TryCast(out String lastFieldName))
            {
                lastField = lastFieldName;
                if (!parameters.MoveNext())
                {
                    return CreateNodes(e, symbol, highField, lowField,
                                              lastField, period, kPeriod,
                                              kmaType, dPeriod, dmaType, id);
                }
                if (parameters.Current.TryCast(out String lowFieldName))
                {
                    lowField = lowFieldName;
                    if (!parameters.MoveNext())
                    {
                        return CreateNodes(e, symbol, highField, lowField,
                                              lastField, period, kPeriod,
                                              kmaType, dPeriod, dmaType, id);
                    }
                    if (parameters.Current.TryCast(out String highFieldName))
                    {
                        highField = highFieldName;
                        if (!parameters.MoveNext())
                        {
                            return CreateNodes(e, symbol, highField, lowField,
                                                      lastField, period, kPeriod,
                                                      kmaType, dPeriod, dmaType, id);
                        }
                    }
                }
            }
            // The first Integer after the strings always becomes period. Only the Integers after
            // it can set the K and D periods.
            if (parameters.Current.TryCast(out Integer periodValue))
            {
                period = periodValue;
                if (!parameters.MoveNext())
                {
                    return CreateNodes(e, symbol, highField, lowField,
                                              lastField, period, kPeriod,
                                              kmaType, dPeriod, dmaType, id);
                }
            }
            if (parameters.Current.TryCast(out Integer kPeriodValue))
            {
                kPeriod = kPeriodValue;
                if (!parameters.MoveNext())
                {
                    return CreateNodes(e, symbol, highField, lowField,
                                              lastField, period, kPeriod,
                                              kmaType, dPeriod, dmaType, id);
                }
                if (parameters.Current.TryCast(out String kmaTypeName))
                {
                    kmaType = kmaTypeName;
                    if (!parameters.MoveNext())
                    {
                        return CreateNodes(e, symbol, highField, lowField,
                                               lastField, period, kPeriod,
                                               kmaType, dPeriod, dmaType, id);
                    }
                }
            }
            if (parameters.Current.TryCast(out Integer dPeriodValue))
            {
                dPeriod = dPeriodValue;
                if (!parameters.MoveNext())
                {
                    return CreateNodes(e, symbol, highField, lowField,
                                               lastField, period, kPeriod,
                                               kmaType, dPeriod, dmaType, id);
                }
            }

            // Any value left over must be a String, and it is the D type. For example, ("AAA", 14,
            // "EMA") sets period 14 and only the D type. A non-String here raises
            // ArgumentEEException, and any value after it raises SyntaxError.
            if (!parameters.Current.TryCast(out String dmaTypeName))
            {
                throw new ArgumentEEException("Parameter type mismatch. Expected String type.");
            }
            dmaType = dmaTypeName;
            if (parameters.MoveNext())
            {
                throw new SyntaxError("Parameter count mismatch.");
            }

            return CreateNodes(e, symbol, highField, lowField,
                                      lastField, period, kPeriod,
                                      kmaType, dPeriod, dmaType, id);
        }

        /// <summary>
        /// This is an iterator, so its nodes are built only when enumerated. Period serves as both
        /// the high and the low lookback, defaulting to 9.
        /// </summary>
        private static IEnumerable<INode> CreateNodes(IExpressionEngine e,
                                                      String symbol,
                                                      String highField,
                                                      String lowField,
                                                      String lastField,
                                                      Integer period,
                                                      Integer kPeriod,
                                                      String kmaType,
                                                      Integer dPeriod,
                                                      String dmaType,
                                                      IParameter id)
        {
            var timeSeriesLast = CreateTSNode(e, symbol, lastField ?? DEFAULT_LAST_FIELD, id);
            var hhllNode = CreateHHLLNode(e, symbol,
                                                  highField ?? DEFAULT_HIGH_FIELD,
                                                  lowField ?? DEFAULT_LOW_FIELD,
                                                  period ?? DEFAULT_KPERIOD,
                                                  period ?? DEFAULT_KPERIOD,
                                                  id);
            // Element 0 is read as the high and element 1 as the low. Each later use of a node
            // takes a Clone instead of the same instance.
            var highNode = ElementAt.Invoke(e, hhllNode, Constant.Invoke((Integer)0));
            var lowNode = ElementAt.Invoke(e, hhllNode.Clone(), Constant.Invoke((Integer)1));

            // Computes (last - low) / (high - low), with 0.01 passed as a third argument to Div.
            var xNode = Div.Invoke(e, Sub.Invoke(e, timeSeriesLast, lowNode),
                                                         Sub.Invoke(e, highNode, lowNode.Clone()),
                                                         Constant.Invoke((Double)0.01));

            // D smooths a clone of K, not the raw ratio. Each period defaults to 9, and a null
            // type string selects MovingAverage.
            var kNode = CreateMANode(e, xNode, Constant.Invoke(kPeriod ?? DEFAULT_KPERIOD), (string)kmaType);
            var dNode = CreateMANode(e, kNode.Clone(), Constant.Invoke(dPeriod ?? DEFAULT_DPERIOD), (string)dmaType);

            // K and D always come first, followed by a Constant for each type that was given, so
            // two to four nodes result.
            yield return kNode;
            yield return dNode;
            if (kmaType != null) yield return Constant.Invoke(kmaType);
            if (dmaType != null) yield return Constant.Invoke(dmaType);
        }

        private static INode CreateTSNode(IExpressionEngine e,
                                 String symbol,
                                 String field,
                                 IParameter id)
        {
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
            // Enum.TryParse ignores case and also accepts numeric strings, so "ema" or "2" selects
            // EMA. Null, "MA" or an unknown name falls through to MovingAverage.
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
            return new StochasticOutputParameter(parameters);
        }
    }
}
