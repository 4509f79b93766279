/*
 * Connect and disconnect callbacks, each given the Session concerned.
 */
using com.dallezo.jmaf.session;

namespace com.dallezo.jmaf.session {
    public interface SessionListener {
        void OnConnect(Session session);
        void OnDisconnect(Session session);
    }
}
