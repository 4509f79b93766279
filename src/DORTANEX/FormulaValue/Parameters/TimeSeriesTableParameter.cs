/*
 * Holds a table of time-series columns as one expression value. Arithmetic between tables pairs
 * columns by position, and ElementAt picks one column by integer index or by a PLOT name. ToString
 * merges all columns into time-keyed rows by drawing records from a heap over every column's
 * enumerator.
 */
using DORLABEX.Common.Algorithms;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DORTANEX.FormulaValue.Parameters
{
    internal class TimeSeriesTableParameter :
        global::ExpressionEngine.Parameters.Parameter<TimeSeriesTableParameter>,
        IEnumerable<TimeSeriesColumnParameter>, IParameter
    {
        private readonly IList<TimeSeriesColumnParameter> _values;

        public override object Value
            => _values.Select(it => it.Items);

        public int Count
            => _values.Count;

        /// <summary>
        /// An out-of-range index yields TimeSeriesColumnParameter.Null instead of throwing.
        /// </summary>
        public TimeSeriesColumnParameter this[int index]
            => (0 <= index && index < _values.Count ? _values[index] : TimeSeriesColumnParameter.Null);

        /// <summary>
        /// Keeps the given list itself, so later changes made by the caller show through.
        /// </summary>
        public TimeSeriesTableParameter(IList<TimeSeriesColumnParameter> items)
        {
            _values = items;
        }
        /// <summary>
        /// Copies the items into a read-only list, which also runs a lazy Aggregate sequence
        /// exactly once.
        /// </summary>
        public TimeSeriesTableParameter(IEnumerable<TimeSeriesColumnParameter> items)
        {
            _values = items.ToList().AsReadOnly();
        }
        public TimeSeriesTableParameter(IParameter arg)
        {
            _values = new System.Collections.Generic.List<TimeSeriesColumnParameter>
            {
                new TimeSeriesColumnParameter(arg)
            }.AsReadOnly();
        }

        public IEnumerator<TimeSeriesColumnParameter> GetEnumerator()
            => _values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator()
            => _values.GetEnumerator();

        /// <summary>
        /// Pairs columns by position through func. Once either side runs out, the remaining columns
        /// of the longer side are yielded unchanged; for example, three columns with two give
        /// func(a0, b0), func(a1, b1), a2.
        /// </summary>
        private static IEnumerable<TimeSeriesColumnParameter> Aggregate(
            IEnumerable<TimeSeriesColumnParameter> fst,
            IEnumerable<TimeSeriesColumnParameter> snd,
            Func<TimeSeriesColumnParameter, TimeSeriesColumnParameter, TimeSeriesColumnParameter> func)
        {
            var fstEnumerator = fst.GetEnumerator();
            var sndEnumerator = snd.GetEnumerator();
            while (true)
            {
                if (!fstEnumerator.MoveNext())
                {
                    while (sndEnumerator.MoveNext())
                        yield return sndEnumerator.Current;
                    yield break;
                }
                if (!sndEnumerator.MoveNext())
                    break;
                yield return func(fstEnumerator.Current, sndEnumerator.Current);
            }
            // When the second side ends, the first enumerator already stands on an unconsumed
            // column, so that column is yielded before advancing.
            do
            {
                yield return fstEnumerator.Current;
            }
            while (fstEnumerator.MoveNext());
        }

        static TimeSeriesColumnParameter Add(TimeSeriesColumnParameter fst, TimeSeriesColumnParameter snd)
            => fst.Add(snd);
        public override TimeSeriesTableParameter Add(TimeSeriesTableParameter addend)
            => new TimeSeriesTableParameter(Aggregate(this, addend, Add));

        static TimeSeriesColumnParameter Sub(TimeSeriesColumnParameter fst, TimeSeriesColumnParameter snd)
            => fst.Subtract(snd);
        public override TimeSeriesTableParameter Subtract(TimeSeriesTableParameter subtrahend)
            => new TimeSeriesTableParameter(Aggregate(this, subtrahend, Sub));

        static TimeSeriesColumnParameter Mul(TimeSeriesColumnParameter fst, TimeSeriesColumnParameter snd)
            => fst.Multuply(snd);
        public override TimeSeriesTableParameter Multuply(TimeSeriesTableParameter factor)
            => new TimeSeriesTableParameter(Aggregate(this, factor, Mul));

        static TimeSeriesColumnParameter Div(TimeSeriesColumnParameter fst, TimeSeriesColumnParameter snd)
            => fst.Divide(snd);
        public override TimeSeriesTableParameter Divide(TimeSeriesTableParameter divisor)
            => new TimeSeriesTableParameter(Aggregate(this, divisor, Div));

        /// <summary>
        /// Scales every column by coef and keeps the column count.
        /// </summary>
        public override IParameter Multuply(long coef)
            => new TimeSeriesTableParameter(_values.Select(it => (TimeSeriesColumnParameter)it.Multuply(coef)));

        public override IParameter ElementAt(IParameter identifier)
        {
            // An integer picks the zero-based column when it is in range; anything else falls
            // through to the string check.
            if (identifier.TryCast(out global::ExpressionEngine.Parameters.Integer index)
                && 0 <= index.IntegerValue && index.IntegerValue < _values.Count)
            {
                return _values[(int)index.IntegerValue];
            }

            if(identifier.TryCast(out global::ExpressionEngine.Parameters.String s))
            {
                var str = s.StringValue.Trim();
                // PLOT names are case-insensitive and one-based: "PLOT" alone is the first column
                // and "plot2" is index 1. An identifier that matches nothing returns the whole
                // table.
                if(str.StartsWith("PLOT", StringComparison.OrdinalIgnoreCase))
                {
                    str = str.Substring("PLOT".Length);
                    if (str == string.Empty)
                    {
                        return _values[0];
                    }

                    // n is range-checked here, like the integer index path above.
                    if(int.TryParse(str, out var n) && 1 <= n && n <= _values.Count)
                    {
                        return _values[n - 1];
                    }
                }
            }

            return this;
        }

        public override global::ExpressionEngine.Parameters.String ToStringParameter()
            => (global::ExpressionEngine.Parameters.String)ToString();

        public override string ToString()
        {
            // Seeds the heap with one enumerator per non-empty column, each already on its first
            // record and tagged with its column index.
            var mHeap = new MaxHeap<Tuple<int, IEnumerator<TimeSeriesRecord>>>(
                _values
                    .Select((column, index) => new
                    {
                        Index = index,
                        Column = column.GetEnumerator()
                    })
                    .Where(it => it.Column.MoveNext())
                    .Select(it => new Tuple<int, IEnumerator<TimeSeriesRecord>>(it.Index, it.Column)),
                Compare);

            var builder = new StringBuilder();
            KeyValuePair<int, TimeSeriesRecord> current = default;
            while (!mHeap.IsEmpty)
            {
                var pair = mHeap.Pop();
                var value = pair.Item2.Current;
                var idx = pair.Item1;

                int pad;
                // A new row begins on the first record and whenever the popped time is earlier
                // than the previous one; an equal time continues the current row.
                if (current.Value is null || current.Value.Time > value.Time)
                {
                    // Each column takes two tab slots. The first value of a row is padded from the
                    // time column, so column 2 gets 5 tabs.
                    pad = (1 + (idx << 1));
                    builder.AppendLine().Append($"{value.Time}");
                }
                else
                {
                    // Later values in a row are padded from the previous column; columns 0 and 2
                    // give 1 tab, then 3.
                    pad = 1 + ((idx - current.Key - 1) << 1);
                }

                builder.Append($"{string.Concat(Enumerable.Repeat("\t", pad))}{value.Value}");
                current = new KeyValuePair<int, TimeSeriesRecord>(idx, value);
                // An enumerator is pushed back only while its column has records left, so the loop
                // ends once every column is drained.
                if (pair.Item2.MoveNext())
                    mHeap.Push(pair);
            }
            // Trim removes the newline that precedes the first row.
            return $"[{builder.ToString().Trim()}]";
        }

        /// <summary>
        /// Ranks a later time as greater, and on equal times ranks the lower column index as
        /// greater, so a max-heap emits same-time values left to right.
        /// </summary>
        static int Compare(Tuple<int, IEnumerator<TimeSeriesRecord>> x, Tuple<int, IEnumerator<TimeSeriesRecord>> y)
        {
            var t1 = x.Item2.Current;
            var t2 = y.Item2.Current;
            if (t1.Time == t2.Time)
                return (x.Item1 >= y.Item1 ? -1 : 1);
            return (t1.Time > t2.Time ? 1 : -1);
        }

        /// <summary>
        /// Builds a new table from clones of each column.
        /// </summary>
        public virtual TimeSeriesTableParameter Clone()
            => new TimeSeriesTableParameter(this.Select(it => it.Clone()));
        IParameter IParameter.Clone() => Clone();
    }
}
