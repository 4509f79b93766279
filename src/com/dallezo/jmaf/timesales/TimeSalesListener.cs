/*
 * Callbacks for time-and-sales content: one reports a count of dynamic updates with a new
 * position, the other reports full invalidation.
 */
namespace com.dallezo.jmaf.timesales {

	public interface TimeSalesListener {
		void OnTimeSalesContentChanged(int numberOfDynamicUpdates, int newPosition) ;

		void OnTimeSalesContentInvalidated();
	} ;
} ;
