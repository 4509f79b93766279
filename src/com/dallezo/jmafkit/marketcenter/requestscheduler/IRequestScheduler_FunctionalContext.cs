/*
 * Takes a function to be run later with request data.
 */
namespace com.dallezo.jmafkit.marketcenter.requestscheduler {

	public interface IRequestScheduler_FunctionalContext {
		void InvokeLater(System.Action<IRequestScheduler_IData> consumeFunc) ;
	} ;
} ;
