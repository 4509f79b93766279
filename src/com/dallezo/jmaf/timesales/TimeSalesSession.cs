/*
 * Session facet that returns a TimeSalesProvider for the given request data.
 */
namespace com.dallezo.jmaf.timesales {

	public interface TimeSalesSession : com.dallezo.jmaf.session.SessionFacet {
		TimeSalesProvider GetTimeSalesFor(TimeSalesRequestData requestData) ;
	} ;
} ;
