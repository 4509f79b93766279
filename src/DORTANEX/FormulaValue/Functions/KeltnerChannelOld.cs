/*
 * Builds an older two-band channel from a symbol, optional field names, one period and a
 * multiplier. CreateRoot strips an optional trailing id, and the enumerator overload of
 * CreateChildren parses the arguments. The node overload fills in defaults and builds high, low
 * and close series. Its centre is a moving average of the typical price, and its width is a moving
 * average of the high-low range scaled by the multiplier. Only the upper and lower bands are
 * returned, and Calculate wraps them in an UpAndDnOutputParameter.
 */
using System.Collections.Generic;
using DORTANEX.FormulaValue.Functions.Common;
using DORTANEX.FormulaValue.Parameters;
using ExpressionEngine;
using ExpressionEngine.Exceptions;
using ExpressionEngine.Functions;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;
using System.Linq;
using Function = DORTANEX.FormulaValue.Functions.Common.Function;

namespace DORTANEX.FormulaValue.Functions
{
    class KeltnerChannelOld : CompositeStudy
    {
        public const string ID = "KC_OLD_1960";
        public const string DEFAULT_HIGH_FIELD = "High";
        public const string DEFAULT_LOW_FIELD = "Low";
        public const string DEFAULT_LAST_FIELD = "Last";
        public const double DEFAULT_MULTIPLIER = 2.0;

        public override string Name => ID;

        protected override bool OnlyFirstParamAsTimeSeries => false;

        public KeltnerChannelOld(ExpressionEngine engine)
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

        protected override INode CreateRoot(string creationString, IList<INode> parameters)
        {
            var count = parameters != null ? parameters.Count : 0;
            if (count < 1)
            {
                throw new SyntaxError("Parameter count mismatch.");
            }
            INode id;
            // A final integer or NULL is always the id, so ("IBM", 9, 2) means period 9, id 2 and
            // the default multiplier.
            if (parameters[count - 1].IsInteger() || parameters[count - 1].IsNULL())
            {
                id = parameters[--count];
            }
            else
            {
                id = Constant.Invoke(NULL.Instance);
            }

            return
                base.CreateRoot(
                    creationString,
                    CreateChildren(Engine, parameters.Take(count).GetEnumerator(), id).ToArray());
        }

        /// <summary>
        /// Accepts the symbol, up to three field strings, at most one integer period, then a double
        /// or integer multiplier. With two integers the second is read as the multiplier, so
        /// ("IBM", 10, 3, 1.5) fails with a count mismatch. There is no yield, so errors surface as
        /// soon as CreateRoot calls it.
        /// </summary>
        private static IEnumerable<INode> CreateChildren(IExpressionEngine e, IEnumerator<INode> parameters, INode id)
        {
            if (!parameters.MoveNext() || !parameters.Current.IsString())
            {
                throw new SyntaxError("Invalid input: Expected String type.");
            }

            var symbol = parameters.Current;
            INode highField = null;
            INode lowField = null;
            INode lastField = null;
            INode period = null;
            INode multiplier = null;

            if (!parameters.MoveNext())
            {
                return CreateChildren(e, symbol, highField, lowField, lastField, period, multiplier, id);
            }

            if (parameters.Current.IsString())
            {
                highField = parameters.Current;
                if (!parameters.MoveNext())
                {
                    return CreateChildren(e, symbol, highField, lowField, lastField, period, multiplier, id);
                }

                if (parameters.Current.IsString())
                {
                    lowField = parameters.Current;
                    if (!parameters.MoveNext())
                    {
                        return CreateChildren(e, symbol, highField, lowField, lastField, period, multiplier, id);
                    }

                    if (parameters.Current.IsString())
                    {
                        lastField = parameters.Current;
                        if (!parameters.MoveNext())
                        {
                            return CreateChildren(
                                e,
                                symbol,
                                highField,
                                lowField,
                                lastField,
                                period,
                                multiplier,
                                id);
                        }
                    }
                }
            }

            // Only one period is read, and both averages share it.
            if (parameters.Current.IsInteger())
            {
                period = parameters.Current;
                if (!parameters.MoveNext())
                {
                    return CreateChildren(e, symbol, highField, lowField, lastField, period, multiplier, id);
                }
            }

            // A fourth string, or any other non-numeric type, ends here with ArgumentEEException.
            if (!(parameters.Current.IsDouble() || parameters.Current.IsInteger()))
            {
                throw new ArgumentEEException("Parameter type mismatch. Expected Double type.");
            }
            multiplier = parameters.Current;

            if (parameters.MoveNext())
            {
                throw new SyntaxError("Parameter count mismatch.");
            }

            return CreateChildren(e, symbol, highField, lowField, lastField, period, multiplier, id);
        }

