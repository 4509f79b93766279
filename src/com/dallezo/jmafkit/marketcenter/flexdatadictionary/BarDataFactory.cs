/*
 * Creates a GenericBarData on each call.
 */
namespace com.dallezo.jmafkit.marketcenter.flexdatadictionary {

	public interface BarDataFactory {

		com.dallezo.jmaf.charts.GenericBarData CreateBar() ;
	} ;
} ;
