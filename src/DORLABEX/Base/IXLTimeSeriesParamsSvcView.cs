/*
 * Read-only view over time series service parameters. It covers the snapshot flag, fill and
 * timeline merge modes, a symbol list, and a list of string arrays for symbol fields. It also
 * holds the aggregation and its count, the intraday range, weekday and month strings, the start
 * and end periods, and the date reference type.
 */
using System;
using DORLABEX.Base.Enums;
using CU.ShMem;

namespace DORLABEX.Base
{
    public interface IXLTimeSeriesParamsSvcView
    {
        TScalarView<bool> IsSnapshot
        {
            get;
        }

        TEnumView<EFill> Fill
        {
            get;
        }

        TEnumView<EMergeOption> TimelineMerge
        {
            get;
        }

        TStringArrayView SymbolList
        {
            get;
        }

        TFlatListView<TStringArray, TStringArrayView> SymbolFieldsList
        {
            get;
        }

        TEnumView<EAggregation> Aggregation
        {
            get;
        }

        TScalarView<Int32> AggregationCount
        {
            get;
        }

        TStringView IntradayTimeRange
        {
            get;
        }

        TStringView DayOfWeek
        {
            get;
        }

        TStringView Months
        {
            get;
        }

        XLTimeSeriesPeriodView StartPeriod
        {
            get;
        }

        XLTimeSeriesPeriodView EndPeriod
        {
            get;
        }

        TEnumView<ETimeRefType> DateType
        {
            get;
        }

        /// <summary>
        /// The only method here; it returns an XLTimeSeriesPeriodDecoder rather than a view.
        /// </summary>
        XLTimeSeriesPeriodDecoder DecodePeriod();
    }
}
