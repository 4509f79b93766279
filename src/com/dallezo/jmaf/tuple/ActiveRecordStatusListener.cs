/*
 * Receives per-record status changes and the four record counts, including the limit.
 */
namespace com.dallezo.jmaf.tuple {

	public interface ActiveRecordStatusListener {
		void RecordStatusChanged(ActiveRecord record, int newStatus) ;
		void RecordCountChanged(int activeRecords, int snapshotRecords, int totalRecords, int recordLimit) ;
	} ;
} ;
