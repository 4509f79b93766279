/*
 * Single callback signalling that time-and-sales qualifiers have been received.
 */
namespace com.dallezo.jmaf.timesales {

	public interface TimeSalesQualifiersListener {
		void OnQualifiersReceived() ;
	} ;
} ;
