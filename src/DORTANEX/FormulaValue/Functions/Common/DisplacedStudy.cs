/*
 * Shifts the timestamps of a time series by a number of positions and leaves its values in place.
 * Vacated positions can be filled with times stepped by a time span, skipping weekends. CreateRoot
 * builds a DisplacedNode from the series node and the optional period and displacement nodes. At
 * evaluation, Study.Invoke calls the sealed Calculate, which reads the displacement and the span
 * from the tail of the argument list. GetPeriod returns -1, so Study never swaps the result for
 * NULL values.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using ExpressionEngine.Interfaces;
using ExpressionEngine.Exceptions;
using ExpressionEngine.Parameters;
using DORTANEX.FormulaValue.ArithmeticTree;
using DORTANEX.FormulaValue.Parameters;

using TimeSpan = ExpressionEngine.Parameters.TimeSpan;
using DateTime = System.DateTime;

namespace DORTANEX.FormulaValue.Functions.Common
{
    /// <summary>
    /// Class which provides additional functionalities for time series indicators having displacement arguments
    /// </summary>
    internal class DisplacedStudy : Study
    {
        public const string ID = "DSPLC";
        public const int DEFAULT_DISPLACEMENT = 10;

        public override string Name => ID;

        /// <summary>
        /// Used when no integer displacement argument is found; subclasses can override it.
        /// </summary>
        protected virtual int DefaultDisplacement => DEFAULT_DISPLACEMENT;

        public DisplacedStudy(ExpressionEngine engine) : base(engine)
        {
        }

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters) => Invoke(eng, ID, parameters);


        /// <summary>
        /// -1 is not above 1, so Study's check for too few extension values is skipped and
        /// Calculate always runs.
        /// </summary>
        protected override int GetPeriod(IList<IParameter> parameters) => -1;

        /// <summary>
        /// Hook that lets subclasses wrap the series node, with access to the period node; the
        /// default keeps the node unchanged.
        /// </summary>
        protected virtual INode CreateTSNodes(IExpressionEngine e, INode ts, INode period) => ts;

        protected sealed override INode CreateRoot(string creationString, IList<INode> parameters)
        {
            if(parameters.Count == 0)
            {
                throw new SyntaxError("Invalid input: Expected Time Series type.");
            }

            var ts = parameters[0];
            var period = parameters.Count > 1 ? parameters[1] : null;
            // The period and displacement nodes are optional and are passed as null when absent;
            // the node also gets DefaultPeriod and DefaultDisplacement to use instead.
            var dsplc = parameters.Count > 2 ? parameters[2] : null;

            // The children are the possibly wrapped series node followed by the original remaining
            // arguments.
            return new DisplacedNode(creationString, this, Concat(CreateTSNodes(Engine, ts, period), parameters.Skip(1)), period, dsplc, DefaultPeriod, DefaultDisplacement);
        }

        private IEnumerable<INode> Concat(INode fst, IEnumerable<INode> others)
        {
            yield return fst;

            foreach(var it in others)
            {
                yield return it;
            }
        }

        protected sealed override TimeSeriesColumnParameter Calculate(TimeSeriesColumnParameter ts, int period, IList<IParameter> parameters)
        {
            // Arguments are read from the end. A trailing TimeSpan is the fill step and the
            // integer before it is the displacement; otherwise a trailing integer is the
            // displacement. For (ts, 9) the 9 is read as the displacement. If neither type
            // matches, DefaultDisplacement is used.
            var enumer = parameters.Reverse().GetEnumerator();

            TimeSpan ts1 = null;
            Integer disp = null;

            if(enumer.MoveNext())
            {
                if(enumer.Current.TryCast<TimeSpan>(out ts1))
                {
                    if(enumer.MoveNext())
                    {
                        enumer.Current.TryCast<Integer>(out disp);
                    }
                }
                else
                {
                    enumer.Current.TryCast<Integer>(out disp);
                }
            }

            // Works on a clone so the input series keeps its times.
            var output = ts.Clone();

            var displacement = disp != null ? (int)disp.IntegerValue : DefaultDisplacement;

            if (displacement > 0)
            {
                int i = output.TotalCount() - 1;

                // Runs in descending order so each read at i - displacement still sees an original
                // time. Example with five points t0..t4 and displacement 2: indices 4, 3 and 2 get
                // t2, t1 and t0, and the loop ends with i = 1.
                for (; i >= displacement; --i)
                {
                    output.SetTime(i, output.Get(i - displacement).Time);
                }

                if (ts1 != null)
                {
                    var span = ts1.TimeSpanValue;

                    DateTime? start;

                    // If the loop wrote anything, stepping starts from the time now at i + 1 (t0
                    // in the example). Otherwise the series is no longer than the displacement,
                    // and start is the last time plus displacement - 1 spans.
                    if (i < output.TotalCount() - 1)
                    {
                        start = output.Get(i + 1).Time;
                    }
                    else
                    {
                        start = output.Get(i).Time?.Add(System.TimeSpan.FromTicks(span.Ticks * (displacement - 1)));
                    }

                    while (i >= 0)
                    {
                        start = start?.Add(span);

                        // A Saturday or Sunday is skipped without moving i, so the next span step
                        // is tried for the same index. A null start stays null and is written.
                        if (start?.DayOfWeek == DayOfWeek.Saturday || start?.DayOfWeek == DayOfWeek.Sunday)
                        {
                            continue;
                        }

                        // Continuing the example, index 1 gets t0 + span and index 0 gets t0 + 2
                        // spans, with weekend results passed over.
                        output.SetTime(i--, start);
                    }
                }
                else
                {
                    // Without a span, the vacated leading positions get no time.
                    while (i >= 0)
                    {
                        output.SetTime(i--, null);
                    }
                }

                return output;
            }
            else if(displacement < 0)
            {
                int i = 0, size = output.TotalCount();

                // Runs in ascending order so each read at i - displacement, which lies ahead of i,
                // is still unmodified. With five points and displacement -2, indices 0..2 get
                // t2..t4 and i ends at 3.
                for (int limit = size + displacement; i < limit; ++i)
                {
                    output.SetTime(i, output.Get(i - displacement).Time);
                }

                // When i is 0, because the displacement's magnitude is at least the size, there is
                // no shifted time to step from, so every position is cleared.
                if(ts1 != null && i > 0)
                {
                    // Trailing positions step from the last shifted time by the negated span,
                    // again skipping weekends.
                    var span = -ts1.TimeSpanValue;
                    var last = output.Get(i - 1).Time;

                    while (i < size)
                    {
                        last = last?.Add(span);

                        if (last?.DayOfWeek == DayOfWeek.Saturday || last?.DayOfWeek == DayOfWeek.Sunday)
                        {
                            continue;
                        }

                        output.SetTime(i++, last);
                    }
                }
                else
                {
                    while (i < size)
                    {
                        output.SetTime(i++, null);
                    }
                }

                return output;
            }
            else
            {
                // Zero displacement returns the unchanged clone.
                return output;
            }
        }
    }
}
