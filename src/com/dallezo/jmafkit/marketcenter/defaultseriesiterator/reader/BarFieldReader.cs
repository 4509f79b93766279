/*
 * Reads a time series field of a bar as object, int or double. Each reader has an overload taking
 * historyOffset, giving six readers in all.
 */
namespace com.dallezo.jmafkit.marketcenter.defaultseriesiterator.reader {

	public interface BarFieldReader {
		object ReadField(com.dallezo.jmaf.charts.TimeSeriesField field) ;
		int ReadIntField(com.dallezo.jmaf.charts.TimeSeriesField field) ;

		double ReadDoubleField(com.dallezo.jmaf.charts.TimeSeriesField field) ;
		object ReadField(com.dallezo.jmaf.charts.TimeSeriesField field, int historyOffset) ;
		int ReadIntField(com.dallezo.jmaf.charts.TimeSeriesField field, int historyOffset) ;
		double ReadDoubleField(com.dallezo.jmaf.charts.TimeSeriesField field, int historyOffset) ;
	} ;
} ;
