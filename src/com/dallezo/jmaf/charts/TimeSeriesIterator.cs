/*
 * Reads the bar at the iterator's position per field, as object, Int32, Int64 or Double. Each read
 * also has an overload that takes an Int32 history offset, next to a HistoryAvailable flag.
 * BarIndex exposes the bar's index.
 */
using com.dallezo.jmafkit.marketcenter.defaultseriesiterator;
using System;

namespace com.dallezo.jmaf.charts {

    public interface TimeSeriesIterator : SimpleDateTimeIterator {
        Object ReadField(TimeSeriesField field);
        Int32 ReadIntField(TimeSeriesField field);
        Int64 ReadLongField(TimeSeriesField field);
        Double ReadDoubleField(TimeSeriesField field);

        Boolean HistoryAvailable { get; }
        Object ReadField(TimeSeriesField field, Int32 historyOffset);
        Int32 ReadIntField(TimeSeriesField field, Int32 historyOffset);
        Int64 ReadLongField(TimeSeriesField field, Int32 historyOffset);
        Double ReadDoubleField(TimeSeriesField field, Int32 historyOffset);

        Int32 BarIndex { get; }
    }
}
