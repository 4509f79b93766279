/*
 * Extends TimeSeriesFetcher with a history variant that takes the same symbol and display options,
 * plus start and end times, a bar count and a search direction flag. Its time reference field name
 * comes last, and it returns a HistoryTimeSeries.
 */
namespace com.dallezo.jmafkit.util {

	public interface HistoryTimeSeriesFetcher : TimeSeriesFetcher {
		com.dallezo.jmaf.charts.HistoryTimeSeries GetHistoryTimeSeriesFor(com.dallezo.jmaf.RawSymbolName symbol, com.dallezo.jmaf.charts.Aggregation aggregation, 
		                                          int intradayAggregation, bool isCumulatievVOI, 
		                                          bool showAllSessions, bool gaplessIntraday, bool settleAsClose, 
		                                          int tickFilterType, bool showAllInfo, com.dallezo.jmaf.charts.timetemplate.TemplateRangeAndSessions timeTemplate, 
		                                          System.DateTime startTime, System.DateTime endTime, int nBars, bool searchForward, 
		                                          string timeRefFieldInternalName) ;
	} ;
} ;
