/*
 * Position-based series iterator that passes field filtering and more-data requests to its
 * CQSeriesIteratorSupplier. The constructor accepts only that supplier type, which the casts below
 * rely on.
 */
using com.dallezo.jmafkit.marketcenter.defaultseriesiterator;
using com.dallezo.jmaf.charts;

namespace com.dallezo.jmafkit.marketcenter.liberator.data.seriesiterator
{
    public class CQFieldBasedPositionSeriesIterator : GenericPositionFieldBasedSeriesIterator
    {
        public CQFieldBasedPositionSeriesIterator(int pos, CQSeriesIteratorSupplier supplier,
            TimeSeriesField field)
            : base(pos, supplier, field)
        {
        }

        protected internal override TimeSeriesField FilterDefaultField(TimeSeriesField field)
        {
            return ((CQSeriesIteratorSupplier) mySupplier).FilterDefaultField(field);
        }

        /// <summary>
        /// No remapping is done; the field comes back unchanged.
        /// </summary>
        protected internal override TimeSeriesField CheckAndReturnMappedField(TimeSeriesField field)
        {
            return field;
        }

        /// <summary>
        /// The bar argument is not used; only the filtered field is forwarded to the supplier.
        /// </summary>
        protected internal override void RequestMoreDataFor(TimeSeriesField field, GenericBarData bar)
        {
            ((CQSeriesIteratorSupplier) mySupplier).RequestMoreDataFor(CheckAndReturnMappedField(FilterDefaultField(field)));
        }
    }
}
