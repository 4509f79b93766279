/*
 * Exposes its Session and builds a TimeSeries for a symbol from an aggregation, an intraday size,
 * session, gap, settlement and tick-filter options, a time template and a time reference field
 * name.
 */
namespace com.dallezo.jmafkit.util {

	public interface TimeSeriesFetcher {
		com.dallezo.jmaf.session.Session Session {get;}
		com.dallezo.jmaf.charts.TimeSeries GetTimeSeriesFor(com.dallezo.jmaf.RawSymbolName symbol, com.dallezo.jmaf.charts.Aggregation aggregation, int intradayAggregation, bool isCumulatievVOI, bool showAllSessions, bool gaplessIntraday, 
		                            bool settleAsClose, int tickFilterType, bool showAllInfo, com.dallezo.jmaf.charts.timetemplate.TemplateRangeAndSessions timeTemplate, string timeRefField) ;
	} ;
} ;
