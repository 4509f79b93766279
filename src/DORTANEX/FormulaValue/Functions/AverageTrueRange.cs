/*
 * Computes the average true range. CreateRoot pulls an optional integer period out of the
 * parameters and passes the true range of the rest, plus that period, to the study base. Calculate
 * then smooths the resulting series.
 */
using DORTANEX.FormulaValue.Functions.Common;
using DORTANEX.FormulaValue.Parameters;
using ExpressionEngine;
using ExpressionEngine.Functions;
using ExpressionEngine.Exceptions;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;
using System;
using System.Collections.Generic;
using Function = DORTANEX.FormulaValue.Functions.Common.Function;

namespace DORTANEX.FormulaValue.Functions
{
    internal class AverageTrueRange : Study
    {
        public const string ID = "ATR";
        public override string Name => ID;

        protected override bool OnlyFirstParamAsTimeSeries => false;


        public AverageTrueRange(ExpressionEngine engine) : base(engine)
        {}

        public static INode Invoke(IExpressionEngine eng, System.Collections.Generic.List<INode> parameters)
            => Function.Invoke(eng, ID, parameters); 

        protected override INode CreateRoot(string creationString, IList<INode> parameters)
        {
            // An integer in the second-to-last slot is taken as the period and removed from the
            // caller's list, so TrueRange never receives it.
            INode filter = null;
            if (parameters.Count > 1)
            {
                var i = parameters.Count - 2;
                if (parameters[i].IsInteger())
                {
                    filter = parameters[i];
                    parameters.RemoveAt(i);
                }
            }
            return base.CreateRoot(creationString, new INode[]
            {
                TrueRange.Invoke(Engine, parameters),
                filter ?? Constant.Invoke((Integer)DefaultPeriod)
            });
        }

        protected override TimeSeriesColumnParameter Calculate(TimeSeriesColumnParameter timeSeries, int period, IList<IParameter> parameters)
        {
            // Works on a clone and walks from the highest index down. Non-numeric records are
            // skipped and do not count toward the period.
            var ts = timeSeries.Clone();
            var totalCount = ts.TotalCount();
            double sum = 0;
            var index = 0;
            var i = totalCount;
            // Seeding step: the first period numeric values are summed and blanked, and their mean
            // is written over the last of them. For example, with period 3 and values 3, 6 and 9
            // at indices 4, 3 and 2, indices 4 and 3 become NULL and index 2 becomes 6.
            while (index < period && (--i) >= 0)
            {
                double val = 0;
                if (ts.Get(i).Value?.TryGetDoubleValue(out val) == true)
                {
                    ++index;
                    sum += val;
                    ts.Set(i, NULL.Instance);
                }
            }

            double prev = 0;
            // With fewer than period numeric values, the first loop ends with i at -1. Nothing is
            // seeded, the second loop never runs, and the consumed values stay blanked.
            if (index == period)
            {
                prev = sum / period;
                ts.Set(i, new global::ExpressionEngine.Parameters.Double(prev));
            }
            --i;

            while (i >= 0)
            {
                var record = ts.Get(i);
                double val = 0;
                if(record.Value?.TryGetDoubleValue(out val)==true)
                {
                    // Wilder smoothing continues the example: a value of 12 at index 1 gives (6 *
                    // 2 + 12) / 3 = 8, which becomes prev for the next record.
                    var current = ((prev * (period - 1)) + val) / period;
                    ts.Set(i, new global::ExpressionEngine.Parameters.Double(current));
                    prev = current;
                }
                --i;
            }

            return ts;
        }
    }
}
