namespace com.dallezo.jmaf {

    /// <summary>
    /// The status codes of a live object (a status source that follows the server), by their
    /// StatusListener_Fields values.
    /// </summary>
    public static class LiveObject_Fields {
        public const int OK = StatusListener_Fields.OK;
        public const int NOT_OK = StatusListener_Fields.ERROR;
        public const int UNINITIALIZED = StatusListener_Fields.DOWNLOADING;
        public const int NOT_CONNECTED = StatusListener_Fields.DISCONNECTED;
    }
}
