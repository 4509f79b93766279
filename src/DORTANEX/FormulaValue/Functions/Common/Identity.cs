/*
 * Returns its time series argument unchanged, so it exercises only Study's argument handling. A
 * period above 1 with too few extension values still yields NULL values, and a table is processed
 * column by column.
 */
using System.Collections.Generic;

using ExpressionEngine;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;

using DORTANEX.FormulaValue.Parameters;
using DORTANEX.FormulaValue.ArithmeticTree;

namespace DORTANEX.FormulaValue.Functions.Common
{
    /// <summary>
    /// For debug purpose      
    /// </summary>
    internal sealed class Identity : Study
    {
        public const string ID = nameof(Identity);

        public override string Name => ID;

        public Identity(ExpressionEngine engine) : base(engine) { }

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters) => Invoke(eng, ID, parameters);

        protected override TimeSeriesColumnParameter Calculate(TimeSeriesColumnParameter timeSeries, int period, IList<IParameter> parameters) => timeSeries;
    }
}
