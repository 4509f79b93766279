/*
 * Builds a time-ordered array of TimeAndSalesInfo for one symbol by merging the shared Asks, Bids
 * and Trades lists of VallariaContext.Instance up to an end time. The constructor fills the array
 * at once and, unless the series is a snapshot, registers with the context so that Update can
 * rebuild it on a matching record and raise both events. A positive bar count keeps the newest
 * nBars records and moves the start time to the first one kept; otherwise records from the start
 * time onward are kept. Dispose unregisters non-snapshot series once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DORLABEX.Recognition.Context;
using DORLABEX.Recognition.Context.Entities;
using DORLABEX.Recognition.Context.Interfaces;
using DORLABEX.Recognition.Data;
using DORLABEX.Recognition.TimeSeries;

namespace DORLABEX.Recognition.TimeAndSales
{
    // ReSharper disable once ClassWithVirtualMembersNeverInherited.Global
    public class TimeAndSalesSeries : IObserver, IDisposable
    {
        /// <summary>
        /// Passed to MaxSmallerOrEqualOrDefault with _endTime as the key for each of the three
        /// lists.
        /// </summary>
        private static readonly Comparison<DateTime> _comparison = DateTime.Compare;
        private readonly string _symbol;
        private readonly DateTime _endTime;
        private readonly int _nBars;
        private readonly bool _isSnapshot;
        /// <summary>
        /// Not readonly because Initialize overwrites it whenever _nBars is positive.
        /// </summary>
        private DateTime _startTime;
        /// <summary>
        /// Initialize swaps in a new array as a whole rather than editing the current one.
        /// </summary>
        private volatile TimeAndSalesInfo[] _values;
        private volatile bool _disposedValue;

        // ReSharper disable once MemberCanBePrivate.Global
        protected IList<Ask> Asks => VallariaContext.Instance.Asks;

        // ReSharper disable once MemberCanBePrivate.Global
        protected IList<Bid> Bids => VallariaContext.Instance.Bids;

        // ReSharper disable once MemberCanBePrivate.Global
        protected IList<Trade> Trades => VallariaContext.Instance.Trades;

        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public int Count => _values.Length;

        public TimeAndSalesInfo this[int index] => _values[index];

        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public int RefCount => _refCounter;

        // ReSharper disable once EventNeverSubscribedTo.Global
        public event Action<int, bool> TimeAndSalesContentChanged;

        // ReSharper disable once EventNeverSubscribedTo.Global
        public event Action TimeAndSalesContentInvalidated;
        /// <summary>
        /// Starts at 1 to count the creator; only the two Increment/Decrement methods change it,
        /// and reaching zero triggers nothing here.
        /// </summary>
        private volatile int _refCounter = 1;

        public TimeAndSalesSeries(string symbol, DateTime startTime, DateTime endTime, bool isSnapshot, int nBars)
        {
            _symbol = symbol;
            _startTime = startTime;
            _endTime = endTime;
            _nBars = nBars;
            _isSnapshot = isSnapshot;
            // Filled before registering, so _values is already set when the first Update arrives.
            Initialize();
            if (!isSnapshot)
            {
                VallariaContext.Instance.Register(this);
            }
        }

        public void Update(Recognition.Context.Entities.Recognition vallaria)
        {
            // Matches the symbol ignoring case, with both ends of the time window inclusive.
            // _values is rebuilt through Initialize before listeners are told.
            if (string.Equals(vallaria.Symbol, _symbol, StringComparison.OrdinalIgnoreCase) &&
                DateTime.Compare(_startTime, vallaria.SentDate) <= 0 && DateTime.Compare(vallaria.SentDate, _endTime) <= 0)
            {
                Initialize();
                // Count - 1 is the index of the newest entry; with an empty array it is -1.
                TimeAndSalesContentChanged?.Invoke(Count - 1, true);
                TimeAndSalesContentInvalidated?.Invoke();
            }
        }

        private void Initialize()
        {
            var tmp = Enumerable.Empty<Recognition.Context.Entities.Recognition>();
            var iFromAsks = Asks.MaxSmallerOrEqualOrDefault(_endTime, _comparison, out var tmpIndexAsks);
            if (iFromAsks != null && tmpIndexAsks >= 0)
            {
                // Indices 0 through tmpIndexAsks are read newest first, e.g. index 3 yields
                // Asks[3], Asks[2], Asks[1], Asks[0]; Union also drops duplicate records.
                tmp = tmp.Union(Enumerable.Range(0, tmpIndexAsks + 1).Reverse().Select(it => Asks[it]));
            }
            var iFromBids = Bids.MaxSmallerOrEqualOrDefault(_endTime, _comparison, out var tmpIndexBids);
            if (iFromBids != null && tmpIndexBids >= 0)
            {
                tmp = tmp.Union(Enumerable.Range(0, tmpIndexBids + 1).Reverse().Select(it => Bids[it]));
            }
            var iFromTrades = Trades.MaxSmallerOrEqualOrDefault(_endTime, _comparison, out var tmpIndexTrades);
            if (iFromTrades != null && tmpIndexTrades >= 0)
            {
                tmp = tmp.Union(Enumerable.Range(0, tmpIndexTrades + 1).Reverse().Select(it => Trades[it]));
            }
            if (_nBars > 0)
            {
                // With _nBars 2 and records at 10:00, 10:01 and 10:02, the descending sort takes
                // 10:02 and 10:01, and Reverse gives 10:01 then 10:02.
                _values = tmp.Where(it => string.Equals(it.Symbol, _symbol, StringComparison.OrdinalIgnoreCase))
                    .OrderByDescending(it => it.SentDate).Take(_nBars).Reverse()
                    .Select(it => new TimeAndSalesInfo(it)).ToArray();
                // Later Update calls match against this moved start; an empty result resets it to
                // DateTime.MinValue, so every earlier time matches.
                _startTime = _values.Length > 0 ? _values[0].DateTime : DateTime.MinValue;
            }
            else
            {
                // After the descending sort, TakeWhile stops at the first record older than
                // _startTime, so the start bound is inclusive.
                _values = tmp.Where(it => string.Equals(it.Symbol, _symbol, StringComparison.OrdinalIgnoreCase))
                    .OrderByDescending(it => it.SentDate).TakeWhile(it => DateTime.Compare(_startTime, it.SentDate) <= 0)
                    .Reverse().Select(it => new TimeAndSalesInfo(it)).ToArray();
            }
        }

        /// <summary>
        /// Rebuilds the array without raising TimeAndSalesContentChanged or
        /// TimeAndSalesContentInvalidated.
        /// </summary>
        public void Refresh()
        {
            Initialize();
        }

        /// <summary>
        /// Returns a new name-sorted array on each call.
        /// </summary>
        public RecognitionRecordField[] GetFields()
        {
            // ReSharper disable once CoVariantArrayConversion
            return RecognitionRecordFieldCollection.Fields.OrderBy(it => it.Name).ToArray();
        }

        public void DecrementRefCount()
        {
            // Interlocked keeps the count exact under concurrent callers.
            Interlocked.Decrement(ref _refCounter);
        }

        public void IncrementRefCount()
        {
            Interlocked.Increment(ref _refCounter);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes a second Dispose or the finalizer skip unregistering.
            if (!_disposedValue)
            {
                if (!_isSnapshot)
                {
                    VallariaContext.Instance.Unregister(this);
                }
                _disposedValue = true;
            }
        }

        ~TimeAndSalesSeries()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // Stops the finalizer from running after an explicit Dispose.
            GC.SuppressFinalize(this);
        }
    }
}
