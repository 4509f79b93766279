/*
 * Fills aggregatedTicks from newTicks, using both lists passed in together with an aggregation and
 * an intraday size.
 */
namespace com.dallezo.jmafkit.marketcenter.defaultseriesiterator.aggregators {

	public interface BarDataAggregator {
		void Aggregate(System.Collections.Generic.List<com.dallezo.jmaf.charts.GenericBarData> newTicks, System.Collections.Generic.List<com.dallezo.jmaf.charts.GenericBarData> aggregatedTicks, com.dallezo.jmaf.charts.Aggregation aggregation, 
		               int intradayAggregation) ;
	} ;
} ;
