/*
 * Session facet to force a reconnect, change the connection type and reach the watcher.
 */
namespace com.dallezo.jmaf.session {

    public interface ConnectionManagerSession: SessionFacet
    {
	void ForceReconnect();

	bool ChangeConnectionType();

	ConnectionWatcher ConnectionWatcher { get; }
    }
}
