/*
 * Builds a true-range study from a symbol's high, low and last series and reduces them to one
 * series holding the maximum at each time. CreateRoot evaluates the argument nodes to plain values
 * and splits off a trailing integer id. CreateNodes then turns the symbol and optional field names
 * into three range nodes: high minus low, and the absolute distances of high and low from a
 * displaced last series. Calculate merges the three resulting columns through a max-heap ordered
 * by time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DORLABEX.Common.Algorithms;
using static DORLABEX.Common.Extensions;
using DORTANEX.FormulaValue.Functions.Common;
using DORTANEX.FormulaValue.Parameters;
using ExpressionEngine;
using ExpressionEngine.Exceptions;
using ExpressionEngine.Functions;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;
using String = ExpressionEngine.Parameters.String;
using Function = DORTANEX.FormulaValue.Functions.Common.Function;

namespace DORTANEX.FormulaValue.Functions
{
    internal class TrueRange : CompositeStudy
    {
        public const string ID = "TR";
        public const string DEFAULT_HIGH_FIELD = "High";
        public const string DEFAULT_LOW_FIELD = "Low";
        public const string DEFAULT_LAST_FIELD = "Last";

        public override string Name => ID;
        protected override bool OnlyFirstParamAsTimeSeries => false;

        public TrueRange(ExpressionEngine engine)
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
            // Each argument node is evaluated and disposed inside the lambda, so only values
            // remain; the node tree below is rebuilt from these values.
            IParameter[] strValues = parameters.Select(it => { using (it) { return it.GetValue(); } }).ToArray();

            IParameter id = null;
            Integer integer;
            // A trailing Integer becomes the id passed to every TimeSeries node; otherwise
            // NULL.Instance is used.
            if (strValues != null && strValues.LastOrDefault().TryCast(out integer))
            {
                id = integer;
            }
            else
            {
                id = NULL.Instance;
            }

            // TakeWhile compares references and stops at the id value itself, so ("X", 5) leaves
            // just "X". With NULL.Instance as id, all arguments are kept unless one of them
            // evaluated to that same instance.
            return base.CreateRoot(creationString, CreateNodes(Engine, strValues.TakeWhile(it => it != id).GetEnumerator(), id).ToArray());
        }

        private static IEnumerable<INode> CreateNodes(IExpressionEngine e, IEnumerator<IParameter> parameters, IParameter id)
        {
            String symbol;
            // The symbol is required. Up to three more strings override the high, low and last
            // field names in that order, while a non-string or a fifth argument throws.
            if (!parameters.MoveNext() || !parameters.Current.TryCast(out symbol)) throw new SyntaxError("Invalid input: Expected String type.");
            String highField = null;
            String lowField = null;
            String lastField = null;
            if (!parameters.MoveNext()) return CreateNodes(e, symbol, highField, lowField, lastField, id);
            if (!parameters.Current.TryCast(out highField)) throw new ArgumentEEException("Parameter type mismatch. Expected String type.");
            if (parameters.MoveNext() && !parameters.Current.TryCast(out lowField)) throw new ArgumentEEException("Parameter type mismatch. Expected String type.");
            if (parameters.MoveNext() && !parameters.Current.TryCast(out lastField)) throw new ArgumentEEException("Parameter type mismatch. Expected String type.");
            if (parameters.MoveNext()) throw new SyntaxError("Parameter count mismatch.");
            return CreateNodes(e, symbol, highField, lowField, lastField, id);
        }

        private static IEnumerable<INode> CreateNodes(IExpressionEngine e, String symbol, String highField, String lowField, String lastField, IParameter id)
        {
            // Each series is named by adding the symbol, "." and the field, so symbol X with the
            // defaults reads X.High, X.Low and X.Last.
            INode high = CreateTSNode(e, symbol, highField ?? DEFAULT_HIGH_FIELD, id);
            INode low = CreateTSNode(e, symbol, lowField ?? DEFAULT_LOW_FIELD, id);
            // The last series is passed through Identity and DisplacedStudy with period 2 and
            // displacement 1.
            INode last = CreateDTSNode(e, symbol, lastField ?? DEFAULT_LAST_FIELD, new Integer(2), new Integer(1), id);
            INode range1 = Sub.Invoke(e, high, low);
            // high and last are reused by a later range, so those later uses take clones.
            INode range2 = Abs.Invoke(e, Sub.Invoke(e, high.Clone(), last));
            INode range3 = Abs.Invoke(e, Sub.Invoke(e, low.Clone(), last.Clone()));
            yield return range1;
            yield return range2;
            yield return range3;
        }

        private static INode CreateTSNode(IExpressionEngine e, String symbol, String field, IParameter id)
        {
            INode param = Add.Invoke(e, Constant.Invoke(symbol), Constant.Invoke((String)"."), Constant.Invoke(field));
            return TimeSeries.Invoke(e, param, Constant.Invoke(id));
        }

        private static INode CreateDTSNode(IExpressionEngine e, String symbol, String field, Integer period, Integer displacement, IParameter id)
        {
            INode param = Add.Invoke(e, Constant.Invoke(symbol), Constant.Invoke((String)"."), Constant.Invoke(field));
            INode param0 = TimeSeries.Invoke(e, param, Constant.Invoke(id));

            return DisplacedStudy.Invoke(e, Identity.Invoke(e, param0, Constant.Invoke(period)), Constant.Invoke(period), Constant.Invoke(displacement));
        }

        protected override IParameter Calculate(IEnumerable<TimeSeriesColumnParameter> parameters)
        {
            // The merged item column drops its first record. Extension values are merged the same
            // way, skipping columns that have none, and keep all of their records.
            return new TimeSeriesColumnParameter(Max(parameters.Select(it => it.Items)).Skip(1), Max(parameters.Select(it => it.ExtensionValues).Where(it => it != null)));
        }

        private static IEnumerable<TimeSeriesRecord> Max(IEnumerable<IEnumerable<TimeSeriesRecord>> parameters)
        {
            // MoveNext drops empty columns and moves each remaining enumerator onto its first
            // record before it enters the heap.
            IEnumerable<IEnumerator<TimeSeriesRecord>> columns = parameters.Select(it => it.GetEnumerator()).Where(it => it.MoveNext());
            MaxHeap<IEnumerator<TimeSeriesRecord>> base_ = new MaxHeap<IEnumerator<TimeSeriesRecord>>(columns, Compare);
            TimeSeriesRecord item = null;
            // The merge depends on each column running from latest to earliest time, so that
            // records with the same time leave the heap one after another.
            while (!base_.IsEmpty)
            {
                IEnumerator<TimeSeriesRecord> top = base_.Pop();
                TimeSeriesRecord other = top.Current;
                if (top.MoveNext())
                    base_.Push(top);
                if (item == null)
                {
                    item = other;
                }
                else
                {
                    double d1;
                    double d2;
                    // A record with an earlier time closes the current group: the kept record is
                    // emitted and a new group starts.
                    if (item.Time > other.Time)
                    {
                        yield return item;
                        item = other;
                    }
                    else if (item.Value.TryGetDoubleValue(out d1) && other.Value.TryGetDoubleValue(out d2) && d1 < d2)
                    {
                        // At the same time, the larger numeric value wins, so ranges 2, 3 and 1
                        // produce 3; if either value is non-numeric, the kept record stays.
                        item = other;
                    }
                }

            }
            // Emits the last group; nothing is emitted when every column was empty.
            if (item != null) yield return item;
        }

        /// <summary>
        /// Orders enumerators by the time of their current record, with later counting as greater.
        /// At equal times a null value ranks lowest, and otherwise the hash codes decide.
        /// </summary>
        private static int Compare(IEnumerator<TimeSeriesRecord> x, IEnumerator<TimeSeriesRecord> y)
        {
            if (x.Current.Time == y.Current.Time)
            {
                IParameter xValue = x.Current.Value;
                if (xValue == null) return -1;
                IParameter yValue = y.Current.Value;
                if (yValue == null) return 1;
                return xValue.GetHashCode() - yValue.GetHashCode();
            }
            return (x.Current.Time > y.Current.Time ? 1 : -1);
        }
    }
}
