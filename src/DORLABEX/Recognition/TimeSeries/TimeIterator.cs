/*
 * Cursor over bucket start times for one aggregation and symbol. The constructor snaps the end
 * date to its bucket and starts Time there. Decrement and Increment step with Sub and Add,
 * Decrement also lowering FirstDate to the earliest time reached. Position jumps to any date's
 * bucket without touching FirstDate.
 */
using DORLABEX.Core;
using System;

namespace DORLABEX.Recognition.TimeSeries
{
    public class TimeIterator
    {
        readonly DLAggregation _aggregation;
        readonly string _symbol;
        readonly DateTime _endDate;

        public DLAggregation Aggregation
        {
            get
            {
                return _aggregation;
            }
        }

        protected string Symbol
        {
            get
            {
                return _symbol;
            }
        }

        public DateTime EndDate
        {
            get
            {
                return _endDate;
            }
        }
        public DateTime FirstDate { get; private set; }
        public virtual DateTime Time { get; private set; }

        public TimeIterator(DateTime endDate, DLAggregation aggregation, string symbol)
        {
            _symbol = symbol;
            _aggregation = aggregation;
            _endDate = endDate.ToAggregationDateTime(aggregation, _symbol);
            this.FirstDate = this.Time = _endDate;
        }

        public void Position(DateTime value)
        {
            this.Time = value.ToAggregationDateTime(_aggregation, _symbol);
        }

        /// <summary>
        /// Both steps always succeed here; they are virtual so an override can refuse a step by
        /// returning false.
        /// </summary>
        public virtual bool Decrement()
        {
            if ((this.Time = this.Time.Sub(_aggregation, _symbol)) < this.FirstDate)
            {
                this.FirstDate = this.Time;
            }

            return true;
        }

        public virtual bool Increment()
        {
            this.Time = this.Time.Add(_aggregation, _symbol);

            return true;
        }
    }
}
