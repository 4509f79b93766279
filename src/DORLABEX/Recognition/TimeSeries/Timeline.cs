/*
 * Carries what a time line is built on: aggregation, symbol, last time and an optional first time,
 * plus a reference count and a disposed flag. Derived classes raise TimelineChanged through
 * NotifyTimelineChanged; with no subscriber, nothing happens. GetSmallerOrEqualTimeIterator
 * returns a fresh TimeIterator starting at the bucket of the given date.
 */
using System;
using DORLABEX.Core;

namespace DORLABEX.Recognition.TimeSeries
{
    public class Timeline : IDisposable
    {
        public event Action<Timeline, DateTime, DateTime> TimelineChanged;

        private readonly DLAggregation _aggregation;

        private DateTime _firstTime;

        /// <summary>
        /// Set by the FirstTime setter; setting it to false later leaves the stored time in place.
        /// </summary>
        public bool HasFirstTime { get; set; }

        public DateTime FirstTime
        {
            get => _firstTime;

            set
            {
                _firstTime = value;
                HasFirstTime = true;
            }
        }

        private readonly string _symbol;
        protected string Symbol => _symbol;

        private readonly DateTime _lastTime;

        public virtual DateTime LastTime => _lastTime;

        private volatile int _refCount;
        public int RefCount => _refCount;

        public bool IsDisposed => _disposedValue;

        public Timeline(DLAggregation aggregation, DateTime lastTime, string symbol)
        {
            _aggregation = aggregation;
            _lastTime = lastTime;
            _symbol = symbol;
        }

        protected void NotifyTimelineChanged(DateTime from, DateTime to)
        {
            TimelineChanged?.Invoke(this, from, to);
        }

        /// <summary>
        /// Interlocked keeps concurrent count changes from being lost; nothing here acts on the
        /// count.
        /// </summary>
        public void IncrementRefCount()
        {
            System.Threading.Interlocked.Increment( ref _refCount);
        }

        public void DecrementRefCount()
        {
            System.Threading.Interlocked.Decrement( ref _refCount);
        }

        public DLAggregation GetAggregation() => _aggregation;
        
        public TimeIterator GetSmallerOrEqualTimeIterator(DateTime d)
        {
           return new TimeIterator(d, _aggregation, this.Symbol);
        }

        #region IDisposable Support

        volatile bool _disposedValue;

        /// <summary>
        /// Only marks the instance disposed; later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                _disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

    }
}
