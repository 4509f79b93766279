/*
 * Keeps the live quote state for one symbol on an McSession. It subscribes with a small binary
 * packet, merges each full snapshot (OnQuotesSnapshot) and each delta (OnQuotesSnapshotDelta) into
 * the myValues field dictionary, and derives calculated fields such as net change, recent, market
 * and mark price, block totals, 52-week extremes, descriptions and format definitions before
 * handing the set of changed fields to its ActiveRecordListeners. Per-symbol 52-week state lives
 * in a static dictionary shared by every record with the same full symbol, and a static
 * RetryManager timer tracks outstanding subscriptions. Init must run first so the static fields
 * looked up by name exist, and a snapshot must be processed before deltas are accepted; a delta
 * that arrives earlier triggers a new snapshot request instead. Lifetime is reference counted:
 * Clone adds a reference, each Dispose releases one, and teardown and unsubscribe happen at zero.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using com.dallezo.jmaf;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmaf.util;
using com.dallezo.livecharts;
using com.dallezo.util;
using CommonUtility;
using LanriLia.IOHelpers;
using LanriLia.NetworkDataHandlers;
using RenviRio;
using DalleZo.Utility;

namespace com.dallezo.jmafkit.marketcenter
{
    /// <summary>
    /// The record also listens to its own ergonomic-name, format-definition and time-zone helper
    /// objects, registered in InitRecord, and re-broadcasts their changes to its own listener lists
    /// with itself as the source; field changes received through OnFieldsChanged are widened and
    /// forwarded the same way.
    /// </summary>
    public class McActiveRecord : RecordEventsAdapter, RefreshableActiveRecord, ActiveRecord, IDisposable, StatusSource, ErgonomicName, LiveFormatDef, TimeZoneOffset, ErgonomicNameListener, FormatDefinitionUpdateListener, TimeZoneOffsetListener, ActiveRecordListener
    {
        private static readonly Logger logger = LoggerFactory.GetLogger(typeof(McActiveRecord));
        /// <summary>
        /// Static and keyed by the full mySymbol string, so every record instance with the same
        /// symbol sees the same 52-week high, low, close and flags. An "INTERNAL " record keeps
        /// separate state from the plain symbol because the key includes the prefix. Entries are
        /// created on first use by GlobalState, and nothing in this class removes them.
        /// </summary>
        private static readonly Dictionary<string, GlobalSymbolTrackingState> globalActiveFieldFlags = new Dictionary<string, GlobalSymbolTrackingState>();
        /// <summary>
        /// SendSubscribeQuery compares mySymbolName, the stripped name, against this limit: a
        /// 41-character name goes to ProcessInvalidSymbol and no packet is sent, while a
        /// 40-character name is subscribed.
        /// </summary>
        public const int MAX_SYMBOL_LENGTH = 40;

        /// <summary>
        /// The pattern is matched against the full symbol in CorrectValueForExpiredFutureSymbol;
        /// leaving it null or empty turns that category override off.
        /// </summary>
        public static void SetFutureOptionRegexPattern(string pattern)
        {
            ourFutureOptionRegexPattern = pattern;
        }
        /// <summary>
        /// Shared per-symbol tracking for 52-week extremes, reached only through the GlobalState
        /// property.
        /// </summary>
        private class GlobalSymbolTrackingState
        {
            /// <summary>
            /// high52Flag and low52Flag are raised by Update52High and Update52Low when a price
            /// beats the stored extreme, lowered by ClearGlobalFlag, and reported by HasGlobalFlag.
            /// </summary>
            public bool high52Flag;
            public bool low52Flag;
            /// <summary>
            /// high52 and low52 start undefined; only a defined FIFTYTWO_HIGH or FIFTYTWO_LOW value
            /// can seed them, and only after that can HIGH, LOW or LAST move them.
            /// </summary>
            public double high52 = Price.undefined;
            public double low52 = Price.undefined;
            /// <summary>
            /// Holds the last prior-settle value seen by OnQuotesSnapshot; a snapshot carrying a
            /// different prior settle clears both flags and replaces it.
            /// </summary>
            public double close = Price.undefined;
            /// <summary>
            /// Stamped with DateTime.UtcNow whenever either flag is raised.
            /// </summary>
            public DateTime lstRiseFlagTime = DateTime.MinValue;
        }

        /// <summary>
        /// The prefix includes its trailing space; InitRecord drops everything up to and including
        /// the first space, so "INTERNAL ABC" is subscribed as "ABC" while mySymbol keeps the full
        /// string.
        /// </summary>
        public const string INTERNAL = "INTERNAL ";
        /// <summary>
        /// Fixed in InitRecord from whether FieldOverrideMapper holds any entries; when false,
        /// GetSubstituteFieldFor returns every field unchanged and no substitution bookkeeping
        /// happens.
        /// </summary>
        protected bool myUseFieldSubstitutions;

        
        /// <summary>
        /// These references stay null until Init looks them up by name, and stay null if the name
        /// is not registered; CalcRecentPlusBlock, CalcTheoChange and CalcFXFields test for null
        /// and skip their work.
        /// </summary>
        private static ActiveField OPEN_INT_CHANGE = null;
        private static ActiveField RECENT_SETTLE = null;
        private static ActiveField COMBINED_PRICE = null;
        private static ActiveField FX_BID_POINT = null;
        private static ActiveField FX_ASK_POINT = null;
        private static ActiveField ICE_THEO = null;
        public static ActiveField MARKET_ID = null;
        /// <summary>
        /// Starts as a locally built field so it is never null; Init replaces it with the
        /// registered field of that name when one exists, otherwise it keeps this instance and
        /// gives it LRTCode 13.
        /// </summary>
        public static ActiveField RESERVED_ESIGNAL_KEY = new StandardActiveField(6299, "RESERVED_ESIGNAL_KEY", "RESERVED_ESIGNAL_KEY", typeof(String));
        /// <summary>
        /// Set by OnQuotesSnapshot when an expired record needs a value that a provider cannot give
        /// yet. While it is true, changed fields are gathered in myTempFields instead of being
        /// sent, the status is held at 1 ("Downloading"), and OnFieldsChanged clears it and
        /// releases the gathered set once provider values arrive.
        /// </summary>
        private bool myWaitForExpiredProviderFields;

        /// <summary>
        /// Must run before records rely on the static fields. Each lookup is by display name, so a
        /// name the field registry does not know leaves the matching field null. Calling it again
        /// reloads everything, including the suffix set.
        /// </summary>
        public static void Init(JavaProperties props)
        {
            OPEN_INT_CHANGE = StandardActiveFields.GetActiveFieldForName("OIChg");
            RECENT_SETTLE = StandardActiveFields.GetActiveFieldForName("RecSet");

            COMBINED_PRICE = StandardActiveFields.GetActiveFieldForName("Combined Price");
            FX_BID_POINT = StandardActiveFields.GetActiveFieldForName("FXBidPoint");
            FX_ASK_POINT = StandardActiveFields.GetActiveFieldForName("FXAskPoint");
            ICE_THEO = StandardActiveFields.GetActiveFieldForName("ICE Theoretical Price");
            MARKET_ID = StandardActiveFields.GetActiveFieldForName("Market ID");
            if (StandardActiveFields.GetActiveFieldForName("RESERVED_ESIGNAL_KEY") != null)
                RESERVED_ESIGNAL_KEY = StandardActiveFields.GetActiveFieldForName("RESERVED_ESIGNAL_KEY");
            else
                ((StandardActiveField)RESERVED_ESIGNAL_KEY).LRTCode = 13;

            // Cleared first so a second Init replaces rather than extends the set. Entries are
            // split on commas, with empty parts dropped, and upper-cased: "-a,,-B" gives {"-A",
            // "-B"}. The option-description code looks up the symbol text from its last hyphen
            // onward, hyphen included.
            ourOptionSuffixesThatUseFeedDesc.Clear();
            foreach (string val in props.GetProperty("optiondescriptionsuffixes", "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                ourOptionSuffixesThatUseFeedDesc.Add(val.ToUpperInvariant());
        }

        /// <summary>
        /// Set through SetFutureOptionRegexPattern; null until then.
        /// </summary>
        private static string ourFutureOptionRegexPattern = null;

        protected Dictionary<ActiveField, object> myClearDownConditions = new Dictionary<ActiveField, object>();

        /// <summary>
        /// Static switch, always on here, that enables the prior-settle comparison in
        /// OnQuotesSnapshot, which clears the 52-week flags when the prior settle moves.
        /// </summary>
        private static bool myFiftytwoWeekHighFix = true;
        private static HashSet<string> ourOptionSuffixesThatUseFeedDesc = new HashSet<string>();

        /// <summary>
        /// Cache from a requested field to the field actually read. Identity mappings are cached as
        /// well, so once a field is resolved, FieldOverrideMapper is not asked again for this
        /// record.
        /// </summary>
        private Dictionary<ActiveField, ActiveField> myFieldSubstitutions = new Dictionary<ActiveField, ActiveField>();
        /// <summary>
        /// Set from the constructor argument; when false, UpdateGlobalFlags does nothing, though
        /// the shared flags can still be read and cleared.
        /// </summary>
        protected internal bool doIsupport52wFlags = true;
        /// <summary>
        /// myCurrentBid and myCurrentAsk are the previous prices that UpdateCurrentBid and
        /// UpdateCurrentAsk compare against to set the direction fields; they are overwritten on
        /// every call, even with an undefined price.
        /// </summary>
        protected internal double myCurrentAsk = Price.undefined;
        protected internal double myCurrentBid = Price.undefined;
        /// <summary>
        /// myCurrentLast follows LAST, or a settle price during a cleardown in OnQuotesSnapshot;
        /// myCurrentNetChange is written by CalcChange; myCurrentPrevSettle feeds the mark-price
        /// change in OnQuotesSnapshot.
        /// </summary>
        protected internal double myCurrentLast = Price.undefined;
        protected internal double myCurrentNetChange = Price.undefined;
        protected internal double myCurrentPrevSettle = Price.undefined;
        /// <summary>
        /// Copied from CATEGORY after each snapshot's values are stored.
        /// </summary>
        protected int myCurrentCategory = StandardActiveFields.CATEGORY_UNDEFINED;
        /// <summary>
        /// Maps a substitute field back to every requested field that resolves to it, so
        /// OnFieldsChanged can report the requested fields as changed when only the substitute
        /// changed. Identity mappings are not entered here.
        /// </summary>
        private Dictionary<ActiveField, List<ActiveField>> myReverseFieldSubstitutions = new Dictionary<ActiveField, List<ActiveField>>();
        /// <summary>
        /// Fields whose substitute could not be decided because the exchange or category was not
        /// known yet. GetSubstituteFieldFor returns null for them until the first snapshot, and
        /// CheckFieldSubstitutions retries them after each snapshot and then empties the set.
        /// </summary>
        private HashSet<ActiveField> myPendingSubstituteFields = new HashSet<ActiveField>();
        /// <summary>
        /// Changed fields gathered while myWaitForExpiredProviderFields is set, released as one
        /// notification by OnFieldsChanged.
        /// </summary>
        private HashSet<ActiveField> myTempFields = new HashSet<ActiveField>();
        /// <summary>
        /// Counts Refresh resends: the first two calls resend the subscription, the third sets
        /// status 2 "Timeout", and later calls do nothing.
        /// </summary>
        private int myRefreshCount;
        protected internal SimpleLiveFormatDef myFormatDef;
        /// <summary>
        /// True until OPEN_INT_PERCENT_CHANGE is computed on read; a delta carrying OPEN_INT or
        /// OIChg sets it again so the next read recomputes.
        /// </summary>
        private bool myIsOpenIntPercentDirty = true;
        /// <summary>
        /// myBookValueField and mySharesOutstandingField are looked up by name when the record is
        /// built; if either is missing, book value per share is never calculated or reported.
        /// </summary>
        private ActiveField myBookValueField = StandardActiveFields.GetActiveFieldForName("CMPST_BOOKVAL");
        private ActiveField mySharesOutstandingField = StandardActiveFields.GetActiveFieldForName("SharesOut");
        /// <summary>
        /// Set whenever book value or shares may have changed; CalcBookValuePerShare runs on the
        /// next read of BOOK_VALUE_PER_SHARE and clears it.
        /// </summary>
        private bool isBookValuePerShareDirty = true;
        protected internal SimpleErgonomicName myErgonomicName;
        protected internal SimpleTimeZoneOffset myTimeZoneOffset;
        /// <summary>
        /// Compared with the upper-cased full symbol as a "-" plus code suffix. A match sets
        /// hackCount to 1 in CreateFormatDefinitionForFormatDesc, so "ABC-CME" matches and
        /// "ABC-CMEX" does not.
        /// </summary>
        private static readonly string[] hackableExchanges = new string[] { "NYME", "COMX", "CBT", "CME", "MGE", "KCBT", "CEC", "SFE", "ASX", "BMF", "SES" };
        /// <summary>
        /// Scratch copy of the four qualifier bytes taken before calcTradeQualifiers overwrites
        /// them, so it can tell whether any byte changed.
        /// </summary>
        private byte[] prevQualifiers = new byte[4];
        /// <summary>
        /// Exchange extensions that remap category 2 in OnQuotesSnapshot: a forex extension makes
        /// it 35 and a bond extension makes it 36, so "ABC-FX" with category 2 is stored as 35.
        /// </summary>
        private static HashSet<string> ourForexExchanges = new HashSet<string>();
        private static HashSet<string> ourBondExchanges = new HashSet<string>();

        /// <summary>
        /// Fills the extension sets once per process; matching against myExchangeExt is
        /// case-sensitive because HashSet&lt;string&gt; uses the default comparer.
        /// </summary>
        static McActiveRecord()
        {
            // Spot FX Exchange Classes.
            ourForexExchanges.Add("FX");
            ourForexExchanges.Add("IDFX");

            // Bond Exchange Classes.
            ourBondExchanges.Add("CL");
            ourBondExchanges.Add("CE");
            ourBondExchanges.Add("PX");
            ourBondExchanges.Add("CD");
        }
        /// <summary>
        /// Read only for category 42 records, where CheckForRollover compares successive values.
        /// </summary>
        private ActiveField myModelRunField = StandardActiveFields.GetActiveFieldForName("Forecast Model Run");
        /// <summary>
        /// Record status as set by SetState, starting at 0. The code pairs 0 with "OK", 1 with
        /// "Downloading", 3 with "Disconnected", and 2 with error texts, "Timeout" and "Invalid
        /// Symbol".
        /// </summary>
        private int myStatus;
        private StatusDescription myStatusDescription = new SimpleStatusDescription("OK");
        /// <summary>
        /// Listener lists; each Add method rejects null and duplicates, and each Remove ignores
        /// listeners that are not present.
        /// </summary>
        private FastVector myStatusListeners = new FastVector();
        private FastVector myListeners = new FastVector();
        private FastVector myErgonomicNameListeners = new FastVector();
        private FastVector myFormatDefListeners = new FastVector();
        private FastVector myTimeZoneOffsetListeners = new FastVector();
        /// <summary>
        /// Starts at 1 for the creator; Clone adds one and Dispose removes one, and only the call
        /// that brings it to 0 tears the record down. ReadIntField(REF_COUNT) returns it.
        /// </summary>
        protected internal int myRefCount = 1;
        protected internal McSession mySession;
        /// <summary>
        /// The record's field store: snapshot and delta values are copied in here and calculated
        /// fields are written back here, so reads of fields that are not provider fields come from
        /// this map.
        /// </summary>
        protected internal Dictionary<ActiveField, object> myValues = new Dictionary<ActiveField, object>();
        /// <summary>
        /// mySymbol is the full string given to the constructor and keys the registry, the monitor
        /// and the shared 52-week state. mySymbolName has any "INTERNAL ", UNADJUSTED@, EODBIDASK@
        /// or CREATE_FLEX@@@ prefix removed; it is what the server sees and what incoming messages
        /// are matched on.
        /// </summary>
        protected internal string mySymbol;
        protected internal bool isInternal;
        protected internal string mySymbolName;
        /// <summary>
        /// Last model-run value seen for a category 42 record, starting undefined so that the first
        /// snapshot only records it.
        /// </summary>
        private int myPrevModelRun = Price.undefinedInt;
        /// <summary>
        /// Set from the category in each snapshot and reused by deltas to decide which indicator
        /// letters to compute.
        /// </summary>
        private bool myCalcStockIndicators = false;
        private bool myCalcFuturesIndicators = false;
        /// <summary>
        /// Last ForwardRetSym value seen, compared ignoring case by CheckForRollover.
        /// </summary>
        private string myPrevForwardSymbol = null;
        // exchange extension from mySymbol passed to constructor.
        private string myExchangeExt = "";
        protected internal ActiveRecordMonitor myRecordMonitor;
        /// <summary>
        /// Set when the record hits the live-record limit or gets a server error; while it is set,
        /// the finally block of OnQuotesSnapshot does not report code 2 to the monitor.
        /// SendSubscribeQuery clears it.
        /// </summary>
        private bool myAtLimitOrNotEntError = false;
        /// <summary>
        /// Mirrors whether MINUTES_DELAYED was above 0 in the last snapshot; it decides whether
        /// DELAY is added or removed and is passed to the session on unsubscribe.
        /// </summary>
        protected internal bool myIsDelayed;
        /// <summary>
        /// Set in the finally block of the first processed snapshot, even if processing threw.
        /// Before it is set, deltas are dropped in favour of a new snapshot request, and pending
        /// substitutions resolve to null.
        /// </summary>
        protected internal bool myIsInitialized;
        private ActiveField[] ourFields = new ActiveField[]{StandardActiveFields.BASECODE,
            StandardActiveFields.OPEN,
            StandardActiveFields.HIGH,
            StandardActiveFields.LOW,
            StandardActiveFields.LAST,
            StandardActiveFields.PREV_SETTLE,
            StandardActiveFields.VOLUME,
            StandardActiveFields.TRADE_SIZE,
            StandardActiveFields.BID,
            StandardActiveFields.BID_VOLUME,
            StandardActiveFields.ASK,
            StandardActiveFields.ASK_VOLUME,
            StandardActiveFields.EXCHANGE,
            StandardActiveFields.TRADE_EXCHANGE,
            StandardActiveFields.BID_EXCHANGE,
            StandardActiveFields.ASK_EXCHANGE,
            StandardActiveFields.FIFTYTWO_LOW,
            StandardActiveFields.FIFTYTWO_HIGH,
            StandardActiveFields.LAST_TIME,
            StandardActiveFields.DESCRIPTION,
            StandardActiveFields.NET_ASSET_VALUE,
            StandardActiveFields.FORMT,
            StandardActiveFields.SETTLEMENT,
            StandardActiveFields.LastTradeTime,
            StandardActiveFields.CumulativeVolume,
            StandardActiveFields.DESCRIPTION2,
            StandardActiveFields.EXPIRATION2,
            StandardActiveFields.TDTE,
            StandardActiveFields.ForwardRetSym,
            StandardActiveFields.NET_CHANGE,
            StandardActiveFields.PERCENT_CHANGE,
            StandardActiveFields.RECENT};
        /// <summary>
        /// True when IDFXParser accepts the full symbol; together with a BID in a delta it triggers
        /// CalcFXFields.
        /// </summary>
        private bool myIsIDFX;
        /// <summary>
        /// Set by SendUnsubscribeQuery; RetryManager skips records with it set.
        /// </summary>
        private bool myIsUnsubscribed;
        /// <summary>
        /// Incremented with Interlocked by the RetryManager timer thread.
        /// </summary>
        private int myNumOfRertries;
        /// <summary>
        /// Process-wide singleton that keeps subscribed records keyed by mySymbolName and, every 30
        /// seconds, visits each one that is not unsubscribed. Each visit increments the record's
        /// count; once the count passes ourMAX_NUM_OF_RETRIES the record is dropped from the table,
        /// otherwise an unsubscribe and a fresh subscribe are sent for it.
        /// </summary>
        private class RetryManager : IDisposable
        {
            private static readonly RetryManager ourInstance = new RetryManager();
            private const int ourINTERVAL = 30 * 1000; // 30 seconds
            /// <summary>
            /// Compared with the incremented count: with 0 here, a record's first tick raises its
            /// count to 1, which exceeds the limit, so the record is removed.
            /// </summary>
            private const int ourMAX_NUM_OF_RETRIES = 0;

            private readonly System.Threading.Timer myTimer;
            private readonly ConcurrentDictionary<string, McActiveRecord> myRequests = new ConcurrentDictionary<string, McActiveRecord>();

            private RetryManager()
            {
                // The first tick comes after one interval and then every interval; Add restarts
                // this countdown.
                myTimer = new Timer(callback, null, ourINTERVAL, ourINTERVAL);
            }

            /// <summary>
            /// Runs on a thread-pool thread. ConcurrentDictionary.Values returns a copy, so Remove
            /// inside the loop is allowed, and records added during the loop wait for the next
            /// tick.
            /// </summary>
            private void callback(object state)
            {
                foreach (var request in myRequests.Values)
                {
                    // Called once per record visited, before any skip.
                    HeartbeatManager.UpdateTimerIfNeeded();
                    if (request.myIsUnsubscribed)
                        continue;

                    if (Interlocked.Increment(ref request.myNumOfRertries) > ourMAX_NUM_OF_RETRIES)
                    {
                        Remove(request);
                        continue;
                    }
                    logger.info(String.Format("It is about to send SubscribeQuery for symbol {0} again. ", request.mySymbolName));
                    // SendUnsubscribeQuery removes the record from this table and marks it
                    // unsubscribed, and SendSubscribeQuery adds it back, so a resent record stays
                    // tracked.
                    request.SendUnsubscribeQuery();
                    request.SendSubscribeQuery();
                }
            }

            public void Add(McActiveRecord record)
            {
                // TryAdd keeps whichever record registered the name first, so a second record with
                // the same mySymbolName is not added while the first is present. The timer is
                // restarted, so the next tick comes a full interval after the latest subscription.
                myRequests.TryAdd(record.mySymbolName, record);
                myTimer.Change(ourINTERVAL, ourINTERVAL);
            }

            public void Remove(McActiveRecord record)
            {
                // Removes by name, so it removes whichever record holds that name; the out
                // argument only reuses the parameter variable.
                myRequests.TryRemove(record.mySymbolName, out record);
            }

            public void Dispose()
            {
                myTimer.Dispose();
            }

            /// <summary>
            /// The first access creates the singleton and starts its timer.
            /// </summary>
            public static RetryManager Instance
            {
                get { return ourInstance; }
            }
        }
        /// <summary>
        /// Builds the record through InitRecord and subscribes at once only if the session is
        /// connected; otherwise the first subscription is sent by OnConnected.
        /// </summary>
        public McActiveRecord(McSession session, string symbol, ActiveRecordMonitor recordMonitor, bool supports52wFlags)
        {
            InitRecord(session, symbol, recordMonitor, supports52wFlags);
            if (mySession.Connected)
            {
                SendSubscribeQuery();
            }
        }
        /// <summary>
        /// Returns the stripped name, which FormSubscribeUnsubscribePacket writes and
        /// OnQuotesSnapshot matches against incoming data; subclasses may override it.
        /// </summary>
        public override String SymbolName
        {
            get
            {
                return mySymbolName;
            }
        }
        /// <summary>
        /// Virtual so subclasses can replace setup. Order matters because createErgonomicName reads
        /// mySymbolName, so the names are derived before the helper objects are made and before
        /// listeners are attached.
        /// </summary>
        protected internal virtual void InitRecord(McSession session, string symbol, ActiveRecordMonitor recordMonitor, bool supports52wFlags)
        {
            myRecordMonitor = recordMonitor;
            myUseFieldSubstitutions = !FieldOverrideMapper.Instance.Empty;
            mySession = session;
            mySymbol = symbol;
            isInternal = mySymbol.StartsWith(INTERNAL);

            // Takes the text after the first space, so "INTERNAL ABC-X" gives "ABC-X".
            mySymbolName = isInternal ? mySymbol.Substring(mySymbol.IndexOf(" ") + 1) : mySymbol;

            // These prefixes are tested case-insensitively on the full mySymbol, and each match
            // overwrites mySymbolName with the rest of the string, so "unadjusted@ABC" gives
            // "ABC".
            if (mySymbol.StartsWith("UNADJUSTED@", StringComparison.InvariantCultureIgnoreCase))
                mySymbolName = mySymbol.Substring("UNADJUSTED@".Length);
            if (mySymbol.StartsWith("EODBIDASK@", StringComparison.InvariantCultureIgnoreCase))
                mySymbolName = mySymbol.Substring("EODBIDASK@".Length);
            if (mySymbol.StartsWith("CREATE_FLEX@@@", StringComparison.InvariantCultureIgnoreCase))
                mySymbolName = mySymbol.Substring("CREATE_FLEX@@@".Length);

            doIsupport52wFlags = supports52wFlags;

            // Uses the full symbol, so a prefixed symbol still yields its extension.
            if (mySymbol.LastIndexOf("-") >= 0)
                myExchangeExt = mySymbol.Substring(mySymbol.LastIndexOf("-") + 1);

            // The monitor learns of the record before any quote traffic; Dispose reports the
            // matching RecordDisposed.
            myRecordMonitor.RecordAdded(this, mySymbol);
            myErgonomicName = createErgonomicName();
            // A default format stays in place until BASECODE or PRICE_DISPLAY_FORMAT arrives and
            // FormatDefinitionInternal replaces it.
            myFormatDef = new SimpleLiveFormatDef(new FormatDefinition(2, 1, 1), 0);
            // Starts at the local machine's current UTC offset in minutes, for example -300 for a
            // machine five hours behind UTC; a snapshot carrying EXCHANGE_GMT_OFFSET replaces it.
            myTimeZoneOffset = new SimpleTimeZoneOffset((int)TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).TotalMinutes);
            // These four registrations are undone in Dispose; the session registration is what
            // delivers OnConnected, OnDisconnected, quotes and errors to this record.
            myErgonomicName.AddErgonomicNameListener(this);
            myFormatDef.AddFormatDefinitionUpdateListener(this);
            myTimeZoneOffset.AddTimeZoneOffsetListener(this);
            mySession.AddCommunicationEventsListener(this);

            //Initialize these for all the record types
            myValues[StandardActiveFields.BID_DIRECTION] = (sbyte)0;
            // Seeding both directions with 0 makes the first defined bid or ask produce direction
            // 1, which differs from 0 and so is written and reported.
            myValues[StandardActiveFields.ASK_DIRECTION] = (sbyte)0;

            // Uses the full symbol, prefixes included.
            myIsIDFX = IDFXParser.IsValidIdfxSymbol(mySymbol);
        }
        /// <summary>
        /// Virtual hook called from InitRecord; the default uses the stripped name for both the
        /// short and the long name until a snapshot supplies others.
        /// </summary>
        protected internal virtual SimpleErgonomicName createErgonomicName()
        {
            return new SimpleErgonomicName(mySymbolName, mySymbolName, 0);
        }
        /// <summary>
        /// Leaves session, symbol and helper objects unset; nothing works until InitRecord has been
        /// called.
        /// </summary>
        public McActiveRecord()
        {
        }
        /// <summary>
        /// Returns this same instance rather than a copy; each Clone needs its own Dispose for the
        /// count to reach 0.
        /// </summary>
        public virtual Object Clone()
        {
            myRefCount++;
            return this;
        }
        /// <summary>
        /// Stores each pair as it is, so the value kept for a field is another ActiveField object;
        /// existing entries are overwritten.
        /// </summary>
        protected internal virtual void InitFields(KeyValuePair<ActiveField, ActiveField>[] fieldValues)
        {
            foreach (KeyValuePair<ActiveField, ActiveField> kv in fieldValues)
                myValues[kv.Key] = kv.Value;
        }
        /// <summary>
        /// Overwrites any existing value for the key without marking anything changed or notifying
        /// listeners.
        /// </summary>
        protected internal virtual void InsertField(KeyValuePair<ActiveField, object> fieldValue)
        {
            myValues[fieldValue.Key] = fieldValue.Value;
        }
        /// <summary>
        /// Virtual; snapshot records skip the unsubscribe on Dispose and the code-2 monitor report
        /// after a snapshot, and pass the flag on to data providers.
        /// </summary>
        public virtual Boolean AmISnapshotRecord()
        {
            return false;
        }

        /// <summary>
        /// Each call drops one reference. At 0 the session, monitor and registry are told, the
        /// record stops listening to the session and its helpers, and the helpers are disposed;
        /// further calls push the count below 0 and do nothing more.
        /// </summary>
        public virtual void Dispose()
        {
            myRefCount--;
            if (myRefCount == 0)
            {
                logger.debug("Disposing Record for " + (AmISnapshotRecord() ? "snapshot" : "") + " symbol " + mySymbol + " at status " + myStatus.ToString());
                mySession.AnnounceDispose(mySymbol, this, AmISnapshotRecord());

                mySession.RemoveCommunicationEventsListener(this);

                // No unsubscribe is sent when offline, for snapshot records, or in status 2, the
                // status SetState gets for errors, timeouts and invalid symbols.
                if (mySession.Connected && !AmISnapshotRecord() && myStatus != 2)
                    SendUnsubscribeQuery();

                myRecordMonitor.RecordDisposed(this, mySymbol);
                RemoveRecordFromRegistry();
                myErgonomicName.RemoveErgonomicNameListener(this);
                myFormatDef.RemoveFormatDefinitionUpdateListener(this);
                myTimeZoneOffset.RemoveTimeZoneOffsetListener(this);


                // Disposed only after this record has removed itself from their listener lists.
                myFormatDef.Dispose();
                myErgonomicName.Dispose();
                myTimeZoneOffset.Dispose();
            }
        }
        protected internal virtual void RemoveRecordFromRegistry()
        {
            mySession.RemoveActiveRecordFromRegistry(mySymbol);
        }
        /// <summary>
        /// Always the global list of every standard field, whether or not this record holds a value
        /// for it.
        /// </summary>
        public virtual ActiveField[] Fields
        {
            get
            {
                return StandardActiveFields.AllFields;
            }
        }
        /// <summary>
        /// Asks about the substitute when one is known; if GetSubstituteFieldFor returns null, the
        /// original field is asked about instead.
        /// </summary>
        public Boolean IsAdditionallyProvidedField(ActiveField field)
        {
            ActiveField substitueField = GetSubstituteFieldFor(field);
            if (substitueField != null)
                field = substitueField;
            return mySession.IsProvided(field);
        }

        /// <summary>
        /// Looks the symbol up and adds a new state on first use, so callers never get null.
        /// </summary>
        private GlobalSymbolTrackingState GlobalState
        {
            get
            {
                GlobalSymbolTrackingState state = globalActiveFieldFlags.ContainsKey(mySymbol) ? globalActiveFieldFlags[mySymbol] : null;
                if (state == null)
                {
                    state = new GlobalSymbolTrackingState();
                    globalActiveFieldFlags[mySymbol] = state;
                }
                return state;
            }
        }

        private void RefreshFlagsSoonIfNeeded()
        {
        }
        /// <summary>
        /// Called with a batch of changed fields. The batch is widened with requested fields whose
        /// substitute changed, dependent fields, book value per share, base-code format updates,
        /// and estimate and period fields; for an expired record, provider values are copied in
        /// first. The record then leaves status 1 if allowed, and it either notifies listeners or,
        /// while waiting for expired provider values, adds the batch to myTempFields.
        /// </summary>
        public virtual void OnFieldsChanged(ActiveRecord record, ActiveField[] aChangedFields)
        {
            HashSet<ActiveField> changedFields = new HashSet<ActiveField>(aChangedFields);
            HashSet<ActiveField> additionalFields = new HashSet<ActiveField>();
            // A change to a substitute field is reported under every field that was asked for and
            // resolved to it.
            if (myReverseFieldSubstitutions.Count > 0)
            {
                foreach (ActiveField field in changedFields)
                {
                    List<ActiveField> list = myReverseFieldSubstitutions.ContainsKey(field) ? myReverseFieldSubstitutions[field] : null;
                    if (list != null && list.Count > 0)
                        additionalFields.UnionWith(list);
                }
            }
            // ReadField computes EXPIRED from bit 0 of SYMBOL_STATUS instead of reading a stored
            // value.
            object value = ReadField(StandardActiveFields.EXPIRED);
            bool isExpired = value == null ? false : (bool)value;
            bool isExpiredProviderFields = false;
            foreach (ActiveField field in changedFields)
            {
                if (DependentDataProvider.HasDependentFields(field))
                    additionalFields.UnionWith(DependentDataProvider.GetDependentFieldsFor(field));
                // For an expired record, each changed field that is not itself an additionally
                // provided field but has a provider is reread from that provider. A non-null value
                // is stored (CATEGORY goes to CATEGORY_IF_EXPIRED), reported, and counts as
                // provider data having arrived.
                if (isExpired && !(field is StandardAdditionalyProvidedActiveField))
                {
                    if (mySession.IsProvided(field))
                    {
                        object providedValue = mySession.FindProviderFor(field).ReadField(mySymbol, field, this, true, true);
                        if (providedValue != null)
                        {
                            McActiveRecord.ExpiredUpdatedField updatedField = new McActiveRecord.ExpiredUpdatedField();
                            providedValue = CorrectValueForExpiredFutureSymbol(field, providedValue, updatedField);
                            myValues[updatedField.IsOk() ? updatedField.UpdatedField : field] = providedValue;
                            additionalFields.Add(field);
                            isExpiredProviderFields = true;
                        }
                    }
                }
            }
            // Book value per share is marked for recalculation only when both inputs are in the
            // same batch.
            if (myBookValueField != null && mySharesOutstandingField != null)
            {
                if (changedFields.Contains(myBookValueField) && changedFields.Contains(mySharesOutstandingField))
                {
                    isBookValuePerShareDirty = true;
                    changedFields.Add(StandardActiveFields.BOOK_VALUE_PER_SHARE);
                }
            }

            // FormatDefinitionInternal reads PRICE_DISPLAY_FORMAT and MINIMUM_INCREMENT from
            // myValues with the indexer, so both must already be stored when BASECODE changes.
            if (changedFields.Contains(StandardActiveFields.BASECODE))
            {
                // Need to use this to create the FormatDefinition always when basecode is changed
                FormatDef = FormatDefinitionInternal;
            }
            // For aggregate records, a change of McAggRecord's default field is also reported as a
            // LAST change; aggregate snapshot records always report DESCRIPTION.
            if (this is McAggRecord)
            {
                if (changedFields.Contains(McAggRecord.ourDefaultField))
                {
                    changedFields.Add(StandardActiveFields.LAST);
                }
            }
            if (this is McAggSnapshotRecord)
            {
                changedFields.Add(StandardActiveFields.DESCRIPTION);
            }
            // Each underlying estimate or per-share field that changed brings in the ratio field
            // computed from it.
            if (changedFields.Contains(DependentDataProvider.SalesPerShareTTMField))
                additionalFields.Add(StandardActiveFields.PRICE_TO_SALES);
            if (changedFields.Contains(DependentDataProvider.MeanEPSEstimateCQTRField))
                additionalFields.Add(StandardActiveFields.MEAN_EPS_EST_FWD_CQTR);
            if (changedFields.Contains(DependentDataProvider.MeanEPSEstimateNQTRField))
                additionalFields.Add(StandardActiveFields.MEAN_EPS_EST_FWD_NQTR);
            if (changedFields.Contains(DependentDataProvider.MeanEPSEstimateN2QTRField))
                additionalFields.Add(StandardActiveFields.MEAN_EPS_EST_FWD_N2QTR);
            if (changedFields.Contains(DependentDataProvider.MeanEPSEstimateCFYField))
                additionalFields.Add(StandardActiveFields.MEAN_EPS_EST_FWD_CFY);
            if (changedFields.Contains(DependentDataProvider.MeanEPSEstimateNFYField))
                additionalFields.Add(StandardActiveFields.MEAN_EPS_EST_FWD_NFY);
            if (changedFields.Contains(DependentDataProvider.MeanEPSEstimateN2FYField))
                additionalFields.Add(StandardActiveFields.MEAN_EPS_EST_FWD_N2FY);

            // A new month-, year- or quarter-end price changes both the absolute and the percent
            // change for that period.
            if (changedFields.Contains(DependentDataProvider.MonthEndPriceField))
            {
                additionalFields.Add(StandardActiveFields.MTD_CHANGE);
                additionalFields.Add(StandardActiveFields.MTD_PERCENT_CHANGE);
            }

            if (changedFields.Contains(DependentDataProvider.YearEndPriceField))
            {
                additionalFields.Add(StandardActiveFields.YTD_CHANGE);
                additionalFields.Add(StandardActiveFields.YTD_PERCENT_CHANGE);
            }

            if (changedFields.Contains(DependentDataProvider.QtrEndPriceField))
            {
                additionalFields.Add(StandardActiveFields.QTD_CHANGE);
                additionalFields.Add(StandardActiveFields.QTD_PERCENT_CHANGE);
            }

            if (additionalFields.Count > 0)
                changedFields.UnionWith(additionalFields);

            // While waiting, the batch is gathered so nothing is lost before release.
            if (myWaitForExpiredProviderFields)
                myTempFields.UnionWith(changedFields);

            // True when the record is not expired, or when it is expired and provider data arrived
            // in this call. Only then can a record in status 1 check the live-record limit, and
            // either unsubscribe with a "symbol limit reached" error or move to OK and report code
            // 2 to the monitor.
            if (isExpired & isExpiredProviderFields || !isExpired)
            {
                if (Status == 1)
                {
                    myWaitForExpiredProviderFields = false;
                    if (myRecordMonitor.IsAtLiveRecordLimit())
                    {
                        MessageQueuePoster.Post((Action<string, string>)OnQuotesError, mySymbolName, "symbol limit reached");
                        myAtLimitOrNotEntError = true;
                        Unsubscribe();
                        return;
                    }
                    SetOkStatusOnQuotesSnapshot();
                    myRecordMonitor.RecordStatusChanged(this, mySymbol, 2);
                }
            }
            // Listeners hear the batch unless the record is still waiting; when provider data
            // arrived, the whole gathered set is sent instead and then emptied.
            if (!myWaitForExpiredProviderFields || isExpiredProviderFields)
            {
                NotifyActiveRecordListeners((isExpiredProviderFields ? myTempFields : changedFields).ToArray());
                if (isExpiredProviderFields)
                    myTempFields.Clear();
            }
        }

        /// <summary>
        /// Out-style holder for CorrectValueForExpiredFutureSymbol; IsOk tells the caller to store
        /// the value under UpdatedField instead of the original field.
        /// </summary>
        private class ExpiredUpdatedField
        {
            public ActiveField UpdatedField { get; set; }
            public bool IsOk()
            {
                return UpdatedField != null;
            }
        }

        /// <summary>
        /// Only CATEGORY is touched: it is redirected to CATEGORY_IF_EXPIRED, and its value becomes
        /// 3 when the full symbol matches ourFutureOptionRegexPattern, otherwise it keeps its
        /// value. Any other field keeps its value and leaves UpdatedField null.
        /// </summary>
        private object CorrectValueForExpiredFutureSymbol(ActiveField field, object value, McActiveRecord.ExpiredUpdatedField updatedField)
        {
            if (field == StandardActiveFields.CATEGORY)
            {
                updatedField.UpdatedField = StandardActiveFields.CATEGORY_IF_EXPIRED;
                if (!string.IsNullOrEmpty(ourFutureOptionRegexPattern) && System.Text.RegularExpressions.Regex.IsMatch(mySymbol, ourFutureOptionRegexPattern))
                    return 3;
            }

            return value;
        }

        /// <summary>
        /// Setter-only property used like a method: assigning a changed-field set copies the shared
        /// 52-week high and low, where defined, into ACTUAL_52WK_HIGH and ACTUAL_52WK_LOW and adds
        /// those fields to the set.
        /// </summary>
        private HashSet<ActiveField> Actual52HighLow
        {
            set
            {
                GlobalSymbolTrackingState state = GlobalState;
                if (Price.IsDefined(state.high52))
                {
                    myValues[StandardActiveFields.ACTUAL_52WK_HIGH] = state.high52;
                    value.Add(StandardActiveFields.ACTUAL_52WK_HIGH);
                    ReadDoubleField(StandardActiveFields.RECENT);
                }
                if (Price.IsDefined(state.low52))
                {
                    myValues[StandardActiveFields.ACTUAL_52WK_LOW] = state.low52;
                    value.Add(StandardActiveFields.ACTUAL_52WK_LOW);
                    ReadDoubleField(StandardActiveFields.RECENT);
                }
            }
        }

        /// <summary>
        /// Runs only when 52-week flags are supported and the batch carries LAST, HIGH, LOW or a
        /// 52-week field. The feed's 52-week values are applied before HIGH, LOW and LAST, so an
        /// empty shared state is seeded first. The fields map is only used to test which fields
        /// arrived; the values are read back from myValues.
        /// </summary>
        private void UpdateGlobalFlags(Dictionary<ActiveField, object> fields, HashSet<ActiveField> changedFields)
        {
            if (fields == null || !doIsupport52wFlags)
                return;
            if (!fields.ContainsKey(StandardActiveFields.LAST) && !fields.ContainsKey(StandardActiveFields.HIGH) &&
                !fields.ContainsKey(StandardActiveFields.LOW) && !fields.ContainsKey(StandardActiveFields.FIFTYTWO_HIGH) &&
                !fields.ContainsKey(StandardActiveFields.FIFTYTWO_LOW))
                return;
            GlobalSymbolTrackingState state = GlobalState;
            Update52High(state, fields, StandardActiveFields.FIFTYTWO_HIGH, changedFields);
            Update52High(state, fields, StandardActiveFields.HIGH, changedFields);
            Update52High(state, fields, StandardActiveFields.LAST, changedFields);
            Update52Low(state, fields, StandardActiveFields.FIFTYTWO_LOW, changedFields);
            Update52Low(state, fields, StandardActiveFields.LOW, changedFields);
            Update52Low(state, fields, StandardActiveFields.LAST, changedFields);
        }

        /// <summary>
        /// Raises the shared high when the field's stored value beats it. Only FIFTYTWO_HIGH may
        /// seed an undefined high; HIGH and LAST return early until then. With a stored high of
        /// 100, a LAST of 101 makes the high 101, sets high52Flag and the time, writes
        /// ACTUAL_52WK_HIGH and reports it; a LAST of 99 changes nothing.
        /// </summary>
        private void Update52High(GlobalSymbolTrackingState globalState, Dictionary<ActiveField, object> fields, ActiveField field, HashSet<ActiveField> changedFields)
        {
            if (!(fields.ContainsKey(field) && (field == StandardActiveFields.FIFTYTWO_HIGH || Price.IsDefined(globalState.high52))))
                return;
            // Skip updating 52wH flag with "last" value if this is a Cleardown trade
            if (field == StandardActiveFields.LAST && (ReadIntField(StandardActiveFields.CONDITION_FLAG) & 1024) != 0)
                return;

            double value = ReadDoubleField(field);
            if (Price.IsDefined(value))
            {
                if (Price.IsDefined(globalState.high52) && value > globalState.high52)
                {
                    logger.info("52WH updated for " + mySymbol + " with " + field.Name + ", prev = " + globalState.high52 + ", new = " + value);
                    globalState.high52 = value;
                    globalState.high52Flag = true;
                    globalState.lstRiseFlagTime = DateTime.UtcNow;
                    myValues[StandardActiveFields.ACTUAL_52WK_HIGH] = value;
                    if (!changedFields.Contains(StandardActiveFields.ACTUAL_52WK_HIGH))
                    {
                        changedFields.Add(StandardActiveFields.ACTUAL_52WK_HIGH);
                        ReadDoubleField(StandardActiveFields.RECENT);
                    }
                }
                else if (!Price.IsDefined(globalState.high52))
                {
                    globalState.high52 = value;
                    myValues[StandardActiveFields.ACTUAL_52WK_HIGH] = value;
                    changedFields.Add(StandardActiveFields.ACTUAL_52WK_HIGH);
                    ReadDoubleField(StandardActiveFields.RECENT);
                }
            }
        }

        /// <summary>
        /// Mirror of Update52High for the low side: only FIFTYTWO_LOW may seed an undefined low,
        /// and a lower value raises low52Flag, so a stored low of 40 and a LOW of 39.5 make the low
        /// 39.5.
        /// </summary>
        private void Update52Low(GlobalSymbolTrackingState globalState, Dictionary<ActiveField, object> fields, ActiveField field, HashSet<ActiveField> changedFields)
        {
            if (!(fields.ContainsKey(field) && (field == StandardActiveFields.FIFTYTWO_LOW || Price.IsDefined(globalState.low52))))
                return;
            // Skip updating 52wL flag with "last" value if this is a Cleardown trade
            if (field == StandardActiveFields.LAST && (ReadIntField(StandardActiveFields.CONDITION_FLAG) & 1024) != 0)
                return;

            double value = ReadDoubleField(field);
            if (Price.IsDefined(value))
            {
                if (Price.IsDefined(globalState.low52) && value < globalState.low52)
                {
                    logger.info("52WL updated for " + mySymbol + " with " + field.Name + ", prev = " + globalState.low52 + ", new = " + value);
                    globalState.low52 = value;
                    globalState.low52Flag = true;
                    globalState.lstRiseFlagTime = DateTime.UtcNow;
                    myValues[StandardActiveFields.ACTUAL_52WK_LOW] = value;
                    if (!changedFields.Contains(StandardActiveFields.ACTUAL_52WK_LOW))
                    {
                        changedFields.Add(StandardActiveFields.ACTUAL_52WK_LOW);
                        ReadDoubleField(StandardActiveFields.RECENT);
                    }
                }
                else if (!Price.IsDefined(globalState.low52))
                {
                    globalState.low52 = value;
                    myValues[StandardActiveFields.ACTUAL_52WK_LOW] = value;
                    changedFields.Add(StandardActiveFields.ACTUAL_52WK_LOW);
                    ReadDoubleField(StandardActiveFields.RECENT);
                }
            }
        }

        /// <summary>
        /// Runs after each snapshot's values are stored. Each pending field for which
        /// FieldOverrideMapper now finds a substitute is mapped; every pending field is then
        /// dropped, so fields still without a substitute go through the full lookup in
        /// GetSubstituteFieldFor on their next read.
        /// </summary>
        private void CheckFieldSubstitutions()
        {
            object value = myValues.ContainsKey(StandardActiveFields.CATEGORY) ? myValues[StandardActiveFields.CATEGORY] : null;
            int category = value == null ? StandardActiveFields.CATEGORY_UNDEFINED : (int)value;
            string exchange = (string)myValues[StandardActiveFields.EXCHANGE];
            foreach (ActiveField field in myPendingSubstituteFields)
            {
                ActiveField result = FieldOverrideMapper.Instance.GetSubstituteFieldFor(field, category, exchange);
                if (result != null)
                    AddFieldMapping(field, result);
            }
            myPendingSubstituteFields.Clear();
        }

        /// <summary>
        /// Returns the field to read for a requested one, or null when the answer must wait. With
        /// substitutions disabled the field itself comes back; a cached mapping wins; a pending
        /// field before the first snapshot gives null; otherwise FieldOverrideMapper is asked with
        /// the current category and exchange. With no substitute, the field maps to itself once the
        /// exchange is known; while the exchange is unknown it is queued and null returned. So
        /// before any snapshot, reading a field with no override gives undefined even if myValues
        /// holds it.
        /// </summary>
        private ActiveField GetSubstituteFieldFor(ActiveField field)
        {
            if (!myUseFieldSubstitutions)
                return field;
            if (field == null)
            {
                return null;
            }
            ActiveField result = myFieldSubstitutions.ContainsKey(field) ? myFieldSubstitutions[field] : null;
            if (result != null)
                return result;
            if (myPendingSubstituteFields.Contains(field) && !myIsInitialized)
                return null;

            object value = myValues.ContainsKey(StandardActiveFields.CATEGORY) ? myValues[StandardActiveFields.CATEGORY] : null;
            int category = value == null ? StandardActiveFields.CATEGORY_UNDEFINED : (int)value;
            string exchange = myValues.ContainsKey(StandardActiveFields.EXCHANGE) ? myValues[StandardActiveFields.EXCHANGE] as string : null;

            result = FieldOverrideMapper.Instance.GetSubstituteFieldFor(field, category, exchange);
            if (result == null)
            {
                // The || binds looser than the &&: a missing exchange always defers, while an
                // undefined category defers only before the first snapshot.
                if (exchange == null || category == StandardActiveFields.CATEGORY_UNDEFINED && !myIsInitialized)
                {
                    myPendingSubstituteFields.Add(field);
                }
                else
                    result = field;
            }
            if (result != null)
                AddFieldMapping(field, result);
            return result;
        }

        /// <summary>
        /// Identity mappings are cached but kept out of the reverse map; a real substitution is
        /// appended to the reverse list of its substitute.
        /// </summary>
        private void AddFieldMapping(ActiveField field, ActiveField substituteField)
        {
            myFieldSubstitutions[field] = substituteField;
            if (field != substituteField)
            {
                List<ActiveField> list = myReverseFieldSubstitutions.ContainsKey(substituteField) ? myReverseFieldSubstitutions[substituteField] : null;
                if (list == null)
                {
                    list = new List<ActiveField>();
                    myReverseFieldSubstitutions[substituteField] = list;
                }
                list.Add(field);
            }
        }

        /// <summary>
        /// Resolves the substitute first, then answers REF_COUNT from the reference count, provider
        /// fields from their provider, and calculated fields after a possible recalculation. A
        /// stored double is truncated by the cast, so 12.9 reads as 12; any other stored type, or
        /// no value, gives Price.undefinedInt.
        /// </summary>
        public virtual int ReadIntField(ActiveField field)
        {
            field = GetSubstituteFieldFor(field);
            if (field == null)
                return Price.undefinedInt;

            if (field == StandardActiveFields.REF_COUNT)
                return myRefCount;
            if (field is StandardAdditionalyProvidedActiveField && mySession.IsProvided(field))
            {
                return mySession.FindProviderFor(field).ReadIntField(mySymbol, field, this, true, AmISnapshotRecord());
            }
            if (field is StandardCalculatedActiveField)
            {
                CheckAndCalculateField(field);
            }
            object val = myValues.ContainsKey(field) ? myValues[field] : null;
            if (val != null)
            {
                if ((val is double || val is int))
                {
                    if (val is double)
                        return (int)(double)val;
                    else
                        return (int)val;
                }
            }
            return Price.undefinedInt;
        }
        /// <summary>
        /// A stored Price gives its Value, and doubles and longs come back as doubles. An int comes
        /// back unless it equals Price.undefinedInt, in which case the result is Price.undefined,
        /// as it is for other types or a missing value.
        /// </summary>
        public virtual double ReadDoubleField(ActiveField field)
        {
            field = GetSubstituteFieldFor(field);
            if (field == null)
                return Price.undefined;

            if (field is StandardAdditionalyProvidedActiveField && mySession.IsProvided(field))
            {
                return mySession.FindProviderFor(field).ReadDoubleField(mySymbol, field, this, true, AmISnapshotRecord());
            }
            if (field is StandardCalculatedActiveField)
            {
                CheckAndCalculateField(field);
            }
            object val = myValues.ContainsKey(field) ? myValues[field] : null;
            if (val != null)
            {
                if (val is Price)
                {
                    return ((Price)val).Value;
                }
                else if (val is double)
                {
                    return (double)(double)val;
                }
                else if (val is int)
                {
                    int retval = (int)val;
                    if (retval != Price.undefinedInt) return retval;
                }
                else if (val is long)
                    return (long)val;
                else
                    return Price.undefined;
            }
            return Price.undefined;
        }
        /// <summary>
        /// After substitution, LAST_DATE is served from LAST_TIME, EXPIRED is computed as true only
        /// when SYMBOL_STATUS is an int with bit 0 set, and SYMBOL returns the full symbol. Other
        /// fields come from a provider, a recalculation or myValues, with null for fields never
        /// stored.
        /// </summary>
        public virtual Object ReadField(ActiveField field)
        {
            field = GetSubstituteFieldFor(field);
            if (field == null)
                return null;

            if (field == StandardActiveFields.LAST_DATE)
                field = StandardActiveFields.LAST_TIME;
            else if (field == StandardActiveFields.EXPIRED)
            {
                object symbolStatus = myValues.ContainsKey(StandardActiveFields.SYMBOL_STATUS) ? myValues[StandardActiveFields.SYMBOL_STATUS] : null;
                int status = symbolStatus != null && symbolStatus is int ? (int)symbolStatus : int.MinValue;
                return status != int.MinValue && (status & 1) != 0;
            }
            else if (field == StandardActiveFields.SYMBOL)
                return mySymbol;

            if (field is StandardAdditionalyProvidedActiveField && mySession.IsProvided(field))
            {
                return mySession.FindProviderFor(field).ReadField(mySymbol, field, this, true, AmISnapshotRecord());
            }
            if (field is StandardCalculatedActiveField)
            {
                CheckAndCalculateField(field);
            }
            if (!myValues.ContainsKey(field))
                return null;
            return myValues[field];
        }
        /// <summary>
        /// Only two pairs are tracked, the 52-week high with MAXIMUM_REACHED and the 52-week low
        /// with MINIMUM_REACHED; any other combination reports false. The flags are shared by all
        /// records of this symbol.
        /// </summary>
        public virtual Boolean HasGlobalFlag(ActiveField field, ActiveFieldFlag activeFieldFlag)
        {
            if (field == StandardActiveFields.FIFTYTWO_HIGH && activeFieldFlag == ActiveFieldFlag.MAXIMUM_REACHED)
                return GlobalState.high52Flag;
            else if (field == StandardActiveFields.FIFTYTWO_LOW && activeFieldFlag == ActiveFieldFlag.MINIMUM_REACHED)
                return GlobalState.low52Flag;
            return false;
        }
        /// <summary>
        /// Clears the shared flag, so every record of the symbol stops reporting it; other
        /// combinations are ignored.
        /// </summary>
        public virtual void ClearGlobalFlag(ActiveField field, ActiveFieldFlag activeFieldFlag)
        {
            if (field == StandardActiveFields.FIFTYTWO_HIGH && activeFieldFlag == ActiveFieldFlag.MAXIMUM_REACHED)
                GlobalState.high52Flag = false;
            else if (field == StandardActiveFields.FIFTYTWO_LOW && activeFieldFlag == ActiveFieldFlag.MINIMUM_REACHED)
                GlobalState.low52Flag = false;
        }
        public virtual void Clear52Flags()
        {
            ClearGlobalFlag(StandardActiveFields.FIFTYTWO_HIGH, ActiveFieldFlag.MAXIMUM_REACHED);
            ClearGlobalFlag(StandardActiveFields.FIFTYTWO_LOW, ActiveFieldFlag.MINIMUM_REACHED);
        }
        /// <summary>
        /// Unlike the Read methods, no substitution is applied here; the field is checked as given,
        /// with its provider or in myValues.
        /// </summary>
        public virtual Boolean HasValue(ActiveField field)
        {
            if (field is StandardAdditionalyProvidedActiveField && mySession.IsProvided(field))
            {
                return mySession.FindProviderFor(field).HasValue(mySymbol, field, this, AmISnapshotRecord());
            }
            return myValues.ContainsKey(field);
        }

        /// <summary>
        /// Only BOOK_VALUE_PER_SHARE and OPEN_INT_PERCENT_CHANGE are computed on demand, each
        /// guarded by its dirty flag; other calculated fields are read as stored.
        /// </summary>
        private void CheckAndCalculateField(ActiveField field)
        {
            if (field == StandardActiveFields.BOOK_VALUE_PER_SHARE)
            {
                if (isBookValuePerShareDirty)
                    CalcBookValuePerShare();
            }
            if (field == StandardActiveFields.OPEN_INT_PERCENT_CHANGE && myIsOpenIntPercentDirty)
            {
                double val = CalculateOpenIntPercentChange();
                myValues[StandardActiveFields.OPEN_INT_PERCENT_CHANGE] = val;
                myIsOpenIntPercentDirty = false;
            }
        }

        /// <summary>
        /// Returns a fraction, not a percent: open interest 2000 with a change of 50 gives 0.025.
        /// Open interest of 0, or an undefined input, gives Price.undefined.
        /// </summary>
        private double CalculateOpenIntPercentChange()
        {
            int oi = ReadIntField(StandardActiveFields.OPEN_INT);
            int oichg = ReadIntField(OPEN_INT_CHANGE);
            double val = Price.undefined;
            if (Price.IsDefined(oi) && oi != 0 && Price.IsDefined(oichg))
            {
                val = (double)oichg / (double)oi;
            }
            return val;
        }

        /// <summary>
        /// Nulls and duplicates are ignored; NotifyActiveRecordListeners calls listeners in the
        /// order they were added.
        /// </summary>
        public virtual void AddActiveRecordListener(ActiveRecordListener listener)
        {
            if (listener != null && !myListeners.Contains(listener))
            {
                myListeners.Add(listener);
            }
        }
        public virtual void RemoveActiveRecordListener(ActiveRecordListener listener)
        {
            if (listener != null && myListeners.Contains(listener))
            {
                myListeners.Remove(listener);
            }
        }
        /// <summary>
        /// A new status listener is told the current status at once through OnConnectedToSource.
        /// </summary>
        public virtual void AddStatusListener(StatusListener statusListener)
        {
            if (statusListener != null && !myStatusListeners.Contains(statusListener))
            {
                myStatusListeners.Add(statusListener);
                statusListener.OnConnectedToSource(this, myStatus);
            }
        }
        /// <summary>
        /// The removed listener gets OnDisconnectedFromSource with the current status.
        /// </summary>
        public virtual void RemoveStatusListener(StatusListener statusListener)
        {
            if (statusListener != null && myStatusListeners.Contains(statusListener))
            {
                myStatusListeners.Remove(statusListener);
                statusListener.OnDisconnectedFromSource(this, myStatus);
            }
        }
        public virtual String ShortName
        {
            get
            {
                return myErgonomicName.ShortName;
            }
        }
        public virtual String LongName
        {
            get
            {
                return myErgonomicName.LongName;
            }
        }
        /// <summary>
        /// Unlike the format and time-zone lists, a new ergonomic-name listener is called at once
        /// with this record.
        /// </summary>
        public virtual void AddErgonomicNameListener(ErgonomicNameListener listener)
        {
            if (listener != null && !myErgonomicNameListeners.Contains(listener))
            {
                myErgonomicNameListeners.Add(listener);
                listener.OnErgonomicNameChanged(this);
            }
        }
        public virtual void RemoveErgonomicNameListener(ErgonomicNameListener listener)
        {
            if (listener != null && myErgonomicNameListeners.Contains(listener))
            {
                myErgonomicNameListeners.Remove(listener);
            }
        }
        /// <summary>
        /// Relays a change from the record's own name helper to outside listeners, passing this
        /// record as the source; the array copy lets listeners add or remove themselves during the
        /// callback.
        /// </summary>
        public virtual void OnErgonomicNameChanged(ErgonomicName ergonomicName)
        {
            ErgonomicNameListener[] ergonomicNameListeners = myErgonomicNameListeners.ToArray<ErgonomicNameListener>();
            foreach (ErgonomicNameListener listener in ergonomicNameListeners)
            {
                listener.OnErgonomicNameChanged(this);
            }
        }
        public virtual FormatDefinition FormatDefinition
        {
            get
            {
                return myFormatDef.FormatDefinition;
            }
        }
        /// <summary>
        /// No immediate callback is made on add; listeners hear only later changes.
        /// </summary>
        public virtual void AddFormatDefinitionUpdateListener(FormatDefinitionUpdateListener listener)
        {
            if (listener != null && !myFormatDefListeners.Contains(listener))
            {
                myFormatDefListeners.Add(listener);
            }
        }
        public virtual void RemoveFormatDefinitionUpdateListener(FormatDefinitionUpdateListener listener)
        {
            if (listener != null && myFormatDefListeners.Contains(listener))
            {
                myFormatDefListeners.Remove(listener);
            }
        }
        /// <summary>
        /// Relays a format change from myFormatDef with this record as the source, using a copy of
        /// the list like the other relays.
        /// </summary>
        public virtual void OnNewFormatDefinitionReceived(LiveFormatDef formatDef)
        {
            FormatDefinitionUpdateListener[] formatDefListeners = myFormatDefListeners.ToArray<FormatDefinitionUpdateListener>();
            foreach (FormatDefinitionUpdateListener listener in formatDefListeners)
            {
                listener.OnNewFormatDefinitionReceived(this);
            }
        }
        /// <summary>
        /// Reflects the helper, which holds the local offset until a snapshot brings
        /// EXCHANGE_GMT_OFFSET.
        /// </summary>
        public virtual int OffsetFromUTCInMinutes
        {
            get
            {
                return myTimeZoneOffset.OffsetFromUTCInMinutes;
            }
        }
        public virtual void AddTimeZoneOffsetListener(TimeZoneOffsetListener listener)
        {
            if (listener != null && !myTimeZoneOffsetListeners.Contains(listener))
            {
                myTimeZoneOffsetListeners.Add(listener);
            }
        }
        public virtual void RemoveTimeZoneOffsetListener(TimeZoneOffsetListener listener)
        {
            if (listener != null && myTimeZoneOffsetListeners.Contains(listener))
            {
                myTimeZoneOffsetListeners.Remove(listener);
            }
        }
        /// <summary>
        /// Same relay pattern as the name and format relays.
        /// </summary>
        public virtual void OnTimeZoneOffsetChanged(TimeZoneOffset timeZoneOffset)
        {
            TimeZoneOffsetListener[] tzoListeners = myTimeZoneOffsetListeners.ToArray<TimeZoneOffsetListener>();
            foreach (TimeZoneOffsetListener listener in tzoListeners)
            {
                listener.OnTimeZoneOffsetChanged(this);
            }
        }
        /// <summary>
        /// Pushes a new definition into myFormatDef; any change myFormatDef announces reaches
        /// outside listeners through OnNewFormatDefinitionReceived, for which this record
        /// registered in InitRecord.
        /// </summary>
        private FormatDefinition FormatDef
        {
            set
            {
                myFormatDef.FormatDef = value;
            }
        }
        private void SetErgonomicName(string s1, string s2)
        {
            myErgonomicName.SetAndNotifyListeners(s1, s2);
        }
        private int TimeZoneOffset
        {
            set
            {
                myTimeZoneOffset.Offset = value;
            }
        }

        /// <summary>
        /// Maps a display-format code and minimum increment to a FormatDefinition. Codes 21 to 29
        /// use n decimals with the increment scaled by 10 to the n; codes 1 to 10 pass the
        /// increment, or eight times it for 10, with hackCount added; some codes hand over to the
        /// base-code table or to another code. Code 22 with increment 0.25 passes (int)(0.25 × 100)
        /// = 25.
        /// </summary>
        private FormatDefinition CreateFormatDefinitionForFormatDesc(int formatDesc, double minInc)
        {
            // The base code is read through ReadField first and, if that gives null, straight from
            // myValues; only code 33 looks at it here.
            string basecode = (string)ReadField(StandardActiveFields.BASECODE);
            if (basecode == null)
                basecode = (String)myValues[StandardActiveFields.BASECODE];
            int hackCount = 0;
            // hackCount becomes 1 when the upper-cased full symbol ends with "-" and one of
            // hackableExchanges, and stays 0 otherwise.
            for (int x = 0; x < hackableExchanges.Length; x++)
            {
                if (mySymbol.ToUpper().EndsWith("-" + hackableExchanges[x]))
                {
                    hackCount = 1;
                    break;
                }
            }

            // Codes 0 and 20 take hackCount directly as their second argument and ignore the
            // increment.
            if ((formatDesc == 0) || (formatDesc == 20))
            {
                return new FormatDefinition(0, hackCount, 1, 1);
            }
            else if (formatDesc == 21)
            {
                return new FormatDefinition(1, 1, 1, 1, (int)(minInc * 10));
            }
            else if (formatDesc == 22)
            {
                return new FormatDefinition(2, 2, 1, 1, (int)(minInc * 100));
            }
            else if (formatDesc == 23)
            {
                return new FormatDefinition(3, 3, 1, 1, (int)(minInc * 1000));
            }
            else if (formatDesc == 24)
            {
                return new FormatDefinition(4, 4, 1, 1, (int)(minInc * 10000));
            }
            else if (formatDesc == 25)
            {
                return new FormatDefinition(5, 5, 1, 1, (int)(minInc * 100000));
            }
            else if (formatDesc == 26)
            {
                return new FormatDefinition(6, 6, 1, 1, (int)(minInc * 1000000));
            }
            else if (formatDesc == 27)
            {
                return new FormatDefinition(7, 7, 1, 1, (int)(minInc * 10000000));
            }
            else if (formatDesc == 28)
            {
                return new FormatDefinition(8, 8, 1, 1, (int)(minInc * 100000000));
            }
            else if (formatDesc == 29)
            {
                return new FormatDefinition(9, 9, 1, 1, (int)(minInc * 1000000000));
            }
            else if (formatDesc == 1)
            {
                // Codes 1 to 3 use 4 for the third argument unless hackCount is set, when it is
                // the code plus 1: code 2 on "ABC-CME" passes 3, on "ABC-XYZ" it passes 4.
                return new FormatDefinition(true, 1, (hackCount > 0) ? 1 + hackCount : 4, 1, 1, (int)minInc);
            }
            else if (formatDesc == 2)
            {
                return new FormatDefinition(true, 2, (hackCount > 0) ? 2 + hackCount : 4, 1, 1, (int)minInc);
            }
            else if (formatDesc == 3)
            {
                return new FormatDefinition(true, 3, (hackCount > 0) ? 3 + hackCount : 4, 1, 1, (int)minInc);
            }
            else if (formatDesc == 4)
            {
                return new FormatDefinition(4, 4 + hackCount, 1, 1, (int)minInc);
            }
            else if (formatDesc == 5)
            {
                return new FormatDefinition(5, 5 + hackCount, 1, 1, (int)minInc);
            }
            else if (formatDesc == 6)
            {
                return new FormatDefinition(6, 6 + hackCount, 1, 1, (int)minInc);
            }
            else if (formatDesc == 7)
            {
                return new FormatDefinition(7, 7 + hackCount, 1, 1, (int)minInc);
            }
            else if (formatDesc == 8)
            {
                return new FormatDefinition(8, 8 + hackCount, 1, 1, (int)minInc);
            }
            else if (formatDesc == 9)
            {
                return new FormatDefinition(9, 9 + hackCount, 1, 1, (int)minInc);
            }
            else if (formatDesc == 10)
            {
                // Code 10 passes eight times the increment, so 0.5 becomes 4.
                return new FormatDefinition(1, 1 + hackCount, 8, 1, (int)(minInc * 8));
            }
            else if (formatDesc == 11)
            {
                return CreateFormatDefinitionForBaseCode(formatDesc);
            }
            else if (formatDesc == 33)
            {
                // Code 33 switches on the first base-code character: 'S', 'q', 'U' and 'V' build
                // fixed layouts, 'R' uses the base-code table, which gives 'R' with code 33 its
                // own entry, and any other character falls back to code 11, which also ends in the
                // base-code table.
                if (basecode[0] == 'S')
                {
                    return new FormatDefinition(1, 1 + hackCount, 32, 10, (int)(minInc * 320));
                }
                else if (basecode[0] == 'q' || basecode[0] == 'U')
                {
                    return new FormatDefinition(1, 1, 1 + hackCount, 32, 10, (int)(minInc * 128));
                }
                else if (basecode[0] == 'V')
                {
                    return new FormatDefinition(1, 1 + hackCount, 64, 10, (int)(minInc * 640));
                }
                else if (basecode[0] == 'R')
                {
                    return CreateFormatDefinitionForBaseCode(formatDesc);
                }
                else
                {
                    return CreateFormatDefinitionForFormatDesc(11, minInc);
                }
            }
            else if (formatDesc == 30 || formatDesc == 35)
            {
                return CreateFormatDefinitionForBaseCode(formatDesc);
            }
            else if (formatDesc == 34)
            {
                return CreateFormatDefinitionForBaseCode(formatDesc);
            }
            else if (formatDesc == 14)
            {
                return new FormatDefinition(3, 3 + hackCount, 1, 1, (int)(minInc * 1000));
            }
            else if (formatDesc == 13)
            {
                // Code 13 is built by recursing with code 14, so both give the same definition.
                return CreateFormatDefinitionForFormatDesc(14, minInc);
            }
            else if (formatDesc == 12)
            {
                return CreateFormatDefinitionForBaseCode(formatDesc);
            }
            else if (formatDesc == 31)
            {
                return new FormatDefinition(3, 3 + hackCount, 1, 1, (int)(minInc * 1000));
            }
            else if (formatDesc == 32)
            {
                // Code 32 alone passes punctuation pairs, pairing '0' with "" and '4' with "+".
                char[] punctuationChars = { '0', '4' };
                string[] punctuationStrings = { "", "+" };
                return new FormatDefinition(1, 1 + hackCount, 32, 8, (int)(minInc * 256), " ", "", punctuationChars, punctuationStrings);
            }
            else
            {
                // Any unlisted code is built the same way as code 2.
                return new FormatDefinition(true, 2, (hackCount > 0) ? 2 + hackCount : 4, 1, 1, (int)minInc);
            }
        }
        /// <summary>
        /// Chooses a definition from the first character of BASECODE alone, treating most letters
        /// the same in either case; a null or empty base code, or a character that is not listed,
        /// gives the decimal default. The code argument only matters for 'w' to 'z', which give the
        /// plain layout under code 34, and for 'R', which gives -320 under code 33.
        /// </summary>
        private FormatDefinition CreateFormatDefinitionForBaseCode(int formatDesc)
        {
            string basecode = (string)ReadField(StandardActiveFields.BASECODE);
            if (string.IsNullOrEmpty(basecode))
            {
                return new FormatDefinition(2, 1, 1);
            }
            // Case matters only where listed: 'r' always gives 256, and 'W' to 'Z' ignore the
            // code, unlike lower-case 'w' to 'z'.
            switch (basecode[0])
            {
                //Big, Major, and Minor Fractional Values
                case 'A':
                case 'B':
                case 'C':
                case 'D':
                case 'E':
                case 'a':
                case 'b':
                case 'c':
                case 'd':
                case 'e':
                    return new FormatDefinition(0, 1, 1);
                case 'I':
                case 'i':
                    return new MyFormatDefinition(1);
                case 'M':
                case 'm':
                    return new MyFormatDefinition(2);
                case 'N':
                case 'n':
                    return new MyFormatDefinition(3);
                case 'O':
                case 'o':
                    return new MyFormatDefinition(4);
                case 'P':
                case 'p':
                    return new MyFormatDefinition(5);
                case 'w':
                    if (formatDesc == 34) return new FormatDefinition(0, 1, 1);
                    else return new MyFormatDefinition(6);
                case 'x':
                    if (formatDesc == 34) return new FormatDefinition(0, 1, 1);
                    else return new MyFormatDefinition(7);
                case 'y':
                    if (formatDesc == 34) return new FormatDefinition(0, 1, 1);
                    else return new MyFormatDefinition(8);
                case 'z':
                    if (formatDesc == 34) return new FormatDefinition(0, 1, 1);
                    else return new MyFormatDefinition(9);
                case 'W':
                case 'X':
                case 'Y':
                case 'Z':
                    return new FormatDefinition(0, 1, 1);

                // True fractions beginning with other than zero
                case 'F':
                case 'f':
                    return new FormatDefinition(0, 2, 1);
                case 'G':
                case 'g':
                    return new FormatDefinition(0, 4, 1);
                case 'H':
                case 'h':
                    return new FormatDefinition(0, 8, 1);
                case 'J':
                case 'j':
                    return new FormatDefinition(0, 16, 1);
                case 'K':
                case 'k':
                    return new FormatDefinition(0, 32, 1);
                case 'L':
                case 'l':
                    return new FormatDefinition(0, 64, 1);
                case 'Q':
                case 'q':
                    return new FormatDefinition(0, 128, 1);
                case 'r':
                    return new FormatDefinition(0, 256, 1);
                case 'R':
                    if (formatDesc == 33) return new FormatDefinition(0, -320, 1);
                    else return new FormatDefinition(0, 256, 1);


                //Decimal Values
                default:
                    return new FormatDefinition(2, 1, 1);
            }
        }

        /// <summary>
        /// Both values are read with the dictionary indexer and cast, so PRICE_DISPLAY_FORMAT must
        /// be stored as an int and MINIMUM_INCREMENT as a double before this runs; a missing key
        /// throws KeyNotFoundException.
        /// </summary>
        private FormatDefinition FormatDefinitionInternal
        {
            get
            {
                int desc = (int)myValues[StandardActiveFields.PRICE_DISPLAY_FORMAT];
                double minInc = (double)myValues[StandardActiveFields.MINIMUM_INCREMENT];
                return CreateFormatDefinitionForFormatDesc(desc, minInc);
            }
        }
        public virtual int Status
        {
            get
            {
                return myStatus;
            }
        }
        public virtual StatusDescription StatusDescription
        {
            get
            {
                return myStatusDescription;
            }
        }

        /// <summary>
        /// Each reconnect resends the subscription, which also re-registers with RetryManager.
        /// </summary>
        public override void OnConnected()
        {
            SendSubscribeQuery();
        }
        /// <summary>
        /// Status 3 is set and status listeners told before the monitor receives code 5.
        /// </summary>
        public override void OnDisconnected()
        {
            SetState(3, "Disconnected");
            myRecordMonitor.RecordStatusChanged(this, mySymbol, 5);
        }
        /// <summary>
        /// Divides book value by shares outstanding when both are defined and shares are not 0, so
        /// 5,000,000 over 1,000,000 gives 5; otherwise stores Price.undefined. The dirty flag is
        /// cleared in every case, so later reads reuse the stored result.
        /// </summary>
        private void CalcBookValuePerShare()
        {
            if (myBookValueField != null && mySharesOutstandingField != null)
            {
                double bookVal = ReadDoubleField(myBookValueField);
                double sharedOutstanding = ReadDoubleField(mySharesOutstandingField);
                if (Price.IsDefined(bookVal) && Price.IsDefined(sharedOutstanding) && sharedOutstanding != 0)
                {
                    myValues[StandardActiveFields.BOOK_VALUE_PER_SHARE] = (bookVal / sharedOutstanding);
                }
                else
                {
                    myValues[StandardActiveFields.BOOK_VALUE_PER_SHARE] = Price.undefined;
                }
            }
            isBookValuePerShareDirty = false;
        }

        /// <summary>
        /// Undefined counts count as 0 once any of the three is defined: 3, undefined and 4 give 7;
        /// only all three undefined give Price.undefinedInt.
        /// </summary>
        private void CalcBlockTradeTotalCount()
        {
            int count1 = ReadIntField(StandardActiveFields.BLOCK_TRADE_COUNT1);
            int count2 = ReadIntField(StandardActiveFields.BLOCK_TRADE_COUNT2);
            int count3 = ReadIntField(StandardActiveFields.BLOCK_TRADE_COUNT3);
            if (Price.IsDefined(count1) || Price.IsDefined(count2) || Price.IsDefined(count3))
            {
                int count = (Price.IsDefined(count1) ? count1 : 0) + (Price.IsDefined(count2) ? count2 : 0) +
                    (Price.IsDefined(count3) ? count3 : 0);
                myValues[StandardActiveFields.BLOCK_TRADE_TOTAL_COUNT] = count;
            }
            else
                myValues[StandardActiveFields.BLOCK_TRADE_TOTAL_COUNT] = Price.undefinedInt;
        }

        /// <summary>
        /// Same rule as the count total: 100, undefined and 50 give 150, and Price.undefined only
        /// when all three are undefined.
        /// </summary>
        private void CalcBlockTradeTotalVolume()
        {
            double volume1 = ReadDoubleField(StandardActiveFields.BLOCK_TRADE_VOLUME1);
            double volume2 = ReadDoubleField(StandardActiveFields.BLOCK_TRADE_VOLUME2);
            double volume3 = ReadDoubleField(StandardActiveFields.BLOCK_TRADE_VOLUME3);
            if (Price.IsDefined(volume1) || Price.IsDefined(volume2) || Price.IsDefined(volume3))
            {
                double volume = (Price.IsDefined(volume1) ? volume1 : 0) + (Price.IsDefined(volume2) ? volume2 : 0) +
                    (Price.IsDefined(volume3) ? volume3 : 0);
                myValues[StandardActiveFields.BLOCK_TRADE_TOTAL_VOLUME] = volume;
            }
            else
                myValues[StandardActiveFields.BLOCK_TRADE_TOTAL_VOLUME] = Price.undefined;
        }

        /// <summary>
        /// Picks the price shown as last-or-settle: during a cleardown the prior settle; when
        /// adjustedBits is set the new settle or, when that is undefined, LAST; otherwise LAST. The
        /// result is always stored as a Price and always reported as changed, even when undefined.
        /// </summary>
        private void CalcLastOrSettle(HashSet<ActiveField> changedFields, bool isCleardown, bool isSettle)
        {
            double value;
            if (isCleardown)
            {
                value = ReadDoubleField(StandardActiveFields.PREV_SETTLE);
            }
            else if (isSettle)
            {
                value = ReadDoubleField(StandardActiveFields.NEW_SETTLE);
                if (Price.IsUndefined(value))
                {
                    value = ReadDoubleField(StandardActiveFields.LAST);
                }
            }
            else
            {
                value = (double)new Price(ReadDoubleField(StandardActiveFields.LAST));
            }
            if (Price.IsDefined(value))
            {
                myValues[StandardActiveFields.LAST_OR_SETTLE] = new Price(value);
            }
            else
            {
                myValues[StandardActiveFields.LAST_OR_SETTLE] = new Price(Price.undefined);
            }
            changedFields.Add(StandardActiveFields.LAST_OR_SETTLE);
        }

        /// <summary>
        /// New settle minus old settle, so 101.5 and 100 give 1.5, stored as a Price and always
        /// reported.
        /// </summary>
        private void CalcSettleChange(HashSet<ActiveField> changedFields)
        {
            double value = ReadDoubleField(StandardActiveFields.NEW_SETTLE) - ReadDoubleField(StandardActiveFields.OLD_SETTLE);
            myValues[StandardActiveFields.SCHG] = new Price(value);
            changedFields.Add(StandardActiveFields.SCHG);
        }

        /// <summary>
        /// Takes LAST, or NEW_SETTLE when LAST is NaN, or PREV_SETTLE when that is NaN too. RECENT
        /// is rewritten and reported only when the value differs from the stored one, but the value
        /// is returned in every case for the market fallback.
        /// </summary>
        private double CalcRecent(HashSet<ActiveField> changedFields)
        {
            double calcRecentValue;
            double lst = ReadDoubleField(StandardActiveFields.LAST);
            if (double.IsNaN(lst))
            {
                double nset = ReadDoubleField(StandardActiveFields.NEW_SETTLE);
                calcRecentValue = double.IsNaN(nset) ? ReadDoubleField(StandardActiveFields.PREV_SETTLE) : nset;
            }
            else
            {
                calcRecentValue = lst;
            }
            double value = calcRecentValue;
            if (ReadDoubleField(StandardActiveFields.RECENT).CompareTo(value) != 0)
            {
                myValues[StandardActiveFields.RECENT] = new Price(value);
                changedFields.Add(StandardActiveFields.RECENT);
            }
            return value;
        }

        /// <summary>
        /// Like CalcRecent but starting from COMBINED_PRICE, with the same settle fallbacks;
        /// RECENT_PLUS_BLOCK is written and reported only when the value differs. Returns without
        /// work when Init found no combined-price field.
        /// </summary>
        private void CalcRecentPlusBlock(HashSet<ActiveField> changedFields)
        {
            if (COMBINED_PRICE == null) return;
            double calculatedRecentValue = double.NaN;
            double nset = double.NaN;
            double comboPriceValue = ReadDoubleField(COMBINED_PRICE);
            if (Price.IsUndefined(comboPriceValue))
            {
                nset = ReadDoubleField(StandardActiveFields.NEW_SETTLE);
                calculatedRecentValue = Price.IsUndefined(nset) ? ReadDoubleField(StandardActiveFields.PREV_SETTLE) : nset;
            }
            else
            {
                calculatedRecentValue = (double)new Price(comboPriceValue);
            }

            double value = calculatedRecentValue;

            if (ReadDoubleField(StandardActiveFields.RECENT_PLUS_BLOCK) != value)
            {
                myValues[StandardActiveFields.RECENT_PLUS_BLOCK] = new Price(value);
                changedFields.Add(StandardActiveFields.RECENT_PLUS_BLOCK);
            }
        }

        /// <summary>
        /// Net change is LAST minus PREV_SETTLE, and the percent change is that difference over the
        /// absolute prior settle, as a fraction: 105 against 100 gives 5 and 0.05, and -3 against
        /// -4 gives 1 and 0.25. Both are stored and reported, and the net change is kept in
        /// myCurrentNetChange.
        /// </summary>
        private void CalcChange(HashSet<ActiveField> changedFields)
        {
            double value = ReadDoubleField(StandardActiveFields.LAST) - ReadDoubleField(StandardActiveFields.PREV_SETTLE);
            myValues[StandardActiveFields.NET_CHANGE] = new Price(value);
            changedFields.Add(StandardActiveFields.NET_CHANGE);

            double percentValue = (value / Math.Abs(ReadDoubleField(StandardActiveFields.PREV_SETTLE)));
            myValues[StandardActiveFields.PERCENT_CHANGE] = percentValue;
            changedFields.Add(StandardActiveFields.PERCENT_CHANGE);
            myCurrentNetChange = value;
        }

        /// <summary>
        /// FORMT minus LAST, and that difference over LAST as a fraction: 102 against 100 gives 2
        /// and 0.02.
        /// </summary>
        private void CalcFormTChange(HashSet<ActiveField> changedFields)
        {
            double value = ReadDoubleField(StandardActiveFields.FORMT) - ReadDoubleField(StandardActiveFields.LAST);
            myValues[StandardActiveFields.FORMT_NET_CHANGE] = new Price(value);
            changedFields.Add(StandardActiveFields.FORMT_NET_CHANGE);
            try
            {
                double percentValue = (value / ReadDoubleField(StandardActiveFields.LAST));
                myValues[StandardActiveFields.FORMT_PERCENT_CHANGE] = percentValue;
                changedFields.Add(StandardActiveFields.FORMT_PERCENT_CHANGE);
            }
            catch (Exception) { };
        }

        /// <summary>
        /// ICE_THEO minus PREV_SETTLE, and that over the prior settle, so 98 against 100 gives -2
        /// and -0.02; skipped when Init did not find the ICE field.
        /// </summary>
        private void CalcTheoChange(HashSet<ActiveField> changedFields)
        {
            if (ICE_THEO == null)
                return;

            double value = ReadDoubleField(ICE_THEO) - ReadDoubleField(StandardActiveFields.PREV_SETTLE);
            myValues[StandardActiveFields.ICE_THEO_CHANGE] = new Price(value);
            changedFields.Add(StandardActiveFields.ICE_THEO_CHANGE);
            try
            {
                double percentValue = (value / ReadDoubleField(StandardActiveFields.PREV_SETTLE));
                myValues[StandardActiveFields.ICE_THEO_PERCENT_CHANGE] = percentValue;
                changedFields.Add(StandardActiveFields.ICE_THEO_PERCENT_CHANGE);
            }
            catch (Exception) { };
        }

        /// <summary>
        /// Whole days from today's UTC date to EXPIRATION, truncated: an expiration 10 days and 6
        /// hours ahead gives 10. A past date or an unbound expiration stores
        /// FieldValueMap.INT_UNBOUND.
        /// </summary>
        private void CalcEquityOptionsDTE()
        {
            DateTime expiration = (DateTime)ReadField(StandardActiveFields.EXPIRATION);
            int val = FieldValueMap.INT_UNBOUND;

            if (!FieldValueMap.IsUnbound(expiration) && expiration.Hour >= 0)
            {
                val = (int)(expiration - DateTime.UtcNow.Date).TotalDays;
                if (val < 0) val = FieldValueMap.INT_UNBOUND;
            }

            myValues[StandardActiveFields.DTE] = val;
        }

        /// <summary>
        /// Picks one letter by priority: "F" when futures indicators are on and bit 5 of status3 is
        /// set; then, only with stock indicators on, "X" for the active bit, "H" for the holiday
        /// bit and "R" for the rule-144 bit; otherwise empty. With both the active and rule-144
        /// bits set, the result is "X".
        /// </summary>
        private string CalcActivityIndicator(int status2, int status3, int status4, int statusM)
        {
            bool futures = (status3 & 1 << 5) != 0;
            bool active = (status2 & 1) != 0;
            bool rule144 = (status4 & 1 << 3) != 0;
            bool holidays = (statusM & 1 << 30) != 0;
            if (myCalcFuturesIndicators & futures)
                return "F";
            if (!myCalcStockIndicators)
                return "";
            if (active)
                return "X";
            if (holidays)
                return "H";
            if (rule144)
                return "R";
            return "";
        }

        /// <summary>
        /// Names the combination of the amex, nasdaq and nyse bits with one letter: all three give
        /// "K", and a single bit gives "D", "E" or "Q" respectively; amex and nyse without nasdaq
        /// give "G". Returns empty unless stock indicators are on.
        /// </summary>
        private string CalcFinancialIndicator(int status4, int status6)
        {
            if (!myCalcStockIndicators)
                return "";

            bool amex = (status4 & 1 << 1) != 0;
            bool nasdaq = (status6 & 1 << 2) != 0;
            bool nyse = (status4 & 1) != 0;

            if (amex & nasdaq & nyse)
                return "K";
            if (nasdaq & nyse)
                return "J";
            if (amex & nasdaq)
                return "H";
            if (amex & nyse)
                return "G";
            if (amex)
                return "D";
            if (nasdaq)
                return "E";
            if (nyse)
                return "Q";
            return "";
        }

        /// <summary>
        /// The first parameter is the incoming value map and the second the changed-field set being
        /// built. LAST_WITH_CHANGE and BID_ASK are only reported; BID_SIZE_ASK_SIZE is rebuilt as
        /// bid size, "x", ask size, so sizes 5 and 7 give "5x7", a side equal to int.MinValue is
        /// left blank as in "5x", and both blank give "".
        /// </summary>
        private void CalcComboFields(Dictionary<ActiveField, object> changedFields, HashSet<ActiveField> fields)
        {
            // last with change
            bool hasLast = changedFields.ContainsKey(StandardActiveFields.LAST);
            bool hasNetChange = changedFields.ContainsKey(StandardActiveFields.NET_CHANGE);
            if (hasLast || hasNetChange)
                fields.Add(StandardActiveFields.LAST_WITH_CHANGE);

            // bidsize x asksize
            bool hasBidVolume = changedFields.ContainsKey(StandardActiveFields.BID_VOLUME);
            bool hasAskVolume = changedFields.ContainsKey(StandardActiveFields.ASK_VOLUME);
            if (hasBidVolume || hasAskVolume)
            {
                int bidVolume = ReadIntField(StandardActiveFields.BID_VOLUME);
                int askVolume = ReadIntField(StandardActiveFields.ASK_VOLUME);
                string bidSizeAskSize = (bidVolume != int.MinValue || askVolume != int.MinValue ?
                    (bidVolume != int.MinValue ? bidVolume.ToString() : "") + "x" + (askVolume != int.MinValue ? askVolume.ToString() : "") : "");
                myValues[StandardActiveFields.BID_SIZE_ASK_SIZE] = new RString(bidSizeAskSize);
                fields.Add(StandardActiveFields.BID_SIZE_ASK_SIZE);
            }

            // bid / ask
            bool hasBid = changedFields.ContainsKey(StandardActiveFields.BID);
            bool hasAsk = changedFields.ContainsKey(StandardActiveFields.ASK);
            if (hasBid || hasAsk)
                fields.Add(StandardActiveFields.BID_ASK);
        }
        /// <summary>
        /// Virtual so subclasses can choose the status a processed snapshot sets.
        /// </summary>
        protected internal virtual void SetOkStatusOnQuotesSnapshot()
        {
            SetState(0, "OK");
        }
        /// <summary>
        /// Virtual filter; OnQuotesSnapshot ignores a matching snapshot when it returns false.
        /// </summary>
        protected internal virtual bool ShouldIProcessThisSnapshot()
        {
            return true;
        }
        /// <summary>
        /// Compares with the stripped name, case-sensitively.
        /// </summary>
        protected internal virtual bool isMySymbol(string symbol)
        {
            return symbol.Equals(mySymbolName);
        }
        /// <summary>
        /// Processes a full snapshot for this record's name. It applies category remaps and
        /// condition bits to the incoming map, copies values into myValues (with provider values
        /// for expired records), and recomputes the derived fields in a fixed order. It then
        /// updates 52-week state, substitutions and rollover, sets the status, and notifies or,
        /// while waiting for provider values, gathers the changes. The finally block marks the
        /// record initialized and may report code 2 to the monitor.
        /// </summary>
        public override void OnQuotesSnapshot(SnapshotData quotes)
        {
            if (quotes.Symbol.Equals(SymbolName) && ShouldIProcessThisSnapshot())
            {
                int oldStatus = Status;

                // A record still in status 1 is checked against the live-record limit first; at
                // the limit it unsubscribes and posts a "symbol limit reached" error before the
                // try block, so no values are stored and the record is not marked initialized.
                if (oldStatus == 1)
                {
                    if (myRecordMonitor.IsAtLiveRecordLimit())
                    {
                        MessageQueuePoster.Post((Action<string, string>)OnQuotesError, mySymbolName, "symbol limit reached");
                        myAtLimitOrNotEntError = true;
                        Unsubscribe();
                        return;
                    }
                }

                try
                {
                    HashSet<ActiveField> changedFields = new HashSet<ActiveField>();

                    // RESERVED is reported with every snapshot.
                    changedFields.Add(StandardActiveFields.RESERVED);

                    // The snapshot must carry CATEGORY, STATUS1, STATUS3, MSTATUS, STATUS2,
                    // STATUS4 and STATUS6 as boxed ints, since each is unboxed through the
                    // indexer. The category remaps below are written back into the incoming map,
                    // so the stored CATEGORY is the remapped one.
                    int category = (int)quotes.Values[StandardActiveFields.CATEGORY];
                    if (category == 2 && ourForexExchanges.Contains(myExchangeExt))
                    {
                        category = 35;
                        quotes.Values[StandardActiveFields.CATEGORY] = category;
                    }

                    if (category == 2 && ourBondExchanges.Contains(myExchangeExt))
                    {
                        category = 36;
                        quotes.Values[StandardActiveFields.CATEGORY] = category;
                    }

                    int status3 = (int)quotes.Values[StandardActiveFields.STATUS3];
                    // futureBits is 1 when bit 5 of STATUS3 is set, and adjustedBits is 2 when bit
                    // 3 of STATUS1 is set.
                    int futureBits = (status3 & (1 << 5)) != 0 ? 1 : 0;

                    int status1 = (int)quotes.Values[StandardActiveFields.STATUS1];
                    int adjustedBits = (status1 & (1 << 3)) != 0 ? 2 : 0;

                    int mstat = (int)quotes.Values[StandardActiveFields.MSTATUS];
                    // The cleardown bit comes from bit 15 of MSTATUS, except for category 5, which
                    // never gets it.
                    int cleardownBits = category != 5 ? (mstat & (1 << 15)) != 0 ? 1024 : 0 : 0;

                    // Packs the derived bits with 256 and 512, which are always set: futures bit
                    // set, no adjustment and a cleardown on category 2 give 1 + 1024 + 256 + 512 =
                    // 1793.
                    quotes.Values[StandardActiveFields.CONDITION_FLAG] = futureBits | adjustedBits | cleardownBits | 256 | 512;

                    // TICK becomes "c" during a cleardown, "s" when adjusted, and otherwise the
                    // SETTLEMENT string.
                    if (cleardownBits != 0)
                        quotes.Values[StandardActiveFields.TICK] = "c";
                    else if (adjustedBits != 0)
                        quotes.Values[StandardActiveFields.TICK] = "s";
                    else
                    {
                        string tick = (string)quotes.Values[StandardActiveFields.SETTLEMENT];
                        quotes.Values[StandardActiveFields.TICK] = tick;
                    }

                    // These category lists decide which indicator letters the deltas compute
                    // later; categories in neither list turn both off.
                    myCalcFuturesIndicators = category == 2 ||
                        category == 23 ||
                        category == 35 ||
                        category == 36;
                    myCalcStockIndicators = category == 1 ||
                        category == 34 ||
                        category == 37 ||
                        category == 38;

                    int status2 = (int)quotes.Values[StandardActiveFields.STATUS2];
                    int status4 = (int)quotes.Values[StandardActiveFields.STATUS4];
                    int status6 = (int)quotes.Values[StandardActiveFields.STATUS6];
                    // calc sns
                    bool nsbit = (status2 & (1 << 2)) != 0;
                    // The S/NS marker is set only for the listed categories, from bit 2 of
                    // STATUS2.
                    if ((category == 1 ||
                        category == 34 ||
                        category == 37 ||
                        category == 5 ||
                        category == 38))
                        quotes.Values[StandardActiveFields.OPTION_TYPE_SNS] = nsbit ? "NS" : "S";
                    // With the NS bit set, CONTRACT_DELIVERABLE is forced to Price.undefinedInt
                    // whatever the snapshot said.
                    if (nsbit)
                    {
                        string reserved = (string)quotes.Values[StandardActiveFields.DESCRIPTION2];
                        quotes.Values[StandardActiveFields.CONTRACT_DELIVERABLE] = Price.undefinedInt;
                    }
                    // The short name falls back to mySymbolName and the long name to the short
                    // name; names starting with "%" are never renamed, and listeners are only
                    // called when either name differs.
                    if (myErgonomicName != null)
                    {
                        string shortName = (String)quotes.Values[StandardActiveFields.ForwardRetSym];
                        if (string.IsNullOrEmpty(shortName))
                            shortName = mySymbolName;

                        string longName = (String)quotes.Values[StandardActiveFields.DESCRIPTION];
                        if (string.IsNullOrEmpty(longName))
                            longName = shortName;

                        if (shortName != null && !"".Equals(shortName) && !mySymbolName.StartsWith("%"))
                        {
                            if (myErgonomicName.ShortName != shortName || myErgonomicName.LongName != longName)
                            {
                                myErgonomicName.SetAndNotifyListeners(shortName, longName);
                            }
                        }
                    }
                    // When SYMBOL_STATUS is missing, not an int, or undefined, expiry is judged by
                    // whether the category is undefined; otherwise bit 0 decides. Aggregate
                    // records are never treated as expired.
                    object v = quotes.Values.ContainsKey(StandardActiveFields.SYMBOL_STATUS) ? quotes.Values[StandardActiveFields.SYMBOL_STATUS] : null;
                    int status = v != null && v is int ? (int)v : int.MinValue;
                    bool isExpired = Price.IsUndefined(status) ? Price.IsUndefined(category) : (status & 1) != 0;
                    if (this is McAggRecord)
                        isExpired = false;
                    // Every incoming field is stored and reported. For an expired record of
                    // undefined category, category 2 or category 23, a field with a provider takes
                    // the provider's value (CATEGORY goes to CATEGORY_IF_EXPIRED). If the provider
                    // has nothing yet, the feed value is stored, the record starts waiting, and
                    // the GMT-offset step is skipped for that field.
                    foreach (ActiveField field in quotes.Values.Keys)
                    {
                        changedFields.Add(field);
                        object fieldValue = quotes.Values[field];
                        if (isExpired && (category == StandardActiveFields.CATEGORY_UNDEFINED || category == 2 || category == 23))
                        {
                            if (!(field is StandardAdditionalyProvidedActiveField) && mySession.IsProvided(field))
                            {
                                object value = mySession.FindProviderFor(field).ReadField(mySymbol, field, this, true, AmISnapshotRecord());
                                if (value != null)
                                {
                                    McActiveRecord.ExpiredUpdatedField updatedField = new McActiveRecord.ExpiredUpdatedField();
                                    object expiredFutureValue = CorrectValueForExpiredFutureSymbol(field, value, updatedField);
                                    if (updatedField.IsOk())
                                        myValues[updatedField.UpdatedField] = expiredFutureValue;
                                    else
                                        fieldValue = expiredFutureValue;
                                }
                                else
                                {
                                    myWaitForExpiredProviderFields = true;
                                    // set parent's value
                                    myValues[field] = fieldValue;
                                    continue;
                                }
                            }
                        }
                        myValues[field] = fieldValue;
                        if (field == StandardActiveFields.EXCHANGE_GMT_OFFSET)
                        {
                            // The exchange offset, in minutes, replaces the local offset set in
                            // InitRecord.
                            int gmtOffset = (int)quotes.Values[field];
                            myTimeZoneOffset.Offset = gmtOffset;
                        }
                    }
                    // Directions are updated only after all values are stored, so they compare the
                    // new prices with the previous baselines.
                    if (myValues.ContainsKey(StandardActiveFields.BID))
                    {
                        UpdateCurrentBid(changedFields);
                    }
                    if (myValues.ContainsKey(StandardActiveFields.ASK))
                    {
                        UpdateCurrentAsk(changedFields);
                    }
                    if (myValues.ContainsKey(StandardActiveFields.CATEGORY))
                    {
                        myCurrentCategory = ReadIntField(StandardActiveFields.CATEGORY);
                    }
                    // PE is last over EPS, floored at 0: 50 over 2.5 gives 20, while a negative
                    // EPS gives 0. The stored PE is left as it was when EPS is 0 or either input
                    // is undefined.
                    double lastPrice = ReadDoubleField(StandardActiveFields.LAST);
                    double lastPriceForRatios = lastPrice;
                    double epsValue = ReadDoubleField(StandardActiveFields.EPS);
                    if (Price.IsDefined(lastPriceForRatios) && Price.IsDefined(epsValue) && epsValue != 0)
                    {
                        myValues[StandardActiveFields.PE] = Math.Max(0, lastPriceForRatios / epsValue);
                    }

                    if (myValues.ContainsKey(StandardActiveFields.LAST))
                    {
                        // During a cleardown, myCurrentLast follows NEW_SETTLE when one is stored,
                        // else PREV_SETTLE.
                        if ((ReadIntField(StandardActiveFields.CONDITION_FLAG) & 1024) != 0)
                        {
                            myCurrentLast = myValues.ContainsKey(StandardActiveFields.NEW_SETTLE) ? ReadDoubleField(StandardActiveFields.NEW_SETTLE) :
                                ReadDoubleField(StandardActiveFields.PREV_SETTLE);
                        }
                        else
                        {
                            myCurrentLast = ReadDoubleField(StandardActiveFields.LAST);
                        }

                        // net change
                        if (myValues.ContainsKey(StandardActiveFields.PREV_SETTLE))
                        {
                            CalcChange(changedFields);
                        }
                        // Yield is a percent, unlike the fraction-valued change fields: an annual
                        // dividend of 2 on a last of 50 gives 4.
                        if (myValues.ContainsKey(StandardActiveFields.ANNUAL_DIVIDEND))
                        {
                            double annualDividend = ReadDoubleField(StandardActiveFields.ANNUAL_DIVIDEND);
                            if (Price.IsDefined(lastPriceForRatios) && Price.IsDefined(annualDividend) && lastPriceForRatios != 0)
                            {
                                myValues[StandardActiveFields.DIVIDEND_YIELD] = annualDividend / lastPriceForRatios * 100;
                            }
                        }

                        // settlement change
                        if (myValues.ContainsKey(StandardActiveFields.OLD_SETTLE) && myValues.ContainsKey(StandardActiveFields.NEW_SETTLE))
                        {
                            CalcSettleChange(changedFields);
                        }
                    }
                    if (myValues.ContainsKey(StandardActiveFields.PREV_SETTLE))
                    {
                        myCurrentPrevSettle = ReadDoubleField(StandardActiveFields.PREV_SETTLE);
                    }

                    // Runs for every snapshot, using the cleardown and adjusted bits worked out
                    // above.
                    CalcLastOrSettle(changedFields, cleardownBits != 0, adjustedBits != 0);

                    // Bit 1 of STATUS6 or the sign bit of MSTATUS marks FORMT as active; the flag
                    // also picks the qualifier source in calcTradeQualifiers.
                    bool foundFormt = (status6 & (1 << 1)) != 0 || (mstat & int.MinValue) != 0;
                    myValues[StandardActiveFields.FORMT_ACTIVE] = foundFormt;

                    if (myValues.ContainsKey(StandardActiveFields.FORMT) && myValues.ContainsKey(StandardActiveFields.PREV_SETTLE))
                    {
                        CalcFormTChange(changedFields);
                    }
                    // recent plus block calc
                    if (COMBINED_PRICE != null)
                    {
                        CalcRecentPlusBlock(changedFields);
                    }

                    // recent
                    double recentValue = CalcRecent(changedFields);
                    // MARKET is the bid-ask midpoint, one side when the other is undefined, or the
                    // recent value when both are undefined, so 99.5 and 100.5 give 100. Only the
                    // midpoint case defines market here, so MARK_PRICE and MARK_PRICE_CHANGE stay
                    // undefined with a one-sided or empty book.
                    double market = Price.undefined;
                    // market flag calculation
                    double mbid = ReadDoubleField(StandardActiveFields.BID);
                    double mask = ReadDoubleField(StandardActiveFields.ASK);
                    if (Price.IsUndefined(mbid))
                    {
                        if (Price.IsUndefined(mask))
                        {
                            // default to recent
                            myValues[StandardActiveFields.MARKET] = recentValue;
                        }
                        else
                        {
                            myValues[StandardActiveFields.MARKET] = mask;
                        }
                    }
                    else if (Price.IsUndefined(mask))
                        myValues[StandardActiveFields.MARKET] = mbid;
                    else
                    {
                        market = (mbid + mask) / 2;
                        myValues[StandardActiveFields.MARKET] = market;
                    }
                    changedFields.Add(StandardActiveFields.MARKET);

                    myValues[StandardActiveFields.MARK_PRICE] = new Price(market);
                    changedFields.Add(StandardActiveFields.MARK_PRICE);

                    // The change is a fraction of the prior settle: a market of 102 against 100
                    // gives 0.02; a prior settle of 0 leaves it undefined.
                    if (Price.IsDefined(market) && Price.IsDefined(myCurrentPrevSettle) && myCurrentPrevSettle != 0)
                    {
                        myValues[StandardActiveFields.MARK_PRICE_CHANGE] = new Price((market - myCurrentPrevSettle) / myCurrentPrevSettle);
                    }
                    else
                    {
                        myValues[StandardActiveFields.MARK_PRICE_CHANGE] = new Price(Price.undefined);
                    }

                    changedFields.Add(StandardActiveFields.MARK_PRICE_CHANGE);

                    // Both block-trade totals are rebuilt and reported with every snapshot.
                    CalcBlockTradeTotalCount();
                    changedFields.Add(StandardActiveFields.BLOCK_TRADE_TOTAL_COUNT);
                    CalcBlockTradeTotalVolume();
                    changedFields.Add(StandardActiveFields.BLOCK_TRADE_TOTAL_VOLUME);

                    CalcTheoChange(changedFields);

                    // The result is not used here, since the LAST_TRADE_TYPE fields are reported
                    // below for every snapshot anyway.
                    calcTradeQualifiers(status1, status6, foundFormt);

                    // When protocol 278 is supported, an OPTION_TYPE of six or more characters is
                    // cut to the character at index 1, and OPTION_STYLE is set from index 2:
                    // "ABCDEF" gives "B" and "C". Shorter values are left alone.
                    if (McSession.SupportsProtocol(278))
                    {
                        // Parse out the option type
                        object val = ReadField(StandardActiveFields.OPTION_TYPE);
                        string otype = val == null ? "" : val.ToString();
                        if (otype.Length >= 6)
                        {
                            myValues[StandardActiveFields.OPTION_TYPE] = otype.Substring(1, 1);
                            myValues[StandardActiveFields.OPTION_STYLE] = otype.Substring(2, 1);
                        }
                    }

                    // For category 5 records that are not expired, a description is built from
                    // underlying, formatted expiration, formatted strike and option type, plus "
                    // NS" when the NS bit is set, unless the symbol's suffix from its last hyphen
                    // is listed in ourOptionSuffixesThatUseFeedDesc. Days to expiration are
                    // recomputed with every snapshot.
                    if (ReadIntField(StandardActiveFields.CATEGORY) == 5 &&
                        !isExpired)
                    {
                        int hydash = mySymbol.LastIndexOf('-');
                        String suffix = hydash > 0 ? mySymbol.Substring(hydash) : "";
                        if (!ourOptionSuffixesThatUseFeedDesc.Contains(suffix))
                        {
                            String description = ReadField(StandardActiveFields.UNDERLYING)?.ToString() + " " +
                                    StandardActiveFieldFormatter.FormatField(this, StandardActiveFields.EXPIRATION) + " " +
                                    StandardActiveFieldFormatter.FormatField(this, StandardActiveFields.STRIKE) + " " +
                                    ReadField(StandardActiveFields.OPTION_TYPE) + (nsbit ? " NS" : "");
                            myValues[StandardActiveFields.DESCRIPTION] = description;
                        }

                        CalcEquityOptionsDTE();
                        changedFields.Add(StandardActiveFields.DTE);
                    }
                    // Category 3 records build the same description without the NS marker and keep
                    // their DTE, defaulting it to 0 when undefined; deltas drop DESCRIPTION for
                    // both categories so this text survives.
                    if (ReadIntField(StandardActiveFields.CATEGORY) == 3 &&
                        !isExpired)
                    {
                        int hydash = mySymbol.LastIndexOf('-');
                        String suffix = hydash > 0 ? mySymbol.Substring(hydash) : "";
                        if (!ourOptionSuffixesThatUseFeedDesc.Contains(suffix))
                        {

                            String description = ReadField(StandardActiveFields.UNDERLYING)?.ToString() + " " +
                                    StandardActiveFieldFormatter.FormatField(this, StandardActiveFields.EXPIRATION) + " " +
                                    StandardActiveFieldFormatter.FormatField(this, StandardActiveFields.STRIKE) + " " +
                                    ReadField(StandardActiveFields.OPTION_TYPE);
                            myValues[StandardActiveFields.DESCRIPTION] = description;
                        }
                        if (ReadIntField(StandardActiveFields.DTE) == Price.undefinedInt)
                            myValues[StandardActiveFields.DTE] = 0;
                    }


                    // Runs with every snapshot; in deltas it runs only when bid or ask arrives.
                    CalcFXFields(changedFields);

                    // DELAY is added on the change to delayed and removed on the change back, so
                    // it is present only while MINUTES_DELAYED is above 0.
                    bool isDelayed = ReadIntField(StandardActiveFields.MINUTES_DELAYED) > 0;
                    if (isDelayed)
                    {
                        if (!myIsDelayed)
                            myValues[StandardActiveFields.DELAY] = 1;
                    }
                    else if (myIsDelayed)
                    {
                        myValues.Remove(StandardActiveFields.DELAY);
                    }
                    myIsDelayed = isDelayed;

                    // calc format definition
                    if (quotes.Values.ContainsKey(StandardActiveFields.PRICE_DISPLAY_FORMAT) || quotes.Values.ContainsKey(StandardActiveFields.BASECODE))
                    {
                        // Runs only when this snapshot carries a format code or base code; both
                        // format inputs must then be stored, as FormatDefinitionInternal requires.
                        FormatDef = FormatDefinitionInternal;
                    }

                    // combination fields
                    CalcComboFields(quotes.Values, changedFields);
                    // LAST_DATE is reported with each snapshot because it reads through to
                    // LAST_TIME.
                    changedFields.Add(StandardActiveFields.LAST_DATE);

                    // Book value per share is marked for recalculation on each snapshot.
                    if (myBookValueField != null && mySharesOutstandingField != null)
                    {
                        isBookValuePerShareDirty = true;
                        changedFields.Add(StandardActiveFields.BOOK_VALUE_PER_SHARE);
                    }
                    // A cleardown clears both shared 52-week flags; otherwise the flags are
                    // cleared when the snapshot's prior settle differs from the close stored for
                    // the symbol, which is then updated.
                    if (cleardownBits != 0)
                    {
                        Clear52Flags();
                    }
                    else if (myFiftytwoWeekHighFix)
                    {
                        // Determine if today's snapshot is the same as today's close
                        // stored in our global variable.  If it is not the same clear the
                        // 52 wk high low condition flags.
                        Price close = (Price)ReadField(StandardActiveFields.PREV_SETTLE);
                        if (close != null && GlobalState.close != close.Value)
                        {
                            GlobalState.close = close.Value;
                            Clear52Flags();
                        }
                    }
                    // Copies the shared 52-week values into this record before the incoming prices
                    // can move them.
                    Actual52HighLow = changedFields;
                    UpdateGlobalFlags(quotes.Values, changedFields);
                    // The session computes its extra fields from the full value map, and the
                    // period, estimate and trade-type fields below are reported with every
                    // snapshot so listeners reread them.
                    mySession.CalculateAdditionalFields(myValues, changedFields);
                    changedFields.Add(StandardActiveFields.MTD_PERCENT_CHANGE);
                    changedFields.Add(StandardActiveFields.MTD_CHANGE);
                    changedFields.Add(StandardActiveFields.YTD_PERCENT_CHANGE);
                    changedFields.Add(StandardActiveFields.YTD_CHANGE);
                    changedFields.Add(StandardActiveFields.FM1_CHANGE);
                    changedFields.Add(StandardActiveFields.FM3_CHANGE);
                    changedFields.Add(StandardActiveFields.FM6_CHANGE);
                    changedFields.Add(StandardActiveFields.QTD_CHANGE);
                    changedFields.Add(StandardActiveFields.QTD_PERCENT_CHANGE);
                    changedFields.Add(StandardActiveFields.FW_PERCENT_CHANGE);
                    changedFields.Add(StandardActiveFields.FW_CHANGE);
                    changedFields.Add(StandardActiveFields.FM_PERCENT_CHANGE);
                    changedFields.Add(StandardActiveFields.FM1_PERCENT_CHANGE);
                    changedFields.Add(StandardActiveFields.FM3_PERCENT_CHANGE);
                    changedFields.Add(StandardActiveFields.FM6_PERCENT_CHANGE);
                    changedFields.Add(StandardActiveFields.PRICE_TO_SALES);
                    changedFields.Add(StandardActiveFields.MEAN_EPS_EST_FWD_CQTR);
                    changedFields.Add(StandardActiveFields.MEAN_EPS_EST_FWD_NQTR);
                    changedFields.Add(StandardActiveFields.MEAN_EPS_EST_FWD_N2QTR);
                    changedFields.Add(StandardActiveFields.MEAN_EPS_EST_FWD_CFY);
                    changedFields.Add(StandardActiveFields.MEAN_EPS_EST_FWD_NFY);
                    changedFields.Add(StandardActiveFields.MEAN_EPS_EST_FWD_N2FY);
                    changedFields.Add(StandardActiveFields.MARKET_CAP_TOTALCOMMON);
                    changedFields.Add(StandardActiveFields.PEG_RATIO);
                    changedFields.Add(StandardActiveFields.LAST_TRADE_TYPE);
                    changedFields.Add(StandardActiveFields.LAST_TRADE_TYPE_DESCRIPTION);
                    // Pending substitutions are retried now that category and exchange are stored.
                    CheckFieldSubstitutions();
                    CheckForRollover(category, status3, changedFields);
                    // A record waiting for provider values is put in status 1 and the monitor is
                    // told; otherwise it becomes OK unless it is in status 2 from an error.
                    if (myWaitForExpiredProviderFields)
                    {
                        if (Status != 1)
                        {
                            SetState(1, "Downloading");
                            myRecordMonitor.RecordStatusChanged(this, mySymbol, 1);
                        }
                    }
                    else if (Status != 2)
                    {
                        SetOkStatusOnQuotesSnapshot();
                    }
                    // The same waiting flag decides whether this batch is gathered or sent now.
                    if (myWaitForExpiredProviderFields)
                    {
                        myTempFields.UnionWith(changedFields);
                    }
                    else
                    {
                        NotifyActiveRecordListeners(changedFields.ToArray());
                    }
                }
                finally
                {
                    // Runs even if processing threw. Code 2 reaches the monitor after each
                    // snapshot unless the record was already OK before it, is a snapshot record,
                    // or has hit the limit or an error.
                    myIsInitialized = true;
                    if (oldStatus != 0 && !AmISnapshotRecord() && !myAtLimitOrNotEntError)
                    {
                        logger.debug("Adding Active Record for " + mySymbol + " through QuotesSnapshot");
                        myRecordMonitor.RecordStatusChanged(this, mySymbol, 2);
                    }
                }
            }
        }

        /// <summary>
        /// Decides whether trade qualifiers apply, from bits 0 and 3 of status6, the FORMT flag, or
        /// bit 1 of status1 set with bit 0 clear. If so, the four bytes come from the FORMT,
        /// special or last qualifier fields, in that priority, and are written into the stored
        /// array in place. Returns whether any byte changed, so [0,0,0,0] becoming [5,0,0,0] gives
        /// true.
        /// </summary>
        private bool calcTradeQualifiers(int status1, int status6, bool foundFormt)
        {
            var prrp = (status6 & (1 << 0)) != 0;
            var calcqual = (status6 & (1 << 3)) != 0 | foundFormt | prrp;
            if (!calcqual) calcqual = (status1 & (1 << 1)) != 0 && (status1 & (1 << 0)) == 0;
            if (!calcqual) return false;

            byte[] quals = myValues.ContainsKey(StandardActiveFields.RESERVED_TRADE_QUALIFIERS) ? (byte[])myValues[StandardActiveFields.RESERVED_TRADE_QUALIFIERS]
                        : null;
            // The array is created once and reused, so the stored value is updated in place rather
            // than replaced.
            if (quals == null)
                myValues[StandardActiveFields.RESERVED_TRADE_QUALIFIERS] = quals = new byte[4];
            prevQualifiers[0] = quals[0];
            prevQualifiers[1] = quals[1];
            prevQualifiers[2] = quals[2];
            prevQualifiers[3] = quals[3];

            if (foundFormt)
            {
                quals[0] = (byte)myValues[StandardActiveFields.FORMT_QUALIFIER_1];
                quals[1] = (byte)myValues[StandardActiveFields.FORMT_QUALIFIER_2];
                quals[2] = (byte)myValues[StandardActiveFields.FORMT_QUALIFIER_3];
                quals[3] = (byte)myValues[StandardActiveFields.FORMT_QUALIFIER_4];
            }
            else if (prrp)
            {
                quals[0] = (byte)myValues[StandardActiveFields.SPECIAL_TRADE_QUALIFIER_1];
                quals[1] = (byte)myValues[StandardActiveFields.SPECIAL_TRADE_QUALIFIER_2];
                quals[2] = (byte)myValues[StandardActiveFields.SPECIAL_TRADE_QUALIFIER_3];
                quals[3] = (byte)myValues[StandardActiveFields.SPECIAL_TRADE_QUALIFIER_4];
            }
            else
            {
                quals[0] = (byte)myValues[StandardActiveFields.LAST_QUALIFIER_1];
                quals[1] = (byte)myValues[StandardActiveFields.LAST_QUALIFIER_2];
                quals[2] = (byte)myValues[StandardActiveFields.LAST_QUALIFIER_3];
                quals[3] = (byte)myValues[StandardActiveFields.LAST_QUALIFIER_4];
            }
            // check if trade qualifiers changed
            return prevQualifiers[0] != quals[0] || prevQualifiers[1] != quals[1] || prevQualifiers[2] != quals[2] ||
                prevQualifiers[3] != quals[3];
        }

        /// <summary>
        /// The reference prices are bid and ask minus their point fields; both are written and
        /// reported whenever Init found both point fields.
        /// </summary>
        private void CalcFXFields(HashSet<ActiveField> fields)
        {
            if (FX_BID_POINT != null && FX_ASK_POINT != null)
            {
                myValues[StandardActiveFields.FX_REFERENCE_BID] = ReadDoubleField(StandardActiveFields.BID) - ReadDoubleField(FX_BID_POINT);
                myValues[StandardActiveFields.FX_REFERENCE_ASK] = ReadDoubleField(StandardActiveFields.ASK) - ReadDoubleField(FX_ASK_POINT);
                fields.Add(StandardActiveFields.FX_REFERENCE_BID);
                fields.Add(StandardActiveFields.FX_REFERENCE_ASK);
            }
        }

        /// <summary>
        /// For category 42, a rise in the model-run number, or a drop to 0 from above 6, reports
        /// RESERVED_ROLLOVER, as does bit 0 of status3; the first call only records the run. For
        /// other categories, a change in ForwardRetSym, compared ignoring case, reports it, and the
        /// first name seen is only recorded.
        /// </summary>
        private void CheckForRollover(int category, int status3, HashSet<ActiveField> fields)
        {
            if (category == 42)
            {
                if (myPrevModelRun == Price.undefinedInt)
                {
                    myPrevModelRun = ReadIntField(myModelRunField);
                }
                else
                {
                    if (fields.Contains(myModelRunField))
                    {
                        int run = ReadIntField(myModelRunField);
                        // Run 3 to 4 rolls over, 18 to 0 rolls over, and 3 to 0 does not.
                        if (myPrevModelRun < run || (run == 0 && myPrevModelRun > 6))
                        {
                            logger.debug("Weather Rollover recognized based on model run change (" + mySymbol + ", " + myPrevModelRun + "->" + run + ", status3=" + (status3 & (1 << 0)) + ")");
                            myPrevModelRun = run;
                            fields.Add(StandardActiveFields.RESERVED_ROLLOVER);
                        }
                    }
                }
                if ((status3 & (1 << 0)) != 0)
                {
                    logger.debug("Weather Rollover recognized based on status change (" + mySymbol + ")");
                    fields.Add(StandardActiveFields.RESERVED_ROLLOVER);
                }
            }
            else
            {
                // While no forward symbol is known, each call only reads it, so the first name
                // seen never triggers a rollover.
                if (string.IsNullOrEmpty(myPrevForwardSymbol))
                {
                    myPrevForwardSymbol = (string)ReadField(StandardActiveFields.ForwardRetSym);
                    return;
                }
                if (fields.Contains(StandardActiveFields.ForwardRetSym))
                {
                    string sym = (string)ReadField(StandardActiveFields.ForwardRetSym);
                    if (!myPrevForwardSymbol.Equals(sym, StringComparison.InvariantCultureIgnoreCase))
                    {
                        logger.debug("Forward Rollover recognized based on symbol name change (" + mySymbol + ", " + myPrevForwardSymbol + "->" + sym + ")");
                        myPrevForwardSymbol = sym;
                        fields.Add(StandardActiveFields.RESERVED_ROLLOVER);
                    }
                }
            }
        }
        /// <summary>
        /// Calls each listener by index on the live list, all with the same array of fields.
        /// </summary>
        internal virtual void NotifyActiveRecordListeners(ActiveField[] changedFields)
        {
            for (int i = 0; i < myListeners.Size; i++)
            {
                ((ActiveRecordListener)myListeners.Get(i)).OnFieldsChanged(this, changedFields);
            }
        }
        /// <summary>
        /// Applies a delta for this record's name. It recomputes the condition bits from delta or
        /// stored statuses, derives the indicator letters, lets the session correct prices, and
        /// stores the delta. It then recomputes only the derived fields whose inputs arrived,
        /// updates 52-week state and rollover, and notifies or gathers like OnQuotesSnapshot. Any
        /// status other than 0 is then reported to the monitor as code 2.
        /// </summary>
        public override void OnQuotesSnapshotDelta(SnapshotData quotesDeltas)
        {
            if (quotesDeltas.Symbol.Equals(SymbolName))
            {
                // A delta before the first snapshot is dropped and a snapshot request is sent
                // instead; the code below reads MSTATUS from stored values.
                if (!myIsInitialized)
                {
                    logger.warn("Snapshot not initialized - delta for " + mySymbolName + ", resending snapshot request");
                    var reqPacket = FormSnapshotRequestPacket();
                    mySession.SendPacketToServer(reqPacket);
                    return;
                }
                HashSet<ActiveField> changedFields = new HashSet<ActiveField>();
                int oldStatus = Status;
                Dictionary<ActiveField, object> fields = quotesDeltas.Values;
                // Each status comes from the delta when present and otherwise from the stored
                // snapshot; STATUS3 defaults to 0 when neither has it.
                int? status3 = fields.ContainsKey(StandardActiveFields.STATUS3) ? (int?)fields[StandardActiveFields.STATUS3] : null;
                if (!status3.HasValue)
                    status3 = myValues.ContainsKey(StandardActiveFields.STATUS3) ? (int)myValues[StandardActiveFields.STATUS3] : 0;
                int fbits = ((status3 & (1 << 5)) != 0) ? 1 : 0;

                // oldAbits uses the stored STATUS1 and abits the delta's, falling back to
                // oldAbits; afterwards status1 holds only the delta value or null.
                int? status1 = myValues.ContainsKey(StandardActiveFields.STATUS1) ? (int?)myValues[StandardActiveFields.STATUS1] : null;
                int oldAbits = ((status1 & (1 << 3)) != 0) ? 2 : 0;
                status1 = fields.ContainsKey(StandardActiveFields.STATUS1) ? (int?)fields[StandardActiveFields.STATUS1] : null;
                int abits = !status1.HasValue ? oldAbits : (((status1 & (1 << 3)) != 0) ? 2 : 0);

                // MSTATUS is read from myValues with the indexer, so the first snapshot must have
                // stored it; oldCdbits and cdbits let the code see a cleardown starting or ending.
                int category = ReadIntField(StandardActiveFields.CATEGORY);
                int mstat = (int)myValues[StandardActiveFields.MSTATUS];
                int oldCdbits = category != 5 ? (mstat & (1 << 15)) != 0 ? 1024 : 0 : 0;
                int cdbits = oldCdbits;
                if (fields.ContainsKey(StandardActiveFields.MSTATUS))
                {
                    mstat = (int)fields[StandardActiveFields.MSTATUS];
                    cdbits = category != 5 ? (mstat & (1 << 15)) != 0 ? 1024 : 0 : 0;
                }

                // CONDITION_FLAG is rewritten directly in myValues and is not added to the changed
                // set.
                myValues[StandardActiveFields.CONDITION_FLAG] = fbits | abits | cdbits | 256 | 512;

                int? status6 = (fields.ContainsKey(StandardActiveFields.STATUS6) ? (int?)fields[StandardActiveFields.STATUS6] : null) ??
                    (myValues.ContainsKey(StandardActiveFields.STATUS6) ? (int?)myValues[StandardActiveFields.STATUS6] : null);
                int? mstatus = (fields.ContainsKey(StandardActiveFields.MSTATUS) ? (int?)fields[StandardActiveFields.MSTATUS] : null) ??
                    (myValues.ContainsKey(StandardActiveFields.MSTATUS) ? (int?)myValues[StandardActiveFields.MSTATUS] : null);
                bool foundFormt = status6.HasValue && (status6.Value & (1 << 1)) != 0 || mstatus.HasValue && (mstatus.Value & int.MinValue) != 0;
                myValues[StandardActiveFields.FORMT_ACTIVE] = foundFormt;

                // Indicator letters are worked out from the merged statuses and put into the delta
                // only when they differ from the stored ones, so the merge below stores and
                // reports them.
                String activityIndicator = "", financialIndicator = "";
                if (myCalcFuturesIndicators && fbits != 0)
                    activityIndicator = "F";
                if (myCalcStockIndicators)
                {
                    int status2 = (fields.ContainsKey(StandardActiveFields.STATUS2) ? (int?)fields[StandardActiveFields.STATUS2] : null) ??
                        (int)myValues[StandardActiveFields.STATUS2];
                    int status4 = (fields.ContainsKey(StandardActiveFields.STATUS4) ? (int?)fields[StandardActiveFields.STATUS4] : null) ??
                        (int)myValues[StandardActiveFields.STATUS4];
                    activityIndicator = CalcActivityIndicator(status2, status3.Value, status4, mstat);
                    financialIndicator = CalcFinancialIndicator(status4, status6.Value);
                }
                string aindOrig = myValues.ContainsKey(StandardActiveFields.ACTIVITY_INDICATOR) ? (String)myValues[StandardActiveFields.ACTIVITY_INDICATOR]
                    : null;
                if (!activityIndicator.Equals(aindOrig))
                    fields[StandardActiveFields.ACTIVITY_INDICATOR] = activityIndicator;
                string findOrig = myValues.ContainsKey(StandardActiveFields.FINANCIAL_INDICATOR) ? (String)myValues[StandardActiveFields.FINANCIAL_INDICATOR]
                    : null;
                if (!financialIndicator.Equals(findOrig))
                    fields[StandardActiveFields.FINANCIAL_INDICATOR] = financialIndicator;
                // The delta's base code wins over the stored one when the session corrects the
                // delta's prices and ints.
                string baseCode = myValues.ContainsKey(StandardActiveFields.BASECODE) ? (String)myValues[StandardActiveFields.BASECODE] : null;
                if (fields.ContainsKey(StandardActiveFields.BASECODE))
                    baseCode = (String)fields[StandardActiveFields.BASECODE];

                mySession.CorrectPricesAndIntsInQuotesSnapshot(fields, baseCode);

                // TICK follows the snapshot rule, except that with neither bit set TICK changes
                // only when the delta carries SETTLEMENT.
                if (cdbits != 0)
                    fields[StandardActiveFields.TICK] = "c";
                else if (abits != 0)
                    fields[StandardActiveFields.TICK] = "s";
                else if (fields.ContainsKey(StandardActiveFields.SETTLEMENT))
                {
                    string tick = (string)fields[StandardActiveFields.SETTLEMENT];
                    fields[StandardActiveFields.TICK] = tick;
                }
                // Keeps the description built in OnQuotesSnapshot for categories 5 and 3.
                if (category == 5 || category == 3)

                    fields.Remove(StandardActiveFields.DESCRIPTION);

                // Every remaining delta field is stored and reported as changed.
                foreach (ActiveField field in fields.Keys)
                {
                    changedFields.Add(field);
                    myValues[field] = fields[field];
                }
                bool recalcProfitLoss = false;
                bool hasLast = fields.ContainsKey(StandardActiveFields.LAST);
                bool hasAsk = fields.ContainsKey(StandardActiveFields.ASK);
                bool hasBid = fields.ContainsKey(StandardActiveFields.BID);

                if (hasAsk)
                    UpdateCurrentAsk(changedFields);
                if (hasBid)
                    UpdateCurrentBid(changedFields);

                // A new LAST recomputes PE and yield, which are reported even when left unchanged,
                // and reports the period, estimate and ratio fields so listeners reread them.
                if (hasLast)
                {
                    myCurrentLast = ReadDoubleField(StandardActiveFields.LAST);
                    double epsValue = ReadDoubleField(StandardActiveFields.EPS);
                    if (Price.IsDefined(myCurrentLast) && Price.IsDefined(epsValue) && epsValue != 0)
                    {
                        myValues[StandardActiveFields.PE] = Math.Max(0, myCurrentLast / epsValue);
                    }
                    changedFields.Add(StandardActiveFields.PE);

                    double annualDividend = ReadDoubleField(StandardActiveFields.ANNUAL_DIVIDEND);
                    if (Price.IsDefined(myCurrentLast) && Price.IsDefined(annualDividend) && myCurrentLast != 0)
                    {
                        myValues[StandardActiveFields.DIVIDEND_YIELD] = annualDividend / myCurrentLast * 100;
                    }
                    changedFields.Add(StandardActiveFields.DIVIDEND_YIELD);

                    changedFields.Add(StandardActiveFields.MTD_PERCENT_CHANGE);
                    changedFields.Add(StandardActiveFields.MTD_CHANGE);
                    changedFields.Add(StandardActiveFields.YTD_PERCENT_CHANGE);
                    changedFields.Add(StandardActiveFields.YTD_CHANGE);
                    changedFields.Add(StandardActiveFields.FM1_CHANGE);
                    changedFields.Add(StandardActiveFields.FM3_CHANGE);
                    changedFields.Add(StandardActiveFields.FM6_CHANGE);
                    changedFields.Add(StandardActiveFields.QTD_CHANGE);
                    changedFields.Add(StandardActiveFields.QTD_PERCENT_CHANGE);
                    changedFields.Add(StandardActiveFields.FW_CHANGE);
                    changedFields.Add(StandardActiveFields.FW_PERCENT_CHANGE);
                    changedFields.Add(StandardActiveFields.FM_PERCENT_CHANGE);
                    changedFields.Add(StandardActiveFields.FM1_PERCENT_CHANGE);
                    changedFields.Add(StandardActiveFields.FM3_PERCENT_CHANGE);
                    changedFields.Add(StandardActiveFields.FM6_PERCENT_CHANGE);
                    changedFields.Add(StandardActiveFields.MARKET_CAP_TOTALCOMMON);
                    changedFields.Add(StandardActiveFields.PEG_RATIO);
                }
                // Open-interest changes mark the percent field dirty; it is recomputed on its next
                // read.
                if (changedFields.Contains(StandardActiveFields.OPEN_INT)
                        || changedFields.Contains(OPEN_INT_CHANGE))
                {
                    changedFields.Add(StandardActiveFields.OPEN_INT_PERCENT_CHANGE);
                    myIsOpenIntPercentDirty = true;
                }

                // settlement change
                bool hasNewSettle = fields.ContainsKey(StandardActiveFields.NEW_SETTLE);
                if (fields.ContainsKey(StandardActiveFields.OLD_SETTLE) && hasNewSettle)
                {
                    CalcSettleChange(changedFields);
                }

                // Recent is recomputed when last or a settle arrives, and a real change in RECENT
                // also triggers the market recalculation below.
                bool hasPrevSettle = fields.ContainsKey(StandardActiveFields.PREV_SETTLE);
                if (hasLast || hasPrevSettle || hasNewSettle)
                {
                    CalcRecent(changedFields);
                    recalcProfitLoss = changedFields.Contains(StandardActiveFields.RECENT);
                }
                // Runs when a combined price has been stored or a settle arrived;
                // CalcRecentPlusBlock itself returns early when the combined-price field is
                // unknown.
                if (((COMBINED_PRICE != null && myValues.ContainsKey(COMBINED_PRICE)) || hasPrevSettle || hasNewSettle))
                {
                    CalcRecentPlusBlock(changedFields);
                }
                // NET_CHANGE and PRCT_CHNG
                if ((hasLast || hasPrevSettle) && myValues.ContainsKey(StandardActiveFields.LAST) &&
                    myValues.ContainsKey(StandardActiveFields.PREV_SETTLE))
                {
                    // Needs a new last or prior settle, with both values stored.
                    CalcChange(changedFields);
                }
                if ((fields.ContainsKey(StandardActiveFields.FORMT) || hasPrevSettle) && myValues.ContainsKey(StandardActiveFields.FORMT) &&
                    myValues.ContainsKey(StandardActiveFields.PREV_SETTLE))
                {
                    CalcFormTChange(changedFields);
                }
                if (ICE_THEO != null && (fields.ContainsKey(ICE_THEO) || hasPrevSettle) && myValues.ContainsKey(ICE_THEO) &&
                    myValues.ContainsKey(StandardActiveFields.PREV_SETTLE))
                {
                    CalcTheoChange(changedFields);
                }

                // Recomputed on a plain last trade, on any change in the cleardown or adjusted
                // bits, on a new prior settle during a cleardown, or on a new settle while
                // adjusted. A delta that only sets MSTATUS bit 15 makes cdbits 1024, so the prior
                // settle is shown.
                if (hasLast && cdbits == 0 && abits == 0 || (oldCdbits != cdbits || oldAbits != abits ||
                    (hasPrevSettle && cdbits != 0) || (fields.ContainsKey(StandardActiveFields.NEW_SETTLE) && abits != 0)))
                    CalcLastOrSettle(changedFields, cdbits != 0, abits != 0);

                // Only a SHARES field in the delta marks book value per share for recalculation
                // here.
                if (myBookValueField != null && mySharesOutstandingField != null && fields.ContainsKey(StandardActiveFields.SHARES))
                {
                    isBookValuePerShareDirty = true;
                    changedFields.Add(StandardActiveFields.BOOK_VALUE_PER_SHARE);
                }

                if (fields.ContainsKey(StandardActiveFields.BLOCK_TRADE_COUNT1) || fields.ContainsKey(StandardActiveFields.BLOCK_TRADE_COUNT2) ||
                    fields.ContainsKey(StandardActiveFields.BLOCK_TRADE_COUNT3))
                {
                    CalcBlockTradeTotalCount();
                    changedFields.Add(StandardActiveFields.BLOCK_TRADE_TOTAL_COUNT);
                }
                if (fields.ContainsKey(StandardActiveFields.BLOCK_TRADE_VOLUME1) || fields.ContainsKey(StandardActiveFields.BLOCK_TRADE_VOLUME2) ||
                    fields.ContainsKey(StandardActiveFields.BLOCK_TRADE_VOLUME3))
                {
                    CalcBlockTradeTotalVolume();
                    changedFields.Add(StandardActiveFields.BLOCK_TRADE_TOTAL_VOLUME);
                }

                // Same market rule as in the snapshot, except that the both-undefined fallback
                // reads the stored RECENT.
                if (hasBid || hasAsk || recalcProfitLoss || hasPrevSettle)
                {
                    double calcMarket = Price.undefined;
                    // market flag calculation
                    double mbid = ReadDoubleField(StandardActiveFields.BID);
                    double mask = ReadDoubleField(StandardActiveFields.ASK);
                    if (Price.IsUndefined(mbid))
                    {
                        if (Price.IsUndefined(mask))
                            // default to recent
                            myValues[StandardActiveFields.MARKET] = ReadDoubleField(StandardActiveFields.RECENT);
                        else
                            myValues[StandardActiveFields.MARKET] = mask;
                    }
                    else if (Price.IsUndefined(mask))
                        myValues[StandardActiveFields.MARKET] = mbid;
                    else
                    {
                        calcMarket = (mbid + mask) / 2;
                        myValues[StandardActiveFields.MARKET] = calcMarket;
                    }
                    changedFields.Add(StandardActiveFields.MARKET);

                    myValues[StandardActiveFields.MARK_PRICE] = new Price(calcMarket);
                    changedFields.Add(StandardActiveFields.MARK_PRICE);

                    var prevSettle = ReadDoubleField(StandardActiveFields.PREV_SETTLE);
                    if (Price.IsDefined(calcMarket) && Price.IsDefined(prevSettle) && prevSettle != 0)
                    {
                        myValues[StandardActiveFields.MARK_PRICE_CHANGE] = new Price((calcMarket - prevSettle) / prevSettle);
                    }
                    else
                    {
                        myValues[StandardActiveFields.MARK_PRICE_CHANGE] = new Price(Price.undefined);
                    }
                    changedFields.Add(StandardActiveFields.MARK_PRICE_CHANGE);
                }

                // The && binds tighter than the ||, so an ASK in the delta runs CalcFXFields for
                // any symbol, and a BID does so only for IDFX symbols.
                if (myIsIDFX && fields.ContainsKey(StandardActiveFields.BID) || fields.ContainsKey(StandardActiveFields.ASK))
                {
                    CalcFXFields(changedFields);
                }
                // status1 here is the delta's value or 0, and status6 the merged one; the
                // trade-type fields are reported only when the qualifier bytes changed.
                if (calcTradeQualifiers(status1 ?? 0, status6 ?? 0, foundFormt))
                {
                    changedFields.Add(StandardActiveFields.LAST_TRADE_TYPE);
                    changedFields.Add(StandardActiveFields.LAST_TRADE_TYPE_DESCRIPTION);
                }
                // The session's delta fields are computed before its additional fields, both over
                // the full stored values.
                mySession.CalculateDeltaFields(myValues, changedFields);
                mySession.CalculateAdditionalFields(myValues, changedFields);
                // Either input reaching the changed set, from the delta or from the session,
                // rebuilds the format definition.
                if (changedFields.Contains(StandardActiveFields.PRICE_DISPLAY_FORMAT) || changedFields.Contains(StandardActiveFields.BASECODE))
                {
                    FormatDef = FormatDefinitionInternal;
                }

                CalcComboFields(fields, changedFields);
                if (fields.ContainsKey(StandardActiveFields.LAST_TIME))
                    changedFields.Add(StandardActiveFields.LAST_DATE);
                // Flags are cleared only when a cleardown starts, not on every delta during one.
                if (oldCdbits == 0 && cdbits != 0)
                    Clear52Flags();
                UpdateGlobalFlags(fields, changedFields);
                CheckForRollover(category, status3.Value, changedFields);
                if (myWaitForExpiredProviderFields)
                {
                    myTempFields.UnionWith(changedFields);
                }
                else
                {
                    NotifyActiveRecordListeners(changedFields.ToArray());
                }
                // Any status other than OK, an error status included, is reported to the monitor
                // as code 2 after a delta.
                if (oldStatus != 0)
                {
                    myRecordMonitor.RecordStatusChanged(this, mySymbol, 2);
                }
            }
        }

        /// <summary>
        /// Updates the bid direction and then stores the new bid as the baseline, even when it is
        /// undefined, so the next defined bid counts as first and gives 1. A missing stored
        /// direction counts as -1.
        /// </summary>
        protected void UpdateCurrentBid(HashSet<ActiveField> fields)
        {
            double value = ReadDoubleField(StandardActiveFields.BID);
            if (Price.IsDefined(value))
            {
                // A rising price, or the first defined price, gives 1, and a lower price gives -1.
                // Only a direction that differs from the stored one is written; an equal price
                // leaves the stored direction as it is.
                sbyte direction = 0;
                if (Price.IsUndefined(myCurrentBid))
                {
                    direction = 1;
                }
                else if (value > myCurrentBid)
                {
                    direction = 1;
                }
                else if (value < myCurrentBid)
                {
                    direction = -1;
                }
                object prevDirectionObject = myValues.ContainsKey(StandardActiveFields.BID_DIRECTION) ? myValues[StandardActiveFields.BID_DIRECTION] : null;
                if (prevDirectionObject == null) prevDirectionObject = (sbyte)(-1);
                if (direction != 0 && direction != (sbyte)prevDirectionObject)
                {
                    myValues[StandardActiveFields.BID_DIRECTION] = direction;
                    fields.Add(StandardActiveFields.BID_DIRECTION);
                }
            }
            myCurrentBid = value;
        }

        /// <summary>
        /// Mirror of UpdateCurrentBid for the ask: a rising or first price gives 1, a falling one
        /// gives -1, and an equal one leaves ASK_DIRECTION alone.
        /// </summary>
        protected void UpdateCurrentAsk(HashSet<ActiveField> fields)
        {
            double value = ReadDoubleField(StandardActiveFields.ASK);
            if (Price.IsDefined(value))
            {
                sbyte direction = 0;
                if (Price.IsUndefined(myCurrentAsk))
                {
                    direction = 1;
                }
                else if (value > myCurrentAsk)
                {
                    direction = 1;
                }
                else if (value < myCurrentAsk)
                {
                    direction = -1;
                }
                object prevDirectionObject = myValues.ContainsKey(StandardActiveFields.ASK_DIRECTION) ? myValues[StandardActiveFields.ASK_DIRECTION] : null;
                if (prevDirectionObject == null) prevDirectionObject = (sbyte)(-1);

                if (direction != 0 && direction != (sbyte)prevDirectionObject)
                {
                    myValues[StandardActiveFields.ASK_DIRECTION] = direction;
                    fields.Add(StandardActiveFields.ASK_DIRECTION);
                }
            }
            myCurrentAsk = value;
        }

        /// <summary>
        /// Handles an error for this record's name, or an aggregate record's own SymbolName. A
        /// timeout just resubscribes without changing state. A message starting "Not Ent" is
        /// replaced, so with name "ABC" it becomes "Not Entitled for ABC". Any other error sets
        /// status 2 and the error flag, and the monitor gets code 4 for the symbol limit and code 3
        /// otherwise.
        /// </summary>
        public override void OnQuotesError(string symbol, string errorMessage)
        {
            HeartbeatManager.UpdateTimerIfNeeded();
            if (symbol.Equals(mySymbolName) || ((this is McAggRecord) && symbol.Equals(((this as McAggRecord).SymbolName))))
            {
                if (errorMessage == "request timed out")
                {
                    // no need to change state and broadcast message that will result in a error dialog,
                    // just send a resubscribe request
                    SendSubscribeQuery();
                    return;
                }
                if (errorMessage.StartsWith("Not Ent"))
                    errorMessage = "Not Entitled for " + mySymbolName;
                SetState(2, errorMessage);
                myAtLimitOrNotEntError = true;
                if ("symbol limit reached".Equals(errorMessage, StringComparison.InvariantCultureIgnoreCase))
                {
                    myRecordMonitor.RecordStatusChanged(this, mySymbol, 4);
                }
                else
                {
                    myRecordMonitor.RecordStatusChanged(this, mySymbol, 3);
                }
            }
        }

        /// <summary>
        /// Used when the name is too long to subscribe; it sets status 2 and reports code 3,
        /// sending nothing.
        /// </summary>
        protected internal virtual void ProcessInvalidSymbol()
        {
            SetState(2, "Invalid Symbol");
            myRecordMonitor.RecordStatusChanged(this, mySymbol, 3);
            logger.info("Invalid Symbol: " + mySymbol);
        }

        /// <summary>
        /// Sends nothing for an empty name. A name over MAX_SYMBOL_LENGTH is marked invalid, and at
        /// the live-record limit the record reports code 1 and posts a "symbol limit reached" error
        /// through MessageQueuePoster instead of subscribing. Otherwise it enters status 1, clears
        /// the error flag, sends a message-code-16 packet and joins RetryManager.
        /// </summary>
        protected internal virtual void SendSubscribeQuery()
        {
            if (!"".Equals(mySymbolName))
            {
                if (mySymbolName.Length > MAX_SYMBOL_LENGTH)
                {
                    ProcessInvalidSymbol();
                    return;
                }
                if (myRecordMonitor.IsAtLiveRecordLimit())
                {
                    myRecordMonitor.RecordStatusChanged(this, mySymbol, 1);
                    MessageQueuePoster.Post((Action<string, string>)OnQuotesError, mySymbolName, "symbol limit reached");
                    return;
                }
                SetState(1, "Downloading");
                myAtLimitOrNotEntError = false;
                byte[] subscribeQuery = FormSubscribeUnsubscribePacket(16);
                mySession.SendPacketToServer(subscribeQuery);
                myRecordMonitor.RecordStatusChanged(this, mySymbol, 1);
                logger.info("Sending SubscribeQuery for symbol " + mySymbolName);

                RetryManager.Instance.Add(this);
            }
        }
        /// <summary>
        /// Only acts while not OK: the first two calls resend the subscription, the third sets
        /// status 2 "Timeout" and reports code 5, and later calls do nothing because the count is
        /// not reset.
        /// </summary>
        public virtual void Refresh()
        {
            if (Status != 0)
            {
                if (myRefreshCount < 2)
                {
                    myRefreshCount++;
                    logger.info("Resending SubscribeQuery for " + (AmISnapshotRecord() ? "snapshot " : "") + "symbol " + mySymbolName);
                    SendSubscribeQuery();
                }
                else if (myRefreshCount == 2)
                {
                    myRefreshCount++;
                    logger.warn("Timeout SubscribeQuery for " + (AmISnapshotRecord() ? "snapshot " : "") + "symbol " + mySymbolName);
                    SetState(2, "Timeout");
                    myRecordMonitor.RecordStatusChanged(this, mySymbol, 5);
                }
            }
        }
        /// <summary>
        /// Offline calls do nothing.
        /// </summary>
        public virtual void Unsubscribe()
        {
            if (mySession.Connected)
                SendUnsubscribeQuery();
        }
        /// <summary>
        /// Marks the record unsubscribed, leaves RetryManager, sends a message-code-17 packet, and
        /// tells the session, with the delay flag, that the name was dropped. Nothing is sent for
        /// an empty name.
        /// </summary>
        protected internal virtual void SendUnsubscribeQuery()
        {
            if (!"".Equals(mySymbolName))
            {
                myIsUnsubscribed = true;
                RetryManager.Instance.Remove(this);
                byte[] unsubscribeQuery = FormSubscribeUnsubscribePacket(17);
                mySession.SendPacketToServer(unsubscribeQuery);
                mySession.OnQuoteUnsubscribe(mySymbolName, myIsDelayed);
                logger.info("Sending UnsubscribeQuery for symbol " + mySymbolName);
            }
        }

        /// <summary>
        /// Writes three single bytes, 50, 0 and 1, then mySymbolName through
        /// IOHelpers.writeByteEncodedPascalString; OnQuotesSnapshotDelta sends it when a delta
        /// comes before any snapshot.
        /// </summary>
        protected byte[] FormSnapshotRequestPacket()
        {
            MemoryStream ms = new MemoryStream();
            NetworkBinaryWriter nbw = new NetworkBinaryWriter(ms);
            try
            {
                nbw.Write((byte)50);
                nbw.Write((byte)0);
                nbw.Write((byte)1);
                IOHelpers.writeByteEncodedPascalString(nbw, mySymbolName);
                nbw.Close();
                return ms.ToArray();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Writes the message code, a 1 byte and the virtual SymbolName; callers pass 16 to
        /// subscribe and 17 to unsubscribe, so a subclass overriding SymbolName changes what is
        /// sent.
        /// </summary>
        protected byte[] FormSubscribeUnsubscribePacket(byte messageCode)
        {
            MemoryStream ms = new MemoryStream();
            NetworkBinaryWriter nbw = new NetworkBinaryWriter(ms);
            try
            {
                nbw.Write(messageCode);
                nbw.Write((byte)1);
                IOHelpers.writeByteEncodedPascalString(nbw, SymbolName);
                nbw.Close();
                return ms.ToArray();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Stores the new code and description before notifying, so listeners reading Status see
        /// the new value. Each listener gets the old and new codes, and an exception from one is
        /// logged without stopping the rest.
        /// </summary>
        protected internal virtual void SetState(int code, string description)
        {
            int oldStatus = myStatus;
            myStatus = code;
            myStatusDescription = new SimpleStatusDescription(description);
            for (int i = 0; i < myStatusListeners.Size; i++)
            {
                HeartbeatManager.UpdateTimerIfNeeded();
                try
                {
                    ((StatusListener)myStatusListeners.Get(i)).OnStatusChanged(this, oldStatus, myStatus);
                }
                catch (Exception exc)
                {
                    logger.error("", exc);
                }
            }
        }
        /// <summary>
        /// True once the first snapshot has been processed.
        /// </summary>
        protected internal virtual bool Initialized
        {
            get
            {
                return myIsInitialized;
            }
        }
    }
}
