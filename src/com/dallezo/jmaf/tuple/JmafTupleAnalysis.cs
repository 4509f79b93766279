/*
 * Tracks market-data records per symbol and keeps running counts that a record limit is checked
 * against. RecordMonitor receives add, dispose and status-change callbacks, locks on itself, and
 * forwards each one to RecordMonitorInternal. RecordMonitorInternal keeps one Element per symbol,
 * and each Element holds at most one real-time record and one snapshot record, each with its last
 * status. Every change adjusts the total and countable tallies, and a change that succeeds sends
 * the new counts to the registered listeners. A timer tick drives RefreshRecordsIfNeeded, which
 * re-requests real-time records at status 4 only while the countable real-time count plus the
 * records at status 1 stays under the limit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.dallezo.util;
using RenviRio;


namespace com.dallezo.jmaf.tuple
{
    /// <summary>
    /// Keyed store of per-symbol Elements plus four counters. It takes no lock itself, so
    /// RecordMonitor makes its add, remove, status and refresh calls under its own lock.
    /// </summary>
    class RecordMonitorInternal
    {
        /// <summary>
        /// Maps each symbol string to its Element. An entry exists only while at least one of its
        /// two record slots is filled, because RemoveRecord drops any element it empties.
        /// </summary>
        private Hashtable myElements = new Hashtable();
        /// <summary>
        /// Totals count every stored record of each kind. The counted fields below count only the
        /// records that IsCountable accepts.
        /// </summary>
        private int myTotalRealTimeCount;
        private int myCountedRealTimeCount;
        private int myTotalSnapshotCount;
        private int myCountedSnapshotCount;

        public RecordMonitorInternal()
        {
        }

        /// <summary>
        /// Rejects null arguments and a second record for the same symbol and kind, so a symbol
        /// holds at most one real-time record and one snapshot record. The total is always raised.
        /// The countable tally is raised only if the new record qualifies, and passing true makes a
        /// qualifying real-time record get logged.
        /// </summary>
        public virtual bool AddRecord(string symbol, bool isSnapshot, RefreshableActiveRecord record, int recordStatus)
        {
            if (symbol == null || record == null)
            {
                return false;
            }
            Element element = FindOrCreateElement(symbol);
            if (element == null)
            {
                return false;
            }
            // On a duplicate, the record already stored is kept and no counter changes.
            if (element.ContainsRecord(isSnapshot))
            {
                return false;
            }
            element.SetRecord(isSnapshot, record, recordStatus);
            IncrementTotalCount(isSnapshot);
            if (element.IsCountable(isSnapshot, true))
            {
                IncrementCountableCount(isSnapshot);
            }
            return true;
        }

        /// <summary>
        /// Removes only when the given instance is the one stored. Casting both sides to object
        /// forces a reference comparison and bypasses any overloaded operator, so an equal but
        /// different record is refused.
        /// </summary>
        public virtual bool RemoveRecord(string symbol, bool isSnapshot, RefreshableActiveRecord record)
        {
            if (symbol == null || record == null)
            {
                return false;
            }
            Element element = FindElement(symbol);
            if (element == null)
            {
                return false;
            }
            if ((object)element.GetRecord(isSnapshot) != (object)record)
            {
                return false;
            }
            // Countability must be checked before ClearRecord. Once the slot is empty, IsCountable
            // returns false, and the countable tally would be left too high.
            if (element.IsCountable(isSnapshot, false))
            {
                DecrementCountableCount(isSnapshot);
            }
            DecrementTotalCount(isSnapshot);
            element.ClearRecord(isSnapshot);
            // Dropping an emptied element keeps SymbolCount equal to the number of symbols that
            // still hold a record.
            if (element.Empty)
            {
                RemoveElement(symbol);
            }
            return true;
        }

        public virtual bool ContainsRecord(string symbol, bool isSnapshot)
        {
            return GetRecord(symbol, isSnapshot) != null;
        }

        public virtual RefreshableActiveRecord GetRecord(string symbol, bool isSnapshot)
        {
            Element element = FindElement(symbol);
            if (element == null)
            {
                return null;
            }
            return element.GetRecord(isSnapshot);
        }

        public virtual int GetRecordStatus(string symbol, bool isSnapshot)
        {
            Element element = FindElement(symbol);
            if (element == null)
            {
                // An unknown symbol reports RECORD_UNDEFINED, the same value a cleared slot holds.
                return ActiveRecordMonitor_Fields.RECORD_UNDEFINED;
            }
            return element.GetStatus(isSnapshot);
        }

        /// <summary>
        /// Brackets the status change with a decrement and an increment. A record that moves into
        /// or out of countable state shifts the tally by exactly one, and one that stays countable
        /// nets zero. For example, a real-time record at status 2 whose category is not 3, 5 or
        /// undefined drops to status 4: it is decremented and not re-added, a net change of -1.
        /// </summary>
        public virtual bool SetRecordStatus(string symbol, bool isSnapshot, int status)
        {
            Element element = FindElement(symbol);
            if (element == null)
            {
                return false;
            }
            if (element.IsCountable(isSnapshot, false))
            {
                DecrementCountableCount(isSnapshot);
            }
            // For an empty slot SetStatus returns false, and both IsCountable checks are false, so
            // no counter moves.
            bool statusSet = element.SetStatus(isSnapshot, status);
            if (element.IsCountable(isSnapshot, true))
            {
                IncrementCountableCount(isSnapshot);
            }
            return statusSet;
        }

        /// <summary>
        /// Each name is the SYMBOL field read from the element's records when it is a string, and
        /// otherwise the key the element was stored under. The order follows Hashtable enumeration
        /// and is not fixed.
        /// </summary>
        public virtual string[] Symbols
        {
            get
            {
                return Symbols_v2;
            }
        }

        public virtual int SymbolCount
        {
            get
            {
                return myElements.Count;
            }
        }

        public virtual int TotalRecordCount
        {
            get
            {
                return myTotalRealTimeCount + myTotalSnapshotCount;
            }
        }

        public virtual int TotalRealTimeCount
        {
            get
            {
                return myTotalRealTimeCount;
            }
        }

        public virtual int TotalSnapshotCount
        {
            get
            {
                return myTotalSnapshotCount;
            }
        }

        public virtual int CountableTotalCount
        {
            get
            {
                return myCountedRealTimeCount + myCountedSnapshotCount;
            }
        }

        public virtual int CountableRealTimeCount
        {
            get
            {
                return myCountedRealTimeCount;
            }
        }

        public virtual int CountableSnapshotCount
        {
            get
            {
                return myCountedSnapshotCount;
            }
        }

        /// <summary>
        /// Walks the elements in Hashtable order and refreshes those that want a refresh and are
        /// not at status 1, stopping after resubscribeCount of them. It returns how many it
        /// refreshed, and a zero or negative count refreshes none.
        /// </summary>
        private int RefreshLimitReachedRecords(int resubscribeCount)
        {
            int remaining = resubscribeCount;
            int refreshedCount = 0;
            IEnumerator enumerator = myElements.Values.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (remaining <= 0)
                {
                    break;
                }
                Element element = (Element)enumerator.Current;
                if (element.WantsRefreshRecord() && !element.SubscriptionSent)
                {
                    element.RefreshRecord();
                    refreshedCount++;
                    remaining--;
                }
            }
            return refreshedCount;
        }

        /// <summary>
        /// First pass: counts elements at status 1 as pending and refreshes any of them that want
        /// it, and counts other elements that want a refresh as waiting. Waiting elements are then
        /// admitted only into the room left under recordCountLimit. The result is the total number
        /// of records refreshed.
        /// </summary>
        public virtual int RefreshRecordsIfNeeded(int recordCountLimit)
        {
            int pendingCount = 0;
            int refreshedCount = 0;
            int waitingCount = 0;
            IEnumerator enumerator = myElements.Values.GetEnumerator();
            while (enumerator.MoveNext())
            {
                Element element = (Element)enumerator.Current;
                if (element.SubscriptionSent)
                {
                    pendingCount++;
                    if (element.WantsRefreshRecord())
                    {
                        element.RefreshRecord();
                        refreshedCount++;
                    }
                }
                else if (element.WantsRefreshRecord())
                {
                    waitingCount++;
                }
                element.RefreshSnapshotIfNeeded();
            }
            if (waitingCount > 0)
            {
                // Example: with limit 250, 240 countable real-time records, 3 pending and 10
                // waiting, freeRoom is 7 and 7 records are re-requested. With 248 countable
                // records, freeRoom is -1, Math.Min yields -1, and none are re-requested.
                int freeRoom = recordCountLimit - myCountedRealTimeCount - pendingCount;
                int resubscribeCount = Math.Min(waitingCount, freeRoom);
                refreshedCount += RefreshLimitReachedRecords(resubscribeCount);
            }
            return refreshedCount;
        }
        private Element FindElement(string symbol)
        {
            // The Hashtable indexer yields null for an absent key, which callers read as no
            // element. A null key throws ArgumentNullException, so callers must pass a non-null
            // symbol.
            return (Element)myElements[symbol];
        }

        private Element CreateElement(string symbol)
        {
            Element element = new Element(this, symbol);
            myElements[symbol] = element;
            return element;
        }

        private Element FindOrCreateElement(string symbol)
        {
            Element element = FindElement(symbol);
            if (element == null)
            {
                element = CreateElement(symbol);
            }
            return element;
        }

        private void RemoveElement(string symbol)
        {
            myElements.Remove(symbol);
        }

        private string[] Symbols_v1
        {
            get
            {
                // Uses ReadSymbol(false, true), which always returns the stored key and ignores
                // the records.
                string[] symbols = new string[myElements.Keys.Count];
                int index = 0;
                IEnumerator enumerator = myElements.Keys.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    string key = (string)enumerator.Current;
                    Element element = (Element)myElements[key];
                    symbols[index++] = element.ReadSymbol(false, true);
                }
                return symbols;
            }
        }
        private string[] Symbols_v2
        {
            get
            {
                string[] symbols = new string[myElements.Keys.Count];
                int index = 0;
                IEnumerator enumerator = myElements.Keys.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    string key = (string)enumerator.Current;
                    Element element = (Element)myElements[key];
                    symbols[index++] = element.ReadSymbol(true, true);
                }
                return symbols;
            }
        }

        private string[] Symbols_v3
        {
            get
            {
                // Reads names only from the records and skips elements whose records carry no
                // string SYMBOL, so the result can be shorter than SymbolCount.
                List<object> foundSymbols = new List<object>();
                IEnumerator enumerator = myElements.Keys.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    string key = (string)enumerator.Current;
                    Element element = (Element)myElements[key];
                    string item = element.ReadSymbol(true, false);
                    if (item != null)
                    {
                        foundSymbols.Add(item);
                    }
                }
                string[] symbols = new string[foundSymbols.Count];
                for (int i = 0; i < foundSymbols.Count; i++)
                {
                    symbols[i] = (string)foundSymbols[i];
                }
                return symbols;
            }
        }
        /// <summary>
        /// In these four helpers, a true flag selects the snapshot tally and false selects the
        /// real-time tally.
        /// </summary>
        private void IncrementTotalCount(bool isSnapshot)
        {
            if (isSnapshot)
            {
                myTotalSnapshotCount++;
                return;
            }
            myTotalRealTimeCount++;
        }

        private void DecrementTotalCount(bool isSnapshot)
        {
            if (isSnapshot)
            {
                myTotalSnapshotCount--;
                return;
            }
            myTotalRealTimeCount--;
        }

        private void IncrementCountableCount(bool isSnapshot)
        {
            if (isSnapshot)
            {
                myCountedSnapshotCount++;
                return;
            }
            myCountedRealTimeCount++;
        }

        private void DecrementCountableCount(bool isSnapshot)
        {
            if (isSnapshot)
            {
                myCountedSnapshotCount--;
                return;
            }
            myCountedRealTimeCount--;
        }

        /// <summary>
        /// Per-symbol holder of a real-time slot and a snapshot slot, each with its last status and
        /// last request time.
        /// </summary>
        private class Element
        {
            protected static readonly Logger logger = LoggerFactory.GetLogger(typeof(RecordMonitorInternal.Element));

            public string symbol;

            public RefreshableActiveRecord realTimeRecord;

            public RefreshableActiveRecord snapshotRecord;

            public int realTimeLastStatus = ActiveRecordMonitor_Fields.RECORD_UNDEFINED;

            public int snapshotLastStatus = ActiveRecordMonitor_Fields.RECORD_UNDEFINED;

            /// <summary>
            /// Stays DateTime.MinValue until a status-1 set or a RefreshRecord call stamps it with
            /// UtcNow. lastSnapshotRequestTime is stamped only by a status-1 set.
            /// </summary>
            public DateTime lastRequestTime = DateTime.MinValue;

            public DateTime lastSnapshotRequestTime = DateTime.MinValue;

            private readonly RecordMonitorInternal outerInstance;

            public Element(RecordMonitorInternal outerInstance, string s)
            {
                this.outerInstance = outerInstance;
                this.symbol = s;
            }

            public virtual bool Empty
            {
                get
                {
                    return (this.snapshotRecord == null) && (this.realTimeRecord == null);
                }
            }

            public virtual bool ContainsRecord(bool isSnapshot)
            {
                if (!isSnapshot)
                {
                    return this.realTimeRecord != null;
                }
                return this.snapshotRecord != null;
            }

            public virtual RefreshableActiveRecord GetRecord(bool isSnapshot)
            {
                if (!isSnapshot)
                {
                    return this.realTimeRecord;
                }
                return this.snapshotRecord;
            }

            public virtual int GetStatus(bool isSnapshot)
            {
                if (!isSnapshot)
                {
                    return this.realTimeLastStatus;
                }
                return this.snapshotLastStatus;
            }

            /// <summary>
            /// Stores the record and its status together, and status 1 stamps the request time for
            /// that kind. ClearRecord empties a slot by passing null with RECORD_UNDEFINED.
            /// </summary>
            public virtual void SetRecord(bool isSnapshot, RefreshableActiveRecord record, int status)
            {
                if (isSnapshot)
                {
                    this.snapshotRecord = record;
                    this.snapshotLastStatus = status;
                    if (this.snapshotLastStatus == 1)
                    {
                        this.lastSnapshotRequestTime = DateTime.UtcNow;
                        return;
                    }
                }
                else
                {
                    this.realTimeRecord = record;
                    this.realTimeLastStatus = status;
                    if (this.realTimeLastStatus == 1)
                    {
                        this.lastRequestTime = DateTime.UtcNow;
                    }
                }
            }

            /// <summary>
            /// Refuses an empty slot, so a status is never stored without a record.
            /// </summary>
            public virtual bool SetStatus(bool isSnapshot, int status)
            {
                if (!ContainsRecord(isSnapshot))
                {
                    return false;
                }
                if (isSnapshot)
                {
                    this.snapshotLastStatus = status;
                    if (this.snapshotLastStatus == 1)
                    {
                        this.lastSnapshotRequestTime = DateTime.UtcNow;
                    }
                }
                else
                {
                    this.realTimeLastStatus = status;
                    if (this.realTimeLastStatus == 1)
                    {
                        this.lastRequestTime = DateTime.UtcNow;
                    }
                }
                return true;
            }

            public virtual bool ClearRecord(bool isSnapshot)
            {
                if (!ContainsRecord(isSnapshot))
                {
                    return false;
                }
                SetRecord(isSnapshot, null, ActiveRecordMonitor_Fields.RECORD_UNDEFINED);
                return true;
            }

            /// <summary>
            /// Lookup order is the real-time record's SYMBOL field, then the snapshot record's,
            /// counting a field only when it is a string. It then falls back to the stored key, or
            /// to null when useOriginalAsDefault is false.
            /// </summary>
            public virtual string ReadSymbol(bool tryRecord, bool useOriginalAsDefault)
            {
                if (tryRecord)
                {
                    if (this.realTimeRecord != null)
                    {
                        object realTimeSymbol = this.realTimeRecord.ReadField(StandardActiveFields.SYMBOL);
                        if (realTimeSymbol is string)
                        {
                            return (string)realTimeSymbol;
                        }
                    }
                    if (this.snapshotRecord != null)
                    {
                        object snapshotSymbol = this.snapshotRecord.ReadField(StandardActiveFields.SYMBOL);
                        if (snapshotSymbol is string)
                        {
                            return (string)snapshotSymbol;
                        }
                    }
                }
                if (!useOriginalAsDefault)
                {
                    return null;
                }
                return this.symbol;
            }
            /// <summary>
            /// A snapshot record counts whenever it is present. A real-time record counts only at
            /// status 2 with a category other than 5, 3 or CATEGORY_UNDEFINED. outputSymType only
            /// controls logging and never changes the result.
            /// </summary>
            public virtual bool IsCountable(bool isSnapshot, bool outputSymType = false)
            {
                if (!ContainsRecord(isSnapshot))
                {
                    return false;
                }
                if (isSnapshot)
                {
                    return true;
                }
                if (2 != this.realTimeLastStatus)
                {
                    return false;
                }
                int category = this.realTimeRecord.ReadIntField(StandardActiveFields.CATEGORY);
                if (category == 5 || category == 3 || category == StandardActiveFields.CATEGORY_UNDEFINED)
                {
                    return false;
                }
                if (outputSymType)
                {
                    logger.info("Counting symbol " + this.symbol + ", Category = " + category.ToString());
                }

                return true;
            }

            public virtual bool SubscriptionSent
            {
                get
                {
                    // True only for a real-time record whose last status is 1.
                    if (this.realTimeRecord == null)
                    {
                        return false;
                    }
                    return this.realTimeLastStatus == 1;
                }
            }

            /// <summary>
            /// True only for a real-time record whose last status is 4.
            /// </summary>
            public virtual bool WantsRefreshRecord()
            {
                if (this.realTimeRecord == null)
                {
                    return false;
                }
                if (this.realTimeLastStatus == 1)
                {
                    return false;
                }
                int status = this.realTimeLastStatus;
                if (status == 4)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Unsubscribes first when the status is 1, then refreshes and stamps lastRequestTime.
            /// The stored status is not changed here.
            /// </summary>
            public virtual bool RefreshRecord()
            {
                if (this.realTimeRecord == null)
                {
                    return false;
                }
                if (this.realTimeLastStatus == 1)
                {
                    this.realTimeRecord.Unsubscribe();
                }
                this.realTimeRecord.Refresh();
                this.lastRequestTime = DateTime.UtcNow;
                return true;
            }

            public virtual bool RefreshSnapshotIfNeeded()
            {
                if (this.snapshotRecord == null)
                {
                    return false;
                }
                return !(this.snapshotLastStatus == 1) && false;
            }
        }
    }
}
namespace com.dallezo.jmaf.tuple
{
    using System;
    using com.dallezo.util;
    using RenviRio;
    /// <summary>
    /// Public monitor that receives record callbacks and timer ticks, keeps counts through
    /// RecordMonitorInternal, and reports them to status listeners.
    /// </summary>
    public class RecordMonitor : ActiveRecordMonitor, IDisposable, SynchronizedTimerListener
    {
        /// <summary>
        /// Lite-mode cap; RecordLimitChanged clamps to the same value, 250.
        /// </summary>
        private const int LITE_SYMBOL_LIMIT = 250;

        /// <summary>
        /// Stays 0 until RecordLimitChanged assigns a new value.
        /// </summary>
        private int myRecordLimit;

        private RecordMonitorInternal myMonitor = new RecordMonitorInternal();

        private SynchronizedTimer myTimer;

        private FastVector myListeners = new FastVector();

        private bool myForceLite;

        public RecordMonitor(bool forceLite)
        {
            this.myForceLite = forceLite;
            // Creates its own timer with 1000 and registers this object with 3000. OnTimerTick is
            // the callback this listener implements.
            myTimer = new SynchronizedTimer(1000L, System.Threading.ThreadPriority.Normal);
            myTimer.AddListener(this, 3000L);
        }

        public bool ForceLite
        {
            get
            {
                return this.myForceLite;
            }
            set
            {
                this.myForceLite = value;
                RecordLimitChanged(this.myRecordLimit);
            }
        }

        /// <summary>
        /// Reports the countable real-time count, the countable snapshot count, the total of all
        /// stored records and the current limit. Exceptions from a listener are swallowed, so one
        /// failure neither stops the remaining listeners nor reaches the caller.
        /// </summary>
        private void NotifyCountChanged()
        {
            for (int i = 0; i < myListeners.Size; i++)
            {
                ActiveRecordStatusListener activeRecordStatusListener = (ActiveRecordStatusListener)myListeners.ElementAt(i);
                try
                {
                    activeRecordStatusListener.RecordCountChanged(ActiveRecordCount, SnapshotRecordCount, TotalRecordCount, myRecordLimit);
                }
                catch (Exception)
                {
                }
            }
        }

        public virtual string[] Symbols
        {
            get
            {
                return myMonitor.Symbols;
            }
        }

        /// <summary>
        /// Notifies only when the value differs from the stored limit. In lite mode 300 becomes 250
        /// and 100 stays 100. The comparison uses the stored, possibly clamped value, so a repeated
        /// 300 in lite mode differs from 250, is reassigned 250 and notifies again.
        /// </summary>
        public virtual void RecordLimitChanged(int newLimit)
        {
            if (myRecordLimit != newLimit)
            {
                if (this.myForceLite)
                {
                    this.myRecordLimit = ((newLimit > 250) ? 250 : newLimit);
                }
                else
                {
                    this.myRecordLimit = newLimit;
                }
                NotifyCountChanged();
            }
        }

        public virtual void RecordAdded(RefreshableActiveRecord record, string symbol)
        {
            // Every new record is added with status 0. Null records and null or empty symbols are
            // ignored, and AmISnapshotRecord picks the slot.
            lock (this)
            {
                if (record == null || symbol == null || "".Equals(symbol))
                {
                    return;
                }
                if (myMonitor.AddRecord(symbol, record.AmISnapshotRecord(), record, 0))
                {
                    NotifyCountChanged();
                }
            }
        }

        public virtual void RecordDisposed(RefreshableActiveRecord record, string symbol)
        {
            lock (this)
            {
                if (record == null || symbol == null || "".Equals(symbol))
                {
                    return;
                }
                // Notifies only when the exact instance stored for that symbol and kind was
                // removed.
                if (myMonitor.RemoveRecord(symbol, record.AmISnapshotRecord(), record))
                {
                    NotifyCountChanged();
                }
            }
        }

        public virtual void RecordStatusChanged(RefreshableActiveRecord record, string symbol, int newStatus)
        {
            lock (this)
            {
                if (record == null || symbol == null || "".Equals(symbol))
                {
                    return;
                }
                // Notifies whenever the slot exists, even when the countable tallies did not move.
                if (myMonitor.SetRecordStatus(symbol, record.AmISnapshotRecord(), newStatus))
                {
                    NotifyCountChanged();
                }
            }
        }

        /// <summary>
        /// Outside lite mode this never reports the limit as reached. Inside it, only countable
        /// real-time records are compared with the limit.
        /// </summary>
        public virtual bool IsAtLiveRecordLimit()
        {
            if (!this.myForceLite)
            {
                return false;
            }
            return myMonitor.CountableRealTimeCount >= this.myRecordLimit;
        }

        public virtual int TotalRecordCount
        {
            get
            {
                return myMonitor.TotalRecordCount;
            }
        }

        public virtual int ActiveRecordCount
        {
            get
            {
                // Counts only countable real-time records, not every stored record.
                return myMonitor.CountableRealTimeCount;
            }
        }

        public virtual int SnapshotRecordCount
        {
            get
            {
                return myMonitor.CountableSnapshotCount;
            }
        }

        public virtual int RecordLimit
        {
            get
            {
                return this.myRecordLimit;
            }
        }

        public virtual void AddActiveRecordStatusListener(ActiveRecordStatusListener listener)
        {
            // Adding a listener already present does nothing, so each listener is notified once
            // per change.
            if (myListeners.Contains(listener) == false)
            {
                myListeners.Add(listener);
            }
        }

        public virtual void RemoveActiveRecordStatusListener(ActiveRecordStatusListener listener)
        {
            myListeners.Remove(listener);
        }

        public virtual void OnTimerTick()
        {
            // Takes the same lock as the record callbacks, so a refresh pass never overlaps an
            // add, dispose or status change. Any exception is swallowed and does not escape into
            // the timer's caller.
            lock (this)
            {
                try
                {
                    myMonitor.RefreshRecordsIfNeeded(this.myRecordLimit);
                }
                catch (Exception)
                {
                }
            }
        }

        public virtual void Dispose()
        {
            // Detaches from the timer and clears the field, so a second call does nothing.
            if (this.myTimer != null)
            {
                this.myTimer.RemoveListener(this);
                this.myTimer = null;
            }
        }
    }
}
