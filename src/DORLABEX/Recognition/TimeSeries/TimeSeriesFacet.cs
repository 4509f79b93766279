/*
 * Builds time series objects and walks bar-aggregated market data for one symbol. TimeSeriesFacet
 * hands out series and the shared field definitions. TimeSeriesIterator steps bar by bar over
 * three time-ordered lists of asks, bids and trades. Each move goes through the base TimeIterator
 * and then skips bars where none of the three lists has a value for its default field. Reads find
 * a bar's entries through a CurrentContext kept for each list, which caches the bar's start index
 * and its open, high, low and close, so repeated reads and moves to an adjacent bar avoid a fresh
 * binary search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORLABEX.Core;
using DORLABEX.Recognition.Context.Entities;

namespace DORLABEX.Recognition.TimeSeries
{
    public class TimeSeriesFacet
    {
        public bool ThrottleTimeSeriesUpdates { get; set; }
        public int TimeSeriesUpdatesPerSecond { get; set; }
        public bool GaplessIntraday { get; set; }
        public bool UseCloseOnlyForDailyBars { get; set; }
        public bool FixSettleRange { get; set; }

        public TimeSeries GetTimeSeriesFor(string symbol, DLAggregation aggregation)
        {
            return new TimeSeries(symbol, aggregation);
        }

        /// <summary>
        /// When nBars is above zero, the series is sized by a bar count back from endTime and
        /// startTime is ignored. When nBars is zero or negative, the series spans startTime to
        /// endTime; for example nBars = 0 with start 09:00 and end 16:00 asks for that range.
        /// </summary>
        public HistoryTimeSeries GetHistoryTimeSeriesFor(
            string symbol,
            DLAggregation aggregation, 
            DateTime startTime, 
            DateTime endTime,
            int nBars)
        {
            return (nBars > 0) ? new HistoryTimeSeries(symbol, aggregation, endTime, nBars) : new HistoryTimeSeries(symbol, aggregation, endTime, startTime);
        }

        /// <summary>
        /// Every symbol gets the same shared field array from the collection singleton.
        /// </summary>
        public RecognitionTimeSeriesField[] GetFieldsFor(string symbol)
        {
            return RecognitionTimeSeriesFieldCollection.Instance.Fields;
        }

        /// <summary>
        /// As with GetFieldsFor, the symbol does not change which default field is returned.
        /// </summary>
        public RecognitionTimeSeriesField GetDefaultFieldFor(string symbol)
        {
            return RecognitionTimeSeriesFieldCollection.Instance.DefaultField;
        }
    }

    public class TimeSeriesIterator : TimeIterator, ICloneable
    {
        /// <summary>
        /// Compares two times by aggregation bucket. A result of 0 is how the reads decide that an
        /// entry's SentDate belongs to the current bar.
        /// </summary>
        private readonly Comparison<DateTime> _aggregationComparison;
        /// <summary>
        /// The lists are searched by index, both by binary search and by sequential scans, so each
        /// list must be ordered by SentDate. Entries for other symbols may be mixed in; the reads
        /// skip them by comparing symbols.
        /// </summary>
        private readonly IList<Ask> _asks;
        private readonly IList<Bid> _bids;
        private readonly IList<Trade> _trades;

        /// <summary>
        /// There is one cache per list. Each is null until the first read and is replaced whenever
        /// the iterator reads at a different bar.
        /// </summary>
        private CurrentContext _currentAsk;
        private CurrentContext _currentBid;
        private CurrentContext _currentTrade;
        /// <summary>
        /// True while positioned before the first bar. In this state Time reports DateTime.MinValue
        /// and Decrement does nothing.
        /// </summary>
        private volatile bool _isAtHead;

        public TimeSeriesIterator(
             String symbol, 
             DateTime endDate,
             DLAggregation aggregation, 
             IList<Ask> asks, IList<Bid> bids, IList<Trade> trades,
             bool isAtHead)
            : this(symbol, endDate, aggregation, asks, bids, trades)
        {
            // Allows the iterator to start in the head state, from which the first Increment jumps
            // to the earliest entry.
            this._isAtHead = isAtHead;
        }
        public TimeSeriesIterator(
             String symbol, 
             DateTime endDate,
            DLAggregation aggregation,
            IList<Ask> asks, IList<Bid> bids, IList<Trade> trades)
            : base(endDate, aggregation, symbol)
        {
            // Built once, from the aggregation and symbol that the base constructor has already
            // stored.
            this._aggregationComparison = Extensions.GetDateTimeComparison(Aggregation, symbol);
            
            this._asks = asks;
            this._bids = bids;
            this._trades = trades;
        }

        public override DateTime Time => this._isAtHead ? DateTime.MinValue : base.Time;

        public bool IsAtHead() => this._isAtHead;

        /// <summary>
        /// Takes the first element of each list as that list's earliest and returns the smallest of
        /// the three SentDates. For example, asks starting at 10:05, no bids and trades starting at
        /// 10:02 give 10:02; three empty lists give null.
        /// </summary>
        protected virtual DateTime? GetMinDate()
        {
            Ask ask = this._asks.FirstOrDefault();
            Bid bid = this._bids.FirstOrDefault();
            Trade trade = this._trades.FirstOrDefault();
            DateTime? minDate = ask?.SentDate;

            if (bid != null)
            {
                if (!minDate.HasValue || minDate.Value > bid.SentDate)
                {
                    minDate = new DateTime?(bid.SentDate);
                }
            }
            if (trade != null)
            {
                if (!minDate.HasValue || minDate.Value > trade.SentDate)
                {
                    minDate = new DateTime?(trade.SentDate);
                }
            }
            return minDate;
        }

        /// <summary>
        /// Works like GetMinDate but uses each list's last element and keeps the largest SentDate.
        /// Returns null when all three lists are empty.
        /// </summary>
        protected virtual DateTime? GetMaxDate()
        {
            Ask ask = this._asks.LastOrDefault();
            Bid bid = this._bids.LastOrDefault();
            Trade trade = this._trades.LastOrDefault();
            DateTime? maxDate = ask?.SentDate;
            if (bid != null)
            {
                if (!maxDate.HasValue || maxDate.Value < bid.SentDate)
                {
                    maxDate = new DateTime?(bid.SentDate);
                }
            }
            if (trade != null)
            {
                if (!maxDate.HasValue || maxDate.Value < trade.SentDate)
                {
                    maxDate = new DateTime?(trade.SentDate);
                }
            }
            return maxDate;
        }

        /// <summary>
        /// Checks the default ask, bid and trade fields for the current bar, in that order, and
        /// stops at the first non-null value. Each read also moves that list's cached context onto
        /// the current bar, so this check refreshes those caches as a side effect.
        /// </summary>
        private bool IsEmpty()
        {
            object askValue = this.ReadField(RecognitionTimeSeriesFieldCollection.Instance.DefaultAskField, this._asks, ref this._currentAsk);
            if (askValue != null)
            {
                return false;
            }
            object bidValue = this.ReadField(RecognitionTimeSeriesFieldCollection.Instance.DefaultBidField, this._bids, ref this._currentBid);
            if (bidValue != null)
            {
                return false;
            }
            object tradeValue = this.ReadField(RecognitionTimeSeriesFieldCollection.Instance.DefaultTradeField, this._trades, ref this._currentTrade);
            return tradeValue == null;
        }

        /// <summary>
        /// Steps back at least one bar, repeating while the bar is empty. The lower bound is the
        /// earliest SentDate mapped to its bar time. Once Time falls before that bound, or if there
        /// is no data at all, the iterator enters the head state and returns false. A true result
        /// means Time now names a bar with data.
        /// </summary>
        public override bool Decrement()
        {
            if (this._isAtHead)
            {
                return false;
            }
            DateTime? SentDate = this.GetMinDate();
            do
            {
                base.Decrement();
                if (!SentDate.HasValue || DateTime.Compare(this.Time, SentDate.Value.ToAggregationDateTime(Aggregation, Symbol)) < 0)
                {
                    this._isAtHead = true;
                    return false;
                }
            }
            while (this.IsEmpty());
            return true;
        }

        public override bool Increment()
        {
            if (this._isAtHead)
            {
                // From the head the iterator jumps straight to the bar of the earliest entry
                // instead of stepping, so Time becomes that bar without an emptiness check.
                DateTime? minDate = this.GetMinDate();
                if (minDate.HasValue)
                {
                    this.Position(minDate.Value);
                    this._isAtHead = false;
                    return true;
                }
                return false;
            }
            // The upper bound is the latest SentDate mapped to its bar. When Time is at or past
            // that bar there is nothing further, and the position is left unchanged.
            DateTime? SentDate = this.GetMaxDate();
            if (!SentDate.HasValue || DateTime.Compare(this.Time, SentDate.Value.ToAggregationDateTime(Aggregation, Symbol)) >= 0)
            {
                return false;
            }
            do
            {
                base.Increment();
                // Stepping past the last bar returns false, but by then the base position has
                // already moved one bar beyond it.
                if (!SentDate.HasValue || DateTime.Compare(this.Time, SentDate.Value.ToAggregationDateTime(Aggregation, Symbol)) > 0)
                {
                    return false;
                }
            }
            while (this.IsEmpty());
            return true;
        }

        /// <summary>
        /// The cache is kept as is when it already points at this.Time. When IsNextTo returns 1
        /// against the cached bar, a forward search starts from LastKnownIndex, past entries
        /// already read. When it returns -1, a backward search starts from the previous Index. Both
        /// searches can also fill the new context's open, close, low and high. Any other jump, or a
        /// missing cache or one with a negative index, falls back to a binary search from index 0
        /// that fills only Index.
        /// </summary>
        private void RetrieveContext<T>(
             IList<T> rcgs, DateTime barTime,
             ref CurrentContext currentContext)
            where T : DORLABEX.Recognition.Context.Entities.Recognition
        {
            if (currentContext != null && currentContext.Index >= 0)
            {
                if (currentContext.Time == this.Time)
                {
                    return;
                }
                int isNextTo = this.Time.IsNextTo(currentContext.Time, Aggregation, Symbol);
                if (isNextTo == 1)
                {
                    CurrentContext previousContext = currentContext;
                    currentContext = new CurrentContext(this.Time);
                    currentContext.Index = rcgs.ForwardSequenceSearch(this.Time, this._aggregationComparison, previousContext.LastKnownIndex, Symbol, out currentContext.Open, out currentContext.Close, out currentContext.Low, out currentContext.High);
                    return;
                }
                if (isNextTo == -1)
                {
                    CurrentContext previousContext = currentContext;
                    currentContext = new CurrentContext(this.Time);
                    currentContext.Index = rcgs.BackwardSequenceSearch(this.Time, this._aggregationComparison, previousContext.Index, Symbol, out currentContext.Open, out currentContext.Close, out currentContext.Low, out currentContext.High);
                    return;
                }
            }
            // A negative n means no entry in this list falls in the bar; ReadField then returns
            // null without scanning.
            int n = rcgs.BinarySearch(barTime, this._aggregationComparison, 0);
            currentContext = new CurrentContext(barTime)
            {
                Index = n
            };
        }

        /// <summary>
        /// Returns the value of the first entry in the bar whose symbol matches case-insensitively,
        /// scanning forward from Index while entries stay in the same bucket. Returns null when no
        /// entry matches. LastKnownIndex is only raised, never lowered.
        /// </summary>
        private double? ReadForwardOpen<T>(RecognitionTimeSeriesField field, IList<T> vallariaCollection, CurrentContext currentContext) where T : DORLABEX.Recognition.Context.Entities.Recognition
        {
            int index = currentContext.Index;
            DateTime SentDate = this.Time;
            do
            {
                if (string.Equals(this.Symbol, vallariaCollection[index].Symbol, StringComparison.OrdinalIgnoreCase))
                {
                    if (currentContext.LastKnownIndex < index)
                    {
                        currentContext.LastKnownIndex = index;
                    }
                    return vallariaCollection[index].Value;
                }
                index++;
            }
            while (index < vallariaCollection.Count && this._aggregationComparison(SentDate, vallariaCollection[index].SentDate) == 0);
            return null;
        }

        private double? ReadForwardHigh<T>(RecognitionTimeSeriesField field, IList<T> vallariaCollection, CurrentContext currentContext) where T : DORLABEX.Recognition.Context.Entities.Recognition
        {
            int index = currentContext.Index;
            // The starting entry seeds the maximum only when its symbol matches. Later matching
            // entries replace it when they are non-null and larger; for values 5, 7 and 6 in one
            // bar the result is 7.
            double? result = (vallariaCollection[index].Symbol != this.Symbol) ? null : vallariaCollection[index].Value;
            DateTime SentDate = this.Time;
            while (++index < vallariaCollection.Count && this._aggregationComparison(SentDate, vallariaCollection[index].SentDate) == 0)
            {
                if (string.Equals(this.Symbol, vallariaCollection[index].Symbol, StringComparison.OrdinalIgnoreCase))
                {
                    if (currentContext.LastKnownIndex < index)
                    {
                        currentContext.LastKnownIndex = index;
                    }
                    double? value = vallariaCollection[index].Value;
                    if (value != null && (result == null || value.Value > result.Value))
                    {
                        result = value;
                    }
                }
            }
            return result;
        }

        private double? ReadForwardLow<T>(RecognitionTimeSeriesField field, IList<T> vallariaCollection, CurrentContext currentContext) where T : DORLABEX.Recognition.Context.Entities.Recognition
        {
            int index = currentContext.Index;
            // Uses the same scan as ReadForwardHigh but keeps the smallest value, so 5, 7 and 6
            // give 5.
            double? result = (!string.Equals(this.Symbol, vallariaCollection[index].Symbol, StringComparison.OrdinalIgnoreCase)) ? null : vallariaCollection[index].Value;
            DateTime SentDate = this.Time;
            while (++index < vallariaCollection.Count && this._aggregationComparison(SentDate, vallariaCollection[index].SentDate) == 0)
            {
                if (string.Equals(this.Symbol, vallariaCollection[index].Symbol, StringComparison.OrdinalIgnoreCase))
                {
                    if (currentContext.LastKnownIndex < index)
                    {
                        currentContext.LastKnownIndex = index;
                    }
                    double? value = vallariaCollection[index].Value;
                    if (value != null && (result == null || value.Value < result.Value))
                    {
                        result = value;
                    }
                }
            }
            return result;
        }

        private double? ReadForwardClose<T>(RecognitionTimeSeriesField field, IList<T> vallariaCollection, CurrentContext currentContext) where T : DORLABEX.Recognition.Context.Entities.Recognition
        {
            int index = currentContext.Index;
            // Each later matching entry overwrites the result, so the close is the value of the
            // bar's last matching entry, even when that value is null.
            double? result = (!string.Equals(this.Symbol, vallariaCollection[index].Symbol, StringComparison.OrdinalIgnoreCase)) ? null : vallariaCollection[index].Value;
            DateTime SentDate = this.Time;
            while (++index < vallariaCollection.Count && this._aggregationComparison(SentDate, vallariaCollection[index].SentDate) == 0)
            {
                if (string.Equals(this.Symbol, vallariaCollection[index].Symbol, StringComparison.OrdinalIgnoreCase))
                {
                    currentContext.LastKnownIndex = index;
                    result = vallariaCollection[index].Value;
                }
            }
            return result;
        }

        private object ReadField<T>(RecognitionTimeSeriesField field, IList<T> vallariaCollection, ref CurrentContext currentContext) 
            where T : DORLABEX.Recognition.Context.Entities.Recognition
        {
            // Moves the cache onto the current bar first. The ref lets RetrieveContext replace the
            // caller's field with a new context.
            this.RetrieveContext(vallariaCollection, this.Time, ref currentContext);
            if (currentContext.Index < 0)
            {
                return null;
            }
            switch (field.VallariaFieldType)
            {
                case FieldType.Close:
                {
                    // Each price is computed once per bar and stored in the context. A null result
                    // is not remembered, so a bar without that value is scanned again on every
                    // read.
                    double? v = currentContext.Close;
                    double? result;
                    if (!v.HasValue)
                    {
                        result = currentContext.Close = this.ReadForwardClose(field, vallariaCollection, currentContext);
                    }
                    else
                    {
                        result = v;
                    }
                    return result;
                }
                case FieldType.High:
                {
                    double? v = currentContext.High;
                    double? result;
                    if (!v.HasValue)
                    {
                        result = currentContext.High = this.ReadForwardHigh(field, vallariaCollection, currentContext);
                    }
                    else
                    {
                        result = v;
                    }
                    return result;
                }
                case FieldType.Low:
                {
                    double? v = currentContext.Low;
                    double? result;
                    if (!v.HasValue)
                    {
                        result = currentContext.Low = this.ReadForwardLow(field, vallariaCollection, currentContext);
                    }
                    else
                    {
                        result = v;
                    }
                    return result;
                }
                case FieldType.Open:
                {
                    double? v = currentContext.Open;
                    double? result;
                    if (!v.HasValue)
                    {
                        result = currentContext.Open = this.ReadForwardOpen(field, vallariaCollection, currentContext);
                    }
                    else
                    {
                        result = v;
                    }
                    return result;
                }
            }
            // Reached only for a FieldType value outside the four cases above.
            throw new NotSupportedException($"Not Supported vallariaField: {field.VallariaFieldType}");
        }

        /// <summary>
        /// Routes each read by the field's recognition type to the matching list and its own cache,
        /// so reading an ask field never moves the bid or trade context.
        /// </summary>
        public object ReadField(RecognitionTimeSeriesField field)
        {
            switch (field.Type)
            {
                case RecognitionType.Ask:
                    return this.ReadField(field, this._asks, ref this._currentAsk);
                case RecognitionType.Bid:
                    return this.ReadField(field, this._bids, ref this._currentBid);
                case RecognitionType.Trade:
                    return this.ReadField(field, this._trades, ref this._currentTrade);
                // The time field (TimeField) and BarNumber return the bar's DateTime, not a count.
                case RecognitionType.Time:
                case RecognitionType.BarNumber:
                    return this.Time;
                default:
                    throw new NotSupportedException($"Not Supported vallariaType: {field.Type}");
            }
        }

        /// <summary>
        /// A null read, meaning no data in the bar, returns the caller's sentinel instead of
        /// throwing.
        /// </summary>
        private T ReadField<T>(RecognitionTimeSeriesField field, T defaultValue)
        {
            object o = this.ReadField(field);
            if (o == null)
            {
                return defaultValue;
            }
            // When the field already declares type T, the boxed value is unboxed directly and no
            // conversion runs.
            if (field.FieldType == typeof(T))
            {
                return (T)o;
            }
            // This converts the value to T, so a field of another type is returned as T.
            return (T)Convert.ChangeType(o, typeof(T));
        }

        /// <summary>
        /// Missing data reads as NaN. The int and long readers use their type's MinValue as the
        /// same no-data marker.
        /// </summary>
        public double ReadDoubleField(RecognitionTimeSeriesField field)
        {
            return this.ReadField(field, double.NaN);
        }

        public int ReadIntField(RecognitionTimeSeriesField field)
        {
            return this.ReadField(field, int.MinValue);
        }

        public long ReadLongField(RecognitionTimeSeriesField field)
        {
            return this.ReadField(field, long.MinValue);
        }

        public TimeSeriesIterator MakeCopy()
        {
            return (TimeSeriesIterator)Clone();
        }

        /// <summary>
        /// MemberwiseClone copies references, so the copy shares the three lists and the current
        /// context objects with the original. The two iterators diverge as each replaces its
        /// contexts on reading at another bar. Values cached into a context that is still shared
        /// are seen by both.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Caches one list's data for one bar: the bar's time, the index where its entries were
        /// found, and open, high, low and close, each filled on first read. These are public fields
        /// rather than properties so the sequence searches can write them as out arguments.
        /// </summary>
        private class CurrentContext
        {
            private readonly DateTime _time;
            private int? _lastKnownIndex;
            public double? Open;
            public double? High;
            public double? Low;
            public double? Close;

            public CurrentContext(DateTime time)
            {
                this._time = time;
            }

            public DateTime Time => this._time;

            public int Index { get; set; }

            /// <summary>
            /// Returns Index until something assigns a value. This way a forward search from a
            /// fresh context starts at the bar's own index.
            /// </summary>
            public int LastKnownIndex
            {
                get { return this._lastKnownIndex ?? Index; }
                set { this._lastKnownIndex = new int?(value); }
            }
        }
    }
}
