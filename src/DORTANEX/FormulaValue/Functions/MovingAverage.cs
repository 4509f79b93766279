/*
 * Computes a simple moving average over valid values only. Each valid bar gets the mean of itself
 * and the following valid bars, period values in all, and bars without a full window become NULL.
 * A running sum is kept: as the window slides, the leaving value is subtracted and the next valid
 * value added, instead of re-adding the whole span.
 */
using ExpressionEngine.Functions;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;
using System.Collections.Generic;
using ExpressionEngine.Exceptions;
using DORTANEX.FormulaValue.Functions.Common;
using DORTANEX.FormulaValue.Parameters;
using Function = DORTANEX.FormulaValue.Functions.Common.Function;
namespace DORTANEX.FormulaValue.Functions
{
    internal class MovingAverage : Study
    {
        public override string Name { get { return ID; } }

        public const string ID = "MA";

        public MovingAverage(ExpressionEngine engine) : base(engine)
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
            // Prefills the window with the first period valid values; copyIndex ends one past the
            // last of them.
            for (; validCount < period && copyIndex < count; copyIndex++)
            {
                double val = 0D;
                if ((retVal.Get(copyIndex).Value?.TryGetDoubleValue(out val) ?? false))
                {
                    validCount++;
                    sum += val;
                }
            }

            // Worked case, period 3 on 2, 4, 6, 8: the first sum is 12, so bar 0 gets 4. The sum
            // becomes 10 + 8 = 18, so bar 1 gets 6. Bars 2 and 3 lack three valid values and
            // become NULL.
            for (int i = 0; i < count; i++)
            {
                double val = 0D;
                if ((retVal.Get(i).Value?.TryGetDoubleValue(out val) ?? false))
                {
                    if (validCount == period)
                    {
                        // The divisor is period, which equals validCount here, so skipped invalid
                        // bars never shrink it.
                        retVal.Set(i, new global::ExpressionEngine.Parameters.Double(sum / period));
                        // Bar i leaves the sum, then the loop below pulls in the next valid value
                        // beyond copyIndex; invalid bars are skipped and left unchanged in the
                        // output.
                        sum -= val;
                        validCount--;
                        while (copyIndex < count)
                        {
                            var ts = retVal.Get(copyIndex);
                            copyIndex++;
                            double copyVal = 0d;
                            if (ts.Value?.TryGetDoubleValue(out copyVal) ?? false)
                            {
                                validCount++;
                                sum += copyVal;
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
