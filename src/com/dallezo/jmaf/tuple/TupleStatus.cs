namespace com.dallezo.jmaf.tuple {

    /// <summary>
    /// Record states as a record reports them to the ActiveRecordMonitor (RecordStatusChanged):
    /// a record is counted once it is updatable.
    /// </summary>
    public static class TupleStatus {
        public const int INITIALIZING = 1;
        public const int UPDATABLE = 2;
    }
}
