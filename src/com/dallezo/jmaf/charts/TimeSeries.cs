/*
 * Contracts for chart time series. Schedule covers the time axis: time iterators, first and last
 * times, aggregation and sessions. TimeSeries builds on it with fields, bar iterators, completion
 * flags, observers and status. TickConditionFilter works both on request parameter dictionaries
 * and on single bars, optionally with a context object. TimeSeriesContextKey values are the keys
 * that TimeSeriesIteratorWithContext.PutInContext takes.
 */
using com.dallezo.jmaf.tuple;
using System;
using System.Collections.Generic;

namespace com.dallezo.jmaf.charts {

    public enum TimeSeriesContextKey {
        useSettleWhereNoCloseAvailable,
        useSettleWhereNoOpenHighLowAvailable,
        filter
    }

    /// <summary>
    /// Three read-only Boolean flags that describe a symbol's type.
    /// </summary>
    public interface SeriesSymbolType {
        Boolean IsDWMStock { get; }
        Boolean IsDWMStkFutOrOpt { get; }
        Boolean IsFactSetCapable { get; }
    }

    /// <summary>
    /// Each operation has a plain overload and one that also takes a
    /// TickConditionFilter_ConditionContext. FilterBarData gives one Boolean per bar.
    /// </summary>
    public interface TickConditionFilter {
        /// <summary>
        /// Takes a mutable string dictionary, so a filter can add or change request parameters in
        /// place.
        /// </summary>
        void ApplyFilterToRequestParams(IDictionary<String, String> parms);
        void ApplyFilterToRequestParams(IDictionary<String, String> @params, TickConditionFilter_ConditionContext context);

        Boolean FilterBarData(AbstractBarData barData);

        Boolean FilterBarData(AbstractBarData barData, TickConditionFilter_ConditionContext context);

        Boolean Weather { get; }
    }

    /// <summary>
    /// What a TickConditionFilter is applied in; each filter casts it to its own context type.
    /// </summary>
    public interface TickConditionFilter_ConditionContext {
    }

    public interface Schedule {
        TimeIterator LastTimeIterator { get; }
        /// <summary>
        /// Gives an iterator at a time less than or equal to d, as opposed to LastTimeIterator,
        /// which starts at the end.
        /// </summary>
        TimeIterator GetSmallerOrEqualTimeIterator(DateTime d);

        Aggregation Aggregation { get; }
        int IntradayMinutesAggregation { get; }

        /// <summary>
        /// Takes no arguments, so the comparison uses only state held by the schedule itself.
        /// </summary>
        Boolean AreAggregationsCompatible();

        com.dallezo.jmaf.charts.util.CanonicalSession[] Sessions { get; }

        object Identity { get; }

        DateTime LastTime { get; }
        DateTime FirstTime { get; }

        /// <summary>
        /// Versions of FirstTime and LastTime that depend on a StretchPeriod argument.
        /// </summary>
        DateTime GetFirstTime(StretchPeriod stretchPeriod);
        DateTime GetLastTime(StretchPeriod stretchPeriod);
    }

    /// <summary>
    /// Because TimeSeries is also a Schedule, a StatusSource and IDisposable, one object carries
    /// the time axis, status listeners and Dispose together.
    /// </summary>
    public interface TimeSeries : StatusSource, Schedule, IDisposable {
        TimeSeriesField[] TimeSeriesFields { get; }
        TimeSeriesField[] SpecialTimeSeriesFields { get; }

        TimeSeriesField DefaultField { get; }
        TimeSeriesField TimeSeriesReferenceField { get; }
        TimeSeriesField[] AllTimeSeriesReferenceFields { get; }
        /// <summary>
        /// Jagged array in which each inner array is one allowed combination of fields.
        /// </summary>
        TimeSeriesField[][] PossibleFieldCombinations { get; }

        /// <summary>
        /// Reads a value by ActiveField rather than by TimeSeriesField, and returns it untyped.
        /// </summary>
        Object ReadRecordField(ActiveField field);

        TimeSeriesIterator LastBarIterator { get; }
        /// <summary>
        /// Counterpart to Schedule's time iterator lookup, but the iterator it returns can also
        /// read field values.
        /// </summary>
        TimeSeriesIterator GetSmallerOrEqualIterator(DateTime d);

        TimeSeriesIterator Head { get; } // most recent bar this TS *may* contain.

        Boolean DataSourceExhausted { get; } // returns false if *known* that this TS is waiting on more information off the pipe, so may not be current
        Boolean IsTradingClosed { get; }

        void AddObserver(TimeSeriesObserver o);
        void RemoveObserver(TimeSeriesObserver o);

        Int32 BarCount { get; }
        Boolean Complete { get; }
        /// <summary>
        /// Complete takes no arguments, while IsComplete checks only the collection of fields
        /// passed in.
        /// </summary>
        Boolean IsComplete(ICollection<TimeSeriesField> fields);
        Boolean Restricting { get; }

        Boolean MultiTickAspect { get; }

        /// <summary>
        /// Returns object, so callers must cast the result.
        /// </summary>
        Object Clone();

        Boolean DependsOn(TimeSeries ts);
    }

    /// <summary>
    /// Three notifications: a timeline change with before and after times, a change to bars between
    /// two times, and a change to the set of fields.
    /// </summary>
    public interface TimeSeriesObserver {
        void OnTimelineChanged(TimeSeries source, DateTime before, DateTime after);
        void OnBarsInRangeChanged(TimeSeries source, DateTime rangeFirst, DateTime rangeLast);
        void OnFieldsChanged(TimeSeries source);
    }
}
