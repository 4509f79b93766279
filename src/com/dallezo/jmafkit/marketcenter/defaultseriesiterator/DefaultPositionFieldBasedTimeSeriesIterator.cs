using System;
using com.dallezo.jmaf.charts;
using com.dallezo.jmafkit.marketcenter.defaultseriesiterator.reader;

namespace com.dallezo.jmafkit.marketcenter.defaultseriesiterator
{
    /// <summary>
    /// Default implementation of a field-based series iterator.
    /// It walks forward and backward through the positions of the supplier's series
    /// that hold a value for the field of iteration and reads field values through a bar field reader.
    /// </summary>
    public abstract class DefaultPositionFieldBasedTimeSeriesIterator : FieldBasedTimeSeriesIterator, SimpleDateTimeIterator
    {
        /// <summary>
        /// Returned by GetTime while the iterator is at its head (position -1), so callers get a
        /// fixed earliest date instead of a series date.
        /// </summary>
        public static readonly DateTime FIRST_TIME = new DateTime(1, 1, 1);

        /// <summary>
        /// Series iterator supplier.
        /// </summary>
        protected internal SeriesIteratorSupplier mySupplier;

        /// <summary>
        /// The position determines the iterator's position within the series.
        /// It is only valid if IsPositionValid() returns true.
        /// </summary>
        protected internal int myPos = -1;

        /// <summary>
        /// Bar field reader.
        /// </summary>
        private BarFieldReader myReader;

        /// <summary>
        /// Field of iteration.
        /// </summary>
        private readonly TimeSeriesField myField;

        /// <summary>
        /// Iterator's constructor.
        /// </summary>
        /// <param name="pos">starting position of the iterator</param>
        /// <param name="supplier">data view</param>
        /// <param name="field">field of iteration</param>
        protected internal DefaultPositionFieldBasedTimeSeriesIterator(int pos, SeriesIteratorSupplier supplier,
                                                                       TimeSeriesField field)
        {
            // A start position past the last element is kept as is; only a non-negative start
            // without a field value is moved back.
            myPos = pos;
            mySupplier = supplier;
            myReader = null;
            myField = field;

            // moves back to the nearest position that contains data for the field
            if (myPos >= 0 && !mySupplier.HasValueForFieldAt(myPos, myField))
            {
                // Walks back to the nearest earlier position holding the field, or to -1 when none
                // exists.
                DecrementUntilFieldValue();
            }
        }

        public abstract SimpleDateTimeIterator MakeCopy();

        public abstract bool Complete { get; }

        protected internal abstract TimeSeriesField FilterDefaultField(TimeSeriesField field);

        protected internal abstract TimeSeriesField CheckAndReturnMappedField(TimeSeriesField field);

        protected internal abstract bool ShouldRequestFor(TimeSeriesField field, GenericBarData barData);

        protected internal abstract void RequestMoreDataFor(TimeSeriesField field, GenericBarData bar);

        public virtual TimeSeriesField FieldOfIteration
        {
            get
            {
                return myField;
            }
        }

        /// <summary>
        /// Elements count.
        /// As different fields are containing their own history you can not rely on ElementCount
        /// </summary>
        public virtual int ElementCount
        {
            get
            {
                return mySupplier.ElementCount;
            }
        }

        /// <summary>
        /// Moves iterator forward by one.
        /// </summary>
        /// <returns>true if iteration was moved, false otherwise</returns>
        public virtual bool Increment()
        {
            // Fails without moving once the position has reached ElementCount; otherwise moves to
            // the next position holding the field.
            return myPos < mySupplier.ElementCount && IncrementUntilFieldValue();
        }

        /// <summary>
        /// Moves iterator backward by one.
        /// </summary>
        /// <returns>true if iteration was moved, false otherwise</returns>
        public virtual bool Decrement()
        {
            // At the head nothing can move, so more history is requested instead and false is
            // returned.
            if (myPos != -1)
            {
                // Always returns true once not at the head, even when no earlier position holds
                // the field and the position lands on -1.
                DecrementUntilFieldValue();

                return true;
            }

            RequestMoreData();

            return false;
        }

        /// <summary>
        /// Obtains the current position's date/time.
        /// </summary>
        /// <returns>the current position's date/time</returns>
        public virtual DateTime GetTime()
        {
            if (myPos != -1)
            {
                return mySupplier.GetSeriesElementDateAt(myPos);
            }

            return FIRST_TIME;
        }

