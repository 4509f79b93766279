/*
 * Declares the TS function that names a time series. Parsing creates a TimeSeriesNode for each
 * call, while evaluating the function itself always yields UNKNOWN. Function.CreateChildren builds
 * these nodes through the static Invoke when a series is given by name.
 */
using System.Collections.Generic;

using ExpressionEngine;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;
using ExpressionEngine.Functions;
using DORTANEX.FormulaValue.ArithmeticTree;

namespace DORTANEX.FormulaValue.Functions.Common
{
    /// <summary>
    /// Provides informations related to a time series with specific name
    /// </summary>
    internal class TimeSeries : global::ExpressionEngine.Functions.Function
    {
        public const string ID = "TS";

        public override string Name => ID;

        public override INode CreateNode(string creationString, IList<INode> parameters) => new TimeSeriesNode(creationString, this, parameters);

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters) => Invoke(eng, ID, parameters);

        public override IParameter Invoke(IEnumerable<IParameter> parameters) => UNKNOWN.Instance;
    }
}
