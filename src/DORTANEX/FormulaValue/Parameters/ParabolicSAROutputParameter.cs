/*
 * A time series table whose generic enumeration stops after the first column, while SHORT and LONG
 * select columns 1 and 2 by name. Value and LINQ over the table therefore see only the first
 * column. Clone walks the columns by index so that every column is copied.
 */
using ExpressionEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Threading;

namespace DORTANEX.FormulaValue.Parameters
{
    using global::ExpressionEngine.Interfaces;
    using global::ExpressionEngine.Parameters;

    class ParabolicSAROutputParameter : TimeSeriesTableParameter, IEnumerable<TimeSeriesColumnParameter>
    {
        public override object Value => this.Select(it => it.Items);
        public ParabolicSAROutputParameter(IEnumerable<TimeSeriesColumnParameter> items) : base(items)
        {
        }
        /// <summary>
        /// Non-generic enumeration is not wrapped and goes through every column.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        IEnumerator<TimeSeriesColumnParameter> IEnumerable<TimeSeriesColumnParameter>.GetEnumerator() =>
            new SingleEnumerator(GetEnumerator());
        public override TimeSeriesTableParameter Clone()
        {
            // Indexes 0 to Count-1 rather than enumerating, since generic enumeration would yield
            // only column 0.
            return new ParabolicSAROutputParameter(Enumerable.Range(0, Count).Select(i => this[i].Clone()));
        }
        public override IParameter ElementAt(IParameter identifier)
        {
            if (identifier.TryCast<String>(out var index))
            {
                switch (index.StringValue?.ToUpperInvariant())
                {
                    case "SHORT": return this[1];
                    case "LONG": return this[2];
                }
            }

            return base.ElementAt(identifier);
        }

        // yields only the first item of the wrapped enumerator
        class SingleEnumerator : IEnumerator<TimeSeriesColumnParameter>
        {
            int _count;
            readonly IEnumerator<TimeSeriesColumnParameter> _enumerator;
            public TimeSeriesColumnParameter Current => _enumerator.Current;
            object IEnumerator.Current => _enumerator.Current;
            public SingleEnumerator(IEnumerator<TimeSeriesColumnParameter> enumerator)
            {
                _enumerator = enumerator;
            }
            /// <summary>
            /// The first successful MoveNext returns true; each later call returns false, as does
            /// any call after the wrapped enumerator ends, until Reset sets the count back to zero.
            /// </summary>
            public bool MoveNext()
            {
                var result = _enumerator.MoveNext();
                if (result && Interlocked.Increment(ref _count) == 1)
                    return result;

                return false;
            }
            public void Reset()
            {
                Interlocked.Exchange(ref _count, 0);
                _enumerator.Reset();
            }
            public void Dispose()
            {
                _enumerator.Dispose();
            }
        }
    }
}
