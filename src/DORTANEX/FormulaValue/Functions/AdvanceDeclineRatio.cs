/*
 * Builds the advance/decline ratio tree: each input series is wrapped as a time series with one
 * optional filter, and the wrapped series are divided in order, the quotient becoming the
 * composite study's only node.
 */
using DORTANEX.FormulaValue.Functions.Common;
using DORTANEX.FormulaValue.Parameters;
using ExpressionEngine;
using ExpressionEngine.Exceptions;
using ExpressionEngine.Functions;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;
using System.Collections.Generic;
using System.Linq;
using Function = DORTANEX.FormulaValue.Functions.Common.Function;

namespace DORTANEX.FormulaValue.Functions
{
    internal class AdvanceDeclineRatio : CompositeStudy
    {
        public const string ID = "ADR";
        public override string Name => ID;

        protected override bool OnlyFirstParamAsTimeSeries => false;

        public AdvanceDeclineRatio(ExpressionEngine engine) : base(engine)
        {}

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
            => Function.Invoke(eng, ID, parameters);

        protected override INode CreateRoot(string creationString, IList<INode> parameters)
        {
            var e = Engine;
            // With three or more parameters the last one is the filter; otherwise it is a NULL
            // constant that is not in the list, so TakeWhile keeps every parameter.
            var filter = (parameters.Count > 2 ? parameters[parameters.Count - 1] : Constant.Invoke(NULL.Instance));
            // Only the first series gets the filter node itself; each later series gets its own
            // clone.
            var nodes = parameters
                .TakeWhile(it => it != filter)
                .Select((ts, index) => Common.TimeSeries.Invoke(e, ts, (index == 0 ? filter : filter.Clone())));

            var func1 = Div.Invoke(e, nodes.ToArray());
            return base.CreateRoot(creationString, new[] { func1 });
        }
    }
}
