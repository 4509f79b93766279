/*
 * Keeps recognitions in a list ordered by SentDate, guarded by a reader-writer lock so many
 * threads can read at once while writes are exclusive. Add and AddRange take the write lock and
 * pass each item to AddItem, which finds its sorted position by scanning back from the end. Reads
 * and enumeration take the read lock, and enumeration hands out a copied array. Dispose sets a
 * volatile flag, clears the list and disposes the lock, so it must be the last call on the set.
 * Recognition exposes the date, symbol and value of its QuoteMessage, and Parse picks the concrete
 * type from the message's Field text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace DORLABEX.Recognition.Context.Entities
{
    /// <summary>
    /// The recognitions set
    /// </summary>
    internal class VallariaSet<T> : IList<T>, IDisposable where T : Recognition
    {
        #region private fields

        /// <summary>
        /// Sorted by SentDate ascending; items with equal dates stay in the order they were added.
        /// </summary>
        private readonly List<T> _content = new List<T>();
        /// <summary>
        /// The recursion policy lets a thread that already holds the lock enter it again instead of
        /// throwing.
        /// </summary>
        private readonly ReaderWriterLockSlim _syncObj = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        /// <summary>
        /// Volatile because Clear and GetEnumerator read it without taking the lock.
        /// </summary>
        private volatile bool _isDisposed;

        #endregion

        #region private methods

        /// <summary>
        /// Callers must hold the write lock. Example: dates [1, 3, 5] and a new item dated 4: index
        /// is 2, 5 is later than 4, so the loop tests i = 1, finds 3 &lt;= 4 and inserts at 2,
        /// giving [1, 3, 4, 5].
        /// </summary>
        private void AddItem(T item)
        {
            int index = _content.Count - 1;

            //Start at the end of time series. The quotations come by date sorted.
            if (index < 0 || DateTime.Compare(_content[index].SentDate, item.SentDate) <= 0)
            {
                _content.Add(item);
            }
            else
            {
                // Starts one below the last slot because the last slot was already tested above.
                for (int i = index - 1; i >= 0; --i)
                {
                    if (DateTime.Compare(_content[i].SentDate, item.SentDate) <= 0)
                    {
                        // Inserting after the first item with an equal or earlier date puts the
                        // new item after all existing ties.
                        _content.Insert(i + 1, item);
                        return;
                    }
                }

                // No item is dated at or before this one, so it becomes the first; an item dated 0
                // into [1, 3, 5] lands here.
                _content.Insert(0, item);
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Adds the enumerable collection of recognitions into set sequentially
        /// </summary>
        public void AddRange(IEnumerable<T> items)
        {
            // One write-lock hold covers the whole batch, so other threads see either none or all
            // of the new items.
            _syncObj.EnterWriteLock();

            try
            {
                foreach (T item in items)
                {
                    AddItem(item);
                }
            }
            finally
            {
                _syncObj.ExitWriteLock();
            }
        }

        #endregion

        #region IList

        public T this[int index]
        {
            get
            {
                _syncObj.EnterReadLock();

                try
                {
                    // An index at or past the end yields null rather than throwing; a negative
                    // index still throws from the inner list.
                    return _content.Count > index ? _content[index] : default(T);
                }
                finally
                {
                    _syncObj.ExitReadLock();
                }
            }
            set
            {
                _syncObj.EnterWriteLock();

                try
                {
                    _content[index] = value;
                }
                finally
                {
                    _syncObj.ExitWriteLock();
                }
            }
        }

        public int IndexOf(T item)
        {
            _syncObj.EnterReadLock();

            try
            {
                return _content.IndexOf(item);
            }
            finally
            {
                _syncObj.ExitReadLock();
            }
        }

        public void Insert(int index, T item)
        {
            // Positions are decided by SentDate in AddItem, so a caller-chosen index is refused.
            throw new NotSupportedException("Insert into sorted VallariaSet is not supported.");
        }

        public void RemoveAt(int index)
        {
            _syncObj.EnterWriteLock();

            try
            {
                // Indexes at or past the end are ignored silently instead of throwing.
                if (_content.Count > index)
                {
                    _content.RemoveAt(index);
                }
            }
            finally
            {
                _syncObj.ExitWriteLock();
            }

        }

        #endregion

        #region ICollection

        public int Count
        {
            get
            {
                _syncObj.EnterReadLock();

                try
                {
                    return _content.Count;
                }
                finally
                {
                    _syncObj.ExitReadLock();
                }
            }
        }
        /// <summary>
        /// Reports the inner List's flag, which is false, so callers may add and remove.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                _syncObj.EnterReadLock();

                try
                {
                    return ((ICollection<T>)_content).IsReadOnly;
                }
                finally
                {
                    _syncObj.ExitReadLock();
                }
            }
        }

        public void Add(T item)
        {
            _syncObj.EnterWriteLock();

            try
            {
                AddItem(item);
            }
            finally
            {
                _syncObj.ExitWriteLock();
            }
        }

        public void Clear()
        {
            // After Dispose the lock is disposed, so returning early avoids entering it.
            if (_isDisposed)
                return;

            _syncObj.EnterWriteLock();

            try
            {
                _content.Clear();
            }
            finally
            {
                _syncObj.ExitWriteLock();
            }
        }

        public bool Contains(T item)
        {
            _syncObj.EnterReadLock();

            try
            {
                return _content.Contains(item);
            }
            finally
            {
                _syncObj.ExitReadLock();
            }
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            _syncObj.EnterReadLock();

            try
            {
                _content.CopyTo(array, arrayIndex);
            }
            finally
            {
                _syncObj.ExitReadLock();
            }
        }

        #endregion

        #region IEnumerable

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerator<T> GetEnumerator()
        {
            // After Dispose an empty sequence is returned without touching the disposed lock.
            if (_isDisposed)
                return Enumerable.Empty<T>().GetEnumerator();

            _syncObj.EnterReadLock();

            try
            {
                // Copying to an array lets the lock be released before the caller iterates; later
                // changes to the set do not affect or break that iteration.
                return _content.ToArray().AsEnumerable().GetEnumerator();
            }
            finally
            {
                _syncObj.ExitReadLock();
            }
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Removes the first occurrence of a specific object from the System.Collections.Generic.ICollection`1.
        /// </summary>
        public bool Remove(T item)
        {
            _syncObj.EnterWriteLock();

            try
            {
                return _content.Remove(item);
            }
            finally
            {
                _syncObj.ExitWriteLock();
            }
        }

        /// <summary>
        /// Clear all items and release the internal sync objects.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls harmless.
            if (_isDisposed)
                return;
            _isDisposed = true;

            if (disposing)
            {
                // Clearing happens before the lock is disposed; after this, any member that takes
                // the lock throws ObjectDisposedException.
                _content?.Clear();
                _syncObj?.Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion
    }

    /// <summary>
    /// Wraps one QuoteMessage; date, symbol and value are read from it on each access rather than
    /// stored.
    /// </summary>
    public abstract class Recognition
    {
        #region private members

        private QuoteMessage _message;
        private volatile RecognitionType _type;
        private volatile bool _isSaved;

        #endregion

        #region public members

        /// <summary>
        /// Data base ID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// The initial message
        /// </summary>
        public QuoteMessage Message
        {
            get
            {
                return _message;
            }
        }

        public System.DateTime SentDate
        {
            get
            {
                // A message with no SentDate reports the current UTC time, a new value on each
                // read, so such an item sorts at or near the end of a VallariaSet when added.
                return _message.SentDate ?? System.DateTime.UtcNow;
            }
        }

        public string Symbol
        {
            get 
            { 
                return _message.Symbol;
            }
        }


        /// <summary>
        /// Recognition value
        /// </summary>
        public double? Value
        {
            get
            {
                return _message.Value;
            }
        }

        /// <summary>
        /// The recognition type
        /// </summary>
        public RecognitionType Type
        {
            get
            {
                return _type;
            }
        }

        /// <summary>
        /// Shows whether recognition saved to DB or not
        /// </summary>
        public bool IsSaved
        {
            get 
            { 
                return _isSaved; 
            }
            set 
            { 
                _isSaved = value; 
            }
        }

        #endregion

        #region ctor

        /// <summary>
        /// Type is fixed here, but Parse overwrites _type and _message after the subclass
        /// constructor runs.
        /// </summary>
        public Recognition(RecognitionType type, QuoteMessage message)
        {
            _type = type;
            _message = message;
        }

        #endregion

        public static Recognition Parse(QuoteMessage message)
        {
            Recognition recognition; 

            // Lower-casing makes the match case-insensitive, so "ASK" and "Ask" both give an Ask;
            // a null Field matches no case and falls to the default branch.
            switch (message.Field?.ToLower())
            {
                case "ask":
                    recognition = new Ask(message);
                    recognition._type = RecognitionType.Ask;
                    break;
                case "bid":
                    recognition = new Bid(message);
                    recognition._type = RecognitionType.Bid;
                    break;
                case "trade":
                    recognition = new Trade(message);
                    recognition._type = RecognitionType.Trade;
                    break;
                default:
                    // Any Field other than ask, bid or trade ends here, so Parse never produces
                    // Time or BarNumber.
                    throw new NotSupportedException("Not Supported vallariaType: " + message.Field);
            }

            recognition._message = message;
            return recognition;
        }

    }

    /// <summary>
    /// Passes RecognitionType.Trade to the base, so a Trade built directly and one built by Parse
    /// carry the same type.
    /// </summary>
    public class Trade : Recognition
    {
        public Trade(QuoteMessage message) : base(RecognitionType.Trade, message)
        {
                
        }
    }

    /// <summary>
    /// Parse maps only Ask, Bid and Trade; Time and BarNumber can reach a Recognition only through
    /// the constructor.
    /// </summary>
    public enum RecognitionType
    {
        Ask,
        Bid,
        Trade,
        Time,
        BarNumber
    }
}
