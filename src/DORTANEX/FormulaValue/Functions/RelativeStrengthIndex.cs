using DORTANEX.FormulaValue.Functions.Common;
using DORTANEX.FormulaValue.Parameters;
using ExpressionEngine.Functions;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;
using System.Collections.Generic;
using Function = ExpressionEngine.Functions.Function;

namespace DORTANEX.FormulaValue.Functions
{
    internal class RelativeStrengthIndex : Study
    {
        #region Constants

        public const string ID = "RSI";

        #endregion Constants

        public override string Name { get { return ID; } }
        protected override int DefaultPeriod { get { return base.DefaultPeriod + 1; } }

        public RelativeStrengthIndex(ExpressionEngine engine) : base(engine)
        {
        }

        // This static method makes it possible to call this function from C# code.
        public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
        {
            return Function.Invoke(eng, ID, parameters);
        }

        protected override IList<INode> CreateChildren(IList<INode> parameters)
        {
            // So, match, technical analysis implementations always calculate On period one period before the specified period,
            // because they cannot calculate it without having the previous period's value.So, the expression trees send a period
            // one greater than the period specified in the RSI calculation. For example, a 12 period moving average is only going
            // to return the first non-null value at the 12th period. However, the RSI1Period is requesting 1 and a RSI12Period is
            // requesting 12. So if the RSI1Period just takes the passed in value, then its 0th period will still be null and a RSI
            // needs a previous value to be able to calculate. So, to get around that, all RSI implementations add one to the period
            // that they ask for, and then just ignore the first returned value as it will be null. But this will be transparent to
            // the caller.
            IList<INode> children = base.CreateChildren(parameters);
            if (children.Count > 1)
            {
                children[1] = Add.Invoke(Engine, parameters[1], Constant.Invoke(new Integer(1)));
            }
            return children;
        }

        protected override TimeSeriesColumnParameter Calculate(TimeSeriesColumnParameter timeSeries, int period, IList<IParameter> parameters)
        {
            TimeSeriesColumnParameter result = timeSeries.Clone(); // New series that will contain the resulting values.
            int count = result.TotalCount();
            // The first pass replaces each value with its difference from the next numeric value,
            // giving a one-step change series.
            int hasPeriods = 0; // Gets the non null values. Will be == periodsCounter until the end of the loop.
            int getIndex = 0; // Counter of values.
            int prevIndex = 0; // Change in successive values.
            int periodsCounter = 1;
            while (hasPeriods < periodsCounter && prevIndex < count - 1)
            {
                double curValue = 0;
                if (result.Get(++prevIndex).Value?.TryGetDoubleValue(out curValue) ?? false)
                {
                    hasPeriods++;
                }
            }
            for (; getIndex < count - periodsCounter; ++getIndex)
            {
                double curVal = 0;
                if (result.Get(getIndex).Value?.TryGetDoubleValue(out curVal) ?? false)
                {
                    // Calculate if it has enough periods.
                    if (hasPeriods == periodsCounter && prevIndex < count)
                    {
                        double prevVal = 0;
                        // No null check here; the value at prevIndex was already confirmed numeric
                        // by the search loop.
                        if (result.Get(prevIndex).Value.TryGetDoubleValue(out prevVal))
                        {
                            result.Set(getIndex, new Double(curVal - prevVal));
                            hasPeriods--;

                            // Search for next values.
                            while (prevIndex < count - 1)
                            {
                                double nextValue = 0;
                                if (result.Get(++prevIndex).Value?.TryGetDoubleValue(out nextValue) ?? false)
                                {
                                    hasPeriods++;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        result.Set(getIndex, NULL.Instance);
                    }
                }
            }

            // The last entry has no later value to compare with, so it is cleared.
            for (; getIndex < count; ++getIndex)
            {
                result.Set(getIndex, NULL.Instance);
            }

            // Calculation of average up and average down.

            periodsCounter = period - 1;
            // period already includes the extra period added in CreateChildren, so an asked period
            // of 1 gives NaN for every point.
            if (periodsCounter <= 0)
            {
                // return Double.NaN.
                for (getIndex = 0; getIndex < count; ++getIndex)
                {
                    result.Set(getIndex, new Double(double.NaN));
                }
                return result;
            }

            double avgUp = 0;
            double avgDown = 0;
            hasPeriods = 0;
            // Averages are seeded from the newest end, clearing the values consumed by the seed so
            // that only the RSI remains.
            getIndex = count;
            bool limitNotReached = true;

            while (limitNotReached)
            {
                if (getIndex <= 0)
                {
                    break;
                }

                --getIndex;
                double val = 0;
                if (result.Get(getIndex).Value?.TryGetDoubleValue(out val) ?? false)
                {
                    hasPeriods++;
                    if (val >= 0)
                    {
                        avgUp += val;
                    }
                    else
                    {
                        avgDown += -val;
                    }
                    result.Set(getIndex, NULL.Instance);
                    // Example: periodsCounter 14 takes the 14 newest changes; with fewer available
                    // the sums still divide by 14.
                    limitNotReached = hasPeriods < periodsCounter;
                }
            }

            double avgUpValue = avgUp / periodsCounter;
            double avgDownValue = avgDown / periodsCounter;
            // If no change went down, rs is infinite and RSI becomes 100; if there was no movement
            // at all, the result is NaN.
            double rs = avgUpValue / avgDownValue;
            double rsiValue = 100.0 - (100.0 / (1.0 + rs));

            // First value.
            result.Set(getIndex--, new Double(rsiValue));

            // Rest of the values.
            for (; getIndex >= 0; --getIndex)
            {
                double val = 0;
                if (result.Get(getIndex).Value?.TryGetDoubleValue(out val) ?? false)
                {
                    double upVal = val > 0 ? val : 0;
                    // Wilder smoothing: avg = (avg*(n-1)+x)/n; e.g. n=14, avg 1, x 15 gives 2.
                    double newAvgUp = (avgUpValue * (periodsCounter - 1) + upVal) / periodsCounter;
                    avgUpValue = newAvgUp;

                    double downVal = val < 0 ? -val : 0;
                    double newAvgDown = (avgDownValue * (periodsCounter - 1) + downVal) / periodsCounter;
                    avgDownValue = newAvgDown;

                    rs = newAvgUp / newAvgDown;
                    rsiValue = 100.0 - (100.0 / (1.0 + rs));
                    result.Set(getIndex, new Double(rsiValue));
                }
            }

            return result;
        }
    }
}
