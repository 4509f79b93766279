/*
 * Computes Williams' accumulation/distribution per bar from Last, High and Low columns. CreateRoot
 * parses arguments like the weighted close study but returns three child nodes: Last passed
 * through Common.Identity with a constant 2, then High and Low. Calculate reads the evaluated
 * columns in that same order. For each index it compares Last with the nearest numeric Last at a
 * higher index and writes the signed distance to the true low or true high. Values are not summed
 * across bars.
 */
using ExpressionEngine.Exceptions;
using ExpressionEngine.Functions;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;
using System.Collections.Generic;
using System.Linq;
using DORTANEX.FormulaValue.Functions.Common;
using DORTANEX.FormulaValue.Parameters;
using Function = DORTANEX.FormulaValue.Functions.Common.Function;

namespace DORTANEX.FormulaValue.Functions
{
	class WilliamsAccumulationDistributionIndex : CompositeStudy
	{
		public const string ID = "AD";
		public const string DEFAULT_LAST_FIELD = "Last";
		public const string DEFAULT_HIGH_FIELD = "High";
		public const string DEFAULT_LOW_FIELD = "Low";
		public override string Name
		{
			get
			{
				return WilliamsAccumulationDistributionIndex.ID;
			}
		}

		protected override bool OnlyFirstParamAsTimeSeries
		{
			get { return false; }
		}

