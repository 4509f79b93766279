namespace com.dallezo.jmaf {

    /// <summary>
    /// Status codes of a StatusSource: the StatusListener_Fields values, and one more for a
    /// download that failed (listeners that do not know it take it as an error).
    /// </summary>
    public static class StatusSource_Status {
        public const int OK = StatusListener_Fields.OK;
        public const int DOWNLOADING = StatusListener_Fields.DOWNLOADING;
        public const int ERROR = StatusListener_Fields.ERROR;
        public const int DOWNLOADING_ERROR = 8;
    }
}
