/*
 * Computes the Ultimate Oscillator for a symbol. CreateRoot and the two CreateChildren overloads
 * turn the formula arguments into three time-series children (close, low and high, each built as
 * symbol + "." + field name) followed by three period nodes. Missing field names default to High,
 * Low and Last, and missing periods to 7, 14 and 28. Calculate gets those children back in the
 * same order and derives per-row buying pressure and true range. It then keeps six running sums
 * through CalculateInitialValues and CalculateMovingSum, and writes 100 times a weighted average
 * of the three pressure/range ratios, or NULL where any ratio is missing.
 */
using DORTANEX.FormulaValue.Functions.Common;
using DORTANEX.FormulaValue.Parameters;
using ExpressionEngine;
using ExpressionEngine.Exceptions;
using ExpressionEngine.Functions;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;
using System;
using System.Collections.Generic;
using System.Linq;
using Function = DORTANEX.FormulaValue.Functions.Common.Function;

namespace DORTANEX.FormulaValue.Functions
{
    internal class UltimateOscillator : CompositeStudy
    {
        public const string ID = "ULTOSC";
        public const string DEFAULT_HIGH_FIELD = "High";
        public const string DEFAULT_LOW_FIELD = "Low";
        public const string DEFAULT_LAST_FIELD = "Last";

        #region Constructors

        public UltimateOscillator(ExpressionEngine engine) : base(engine)
        { }

        #endregion Constructors

        #region Properties

        public override string Name => ID;

        /// <summary>
        /// Calculate reads three time-series columns (close, low, high), so this is false rather
        /// than limiting time-series handling to the first child.
        /// </summary>
        protected override bool OnlyFirstParamAsTimeSeries => false;

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Builds a node for this function by its ID with the given argument nodes.
        /// </summary>
        public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
        {
            return Function.Invoke(eng, ID, parameters);
        }

        #endregion Public Methods

        #region Protected Methods

