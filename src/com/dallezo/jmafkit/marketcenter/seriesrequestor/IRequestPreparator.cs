/*
 * Turns request input into output for bar or tick requests, and reports whether forward requests
 * are supported.
 */
namespace com.dallezo.jmafkit.marketcenter.seriesrequestor {

	public interface IRequestPreparator {
		IRequestOutputData PrepareRequest(IRequestInputData inputData) ;

		IRequestOutputData PrepareTickRequest(IRequestInputData inputData) ;

		bool HasSupportForForwardRequest() ;
	} ;
} ;
