/*
 * Single call that completes time series initialization.
 */
namespace com.dallezo.jmafkit.marketcenter {

	public interface IFinalizeTSInitialization {
		void FinalizeTimeSeriesInitialization() ;
	} ;
} ;
