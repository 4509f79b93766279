/*
 * Holds a bar list, creates new lists of a given size and updates bars from a list. It also
 * exposes aggregation, day map and weekly bar day.
 */
namespace com.dallezo.jmafkit.marketcenter.defaultseriesiterator {

	public interface BarsSetter_BarsSupplier {
		System.Collections.Generic.List<com.dallezo.jmaf.charts.GenericBarData> Bars {get;}
		System.Collections.Generic.List<com.dallezo.jmaf.charts.GenericBarData> CreateNewBars(int size) ;
		void UpdateBars(System.Collections.Generic.List<com.dallezo.jmaf.charts.GenericBarData> newBars) ;
		com.dallezo.jmaf.charts.Aggregation Aggregation {get;}
		int DayMap {get;}
		System.DayOfWeek WeeklyBarDay {get;}
	} ;
} ;
