namespace com.dallezo.livecharts.runtime
{
    using DalleZo.Utility;
    using com.dallezo.jmaf.session;
    using com.dallezo.jmaf.tuple;

    //========================================
    /// <summary>
    /// Main purpose of this class is to get a callback whenever a new symbol is
    /// added.  That way we can check whether the application is within it's allotment
    /// of symbols in SQAP.  (Otherwise loading a config with many symbols could
    /// overload the browser)
    ///
    /// This class also provides a way to get an estimated number of SQAP symbols
    /// at any given time, since our session does not provide that availability.
    /// </summary>
    //========================================
    public class SymbolCountTracker : ActiveRecordStatusListener, ISymbolCountTracker
    {
        //------------------------------------------------------------
        private ActiveRecordMonitor recordMonitor;

        public event VoidFunction SymbolCountChanged;

        //========================================
        /// <summary>
        /// Registers with the session's record monitor, if it has one.
        /// </summary>
        //========================================
        public SymbolCountTracker(Session session) {
            // A session without a record monitor leaves all counts at zero and never raises the
            // event.
            ActiveRecordMonitorSession recordMonitorSession = session as ActiveRecordMonitorSession;
            if (recordMonitorSession != null) {
                recordMonitor = recordMonitorSession.ActiveRecordMonitor;
                recordMonitor.AddActiveRecordStatusListener(this as ActiveRecordStatusListener);
                // Pulls the current counts immediately, because the listener is only told about
                // later changes.
                this.RecordCountChanged(recordMonitor.ActiveRecordCount,
                    recordMonitor.SnapshotRecordCount, recordMonitor.TotalRecordCount, recordMonitor.RecordLimit);
            }
        }//------------------------------------------------------------

        //========================================
        /// <summary>
        /// RecordStatusChanged
        /// </summary>
        //========================================
        public virtual void RecordStatusChanged(ActiveRecord record, int newStatus) {
            // Raises the event without updating the stored counts, which change only through
            // RecordCountChanged.
            OnChange();
        }//------------------------------------------------------------

        //========================================
        /// <summary>
        /// RecordCountChanged
        /// </summary>
        //========================================
        public virtual void RecordCountChanged(int activeRecords, int snapshotRecords, int totalRecords, int recordLimit) {
            // All four counts are replaced together before the event is raised, so handlers see a
            // consistent set.
            this.activeRecords = activeRecords;
            this.snapshotRecords = snapshotRecords;
            this.totalRecords = totalRecords;
            this.recordLimit = recordLimit;
            this.OnChange();
        }//------------------------------------------------------------

        //------------------------------------------------------------
        private int activeRecords;
        //------------------------------------------------------------
        //------------------------------------------------------------
        private int snapshotRecords;
        //------------------------------------------------------------
        //------------------------------------------------------------
        private int totalRecords;
        //------------------------------------------------------------
        //------------------------------------------------------------
        private int recordLimit;
        //------------------------------------------------------------

        public virtual int ActiveRecords
        {
            get
            {
                return activeRecords;
            }
        }
        public virtual int SnapshotRecords
        {
            get
            {
                return snapshotRecords;
            }
        }
        public virtual int RecordLimit
        {
            get
            {
                return recordLimit;
            }
        }
        public virtual int TotalRecords
        {
            get
            {
                return totalRecords;
            }
        }
        //========================================
        /// <summary>
        /// dispose
        /// </summary>
        //========================================
        public virtual void Dispose() {
            // Safe to call more than once, because the monitor reference is cleared after the
            // listener is removed.
            if (recordMonitor != null) {
                recordMonitor.RemoveActiveRecordStatusListener(this as ActiveRecordStatusListener);
            }
            recordMonitor = null;
        }//------------------------------------------------------------

        //========================================
        /// <summary>
        /// Raises SymbolCountChanged.
        /// </summary>
        //========================================
        public virtual void OnChange() {
            // Checks for null so that no handlers means no call, rather than a
            // NullReferenceException.
            if (SymbolCountChanged != null) {
                this.SymbolCountChanged();
            }
        }//------------------------------------------------------------



    }//------------------------------------------------------------
}
