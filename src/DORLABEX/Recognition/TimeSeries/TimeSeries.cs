/*
 * Keeps a per-symbol timeline over the shared ask, bid and trade lists of the recognition context,
 * so that the last bar date follows the newest record for the symbol. The constructor seeds that
 * date from the latest existing record and registers the instance with the context. Update then
 * handles each matching recognition: it moves the timeline forward and raises the change events.
 * GetSmallerOrEqualIterator finds the latest bar at or before a date and builds an iterator over
 * the same three lists. Dispose undoes the registration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORLABEX.Core;
using DORLABEX.Recognition.Context;
using DORLABEX.Recognition.Context.Entities;
using DORLABEX.Recognition.Context.Interfaces;

namespace DORLABEX.Recognition.TimeSeries
{
    /// <inheritdoc cref="Timeline" />
    /// <inheritdoc cref="IObserver" />
    public class TimeSeries : Timeline, IObserver
    {
        #region Private fields
        /// <summary>
        /// These three lists are the same instances the context exposes, so they are shared with it
        /// and with every other TimeSeries.
        /// </summary>
        private readonly IList<Ask> _asks;
        private readonly IList<Bid> _bids;
        private readonly IList<Trade> _trades;

        #endregion Private fields

        #region Protected and private variables and methods
        protected IList<Ask> Asks
        {
            get { return _asks; }
        }

        protected IList<Bid> Bids
        {
            get { return _bids; }
        }

        protected IList<Trade> Trades
        {
            get { return _trades; }
        }

        /// <summary>
        /// Holds the most recent iterator returned by GetSmallerOrEqualIterator; it is replaced on
        /// each successful call.
        /// </summary>
        private volatile TimeSeriesIterator _iterator;

        /// <summary>
        /// This is the start of the latest bar seen for the symbol, or DateTime.MinValue snapped to
        /// the aggregation when no record exists yet.
        /// </summary>
        private DateTime _lastBarDate;

        /// <inheritdoc />
        public override DateTime LastTime { get { return _lastBarDate; } }

        public RecognitionTimeSeriesField DefaultField
        {
            get { return RecognitionTimeSeriesFieldCollection.Instance.DefaultField; }
        }

        public RecognitionTimeSeriesField[] Fields
        {
            get { return RecognitionTimeSeriesFieldCollection.Instance.Fields; }
        }

        public event Action<TimeSeries, DateTime, DateTime, IEnumerable<RecognitionTimeSeriesField>> BarsInRangeChanged;

        public event Action<TimeSeries> FieldsChanged;

        #endregion Protected and private variables and methods

        #region Constructors and destructor
        public TimeSeries(string symbol, DLAggregation aggregation) : base(aggregation, DateTime.MinValue, symbol)
        {
            _asks = VallariaContext.Instance.Asks;
            _bids = VallariaContext.Instance.Bids;
            _trades = VallariaContext.Instance.Trades;

            // Symbol matching is case-insensitive, and the last matching entry is taken in list
            // order.
            var vallariaMaxAsk = _asks.LastOrDefault(it => String.Equals(it.Symbol, Symbol, StringComparison.OrdinalIgnoreCase));
            var vallariaMaxBid = _bids.LastOrDefault(it => String.Equals(it.Symbol, Symbol, StringComparison.OrdinalIgnoreCase));
            var vallariaMaxTrade = _trades.LastOrDefault(it => String.Equals(it.Symbol, Symbol, StringComparison.OrdinalIgnoreCase));

            var maxVallaria = GetMaxDate(vallariaMaxAsk, vallariaMaxBid, vallariaMaxTrade);
            // The raw latest SentDate is snapped to its aggregation bar, so LastTime is always a
            // bar boundary.
            _lastBarDate = (maxVallaria ?? DateTime.MinValue).ToAggregationDateTime(aggregation, Symbol);

            VallariaContext.Instance.Register(this);
        }
        #endregion Constructors and destructor

        #region Update methods
        /// <inheritdoc />
        public void Update(Recognition.Context.Entities.Recognition vallaria)
        {
            // FieldsChanged fires for every recognition of this symbol, even when its bar is not
            // newer than the current one.
            if (String.Equals(vallaria.Symbol, Symbol, StringComparison.OrdinalIgnoreCase))
            {
                FieldsChanged?.Invoke(this);
                DateTime barDate = vallaria.SentDate.ToAggregationDateTime(GetAggregation(), Symbol);
                // Only a strictly later bar advances the timeline; the listeners get the old and
                // new bar dates before _lastBarDate is overwritten.
                if (barDate > _lastBarDate)
                {
                    NotifyTimelineChanged(_lastBarDate, barDate);
                    _lastBarDate = barDate;
                }
                // The range is a single bar, so the start and end are both barDate.
                BarsInRangeChanged?.Invoke(this, barDate, barDate, vallaria.GetAllTimeSeriesFields());
            }
        }
        #endregion Update methods

        #region Helper methods
        /// <summary>
        /// Returns the latest SentDate among up to three records, skipping nulls, or null when all
        /// are null. Example: fst null, snd 10:00 and thd 09:00 give 10:00.
        /// </summary>
        private static DateTime? GetMaxDate(Recognition.Context.Entities.Recognition fst, Recognition.Context.Entities.Recognition snd, Recognition.Context.Entities.Recognition thd)
        {
            var ret = fst?.SentDate;
            if (snd != null)
            {
                var sndSentDate = snd.SentDate;
                if (ret == null || DateTime.Compare((DateTime)ret, snd.SentDate) < 0)
                {
                    ret = snd.SentDate;
                }
            }
            if (thd != null)
            {
                var thdSentDate = thd.SentDate;
                if (ret == null || DateTime.Compare((DateTime)ret, thd.SentDate) < 0)
                {
                    ret = thd.SentDate;
                }
            }
            return ret;
        }
        #endregion Helper methods

        #region iterators
        /// <summary>
        /// For each list, this takes the last entry of the symbol that the aggregation comparison
        /// does not place after searchDate. An exact match returns searchDate unchanged. Otherwise
        /// the latest of the three candidates is snapped to its bar, and the result is null when
        /// none of them qualifies.
        /// </summary>
        protected DateTime? GetSmallerOrEqualDate(DateTime searchDate)
        {
            var compare = GetAggregation().GetDateTimeComparison(Symbol);
            var maxDate = _asks.LastOrDefault(it => string.Equals(Symbol, it.Symbol, StringComparison.OrdinalIgnoreCase) && !(compare(it.SentDate, searchDate) > 0))?.SentDate;
            if (maxDate == searchDate)
                return searchDate;
            DateTime? maxBidDate = _bids.LastOrDefault(it => string.Equals(Symbol, it.Symbol, StringComparison.OrdinalIgnoreCase) && !(compare(it.SentDate, searchDate) > 0))?.SentDate;
            if (maxBidDate == searchDate)
                return searchDate;
            if (maxBidDate != null && (maxDate == null || compare(maxDate.Value, maxBidDate.Value) < 0))
                maxDate = maxBidDate;
            DateTime? maxTradeDate = _trades.LastOrDefault(it => string.Equals(Symbol, it.Symbol, StringComparison.OrdinalIgnoreCase) && !(compare(it.SentDate, searchDate) > 0))?.SentDate;
            if (maxTradeDate == searchDate)
                return searchDate;
            if (maxTradeDate != null && (maxDate == null || compare(maxDate.Value, maxTradeDate.Value) < 0))
                maxDate = maxTradeDate;
            return maxDate?.ToAggregationDateTime(GetAggregation(), Symbol);
        }

        /// <summary>
        /// This method is virtual, so subclasses can supply a different iterator over the same
        /// date, aggregation and lists.
        /// </summary>
        protected virtual TimeSeriesIterator CreateSmallerOrEqualIterator(DateTime d)
        {
            return new TimeSeriesIterator(
                Symbol,
                d,
                GetAggregation(),
                _asks,
                _bids,
                _trades
            );
        }

        public TimeSeriesIterator GetSmallerOrEqualIterator(DateTime d)
        {
            var date = GetSmallerOrEqualDate(d);

            // Null means no ask, bid or trade for the symbol lies at or before d.
            if (date == null)
                return null;
            return _iterator = CreateSmallerOrEqualIterator(date.Value);
        }
        #endregion

        #region Dispose methods

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            // The IsDisposed guard keeps repeated Dispose calls from unregistering a second time.
            if (!IsDisposed)
            {
                VallariaContext.Instance.Unregister(this);
                if (!disposing)
                {
                    GC.SuppressFinalize(this);
                }
            }
            base.Dispose(disposing);
        }

        ~TimeSeries()
        {
            // The finalizer path passes false, and the shared Dispose logic still unregisters from
            // the context.
            Dispose(false);
        }
        #endregion
    }
}
