/*
 * Connection lifecycle callbacks: plain and authorized establishment, termination, permanent
 * termination with a reason, and session expiry.
 */
using System;

namespace com.dallezo.jmaf.serverstatus {

    public interface ServerStatusListener {
        void OnServerConnectionEstablished();
        void OnAuthorizedServerConnectionEstablished();
        void OnServerConnectionTerminated();
        void OnServerConnectionPermanentlyTerminated(String reason);
        void OnSessionExpired();
    }
}
