/*
 * Date-time iterator bound to one field. The plain readers return the current value as object,
 * int, double or long. Overloads take a historyOffset, and HistoryAvailable, BarIndex and Complete
 * describe the iteration.
 */
namespace com.dallezo.jmafkit.marketcenter.defaultseriesiterator {

	public interface FieldBasedTimeSeriesIterator : SimpleDateTimeIterator {
		com.dallezo.jmaf.charts.TimeSeriesField FieldOfIteration {get;}
		int ElementCount {get;}
		object ReadField() ;
		int ReadIntField() ;
		double ReadDoubleField() ;
		long ReadLongField() ;
		bool HistoryAvailable {get;}
		object ReadField(int historyOffset) ;
		int ReadIntField(int historyOffset) ;
		double ReadDoubleField(int historyOffset) ;
		long ReadLongField(int historyOffset) ;
		int BarIndex {get;}
		bool Complete {get;}
		void PutInContext(com.dallezo.jmaf.charts.TimeSeriesContextKey key, object value) ;
	} ;
} ;
