/*
 * Session facet that gives access to an ActiveRecordMonitor.
 */
namespace com.dallezo.jmaf.tuple {

	public interface ActiveRecordMonitorSession : com.dallezo.jmaf.session.SessionFacet {
		ActiveRecordMonitor ActiveRecordMonitor {get;}
	} ;
} ;
