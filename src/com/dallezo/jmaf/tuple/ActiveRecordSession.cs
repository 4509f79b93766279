/*
 * Session facet that returns an ActiveRecord for a symbol, either live or snapshot. The
 * three-argument overload adds an onlyIfAlreadyExists switch.
 */
namespace com.dallezo.jmaf.tuple {

	public interface ActiveRecordSession : com.dallezo.jmaf.session.SessionFacet {
		ActiveRecord GetActiveRecordFor(RawSymbolName symbol) ;
		ActiveRecord GetActiveRecordFor(RawSymbolName symbol, bool isSnapshot) ;

		ActiveRecord GetActiveRecordFor(RawSymbolName symbol, bool isSnapshot, bool onlyIfAlreadyExists) ;
		ActiveRecord GetCountableSnapshotRecordFor(RawSymbolName symbol) ;
	} ;
} ;
