/*
 * One bar stamped with a DateTime, whose values are read and written per TimeSeriesField as
 * untyped objects or as a Boolean.
 */
using System;

namespace com.dallezo.jmaf.charts {

    public interface AbstractBarData {
        DateTime DateTime { get; }

        void SetValueFor(TimeSeriesField field, Object value);

        Object GetValueFor(TimeSeriesField field);

        Boolean GetBooleanValueFor(TimeSeriesField field);
    }
}
