/*
 * Computes momentum: each valid value minus the valid value a fixed number of valid steps further
 * along the series, with invalid entries not counted as steps. CreateChildren raises a given
 * period by one through an Inc node, and DefaultPeriod also adds one, so the period in Calculate
 * counts both ends of the span. Calculate walks the series once while a second index runs ahead to
 * the far end of each span.
 */
using ExpressionEngine.Functions;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;
using System.Collections.Generic;
using DORTANEX.FormulaValue.Functions.Common;
using DORTANEX.FormulaValue.Parameters;
using Function = DORTANEX.FormulaValue.Functions.Common.Function;

namespace DORTANEX.FormulaValue.Functions
{
    internal class Momentum : Study
    {
        public override string Name { get { return ID; } }
        protected override int DefaultPeriod => base.DefaultPeriod + 1;

        public const string ID = "MOM";

        public Momentum(ExpressionEngine engine) : base(engine)
        {
        }

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
        => Function.Invoke(eng, ID, parameters);


        protected override IList<INode> CreateChildren(IList<INode> parameters)
        {
            // children[1] is rebuilt from the raw period argument, so a user period of 2 reaches
            // Calculate as 3.
            var children = base.CreateChildren(parameters);
            if (children.Count > 1)
            {
                children[1] = Inc.Invoke(Engine, parameters[1]);
            }
            return children;
        }

        protected override TimeSeriesColumnParameter Calculate(TimeSeriesColumnParameter timeSeries, int period, IList<IParameter> parameters)
        {
            // The clone is the output: valid entries are overwritten in place, and invalid ones
            // keep their cloned value.
            var retVal = timeSeries.Clone();
            int count = retVal.TotalCount();
            int validCount = count > 0 && (retVal.Get(0).Value?.TryGetDoubleValue(out _) ?? false) ? 1 : 0;
            // Scanning starts at the second slot so that, with validCount counting bar 0 only when it
            // is valid, upperVal ends on the valid bar period - 1 valid steps ahead of the first valid bar.
            int copyIndex = period > 1 ? 1 : 0;
            // upperVal holds the far-end value; it stays NaN if the series has too few valid bars
            // to fill one span.
            double upperVal = double.NaN;
            for (; validCount < period && copyIndex < count; copyIndex++)
            {
                double val = 0D;
                if ((retVal.Get(copyIndex).Value?.TryGetDoubleValue(out val) ?? false))
                {
                    upperVal = val;
                    validCount++;
                }
            }

            // Worked case, period 3 (user 2) on 10, 12, 15, 11: bar 0 gives 10 - 15 = -5 and bar 1
            // gives 12 - 11 = 1. Bars 2 and 3 become NULL because no valid bar is left to pull
            // ahead.
            for (int i = 0; i < count; i++)
            {
                double val = 0D;
                if ((retVal.Get(i).Value?.TryGetDoubleValue(out val) ?? false))
                {
                    if (validCount == period)
                    {
                        retVal.Set(i, new global::ExpressionEngine.Parameters.Double(val - upperVal));
                        // After writing, the span gives up one slot and copyIndex searches onward
                        // for the next valid value to become the far end; if none exists,
                        // validCount stays below period and every later valid bar is set to NULL.
                        validCount--;
                        while (copyIndex < count)
                        {
                            var ts = retVal.Get(copyIndex);
                            copyIndex++;
                            double copyVal = 0d;
                            if (ts.Value?.TryGetDoubleValue(out copyVal) ?? false)
                            {
                                validCount++;
                                upperVal = copyVal;
                                break;
                            }
                        }
                    }
                    else
                    {
                        retVal.Set(i, global::ExpressionEngine.Parameters.NULL.Instance);
                    }
                }
            }
            return retVal;
        }
    }
}
