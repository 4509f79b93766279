/*
 * Abstract reader base. Subclasses supply the current position, the supplier, the field-filtering
 * and data-request hooks, and the reads that take an offset. The single-argument overloads read
 * the field at the current position by passing a history offset of zero.
 */
using com.dallezo.jmaf.charts;

namespace com.dallezo.jmafkit.marketcenter.defaultseriesiterator.reader
{
    public abstract class DefaultBarFieldReader : BarFieldReader
    {
        /// <summary>
        /// The base that history offsets are added to; it is read on each call rather than stored.
        /// </summary>
        protected internal abstract int Pos { get; }

        protected internal abstract SeriesIteratorSupplier Supplier { get; }

        public abstract object ReadField(TimeSeriesField field, int historyOffset);

        public abstract int ReadIntField(TimeSeriesField field, int historyOffset);

        public abstract double ReadDoubleField(TimeSeriesField field, int historyOffset);

        protected internal abstract TimeSeriesField FilterDefaultField(TimeSeriesField field);

        protected internal abstract TimeSeriesField CheckAndReturnMappedField(TimeSeriesField field);

        protected internal abstract bool ShouldRequestFor(TimeSeriesField field, GenericBarData bar);

        protected internal abstract void RequestMoreDataFor(TimeSeriesField field, GenericBarData bar);

        public virtual object ReadField(TimeSeriesField field)
        {
            return ReadField(field, 0);
        }

        public virtual int ReadIntField(TimeSeriesField field)
        {
            return ReadIntField(field, 0);
        }

        public virtual double ReadDoubleField(TimeSeriesField field)
        {
            return ReadDoubleField(field, 0);
        }
    }
}
