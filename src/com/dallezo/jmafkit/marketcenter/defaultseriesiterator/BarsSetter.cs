/*
 * Receives a new bar list together with the supplier that holds the current bars.
 */
namespace com.dallezo.jmafkit.marketcenter.defaultseriesiterator {

	public interface BarsSetter {
		void OnBarsSet(System.Collections.Generic.List<com.dallezo.jmaf.charts.GenericBarData> newBars, BarsSetter_BarsSupplier supplier) ;
	} ;
} ;
