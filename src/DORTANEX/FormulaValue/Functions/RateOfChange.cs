using DORTANEX.FormulaValue.Functions.Common;
using DORTANEX.FormulaValue.Parameters;
using ExpressionEngine.Functions;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;
using System.Collections.Generic;
using Function = ExpressionEngine.Functions.Function;

namespace DORTANEX.FormulaValue.Functions
{
    internal class RateOfChange : Study
    {
        #region Constants

        public const string ID = "ROC";

        #endregion Constants

        public override string Name { get { return ID; } }
        /// <summary>
        /// One extra period is needed because the first value only serves as the base for the next
        /// change.
        /// </summary>
        protected override int DefaultPeriod { get { return base.DefaultPeriod + 1; } }

        public RateOfChange(ExpressionEngine engine) : base(engine)
        {
        }

        // This static method makes it possible to call this function from C# code.
        public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
        {
            return Function.Invoke(eng, ID, parameters);
        }

        protected override IList<INode> CreateChildren(IList<INode> parameters)
        {
            //So, match, technical analysis implementations always calculate On period one period before the specified period,
            //because they cannot calculate it without having the previous period's value.
            //So, the expression trees send a period one greater than the period specified in the ROC calculation.
            //For example, a 12 period moving average is only going to return the first non-null value at the 12th period.
            //However, the ROC1Period is requesting 1 and a ROC12Period is requesting 12. So if the ROC1Period
            //just takes the passed in value, then its 0th period will still be null and a ROC needs a previous value to be able to calculate.
            //So, to get around that, all ROC implementations add one to the period that they ask for,
            //and then just ignore the first returned value as it will be null. But this will be transparent to the caller.
            IList<INode> children = base.CreateChildren(parameters);
            if (children.Count > 1)
            {
                // Example: ROC(12) asks the base study for 13 periods, and the first one becomes
                // the reference price.
                children[1] = Inc.Invoke(Engine, parameters[1]);
            }
            return children;
        }

        protected override TimeSeriesColumnParameter Calculate(TimeSeriesColumnParameter timeSeries, int period, IList<IParameter> parameters)
        {
            TimeSeriesColumnParameter result = timeSeries.Clone(); // New series that will contain the resulting values.
            int count = result.TotalCount();
            // The loop below moves the look-ahead index forward until period-1 numeric values have
            // been seen, keeping the last as the reference.
            int hasPeriods = 1; // Already had one period.
            int getIndex = (period > 1 ? 1 : 0); // Index to start searching for other periods.
            double prevValue = double.NaN;
            // With period 1 the look-ahead starts at index 0, so each value is compared with
            // itself.
            while (hasPeriods < period && getIndex < count)
            {
                double currentValue = 0;
                if (result.Get(getIndex).Value?.TryGetDoubleValue(out currentValue) ?? false)
                {
                    prevValue = currentValue;
                    hasPeriods++;
                }
                getIndex++;
            }

            // Iterate from the start (oldest) to the end (most recent), which is the correct calculation order.
            for (int calcIndex = 0; calcIndex < count; calcIndex++)
            {
                double currentValue = 0;
                if (result.Get(calcIndex).Value?.TryGetDoubleValue(out currentValue) ?? false)
                {
                    // Calculate if it has enough periods.
                    if (hasPeriods == period)
                    {
                        // Calculazion of the Rate of Change.
                        //Price ROC = ((price / previousPrice)-1)) * 100
                        double roc = ((currentValue - prevValue) / prevValue) * 100;
                        result.Set(calcIndex, new Double(roc));
                        // The window slides by one: one period is dropped here and the next
                        // numeric value found ahead is picked up as the new reference.
                        hasPeriods--;

                        // Search for next values.
                        while (getIndex < count)
                        {
                            double nextValue = 0;
                            if (result.Get(getIndex++).Value?.TryGetDoubleValue(out nextValue) ?? false)
                            {
                                hasPeriods++;
                                prevValue = nextValue;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Non-numeric entries keep their value; only numeric entries without a
                        // full window become NULL.
                        result.Set(calcIndex, NULL.Instance);
                    }
                }
            }
            return result;
        }
    }
}
