/*
 * Replaces each numeric point with the smallest of its own value and the next period − 1 numeric
 * values. The sliding window is kept as a sorted multiset of value counts. The window is filled
 * once. Each numeric point then takes the smallest key, removes its own value and pulls in the
 * next numeric value. Once nothing is left to pull in, the remaining numeric points become NULL.
 */
using DORTANEX.FormulaValue.Functions.Common;
using DORTANEX.FormulaValue.Parameters;
using ExpressionEngine;
using ExpressionEngine.Functions;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;
using System;
using System.Collections.Generic;
using System.Linq;
using Function = DORTANEX.FormulaValue.Functions.Common.Function;

namespace DORTANEX.FormulaValue.Functions
{
    /// <summary>
    /// Min Function Class 
    /// MIN(Symbol.FieldName, Period)
    /// </summary>
    class Min : Study
    {
        public const string ID = "MIN";

        public Min(ExpressionEngine engine)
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

        protected override TimeSeriesColumnParameter Calculate(TimeSeriesColumnParameter timeSeries, int period, IList<IParameter> parameters)
        {
            var result = timeSeries.Clone();
            int totalCount = result.TotalCount();
            // Keys are values and counts record how many window points hold each value, so
            // removing one copy of a duplicate keeps the others.
            SortedDictionary<double, int> data = new SortedDictionary<double, int>();

            //Set period data.
            int cnt = 0;
            int index = 0;
            while (cnt < period && index < totalCount)
            {
                double val = 0.0;
                if (!(result.Get(index++).Value?.TryGetDoubleValue(out val) ?? false))
                {
                    continue;
                }
                ++cnt;
                data[val] = data.ContainsKey(val) ? 1 + data[val] : 1;
            }

            for (int ix = 0; ix < totalCount; ++ix)
            {
                double val = 0.0;
                if (!(result.Get(ix).Value?.TryGetDoubleValue(out val) ?? false))
                {
                    continue;
                }

                //When getting data.
                if (cnt == period)
                {
                    result.Set(ix, new global::ExpressionEngine.Parameters.Double(data.First().Key));
                    if (--data[val] == 0)
                    {
                        data.Remove(val);
                    }
                    --cnt;

                    //Set next value
                    while (index < totalCount)
                    {
                        var ts = result.Get(index++);
                        double nextVal = 0.0;
                        if (!(ts.Value?.TryGetDoubleValue(out nextVal) ?? false))
                        {
                            continue;
                        }

                        ++cnt;
                        data[nextVal] = data.ContainsKey(nextVal) ? 1 + data[nextVal] : 1;
                        break;
                    }
                }
                else
                {
                    // This branch is reached once the window can no longer be refilled, because
                    // cnt never rises again after that.
                    result.Set(ix, global::ExpressionEngine.Parameters.NULL.Instance);
                }
            }
            return result;
        }
    }
}
