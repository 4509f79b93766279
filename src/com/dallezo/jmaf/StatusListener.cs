/*
 * Names the int status codes 0 to 7 and defines a listener for connect, disconnect and
 * status-change events. The callbacks carry statuses as plain ints, and nothing in their types
 * limits them to these constants.
 */
namespace com.dallezo.jmaf {

    public static class StatusListener_Fields {
        public const int OK = 0;
        public const int DOWNLOADING = 1;
        public const int ERROR = 2;
        public const int DISCONNECTED = 3;
        public const int HIBERNATED = 4;

        public const int CONNECTING = 5;
        public const int CONNECTED = 6;
        public const int DISCONNECTING = 7;
    }

    public interface StatusListener {
        void OnConnectedToSource(StatusSource source, int sourceStatus);
        void OnDisconnectedFromSource(StatusSource source, int sourceStatus);
        void OnStatusChanged(StatusSource source, int oldStatus, int newStatus);
    }
}
