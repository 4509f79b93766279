/*
 * Computes a rolling Pearson correlation between two series over a window of period numeric pairs.
 * CreateChildren wraps each of the first two arguments in a TimeSeries node when it is not one
 * already, using the last argument as the TimeSeries parameter. Calculate keeps running sums of x,
 * y, x², y² and xy over the window. At each numeric x point it writes the coefficient while the
 * window is full, then drops the oldest pair and pulls in the next one. Numeric points where the
 * window is not full become NULL.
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
    /// Correlation Function Class 
    /// CORR(Symbol.FieldName, Symbol.FieldName, Period)
    /// </summary>
   class Correlation : Study
    {
        public const string ID = "CORR";

        public Correlation(ExpressionEngine engine)
        : base(engine)
        {
        }

        public static INode Invoke(IExpressionEngine eng, System.Collections.Generic.List<INode> parameters)
        {
            return Function.Invoke(eng, ID, parameters);
        }

        public override string Name
        {
            get { return ID; }
        }

        protected override bool OnlyFirstParamAsTimeSeries
        {
            get
            {
                return false;
            }
        }
        protected override IList<INode> CreateChildren(
            IList<INode> parameters)
        {
            int pCount = parameters.Count;
            // At least three arguments are needed: two series and the value used as the TimeSeries
            // parameter.
            if (parameters.Count < 3)
            {
                throw new SyntaxError("Parameter count mismatch.");
            }

            INode period = null;
            IExpressionEngine context = Engine;
            // When the first argument is wrapped, the last argument moves into that TimeSeries
            // node and is removed from the list.
            if (!parameters[0].IsTimeSeries())
            {
                parameters[0] = FormulaValue.Functions.Common.TimeSeries.Invoke(
                    context,
                    parameters[0],
                    period = parameters[pCount - 1]);
                parameters.RemoveAt(pCount - 1);
            }

            if (!parameters[1].IsTimeSeries())
            {
                // The second wrap reuses a clone of that node. If the first argument was already a
                // time series, it takes the last argument, found through the original pCount, and
                // that argument is not removed.
                parameters[1] = FormulaValue.Functions.Common.TimeSeries.Invoke(
                    context,
                    parameters[1],
                    period?.Clone() ?? parameters[pCount - 1]);
            }

            return base.CreateChildren(parameters);
        }

        protected override TimeSeriesColumnParameter Calculate(
            TimeSeriesColumnParameter timeSeries,
            int period,
            IList<IParameter> parameters)
        {
            // Xは生データ
            TimeSeriesColumnParameter x = ((TimeSeriesColumnParameter)parameters[0]).Clone();
            // The result is written into the clone of x, while y is only read.
            TimeSeriesColumnParameter y = (TimeSeriesColumnParameter)parameters[1];

            //各々のデータ数
            int xMax = x.TotalCount();
            int yMax = y.TotalCount();

            //相関係数算出用の各データ
            double sumX = 0.0, sumY = 0.0, sumXX = 0.0, sumYY = 0.0, sumXY = 0.0;
            int cntValue = 0;

            //Set period data.
            int ixX = 0;
            int ixY = 0;
            // Fills the first window. Each pass moves x and y separately to their next numeric
            // point, so a gap in one series does not misalign the other by index. A pair counts
            // only when both values were found.
            while (cntValue < period && ixX < xMax && ixY < yMax)
            {
                // 有効データまでインデックス値を移動する
                double? tempX = null;
                while (ixX < xMax)
                {
                    var ts = x.Get(ixX++);
                    double val = 0.0;
                    // XがNaNの場合tempXがnullのままになる
                    if (ts.Value?.TryGetDoubleValue(out val) ?? false)
                    {
                        // 計算用値を引き継ぐ
                        sumX += val;
                        sumXX += val * val;
                        tempX = val;
                        break;
                    }
                }

                // 有効データまでインデックス値を移動する
                double? tempY = null;
                while (ixY < yMax)
                {
                    var ts = y.Get(ixY++);
                    double val = 0.0;
                    // YがNaNの場合tempYがnullのままになる
                    if (ts.Value?.TryGetDoubleValue(out val)??false)
                    {
                        // 計算用値を引き継ぐ
                        sumY += val;
                        sumYY += val * val;
                        tempY = val;
                        break;
                    }
                }

                // 有効データの場合、
                // 計算に引き継ぎ
                if (tempX.HasValue && tempY.HasValue)
                {
                    ++cntValue;
                    sumXY += tempX.Value * tempY.Value;
                }
            }

            // 相関係数を求める
            int ixYOld = 0;
            int ix = 0;
            for (int max = x.TotalCount(); ix < max; ++ix)
            {
                var ts = x.Get(ix);
                double val = 0.0;
                // Non-numeric x points keep their value and do not move the window.
                if (!(ts.Value?.TryGetDoubleValue(out val) ?? false))
                {
                    continue;
                }

                //相関係数
                if (cntValue == period)
                {
                    // 相関係数計算
                    // Correl:= ( Num * XY - Xsum * Ysum ) / ( SQRT( Num * XX - Xsum * Xsum ) * SQRT( Num * YY - Ysum * Ysum ) ) ;
                    double cor0 = (cntValue * sumXY - sumX * sumY);
                    double cor1 = Math.Sqrt(cntValue * sumXX - sumX * sumX);
                    double cor2 = Math.Sqrt(cntValue * sumYY - sumY * sumY);
                    double cor = cor0 / (cor1 * cor2);
                    // Overwriting x at ix does not affect later reads, because the refill reads x
                    // only at ixX, which lies beyond ix.
                    x.Set(ix, new global::ExpressionEngine.Parameters.Double(cor));

                    //算出用データを引くこ
                    sumX -= val;
                    sumXX -= val * val;

                    //Set next value.
                    double? tempY = null;
                    // The oldest y is the next numeric one from ixYOld, and it leaves the y sums
                    // here.
                    while (ixYOld < yMax)
                    {
                        var ts2 = y.Get(ixYOld++);
                        double oldY = 0.0;
                        if (!(ts2.Value?.TryGetDoubleValue(out oldY) ?? false))
                        {
                            continue;
                        }
                        sumY -= oldY;
                        sumYY -= oldY * oldY;
                        tempY = oldY;
                        break;
                    }

                    //Set next value when having tempY.
                    if (tempY.HasValue)
                    {
                        // The pair is dropped and a new one sought only when an oldest y was
                        // found. If either series has run out, cntValue stays below period and
                        // every later numeric x point gets NULL.
                        --cntValue;
                        sumXY -= val * tempY.Value;

                        double? tempX = null;
                        while (ixX < xMax)
                        {
                            var ts2 = x.Get(ixX);
                            ++ixX;
                            double newX = 0.0;
                            if (!(ts2.Value?.TryGetDoubleValue(out newX) ?? false))
                            {
                                continue;
                            }
                            sumX += newX;
                            sumXX += newX * newX;
                            tempX = newX;
                            break;
                        }

                        while (ixY < yMax)
                        {
                            var ts2 = y.Get(ixY);
                            ++ixY;
                            double newY = 0.0;
                            if (!(ts2.Value?.TryGetDoubleValue(out newY) ?? false))
                            {
                                continue;
                            }
                            sumY += newY;
                            sumYY += newY * newY;
                            tempY = newY;
                            break;
                        }

                        if (tempX.HasValue && tempY.HasValue)
                        {
                            ++cntValue;
                            sumXY += tempX.Value * tempY.Value;
                        }
                    }
                }
                else
                {
                    // This branch runs once fewer than period pairs remain from this point on.
                    x.Set(ix, global::ExpressionEngine.Parameters.NULL.Instance);
                }
            }
            return x;
        }
    }
}
