/*
 * Computes a linearly weighted moving average of a time series column, with weights 1 to period
 * divided by period × (period + 1) / 2. Calculate works on a clone, walking from the last index
 * downward and skipping non-numeric entries. It seeds the first window, then updates its sums in
 * constant time per value.
 */
using ExpressionEngine;
using ExpressionEngine.Functions;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;
using DORTANEX.FormulaValue.Parameters;
using System.Collections.Generic;
using DORTANEX.FormulaValue.Functions.Common;
using Function = DORTANEX.FormulaValue.Functions.Common.Function;

namespace DORTANEX.FormulaValue.Functions
{
	class WeightedMovingAverage : Study
	{
		public const string ID = "WMA";
		public override string Name
		{
			get
			{
				return WeightedMovingAverage.ID;
			}
		}
		public WeightedMovingAverage(ExpressionEngine engine) : base(engine)
		{
		}
		public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
		{
			return Function.Invoke(eng, WeightedMovingAverage.ID, parameters);
		}
		protected override TimeSeriesColumnParameter Calculate(TimeSeriesColumnParameter timeSeries, int period, IList<IParameter> parameters)
		{
			var ret = timeSeries.Clone();
			int n = period;
			var denom = .5 * n * (n + 1);
			var count = ret.TotalCount();
			var queue = new Queue<double>();
			double sum = 0;
			double wsum = 0;
			var i = count;
			int s = 0;
			while (s < n && i > 0)
			{
				--i;
				double val = 0;
				if (ret.Get(i).Value?.TryGetDoubleValue(out val) == true)
				{
					++s;
					sum += val;
					wsum += val * s;
					ret.Set(i, NULL.Instance);
					queue.Enqueue(val);
				}
			}
			// With fewer than period numeric values, the seeded entries stay NULL and nothing is
			// averaged.
			if (s < n)
				return ret;
			ret.Set(i--, new Double(wsum / denom));
			for (; i >= 0; --i)
			{
				double val = 0;
				if (ret.Get(i).Value?.TryGetDoubleValue(out val) == true)
				{
					// Moving one numeric value lower, the new value takes weight n and every older
					// value loses one weight, which drops the queue's oldest value. For example, n
					// = 2 over values 1, 2, 3 read from the top index gives 5/3, then 8/3.
					wsum = wsum + val * n - sum;
					sum = sum - queue.Dequeue() + val;
					var value = wsum / denom;
					ret.Set(i, new Double(value));
					queue.Enqueue(val);
				}
			}
			return ret;
		}
	}
}
