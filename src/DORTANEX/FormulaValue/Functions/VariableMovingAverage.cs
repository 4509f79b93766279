/*
 * Builds a study from three moving averages of one time-series input, each with its own period
 * (default 9) and averaging type. CreateRoot hands the arguments to CreateMANodes, which reads
 * them in up to three groups. For each group, CreateMANode creates one MovingAverage,
 * RollingMovingAverage or ExponentialMovingAverage child, and any type names that were given are
 * then appended as string constants, so the root gets three to six children.
 */
using DORTANEX.FormulaValue.Functions.Common;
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
    internal class VariableMovingAverage : CompositeStudy
    {
        /// <summary>
        /// Names accepted, ignoring case, as averaging types; Simple is also used for a missing or
        /// unrecognised type.
        /// </summary>
        public enum MAType
        {
            Simple = 0,
            Rolling = 1,
            Exponential = 2
        }

        public const string ID = "VMA";
        /// <summary>
        /// Holds the name of the Simple member, matching the fallback in CreateMANode.
        /// </summary>
        public static string DEFAULT_MA_TYPE = MAType.Simple.ToString();

        #region Constructors

        public VariableMovingAverage(ExpressionEngine engine) : base(engine)
        { }

        #endregion Constructors

        #region Properties

        public override string Name => ID;

        #endregion Properties

        #region Public Methods

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
        {
            return Function.Invoke(eng, ID, parameters);
        }

        #endregion Public Methods

        #region Protected Methods

        protected override INode CreateRoot(string creationString, IList<INode> parameters)
        {
            return base.CreateRoot(creationString, CreateMANodes(Engine, parameters.GetEnumerator()).ToArray());
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Reads the required time-series argument, then up to three groups, each being an Integer
        /// period optionally followed by a String type, or a String type alone. An Integer not
        /// followed by a String leaves the current argument for the next group, so (ts, 5, 10) sets
        /// period1 to 5 and period2 to 10. Any other type in a group throws, as does a further
        /// argument after the third group ends with a type string.
        /// </summary>
        private static IEnumerable<INode> CreateMANodes(IExpressionEngine e, IEnumerator<INode> parameters)
        {
            if (!parameters.MoveNext())
            {
                throw new SyntaxError("Invalid input: Expected Time Series type.");
            }
            INode period1 = null, period2 = null, period3 = null;
            string type1 = null, type2 = null, type3 = null;
            var ts = parameters.Current;
            if (!parameters.MoveNext())
            {
                return CreateMANodes(e, ts, period1, type1, period2, type2, period3, type3);
            }
            // First: is number? string?
            if (parameters.Current.GetValue().TryCast(out Integer _))
            {
                period1 = parameters.Current;
                if (!parameters.MoveNext())
                {
                    return CreateMANodes(e, ts, period1, type1, period2, type2, period3, type3);
                }
                if (parameters.Current.GetValue().TryCast(out global::ExpressionEngine.Parameters.String text1))
                {
                    // The string's text is copied out and its node disposed; the other overload
                    // later yields a new constant carrying the same text.
                    type1 = (string)text1;
                    ((IDisposable)parameters.Current).Dispose();
                    if (!parameters.MoveNext())
                    {
                        return CreateMANodes(e, ts, period1, type1, period2, type2, period3, type3);
                    }
                }
            }
            else if (parameters.Current.GetValue().TryCast(out global::ExpressionEngine.Parameters.String text1))
            {
                type1 = (string)text1;
                ((IDisposable)parameters.Current).Dispose();
                if (!parameters.MoveNext())
                {
                    return CreateMANodes(e, ts, period1, type1, period2, type2, period3, type3);
                }
            }
            else
            {
                throw new SyntaxError("Invalid input: Expected Integer or String type.");
            }
            // 2ND: is number? string?
            if (parameters.Current.GetValue().TryCast(out Integer _))
            {
                period2 = parameters.Current;
                if (!parameters.MoveNext())
                {
                    return CreateMANodes(e, ts, period1, type1, period2, type2, period3, type3);
                }
                if (parameters.Current.GetValue().TryCast(out global::ExpressionEngine.Parameters.String text2))
                {
                    type2 = (string)text2;
                    ((IDisposable)parameters.Current).Dispose();
                    if (!parameters.MoveNext())
                    {
                        return CreateMANodes(e, ts, period1, type1, period2, type2, period3, type3);
                    }
                }
            }
            else if (parameters.Current.GetValue().TryCast(out global::ExpressionEngine.Parameters.String text2))
            {
                type2 = (string)text2;
                ((IDisposable)parameters.Current).Dispose();
                if (!parameters.MoveNext())
                {
                    return CreateMANodes(e, ts, period1, type1, period2, type2, period3, type3);
                }
            }
            else
            {
                throw new SyntaxError("Invalid input: Expected Integer or String type.");
            }
            // 3rd: is number? string?
            if (parameters.Current.GetValue().TryCast(out Integer _))
            {
                period3 = parameters.Current;
                if (!parameters.MoveNext())
                {
                    return CreateMANodes(e, ts, period1, type1, period2, type2, period3, type3);
                }
                if (parameters.Current.GetValue().TryCast(out global::ExpressionEngine.Parameters.String text3))
                {
                    type3 = (string)text3;
                    ((IDisposable)parameters.Current).Dispose();
                }
            }
            else if (parameters.Current.GetValue().TryCast(out global::ExpressionEngine.Parameters.String text3))
            {
                type3 = (string)text3;
                ((IDisposable)parameters.Current).Dispose();
            }
            else
            {
                // The first and second groups reject other types with SyntaxError, while this
                // third group throws ArgumentEEException.
                throw new ArgumentEEException("Invalid input: Expected Integer or String type.");
            }

            if (parameters.MoveNext())
            {
                throw new SyntaxError("Parameter count mismatch.");
            }

            return CreateMANodes(e, ts, period1, type1, period2, type2, period3, type3);
        }

        /// <summary>
        /// Each missing period defaults to 9; the first average takes the original series node and
        /// the other two take clones. Type strings follow only for groups that gave one, so (ts, 5,
        /// "exponential") yields three averages and one string.
        /// </summary>
        private static IEnumerable<INode> CreateMANodes(IExpressionEngine e, INode ts,
                                                        INode period1, string type1,
                                                        INode period2, string type2,
                                                        INode period3, string type3)
        {
            yield return CreateMANode(e, ts, period1 ?? Constant.Invoke((global::ExpressionEngine.Parameters.Integer)9), type1);
            yield return CreateMANode(e, ts.Clone(), period2 ?? Constant.Invoke((global::ExpressionEngine.Parameters.Integer)9), type2);
            yield return CreateMANode(e, ts.Clone(), period3 ?? Constant.Invoke((global::ExpressionEngine.Parameters.Integer)9), type3);

            if (type1 != null)
            {
                yield return Constant.Invoke((global::ExpressionEngine.Parameters.String)type1);
            }
            if (type2 != null)
            {
                yield return Constant.Invoke((global::ExpressionEngine.Parameters.String)type2);
            }
            if (type3 != null)
            {
                yield return Constant.Invoke((global::ExpressionEngine.Parameters.String)type3);
            }
        }

        /// <summary>
        /// Type matching ignores case, and a null or unknown type falls back to a simple
        /// MovingAverage. Enum.TryParse also accepts numeric text, so "2" gives Exponential, while
        /// a number outside the three members parses but matches no case and also falls back.
        /// </summary>
        private static INode CreateMANode(IExpressionEngine e, INode ts, INode period, string type)
        {
            if (Enum.TryParse(type, true, out MAType maType))
            {
                switch (maType)
                {
                    case MAType.Simple://default
                        return MovingAverage.Invoke(e, ts, period);

                    case MAType.Rolling:
                        return RollingMovingAverage.Invoke(e, ts, period);

                    case MAType.Exponential:
                        return ExponentialMovingAverage.Invoke(e, ts, period);
                }
            }
            return MovingAverage.Invoke(e, ts, period);
        }

        #endregion Private Methods
    }
}
