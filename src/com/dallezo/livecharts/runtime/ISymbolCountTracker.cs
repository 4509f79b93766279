/*
 * Four record counts, including the limit, plus a SymbolCountChanged event.
 */
namespace com.dallezo.livecharts.runtime {

	public interface ISymbolCountTracker {

		event DalleZo.Utility.VoidFunction SymbolCountChanged;

		int ActiveRecords {get;}
		int SnapshotRecords {get;}
		int RecordLimit {get;}
		int TotalRecords {get;}

	} ;
} ;
