/*
 * Session facet that builds a TimeSeries for a symbol. One overload reads its settings from
 * ChartProperties, another takes each setting as a separate argument, and a third takes a
 * TimeSeriesParameters bundle. GetHistoryTimeSeriesFor also takes a start time, an end time and a
 * bar count.
 */
using com.dallezo.jmafkit.marketcenter;
using com.dallezo.jmaf.session;
using System;

namespace com.dallezo.jmaf.charts {

    public interface ChartSession : SessionFacet {
        TimeSeries GetTimeSeriesFor(RawSymbolName symbol, ChartProperties chartProperties);

        TimeSeries GetTimeSeriesFor(RawSymbolName symbol, ChartProperties chartProperties, Boolean isCumulativeVOI, Boolean showAllSessions, Boolean gaplessIntraday, Boolean settleAsClose, int tickFilterType, Boolean showAllInfo, com.dallezo.jmaf.charts.timetemplate.TemplateRangeAndSessions timeTemplate);

        HistoryTimeSeries GetHistoryTimeSeriesFor(RawSymbolName symbol, ChartProperties chartProperties, DateTime startTime, DateTime endTime, int nBars);

        TimeSeries GetTimeSeriesFor(TimeSeriesParameters tsp);
    }
}
