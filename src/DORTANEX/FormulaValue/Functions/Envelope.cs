/*
 * Builds technical-study formula functions from smaller expression nodes: price envelopes around a
 * moving average, an exponential moving average, an oscillator that subtracts two exponential
 * averages, and highest-high/lowest-low and high/low moving-average pairs read from a symbol's
 * fields. The composite studies check their argument nodes in CreateRoot, build one or two
 * sub-expressions through the engine helpers, and pass them to the base CreateRoot. Their
 * Calculate then wraps the resulting columns in an output parameter. Among these classes only
 * ExponentialMovingAverage computes values itself, walking a cloned column from its highest index
 * down to zero.
 */
using System.Collections.Generic;
using System.Linq;
using DORTANEX.FormulaValue.Functions.Common;
using DORTANEX.FormulaValue.Parameters;
using ExpressionEngine;
using ExpressionEngine.Exceptions;
using ExpressionEngine.Functions;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;
using IE= System.Collections.Generic.IEnumerable<ExpressionEngine.Interfaces.INode>  ;

namespace DORTANEX.FormulaValue.Functions
{
    using static Common.Extensions;
    /// <summary>
    /// Produces two outputs, an upper and a lower band, each a moving average of the input series
    /// scaled by a percentage.
    /// </summary>
    internal class Envelope : CompositeStudy
    {
        public const string ID = "ENV";
        public const double DEFAULT_PERCENT = 0.0;
        public override string Name => ID;

        public Envelope(ExpressionEngine engine) : base(engine) {}

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters) => eng.Function(ID, parameters);

