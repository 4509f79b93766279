/*
 * Tracks records per symbol. Implementations are told of each added, disposed or status-changed
 * RefreshableActiveRecord and of limit changes. They expose active, snapshot and total counts
 * against a record limit, and accept ActiveRecordStatusListener registrations.
 */
namespace com.dallezo.jmaf.tuple {

	public interface ActiveRecordMonitor : System.IDisposable {
		string[] Symbols {get;}
		// a negative maximum means no limit
		void RecordLimitChanged(int newLimit) ;
		void RecordAdded(RefreshableActiveRecord record, string symbol) ;
		void RecordDisposed(RefreshableActiveRecord record, string symbol) ;
		void RecordStatusChanged(RefreshableActiveRecord record, string symbol, int newStatus) ;
		bool IsAtLiveRecordLimit() ;

		int TotalRecordCount {get;}
		int ActiveRecordCount {get;}
		int SnapshotRecordCount {get;}
		int RecordLimit {get;}
		bool ForceLite {set;get;}
		void AddActiveRecordStatusListener(ActiveRecordStatusListener listener) ;
		void RemoveActiveRecordStatusListener(ActiveRecordStatusListener listener) ;
	} ;
} ;
