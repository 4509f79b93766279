/*
 * Indexed bar access plus an ActiveRecord, a ProcessSessions step and a NotifyOnFinish call.
 */
namespace com.dallezo.jmafkit.marketcenter.metadatainfo {

	public interface MetaDataInfoLoader_BarDataSupplierConsumer {
		int BarCount {get;}
		bool Empty {get;}
		com.dallezo.jmaf.charts.AbstractBarData GetBar(int pos) ;
		void NotifyOnFinish() ;
		com.dallezo.jmaf.tuple.ActiveRecord ActiveRecord {get;}
		void ProcessSessions() ;
	} ;
} ;
