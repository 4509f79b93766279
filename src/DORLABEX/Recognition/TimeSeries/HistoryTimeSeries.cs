/*
 * A history series ends at a requested end time and reaches back either to a requested start time
 * or over a requested number of bars. HistoryTimeSeries stores the request and creates a
 * HistoryTimeSeriesIterator that carries the limit. In bar mode the iterator counts its steps back
 * from the end bar and refuses to go past the count, or forward past its starting bar. In
 * start-time mode it reports the start bucket as its minimum date once it reaches it.
 */
using DORLABEX.Core;
using DORLABEX.Recognition.Context.Entities;
using System;
using System.Collections.Generic;

namespace DORLABEX.Recognition.TimeSeries
{
    public class HistoryTimeSeries : TimeSeries
    {
        public DateTime RequestedEndTime
        {
            get
            {
                return _requestedEndTime;
            }
        }
        public int RequestedNBars
        {
            get
            {
                return _requestedNBars;
            }
        }
        public DateTime RequestedStartTime
        {
            get
            {
                return _requestedStartTime;
            }
        }

        /// <summary>
        /// Start-time mode: _requestedNBars stays -1.
        /// </summary>
        public HistoryTimeSeries(string symbol, DLAggregation aggregation, DateTime requestedEndTime, DateTime requestedStartTime) : this(symbol, aggregation, requestedEndTime)
        {
            _requestedStartTime = requestedStartTime;
        }

        /// <summary>
        /// Bar mode when requestedNBars is positive; _requestedStartTime then keeps
        /// DateTime.MinValue.
        /// </summary>
        public HistoryTimeSeries(string symbol, DLAggregation aggregation, DateTime requestedEndTime, int requestedNBars = -1) : this(symbol, aggregation, requestedEndTime)
        {
            _requestedNBars = requestedNBars;
        }

        readonly DateTime _requestedEndTime;
        readonly int _requestedNBars = -1;
        public readonly DateTime _requestedStartTime;

        HistoryTimeSeries(string symbol, DLAggregation aggregation, DateTime requestedEndTime) : base(symbol,aggregation)
        {
            _requestedEndTime = requestedEndTime;
        }

        protected override TimeSeriesIterator CreateSmallerOrEqualIterator(DateTime d)
        {
            var theTime = this.GetSmallerOrEqualDate(d) ?? DateTime.MinValue;
            var theAggregation = this.GetAggregation();

            // The iterator is marked at its head when the found time lies before the requested
            // start bucket.
            var theIsAtHead = DateTime.Compare(theTime, this.RequestedStartTime.ToAggregationDateTime(theAggregation, Symbol)) < 0;

            return new HistoryTimeSeriesIterator(Symbol, theTime, theAggregation, Asks, Bids, Trades, _requestedStartTime, _requestedNBars, theIsAtHead);
        }
    }

    class HistoryTimeSeriesIterator : TimeSeriesIterator
    {
        readonly DateTime _startTime;
        volatile int _currentBar;
        readonly int _nBars = -1;

        /// <summary>
        /// A positive nBars selects bar mode and leaves _startTime at its default. Otherwise the
        /// start time is snapped to its bucket so that comparisons with Time line up.
        /// </summary>
        public HistoryTimeSeriesIterator(string symbol, DateTime endDate, DLAggregation aggregation, IList<Ask> asks, IList<Bid> bids, IList<Trade> trades, DateTime startTime, int nBars, bool isAtHead = false) : base(symbol, endDate, aggregation,asks, bids, trades, isAtHead)
        {
            if (nBars > 0)
            {
                _nBars = nBars;
            }
            else
            {
                _startTime = startTime.ToAggregationDateTime(aggregation, Symbol);
            }
        }

        /// <summary>
        /// In bar mode, Time is the minimum once nBars - 1 steps back have been taken. In start
        /// mode, once Time is at or before the start bucket, that bucket is the minimum. Otherwise
        /// the base decides.
        /// </summary>
        protected override DateTime? GetMinDate()
        {
            if (_nBars > 0)
            {
                // NBars search mode
                if (_currentBar == _nBars - 1)
                {
                    return Time;
                }
            }
            else
            {
                // StartTime search mode
                var diff = DateTime.Compare(Time, _startTime);
                if (diff <= 0)
                {
                    return _startTime;
                }
            }

            return base.GetMinDate();
        }

        /// <summary>
        /// _currentBar counts steps back from the end bar: with nBars 3 it runs 0 to 2, and a third
        /// Decrement returns false. Increment undoes one step and refuses at 0.
        /// </summary>
        public override bool Decrement()
        {
            if (_nBars > 0)
            {
                if (_currentBar < _nBars - 1)
                {
                    if (base.Decrement())
                    {
                        System.Threading.Interlocked.Increment(ref _currentBar);
                        return true;
                    }
                }
            }
            else
            {
                return base.Decrement();
            }
            return false;
        }

        public override bool Increment()
        {
            if (_nBars > 0)
            {
                if (_currentBar > 0)
                {
                    if (base.Increment())
                    {
                        System.Threading.Interlocked.Decrement(ref _currentBar);
                        return true;
                    }
                }
            }
            else
            {
                return base.Increment();
            }
            return false;
        }
    }
}
