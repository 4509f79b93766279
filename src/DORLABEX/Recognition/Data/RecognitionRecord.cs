/*
 * Holds one recognition record as a field-to-value map and keeps its hidden best-bid and best-ask
 * fields current. UpdateBestBid and UpdateBestAsk read the record's own side fields and add a
 * quote to a BestQuoteCollection. When a collection raises its change event, the matching handler
 * writes the best price and size back through the multi-field indexer, which raises
 * FieldsChangedEvent for listeners. A reference count starting at one is adjusted atomically, and
 * disposal detaches and disposes both collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORLABEX.Recognition.Context.Entities;

namespace DORLABEX.Recognition.Data
{
    public class RecognitionRecord : ICloneable, IDisposable
    {
        public event Action<RecognitionRecord, RecognitionRecordField[]> FieldsChangedEvent;

        /// <summary>
        /// Absent fields read as null, so a missing field and a stored null look the same; writing
        /// through this indexer raises no FieldsChangedEvent.
        /// </summary>
        internal object this[RecognitionRecordField field]
        {
            get { return _values.TryGetValue(field, out var value) ? value : null; }
            set => _values[field] = value;
        }

        internal IEnumerable<object> this[IEnumerable<RecognitionRecordField> fields]
        {
            get
            {
                foreach (var it in fields)
                    yield return _values.TryGetValue(it, out var value) ? value : null;
            }

            set
            {
                // The fields are materialized once, so the same array is walked for writing and
                // passed to listeners. Values pair by position and stop at the shorter sequence,
                // yet the event still lists every field given.
                var fieldsArray = fields.ToArray();

                var vaues = value.GetEnumerator();

                foreach (var it in fieldsArray)
                {
                    if (!vaues.MoveNext())
                    {
                        break;
                    }

                    _values[it] = vaues.Current;
                }

                FieldsChangedEvent?.Invoke(this, fieldsArray);
            }
        }

        /// <summary>
        /// Keys match through RecognitionRecordField.Equals, which compares display names ignoring
        /// case.
        /// </summary>
        private IDictionary<RecognitionRecordField, object> _values =
            new Dictionary<RecognitionRecordField, object>();

        private readonly BestQuoteCollection _bestBids;
        private readonly BestQuoteCollection _bestAsks;

        /// <summary>
        /// Starts at one so the creating owner already holds a reference.
        /// </summary>
        private int _refCounter = 1;

        public RecognitionRecord()
        {
            // Each collection is built with its side's comparer: bids rank higher values ahead,
            // asks rank lower values ahead, and earlier times win ties.
            _bestBids = new BestQuoteCollection(BestBidComparer.Instance);
            _bestBids.FieldsChangedEvent += BestBids_FieldsChangedEvent;

            _bestAsks = new BestQuoteCollection(BestAskComparer.Instance);
            _bestAsks.FieldsChangedEvent += BestAsks_FieldsChangedEvent;
        }

        private static readonly RecognitionRecordField[] _bestBidRecordFields = new[]
        {
            RecognitionRecordFieldCollection.GetRecordField("Best.Bid") ,
            RecognitionRecordFieldCollection.GetRecordField("BestSize.Bid")
        };

        private static readonly RecognitionRecordField[] _bestAskRecordFields = new[]
       {
            RecognitionRecordFieldCollection.GetRecordField("Best.Ask") ,
            RecognitionRecordFieldCollection.GetRecordField("BestSize.Ask"),
        };

        private void BestAsks_FieldsChangedEvent()
        {
            var bestAsk = _bestAsks.GetBest();
            if (bestAsk != null)
            {
                // Example: a best ask of 101.5 for size 20 writes 101.5 to Best.Ask and 20 to
                // BestSize.Ask in one assignment, so listeners see both fields change together.
                this[_bestAskRecordFields] = new object[] { bestAsk.Value, bestAsk.Size};
            }
            else
            {
                // Two nulls clear the best price and size when the collection reports no best
                // quote.
                this[_bestAskRecordFields] = new object[2];
            }
        }

        private void BestBids_FieldsChangedEvent()
        {
            var bestBid = _bestBids.GetBest();
            if (bestBid != null)
            {
                this[_bestBidRecordFields] = new object[] { bestBid.Value, bestBid.Size };
            }
            else
            {
                this[_bestBidRecordFields] = new object[2];
            }
        }

        public void UpdateBestBid()
        {
            // Without a bid value there is nothing to add. The stored objects must be a boxed
            // double, int and DateTime to match the casts below, or unboxing throws
            // InvalidCastException. A missing size becomes int.MinValue, and a missing date
            // becomes DateTime.MinValue.
            var bid = ReadField(RecognitionRecordFieldCollection.GetRecordField("Value.Bid"));
            if (bid == null)
            {
                return;
            }

            var bidSize = ReadField(RecognitionRecordFieldCollection.GetRecordField("Size.Bid"));
            var bidSender = ReadField(RecognitionRecordFieldCollection.GetRecordField("SenderUserName.Bid")) as string;
            var bidSentOn = ReadField(RecognitionRecordFieldCollection.GetRecordField("SentDate.Bid"));

            _bestBids.Add((double)bid,
                    bidSize == null ? int.MinValue : (int)bidSize,
                    bidSender,
                    bidSentOn == null ? DateTime.MinValue : (DateTime)bidSentOn);
        }

        public void UpdateBestAsk()
        {
            // Mirrors UpdateBestBid for the ask side, with the same unboxing rules and defaults.
            var ask = ReadField(RecognitionRecordFieldCollection.GetRecordField("Value.Ask"));
            if (ask == null)
            {
                return;
            }

            var askSize = ReadField(RecognitionRecordFieldCollection.GetRecordField("Size.Ask"));
            var askSender = ReadField(RecognitionRecordFieldCollection.GetRecordField("SenderUserName.Ask")) as string;
            var askSentOn = ReadField(RecognitionRecordFieldCollection.GetRecordField("SentDate.Ask"));

            _bestAsks.Add((double)ask,
                         askSize == null ? int.MinValue : (int)askSize,
                         askSender,
                         askSentOn == null ? DateTime.MinValue : (DateTime)askSentOn);
        }

        public bool Initialized => true;

        public bool IsSnapshot { get; set; }

        public int RefCount => _refCounter;

        public void DecrementRefCount()
        {
            // Interlocked keeps concurrent increments and decrements from losing counts.
            System.Threading.Interlocked.Decrement(ref _refCounter);
        }

        public RecognitionRecordField[] GetFields()
        {
            // Returns a snapshot array of the keys present, including the hidden best fields once
            // they have been written.
            return _values.Keys.ToArray();
        }

        public void IncrementRefCount()
        {
            System.Threading.Interlocked.Increment(ref _refCounter);
        }

        public object ReadField(RecognitionRecordField field)
        {
            return this[field];
        }

        public void Refresh()
        {
        }

        object ICloneable.Clone()
        {
            // MemberwiseClone copies field references, so the clone shares the value map and both
            // best-quote collections with the original; writes through either one show in both.
            return this.MemberwiseClone();
        }

        internal virtual void Dispose(bool disposing)
        {
            // The flag makes repeat calls do nothing. Handlers are detached before each collection
            // is disposed, so this record stops listening to it.
            if (!_disposedValue)
            {
                if (disposing)
                {
                    if (_bestAsks != null)
                    {
                        _bestAsks.FieldsChangedEvent -= BestAsks_FieldsChangedEvent;
                        _bestAsks?.Dispose();
                    }

                    if (_bestBids != null)
                    {
                        _bestBids.FieldsChangedEvent -= BestBids_FieldsChangedEvent;
                        _bestBids?.Dispose();
                    }
                }

                _disposedValue = true;
            }
        }

        private bool _disposedValue;

        public void Dispose()
        {
            // Do not change this code. Put clean-up code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
        }
    }
}
