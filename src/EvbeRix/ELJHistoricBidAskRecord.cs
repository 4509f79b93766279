/*
 * Serves one historic bid, ask, midpoint and last snapshot for a symbol at a given bar, through
 * the Record interface. The constructor derives a bar end time, posts an initial change
 * notification and calls Connect. Connect either starts external-id resolution or sends one
 * bid/ask request and one last request to the shared requester instances, keyed by symbol and bar
 * end time. When resolution answers, OnExtIdSymbolConverted calls Connect again. Each reply
 * callback stores its values and sets a flag, and whichever reply arrives second sets the status
 * to Ok and raises FieldsChangedEvent for all seven value fields. ReadField returns "Requesting"
 * until then, and dispose cancels requests that are still outstanding.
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

namespace EvbeRix
{
    /// <summary>
    /// This record represents bid-ask contry
    /// </summary>
    internal class ELJHistoricBidAskRecord : RefCountedStatusSource, Record, ExtIdListener
    {
        // auxiliary structure
        private struct FMEntry
        {
            public ActiveField saf;
            public RecordField rf;

            /// <summary>
            /// Pairs an active field with its record field, so the mapping table in
            /// CreateFieldsMapping can be written as one array literal.
            /// </summary>
            public static FMEntry Create(ActiveField asaf, RecordField arf)
            {
                return new FMEntry() { saf = asaf, rf = arf };
            }
        }

        #region Lookup tables for ActiveField-RecordField conversion  
        /// <summary>
        /// Two-way lookup built once by the static constructor. The keys of ourToELJFieldMap are
        /// the seven fields reported by GetFields and AllFields, and ReadField gives the undefined
        /// value for any other field.
        /// </summary>
        private static Dictionary<ActiveField, RecordField> ourFromELJFieldMap;
        private static Dictionary<RecordField, ActiveField> ourToELJFieldMap;
        /// <summary>
        /// The fields each reply supplies: the five bid/ask fields and the two last-trade fields.
        /// </summary>
        private static HashSet<RecordField> ourBidAskFields;
        private static HashSet<RecordField> ourLastFields;
        #endregion Lookup tables for ActiveField-RecordField conversion 

        #region constructor 

        // Field to translation maps construction
        static ELJHistoricBidAskRecord()
        {
            CreateFieldsMapping();
        }
        #endregion constructor

        #region instance data
        private SymbolName mySymbolName;
        /// <summary>
        /// myBarTime is the bar start and the lower bound for accepting received values.
        /// myBarEndTime is the point in time sent with both requests and used again to cancel them.
        /// </summary>
        private DateTime myBarTime;
        private DateTime myBarEndTime;
        private Aggregation myAggregation;

        private ELJKit myKit;
        private McSession mySession;

        // Values for the record
        private double myBid = double.NaN;
        private double myAsk = double.NaN;
        private double myMid = double.NaN;
        private DateTime myBidTime = DateTime.MinValue;
        private DateTime myAskTime = DateTime.MinValue;
        private DateTime myMidTime = DateTime.MinValue;
        private double myLast = double.NaN;
        private DateTime myLastTime = DateTime.MinValue;
        /// <summary>
        /// Holds the original name once resolution has answered with one or more symbols. While its
        /// Value is null, Connect tries resolution for any valid candidate name.
        /// </summary>
        SymbolName myExtId;
        bool myExtResolutionInProgress;
        int myIndex;
        bool myFillForward;
        /// <summary>
        /// Each reply callback sets its own flag. Status reaches Ok only when both are set, so the
        /// replies may arrive in either order.
        /// </summary>
        bool myGotBidAsk;
        bool myGotLast;
        /// <summary>
        /// Set once both requests have gone out. It stops Connect from requesting again and decides
        /// whether dispose cancels.
        /// </summary>
        bool myRequested;
        #endregion instance data

        #region constructor
        public ELJHistoricBidAskRecord(ELJKit kit, McSession session, SymbolName symbolName, Aggregation ag, DateTime barTime, int index, bool fillForward)
            : base(DalleZo.Avalanche.StatusCode.Downloading, new SimpleStatusDescription("Downloading"))
        {
            myKit = kit;
            mySession = session;
            mySymbolName = symbolName;
            myBarTime = barTime;
            myAggregation = ag;
            myIndex = index;
            myFillForward = fillForward;
            if (ag.AggregationType == AggregationType.Intraday)
            {
                // Intraday bars end one second before the next bar starts: a 5-minute bar at
                // 10:00:00 gives 10:04:59.
                myBarEndTime = myBarTime + TimeSpan.FromMinutes(ag.IntradayMinutes) - TimeSpan.FromSeconds(1);
            }
            else if (ag == Aggregation.TickBar1S)
            {
                // One-second tick bars use the bar time itself. For any other aggregation,
                // myBarEndTime keeps its default value.
                myBarEndTime = myBarTime;
            }

            MessageQueuePoster.Post(new Action(fireInitialFieldValues)); // - allow time to assign event handler
            Connect();
        }

        #endregion constructor

        public SymbolName SymbolName
        {
            get { return mySymbolName; }
        }

        public DateTime BarTime
        {
            get { return myBarTime; }
        }

        public Aggregation Aggregation
        {
            get { return myAggregation; }
        }

        public int Index
        {
            get { return myIndex; }
        }

        public bool FillForward
        {
            get { return myFillForward; }
        }
        protected override void dispose()
        {
            // The listener was registered under the original name, and that name is in myExtId
            // only after resolution has answered.
            if (myExtId.Value != null)
            {
                myKit.ExtIdHandler.RemoveListener(myExtId.Value, this);
            }
            // Status stays Downloading until both replies have arrived, so only requests that may
            // still be pending are cancelled. Each is cancelled with the same symbol and bar end
            // time it was requested with.
            if (myRequested && StatusCode == DalleZo.Avalanche.StatusCode.Downloading)
            {
                ELJBidAskRequester.Instance.CancelBidAsk(mySymbolName.Decoded, myBarEndTime);
                ELJLastRequester.Instance.CancelLast(mySymbolName.Decoded, myBarEndTime);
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
        /// Notifies the seven value fields before any value exists, so subscribers read the current
        /// state. While downloading, that state is "Requesting".
        /// </summary>
        private void fireInitialFieldValues()
        {
            FieldsChangedEvent?.Invoke(this, new[]{
                StandardRecordFields.BID,
                StandardRecordFields.ASK,
                StandardRecordFields.MIDPOINT,
                StandardRecordFields.BID_TIME,
                StandardRecordFields.ASK_TIME,
                StandardRecordFields.LAST,
                StandardRecordFields.LAST_TIME_TS
                }); ;
        }

        object Record.ReadField(RecordField field)
        {
            // Fields outside the seven mapped ones, SYMBOL included, get the undefined value for
            // their type.
            if (ourToELJFieldMap.ContainsKey(field) == false)
            {
                return Value.GetUndefinedFor(field.FieldType);
            }

            // Downloading covers both a pending resolution and requests still waiting for a reply.
            if (StatusCode == DalleZo.Avalanche.StatusCode.Downloading)
            {
                return "Requesting";
            }

            // This is reached after a failed or ambiguous resolution leaves InError status without
            // a request; after a failed one, reading a field retries the connection.
            if (!myRequested)
            {
                if (myExtId.Value == null)
                {
                    Connect();
                }
                return "Requesting";
            }

            // Status is Ok here, so the stored values are returned; a value filtered out by its
            // timestamp still reads as NaN or DateTime.MinValue.
            if (field == StandardRecordFields.BID)
            {
                return myBid;
            }
            else if (field == StandardRecordFields.ASK)
            {
                return myAsk;
            }
            else if (field == StandardRecordFields.MIDPOINT)
            {
                return myMid;
            }
            else if (field == StandardRecordFields.BID_TIME)
            {
                return myBidTime;
            }
            else if (field == StandardRecordFields.ASK_TIME)
            {
                return myAskTime;
            }
            else if (field == StandardRecordFields.LAST)
            {
                return myLast;
            }
            else if (field == StandardRecordFields.LAST_TIME_TS)
            {
                return myLastTime;
            }
            else
            {
                return "Invalid Field";
            }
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

            // Requests go out once per record, so calling Reconnect after that has no effect.
            if(myRequested)
            {
                return;
            }

            // Resolution runs at most once per answer. After any answer with symbols myExtId is
            // set, so the resolved name goes straight to the requesters.
            if (myExtId.Value == null && myKit.ExtIdHandler.IsValidCandidate(mySymbolName.Decoded))
            {
                myExtResolutionInProgress = true;
                myKit.ExtIdHandler.ConvertExtId(mySymbolName.Decoded, this);
                return;
            }

            // Ensure the requester has our session
            if(ELJBidAskRequester.Instance.Session != mySession)
            {
                // The requester instances are shared, so each is switched to this record's session
                // before the request is made.
                ELJBidAskRequester.Instance.Session = mySession;
            }
            if (ELJLastRequester.Instance.Session != mySession)
            {
                ELJLastRequester.Instance.Session = mySession;
            }

            // Request bid/ask
            ELJBidAskRequester.Instance.RequestBidAsk(mySymbolName.Decoded, myBarEndTime, onBidAskReceived);
            // Request last
            ELJLastRequester.Instance.RequestLast(mySymbolName.Decoded, myBarEndTime, onLastReceived);

            myRequested = true;

        }

        /// <summary>
        /// Bid, ask and mid are each kept only if their own timestamp is at or after the bar start,
        /// unless fill-forward accepts older values. With a bar at 10:00, a bid stamped 09:58 is
        /// dropped and BID stays NaN; with fill-forward the bid is stored with its 09:58 time.
        /// </summary>
        private void onBidAskReceived(BARequest rq)
        {
            // Bid
            if(rq.BidTime >= myBarTime || myFillForward)
            {
                myBid = rq.Bid;
                myBidTime = rq.BidTime;
            }
            // Ask
            if (rq.AskTime >= myBarTime || myFillForward)
            {
                myAsk = rq.Ask;
                myAskTime = rq.AskTime;
            }
            // Mid
            if (rq.MidTime >= myBarTime || myFillForward)
            {
                myMid = rq.Mid;
                myMidTime = rq.MidTime;
            }

            // Whichever callback runs second sets Ok and raises the event, so completion does not
            // depend on arrival order.
            myGotBidAsk = true;
            if(myGotLast)
            {
                SetStatus(DalleZo.Avalanche.StatusCode.Ok, new SimpleStatusDescription("OK"));
                FieldsChangedEvent?.Invoke(this, new[] {
                    StandardRecordFields.BID,
                    StandardRecordFields.ASK,
                    StandardRecordFields.MIDPOINT,
                    StandardRecordFields.BID_TIME,
                    StandardRecordFields.ASK_TIME,
                    StandardRecordFields.LAST,
                    StandardRecordFields.LAST_TIME_TS}); ;
            }
        }

        private void onLastReceived(LTRequest rq)
        {
            // Applies the same bar-start rule as the bid/ask callback.
            if (rq.LastTime >= myBarTime || myFillForward)
            {
                myLast = rq.Last;
                myLastTime = rq.LastTime;
            }

            myGotLast = true;
            if (myGotBidAsk)
            {
                SetStatus(DalleZo.Avalanche.StatusCode.Ok, new SimpleStatusDescription("OK"));
                FieldsChangedEvent?.Invoke(this, new[] {
                    StandardRecordFields.BID,
                    StandardRecordFields.ASK,
                    StandardRecordFields.MIDPOINT,
                    StandardRecordFields.BID_TIME,
                    StandardRecordFields.ASK_TIME,
                    StandardRecordFields.LAST,
                    StandardRecordFields.LAST_TIME_TS}); ;
            }
        }
        public void Refresh()
        {
        }
        #endregion connection


        /// <summary>
        /// Complete list of delivered Avalanche Record Fields
        /// </summary>
        public static RecordField[] AllFields => ourToELJFieldMap.Keys.ToArray();

        /// <summary>
        /// Runs once from the static constructor, before any instance exists, and fills both lookup
        /// directions from the same seven pairs.
        /// </summary>
        private static void CreateFieldsMapping()
        {
            // Avalanche Field -> ELJ Field 
            ourFromELJFieldMap = new Dictionary<ActiveField, RecordField>();

            // ELJ Field -> Avalanche Field
            ourToELJFieldMap = new Dictionary<RecordField, ActiveField>();

            ourBidAskFields = new HashSet<RecordField>(new RecordField[] {
                StandardRecordFields.BID,
                StandardRecordFields.ASK,
                StandardRecordFields.MIDPOINT,
                StandardRecordFields.BID_TIME,
                StandardRecordFields.ASK_TIME});

            ourLastFields = new HashSet<RecordField>(new RecordField[] {
                StandardRecordFields.LAST,
                StandardRecordFields.LAST_TIME_TS });

            foreach (FMEntry entry in new FMEntry[] {
                FMEntry.Create(StandardActiveFields.BID,        StandardRecordFields.BID),
                FMEntry.Create(StandardActiveFields.ASK,        StandardRecordFields.ASK),
                FMEntry.Create(StandardActiveFields.MIDPOINT,   StandardRecordFields.MIDPOINT),
                FMEntry.Create(StandardActiveFields.BID_TIME,   StandardRecordFields.BID_TIME),
                FMEntry.Create(StandardActiveFields.ASK_TIME,   StandardRecordFields.ASK_TIME),
                FMEntry.Create(StandardActiveFields.LAST,       StandardRecordFields.LAST),
                FMEntry.Create(StandardActiveFields.LAST_TIME,  StandardRecordFields.LAST_TIME_TS)
            })
            {
                ourFromELJFieldMap[entry.saf]   = entry.rf;
                ourToELJFieldMap[entry.rf]      = entry.saf;
            }
        }

        internal void Reconnect(McSession session)
        {
            // Stores the new session for the next request. Once myRequested is set, Connect
            // returns at once.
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

            // The pending flag is cleared before acting, so the Connect call below can proceed.
            myExtResolutionInProgress = false;

            // On failure myExtId stays unset, so the next ReadField calls Connect and starts
            // resolution again.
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
                // The first column of the first row is taken as the resolved symbol. Connect then
                // skips resolution because myExtId is now set.
                mySymbolName = new SymbolName(convertedSymbols[0][0]);

                // Lets try to connect again
                Connect();

                // Notify the record about the name change (The live id will be replaced
                // with the ext id of resolved subscription when clients ask for SYMBOL field).
                FieldsChangedEvent?.Invoke(this, new[] { StandardRecordFields.SYMBOL });
            }
            else if (convertedSymbols.Length > 1)
            {
                // The name becomes a message listing the candidates, and no request is made.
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
