/*
 * Any session part that exposes the Session it belongs to.
 */
namespace com.dallezo.jmaf.session {

    public interface SessionFacet {
        Session Session { get; }
    }
}
