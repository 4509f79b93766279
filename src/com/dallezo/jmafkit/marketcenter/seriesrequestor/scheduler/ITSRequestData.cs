/*
 * Schedulable request data with a forward flag and start and end times.
 */
namespace com.dallezo.jmafkit.marketcenter.seriesrequestor.scheduler {

	public interface ITSRequestData : com.dallezo.jmafkit.marketcenter.requestscheduler.IRequestScheduler_IData {
		bool Forward {get;}

		System.DateTime RequestStart() ;

		System.DateTime RequestEnd() ;
	} ;
} ;
