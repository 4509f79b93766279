/*
 * Request with a unique id that can test whether it can consume another request and then consume
 * it.
 */
namespace com.dallezo.jmafkit.marketcenter.requestscheduler {

	public interface IRequestScheduler_IData {
		string UniqueId {get;}

		bool CanConsume(IRequestScheduler_IData otherReqData) ;

		void Consume(IRequestScheduler_IData otherReqData) ;
	} ;
} ;
