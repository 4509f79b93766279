/*
 * Takes request data and returns an IRequestScheduler_FunctionalContext for it.
 */
namespace com.dallezo.jmafkit.marketcenter.requestscheduler {

	public interface IRequestScheduler : System.IDisposable {
		IRequestScheduler_FunctionalContext ApplyRequest(IRequestScheduler_IData requestData) ;
	} ;
} ;
