using System;
using com.dallezo.jmaf;
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.charts.timetemplate;
using com.dallezo.jmafkit.marketcenter;

namespace com.dallezo.jmafkit.util {

	/// <summary>
	/// Base of a session that is its own chart facet: the ChartSession calls read their options from
	/// the chart properties and end in the two fetch methods the session implements. A history
	/// series asked for with chart properties is a proxy that follows those properties.
	/// </summary>
	public abstract class ChartFacetBase : ChartSession, HistoryTimeSeriesFetcher {

		public virtual com.dallezo.jmaf.session.Session Session => this as com.dallezo.jmaf.session.Session;

		protected internal abstract TimeSeries GetTimeSeriesFor(RawSymbolName symbol, Aggregation aggregation, int intradayAggregation, bool isCumulativeVOI, bool showAllSessions, bool gaplessIntraday, bool settleAsClose, int tickFilterType, bool showAllInfos, TemplateRangeAndSessions timeTemplate, string timeRefField);

		protected internal abstract HistoryTimeSeries GetHistoryTimeSeriesFor(RawSymbolName symbol, Aggregation aggregation, int intradayAggregation, bool isCumulativeVOI, bool showAllSessions, bool gaplessIntraday, bool settleAsClose, int tickFilterType, bool showAllInfos, TemplateRangeAndSessions timeTemplate, DateTime startTime, DateTime endTime, int nBars, bool searchForward, string timeRefFieldInternalName);

		public abstract TimeSeries GetTimeSeriesFor(TimeSeriesParameters tsp);

		public virtual TimeSeries GetTimeSeriesFor(RawSymbolName symbol, ChartProperties chartProperties) {
			return GetTimeSeriesFor(symbol, chartProperties, false, chartProperties.ShowAllSessions, chartProperties.GaplessIntraday, chartProperties.ShowSettleAsClose, chartProperties.TickFilterType, true, chartProperties.TimeTemplate);
		}

		public virtual TimeSeries GetTimeSeriesFor(RawSymbolName symbol, ChartProperties chartProperties, bool isCumulativeVOI, bool showAllSessions, bool gaplessIntraday, bool settleAsClose, int tickFilterType, bool showAllInfo, TemplateRangeAndSessions timeTemplate) {
			return GetTimeSeriesFor(symbol, chartProperties.Aggregation, chartProperties.IntradayAggregation, isCumulativeVOI, showAllSessions, gaplessIntraday, settleAsClose, tickFilterType, showAllInfo, timeTemplate, chartProperties.TimeRefType);
		}

		public virtual HistoryTimeSeries GetHistoryTimeSeriesFor(RawSymbolName symbol, ChartProperties chartProperties, DateTime startTime, DateTime endTime, int nBars) {
			return new ChartPropertiesAwareHistoryTimeSeriesProxy(this, symbol, chartProperties, startTime, endTime, nBars);
		}

		TimeSeries TimeSeriesFetcher.GetTimeSeriesFor(RawSymbolName symbol, Aggregation aggregation, int intradayAggregation, bool isCumulativeVOI, bool showAllSessions, bool gaplessIntraday, bool settleAsClose, int tickFilterType, bool showAllInfo, TemplateRangeAndSessions timeTemplate, string timeRefField) {
			return GetTimeSeriesFor(symbol, aggregation, intradayAggregation, isCumulativeVOI, showAllSessions, gaplessIntraday, settleAsClose, tickFilterType, showAllInfo, timeTemplate, timeRefField);
		}

		HistoryTimeSeries HistoryTimeSeriesFetcher.GetHistoryTimeSeriesFor(RawSymbolName symbol, Aggregation aggregation, int intradayAggregation, bool isCumulativeVOI, bool showAllSessions, bool gaplessIntraday, bool settleAsClose, int tickFilterType, bool showAllInfo, TemplateRangeAndSessions timeTemplate, DateTime startTime, DateTime endTime, int nBars, bool searchForward, string timeRefFieldInternalName) {
			return GetHistoryTimeSeriesFor(symbol, aggregation, intradayAggregation, isCumulativeVOI, showAllSessions, gaplessIntraday, settleAsClose, tickFilterType, showAllInfo, timeTemplate, startTime, endTime, nBars, searchForward, timeRefFieldInternalName);
		}
	}
}
