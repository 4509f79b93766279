namespace DORLABEX.Clients.Recognition.Core
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using DORLABEX.ConnectionManager.Factory.Recognition;
    using DORLABEX.Recognition.Context;
    using DORLABEX.Recognition.Context.Entities;
    using DORLABEX.Recognition.Context.Interfaces;
    using DORLABEX.Recognition.Data;

    /// <summary>
    /// Class VallariaResponseFactory.
    /// Implements the <see cref="DORLABEX.Recognition.Context.Interfaces.IObserver" />
    /// </summary>
    /// <seealso cref="DORLABEX.Recognition.Context.Interfaces.IObserver" />
    internal class VallariaResponseFactory : IObserver, IDisposable
    {
        /// <summary>
        /// The instance
        /// </summary>
        public static VallariaResponseFactory Instance { get; } = new VallariaResponseFactory();

        /// <summary>
        /// The cached recognitions by key.
        /// </summary>
        private readonly ConcurrentDictionary<RcgsKey, RcgsItems> _rcgs =
            new ConcurrentDictionary<RcgsKey, RcgsItems>();

        /// <summary>
        /// Serializes attaching and detaching of observers to the cached sets.
        /// </summary>
        private readonly object _attachSync = new object();

        /// <summary>
        /// The is initialized
        /// </summary>
        private volatile bool _isInitialized;

        /// <summary>
        /// The core
        /// </summary>
        private volatile IRecognitionConnector _vallariaConnector;

        /// <summary>
        /// Prevents a default instance of the <see cref="VallariaResponseFactory" /> class from being created.
        /// </summary>
        private VallariaResponseFactory()
        {
        }

        /// <summary>
        /// Initializes the specified core.
        /// </summary>
        /// <param name="vallariaConnector">The core.</param>
        private void Initialize(IRecognitionConnector vallariaConnector)
        {
            // Only the first connector passed in is kept and registered. Connectors passed on
            // later calls are ignored. The check is not locked, so two first calls at the same
            // time can both register.
            if (!_isInitialized)
            {
                _vallariaConnector = vallariaConnector;
                _vallariaConnector.GetVallariaContext().Register(this);
                _isInitialized = true;
            }
        }

        /// <summary>
        /// Обновления рекогнишнов
        /// </summary>
        /// <param name="vallaria">VALLARIA.</param>
        void IObserver.Update(DORLABEX.Recognition.Context.Entities.Recognition vallaria)
        {
            // Each live event is offered to every cached set. A set takes it only if the event's
            // runtime type is among the set's selected quote types and its symbol matches at least
            // one of the set's symbol patterns.
            foreach (var item in _rcgs)
            {
                if (item.Key.FieldFilters.Contains(vallaria.GetType()))
                {
                    if (item.Key.SymbolFilters.Any(it => SymbolExpression.Match(vallaria.Symbol, it)))
                    {
                        item.Value.Add(vallaria);
                    }
                }
            }
        }

        /// <summary>
        /// Attach
        /// </summary>
        /// <param name="node">Node.</param>
        /// <param name="vallariaConnector">VallariaConnector</param>
        public void Attach(VallariaObserver node, IRecognitionConnector vallariaConnector)
        {
            Initialize(vallariaConnector);
            // Observers with equal filters, fields and count share one RcgsItems. Attach only adds
            // a listener and does not fill the cache; filling happens through Get.
            lock (_attachSync)
            {
                this._rcgs.GetOrAdd(new RcgsKey(node.Filters, node.Fields, node.Count), _ => new RcgsItems(_vallariaConnector)).Attach(node);
            }
        }

        /// <summary>
        /// Detach
        /// </summary>
        /// <param name="node">Node.</param>
        public void Detach(VallariaObserver node)
        {
            try
            {
                var key = new RcgsKey(node.Filters, node.Fields, node.Count);
                lock (_attachSync)
                {
                    if (_rcgs.TryGetValue(key, out var item))
                    {
                        // The set is removed and disposed once its reference count drops to zero or
                        // below. Any exception during detaching is swallowed, so Detach never throws.
                        if(item.Detach(node) <= 0)
                        {
                            if(_rcgs.TryRemove(key, out item))
                            {
                                item.Dispose();
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gets the specified array.
        /// </summary>
        /// <param name="filters">The symbol filters.</param>
        /// <param name="fields">The fields.</param>
        /// <param name="count">The count.</param>
        /// <param name="vallariaConnector">The recognition connector.</param>
        /// <returns>RcgsItems.</returns>
        private RcgsItems Get(IEnumerable<string> filters, IEnumerable<string> fields, int count, IRecognitionConnector vallariaConnector)
        {
            this.Initialize(vallariaConnector);
            // The count and filters given here affect the cache only on the first Initialize for
            // this key. Matching keys reuse the existing window.
            var item = this._rcgs.GetOrAdd(new RcgsKey(filters, fields, count), _ => new RcgsItems(_vallariaConnector));
            item.Initialize(filters, fields, count);

            return item;
        }

        /// <summary>
        /// Gets the recognitions.
        /// </summary>
        /// <param name="filters">The symbol filters.</param>
        /// <param name="fields">The fields.</param>
        /// <param name="count">The count.</param>
        /// <param name="vallariaConnector">The recognition connector.</param>
        /// <returns>Recognitions.</returns>
        public IEnumerable<DORLABEX.Recognition.Context.Entities.Recognition> GetRecognitions(IEnumerable<string> filters, IEnumerable<string> fields, int count, IRecognitionConnector vallariaConnector)
        {
            // This returns the dictionary's live value collection, which has no guaranteed order.
            // It is not sorted by position.
            return Get(filters, fields, count, vallariaConnector).GetAll();
        }

        /// <summary>
        /// Gets the recognition.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="filters">The symbol filters.</param>
        /// <param name="fields">The fields.</param>
        /// <param name="count">The count.</param>
        /// <param name="vallariaConnector">The recognition connector.</param>
        /// <returns>Recognition.</returns>
        public DORLABEX.Recognition.Context.Entities.Recognition GetRecognition(int index, IEnumerable<string> filters, IEnumerable<string> fields, int count, IRecognitionConnector vallariaConnector)
        {
            return Get(filters, fields, count, vallariaConnector).Get(index);
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <param name="index">The index.</param>
        /// <param name="filters">The symbol filters.</param>
        /// <param name="fields">The fields.</param>
        /// <param name="count">The count.</param>
        /// <param name="vallariaConnector">The recognition connector.</param>
        /// <returns>System.Object.</returns>
        public object GetValue(string field, int index, IEnumerable<string> filters, IEnumerable<string> fields, int count, IRecognitionConnector vallariaConnector)
        {
            return Get(filters, fields, count, vallariaConnector).Get(index, field);
        }

        /// <summary>
        /// The disposed value
        /// </summary>
        private volatile bool _disposedValue;

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    // Disposing only unregisters from the connector's context. The cached sets
                    // stay in place, and the instance itself stays reachable through Instance.
                    _vallariaConnector?.GetVallariaContext()?.Unregister(this);
                }

                _disposedValue = true;
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Class RcgsItems.
        /// </summary>
        private class RcgsItems : IDisposable
        {

            /// <summary>
            /// The cached recognitions by position.
            /// </summary>
            private readonly ConcurrentDictionary<int, DORLABEX.Recognition.Context.Entities.Recognition> _rcgs =
        new ConcurrentDictionary<int, DORLABEX.Recognition.Context.Entities.Recognition>();
            /// <summary>
            /// The added
            /// </summary>
            private volatile int _added;

            /// <summary>
            /// The reference counter
            /// </summary>
            private int _refCounter;

            /// <summary>
            /// The disposed value
            /// </summary>

            private volatile bool _disposedValue;

            /// <summary>
            /// The is initialized
            /// </summary>
            private volatile bool _isInitialized;

            /// <summary>
            /// The max count.
            /// </summary>
            private volatile int _maxCount = int.MinValue;

            /// <summary>
            /// The observers
            /// </summary>
            private readonly ISet<DORLABEX.Recognition.Context.Interfaces.IObserver> _observers =
                new HashSet<DORLABEX.Recognition.Context.Interfaces.IObserver>();

            /// <summary>
            /// The synchronize object
            /// </summary>
            private readonly object _syncObj = new object();

            /// <summary>
            /// The recognition connector.
            /// </summary>
            private readonly IRecognitionConnector _vallariaConnector;

            /// <summary>
            /// Initializes a new instance of the <see cref="RcgsItems" /> class.
            /// </summary>
            /// <param name="vallariaConnector">The recognition connector.</param>
            public RcgsItems(IRecognitionConnector vallariaConnector)
            {
                _vallariaConnector = vallariaConnector;
            }

            /// <summary>
            /// Initializes the specified array.
            /// </summary>
            /// <param name="filters">The symbol filters.</param>
            /// <param name="fields">The fields.</param>
            /// <param name="count">The count.</param>
            public void Initialize(IEnumerable<string> filters, IEnumerable<string> fields, int count)
            {
                // This is double-checked locking. The flag is checked again inside the lock so
                // that only the first caller fills the cache. Because the flag is set before the
                // fill, later arguments are ignored even if the fill returns early.
                if (_isInitialized)
                {
                    return;
                }

                lock (_syncObj)
                {
                    if (_isInitialized)
                    {
                        return;
                    }

                    // Setting the flag first means that a failure further down leaves the set
                    // marked as initialized.
                    _isInitialized = true;
                    _maxCount = count;
                    VallariaContext сore = _vallariaConnector.GetVallariaContext();
                    var symbols = new HashSet<string>(сore.ResolveSymbols(filters));
                    IEnumerable<DORLABEX.Recognition.Context.Entities.Recognition> recognitions = null;
                    // A field selects a quote type when its upper-cased name contains that type's
                    // name anywhere, so "AskPrice" and "ask" both select asks. These tests must
                    // stay in step with the ones in RcgsKey, which route live events to this set.
                    if (fields.Any(it => it.ToUpperInvariant().Contains(RecognitionType.Ask.ToString().ToUpperInvariant())))
                    {
                        recognitions = сore.Asks;
                    }
                    if (fields.Any(it => it.ToUpperInvariant().Contains(RecognitionType.Bid.ToString().ToUpperInvariant())))
                    {
                        // Enumerable.Union removes items that compare equal, so an event found in
                        // more than one source appears only once in the snapshot.
                        recognitions = recognitions != null ? recognitions.Union(сore.Bids) : сore.Bids;
                    }
                    if (fields.Any(it => it.ToUpperInvariant().Contains(RecognitionType.Trade.ToString().ToUpperInvariant())))
                    {
                        recognitions = recognitions != null ? recognitions.Union(сore.Trades) : сore.Trades;
                    }
                    if (recognitions != null)
                    {
                        // The query keeps only events for the resolved symbols, orders them newest
                        // first by SentDate, and keeps at most count of them. If count is zero or
                        // less, the result is empty.
                        var lastResult = recognitions
                            .Where(it => symbols.Contains(it.Symbol))
                            .OrderByDescending(it => it.SentDate)
                            .Take(count);

                        var enumterator = lastResult.GetEnumerator();
                        // An empty result returns here. The set still counts as initialized, so
                        // later calls will not fill it again, and only live Adds will populate it.
                        if (!enumterator.MoveNext())
                        {
                            return;
                        }

                        // The cached keys are walked in ascending order, from newest to oldest.
                        // Wherever the current snapshot item is the same object as the cached one,
                        // the enumerator moves on. If the snapshot runs out during this walk, the
                        // cache is left as it is and no one is notified.
                        foreach (var key in _rcgs.Keys.OrderBy(it => it))
                        {
                            if (ReferenceEquals(enumterator.Current, _rcgs[key]) && !enumterator.MoveNext())
                            {
                                return;
                            }
                        }

                        // The snapshot is written from key 0 upward, newest first, so key 0 holds
                        // the latest event at start-up. This matches the position mapping used in
                        // Get(int) before any Add.
                        var j = 0;
                        do
                        {
                            _rcgs[j++] = enumterator.Current;
                        }
                        while (enumterator.MoveNext());

                        // Only one item from the dictionary is sent to observers, not the whole
                        // snapshot. A ConcurrentDictionary gives no order, so this is not
                        // guaranteed to be key 0.
                        var value = _rcgs.Values.FirstOrDefault();
                        if (value != null)
                        {
                            NotifyAll(value);
                        }
                    }
                }
            }

            /// <summary>
            /// Adds the specified vallaria.
            /// </summary>
            /// <param name="vallaria">The vallaria.</param>
            public void Add(DORLABEX.Recognition.Context.Entities.Recognition vallaria)
            {
                // Live events get keys counting down from -1, so they never collide with the
                // 0..count-1 keys of the initial snapshot. The newest item always sits at key
                // -_added.
                var key = -Interlocked.Increment(ref _added);
                _rcgs.AddOrUpdate(key, vallaria, (_, oldValue) => vallaria);
                // This drops the entry that has just moved out of the window. For example, with
                // _maxCount 3 and a snapshot in keys 0, 1 and 2, the first Add stores key -1 and
                // removes key 2, which leaves -1, 0 and 1. If Initialize has not run yet,
                // _maxCount is still int.MinValue, so the computed key is far out of range and
                // nothing is removed.
                _rcgs.TryRemove(_maxCount + key, out _);
                NotifyAll(vallaria);
            }

            /// <summary>
            /// Gets the specified index.
            /// </summary>
            /// <param name="index">The index.</param>
            /// <returns>Recognition.</returns>
            public DORLABEX.Recognition.Context.Entities.Recognition Get(int index)
            {
                // This maps a position to a key, with 0 as the newest item. For example, after 2
                // adds, index 0 gives key -2 (the latest event) and index 2 gives key 0 (the
                // newest item from the snapshot). A position outside the window returns null.
                var key = index - _added;
                return _rcgs.TryGetValue(key, out var recognition) ? recognition : null;
            }

            /// <summary>
            /// Gets the specified index.
            /// </summary>
            /// <param name="index">The index.</param>
            /// <param name="field">The field.</param>
            /// <returns>System.Object.</returns>
            public object Get(int index, string field)
            {
                // This returns null if there is no item at that position or if the item has no
                // Message.
                return Get(index)?.Message?.GetRecognitionValue(field);
            }

            /// <summary>
            /// Gets all.
            /// </summary>
            /// <returns>ICollection&lt;Recognition&gt;.</returns>
            public ICollection<DORLABEX.Recognition.Context.Entities.Recognition> GetAll()
            {
                return _rcgs.Values;
            }

            /// <summary>
            /// Notifies all.
            /// </summary>
            /// <param name="vallaria">The vallaria.</param>
            private void NotifyAll(DORLABEX.Recognition.Context.Entities.Recognition vallaria)
            {
                // Observers are called synchronously on the thread that adds or initializes. A
                // slow observer therefore delays the next event being added.
                DORLABEX.Recognition.Context.Interfaces.IObserver[] observers;
                lock (_observers)
                {
                    observers = _observers.ToArray();
                }
                foreach (var observer in observers)
                {
                    observer.Update(vallaria);
                }
            }

            /// <summary>
            /// Attach
            /// </summary>
            /// <param name="node">Node.</param>
            public int Attach(DORLABEX.Recognition.Context.Interfaces.IObserver node)
            {
                lock (_observers)
                {
                    this._observers.Add(node);
                }
                // The counter is what Detach uses to decide whether to dispose the set. Attaching
                // the same node twice increments it twice, but the node appears only once in the
                // set.
                return Interlocked.Increment(ref _refCounter);
            }

            /// <summary>
            /// Detach
            /// </summary>
            /// <param name="node">Node.</param>
            public int Detach(DORLABEX.Recognition.Context.Interfaces.IObserver node)
            {
                lock (_observers)
                {
                    this._observers.Remove(node);
                }
                return Interlocked.Decrement(ref _refCounter);
            }

            #region IDisposable Support

            /// <summary>
            /// Releases unmanaged and - optionally - managed resources.
            /// </summary>
            /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
            protected virtual void Dispose(bool disposing)
            {
                if (!_disposedValue)
                {
                    if (disposing)
                    {
                        lock (_observers)
                        {
                            _observers.Clear();
                        }
                        _rcgs?.Clear();
                    }

                    _disposedValue = true;
                }
            }

            /// <summary>
            /// Releases unmanaged and - optionally - managed resources.
            /// </summary>
            public void Dispose()
            {
                Dispose(true);
            }
            #endregion
        }

        /// <summary>
        /// Struct RcgsKey
        /// </summary>
        private struct RcgsKey
        {
            /// <summary>
            /// The count
            /// </summary>
            private readonly int _count;

            /// <summary>
            /// The fields
            /// </summary>
            private readonly IEnumerable<string> _fields;

            /// <summary>
            /// The filter
            /// </summary>
            private readonly Lazy<HashSet<System.Type>> _fieldFilter;

            /// <summary>
            /// The hash code
            /// </summary>
            private int? _hashCode;

            /// <summary>
            /// The filters
            /// </summary>
            private readonly IEnumerable<string> _symbolFilters;

            /// <summary>
            /// Gets the filter.
            /// </summary>
            /// <value>The filter.</value>
            public IEnumerable<string> SymbolFilters => _symbolFilters;

            /// <summary>
            /// These are the quote types that live events must have to be added to this key's set.
            /// </summary>
            public HashSet<System.Type> FieldFilters => _fieldFilter.Value;

            /// <summary>
            /// Initializes a new instance of the <see cref="RcgsKey" /> struct.
            /// </summary>
            /// <param name="filters">The symbol filters.</param>
            /// <param name="fields">The fields.</param>
            /// <param name="count">The count.</param>
            public RcgsKey(IEnumerable<string> filters, IEnumerable<string> fields, int count)
            {
                _symbolFilters = filters;
                _fields = fields;
                _count = count;
                // The type set is built lazily, on first use, from the same substring tests used
                // in Initialize. If fields is null, the set is empty, so the key matches no live
                // events.
                _fieldFilter = new Lazy<HashSet<Type>>(() =>
                {
                    var fieldFilter = new HashSet<Type>();
                    if (fields != null)
                    {
                        if (fields.Any(it => it.ToUpperInvariant().Contains(RecognitionType.Ask.ToString().ToUpperInvariant())))
                        {
                            fieldFilter.Add(typeof(Ask));
                        }
                        if (fields.Any(it => it.ToUpperInvariant().Contains(RecognitionType.Bid.ToString().ToUpperInvariant())))
                        {
                            fieldFilter.Add(typeof(Bid));
                        }
                        if (fields.Any(it => it.ToUpperInvariant().Contains(RecognitionType.Trade.ToString().ToUpperInvariant())))
                        {
                            fieldFilter.Add(typeof(Trade));
                        }
                    }
                    return fieldFilter;
                });
                _hashCode = null;
            }

            /// <summary>
            /// Determines whether the specified <see cref="Object" /> is equal to this instance.
            /// </summary>
            /// <param name="obj">The object to compare with the current object.</param>
            /// <returns><c>true</c> if the specified <see cref="Object" /> is equal to this instance; otherwise, <c>false</c>.</returns>
            public override bool Equals(object obj)
            {
                // The key being compared must also be an RcgsKey, otherwise the cast throws. Null
                // entries are skipped on both sides, and strings are compared in sequence order
                // without regard to case. So the same items in a different order give unequal
                // keys.
                if (_count != ((RcgsKey)obj)._count)
                {
                    return false;
                }
                {
                    var x = _symbolFilters.Where(it => it != null).GetEnumerator();
                    var y = ((RcgsKey)obj)._symbolFilters.Where(it => it != null).GetEnumerator();
                    while (x.MoveNext())
                    {
                        if (!y.MoveNext())
                        {
                            return false;
                        }
                        if (!string.Equals(x.Current, y.Current, StringComparison.OrdinalIgnoreCase))
                        {
                            return false;
                        }
                    }
                    if (y.MoveNext())
                    {
                        return false;
                    }
                }
                {
                    var x = _fields.Where(it => it != null).GetEnumerator();
                    var y = ((RcgsKey)obj)._fields.Where(it => it != null).GetEnumerator();
                    while (x.MoveNext())
                    {
                        if (!y.MoveNext())
                        {
                            return false;
                        }
                        if (!string.Equals(x.Current, y.Current, StringComparison.OrdinalIgnoreCase))
                        {
                            return false;
                        }
                    }
                    return !y.MoveNext();
                }
            }

            /// <summary>
            /// Returns a hash code for this instance.
            /// </summary>
            /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
            public override int GetHashCode()
            {
                // The hash combines count with every non-null filter and field using XOR. This
                // means order does not change the hash, and a value that appears twice cancels
                // itself out.
                if (!_hashCode.HasValue)
                {
                    var hash = _count;
                    foreach (var it in _symbolFilters.Where(it => it != null))
                    {
                        hash ^= it.GetHashCode();
                    }
                    foreach (var it in _fields.Where(it => it != null))
                    {
                        hash ^= it.GetHashCode();
                    }
                    _hashCode = hash;
                }
                return _hashCode.Value;
            }
        }
    }
}
