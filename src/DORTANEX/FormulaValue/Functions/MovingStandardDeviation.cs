/*
 * Computes a moving population standard deviation over valid values. Each valid bar with a full
 * window of period valid values (itself and the following ones) gets the square root of the mean
 * squared deviation from the window mean; other valid bars become NULL. The mean comes from a
 * running sum that slides as in MovingAverage, while the deviations are recomputed over the window
 * at each step. The default period is 20.
 */
using ExpressionEngine.Functions;
using ExpressionEngine.Interfaces;
using System;
using System.Collections.Generic;
using DORTANEX.FormulaValue.Functions.Common;
using DORTANEX.FormulaValue.Parameters;
using Function = DORTANEX.FormulaValue.Functions.Common.Function;

namespace DORTANEX.FormulaValue.Functions
{
    internal class MovingStandardDeviation : Study
    {
        public override string Name { get { return ID; } }

        protected override int DefaultPeriod => DEFAULT_PERIOD;

        public const string ID = "MSD";
        public const int DEFAULT_PERIOD = 20;

        public MovingStandardDeviation(ExpressionEngine engine) : base(engine)
        {
        }

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
          => Function.Invoke(eng, ID, parameters);


        protected override TimeSeriesColumnParameter Calculate(TimeSeriesColumnParameter timeSeries, int period, IList<IParameter> parameters)
        {
            var retVal = timeSeries.Clone();
            int count = retVal.TotalCount();
            double sum = 0D;
            int validCount = 0;
            int copyIndex = 0;
            for (; validCount < period && copyIndex < count; copyIndex++)
            {
                double val = 0D;
                if ((retVal.Get(copyIndex).Value?.TryGetDoubleValue(out val) ?? false))
                {
                    validCount++;
                    sum += val;
                }
            }

            for (int i = 0; i < count; i++)
            {
                double val = 0D;
                if ((retVal.Get(i).Value?.TryGetDoubleValue(out val) ?? false))
                {
                    if (validCount == period)
                    {
                        // Deviations are summed over indices i to copyIndex - 1, which hold
                        // exactly the period valid values; this must run before Set(i) overwrites
                        // bar i.
                        double ma = sum / period;
                        double var = 0D;
                        for (int j = i; j < copyIndex; j++)
                        {
                            double temp = 0d;
                            if (retVal.Get(j).Value?.TryGetDoubleValue(out temp) ?? false)
                            {
                                double dif = temp - ma;
                                var += dif * dif;
                            }
                        }
                        // Divides by period, not period - 1. Worked case, period 2 on 1, 3, 5: bar
                        // 0 has mean 2 and squared deviations 1 + 1, giving sqrt(1) = 1. Bar 1 has
                        // mean 4 and also gives 1. Bar 2 becomes NULL.
                        var sd = Math.Sqrt(var / period);

                        retVal.Set(i, new global::ExpressionEngine.Parameters.Double(sd));


                        // Slides the window: bar i's value leaves the sum and the next valid value
                        // after copyIndex enters it; invalid bars are skipped and kept as cloned.
                        sum -= val;
                        validCount--;
                        while (copyIndex < count)
                        {
                            double temp = 0d;
                            if (retVal.Get(copyIndex++).Value?.TryGetDoubleValue(out temp) ?? false)
                            {
                                validCount++;
                                sum += temp;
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
