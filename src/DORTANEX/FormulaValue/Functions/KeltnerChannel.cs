/*
 * Builds a Keltner-style channel as three expression trees from a symbol plus optional field
 * names, periods and multiplier. CreateRoot strips an optional trailing id. The enumerator
 * overload of CreateChildren parses the remaining arguments in a fixed order and leaves omitted
 * ones null. The node overload fills in defaults and builds an ATR-scaled band around an
 * exponential moving average of the last-price column. The base study receives the nodes as Up,
 * Mid, Dn, and Calculate wraps the resulting columns in an UpAndMidAndDnOutputParameter.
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
    class KeltnerChannel : CompositeStudy
    {
        public const string ID = "KC";
        public const string DEFAULT_HIGH_FIELD = "High";
        public const string DEFAULT_LOW_FIELD = "Low";
        public const string DEFAULT_LAST_FIELD = "Last";
        public const int DEFAULT_EMA_PERIOD = 20;
        public const int DEFAULT_ATR_PERIOD = 10;
        public const double DEFAULT_MULTIPLIER = 2.0;

        public override string Name => ID;

        protected override bool OnlyFirstParamAsTimeSeries => false;

        public KeltnerChannel(ExpressionEngine engine)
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
            // A null list counts as empty, so both cases end in the same SyntaxError instead of a
            // null dereference.
            var count = parameters != null ? parameters.Count : 0;
            if (count < 1)
            {
                throw new SyntaxError("Parameter count mismatch.");
            }
            INode id;
            // A final integer or NULL is always taken as the id, never as a period or multiplier.
            // For example, ("IBM", 20, 10, 3) parses as ema 20, atr 10 and id 3, with the
            // multiplier left at its default of 2.0.
            if (parameters[count - 1].IsInteger() || parameters[count - 1].IsNULL())
            {
                id = parameters[--count];
            }
            else
            {
                // Without a trailing id a NULL constant is used, so the inner ATR and EMA nodes
                // always receive an id argument.
                id = Constant.Invoke(NULL.Instance);
            }

            return
                base.CreateRoot(
                    creationString,
                    CreateChildren(Engine, parameters.Take(count).GetEnumerator(), id).ToArray());
        }

        /// <summary>
        /// Reads, in order: the symbol; up to three strings (high, low, last); up to two integers
        /// (ema period, atr period); then one double or integer multiplier. Each group may stop
        /// early and the rest default. This overload has no yield, so type and count errors are
        /// thrown as soon as CreateRoot calls it. Example: ("IBM", "H", "L", 14, 1.5) gives high H,
        /// low L, default last, ema 14, default atr 10 and multiplier 1.5.
        /// </summary>
        private static IEnumerable<INode> CreateChildren(IExpressionEngine e, IEnumerator<INode> parameters, INode id)
        {
            // The symbol is the only required argument and must be a string.
            if (!parameters.MoveNext() || !parameters.Current.IsString())
            {
                throw new SyntaxError("Invalid input: Expected String type.");
            }

            var symbol = parameters.Current;
            INode highField = null;
            INode lowField = null;
            INode lastField = null;
            INode emaPeriod = null;
            INode atrPeriod = null;
            INode multiplier = null;

            if (!parameters.MoveNext())
            {
                return CreateChildren(
                    e,
                    symbol,
                    highField,
                    lowField,
                    lastField,
                    emaPeriod,
                    atrPeriod,
                    multiplier,
                    id);
            }

            // String fields bind by position only, so a low field can't be given without a high
            // field before it.
            if (parameters.Current.IsString())
            {
                highField = parameters.Current;
                if (!parameters.MoveNext())
                {
                    return CreateChildren(
                        e,
                        symbol,
                        highField,
                        lowField,
                        lastField,
                        emaPeriod,
                        atrPeriod,
                        multiplier,
                        id);
                }

                if (parameters.Current.IsString())
                {
                    lowField = parameters.Current;
                    if (!parameters.MoveNext())
                    {
                        return CreateChildren(
                            e,
                            symbol,
                            highField,
                            lowField,
                            lastField,
                            emaPeriod,
                            atrPeriod,
                            multiplier,
                            id);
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
                                emaPeriod,
                                atrPeriod,
                                multiplier,
                                id);
                        }
                    }
                }
            }

            // Reached both when no strings followed the symbol and when the strings ran out. A
            // fourth string falls through to the multiplier check and raises ArgumentEEException.
            if (parameters.Current.IsInteger())
            {
                emaPeriod = parameters.Current;
                if (!parameters.MoveNext())
                {
                    return CreateChildren(
                        e,
                        symbol,
                        highField,
                        lowField,
                        lastField,
                        emaPeriod,
                        atrPeriod,
                        multiplier,
                        id);
                }

                if (parameters.Current.IsInteger())
                {
                    atrPeriod = parameters.Current;
                    if (!parameters.MoveNext())
                    {
                        return CreateChildren(
                            e,
                            symbol,
                            highField,
                            lowField,
                            lastField,
                            emaPeriod,
                            atrPeriod,
                            multiplier,
                            id);
                    }
                }
            }

            // Whatever remains after the integers must be the multiplier, and an integer is
            // accepted here. So ("IBM", 20, 10, 2, NULL) gives multiplier 2 and id NULL.
            if (!(parameters.Current.IsDouble() || parameters.Current.IsInteger()))
            {
                throw new ArgumentEEException("Parameter type mismatch. Expected Double type.");
            }
            multiplier = parameters.Current;

            // Any argument after the multiplier is an error.
            if (parameters.MoveNext())
            {
                throw new SyntaxError("Parameter count mismatch.");
            }

            return CreateChildren(
                e,
                symbol,
                highField,
                lowField,
                lastField,
                emaPeriod,
                atrPeriod,
                multiplier,
                id);
        }

        /// <summary>
        /// Nodes used in more than one place (symbol, lastField, id, ema, left) are cloned for each
        /// extra use, so no node instance is placed twice in the tree.
        /// </summary>
        private static IEnumerable<INode> CreateChildren(
            IExpressionEngine e,
            INode symbol,
            INode highField,
            INode lowField,
            INode lastField,
            INode emaPeriod,
            INode atrPeriod,
            INode multiplier,
            INode id)
        {
            // Null means the parser did not see that argument, so the class constant is used.
            highField = highField ?? Constant.Invoke(new String(DEFAULT_HIGH_FIELD));
            lowField = lowField ?? Constant.Invoke(new String(DEFAULT_LOW_FIELD));
            lastField = lastField ?? Constant.Invoke(new String(DEFAULT_LAST_FIELD));
            emaPeriod = emaPeriod ?? Constant.Invoke(new Integer(DEFAULT_EMA_PERIOD));
            atrPeriod = atrPeriod ?? Constant.Invoke(new Integer(DEFAULT_ATR_PERIOD));
            multiplier = multiplier ?? Constant.Invoke(new Double(DEFAULT_MULTIPLIER));

            // The ATR takes the original symbol, field, period and id nodes; any later use of them
            // is a clone.
            var atr =
                AverageTrueRange.Invoke(
                    e,
                    new System.Collections.Generic.List<INode>
                    {
                        symbol,
                        highField,
                        lowField,
                        lastField,
                        atrPeriod,
                        id
                    });

            var args = new[]
                { multiplier, atr };
            // left holds the band width, multiplier times ATR; for example, 2.0 times an ATR of
            // 1.5 gives 3.0.
            var left = Mul.Invoke(e, args);

            args = new[]
                { symbol.Clone(), Constant.Invoke(new String(".")), lastField.Clone() };
            // Joins symbol, "." and the last field into one column name, for example "IBM", "."
            // and "Last".
            var col = Add.Invoke(e, args);

            args = new[]
                { col, emaPeriod, id.Clone() };
            var ema = ExponentialMovingAverage.Invoke(e, args);

            args = new[]
                { ema.Clone(), left };
            // The upper band is EMA plus width; with an EMA of 100 and a width of 3.0 it is 103.
            var right = Add.Invoke(e, args);

            args = new[]
                { ema.Clone(), left.Clone() };
            // Both ema and left are cloned because the originals already sit under right; the same
            // example gives a lower band of 97.
            var left2 = Sub.Invoke(e, args);

            // Reordering these yields changes which band lands in each output position of
            // UpAndMidAndDnOutputParameter.
            yield return right; // Up
            yield return ema; // Mid
            yield return left2; // Dn
        }

        protected override IParameter Calculate(IEnumerable<TimeSeriesColumnParameter> parameters)
        {
            return new UpAndMidAndDnOutputParameter(parameters);
        }
    }
}