		public WilliamsAccumulationDistributionIndex(ExpressionEngine engine) : base(engine)
		{
		}
		public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
		{
			return Function.Invoke(eng, WilliamsAccumulationDistributionIndex.ID, parameters);
		}
		protected override INode CreateRoot(string creationString, IList<INode> parameters)
		{
			IParameter id = null;
			var pp = parameters.Select(it =>
			{
				using (it)
					return it.GetValue();
			}).ToArray();
			Integer wn;
			if (pp != null && pp.LastOrDefault().TryCast(out wn))
				id = wn;
			else
				id = NULL.Instance;

			// Arguments are cut at the first value that is the same object as id, and the three
			// children become the base's node list.
			return base.CreateRoot(creationString, CreateChildren(Engine, pp.TakeWhile(it => it != id).GetEnumerator(), id).ToArray());
		}
		/// <summary>
		/// Requires a String symbol, then up to three String field names in the order last, high,
		/// low. Anything else raises SyntaxError or ArgumentEEException.
		/// </summary>
		private static IEnumerable<INode> CreateChildren(IExpressionEngine e, IEnumerator<IParameter> parameters, IParameter id)
		{
			String symbol;
			if (!parameters.MoveNext() || !parameters.Current.TryCast(out symbol))
				throw new SyntaxError("Invalid input: Expected String type.");

			String lastField = null;
			String highField = null;
			String lowField = null;

			if (!parameters.MoveNext())
				return CreateChildren(e, symbol, lastField, highField, lowField, id);
			else
				if (!parameters.Current.TryCast(out lastField))
				throw new ArgumentEEException("Parameter type mismatch. Expected String type.");
			else if (parameters.MoveNext())
				if (!parameters.Current.TryCast(out highField))
					throw new ArgumentEEException("Parameter type mismatch. Expected String type.");
				else if (parameters.MoveNext())
					if (!parameters.Current.TryCast(out lowField))
						throw new ArgumentEEException("Parameter type mismatch. Expected String type.");
					else if (parameters.MoveNext())
						throw new SyntaxError("Parameter count mismatch.");

			return CreateChildren(e, symbol, lastField, highField, lowField, id);
		}
		private static IEnumerable<INode> CreateChildren(IExpressionEngine e, String symbol, String lastField, String highField, String lowField, IParameter id)
		{
			var last = Common.Identity.Invoke(e,
				CreateTSNode(e, symbol, lastField ?? DEFAULT_LAST_FIELD, id),
				Constant.Invoke((global::ExpressionEngine.Parameters.Integer)2));
			var high = CreateTSNode(e, symbol, highField ?? DEFAULT_HIGH_FIELD, id);
			var low = CreateTSNode(e, symbol, lowField ?? DEFAULT_LOW_FIELD, id);
			// The yield order last, high, low must match the order in which Calculate pulls
			// columns from its enumerator.
			yield return last;
			yield return high;
			yield return low;
		}
		private static INode CreateTSNode(IExpressionEngine e, String symbol, String field, IParameter id)
		{
			var columnName = Add.Invoke(e,
				Constant.Invoke(symbol),
				Constant.Invoke((global::ExpressionEngine.Parameters.String)"."),
				Constant.Invoke(field));

			return TimeSeries.Invoke(e, columnName, Constant.Invoke(id));
		}
		protected override IParameter Calculate(IEnumerable<TimeSeriesColumnParameter> tsParameters)
		{
			var enu = tsParameters.GetEnumerator();
			// Fewer than three columns give NULL instead of a series.
			if (!enu.MoveNext())
				return NULL.Instance;
			var last = enu.Current;
			if (!enu.MoveNext())
				return NULL.Instance;
			var high = enu.Current;
			if (!enu.MoveNext())
				return NULL.Instance;
			var low = enu.Current;

			var count = last.TotalCount();
			int period = 0;
			int i = 0;
			int c = 1;
			// Finds the first index above 0 with a numeric Last. Period becomes 1 (equal to c)
			// when one exists; otherwise it stays 0 and no true range is formed.
			while (period < c && i < count - 1)
			{
				double value = 0;
				if (last.Get(++i).Value?.TryGetDoubleValue(out value) == true)
					++period;
			}

			var ret = last.Clone();
			int totalCount = ret.TotalCount();
			for (int start = 0; start < totalCount; start++)
			{
				double temp = 0;
				// Each input counts only when start lies inside its column and the value converts
				// to double. Otherwise it is null, and the bar may end up NULL.
				double? curLow = start < low.TotalCount() && low.Get(start).Value?.TryGetDoubleValue(out temp) == true
					? temp : (double?)null;
				double? curHigh = start < high.TotalCount() && high.Get(start).Value?.TryGetDoubleValue(out temp) == true
					? temp : (double?)null;
				double? curLast = start < last.TotalCount() && last.Get(start).Value?.TryGetDoubleValue(out temp) == true
					? temp : (double?)null;
				// prevLast is read at index i, and only while i is ahead of start.
				double? prevLast = start < i && i < last.TotalCount() && last.Get(i).Value?.TryGetDoubleValue(out temp) == true
					? temp : (double?)null;

				double? trueLow = null, trueHigh = null;
				if (period == c)
				{
					if (curLow.HasValue && prevLast.HasValue) trueLow = System.Math.Min(curLow.Value, prevLast.Value);
					if (curHigh.HasValue && prevLast.HasValue) trueHigh = System.Math.Max(curHigh.Value, prevLast.Value);
				}
				double? adl = null;
				// For example, Last 10 after 9 with Low 8 gives 10 − min(8, 9) = 2, and Last 8
				// after 9 with High 10 gives 8 − max(10, 9) = −2. An equal Last gives 0.
				if (curLast.HasValue && prevLast.HasValue)
				{
					if (curLast.Value > prevLast.Value)
					{
						if (trueLow.HasValue)
							adl = curLast.Value - trueLow.Value;
					}
					else if (curLast.Value < prevLast.Value)
					{
						if (trueHigh.HasValue)
							adl = curLast.Value - trueHigh.Value;
					}
					else
						adl = 0;
				}
				if (adl.HasValue)
					ret.Set(start, new Double(adl.Value));
				else
					ret.Set(start, NULL.Instance);
				// Once the following start reaches i, consumes the previous-bar slot and advances i
				// to the next numeric Last so that start compares against it.
				if (i > start + 1)
					continue;
				// Removes the consumed slot from period, then scans for the next numeric Last. If
				// none remains, period stays below c and later bars get no true range.
				period--;
				while (i < count - 1)
				{
					double value = 0;
					if (last.Get(++i).Value?.TryGetDoubleValue(out value) == true)
					{
						++period;
						break;
					}
				}
			}
			return ret;
		}
	}
}
