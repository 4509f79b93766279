/*
 * Computes a stop-and-reverse trailing value over high, low and last price series, using an
 * acceleration factor that grows while a trend keeps making new extremes. CreateRoot and the two
 * CreateChildren overloads turn the call's arguments into six child nodes: three series, each
 * named by joining a symbol, "." and a field name, then three numeric factors, with defaults
 * filling any gap. At evaluation the base hands these back to Calculate, which checks them and
 * runs the bar-by-bar loop. That loop carries the previous bar's state in captured locals and
 * writes three output columns: the value itself, plus copies split into short and long positions.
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
using String = ExpressionEngine.Parameters.String;
using Double = ExpressionEngine.Parameters.Double;
using Function = DORTANEX.FormulaValue.Functions.Common.Function;

namespace DORTANEX.FormulaValue.Functions
{
    #region Parabolic_SAR

    internal class ParabolicSAR : CompositeStudy
    {
        /// <summary>
        /// Name returns this and Invoke passes it to Function.Invoke, so it is the name the engine
        /// resolves this function by.
        /// </summary>
        public const string ID = "SAR";

        /// <summary>
        /// Fill-ins for arguments left out of a call; all three factor defaults are 0, so with them
        /// the acceleration factor and its per-bar step both stay 0.
        /// </summary>
        public const string DEFAULT_SYMBOL = "MSFT";
        public const string DEFAULT_HIGH_FIELD = "High";
        public const string DEFAULT_LOW_FIELD = "Low";
        public const string DEFAULT_LAST_FIELD = "Last";
        public const double DEFAULT_IAF = 0d;
        public const double DEFAULT_AAF = 0d;
        public const double DEFAULT_AFL = 0d;

        #region IFunction Properties

        public override string Name => ID;

        protected override bool OnlyFirstParamAsTimeSeries => false;

        #endregion IFunction Properties




        public ParabolicSAR(ExpressionEngine engine) : base(engine)
        {
        }

        #region Local Methods

        /// <summary>
        /// Builds a call node for this function by ID, so other code can compose it without parsing
        /// a formula string.
        /// </summary>
        public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
                                                                        => Function.Invoke(eng, ID, parameters);

        protected override INode CreateRoot(string creationString, IList<INode> parameters)
        {
            // A null list counts as zero parameters and is rejected as a count mismatch.
            var parCnt = parameters?.Count ?? 0;
            if (parCnt < 1) throw new SyntaxError("Parameter count mismatch.");

            INode periodTs;

            // A trailing integer or NULL argument is always taken as the series argument passed to
            // TimeSeries, not as a factor. With only one such argument, all remaining children
            // come from defaults.
            if (parameters[parCnt - 1].IsInteger() || parameters[parCnt - 1].IsNULL())
                periodTs = parameters[--parCnt];
            else
                periodTs = Constant.Invoke(NULL.Instance);

            // Only the first parCnt parameters reach the parser, so the argument consumed above is
            // not parsed again.
            return base.CreateRoot(creationString,
                                   CreateChildren(Engine, parameters.Take(parCnt).GetEnumerator(), periodTs).ToArray());
        }

        /// <summary>
        /// Reads the arguments in a fixed order: an optional symbol string, then up to three field
        /// strings (high, low, last), then up to three numbers (iaf, aaf, afl). Running out of
        /// input at any point returns with the rest defaulted, so ("X", "H") sets only the symbol
        /// and high field.
        /// </summary>
        private static IEnumerable<INode> CreateChildren(IExpressionEngine e, IEnumerator<INode> parameters, INode id)
        {
            INode symbol = null;
            INode highField = null;
            INode lowField = null;
            INode lastField = null;

            INode iaf = null;
            INode aaf = null;
            INode afl = null;

            if (!parameters.MoveNext()) return CreateChildren(e, symbol, highField, lowField, lastField,
                                                              iaf, aaf, afl, id);
            // With a single string argument, that string becomes the symbol, not a field name.
            if (parameters.Current.IsString())
            {
                symbol = parameters.Current;
                if (!parameters.MoveNext()) return CreateChildren(e, symbol, highField, lowField, lastField,
                                                                  iaf, aaf, afl, id);
            }

            if (parameters.Current.IsString())
            {
                highField = parameters.Current;
                if (!parameters.MoveNext()) return CreateChildren(e, symbol, highField, lowField, lastField,
                                                                  iaf, aaf, afl, id);
                if (parameters.Current.IsString())
                {
                    lowField = parameters.Current;
                    if (!parameters.MoveNext()) return CreateChildren(e, symbol, highField, lowField, lastField,
                                                                      iaf, aaf, afl, id);
                    if (parameters.Current.IsString())
                    {
                        lastField = parameters.Current;
                        if (!parameters.MoveNext()) return CreateChildren(e, symbol, highField, lowField, lastField,
                                                                          iaf, aaf, afl, id);
                    }
                }
            }

            // One number sets only iaf and two set iaf and aaf. A third is read below as afl.
            if (parameters.Current.IsInteger() || parameters.Current.IsDouble())
            {
                iaf = parameters.Current;
                if (!parameters.MoveNext()) return CreateChildren(e, symbol, highField, lowField, lastField,
                                                                  iaf, aaf, afl, id);
                if (parameters.Current.IsInteger() || parameters.Current.IsDouble())
                {
                    aaf = parameters.Current;
                    if (!parameters.MoveNext()) return CreateChildren(e, symbol, highField, lowField, lastField,
                                                                      iaf, aaf, afl, id);
                }
            }

            // Reached when input remains after the strings and the optional numbers. A non-numeric
            // value here, such as a fifth string, is rejected.
            if (!parameters.Current.IsInteger() && !parameters.Current.IsDouble())
                throw new ArgumentEEException("Parameter type mismatch. Expected Integer/Double type.");
            afl = parameters.Current;

            // Anything after afl is a count error.
            if (parameters.MoveNext()) throw new SyntaxError("Parameter count mismatch.");

            return CreateChildren(e, symbol, highField, lowField, lastField, iaf, aaf, afl, id);
        }

        /// <summary>
        /// Substitutes defaults for every null, then builds the three series nodes. The yield order
        /// (high, low, last, iaf, aaf, afl) is what Calculate relies on when it reads its inputs.
        /// </summary>
        private static IEnumerable<INode> CreateChildren(IExpressionEngine e,
                                                         INode symbol, INode highField, INode lowField, INode lastField,
                                                         INode iaf, INode aaf, INode afl,
                                                         INode id)
        {
            //default values
            if (symbol == null) symbol = Constant.Invoke((String) DEFAULT_SYMBOL);
            if (highField == null) highField = Constant.Invoke((String) DEFAULT_HIGH_FIELD);
            if (lowField == null) lowField = Constant.Invoke((String) DEFAULT_LOW_FIELD);
            if (lastField == null) lastField = Constant.Invoke((String) DEFAULT_LAST_FIELD);
            if (iaf == null) iaf = Constant.Invoke((Double) DEFAULT_IAF);
            if (aaf == null) aaf = Constant.Invoke((Double) DEFAULT_AAF);
            if (afl == null) afl = Constant.Invoke((Double) DEFAULT_AFL);
            //default values

            var highTs = Common.Identity.Invoke(e,
                Common.TimeSeries.Invoke(e, Add.Invoke(e, symbol, Constant.Invoke((String) "."), highField), id),
                Constant.Invoke((Integer) 1));

            // The second and third series use Clone() of symbol and id rather than the same node
            // objects already placed under the first series.
            var lowTs = Common.Identity.Invoke(e,
                Common.TimeSeries.Invoke(e, Add.Invoke(e, symbol.Clone(), Constant.Invoke((String) "."), lowField), id.Clone()),
                Constant.Invoke((Integer) 1));

            var lastTs = Common.Identity.Invoke(e,
                Common.TimeSeries.Invoke(e, Add.Invoke(e, symbol.Clone(), Constant.Invoke((String) "."), lastField), id.Clone()),
                Constant.Invoke((Integer) 1));

            yield return highTs;
            yield return lowTs;
            yield return lastTs;
            yield return iaf;
            yield return aaf;
            yield return afl;
        }

        /// <summary>
        /// Returns NULL if fewer than three series arrive and UNKNOWN if any of the three factors
        /// is missing or not convertible to double. Any extra series or parameters are ignored.
        /// </summary>
        protected override IParameter Calculate(IEnumerable<TimeSeriesColumnParameter> tsParameters, IEnumerable<IParameter> otherParams)
        {
            var tsEnum = tsParameters.GetEnumerator();
            if (!tsEnum.MoveNext()) return NULL.Instance;
            var highTs = tsEnum.Current;
            if (!tsEnum.MoveNext()) return NULL.Instance;
            var lowTs = tsEnum.Current;
            if (!tsEnum.MoveNext()) return NULL.Instance;
            var lastTs = tsEnum.Current;

            var prmsEnum = otherParams.GetEnumerator();
            if (!prmsEnum.MoveNext() || !prmsEnum.Current.TryGetDoubleValue(out double iaf))
                return UNKNOWN.Instance;
            if (!prmsEnum.MoveNext() || !prmsEnum.Current.TryGetDoubleValue(out double aaf))
                return UNKNOWN.Instance;
            if (!prmsEnum.MoveNext() || !prmsEnum.Current.TryGetDoubleValue(out double afl))
                return UNKNOWN.Instance;

            return Calculate(highTs, lowTs, lastTs, iaf, aaf, afl);
        }

        /// <summary>
        /// The trend direction of a bar; a null Type? means no direction could be set.
        /// </summary>
        private enum Type { Short, Long }

        /// <summary>
        /// Writes one index of all three output columns. A null value makes all three NULL.
        /// Otherwise sar gets the value, and the short or long column gets the same value depending
        /// on pozition. A value with no pozition leaves both of those columns NULL.
        /// </summary>
        private static void SetValues(TimeSeriesColumnParameter sar, TimeSeriesColumnParameter @short,
                                      TimeSeriesColumnParameter @long, int index, double? value, Type? pozition)
        {
            if (!value.HasValue)
            {
                sar.Set(index, NULL.Instance);
                @short.Set(index, NULL.Instance);
                @long.Set(index, NULL.Instance);
                return;
            }

            var prm = new Double(value.Value);
            sar.Set(index, prm);

            if (pozition.HasValue) switch (pozition.Value)
                {
                    case Type.Short:
                        @short.Set(index, prm);
                        @long.Set(index, NULL.Instance);
                        return;

                    case Type.Long:
                        @short.Set(index, NULL.Instance);
                        @long.Set(index, prm);
                        return;
                }
            @short.Set(index, NULL.Instance);
            @long.Set(index, NULL.Instance);
        }

        /// <summary>
        /// Walks indices from TotalCount() - 1 down to 0. Each bar's direction, SAR, extreme price,
        /// acceleration factor and step (afd) are computed from the current prices and the prev*
        /// state of the bar handled just before.
        /// </summary>
        private static IParameter Calculate(TimeSeriesColumnParameter highTs, TimeSeriesColumnParameter lowTs, TimeSeriesColumnParameter lastTs,
                                            double iaf, double aaf, double afl)
        {
            // Each current/prev pair holds this bar's result and the previous processed bar's
            // result. prevPrev lows and highs keep a second bar back, for the SAR clamp below.
            Type? prevPozition = null;
            Type? pozition = null;

            double? prevBarSAR = null;
            double? barSAR = null;

            double? prevBarExtremePrice = null;
            double? barExtremePrice = null;

            double? prevAccelerationFactor = null;
            double? accelerationFactor = null;

            double? prevAfd = null;
            double? afd = null;

            double? currentLast = null;
            double? prevLast = null;

            double? currentLow = null, prevPrevLow = null, prevLow = null;
            double? currentHigh = null, prevPrevHigh = null, prevHigh = null;

            // Shifts the current values into prev* after each bar. Direction, SAR, extreme, factor
            // and step are copied even when null, so a bar with missing prices breaks the trend
            // chain. Last, low and high shift only when present, so a missing bar is skipped in
            // the price history.
            Action Foo = () =>
            {
                prevPozition = pozition;
                prevBarSAR = barSAR;
                prevBarExtremePrice = barExtremePrice;
                prevAccelerationFactor = accelerationFactor;
                prevAfd = afd;

                if (currentLast != null)
                    prevLast = currentLast;

                if (currentLow != null)
                {
                    prevPrevLow = prevLow;
                    prevLow = currentLow;
                }

                if (currentHigh != null)
                {
                    prevPrevHigh = prevHigh;
                    prevHigh = currentHigh;
                }
            };

            // The outputs start as clones of the high series. Every index is then overwritten by
            // SetValues, because both branches of the loop call it.
            var sar = highTs.Clone();
            var @short = sar.Clone();
            var @long = sar.Clone();

            int cnt = sar.TotalCount() - 1;
            while (cnt >= 0)
            {
                // Per-bar results are reset so nothing from the previous bar leaks in except
                // through the prev* copies.
                pozition = null;
                barSAR = null;
                barExtremePrice = null;
                accelerationFactor = null;
                afd = null;

                currentLast = lastTs.Get(cnt).Value.TryGetDoubleValue(out double outValue) ? outValue : (double?) null;
                currentLow = lowTs.Get(cnt).Value.TryGetDoubleValue(out outValue) ? outValue : (double?) null;
                currentHigh = highTs.Get(cnt).Value.TryGetDoubleValue(out outValue) ? outValue : (double?) null;

                // A bar missing any of its three prices gets NULL in all outputs and a null
                // direction.
                if (currentLast == null || currentLow == null || currentHigh == null)
                    SetValues(sar, @short, @long, cnt, null, pozition);
                else
                {
                    if (prevLast != null)
                    {
                        // Sets an initial direction from the change in last price; an unchanged
                        // last counts as Short.
                        pozition = currentLast > prevLast ? Type.Long : Type.Short;

                        if (prevHigh != null && prevLow != null)
                        {
                            // Short starts from the prior high and Long from the prior low. The
                            // extreme is the lower of the two lows or the higher of the two highs,
                            // e.g. Short with prevLow 98 and currentLow 96 gives 96.
                            barSAR = pozition == Type.Short ? prevHigh : prevLow;
                            barExtremePrice = pozition == Type.Short ? Math.Min(prevLow.Value, currentLow.Value) :
                                                                       Math.Max(prevHigh.Value, currentHigh.Value);
                        }
                    }

                    // Nullable equality counts two nulls as equal, so the first bar enters here
                    // but keeps a null factor because no extreme exists yet. A change of
                    // direction, including from null, resets the factor to iaf.
                    if (pozition == prevPozition)
                    {
                        if (barExtremePrice != null && prevBarExtremePrice != null && prevAccelerationFactor != null)
                        {
                            if (pozition == Type.Long)
                            {
                                // A new extreme raises the factor by aaf, capped at afl, e.g. 0.02
                                // + 0.02 with afl 0.2 gives 0.04. Without a new extreme, the
                                // factor carries over.
                                if (barExtremePrice > prevBarExtremePrice)
                                    accelerationFactor = Math.Min(prevAccelerationFactor.Value + aaf, afl);
                                else accelerationFactor = prevAccelerationFactor;
                            }
                            else
                            {
                                if (barExtremePrice < prevBarExtremePrice)
                                    accelerationFactor = Math.Min(prevAccelerationFactor.Value + aaf, afl);
                                else accelerationFactor = prevAccelerationFactor;
                            }
                        }
                    }
                    else accelerationFactor = iaf;

                    // The step to the next bar's SAR, e.g. factor 0.04, extreme 110 and SAR 100
                    // give afd 0.4.
                    if (accelerationFactor != null && barExtremePrice != null && barSAR != null)
                        afd = accelerationFactor.Value * Math.Abs(barExtremePrice.Value - barSAR.Value);

                    // Overrides the initial direction by projecting the previous SAR one step. A
                    // long trend reverses to Short if prevBarSAR + prevAfd rises above the current
                    // low. Otherwise the projection prevBarSAR - prevAfd is compared with the
                    // current high, and it turns Long when it falls below that high.
                    if (prevBarSAR != null && prevAfd != null)
                    {
                        if (prevPozition == Type.Long)
                        {
                            if (prevBarSAR.Value + prevAfd.Value > currentLow.Value)
                                pozition = Type.Short;
                            else
                                pozition = Type.Long;
                        }
                        else
                        {
                            if (prevBarSAR.Value - prevAfd.Value < currentHigh.Value)
                                pozition = Type.Long;
                            else
                                pozition = Type.Short;
                        }
                    }

                    // Recomputes SAR and extreme only when both this and the previous direction
                    // are known. Otherwise the values from the initial guess stand.
                    if (pozition != null && prevPozition != null)
                    {
                        if (pozition == prevPozition)
                        {
                            if (prevBarSAR != null && prevAfd != null)
                            {
                                if (pozition == Type.Long)
                                {
                                    // A continuing long SAR advances by the previous step but
                                    // never above the lower of the two preceding lows. For
                                    // example, prevBarSAR 100, prevAfd 0.5, prevLow 99 and
                                    // prevPrevLow 101 give min(100.5, 99) = 99.
                                    if (prevLow != null && prevPrevLow != null)
                                        barSAR = Math.Min(prevBarSAR.Value + prevAfd.Value,
                                                          Math.Min(prevLow.Value, prevPrevLow.Value));
                                }
                                else
                                {
                                    // The short mirror: SAR falls by the step but never below the
                                    // higher of the two preceding highs.
                                    if (prevHigh != null && prevPrevHigh != null)
                                        barSAR = Math.Max(prevBarSAR.Value - prevAfd.Value,
                                                          Math.Max(prevHigh.Value, prevPrevHigh.Value));
                                }
                            }
                        }
                        else
                            barSAR = prevBarExtremePrice;

                        if (pozition == prevPozition)
                        {
                            if (prevBarExtremePrice != null)
                            {
                                // A continuing trend keeps the furthest extreme so far. A reversal
                                // restarts it from this bar's high or low.
                                if (pozition == Type.Long)
                                    barExtremePrice = Math.Max(currentHigh.Value, prevBarExtremePrice.Value);
                                else
                                    barExtremePrice = Math.Min(currentLow.Value, prevBarExtremePrice.Value);
                            }
                        }
                        else
                        {
                            if (pozition == Type.Long)
                                barExtremePrice = currentHigh;
                            else
                                barExtremePrice = currentLow;
                        }
                    }

                    // barSAR may still be null here, e.g. for the first valid bars, in which case
                    // all three outputs get NULL.
                    SetValues(sar, @short, @long, cnt, barSAR, pozition);
                }

                --cnt;
                Foo();
            }

            // Output columns are returned in a fixed order: SAR, then short, then long.
            return new ParabolicSAROutputParameter(ToEnumerable(sar, @short, @long));
        }

        private static IEnumerable<TimeSeriesColumnParameter> ToEnumerable(TimeSeriesColumnParameter fst,
                                                                           TimeSeriesColumnParameter snd,
                                                                           TimeSeriesColumnParameter thr)
        {
            yield return fst;
            yield return snd;
            yield return thr;
        }

        #endregion Local Methods
    }

    #endregion Parabolic_SAR
}
