/*
 * Builds the Commodity Channel Index as an expression tree and then evaluates it. CreateRoot takes
 * a trailing integer or NULL off the arguments and passes the rest to CreateChildren.
 * CreateChildren reads a symbol, up to three field names and an optional period, and fills in
 * defaults. It then emits three children: the typical price (high + low + last) / 3, its moving
 * average over the period, and the period itself. Calculate receives the two series and the
 * period, and for each point divides its distance from the average by 0.015 times the mean
 * absolute deviation.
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
    /// <summary>
    /// Commodity Channel Index Function Class 
    /// CCI(Symbol, HighField, LowField, LastField, Period)
    /// </summary>
    class CommodityChannelIndex : CompositeStudy
    {
        public const string ID = "CCI";

        /// <summary>
        /// These field names are used when the formula leaves them out. Each one is joined to the
        /// symbol as symbol + "." + field.
        /// </summary>
        public const string DEFAULT_HIGH_FIELD = "High";
        public const string DEFAULT_LOW_FIELD = "Low";
        public const string DEFAULT_LAST_FIELD = "Last";

        public CommodityChannelIndex(ExpressionEngine engine)
        : base(engine)
        {
        }

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
        {
            return Function.Invoke(eng, ID, parameters);
        }

        public static INode Invoke(IExpressionEngine eng, IList<INode> parameters)
        {
            return Function.Invoke(eng, ID, parameters);
        }

        public override string Name
        {
            get { return ID; }
        }

        /// <summary>
        /// Calculate consumes two time-series inputs, the typical price and its average, not just
        /// the first parameter.
        /// </summary>
        protected override bool OnlyFirstParamAsTimeSeries
        {
            get
            {
                return false;
            }
        }

        protected override INode CreateRoot(
            string creationString, IList<INode> parameters)
        {
            // A null list counts as zero parameters, so the call fails with a SyntaxError.
            int pCount = parameters == null ?
                0 : parameters.Count;

            if (pCount < 1)
            {
                throw new SyntaxError("Parameter count mismatch.");
            }

            INode period;
            // A trailing integer or NULL is taken out of the count and becomes the second argument
            // of every TimeSeries call; otherwise a NULL constant takes that place. Example:
            // CCI("X", 14) leaves only "X" for the parser, so 14 goes to TimeSeries and the
            // moving-average period falls back to 9.
            if (parameters[pCount - 1].IsInteger() ||
                parameters[pCount - 1].IsNULL())
            {
                period = parameters[--pCount];
            }
            else
            {
                period = Constant.Invoke(global::ExpressionEngine.Parameters.NULL.Instance);
            }

            // Take(pCount) drops the node taken off above. ToArray runs the lazy builder so that
            // all three children exist before the base root is made.
            var ar = CreateChildren(Engine, parameters.Take(pCount).GetEnumerator(), period).ToArray();
            return base.CreateRoot(creationString, ar);
        }

        private static IEnumerable<INode> CreateChildren(
            IExpressionEngine e, IEnumerator<INode> parameters, INode id)
        {
            // Parsing is positional. The first argument must be a string symbol. Up to three
            // further strings fill high, low and last in that order. The first non-string must be
            // an integer period that ends the list.
            if (!parameters.MoveNext() || !parameters.Current.IsString())
            {
                throw new SyntaxError("Invalid input: Expected String type.");
            }

            INode symbol = parameters.Current;
            INode highField = null;
            INode lowField = null;
            INode lastField = null;
            INode period = null;

            // Each early return covers a list that stops after that string. The later fields stay
            // null and get their defaults in the overload below.
            if (!parameters.MoveNext())
            {
                return CreateChildren(e, symbol, highField, lowField, lastField, period, id);
            }
            else if (parameters.Current.IsString())
            {
                highField = parameters.Current;

                if (!parameters.MoveNext())
                {
                    return CreateChildren(e, symbol, highField, lowField, lastField, period, id);
                }
                else if (parameters.Current.IsString())
                {
                    lowField = parameters.Current;

                    if (!parameters.MoveNext())
                    {
                        return CreateChildren(e, symbol, highField, lowField, lastField, period, id);
                    }
                    else if (parameters.Current.IsString())
                    {
                        lastField = parameters.Current;

                        if (!parameters.MoveNext())
                        {
                            return CreateChildren(e, symbol, highField, lowField, lastField, period, id);
                        }
                    }
                }
            }

            // This point is reached when a non-string follows the symbol or a field, or when a
            // fourth string follows the last field. Anything but an integer is rejected.
            if (!parameters.Current.IsInteger())
            {
                throw new ArgumentEEException("Parameter type mismatch. Expected Integer type.");
            }

            period = parameters.Current;

            // Nothing may follow the period.
            if (parameters.MoveNext())
            {
                throw new SyntaxError("Parameter count mismatch.");
            }

            return CreateChildren(e, symbol, highField, lowField, lastField, period, id);
        }

        /// <summary>
        /// Because this method uses yield, its body runs only when the sequence is enumerated, and
        /// that includes the default filling.
        /// </summary>
        private static IEnumerable<INode> CreateChildren(
            IExpressionEngine e, INode symbol, INode highField, INode lowField, INode lastField, INode period, INode id)
        {
            // Missing fields and a missing period become the constants "High", "Low", "Last" and
            // 9.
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

            if (period == null)
            {
                period = Constant.Invoke((Integer)9);
            }

            // Each input is the symbol + "." + field node, wrapped in TimeSeries with the id node
            // and then in Identity with the constant 2. The second and third branches clone symbol
            // and id so that each branch holds its own node instances.
            var tp = Identity.Invoke(
                e,
                TimeSeries.Invoke(
                    e,
                    Add.Invoke(
                        e,
                        symbol,
                        Constant.Invoke((global::ExpressionEngine.Parameters.String)"."),
                        highField),
                    id),
                Constant.Invoke((Integer)2));

            var l = Identity.Invoke(e, TimeSeries.Invoke(
                    e,
                    Add.Invoke(
                        e,
                        symbol.Clone(),
                        Constant.Invoke((global::ExpressionEngine.Parameters.String)"."),
                        lowField),
                    id.Clone()),
                Constant.Invoke((Integer)2));

            var c = Identity.Invoke(e, TimeSeries.Invoke(
                    e,
                    Add.Invoke(
                        e,
                        symbol.Clone(),
                        Constant.Invoke((global::ExpressionEngine.Parameters.String)"."),
                        lastField),
                    id.Clone()),
                Constant.Invoke((Integer)2));

            // This is the typical price, (high + low + last) / 3. For example, high 12, low 8 and
            // last 10 give 10.
            var tp_div_3 = Div.Invoke(
                e,
                Add.Invoke(
                    e,
                    tp,
                    l,
                    c),
                Constant.Invoke((Integer)3));

            // tp_div_3 is cloned here because the original node is also yielded as a child of its
            // own.
            var maOfTp = MovingAverage.Invoke(e, tp_div_3.Clone(), period.Clone());

            // Calculate reads the typical price and then its average, in this order, from its
            // time-series inputs, and reads the period from its other inputs.
            yield return tp_div_3;
            yield return maOfTp;
            yield return period;
        }

        /// <summary>
        /// If there are fewer than two time-series inputs the result is NULL. A missing or
        /// non-integer period gives UNKNOWN.
        /// </summary>
        protected override IParameter Calculate(IEnumerable<TimeSeriesColumnParameter> tsParameters, IEnumerable<IParameter> otherParams)
        {
            var itor = tsParameters.GetEnumerator();
            if (!itor.MoveNext())
            {
                return global::ExpressionEngine.Parameters.NULL.Instance;
            }

            TimeSeriesColumnParameter tp_div_3, maOfTp;
            tp_div_3 = itor.Current;

            if (!itor.MoveNext())
            {
                return global::ExpressionEngine.Parameters.NULL.Instance;
            }

            maOfTp = itor.Current;

            Integer period;
            var itorOtherParams = otherParams.GetEnumerator();
            if (!itorOtherParams.MoveNext() ||
                !itorOtherParams.Current.TryCast(out period))
            {
                return global::ExpressionEngine.Parameters.UNKNOWN.Instance;
            }

            long p = period.IntegerValue;

            // Results are written into a clone of the typical price. A write at ix does not
            // disturb the deviation loop, which only reads indices after ix.
            var result = tp_div_3.Clone();
            int count = result.TotalCount();
            for (int ix = 0; ix < count; ++ix)
            {
                double val = 0.0;
                // Non-numeric points keep their value. A point whose average is not numeric
                // becomes NULL.
                if (!(result.Get(ix).Value?.TryGetDoubleValue(out val) ?? false))
                {
                    continue;
                }

                double ma;
                if (!(maOfTp.Get(ix).Value?.TryGetDoubleValue(out ma) ?? false))
                {
                    result.Set(ix, global::ExpressionEngine.Parameters.NULL.Instance);
                    continue;
                }

                // The current point's deviation is counted in the sum, and cnt is increased
                // for it.
                double sum = Math.Abs(val - ma);
                int cnt = 1;
                int nextIndex = ix + 1;
                // Collects the next p - 1 valid points after ix, skipping non-numeric ones, and
                // measures each against this point's average.
                while (cnt < p && nextIndex < count)
                {
                    var ts = result.Get(nextIndex++);
                    double nextVal = 0.0;
                    if (!(ts.Value?.TryGetDoubleValue(out nextVal) ?? false))
                    {
                        continue;
                    }
                    ++cnt;
                    sum += Math.Abs(nextVal - ma);
                }

                // The point becomes NULL when fewer than p valid points remain from ix to the end,
                // which happens near the end of the series. Example with p = 3, values 10, 12, 14
                // and average 12: the sum is 2 + 0 + 2 = 4, so CCI = (10 - 12) / (0.015 × 4/3) =
                // -100.
                if (cnt != p || sum == 0)
                {
                    result.Set(ix, global::ExpressionEngine.Parameters.NULL.Instance);
                    continue;
                }

                // The sum holds p deviations and is divided by p. 0.015 is the usual CCI
                // scaling constant, and a sum of zero leaves the point NULL above.
                sum /= p;
                double temp = (val - ma) / (0.015 * sum);
                result.Set(ix, new global::ExpressionEngine.Parameters.Double(temp));
            }
            return result;
        }
    }
}