        /// <summary>
        /// Whether the iterator is at its reset position.
        /// </summary>
        public virtual bool AtHead
        {
            get
            {
                return myPos == -1;
            }
        }

        public virtual object ReadField()
        {
            return ReadField(0);
        }

        public virtual int ReadIntField()
        {
            return ReadIntField(0);
        }

        public virtual double ReadDoubleField()
        {
            return ReadDoubleField(0);
        }

        public virtual long ReadLongField()
        {
            return ReadLongField(0);
        }

        public virtual bool HistoryAvailable
        {
            get
            {
                return mySupplier.ElementCount > 0;
            }
        }

        public virtual object ReadField(int historyOffset)
        {
            // The reader is set by the subclass constructor; reading before that throws a null
            // reference.
            return myReader.ReadField(FieldOfIteration, ResolveHistoryOffset(historyOffset, FieldOfIteration));
        }

        public virtual int ReadIntField(int historyOffset)
        {
            return myReader.ReadIntField(FieldOfIteration, ResolveHistoryOffset(historyOffset, FieldOfIteration));
        }

        public virtual double ReadDoubleField(int historyOffset)
        {
            return myReader.ReadDoubleField(FieldOfIteration, ResolveHistoryOffset(historyOffset, FieldOfIteration));
        }

        public virtual long ReadLongField(int historyOffset)
        {
            // Only boxed int or long convert; any other value, including null, yields
            // long.MinValue.
            var value = ReadField(historyOffset);

            if (value is int)
            {
                return (int)value;
            }

            if (value is long)
            {
                return (long)value;
            }

            // long.MinValue marks a missing or non-integer value.
            return long.MinValue;
        }

        public virtual int BarIndex
        {
            get
            {
                return myPos;
            }
        }

        /// <summary>
        /// Context values are ignored by this iterator.
        /// </summary>
        public virtual void PutInContext(TimeSeriesContextKey key, object value)
        {
            // do nothing
        }

        protected internal BarFieldReader BarFieldReader
        {
            set
            {
                myReader = value;
            }
        }

        /// <summary>
        /// Decrements position (unless iterator is already at the head) until it stops
        /// at a position that contains a value for the current field of iteration.
        /// </summary>
        private void DecrementUntilFieldValue()
        {
            if (myPos == -1)
            {
                return; // iterator is already at the head
            }

            // Always steps at least once, so the current position is left even when it already
            // holds the field.
            do
            {
                myPos--;
            }
            while (myPos != -1 && !mySupplier.HasValueForFieldAt(myPos, myField)); // stop before decrementing to -1
        }

        /// <summary>
        /// Increments position (unless iterator is already at the tail) until it stops
        /// at a position that contains a value for the current field of iteration.
        /// </summary>
        private bool IncrementUntilFieldValue()
        {
            int originalPos = myPos;
            // Always steps at least once, so the current position itself is never accepted.
            do
            {
                myPos++;
            }
            while (myPos <= mySupplier.ElementCount - 1 && !mySupplier.HasValueForFieldAt(myPos, myField));

            // Running past the last element restores the original position, so a failed Increment
            // leaves the iterator where it was.
            if (myPos == mySupplier.ElementCount)
            {
                myPos = originalPos;

                // More data is requested only from the head of a series that is not yet complete,
                // for example when the series holds no position with the field.
                if (!Complete && originalPos == -1)
                {
                    RequestMoreData();
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Requests more data for the mapped field of iteration.
        /// </summary>
        protected internal virtual void RequestMoreData()
        {
            // The field is passed through the same filter and mapping as the reader uses, so the
            // request names the field actually stored.
            RequestMoreDataFor(CheckAndReturnMappedField(FilterDefaultField(FieldOfIteration)), null);
        }

        protected internal virtual int ResolveHistoryOffset(int historyOffset, TimeSeriesField field)
        {
            // Subclasses may remap the offset per field; the default passes it through unchanged.
            return historyOffset;
        }

        /// <summary>
        /// Check if a series iterator position is valid (exists).
        /// </summary>
        /// <returns>if the position exists</returns>
        private bool IsPositionValid(int pos)
        {
            // An empty series has no valid position, so -1 and any index at or past the length are
            // rejected.
            int length = mySupplier.ElementCount;

            return length > 0 && pos >= 0 && pos < length;
        }
    }
}
