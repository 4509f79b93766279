/*
 * Wraps one historic bar of a symbol, fetched from a market-center session, behind the Record
 * interface. Connect either starts external-id resolution or asks the session for a
 * McHistoricRecord and registers as its listener. When resolution answers, OnExtIdSymbolConverted
 * calls Connect again. Reads and change notifications pass through two static maps that link the
 * eight supported record fields to their active fields. Status changes reported to this object are
 * converted to Avalanche status codes, and dispose releases the wrapped record and the ext-id
 * listener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalleZo.Avalanche;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;
using com.dallezo.jmaf;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmafkit.marketcenter;
using StatusSource = com.dallezo.jmaf.StatusSource;

namespace EvbeRix
{
    internal class ELJHistoricRecord : RefCountedStatusSource, Record, ActiveRecordListener, StatusListener, ExtIdListener
    {
        // auxiliary structure
        private struct FMEntry
        {
            public ActiveField saf;
            public RecordField rf;

            public static FMEntry Create(ActiveField asaf, RecordField arf)
            {
                return new FMEntry() { saf = asaf, rf = arf };
            }
        }

        #region Lookup tables for ActiveField-RecordField conversion  
        /// <summary>
        /// Two-way lookup built once by the static constructor. The keys of ourToELJFieldMap are
        /// the fields reported by GetFields and AllFields.
        /// </summary>
        private static Dictionary<ActiveField, RecordField> ourFromELJFieldMap;
        private static Dictionary<RecordField, ActiveField> ourToELJFieldMap;

        #endregion Lookup tables for ActiveField-RecordField conversion 

        #region constructor 

        // Field to translation maps construction
        static ELJHistoricRecord()
        {
            CreateFieldsMapping();
        }
        #endregion constructor

        #region instance data
        private SymbolName mySymbolName;
        private DateTime myForWhen;
        private Aggregation myAggregation;
        /// <summary>
        /// Passed unchanged to the session when the historic record is requested.
        /// </summary>
        private bool myExactTime;

        private ELJKit myKit;
        private McSession mySession;
        /// <summary>
        /// Null until Connect reaches the session. It stays null while resolution is pending and
        /// after resolution fails or is ambiguous.
        /// </summary>
        private McHistoricRecord myRecord;
        /// <summary>
        /// Holds the original name once resolution has answered with symbols, and keeps Connect
        /// from resolving again.
        /// </summary>
        SymbolName myExtId;
        bool myExtResolutionInProgress;
        #endregion instance data

        #region constructor
        public ELJHistoricRecord(ELJKit kit, McSession session, SymbolName symbolName, DateTime forWhen, Aggregation ag, bool exactTime)
            : base(DalleZo.Avalanche.StatusCode.Downloading, new SimpleStatusDescription("Downloading"))
        {
            myKit = kit;
            mySession = session;
            mySymbolName = symbolName;
            myForWhen = forWhen;
            myAggregation = ag;
            myExactTime = exactTime;

            Connect();
        }

        #endregion constructor

        public SymbolName SymbolName
        {
            get { return mySymbolName; }
        }

        public DateTime ForWhen
        {
            get { return myForWhen; }
        }

        public Aggregation Aggregation
        {
            get { return myAggregation; }
        }

        public bool ExactTime
        {
            get { return myExactTime; }
        }

        protected override void dispose()
        {
            // Disposes the wrapped record and clears the reference, so later reads return
            // undefined values.
            if (myRecord != null)
            {
                myRecord.Dispose();
                myRecord = null;
            }
            // The listener was registered under the original name, which is saved only after
            // resolution has answered.
            if (myExtId.Value != null)
            {
                myKit.ExtIdHandler.RemoveListener(myExtId.Value, this);
            }

        }

        #region Record
        public event FieldsChangedDelegate FieldsChangedEvent;

        public RecordField[] GetFields()
        {
            return ourToELJFieldMap.Keys.ToArray();
        }

        public bool Initialized
        {
            get { return true; }
        }

        public bool IsSnapshot
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// Mapped fields are read from the historic bar record; unmapped ones, and any field before the
        /// record exists, give the undefined value for the field's type.
        /// </summary>
        public object ReadField(RecordField field)
        {
            ActiveField activeField;
            // Covers both an unmapped field and a record that has not been fetched yet.
            if (myRecord == null || !ourToELJFieldMap.TryGetValue(field, out activeField))
            {
                return Value.GetUndefinedFor(field.FieldType);
            }
            return myRecord.ReadField(activeField);
        }
        #endregion Record

        #region connection
        /// <summary>
        /// Attempts to connect the record using the current McSession
        /// </summary>
        private void Connect()
        {
            // A pending resolution calls Connect again itself from OnExtIdSymbolConverted.
            if (myExtResolutionInProgress)
            {
                return;
            }

            // After any answer with symbols myExtId is set, so the resolved name is fetched
            // directly instead of being resolved again.
            if (myExtId.Value == null && myKit.ExtIdHandler.IsValidCandidate(mySymbolName.Decoded))
            {
                myExtResolutionInProgress = true;
                myKit.ExtIdHandler.ConvertExtId(mySymbolName.Decoded, this);
                return;
            }

            // Intraday aggregations pass their bar minutes and all others pass 0; a 15-minute
            // intraday aggregation gives 15. ForWhen, -1 and the exact-time flag are passed as
            // given.
            myRecord = mySession.GetHistoricRecordFor(
                        new RawSymbolName(mySymbolName.Decoded),
                        ELJTimeSeriesUtils.EJAggFromAgg(myAggregation), 
                        myAggregation.AggregationType == AggregationType.Intraday ? myAggregation.IntradayMinutes : 0,
                        myForWhen,
                        -1,
                        myExactTime) as McHistoricRecord;
            // This registration is what drives OnFieldsChanged and, through it,
            // FieldsChangedEvent.
            myRecord.AddActiveRecordListener(this);
        }

        public void Refresh()
        {
            // Before a record exists there is nothing to refresh.
            if (myRecord != null)
            {
                myRecord.Refresh();
            }
        }
        #endregion connection

        #region ActiveRecordListener implementation
        void ActiveRecordListener.OnFieldsChanged(ActiveRecord record, ActiveField[] changedFields)
        {
            // Events from any other record, such as one replaced by a later Connect, are ignored.
            if (record != myRecord)
            {
                return;
            }
            List<RecordField> changedRFields = new List<RecordField>();
            // Active fields with no mapping are dropped. The event is still raised, with an empty
            // array, when none of them map.
            foreach (ActiveField saf in changedFields)
            {
                if (ourFromELJFieldMap.ContainsKey(saf))
                {
                    changedRFields.Add(ourFromELJFieldMap[saf]);
                }
            }
            FieldsChangedEvent?.Invoke(this, changedRFields.ToArray());
        }

        #endregion	

        #region	StatusListener implementation

        void StatusListener.OnConnectedToSource(StatusSource source, int sourceStatus)
        {
        }

        void StatusListener.OnDisconnectedFromSource(StatusSource source, int sourceStatus)
        {
        }

        void StatusListener.OnStatusChanged(StatusSource source, int oldStatus, int newStatus)
        {
            // Takes only the new status code and converts it to both the Avalanche status code and
            // its description.
            SetStatus(StatusCodeConverter.StatusCodeFromStatusListenerCode(newStatus), StatusCodeConverter.StatusDescriptionFromStatusListenerCode(newStatus));
        }
        #endregion	// StatusListener implementation

        /// <summary>
        /// Complete list of delivered Avalanche Record Fields
        /// </summary>
        public static RecordField[] AllFields => ourToELJFieldMap.Keys.ToArray();

        /// <summary>
        /// Runs once from the static constructor and fills both lookup directions from the same
        /// eight pairs.
        /// </summary>
        private static void CreateFieldsMapping()
        {
            // Avalanche Field -> ELJ Field 
            ourFromELJFieldMap = new Dictionary<ActiveField, RecordField>();

            // ELJ Field -> Avalanche Field
            ourToELJFieldMap = new Dictionary<RecordField, ActiveField>();

            foreach (FMEntry entry in new FMEntry[] {
                FMEntry.Create(StandardActiveFields.SYMBOL,     StandardRecordFields.SYMBOL),
                FMEntry.Create(StandardActiveFields.OPEN,       StandardRecordFields.OPEN),
                FMEntry.Create(StandardActiveFields.HIGH,       StandardRecordFields.HIGH),
                FMEntry.Create(StandardActiveFields.LOW,        StandardRecordFields.LOW),
                FMEntry.Create(StandardActiveFields.LAST,       StandardRecordFields.LAST),
                FMEntry.Create(StandardActiveFields.VOLUME,     StandardRecordFields.VOLUME),
                FMEntry.Create(StandardActiveFields.OPEN_INT,   StandardRecordFields.OPEN_INT),
                FMEntry.Create(StandardActiveFields.BAR_TIME,   StandardRecordFields.BAR_TIME)
            })
            {
                ourFromELJFieldMap[entry.saf]   = entry.rf;
                ourToELJFieldMap[entry.rf]      = entry.saf;
            }
        }

        internal void Reconnect(McSession session)
        {
            // Stores the session and calls Connect. Unless resolution is pending or about to
            // start, Connect fetches a new historic record from that session and replaces
            // myRecord.
            mySession = session;
            Connect();
        }

        #region ExtIdListener
        public void OnExtIdSymbolConverted(string extId, string[][] convertedSymbols, string error)
        {
            // Acts only on the answer for this record's current name, only while the record is
            // still referenced, and only if it started a resolution that is still pending.
            if (extId != mySymbolName.Decoded)
                return;

            if (RefCount <= 0)
                return;

            if (myExtResolutionInProgress == false)
                return;

            myExtResolutionInProgress = false;

            // On failure no record is fetched, so every read returns the undefined value. Unlike a
            // read in the bid-ask record, nothing here retries.
            if (convertedSymbols == null || convertedSymbols.Length == 0)
            {
                // Failure
                SetStatus(DalleZo.Avalanche.StatusCode.Error, new SimpleStatusDescription(error == null ? "Symbol not found" : "Error resolving symbol"));
                return;
            }
            else if (convertedSymbols.Length == 1)
            {
                // Replace the symbolname and update the fields
                myExtId = mySymbolName;
                // The first column of the first row becomes the name. Connect then fetches the
                // record, and SYMBOL is read from that record.
                mySymbolName = new SymbolName(convertedSymbols[0][0]);

                // Lets try to connect again
                Connect();

                // Notify the record about the name change (The live id will be replaced
                // with the ext id of resolved subscription when clients ask for SYMBOL field).
                FieldsChangedEvent?.Invoke(this, new[] { StandardRecordFields.SYMBOL });
            }
            else if (convertedSymbols.Length > 1)
            {
                // The name becomes a message listing the candidates, no record is fetched, and
                // reads stay undefined.
                myExtId = mySymbolName;
                mySymbolName = new SymbolName(myKit.ExtIdHandler.CreateExtIdMessage(convertedSymbols));

                // Notify the record about the name change (The live id will be replaced
                // with the multiple contracts message for this record when clients ask for SYMBOL field).
                FieldsChangedEvent?.Invoke(this, new[] { StandardRecordFields.SYMBOL });

                // Since we postpone the connection, display the disambiguation message
                // in the record, with an error status code
                SetStatus(DalleZo.Avalanche.StatusCode.Error, new SimpleStatusDescription(myKit.ExtIdHandler.CreateExtIdMessage(convertedSymbols)));
            }
        }
        #endregion
    }
}
