/*
 * Base for indicators computed over one series at a time. Invoke takes the first argument as a
 * column or as a table and picks the period from the later arguments. It then calls Calculate for
 * the column, or for each column of the table, with the same period and the full argument list.
 * When there are too few extension values for the period, a column of NULL values with the same
 * times is returned and Calculate is not called.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using ExpressionEngine;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;
using ExpressionEngine.Exceptions;
using ExpressionEngine.Functions;

using DORTANEX.FormulaValue.Parameters;
using DORTANEX.FormulaValue.ArithmeticTree;

namespace DORTANEX.FormulaValue.Functions.Common
{
    /// <summary>
    /// Definition of an indicator with single time series parameter
    /// </summary>
    internal abstract class Study : Function
    {
        protected abstract TimeSeriesColumnParameter Calculate(TimeSeriesColumnParameter timeSeries, int period, IList<IParameter> parameters);

        public Study(ExpressionEngine engine) : base(engine)
        {
        }

        protected override INode CreateRoot(string creationString, IList<INode> parameters)
        {
            // The node is given DefaultPeriod as well as the children.
            return new StudyNode(creationString, this, parameters, DefaultPeriod);
        }

        protected virtual int GetPeriod(IList<IParameter> parameters)
        {
            // The first integer after the series decides the period. A non-negative one is the
            // period; a negative one ends the search and falls back to DefaultPeriod. Non-integers
            // are skipped. (ts, "x", 14) gives 14, and (ts, -3, 14) gives 9 unless DefaultPeriod
            // is overridden.
            if (parameters.Count >= 2)
            {
                foreach (var it in parameters.Skip(1))
                {
                    if (it.TryCast<Integer>(out var p))
                    {
                        if (p.IntegerValue < 0)
                        {
                            break;
                        }
                        else
                        {
                            return (int)p.IntegerValue;
                        }
                    }
                }
            }

            return DefaultPeriod;
        }

        private TimeSeriesColumnParameter Invoke(TimeSeriesColumnParameter ts, int period, IList<IParameter> parameters)
        {
            // Periods of 0 or 1 always reach Calculate. For period 14, a series with no extension
            // list or fewer than 14 extension values gets NULL values in both lists.
            if (period > 1)
            {
                if(ts.ExtensionValues == null || ts.ExtensionValues.Count < period)
                {
                    return new TimeSeriesColumnParameter(ts.Select(it => new TimeSeriesRecord(it.Time, NULL.Instance)), ts.ExtensionValues?.Select(it => new TimeSeriesRecord(it.Time, NULL.Instance)));
                }
            }
            
            return Calculate(ts, period, parameters);
        }

        /// <summary>
        /// Each column is handled on its own, so some columns can come back NULL-filled while
        /// others are computed.
        /// </summary>
        private TimeSeriesTableParameter Invoke(TimeSeriesTableParameter tsTable, int period, IList<IParameter> parameters) => new TimeSeriesTableParameter(tsTable.Select(ts => Invoke(ts, period, parameters)));

        public sealed override IParameter Invoke(IEnumerable<IParameter> parameters)
        {
            var parameterList = parameters.ToList();

            if (parameterList.Count < 1)
            {
                throw new SyntaxError("Parameter count mismatch.");
            }

            if(parameterList[0].TryCast<TimeSeriesColumnParameter>(out var ts))
            {
                var period = GetPeriod(parameterList);

                return Invoke(ts, period, parameterList);
            }
            else if(parameterList[0].TryCast<TimeSeriesTableParameter>(out var tsTable))
            {
                var period = GetPeriod(parameterList);

                return Invoke(tsTable, period, parameterList);
            }
            else if(parameterList.Any(it => it == UNKNOWN.Instance))
            {
                return UNKNOWN.Instance;
            }

            // A NULL first argument gets its own message; any other type reaches the generic
            // mismatch.
            if (parameterList[0].IsNull())
            {
                throw new ArgumentEEException("Parameter type mismatch: Time Series argument is NULL.");
            }

            throw new ArgumentEEException("Parameter type mismatch.");
        }
    }
}
