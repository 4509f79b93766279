/*
 * Iterator that can also store values under TimeSeriesContextKey keys through PutInContext.
 */
using com.dallezo.jmafkit.marketcenter.defaultseriesiterator;

namespace com.dallezo.jmaf.charts {

    public interface TimeSeriesIteratorWithContext : TimeSeriesIterator, SimpleDateTimeIterator {
        void PutInContext(TimeSeriesContextKey key, object value);
    }
}