        private static IEnumerable<INode> CreateChildren(
            IExpressionEngine e,
            INode symbol,
            INode highField,
            INode lowField,
            INode lastField,
            INode period,
            INode multiplier,
            INode id)
        {
            highField = highField ?? Constant.Invoke(new String(DEFAULT_HIGH_FIELD));
            lowField = lowField ?? Constant.Invoke(new String(DEFAULT_LOW_FIELD));
            lastField = lastField ?? Constant.Invoke(new String(DEFAULT_LAST_FIELD));
            // The period default is the literal 9, not a named constant.
            period = period ?? Constant.Invoke(new Integer(9));
            multiplier = multiplier ?? Constant.Invoke(new Double(DEFAULT_MULTIPLIER));

            // Each field becomes a column name symbol + "." + field, wrapped in a TimeSeries with
            // the id. Symbol and id are cloned for the low and close series so each node has one
            // parent.
            var args = new[]
                { symbol, Constant.Invoke(new String(".")), highField };
            var col = Add.Invoke(e, args);

            args = new[]
                { col, id };
            var h = TimeSeries.Invoke(e, args);

            args = new[]
                { symbol.Clone(), Constant.Invoke(new String(".")), lowField };
            col = Add.Invoke(e, args);

            args = new[]
                { col, id.Clone() };
            var l = TimeSeries.Invoke(e, args);

            args = new[]
                { symbol.Clone(), Constant.Invoke(new String(".")), lastField };
            col = Add.Invoke(e, args);

            args = new[]
                { col, id.Clone() };
            var c = TimeSeries.Invoke(e, args);

            args = new[]
                { h, l };
            // r7 is the absolute high-low range per bar; for example, high 12 and low 10 give 2.
            var haveMinusLo = Sub.Invoke(e, args);

            args = new[]
                { haveMinusLo };
            var r7 = Abs.Invoke(e, args);

            args = new[]
                { h.Clone(), l.Clone(), c };
            // Typical price is (h + l + c) / 3; with close 11 that is (12 + 10 + 11) / 3 = 11.
            var addr67 = Add.Invoke(e, args);

            args = new[]
                { addr67, Constant.Invoke(new Integer(3)) };
            var addr67div3 = Div.Invoke(e, args);

            args = new[]
                { addr67div3, period };
            // ema1 and ema2 are both built with MovingAverage over the same period.
            var ema1 = MovingAverage.Invoke(e, args);

            args = new[]
                { r7, period.Clone() }; // MovingAverage(Abs(h - l))
            var ema2 = MovingAverage.Invoke(e, args);
            args = new[]
                { multiplier, ema2 };
            // The width is multiplier times the averaged range. Averages of 11 and 2 with
            // multiplier 2.0 give bands of 15 and 7.
            var mul = Mul.Invoke(e, args);

            args = new[]
                { ema1, mul };
            var add = Add.Invoke(e, args);

            args = new[]
                { ema1.Clone(), mul.Clone() };
            var sub = Sub.Invoke(e, args);

            // The upper band comes first, then the lower; there is no middle line in the output.
            yield return add;
            yield return sub;
        }

        protected override IParameter Calculate(IEnumerable<TimeSeriesColumnParameter> parameters)
        {
            return new UpAndDnOutputParameter(parameters);
        }
    }
}
