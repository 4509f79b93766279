/*
 * Session facet for the server connection. It exposes a connected flag, the server address and
 * port, the login and local address, and a readable and writable connection type. It also takes
 * extra parameters, can reconnect, and lists the available connection types.
 */
using com.dallezo.jmaf.session;
using CommonUtility;
using System;
using System.Collections.Generic;

namespace com.dallezo.jmaf.serverstatus {

    /// <summary>
    /// Concrete connection types are 0 to 5, and negative values are automatic or no-connect modes.
    /// CONNECTION_MAX_TYPE equals CONNECTION_BCAST, which is 4, so CONNECTION_WEBSOCKET at 5 lies
    /// above it.
    /// </summary>
    public static class ServerStatusSession_Fields {
        public const int CONNECTION_AUTO = -1; // use UDP if available, TCP otherwise
        public const int CONNECTION_REG = 0;
        public const int CONNECTION_ALT = 1;
        public const int CONNECTION_HTTP = 2;
        public const int CONNECTION_SSL = 3;
        public const int CONNECTION_BCAST = 4;
        public const int CONNECTION_MAX_TYPE = CONNECTION_BCAST;
        public const int CONNECTION_WEBSOCKET = 5;

        /// <summary>
        /// Automatic modes with a default follow -(type + 2). For example, REG (0) gives -2 and
        /// BCAST (4) gives -6, so none of them collides with AUTO (-1) or DONT_CONNECT (-10).
        /// </summary>
        public const int CONNECTION_AUTO_DEF_REG = -2;
        public const int CONNECTION_AUTO_DEF_ALT = -3;
        public const int CONNECTION_AUTO_DEF_HTTP = -4;
        public const int CONNECTION_AUTO_DEF_SSL = -5;
        public const int CONNECTION_AUTO_DEF_BCAST = -6;

        public const int CONNECTION_DONT_CONNECT = -10;
    }

    public interface ServerStatusSession : SessionFacet {
        Boolean Connected { get; }
        void AddServerStatusListener(ServerStatusListener listener);
        void RemoveServerStatusListener(ServerStatusListener listener);
        String ServerAddress { get; }
        Int32 ServerPort { get; }
        String LoginName { get; }
        String ServerPortDescription { get; }
        String LocalAddress { get; }
        Int32 ConnectionType { get;  set; }
        String ConnectionParameters { set; }

        void SetAdditionalParameters(JavaProperties props, Dictionary<string, string> sessionProps, Dictionary<string, string> loginProps);
        void Reconnect();
        HashSet<int> AvailableConnectionTypes { get; }
    }
}
