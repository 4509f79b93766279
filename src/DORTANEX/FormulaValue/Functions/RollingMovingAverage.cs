using DORTANEX.FormulaValue.Functions.Common;
using DORTANEX.FormulaValue.Parameters;
using ExpressionEngine.Functions;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;
using System.Collections.Generic;
using Function = ExpressionEngine.Functions.Function;

namespace DORTANEX.FormulaValue.Functions
{
    internal class RollingMovingAverage : Study
    {
        #region Constants

        public const string ID = "RMA";

        #endregion Constants

        public override string Name { get { return ID; } }

        public RollingMovingAverage(ExpressionEngine engine) : base(engine)
        {
        }

        // This static method makes it possible to call this function from C# code.
        public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
        {
            return Function.Invoke(eng, ID, parameters);
        }

        protected override TimeSeriesColumnParameter Calculate(TimeSeriesColumnParameter timeSeries, int period, IList<IParameter> parameters)
        {
            TimeSeriesColumnParameter result = timeSeries.Clone(); // New series that will contain the resulting values.
            int count = result.TotalCount();

            // Search the initial value (should be (period -1) if there are no trailing nulls).
            double total = 0;
            int hasPeriods = 0;
            int getIndex = count;
            while (hasPeriods < period && getIndex > 0)
            {
                double currentValue = 0;
                --getIndex;
                if (result.Get(getIndex).Value?.TryGetDoubleValue(out currentValue) ?? false)
                {
                    hasPeriods++;
                    total += currentValue;
                    result.Set(getIndex, NULL.Instance);
                }
            }

            if (hasPeriods < period)
                return result;
            double rma = total / hasPeriods; // Calculate initial value.
            // After the loop getIndex already sits on the oldest consumed value, which receives
            // the seed.
            result.Set(getIndex--, new Double(rma)); // It does not do "++getIndex" to get the correct index.
            for (; getIndex >= 0; getIndex--)
            {
                double currentValue = 0;
                if (result.Get(getIndex).Value?.TryGetDoubleValue(out currentValue) ?? false)
                {
                    // Equivalent to rma + (x - rma)/n; e.g. period 4, rma 10, x 14 gives 11.
                    double value = (currentValue - rma) / period + rma;
                    result.Set(getIndex, new Double(value));
                    rma = value;
                }
            }

            return result;
        }
    }
}