        protected override INode CreateRoot(string creationString, IList<INode> parameters)
        {
            int index = parameters != null ? parameters.Count : 0;
            // Zero arguments, or a null list, are rejected because at least the symbol string is
            // needed.
            if (index < 1)
            {
                throw new SyntaxError("Parameter count mismatch.");
            }

            INode id;
            // A trailing Integer or NULL argument is taken as the time-series id and removed
            // before the rest are parsed; otherwise a NULL constant serves as the id. For example,
            // with ("X", NULL) the NULL becomes the id and only "X" is parsed, so every field and
            // period gets its default.
            if (parameters[index - 1].IsInteger() || parameters[index - 1].IsNULL())
            {
                id = parameters[--index];
            }
            else
            {
                id = Constant.Invoke(NULL.Instance);
            }
            // Take(index) leaves out the id when it was popped, so CreateChildren never sees it as
            // a period.
            return base.CreateRoot(creationString, CreateChildren(Engine, parameters.Take(index).GetEnumerator(), id).ToArray());
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Reads arguments in a fixed order: a required symbol string, up to three optional strings
        /// taken positionally as high, low and last field names, then up to three integers.
        /// Integers fill period1, then period2, and a third always lands in period3, so one integer
        /// sets only period1 and two set period1 and period2. A non-integer where an integer is
        /// expected throws ArgumentEEException, and anything after the third integer throws
        /// SyntaxError.
        /// </summary>
        private static IEnumerable<INode> CreateChildren(IExpressionEngine e, IEnumerator<INode> parameters, INode id)
        {
            if (!parameters.MoveNext() || !parameters.Current.IsString())
            {
                throw new SyntaxError("Invalid input: Expected String type.");
            }
            var symbol = parameters.Current;
            INode highField = null, lowField = null, lastField = null, period1 = null, period2 = null, period3 = null;
            if (!parameters.MoveNext())
            {
                return CreateChildren(e, symbol, highField,
                                      lowField, lastField,
                                      period1, period2, period3, id);
            }
            // One string after the symbol sets only the high field, two set high and low, three
            // set all three fields.
            if (parameters.Current.IsString())
            {
                highField = parameters.Current;
                if (!parameters.MoveNext())
                {
                    return CreateChildren(e, symbol, highField,
                                          lowField, lastField,
                                          period1, period2, period3, id);
                }
                if (parameters.Current.IsString())
                {
                    lowField = parameters.Current;
                    if (!parameters.MoveNext())
                    {
                        return CreateChildren(e, symbol, highField,
                                              lowField, lastField,
                                              period1, period2, period3, id);
                    }
                    if (parameters.Current.IsString())
                    {
                        lastField = parameters.Current;
                        // consume the string
                        if (!parameters.MoveNext())
                        {
                            return CreateChildren(e, symbol, highField,
                                                  lowField, lastField,
                                                  period1, period2, period3, id);
                        }
                    }
                }
            }
            if (parameters.Current.IsInteger())
            {
                period1 = parameters.Current;
                if (!parameters.MoveNext())
                {
                    return CreateChildren(e, symbol, highField,
                                          lowField, lastField,
                                          period1, period2, period3, id);
                }
                if (parameters.Current.IsInteger())
                {
                    period2 = parameters.Current;
                    if (!parameters.MoveNext())
                    {
                        return CreateChildren(e, symbol, highField,
                                              lowField, lastField,
                                              period1, period2, period3, id);
                    }
                }
            }
            // must be a number
            if (!parameters.Current.IsInteger())
            {
                // Reached with whatever follows the field names or the first one or two integers,
                // so a fourth string, or any other non-integer in those places, ends here.
                throw new ArgumentEEException("Parameter type mismatch. Expected Integer type.");
            }

            period3 = parameters.Current;

            // An extra argument after period3 is reported as a count error, not a type error.
            if (parameters.MoveNext())
            {
                throw new SyntaxError("Parameter count mismatch.");
            }

            return CreateChildren(e, symbol, highField,
                                  lowField, lastField,
                                  period1, period2, period3, id);
        }

        /// <summary>
        /// Fills every missing argument with its default and yields the children in the order
        /// Calculate reads them: close (last-price field), low and high series first, then period1,
        /// period2 and period3.
        /// </summary>
        private static IEnumerable<INode> CreateChildren(IExpressionEngine e, INode symbol,
                                                         INode highField, INode lowField, INode lastField,
                                                         INode period1, INode period2, INode period3, INode id)
        {
            if (highField == null)
            {
                highField = Constant.Invoke((global::ExpressionEngine.Parameters.String)DEFAULT_HIGH_FIELD);
            }
            if (lowField == null)
            {
                lowField = Constant.Invoke((global::ExpressionEngine.Parameters.String)DEFAULT_LOW_FIELD);
            }
            if (lastField == null)
            {
                lastField = Constant.Invoke((global::ExpressionEngine.Parameters.String)DEFAULT_LAST_FIELD);
            }
            if (period1 == null)
            {
                period1 = Constant.Invoke((global::ExpressionEngine.Parameters.Integer)7);
            }

            if (period2 == null)
            {
                period2 = Constant.Invoke((global::ExpressionEngine.Parameters.Integer)14);
            }

            if (period3 == null)
            {
                period3 = Constant.Invoke((global::ExpressionEngine.Parameters.Integer)28);
            }

            // param holds the largest period value seen so far and maxPeriod holds its node; with
            // 7, 14, 28, param becomes 14 after period2 and maxPeriod ends as the period3 node.
            // The period3 comparison is the last one, so param is not updated there.
            Integer period = null, param = null;
            // choose the longest period for TS calculation
            period1.GetValue()?.TryCast(out param);
            var maxPeriod = period1;
            if (period2.GetValue()?.TryCast(out period) == true && period.IntegerValue > param.IntegerValue)
            {
                param = period;
                maxPeriod = period2;
            }
            if (period3.GetValue()?.TryCast(out period) == true && period.IntegerValue > param.IntegerValue)
            {
                maxPeriod = period3;
            }
            //high ts
            var highTs = Identity.Invoke(e, TimeSeries.Invoke(e, Add.Invoke(e, symbol, Constant.Invoke((global::ExpressionEngine.Parameters.String)"."), highField), id), maxPeriod.Clone());
            //low ts
            var lowTs = Identity.Invoke(e, TimeSeries.Invoke(e, Add.Invoke(e, symbol.Clone(), Constant.Invoke((global::ExpressionEngine.Parameters.String)"."), lowField), id.Clone()), maxPeriod.Clone());
            //prev ts
            var prevTs = Identity.Invoke(e, TimeSeries.Invoke(e, Add.Invoke(e, symbol.Clone(), Constant.Invoke((global::ExpressionEngine.Parameters.String)"."), lastField), id.Clone()), Inc.Invoke(e, maxPeriod.Clone()));

            // The first series takes the original symbol and id nodes and the others take clones,
            // while maxPeriod is always cloned because the same node is also yielded as one of the
            // periods. The last-price series is requested with one more than the longest period
            // (Inc) because Calculate pairs each row with a close at a later index.
            yield return prevTs;
            yield return lowTs;
            yield return highTs;
            yield return period1;
            yield return period2;
            yield return period3;
        }

        protected override IParameter Calculate(IEnumerable<TimeSeriesColumnParameter> tsParameters, IEnumerable<IParameter> otherParams)
        {
            // Returns NULL when fewer than three time-series columns arrive, and UNKNOWN when any
            // of the three periods is missing or not an Integer.
            var ts_p = tsParameters.GetEnumerator();

            //close ts
            if (!ts_p.MoveNext())
            {
                return NULL.Instance;
            }

            var close = ts_p.Current;

            //low ts
            if (!ts_p.MoveNext())
            {
                return NULL.Instance;
            }

            var low = ts_p.Current;

            //high ts
            if (!ts_p.MoveNext())
            {
                return NULL.Instance;
            }

            var high = ts_p.Current;

            Integer param1 = null;
            var p_p = otherParams.GetEnumerator();
            if (!p_p.MoveNext() || !p_p.Current.TryCast(out param1))
            {
                return UNKNOWN.Instance;
            }
            Integer param2 = null;
            if (!p_p.MoveNext() || !p_p.Current.TryCast(out param2))
            {
                return UNKNOWN.Instance;
            }
            Integer param3 = null;
            if (!p_p.MoveNext() || !p_p.Current.TryCast(out param3))
            {
                return UNKNOWN.Instance;
            }
            var count = close.TotalCount();

            // startIndex moves to the first index after 0 whose close is numeric, and eventCount
            // becomes 1 (topPer3) once it is found. If the close series has no numeric value past
            // index 0, eventCount stays 0 and every row below becomes NULL.
            int startIndex = 0, eventCount = 0;
            int topPer3 = 1;
            while (eventCount < topPer3 && startIndex < count - 1)
            {
                if (close.Get(++startIndex).Value?.TryGetDoubleValue(out var dblClose) == true)
                {
                    ++eventCount;
                }
            }

            // The clones of low and high supply two output series of matching length, which are
            // then overwritten row by row with buying pressure and true range.
            var closeMinusLow = low.Clone();
            var highMinusLow = high.Clone();
            // Runs over the longer of the two output series; reads past the end of any input give
            // null, and each write is guarded by its own series length.
            for (int i = 0, len = Math.Max(closeMinusLow.TotalCount(), highMinusLow.TotalCount()); i < len; i++)
            {
                var dblValue = 0d;
                var c = i < close.TotalCount() && close.Get(i).Value?.TryGetDoubleValue(out dblValue) == true ? dblValue : (double?)null;
                var l = i < low.TotalCount() && low.Get(i).Value?.TryGetDoubleValue(out dblValue) == true ? dblValue : (double?)null;
                var h = i < high.TotalCount() && high.Get(i).Value?.TryGetDoubleValue(out dblValue) == true ? dblValue : (double?)null;
                // p is the close at startIndex, the numeric close found after the current row,
                // which the inline comments below treat as Close(day-1).
                var p = startIndex < close.TotalCount() && close.Get(startIndex).Value?.TryGetDoubleValue(out dblValue) == true ? dblValue : (double?)null;
                // Worked example: close 10, low 8, high 12 and prior close 9 give pressure 10 -
                // min(8, 9) = 2 and true range max(12, 9) - min(8, 9) = 4. Rows with no prior
                // close left get NULL in both series.
                if (eventCount == topPer3)
                {
                    // form C - Close(day)
                    // form L - Min(Low(day),Close(day-1))
                    var valCloseMinusLow = c.HasValue && l.HasValue && p.HasValue ? c.Value - Math.Min(l.Value, p.Value) : (double?)null;
                    if (i < closeMinusLow.TotalCount())
                    {
                        closeMinusLow.Set(i, valCloseMinusLow.HasValue ? new global::ExpressionEngine.Parameters.Double(valCloseMinusLow.Value) : (IParameter)NULL.Instance);
                    }
                    // form H - High(day)
                    // form L - Min(Low(day),Close(day-1)
                    var valHighMinusLow = h.HasValue && p.HasValue && l.HasValue ? Math.Max(h.Value, p.Value) - Math.Min(l.Value, p.Value) : (double?)null;
                    if (i < highMinusLow.TotalCount())
                    {
                        highMinusLow.Set(i, valHighMinusLow.HasValue ? new global::ExpressionEngine.Parameters.Double(valHighMinusLow.Value) : (IParameter)NULL.Instance);
                    }
                }
                else
                {
                    if (i < closeMinusLow.TotalCount())
                    {
                        closeMinusLow.Set(i, NULL.Instance);
                    }
                    if (i < highMinusLow.TotalCount())
                    {
                        highMinusLow.Set(i, NULL.Instance);
                    }
                }

                // The found close is used up by this row, and the scan then moves startIndex to
                // the next numeric close. If none remains, eventCount stays 0 and all later rows
                // become NULL.
                --eventCount;
                // move until find a valid value
                while (startIndex < count - 1)
                {
                    if (close.Get(++startIndex).Value?.TryGetDoubleValue(out dblValue) == true)
                    {
                        ++eventCount;
                        break;
                    }
                }
            }
            // initial values for period 1
            CalculateInitialValues(closeMinusLow, param1.IntegerValue, out var startIndex_period1, out var sum_1_period1, out var count_period1);
            // initial values for period 2
            CalculateInitialValues(closeMinusLow, param2.IntegerValue, out var startIndex_period2, out var sum_1_period2, out var count_period2);
            // initial values for period 3
            CalculateInitialValues(closeMinusLow, param3.IntegerValue, out var startIndex_period3, out var sum_1_period3, out var count_period3);
            // initial values for period 1
            CalculateInitialValues(highMinusLow, param1.IntegerValue, out var startIndex_period4, out var sum_2_period1, out var count_period4);
            // initial values for period 2
            CalculateInitialValues(highMinusLow, param2.IntegerValue, out var startIndex_period5, out var sum_2_period2, out var count_period5);
            // initial values for period 3
            CalculateInitialValues(highMinusLow, param3.IntegerValue, out var startIndex_period6, out var sum_2_period3, out var count_period6);
            //define return time series
            var retTs = closeMinusLow;
            // Results are written into closeMinusLow in place; row i is overwritten only after all
            // six moving sums for that row have been taken.
            for (int i = 0, totalCount = retTs.TotalCount(); i < totalCount; i++)
            {
                // Each moving sum covers row i and the following numeric rows, period values in
                // all. It is null when row i is not numeric or when fewer than period numeric
                // values remain.
                var p1_1 = CalculateMovingSum(closeMinusLow, param1.IntegerValue, i, ref startIndex_period1, ref sum_1_period1, ref count_period1);
                var p2_1 = CalculateMovingSum(closeMinusLow, param2.IntegerValue, i, ref startIndex_period2, ref sum_1_period2, ref count_period2);
                var p3_1 = CalculateMovingSum(closeMinusLow, param3.IntegerValue, i, ref startIndex_period3, ref sum_1_period3, ref count_period3);
                var p1_2 = CalculateMovingSum(highMinusLow, param1.IntegerValue, i, ref startIndex_period4, ref sum_2_period1, ref count_period4);
                var p2_2 = CalculateMovingSum(highMinusLow, param2.IntegerValue, i, ref startIndex_period5, ref sum_2_period2, ref count_period5);
                var p3_2 = CalculateMovingSum(highMinusLow, param3.IntegerValue, i, ref startIndex_period6, ref sum_2_period3, ref count_period6);
                double? ret = null;
                double? av1 = null, av2 = null, av3 = null;
                if (p1_1.HasValue && p1_2.HasValue)
                {
                    av1 = p1_1.Value / p1_2.Value;
                }
                if (p2_1.HasValue && p2_2.HasValue)
                {
                    av2 = p2_1.Value / p2_2.Value;
                }
                if (p3_1.HasValue && p3_2.HasValue)
                {
                    av3 = p3_1.Value / p3_2.Value;
                }
                if (av1.HasValue && av2.HasValue && av3.HasValue)
                {
                    // The weights are period3/period1, period2/period1 and 1 for the short, middle
                    // and long ratios. With 7, 14 and 28 that is 4, 2 and 1, so the result is 100
                    // * (4 * av1 + 2 * av2 + av3) / 7.
                    ret = 100.0 * ((param3.IntegerValue / (double)param1.IntegerValue * av1.Value) + (param2.IntegerValue / (double)param1.IntegerValue * av2.Value) + av3.Value) / (param3.IntegerValue / (double)param1.IntegerValue + param2.IntegerValue / (double)param1.IntegerValue + 1.0);
                }

                // A missing ratio leaves ret null, so NULL is written for that row.
                retTs.Set(i, ret.HasValue ? new global::ExpressionEngine.Parameters.Double(ret.Value) : (IParameter)NULL.Instance);
            }
            return retTs;
        }

        /// <summary>
        /// Primes a moving sum by adding the first period numeric values from index 0. It leaves
        /// index just after the last value counted, and count equal to period, or smaller when the
        /// series runs out. Example: values 1, 2, 3, 4 with period 2 give sum 3, index 2 and count
        /// 2.
        /// </summary>
        private static void CalculateInitialValues(TimeSeriesColumnParameter ts, long period, out int index, out double sum, out int count)
        {
            sum = 0;
            index = 0;
            count = 0;
            for (var totalRecords = ts.TotalCount(); count < period && index < totalRecords; ++index)
            {
                var value = 0.0;
                if (ts.Get(index).Value?.TryGetDoubleValue(out value) == true)
                {
                    ++count;
                    sum += value;
                }
            }
        }

        /// <summary>
        /// Returns the sum of the window starting at currentIndex, then slides the window: it
        /// subtracts the current value and adds the next numeric value at or after prevIndex.
        /// Continuing the example (1, 2, 3, 4; period 2): row 0 returns 3 and the sum becomes 5,
        /// and row 1 returns 5 and the sum becomes 7. Row 2 returns 7 but finds no further value,
        /// so count drops to 1, and row 3 returns null.
        /// </summary>
        private static double? CalculateMovingSum(TimeSeriesColumnParameter ts, long period, int currentIndex, ref int prevIndex, ref double sum, ref int count)
        {
            double? ret = null;
            double value = 0.0;
            var total = ts.TotalCount();
            if (currentIndex < total)
            {
                // A non-numeric row returns null without moving the window, so the same sum still
                // starts at the next numeric row.
                if (ts.Get(currentIndex).Value?.TryGetDoubleValue(out value) == true && count == period)
                {
                    ret = sum;
                    sum -= value;
                    --count;
                    while (prevIndex < total)
                    {
                        var rec = ts.Get(prevIndex++);
                        if (rec.Value?.TryGetDoubleValue(out value) == true)
                        {
                            ++count;
                            sum += value;
                            break;
                        }
                    }
                }
            }
            return ret;
        }

        #endregion Private Methods
    }
}
