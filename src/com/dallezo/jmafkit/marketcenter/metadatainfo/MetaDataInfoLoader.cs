/*
 * Exposes metadata fields for bars, marks bars, and reads a field for a bar under a chart filter
 * and offset. It also gives symbol info, a flag for its arrival, and a holiday checker.
 */
namespace com.dallezo.jmafkit.marketcenter.metadatainfo {

	public interface MetaDataInfoLoader {
		com.dallezo.jmaf.charts.TimeSeriesField[] Fields {get;}
		void Dispose() ;
		void MarkBars() ;
		object ReadFieldFor(com.dallezo.jmaf.charts.AbstractBarData e, com.dallezo.jmaf.charts.TimeSeriesField field, com.dallezo.jmaf.charts.ChartFilter chartFilter, int offsetPos) ;
		com.dallezo.jmaf.symbolinfo.SymbolInfoProvider SymbolInfo {get;}
		bool SymbolInfoArrived {get;}
		com.dallezo.jmaf.charts.util.HolidayChecker HolidayChecker {get;}
	} ;
} ;
