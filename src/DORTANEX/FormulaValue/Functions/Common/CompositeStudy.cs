/*
 * Evaluates indicators whose arguments may hold several time series. Invoke flattens each column
 * argument, and each column of a table argument, into one sequence. It takes the remaining
 * arguments by set difference and passes both groups to Calculate. Subclasses override one of the
 * Calculate overloads; the default overload ignores the other arguments.
 */
using System.Linq;
using System.Collections.Generic;

using ExpressionEngine;
using ExpressionEngine.Interfaces;
using DORTANEX.FormulaValue.Parameters;

namespace DORTANEX.FormulaValue.Functions.Common
{
    /// <summary>
    /// Definition of an indicator with parameters which can contain multiple time series.
    /// </summary>
    internal abstract class CompositeStudy : Function
    {
        public CompositeStudy(ExpressionEngine engine) : base(engine) { }

        /// <summary>
        /// The sequence is lazy, so it walks parameters again each time it is enumerated: once
        /// inside Except and again inside Calculate. Arguments of other types are skipped.
        /// </summary>
        private static IEnumerable<TimeSeriesColumnParameter> GetTimeSeriesColumnParameters(IEnumerable<IParameter> parameters)
        {
            foreach (var it in parameters)
            {
                if (it is TimeSeriesColumnParameter ts)
                {
                    yield return ts;
                }
                else if (it is TimeSeriesTableParameter table)
                {
                    foreach (var col in table)
                    {
                        yield return col;
                    }
                }
            }
        }

        protected virtual IParameter Calculate(IEnumerable<TimeSeriesColumnParameter> tsParameters, IEnumerable<IParameter> otherParams) => Calculate(tsParameters);

        protected virtual IParameter Calculate(IEnumerable<TimeSeriesColumnParameter> tsParameters)
        {
            // Materializes the columns once. One column is returned as it is; zero or several are
            // wrapped in a table, so no columns gives an empty table.
            var res = tsParameters.ToList().AsReadOnly();

            if (res.Count == 1)
            {
                return res[0];
            }
            else
            {
                return new TimeSeriesTableParameter(res);
            }
        }

        public sealed override IParameter Invoke(IEnumerable<IParameter> parameters)
        {
            var timeSeriesColumnParameters = GetTimeSeriesColumnParameters(parameters);

            // Except compares against the column sequence and returns distinct items, so duplicate
            // scalar arguments collapse to one. A table argument is not one of its own columns, so
            // it also stays in this group.
            var otherParameters = parameters.Except(timeSeriesColumnParameters);

            return Calculate(timeSeriesColumnParameters, otherParameters);
        }
    }
}
