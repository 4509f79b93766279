/*
 * Receives historic bars one at a time, as plain or generic bar data.
 */
namespace com.dallezo.jmafkit.marketcenter {

	public interface HistoricBarListener {
		void OnBarData(com.dallezo.jmaf.charts.BarData b) ;
		void OnGenericBarData(com.dallezo.jmaf.charts.GenericBarData bar) ;
	} ;
} ;
