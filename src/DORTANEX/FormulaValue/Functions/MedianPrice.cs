/*
 * Builds the median-price study as an expression tree instead of computing it directly. The
 * arguments name a symbol, then optional high and low field names, then an optional trailing
 * integer id, and the result is (high + low) / 2 over two TimeSeries nodes. CreateRoot evaluates
 * the argument nodes to values and splits off the id. The enumerator-based CreateNode then checks
 * the remaining types and count and calls the typed CreateNode, which calls CreateTSNode once per
 * field.
 */
using ExpressionEngine.Functions;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;
using System;
using System.Collections.Generic;
using System.Linq;
using DORTANEX.FormulaValue.Functions.Common;
using DORTANEX.FormulaValue.Parameters;
using Function = DORTANEX.FormulaValue.Functions.Common.Function;

namespace DORTANEX.FormulaValue.Functions
{
    internal class MedianPrice : CompositeStudy
    {
        public override string Name { get { return ID; } }
        protected override bool OnlyFirstParamAsTimeSeries => false;

        public const string ID = "MP";

        /// <summary>
        /// Field names used when the caller gives none; giving only a high field still leaves the
        /// low side on Low.
        /// </summary>
        public const string DEFAULT_HIGH_FIELD = "High";
        public const string DEFAULT_LOW_FIELD = "Low";

        public MedianPrice(ExpressionEngine engine) : base(engine)
        {
        }

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
          => Function.Invoke(eng, ID, parameters);

        protected override INode CreateRoot(string creationString, IList<INode> parameters)
        {
            // Each argument node is evaluated once and disposed by the using declaration inside
            // the lambda, so only plain values travel on; ToArray runs all of this before the id
            // is looked for.
            var parameterList = parameters.Select(it => { using var child = it; return child.GetValue(); }).ToArray();

            // The id is the last value only when it casts to Integer; otherwise the NULL parameter
            // is used, so both MP("XYZ") and MP("XYZ", 3) reach CreateNode with an id.
            IParameter id = null;
            Integer idx;
            if (parameterList != null && parameterList.LastOrDefault().TryCast(out idx))
                id = idx;
            else
                id = global::ExpressionEngine.Parameters.NULL.Instance;

            // TakeWhile stops at the first value that is the id, so for ("XYZ", "H", "L", 3) the
            // enumerator yields just the three strings.
            return base.CreateRoot(creationString, new[] { CreateNode(Engine, parameterList.TakeWhile(it => it != id).GetEnumerator(), id) });

        }


        /// <summary>
        /// Reads the symbol, then at most two field names. A missing or non-string symbol is a
        /// SyntaxError, a non-string field is an ArgumentEEException, and any further value is a
        /// parameter-count SyntaxError.
        /// </summary>
        private static INode CreateNode(IExpressionEngine e, IEnumerator<IParameter> parameters, IParameter id)
        {
            if (!parameters.MoveNext() || !parameters.Current.TryCast<global::ExpressionEngine.Parameters.String>(out global::ExpressionEngine.Parameters.String symbol))
            {
                throw new global::ExpressionEngine.Exceptions.SyntaxError("Invalid input: Expected String type.");
            }

            global::ExpressionEngine.Parameters.String highField = null;
            global::ExpressionEngine.Parameters.String lowField = null;

            // With only the symbol present, both fields stay null and get their defaults in the
            // typed CreateNode.
            if (!parameters.MoveNext())
            {
                return CreateNode(e, symbol, highField, lowField, id);
            }
            else if (!parameters.Current.TryCast(out highField))
            {
                throw new global::ExpressionEngine.Exceptions.ArgumentEEException("Parameter type mismatch. Expected String type.");
            }

            else if (parameters.MoveNext() && !parameters.Current.TryCast(out lowField))
            {
                throw new global::ExpressionEngine.Exceptions.ArgumentEEException("Parameter type mismatch. Expected String type.");
            }

            if (parameters.MoveNext())
            {
                throw new global::ExpressionEngine.Exceptions.SyntaxError("Parameter count mismatch.");
            }

            return CreateNode(e, symbol, highField, lowField, id);
        }

        /// <summary>
        /// For symbol XYZ, no fields and id 3, this yields Div(Add(TimeSeries(XYZ.High, 3),
        /// TimeSeries(XYZ.Low, 3)), 2), the average of the two columns.
        /// </summary>
        private static INode CreateNode(IExpressionEngine e, global::ExpressionEngine.Parameters.String symbol, global::ExpressionEngine.Parameters.String highField, global::ExpressionEngine.Parameters.String lowField, IParameter id)
        {
            INode high = CreateTSNode(e, symbol, (highField) ?? (global::ExpressionEngine.Parameters.String)DEFAULT_HIGH_FIELD, id);
            INode low = CreateTSNode(e, symbol, (lowField) ?? (global::ExpressionEngine.Parameters.String)DEFAULT_LOW_FIELD, id);

            return Div.Invoke(e,
                Add.Invoke(e, high,low)
                , global::ExpressionEngine.Functions.Constant.Invoke((global::ExpressionEngine.Parameters.Integer)2));
        }

        /// <summary>
        /// The series key is an Add node over the symbol, a "." and the field, so it is formed when
        /// the tree is evaluated; the id is wrapped in a Constant and becomes the TimeSeries second
        /// argument.
        /// </summary>
        private static INode CreateTSNode(IExpressionEngine e, global::ExpressionEngine.Parameters.String symbol, global::ExpressionEngine.Parameters.String field, IParameter id)
        {
            var pairs = global::ExpressionEngine.Functions.Add.Invoke(e, global::ExpressionEngine.Functions.Constant.Invoke(symbol), global::ExpressionEngine.Functions.Constant.Invoke((global::ExpressionEngine.Parameters.String)"."), global::ExpressionEngine.Functions.Constant.Invoke(field));

            return TimeSeries.Invoke(e, pairs, global::ExpressionEngine.Functions.Constant.Invoke(id));
        }
    }
}
