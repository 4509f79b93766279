/*
 * Rewrites a time series so that each negative numeric point becomes its absolute value. The work
 * happens on a clone of the series. Points that do not read as a double are left as they are, and
 * so are points that are already zero or positive.
 */
using DORTANEX.FormulaValue.Functions.Common;
using DORTANEX.FormulaValue.Parameters;
using ExpressionEngine;
using ExpressionEngine.Functions;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;
using System;
using System.Collections.Generic;
using Function = DORTANEX.FormulaValue.Functions.Common.Function;

namespace DORTANEX.FormulaValue.Functions
{
    /// <summary>
    /// Abs Function Class 
    /// ABS(Symbol.FieldName, Period)
    /// </summary>
    class Abs : Study
    {
        public const string ID = "ABS";

        /// <summary>
        /// DefaultPeriod returns this zero. Calculate below never reads the period, because each
        /// point is handled on its own.
        /// </summary>
        public const int DEFAULT_PERIOD = 0;

        public Abs(ExpressionEngine engine)
        : base(engine)
        {
        }

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
        {
            return Function.Invoke(eng, ID, parameters);
        }

        public override string Name
        {
            get { return ID; }
        }

        protected override int DefaultPeriod
        {
            get
            {
                return DEFAULT_PERIOD;
            }
        }

        protected override TimeSeriesColumnParameter Calculate(TimeSeriesColumnParameter timeSeries, int period, IList<IParameter> parameters)
        {
            var result = timeSeries.Clone();
            int totalCount = result.TotalCount();

            for (int ix = 0; ix < totalCount; ++ix)
            {
                double val = 0.0;
                // A null value or a failed double read makes the whole test false, so such points
                // are skipped. For example, -2.5 is replaced by 2.5 and 3 keeps its node.
                if ((result.Get(ix).Value?.TryGetDoubleValue(out val) ?? false) &&
                    val < 0.0)
                {
                    result.Set(ix, new global::ExpressionEngine.Parameters.Double(-val));
                }
            }

            return result;
        }
    }
}