        /// <summary>
        /// Accepts one to three arguments in the order series, period, percent. Zero arguments or a
        /// fourth one raise a SyntaxError before any node is built.
        /// </summary>
        protected override INode CreateRoot(string creationString, IList<INode> children)
        {
            var en = children.GetEnumerator();
            if(!en.MoveNext()) throw new SyntaxError("Invalid input: Expected Time Series type.");
            var ts = en.Current;
            INode period = null, percent = null;
            if(en.MoveNext())
            {
                period = en.Current;
                if(en.MoveNext()) percent = en.Current;
            }
            if(en.MoveNext()) throw new SyntaxError("Parameter count mismatch.");
            return base.CreateRoot(creationString, CreateNodes(Engine, ts, period, percent).ToArray());
        }
        /// <summary>
        /// With percent p, u is p/100; the lower band is ma*(1-u), so p = 5 gives 0.95 times the
        /// average. The percent defaults to 0, which makes the lower band equal to the average
        /// itself. The period falls back to the inherited DefaultPeriod.
        /// </summary>
        private IE CreateNodes( IExpressionEngine e, INode ts, INode period,INode percent )
        {
            var ma = MovingAverage.Invoke(e, ts, period ?? e.Constant(DefaultPeriod));
            percent ??= e.Constant((Double)DEFAULT_PERCENT);
            var u = e.Div(percent, e.Constant(100.0));
            var up = e.Mul(ma, u.Inc(e));
            // Uses ma.Clone() and u.Clone() instead of ma and u, because those nodes have already
            // been placed inside the upper band's expression.
            var dn = e.Mul(ma.Clone(), e.Sub(e.Constant(1), u.Clone()));
            yield return up;
            yield return dn;
        }
        protected override IParameter Calculate(IEnumerable<TimeSeriesColumnParameter> parameters)
            => new UpAndDnOutputParameter(parameters);

    }

    internal class ExponentialMovingAverage : Study
    {
        public const string ID = "EMA";
        public override string Name => ID;
        public ExponentialMovingAverage(ExpressionEngine engine) : base(engine) { }

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters) => eng.Function(ID, parameters);

        /// <summary>
        /// Works on a clone, so the caller's column is left unchanged. The seed is the plain mean
        /// of the first `period` numeric values found walking down from the highest index. Every
        /// later numeric value then blends into the running average.
        /// </summary>
        protected override TimeSeriesColumnParameter Calculate(TimeSeriesColumnParameter timeSeries, int period, IList<IParameter> parameters)
        {
            var ts = timeSeries.Clone();
            var totalCount = ts.TotalCount();
            double sum = 0;
            int counter = 0;
            var index = totalCount;
            // Cells that do not read as a double are skipped and do not count toward the period.
            // Each counted cell is blanked, so only the seed position and the positions below it
            // end up holding values.
            while(counter < period && index > 0)
            {
                index--;
                double val = 0;
                if(ts.Get(index).Value?.TryGetDoubleValue(out val) == true )
                {
                    counter++;
                    sum += val;
                    ts.Set(index, NULL.Instance); //Reset ValidStart for skipped periods.
                }
            }
            // With fewer than `period` numeric values every one was blanked above and no seed is
            // written.
            if (counter < period)
                return ts;
            var avg = sum / counter;
            var prevAvg = avg;
            // After the loop, index points at the last counted cell. The seed overwrites that
            // cell's NULL, and the post-decrement moves on to the next lower index.
            ts.Set(index--, new Double(avg));
            // Trace with period 3 and values 2, 4, 6, 8, 10 at indices 4 down to 0. The seed is
            // 12/3 = 4 at index 2 and w = 0.5. Index 1 becomes (8-4)*0.5+4 = 6, and index 0
            // becomes (10-6)*0.5+6 = 8.
            var w = 2.0 / (period + 1);
            for(; index >= 0; index--)
            {
                double val = 0;
                // Non-numeric cells below the seed keep their original content and do not advance
                // prevAvg.
                if(ts.Get(index).Value?.TryGetDoubleValue(out val) == true)
                {
                    var ma = (val - prevAvg) * w + prevAvg;
                    ts.Set(index, new Double(ma));
                    prevAvg = ma;
                }
            }
            return ts;
        }
    }
    /// <summary>
    /// Yields one output: the fast exponential average minus the slow one, with periods defaulting
    /// to 5 and 10.
    /// </summary>
    internal class ExponentialOscilator : CompositeStudy
    {
        public const string ID = "EOSC";
        public const int DEFAULT_PERIOD_1 = 5;
        public const int DEFAULT_PERIOD_2 = 10;
        public override string Name => ID;
        public ExponentialOscilator(ExpressionEngine engine) : base(engine) { }

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters) => eng.Function(ID, parameters);
        /// <summary>
        /// Takes the series and up to two periods. Any further argument is a SyntaxError.
        /// </summary>
        protected override INode CreateRoot(string creationString, IList<INode> children)
        {
            var en = children.GetEnumerator();
            if (!en.MoveNext()) throw new SyntaxError("Invalid input: Expected Time Series type.");
            var ts = en.Current;
            INode period1 = null, period2 = null;
            if (en.MoveNext())
            {
                period1 = en.Current;
                if (en.MoveNext()) period2 = en.Current;
            }
            if (en.MoveNext()) throw new SyntaxError("Parameter count mismatch.");
            return base.CreateRoot(creationString, new[] { CreateNode(Engine, ts, period1, period2) });
        }
        private static INode CreateNode(IExpressionEngine e, INode ts, INode period1, INode period2)
        {
            var ema1 = ExponentialMovingAverage.Invoke(e, ts, period1 ?? e.Constant(DEFAULT_PERIOD_1));
            // Clones the series node for the second average, because the original is already an
            // argument of the first.
            var ema2 = ExponentialMovingAverage.Invoke(e, ts.Clone(), period2 ?? e.Constant(DEFAULT_PERIOD_2));
            return e.Sub(ema1, ema2);
        }
    }
    /// <summary>
    /// Yields the rolling maximum of a symbol's high field and the rolling minimum of its low
    /// field. Each is read as a time series named symbol + "." + field.
    /// </summary>
    internal class HighestHighLowestLow : CompositeStudy
    {
        public const string ID = "HILOW";
        public const string DEFAULT_HIGH_FIELD = "High";
        public const string DEFAULT_LOW_FIELD = "Low";
        public const int DEFAULT_PERIOD = 10;
        public override string Name => ID;
        protected override int DefaultPeriod => DEFAULT_PERIOD;
        protected override bool OnlyFirstParamAsTimeSeries => false;

        public HighestHighLowestLow(ExpressionEngine engine) : base(engine) { }

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters) => eng.Function(ID, parameters);
        protected override INode CreateRoot(string creationString, IList<INode> parameters)
        {
            // Evaluates every argument node to its value right away and disposes each node once it
            // is read. Only values reach the parsing below.
            var prms = parameters.Select(it => { using var c = it; return c.GetValue(); }).ToArray();
            IParameter id = null;
            // A trailing Integer value is taken as the id passed to every TimeSeries call;
            // otherwise the id is NULL.Instance.
            if (prms != null && prms.LastOrDefault().TryCast(out Integer i)) id = i;
            else id = NULL.Instance;
            // TakeWhile stops at the first element that is the id object itself. This drops a
            // trailing Integer id. With NULL.Instance the list runs to the end unless that
            // instance appears earlier.
            return base.CreateRoot(creationString, CreateNodes(Engine, prms.TakeWhile(it => it != id).GetEnumerator(), id).ToArray());
        }

        /// <summary>
        /// Accepts symbol, then optionally a high field and a low field, then optionally a high and
        /// a low period. A wrong period type raises ArgumentEEException, and extra arguments raise
        /// SyntaxError. This overload has no yield, so these checks run as soon as it is called.
        /// </summary>
        private static IEnumerable<INode> CreateNodes(IExpressionEngine e, IEnumerator<IParameter> parameters, IParameter id)
        {
            if (!parameters.MoveNext() || !parameters.Current.TryCast(out String sym)) throw new SyntaxError("Invalid input: Expected String type.");
            String highField = null, lowField = null;
            Integer highPeriod = null, lowPeriod = null;
            if (!parameters.MoveNext()) return CreateNodes(e, sym, highField, lowField, highPeriod, lowPeriod, id);
            if (parameters.Current.TryCast(out highField ))
            {
                if (parameters.MoveNext())
                {
                    // If the value after the high field is not a String, the enumerator is not
                    // advanced. That same value is then tried as the high period, so symbol,
                    // field, period is accepted.
                    if(parameters.Current.TryCast(out lowField ) && !parameters.MoveNext())  return CreateNodes(e, sym, highField, lowField, highPeriod, lowPeriod, id);
                }
                else return CreateNodes(e, sym, highField, lowField, highPeriod, lowPeriod, id);
            }
            if (!parameters.Current.TryCast(out highPeriod)) throw new ArgumentEEException("Parameter type mismatch. Expected Integer type.");
            if (parameters.MoveNext() && !parameters.Current.TryCast(out lowPeriod)) throw new ArgumentEEException("Parameter type mismatch. Expected Integer type.");
            if (parameters.MoveNext()) throw new SyntaxError("Parameter count mismatch.");
            return CreateNodes(e, sym, highField, lowField, highPeriod, lowPeriod, id);
        }
        /// <summary>
        /// An iterator: its nodes are built only when the caller's ToArray enumerates them, upper
        /// output first.
        /// </summary>
        private static IEnumerable<INode> CreateNodes(IExpressionEngine e, String symbol, String highField, String lowField, Integer highPeriod, Integer lowPeriod, IParameter id)
        {
            var point = (String)".";  
            // highField and lowField fall back to "High" and "Low" when omitted.
            var sd = e.Add(e.Constant(symbol), e.Constant(point), e.Constant(highField ?? DEFAULT_HIGH_FIELD));
            var ss = TimeSeries.Invoke(e, sd, e.Constant(id));
            var up = Max.Invoke(e, ss, e.Constant(highPeriod ?? DEFAULT_PERIOD));
            yield return up;
            var ed = e.Add(e.Constant(symbol), e.Constant(point), e.Constant(lowField ?? DEFAULT_LOW_FIELD));
            var es = TimeSeries.Invoke(e, ed, e.Constant(id));
            // The low period falls back to the high period and then to 10. For example, symbol "X"
            // with only a high period of 20 gives Max over "X.High" and Min over "X.Low", both
            // across 20 bars.
            var dn = Min.Invoke(e, es, e.Constant(lowPeriod ?? highPeriod ?? DEFAULT_PERIOD));
            yield return dn;
        }
        protected override IParameter Calculate(IEnumerable<TimeSeriesColumnParameter> parameters) => new HighestHighLowestLowOutputParameter(parameters);
    }

    /// <summary>
    /// Yields two moving averages, one over the symbol's high field and one over its low field.
    /// Arguments are parsed exactly as in HighestHighLowestLow.
    /// </summary>
    internal class HighLowMovingAverage : CompositeStudy
    {
        public const string ID = "HLMA";
        public const string DEFAULT_HIGH_FIELD = "High";
        public const string DEFAULT_LOW_FIELD = "Low";
        public const int DEFAULT_PERIOD = 10;
        public override string Name => ID;
        protected override int DefaultPeriod => DEFAULT_PERIOD;
        protected override bool OnlyFirstParamAsTimeSeries => false;

        public HighLowMovingAverage(ExpressionEngine engine) : base(engine) { }

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters) => eng.Function(ID, parameters);
        protected override INode CreateRoot(string creationString, IList<INode> parameters)
        {
            var prms = parameters.Select(it => { using var c = it; return c.GetValue(); }).ToArray();
            IParameter id = null;
            if(prms != null && prms.LastOrDefault().TryCast(out Integer i)) id = i;
            else id = NULL.Instance;
            return base.CreateRoot(creationString, CreateMANodes(Engine, prms.TakeWhile(it => it != id).GetEnumerator(), id).ToArray());
        }


        /// <summary>
        /// Eager argument check with the same grammar as HighestHighLowestLow: symbol, optional
        /// high and low fields, optional high and low periods.
        /// </summary>
        private static IEnumerable<INode> CreateMANodes(IExpressionEngine e, IEnumerator<IParameter> parameters, IParameter id)
        {
            if(!parameters.MoveNext() || !parameters.Current.TryCast(out String sym)) throw new SyntaxError("Invalid input: Expected String type.");
            String highField = null, lowField = null;
            Integer highPeriod = null, lowPeriod = null;
            if(!parameters.MoveNext()) return CreateMANodes(e, sym, highField, lowField, highPeriod, lowPeriod, id);
            if (parameters.Current.TryCast(out highField))
            {
                if (parameters.MoveNext())
                {
                    if (parameters.Current.TryCast(out lowField) && !parameters.MoveNext()) return CreateMANodes(e, sym, highField, lowField, highPeriod, lowPeriod, id);
                }
                else return CreateMANodes(e, sym, highField, lowField, highPeriod, lowPeriod, id);
            }
            if(!parameters.Current.TryCast(out highPeriod)) throw new ArgumentEEException("Parameter type mismatch. Expected Integer type.");
            if(parameters.MoveNext() && !parameters.Current.TryCast(out lowPeriod)) throw new ArgumentEEException("Parameter type mismatch. Expected Integer type.");
            if(parameters.MoveNext()) throw new SyntaxError("Parameter count mismatch.");
            return CreateMANodes(e, sym, highField, lowField, highPeriod, lowPeriod, id);
        }

        private static IEnumerable<INode> CreateMANodes(IExpressionEngine e, String symbol, String highField, String lowField, Integer highPeriod, Integer lowPeriod, IParameter id)
        {
            yield return CreateMANode(e, symbol, highField??DEFAULT_HIGH_FIELD, highPeriod ?? DEFAULT_PERIOD, id);
            // As in HighestHighLowestLow, the low average's period falls back to the high period
            // and then to 10.
            yield return CreateMANode(e, symbol, lowField ?? DEFAULT_LOW_FIELD, lowPeriod ?? highPeriod ?? DEFAULT_PERIOD, id);
        }

        /// <summary>
        /// Builds a fresh name node and TimeSeries for each call, so the two outputs share no
        /// nodes.
        /// </summary>
        private static INode CreateMANode(IExpressionEngine e, String symbol, String field, Integer period, IParameter id )
        {
            var fd = e.Add(e.Constant(symbol), e.Constant((String)"."), e.Constant(field));
            var fs = TimeSeries.Invoke(e, fd, e.Constant(id));
            return MovingAverage.Invoke(e, fs, e.Constant(period));
        }
        protected override IParameter Calculate(IEnumerable<TimeSeriesColumnParameter> parameters) => new HighLowMovingAverageOutputParameter(parameters);
    }
}
