/*
 * Callback that receives the progress of a time-and-sales sort as percentDone.
 */
namespace com.dallezo.jmaf.timesales {

	public interface SortedTimeSalesListener {
		void SortUpdated(int percentDone) ;
	} ;
} ;
