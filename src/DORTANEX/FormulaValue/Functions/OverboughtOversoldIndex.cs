/*
 * Builds the expression tree behind the OBOS study. The caller's arguments are reduced to constant
 * values, and an optional trailing Integer is split off as an id. The rest is parsed as a symbol,
 * up to three field names and a period, then assembled from time-series, highest-high/lowest-low,
 * element-access, subtraction and division nodes into one root for the base study. Missing fields
 * fall back to Last, High and Low, and a missing period falls back to 9.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using ExpressionEngine;
using ExpressionEngine.Exceptions;
using ExpressionEngine.Functions;
using ExpressionEngine.Parameters;
using ExpressionEngine.Interfaces;



using DORTANEX.FormulaValue.Functions.Common;

using String = ExpressionEngine.Parameters.String;
using Double = ExpressionEngine.Parameters.Double;
using Function = DORTANEX.FormulaValue.Functions.Common.Function;

namespace DORTANEX.FormulaValue.Functions
{
    /// <summary>
    /// Function calculates the Overbought Oversold Index given the symbol, period and optionally the fieldnames for
    /// last, high and low fields. 
    /// Formula: ((closeperiod - lowestperiod)/(highestperiod -lowestperiod))*100
    /// </summary>
    /// <example>OBOS(symbol,dPeriod ) </example>
    /// <example>OBOS(symbol, lastField, highField, lowField, dPeriod) </example>
    /// <example>OBOS(symbol, lastField, highField, lowField, dPeriod, id) </example>
    /// <example>OBOS(symbol, dPeriod, id)</example>
    /// <returns>Double representing the Overbought Oversold Index value.</returns>
    internal class OverboughtOversoldIndex : CompositeStudy
    {
        public const string ID = "OBOS";
        public const string DEFAULT_HIGH_FIELD = "High";
        public const string DEFAULT_LOW_FIELD = "Low";
        public const string DEFAULT_LAST_FIELD = "Last";
        /// <summary>
        /// When no period is given, this lookback is used for both the highest-high and the
        /// lowest-low window.
        /// </summary>
        public const int DEFAULT_DPERIOD = 9;

        public override string Name { get { return ID; } }

        protected override bool OnlyFirstParamAsTimeSeries { get { return false; } }

        public OverboughtOversoldIndex(ExpressionEngine engine) : base(engine) { }

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
        {
            return Function.Invoke(eng, ID, parameters);
        }

        protected override INode CreateRoot(string creationString, IList<INode> parameters)
        {
            // Each incoming node is evaluated and disposed inside the lambda, so everything built
            // afterwards uses only constant values, never the original nodes.
            IParameter[] p = parameters.Select(it => { using (INode n = it) return n.GetValue(); }).ToArray();
            IParameter id = null;
            Integer num;
            // A trailing Integer becomes the id; for example OBOS("IBM", "Last", "High", "Low",
            // 14, 3) yields id 3. Otherwise id is NULL.Instance.
            if (p != null && p.LastOrDefault().TryCast(out num))
                id = num;
            else
                id = NULL.Instance;
            // TakeWhile ends the sequence at the first element identical to the id object, so the
            // id is not parsed again as a period.
            return base.CreateRoot(creationString, new INode[] { CreateNode(Engine, p.TakeWhile(it => it != id).GetEnumerator(), id) });
        }

        /// <summary>
        /// The first value must be the symbol String. Up to three Strings follow as last, high and
        /// low fields, then an Integer period. For example ("IBM", "Close", 14) gives lastField
        /// "Close", and 14 falls through the high-field check to become the period.
        /// </summary>
        private static INode CreateNode(IExpressionEngine e, IEnumerator<IParameter> parameters, IParameter id)
        {
            String s;
            if (!parameters.MoveNext() || !parameters.Current.TryCast(out s))
                throw new SyntaxError($"Invalid input: Expected {typeof(String).Name} type.");

            String lastField = null;
            String highField = null;
            String lowField = null;
            Integer period = null;

            if (!parameters.MoveNext())
                return CreateNode(e, s, lastField, highField, lowField, period, id);

            if (parameters.Current.TryCast(out lastField))
            {
                if (!parameters.MoveNext())
                    return CreateNode(e, s, lastField, highField, lowField, period, id);

                if (parameters.Current.TryCast(out highField))
                {
                    if (!parameters.MoveNext())
                        return CreateNode(e, s, lastField, highField, lowField, period, id);

                    if (parameters.Current.TryCast(out lowField) && !parameters.MoveNext())
                        return CreateNode(e, s, lastField, highField, lowField, period, id);
                }
            }

            // Here Current is the first non-String after the symbol or the value after a third
            // String, and it must be the period.
            if (!parameters.Current.TryCast(out period))
                throw new ArgumentEEException("Parameter type mismatch. Expected Integer type.", (Exception)null);
            // Nothing may follow the period.
            if (parameters.MoveNext())
                throw new SyntaxError("Parameter count mismatch.");
            return CreateNode(e, s, lastField, highField, lowField, period, id);
        }

        private static INode CreateNode(IExpressionEngine e, String symbol, String lastField, String highField, String lowField, Integer period, IParameter id)
        {
            // 100 * (ts - ll)/(hh-ll)
            INode ts = CreateTSNode(e, symbol, lastField ?? (String)DEFAULT_LAST_FIELD, id);
            // One period drives both lookbacks, so the high and low windows always match.
            INode hhll = CreateHHLLNode(e, symbol, highField ?? (String)DEFAULT_HIGH_FIELD, lowField ?? (String)DEFAULT_LOW_FIELD, period ?? (Integer)DEFAULT_DPERIOD, period ?? (Integer)DEFAULT_DPERIOD, id);
            // The highest-high/lowest-low node yields the highest high at index 0 and the lowest
            // low at index 1.
            INode hh = ElementAt.Invoke(e, hhll, Constant.Invoke((Integer)0));
            // The node is cloned rather than reused, so each position in the tree holds its own
            // instance; the same applies to ll at the next line.
            INode ll = ElementAt.Invoke(e, hhll.Clone(), Constant.Invoke((Integer)1));
            // Dividing the ratio by 0.01 scales it by 100. For example, close 15, low 10 and high
            // 20 give 5/10/0.01 = 50.
            return Div.Invoke(e, Sub.Invoke(e, ts, ll), Sub.Invoke(e, hh, ll.Clone()), Constant.Invoke((Double)0.01));
        }

        private static INode CreateTSNode(IExpressionEngine e, String symbol, String field, IParameter id)
        {
            // The series key is formed as symbol, a dot, then field, as in "IBM.Last".
            INode key = Add.Invoke(e, Constant.Invoke(symbol), Constant.Invoke((String)"."), Constant.Invoke(field));
            return Common.TimeSeries.Invoke(e, key, Constant.Invoke(id));
        }

        private static INode CreateHHLLNode(IExpressionEngine e, String symbol, String highField, String lowField, Integer highPeriod, Integer lowPeriod, IParameter id)
        {
            return HighestHighLowestLow.Invoke(e, Constant.Invoke(symbol), Constant.Invoke(highField), Constant.Invoke(lowField), Constant.Invoke(highPeriod), Constant.Invoke(lowPeriod), Constant.Invoke(id));
        }
    }
}
