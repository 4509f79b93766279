/*
 * Builds the average directional index by smoothing the directional index of all the parameters
 * with a moving average, and hands that single node to the composite-study base.
 */
using DORTANEX.FormulaValue.Functions.Common;
using DORTANEX.FormulaValue.Parameters;
using ExpressionEngine;
using ExpressionEngine.Exceptions;
using ExpressionEngine.Functions;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;
using System.Collections.Generic;
using Function = DORTANEX.FormulaValue.Functions.Common.Function;

namespace DORTANEX.FormulaValue.Functions
{
    internal class AverageDirectionalIndex : CompositeStudy
    {
        public const string ID = "ADX";
        public override string Name => ID;

        protected override bool OnlyFirstParamAsTimeSeries => false;

        public AverageDirectionalIndex(ExpressionEngine engine) : base(engine)
        {}

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
            => Function.Invoke(eng, ID, parameters);

        protected override INode CreateRoot(string creationString, IList<INode> parameters)
        {
            var e = Engine;
            var count = (parameters?.Count ?? 0);
            // The second-to-last parameter is the period when it is an integer. It is cloned
            // because the original also stays in the list passed to DirectionalIndex. Otherwise
            // DefaultPeriod is used, and a null list counts as empty here.
            var period = (count > 1 && parameters[count - 2].IsInteger()
                            ? parameters[count - 2].Clone()
                            : Constant.Invoke((Integer)DefaultPeriod));

            var func1 = MovingAverage.Invoke(e, DirectionalIndex.Invoke(e, parameters), period);

            return base.CreateRoot(creationString, new[] { func1 });
        }
    }
}
