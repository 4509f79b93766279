/*
 * Field reader with typed and untyped reads, a presence check and listener registration, without
 * the status and flag members of ActiveRecord.
 */
namespace com.dallezo.jmaf.tuple {

	public interface AnalyticsRecord : System.IDisposable {
		int ReadIntField(ActiveField field) ;
		double ReadDoubleField(ActiveField field) ;
		object ReadField(ActiveField field) ;
		bool HasValue(ActiveField field) ;
		void AddAnalyticsRecordListener(AnalyticsRecordListener listener) ;
		void RemoveAnalyticsRecordListener(AnalyticsRecordListener listener) ;
	} ;
} ;
