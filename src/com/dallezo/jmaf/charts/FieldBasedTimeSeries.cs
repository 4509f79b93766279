/*
 * A TimeSeries whose last-bar, smaller-or-equal and head iterators are obtained per
 * TimeSeriesField rather than once for the whole series.
 */
using com.dallezo.jmafkit.marketcenter.defaultseriesiterator;
using System;

namespace com.dallezo.jmaf.charts {

    public interface FieldBasedTimeSeries : TimeSeries {

        FieldBasedTimeSeriesIterator GetLastBarIteratorFor(TimeSeriesField field);
        FieldBasedTimeSeriesIterator GetSmallerOrEqualIteratorFor(TimeSeriesField field, DateTime d);

        FieldBasedTimeSeriesIterator GetHeadFor(TimeSeriesField field);
    }
}
