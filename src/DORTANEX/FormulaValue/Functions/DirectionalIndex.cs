/*
 * Computes a directional index column from the high, low and last series of one symbol. CreateRoot
 * splits off a trailing id argument, and CreateChildren checks the rest and builds three series
 * nodes plus a period, in the order Calculate reads them back. Calculate first fills working
 * columns row by row with true range, +DM and −DM, taking the prior bar from the next numeric
 * entry at a higher index. It then seeds running sums from the highest indices and walks down to
 * row 0, writing one DX value per row into the true-range column, which it returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORTANEX.FormulaValue.Functions.Common;
using DORTANEX.FormulaValue.Parameters;
using ExpressionEngine;
using ExpressionEngine.Exceptions;
using ExpressionEngine.Functions;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;
using String = ExpressionEngine.Parameters.String;
using Double = ExpressionEngine.Parameters.Double;
using Function = DORTANEX.FormulaValue.Functions.Common.Function;

namespace DORTANEX.FormulaValue.Functions
{
    class DirectionalIndex : CompositeStudy
    {
        public const string ID = "DX";
        public const string DEFAULT_HIGH_FIELD = "High";
        public const string DEFAULT_LOW_FIELD = "Low";
        public const string DEFAULT_LAST_FIELD = "Last";
        public override string Name { get { return ID; } }
        protected override bool OnlyFirstParamAsTimeSeries { get { return false; } }

        public DirectionalIndex(ExpressionEngine engine) : base(engine) { }

        public new static INode Invoke(IExpressionEngine eng, params INode[] parameters)
        {
            return Function.Invoke(eng, ID, parameters);
        }
        public new static INode Invoke(IExpressionEngine eng, IList<INode> parameters)
        {
            return Function.Invoke(eng, ID, parameters);
        }

        /// <summary>
        /// A trailing Integer or NULL argument is taken off and used as the series id, not as the
        /// period; without one the id is a NULL constant. So ("ABC", 14) makes 14 the id and keeps
        /// the default period, while ("ABC", 14, 2) gives period 14 and id 2.
        /// </summary>
        protected override INode CreateRoot(string creationString, IList<INode> parameters)
        {
            int length = parameters?.Count ?? 0;
            if (length < 1) throw new SyntaxError("Parameter count mismatch.");

            INode period;
            if (parameters[length - 1].IsInteger() || parameters[length - 1].IsNULL())
            {
                period = parameters[--length];
            }
            else
            {
                period = Constant.Invoke(NULL.Instance);
            }

            return base.CreateRoot(creationString, CreateChildren(Engine, parameters.Take(length).GetEnumerator(), period).ToArray());
        }

        /// <summary>
        /// Expects a symbol String, then up to three optional Strings taken in order as the high,
        /// low and last field names, then one optional Integer period, and nothing after it. A
        /// missing or non-String first argument, a non-Integer where the period goes (a fourth
        /// String included), or any argument after the period raises an error.
        /// </summary>
        private static IEnumerable<INode> CreateChildren(IExpressionEngine e, IEnumerator<INode> parameters, INode id)
        {
            if (!parameters.MoveNext() || !parameters.Current.IsString())
            {
                throw new SyntaxError("Invalid input: Expected String type.");
            }
            INode symbol = parameters.Current;
            INode highField = null;
            INode lowField = null;
            INode lastField = null;
            INode period = null;

            if (!parameters.MoveNext())
                return CreateChildren(e, symbol, highField, lowField, lastField, period, id);

            if (parameters.Current.IsString())
            {
                highField = parameters.Current;
                if (!parameters.MoveNext())
                    return CreateChildren(e, symbol, highField, lowField, lastField, period, id);

                if (parameters.Current.IsString())
                {
                    lowField = parameters.Current;
                    if (!parameters.MoveNext())
                        return CreateChildren(e, symbol, highField, lowField, lastField, period, id);

                    if (parameters.Current.IsString())
                    {
                        lastField = parameters.Current;
                        if (!parameters.MoveNext())
                            return CreateChildren(e, symbol, highField, lowField, lastField, period, id);
                    }

                }
            }

            if (!parameters.Current.IsInteger())
            {
                throw new ArgumentEEException("Parameter type mismatch. Expected Integer type.", null);
            }

            period = parameters.Current;

            if (parameters.MoveNext())
            {
                throw new SyntaxError("Parameter count mismatch.");
            }

            return CreateChildren(e, symbol, highField, lowField, lastField, period, id);
        }

        /// <summary>
        /// Omitted fields become High, Low and Last and the period becomes 9. Each series is looked
        /// up as symbol + "." + field with the given id, and the three series are yielded before
        /// the period because Calculate reads them in that order.
        /// </summary>
        private static IEnumerable<INode> CreateChildren(IExpressionEngine e, INode symbol, INode highField, INode lowField, INode lastField, INode period, INode id)
        {
            if (highField == null)
                highField = Constant.Invoke((String)DEFAULT_HIGH_FIELD);
            if (lowField == null)
                lowField = Constant.Invoke((String)DEFAULT_LOW_FIELD);
            if (lastField == null)
                lastField = Constant.Invoke((String)DEFAULT_LAST_FIELD);
            if (period == null)
                period = Constant.Invoke((Integer)9);

            INode minPeriod = Inc.Invoke(e, period.Clone());

            INode ts = Identity.Invoke(e, TimeSeries.Invoke(e, Add.Invoke(e, symbol, Constant.Invoke((String)"."), highField), id), minPeriod);
            INode lowTs = Identity.Invoke(e, TimeSeries.Invoke(e, Add.Invoke(e, symbol.Clone(), Constant.Invoke((String)"."), lowField), id.Clone()), minPeriod.Clone());
            INode lastTs = Identity.Invoke(e, TimeSeries.Invoke(e, Add.Invoke(e, symbol.Clone(), Constant.Invoke((String)"."), lastField), id.Clone()), minPeriod.Clone());

            yield return ts;
            yield return lowTs;
            yield return lastTs;
            yield return period;
        }

        protected override IParameter Calculate(IEnumerable<TimeSeriesColumnParameter> tsParameters, IEnumerable<IParameter> otherParams)
        {
            // Needs the high, low and last columns in that order and an Integer period as the
            // first other parameter. Fewer than three columns gives NULL, and a missing or
            // non-Integer period gives UNKNOWN.
            var e = tsParameters.GetEnumerator();
            if (!e.MoveNext()) return NULL.Instance;
            TimeSeriesColumnParameter high = e.Current;
            if (!e.MoveNext()) return NULL.Instance;
            TimeSeriesColumnParameter low = e.Current;
            if (!e.MoveNext()) return NULL.Instance;
            TimeSeriesColumnParameter last = e.Current;

            Integer period;
            var eOther = otherParams.GetEnumerator();
            if (!eOther.MoveNext() || !eOther.Current.TryCast(out period))
                return UNKNOWN.Instance;

            // With minPeriod 1, FindNextIndex moves each pointer to the next numeric entry above
            // its start and sets the count to 1 when one is found. The code uses that higher index
            // as the prior bar, and a count other than 1 means no prior value.
            int minPeriod = 1;
            int highCount = 0;
            int lowCount = 0;
            int lastCount = 0;

            int highCurrIndex = FindNextIndex(high, minPeriod, 0, ref highCount);
            int lowCurrIndex = FindNextIndex(low, minPeriod, 0, ref lowCount);
            int lastCurrIndex = FindNextIndex(last, minPeriod, 0, ref lastCount);
            // The clones become output columns: dx gets the true range, pDM14 the +DM and mDM14
            // the −DM. Each write checks that clone's own TotalCount because the loop runs to the
            // longest input.
            TimeSeriesColumnParameter pDM14 = high.Clone();
            TimeSeriesColumnParameter mDM14 = low.Clone();
            TimeSeriesColumnParameter dx = last.Clone();

            int total = Math.Max(Math.Max(high.TotalCount(), low.TotalCount()), last.TotalCount());
            int startDx, startHigh, startLow;
            double val = 0;
            for (int i = 0; i < total; i++)
            {
                double? h = i >= high.TotalCount() || high.Get(i).Value?.TryGetDoubleValue(out val) != true ? (double?)null : val;
                double? l = i >= low.TotalCount() || low.Get(i).Value?.TryGetDoubleValue(out val) != true ? (double?)null : val;
                double? pH = highCurrIndex >= high.TotalCount() || high.Get(highCurrIndex).Value?.TryGetDoubleValue(out val) != true ? (double?)null : val;
                double? pL = lowCurrIndex >= low.TotalCount() || low.Get(lowCurrIndex).Value?.TryGetDoubleValue(out val) != true ? (double?)null : val;
                double? pLast = lastCurrIndex >= last.TotalCount() || last.Get(lastCurrIndex).Value?.TryGetDoubleValue(out val) != true ? (double?)null : val;

                if (lastCount == minPeriod && h != null && l != null && pLast != null)
                {
                    // Example: h 12, l 10 and prior last 9 give max(2, 3, 1) = 3.
                    double trueRange = Math.Max(h.Value - l.Value, Math.Max(Math.Abs(h.Value - pLast.Value), Math.Abs(l.Value - pLast.Value)));
                    if (i < dx.TotalCount()) dx.Set(i, new Double(trueRange));
                }
                else if (i < dx.TotalCount())
                {
                    dx.Set(i, NULL.Instance);
                }

                lastCount--;
                lastCurrIndex = FindNextIndex(last, minPeriod, lastCurrIndex, ref lastCount);

                // Example: h 12, prior h 10, l 8 and prior l 9 give an up-move of 2 and a
                // down-move of 1, so +DM is 2 and −DM is 0.
                if (highCount == minPeriod && lowCount == minPeriod && h != null && pH != null && l != null && pL != null)
                {
                    // Only the larger of the up-move and down-move is kept, and only when it is
                    // positive; the other is 0. When the two are equal, both are 0.
                    double pDm = h.Value - pH.Value > pL.Value - l.Value && h.Value - pH.Value > 0 ? h.Value - pH.Value : 0;
                    if (i < pDM14.TotalCount()) pDM14.Set(i, new Double(pDm));
                    double mDm = pL.Value - l.Value > h.Value - pH.Value && pL.Value - l.Value > 0 ? pL.Value - l.Value : 0;
                    if (i < mDM14.TotalCount()) mDM14.Set(i, new Double(mDm));
                }
                else
                {
                    if (i < pDM14.TotalCount()) pDM14.Set(i, NULL.Instance);
                    if (i < mDM14.TotalCount()) mDM14.Set(i, NULL.Instance);
                }
                highCount--;
                highCurrIndex = FindNextIndex(high, minPeriod, highCurrIndex, ref highCount);
                lowCount--;
                lowCurrIndex = FindNextIndex(low, minPeriod, lowCurrIndex, ref lowCount);
            }

            // Each running sum starts as the total of the last period numeric entries of its
            // column, with the lowest index used as its start. initialPdm comes from the
            // true-range column, initialMdm from +DM and initiall from −DM, and CalculateDXValue
            // takes them in that order.
            double? initialPdm = CalculateInitialValue(dx, period.IntegerValue, out startDx);
            double? initialMdm = CalculateInitialValue(pDM14, period.IntegerValue, out startHigh);
            double? initiall = CalculateInitialValue(mDM14, period.IntegerValue, out startLow);
            // result is the dx column itself, so DX values overwrite its rows in place as the loop
            // descends.
            TimeSeriesColumnParameter result = dx;
            total = result.TotalCount();

            for (int i = total - 1; i >= 0; i--)
            {
                // Rows above any start index get NULL, and so do all remaining rows once a start
                // index has dropped to −1.
                if (i > startDx || i > startHigh || i > startLow)
                {
                    result.Set(i, NULL.Instance);
                    continue;
                }
                double? dxValue = CalculateDXValue(initialPdm, initialMdm, initiall);
                if (dxValue != null)
                    result.Set(i, new Double(dxValue.Value));
                else
                    result.Set(i, NULL.Instance);

                // Each sum then takes the next lower numeric entry of its column as sum − sum /
                // period + value, e.g. 90 − 90/9 + 12 = 92. When no entry is left, the sum becomes
                // null.
                double? currPdm = FindPreviousDouble(dx, ref startDx);
                initialPdm = currPdm == null ? (double?)null : initialPdm - initialPdm / period.IntegerValue + currPdm.Value;
                double? currMdm = FindPreviousDouble(pDM14, ref startHigh);
                initialMdm = currMdm == null ? (double?)null : initialMdm - initialMdm / period.IntegerValue + currMdm.Value;
                double? currl = FindPreviousDouble(mDM14, ref startLow);
                initiall = currl == null ? (double?)null : initiall - initiall / period.IntegerValue + currl.Value;
            }

            return result;
        }

        /// <summary>
        /// Steps up from startIndex, never examining startIndex itself, and adds 1 to count for
        /// each numeric entry until count reaches period or the last index is reached. It returns
        /// where it stopped, so with nothing numeric left it returns the last index and leaves
        /// count unchanged.
        /// </summary>
        private static int FindNextIndex(TimeSeriesColumnParameter ts, int period, int startIndex, ref int count)
        {
            int total = ts.TotalCount();
            int index = startIndex;
            while (count < period && index < total - 1)
            {
                double val;
                if (ts.Get(++index).Value?.TryGetDoubleValue(out val) == true)
                    count++;
            }
            return index;
        }

        /// <summary>
        /// Moves index down to the nearest lower numeric entry and returns its value. If index
        /// starts at 0 or out of range, or no lower entry is numeric, index becomes −1 and the
        /// result is null.
        /// </summary>
        private static double? FindPreviousDouble(TimeSeriesColumnParameter ts, ref int index)
        {
            while (index > 0 && index < ts.TotalCount())
            {
                double val = 0;
                if (ts.Get(--index).Value?.TryGetDoubleValue(out val) == true)
                    return val;
            }
            index = -1;
            return null;
        }

        /// <summary>
        /// Adds up the first period numeric entries met while walking down from the last index,
        /// leaving index on the lowest one counted. For example, 30 numeric rows and period 9 sum
        /// rows 29 to 21, with index 21. With fewer numeric entries than period, the result is
        /// null.
        /// </summary>
        private static double? CalculateInitialValue(TimeSeriesColumnParameter ts, long period, out int index)
        {
            int total = ts.TotalCount();
            double sum = 0;
            int count = 0;
            index = total;

            while (count < period && index > 0)
            {
                index--;
                double val = 0;
                if (ts.Get(index).Value?.TryGetDoubleValue(out val) != true)
                    continue;
                count++;
                sum += val;
            }

            if (count == period) return sum;
            return null;
        }

        /// <summary>
        /// Turns the smoothed +DM and −DM into percentages of the first argument and returns 100 ×
        /// |difference| / sum. Example: inputs 20, 6 and 2 give 30 and 10, so the result is 100 ×
        /// 20 / 40 = 50. If any input is null, the result is null.
        /// </summary>
        protected virtual double? CalculateDXValue(double? tr14, double? pDM14, double? mDM14)
        {
            if (tr14 != null && pDM14 != null && mDM14 != null)
            {
                double dxPlus = 100 * (pDM14.Value / tr14.Value);
                double dxMinus = 100 * (mDM14.Value / tr14.Value);
                double diff = Math.Abs(dxPlus - dxMinus);
                double sum = dxPlus + dxMinus;
                return 100 * (diff / sum);
            }
            return null;
        }
    }
}
