/*
 * Indexed source for iterators: element count, date and value at a position, per-field presence
 * and completeness, and aggregation.
 */
namespace com.dallezo.jmafkit.marketcenter.defaultseriesiterator {

	public interface SeriesIteratorSupplier {
		int ElementCount {get;}
		bool Empty {get;}
		System.DateTime GetSeriesElementDateAt(int pos) ;
		object GetSeriesElementAt(int pos) ;
		com.dallezo.jmaf.charts.Aggregation Aggregation {get;}

		bool HasValueForFieldAt(int atPos, com.dallezo.jmaf.charts.TimeSeriesField field) ;
		bool IsComplete(com.dallezo.jmaf.charts.TimeSeriesField tsField) ;
	} ;
} ;
