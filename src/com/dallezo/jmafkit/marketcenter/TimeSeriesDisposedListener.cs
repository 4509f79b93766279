/*
 * Told of a disposed series by source, symbol, aggregation and intraday minutes.
 */
namespace com.dallezo.jmafkit.marketcenter {

	public interface TimeSeriesDisposedListener {

		void OnTimeSeriesDisposed(object source, string symbol, com.dallezo.jmaf.charts.Aggregation ag, int intradayMinutes) ;
	} ;
} ;
