/*
 * Exposes a session's time-and-sales stream as a TimeAndSalesSeries. The constructors store the
 * request and turn the caller's filter into a TimeSalesCommonFilter, then call Connect. Connect
 * first has an ext id symbol converted through the kit's handler, then waits for the symbol's time
 * zone record before calling SubscribeToInnerTimeAndSales. That method may in turn wait for the
 * condition lookup table, then splits the filter between server-side request fields and a
 * FilteredTimeSalesProvider that filters locally. Until a provider exists, every accessor returns
 * an empty default. Provider callbacks are re-raised as this series' events, and dispose detaches
 * from the flags, the provider and the ext id handler.
 */
using System;
using System.Collections.Generic;
using DalleZo.Avalanche.TimeSeriesSuite;
using com.dallezo.jmaf.timesales;
using com.dallezo.jmaf;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmafkit.marketcenter;
using DalleZo.Avalanche;
using System.Linq;
using DalleZo.Utility;
using DalleZo.Avalanche.Utility;
using CommonUtility;
using TimeZoneOffset = com.dallezo.jmaf.TimeZoneOffset;

namespace EvbeRix
{
    public partial class ELJTimeAndSalesSeries : RefCountedStatusSource, TimeAndSalesSeries, StatusListener, ExtIdListener, TimeSalesListener
    {
        /// <summary>
        /// Fixes the segment size at 1200 and takes a value filter. Connect runs last because it
        /// may build the provider at once and needs every field above already set.
        /// </summary>
        public ELJTimeAndSalesSeries(ELJKit kit, McSession session, SymbolName s, DateTime startTime, DateTime endTime, Boolean snapshot, Boolean combine, int nBars, TimeAndSalesFilter valueFilter, String clientID)
            : base(StatusCode.Downloading, new SimpleStatusDescription("Downloading"))
        {
            myKit = kit;
            mySession = session;
            mySymbolName = s;
            // Starts as the requested name; Connect replaces it with the converted symbol once any
            // ext id conversion has finished.
            myResolvedSymbolName = s.Decoded;
            myRequestedStartTime = startTime;
            myRequestedEndTime = endTime;
            myRequestedSnapshot = snapshot;
            myRequestedCombine = combine;
            myRequestedNBars = nBars;
            myFilter = valueFilter;
            myClientID = clientID;
            CreateCommonFilter();
            RequestSegmentSize = 1200;
            Connect();
        }

        /// <summary>
        /// Constructor that takes debug settings and no value filter. CreateCommonFilter therefore
        /// yields an unrestricted filter. Because DebugCallback is set here,
        /// SubscribeToInnerTimeAndSales later uses segmentSize as the ticks-per-request count.
        /// </summary>
        public ELJTimeAndSalesSeries(ELJKit kit, McSession session, SymbolName s, DateTime startTime, DateTime endTime, Boolean snapshot, Boolean combine, int nBars, int segmentSize, Action<string> debugCallback, string optionsString, bool littleEndian)
            : base(StatusCode.Downloading, new SimpleStatusDescription("Downloading"))
        {
            myKit = kit;
            mySession = session;
            mySymbolName = s;
            myResolvedSymbolName = s.Decoded;
            myRequestedStartTime = startTime;
            myRequestedEndTime = endTime;
            myRequestedSnapshot = snapshot;
            myRequestedCombine = combine;
            myRequestedNBars = nBars;
            myFilter = null;
            CreateCommonFilter();
            RequestSegmentSize = segmentSize;
            DebugCallback = debugCallback;
            OptionsString = optionsString;
            UseLittleEndian = littleEndian;
            Connect();
        }

        public String Symbol
        {
            // After a single-result ext id conversion this returns the converted symbol, not the
            // one passed in. After a multi-result conversion it returns the error message text.
            get { return mySymbolName.Decoded; }
        }

        public String ResolvedSymbol
        {
            get { return myResolvedSymbolName; }
        }

        public int RequestSegmentSize { get; set; }

        public Action<string> DebugCallback { get; set; }

        public string OptionsString { get; set; }

        public bool UseLittleEndian { get; set; }

        /// <summary>
        /// Turns a bare number into an equality test and leaves strings that already hold a
        /// comparison alone. For example "100" becomes "=100", while "&gt;100" and "&lt;=5" are
        /// returned unchanged. A null or blank value becomes "".
        /// </summary>
        private String AdjustFilterValue(String fval)
        {
            if (String.IsNullOrWhiteSpace(fval))
                return "";
            else if (fval.IndexOfAny(new char[] { '<', '>', '=' }) < 0)
                return "=" + fval;
            else
                return fval;
        }

        /// <summary>
        /// Always creates a fresh common filter, so later code can read myCommonFilter without null
        /// checks. With no caller filter it stays empty and nothing is filtered.
        /// </summary>
        void CreateCommonFilter()
        {
            myCommonFilter = new TimeSalesCommonFilter();
            if (myFilter == null)
                return;
            // Fill the myCommonFilter from myFilter stuff.
            if (!String.IsNullOrWhiteSpace(myFilter.PriceFilter))
                myCommonFilter.PriceFilterValue = AdjustFilterValue(myFilter.PriceFilter);
            if (!String.IsNullOrWhiteSpace(myFilter.SizeFilter))
                myCommonFilter.SizeFilterValue = AdjustFilterValue(myFilter.SizeFilter);
            if (!String.IsNullOrWhiteSpace(myFilter.ValueFilter))
                myCommonFilter.ValueFilterValue = AdjustFilterValue(myFilter.ValueFilter);
            if (!String.IsNullOrWhiteSpace(myFilter.BrokerIDFilter))
                myCommonFilter.BrokerIdFilterValue = myFilter.BrokerIDFilter;
            // ETSTFAllData, and any enum value not listed, leaves TickTypeFilter null, meaning no
            // tick-type restriction. Each other case installs a marker filter whose type
            // SubscribeToInnerTimeAndSales tests with "is".
            switch (myFilter.TickTypeFilter)
            {
                case ETimeAndSalesTickTypeFilter.ETSTFAllData:
                    myCommonFilter.TickTypeFilter = null;
                    break;
                case ETimeAndSalesTickTypeFilter.ETSTFTrades:
                    myCommonFilter.TickTypeFilter = new TimeSalesTradeFilter();
                    break;
                case ETimeAndSalesTickTypeFilter.ETSTFTradesNoSettles:
                    myCommonFilter.TickTypeFilter = new TimeSalesTradeNoSettleFilter();
                    break;
                case ETimeAndSalesTickTypeFilter.ETSTFBlocks:
                    myCommonFilter.TickTypeFilter = new TimeSalesBlocksFilter();
                    break;
                case ETimeAndSalesTickTypeFilter.ETSTFQuotes:
                    myCommonFilter.TickTypeFilter = new TimeSalesQuoteFilter();
                    break;
                case ETimeAndSalesTickTypeFilter.ETSTFBids:
                    myCommonFilter.TickTypeFilter = new TimeSalesBidFilter();
                    break;
                case ETimeAndSalesTickTypeFilter.ETSTFAsks:
                    myCommonFilter.TickTypeFilter = new TimeSalesAskFilter();
                    break;
            }
            // Conditions are copied only as a pair. A non-empty ConditionFilterList therefore
            // always comes with an operation, which later code relies on when it calls
            // ToUpperInvariant on the operation without a null check.
            if (!String.IsNullOrWhiteSpace(myFilter.ConditionsFilter) && !String.IsNullOrWhiteSpace(myFilter.ConditionsLogic))
            {
                myCommonFilter.ConditionFilterList = myFilter.ConditionsFilter;
                myCommonFilter.ConditionFilterOperation = myFilter.ConditionsLogic;
            }
        }

        public DateTime RequestedStartTime
        {
            get
            {
                return myRequestedStartTime;
            }
        }

        public DateTime RequestedEndTime
        {
            get
            {
                return myRequestedEndTime;
            }
        }

        public bool RequestedSnapshot
        {
            get
            {
                return myRequestedSnapshot;
            }
        }

        public int RequestedNBars
        {
            get
            {
                return myRequestedNBars;
            }
        }

        internal int RoundingMultiplier => myRoundingMultiplier;

        /// <summary>
        /// Builds the server request and the provider-side filter, then creates the provider. Runs
        /// from Connect and again from OnConditionFlags_StatusChanged after a deferred start.
        /// </summary>
        void SubscribeToInnerTimeAndSales()
        {
            // Condition names, block trades and no-settle trades all need the condition table to
            // map names to qualifier codes. If that table is still downloading, the method
            // subscribes for its status change and returns without creating a provider.
            if (!String.IsNullOrWhiteSpace(myCommonFilter.ConditionFilterList) || (myCommonFilter.TickTypeFilter != null && (myCommonFilter.TickTypeFilter is TimeSalesBlocksFilter || myCommonFilter.TickTypeFilter is TimeSalesTradeNoSettleFilter)))
            {
                if (myConditionFlags == null)
                    myConditionFlags = myKit.GetConditionFlags() as ELJLiveConditionFlags;
                if (myConditionFlags.StatusCode == StatusCode.Downloading)
                {
                    // Wait until the condition lookup table query is complete.
                    myConditionFlags.StatusChangedEvent +=
                        new DalleZo.Avalanche.StatusChanged(OnConditionFlags_StatusChanged);
                    return;
                }
            }
            // A spread symbol name, when set, takes priority over the decoded symbol.
            TimeSalesRequestData requestData = new TimeSalesRequestData(mySpreadSymbolName != null ? mySpreadSymbolName : mySymbolName.Decoded);
            // Undefined start or end times are left off the request, so the server's default range
            // applies.
            if (Value.IsDefined(myRequestedStartTime))
                requestData.TimeFrom = myRequestedStartTime;
            if (Value.IsDefined(myRequestedEndTime))
                requestData.TimeTo = myRequestedEndTime;
            // Worked cases: 8000 bars gives 8000 ticks. 20000 bars without combine gives 11000,
            // which is 55% and leaves headroom for quotes that get removed. 100000 bars gives
            // 55000, capped at 50000. With no bar count, 10000 ticks per request are asked for.
            if (myRequestedNBars > 0)
            {
                int specifiedTics = myRequestedNBars;
                if (!myRequestedCombine)
                {
                    // LIMIT the result count to leave extra room for quote removal.
                    if (specifiedTics > 10000)
                        specifiedTics = (int)(specifiedTics * 0.55);
                }
                if (specifiedTics > 50000)
                    specifiedTics = 50000;
                requestData.NumberOfTicksPerRequest = specifiedTics;
            }
            else
                requestData.NumberOfTicksPerRequest = 10000;

            // Each filter goes to the server request. It is repeated in providerFilter for local
            // filtering unless both combine and snapshot are set; in that one case the server
            // result is used as is.
            TimeSalesCommonFilter providerFilter = new TimeSalesCommonFilter();
            if (!String.IsNullOrWhiteSpace(myCommonFilter.PriceFilterValue))
            {
                requestData.PriceFilter = myCommonFilter.PriceFilterValue;
                if (!myRequestedCombine || !myRequestedSnapshot)
                    providerFilter.PriceFilterValue = myCommonFilter.PriceFilterValue;
            }
            if (!string.IsNullOrWhiteSpace(myCommonFilter.ValueFilterValue))
            {
                requestData.ValueFilter = myCommonFilter.ValueFilterValue;
                if (!myRequestedCombine || !myRequestedSnapshot)
                    providerFilter.ValueFilterValue = myCommonFilter.ValueFilterValue;
            }
            if (!string.IsNullOrWhiteSpace(myCommonFilter.SizeFilterValue))
            {
                requestData.SizeFilter = myCommonFilter.SizeFilterValue;
                if (!myRequestedCombine || !myRequestedSnapshot)
                    providerFilter.SizeFilterValue = myCommonFilter.SizeFilterValue;
            }
            if (!string.IsNullOrWhiteSpace(myCommonFilter.BrokerIdFilterValue))
            {
                requestData.BrokerIDFilter = myCommonFilter.BrokerIdFilterValue;
                if (!myRequestedCombine || !myRequestedSnapshot)
                    providerFilter.BrokerIdFilterValue = myCommonFilter.BrokerIdFilterValue;
            }

            if (!string.IsNullOrWhiteSpace(myCommonFilter.ConditionFilterList))
            {
                // The codes of all named conditions are pooled without duplicates. For NOT each
                // code is negated, so codes {3, 7} become "-3,-7". If no names resolve, the joined
                // string is empty and is replaced by null.
                bool reverse = myCommonFilter.ConditionFilterOperation.ToUpperInvariant() == "NOT";
                string[] conds = myCommonFilter.ConditionFilterList.Split(new char[] { ',', '|' }, StringSplitOptions.RemoveEmptyEntries);
                HashSet<int> allConds = new HashSet<int>();
                foreach (string cond in conds)
                    allConds.UnionWith(myConditionFlags.QualifiersFromCondition(cond));
                requestData.QualifiersFilter = string.Join(",", reverse ? allConds.Select(x => -x) : allConds);
                if (string.IsNullOrWhiteSpace(requestData.QualifiersFilter))
                    requestData.QualifiersFilter = null;
                // Because && binds tighter than ||, the local condition filter applies when no
                // qualifier codes resolved, or when the series is streaming, or when several codes
                // exist under AND or NOT. A snapshot whose conditions use OR, or that resolved to
                // a single code, relies on the server alone.
                if (requestData.QualifiersFilter == null || !myRequestedSnapshot || (requestData.QualifiersFilter.IndexOfAny(new char[] { ',', '|' }) > 0) &&
                   (myCommonFilter.ConditionFilterOperation.ToUpperInvariant() == "AND" || myCommonFilter.ConditionFilterOperation.ToUpperInvariant() == "NOT"))
                {
                    providerFilter.ConditionFilterList = myCommonFilter.ConditionFilterList;
                    providerFilter.ConditionFilterOperation = myCommonFilter.ConditionFilterOperation;
                }
            }
            if (myCommonFilter.TickTypeFilter != null)
            {
                // Streaming series always repeat the tick-type filter locally. Snapshots do so
                // only for bid or ask, as set further down.
                if (!myRequestedSnapshot)
                    providerFilter.TickTypeFilter = myCommonFilter.TickTypeFilter;

                if (myCommonFilter.TickTypeFilter is TimeSalesTradeFilter)
                    requestData.TradesOnlyFilter = true;
                else if (myCommonFilter.TickTypeFilter is TimeSalesTradeNoSettleFilter)
                {
                    requestData.TradesOnlyFilter = true;
                    // Only the first FinalSettle code is used, negated so the server excludes it,
                    // and it is appended to any condition codes already present. If the name
                    // resolves to no codes the value is 0 and nothing is added.
                    int[] finalSettleQuals = myConditionFlags.QualifiersFromCondition("FinalSettle");
                    int finalSettleQual = finalSettleQuals.Length > 0 ? -finalSettleQuals[0] : 0;
                    if (finalSettleQual != 0)
                    {
                        if (requestData.QualifiersFilter == null)
                            requestData.QualifiersFilter = finalSettleQual.ToString();
                        else
                            requestData.QualifiersFilter = requestData.QualifiersFilter + "," + finalSettleQual.ToString();
                    }
                }
                else if (myCommonFilter.TickTypeFilter is TimeSalesBlocksFilter)
                {
                    // Block trades are requested as the union of the four block condition codes.
                    // If the user's conditions use AND or NOT, the server gets only the block
                    // codes and the user's conditions move to the local filter. Otherwise, for OR,
                    // the block codes are appended to the server list.
                    HashSet<int> conds = new HashSet<int>();
                    foreach (string cond in new string[] { "BlkCrackLeg", "BlkSysLeg", "BlkXing", "BlockTrde" })
                        conds.UnionWith(myConditionFlags.QualifiersFromCondition(cond));
                    if (requestData.QualifiersFilter == null)
                        requestData.QualifiersFilter = string.Join(",", conds);
                    else if (!string.IsNullOrEmpty(myCommonFilter.ConditionFilterList) && (myCommonFilter.ConditionFilterOperation.ToUpperInvariant() == "AND" || myCommonFilter.ConditionFilterOperation.ToUpperInvariant() == "NOT"))
                    {
                        requestData.QualifiersFilter = string.Join(",", conds);
                        providerFilter.ConditionFilterList = myCommonFilter.ConditionFilterList;
                        providerFilter.ConditionFilterOperation = myCommonFilter.ConditionFilterOperation;
                    }
                    else
                        requestData.QualifiersFilter = requestData.QualifiersFilter + "," + string.Join(",", conds);
                }
                else if (myCommonFilter.TickTypeFilter is TimeSalesQuoteFilter)
                    requestData.QuotesOnlyFilter = true;
                else if (myCommonFilter.TickTypeFilter is TimeSalesAskFilter || myCommonFilter.TickTypeFilter is TimeSalesBidFilter)
                {
                    // The server can only narrow to quotes in general, so the bid or ask side is
                    // always picked out locally.
                    requestData.QuotesOnlyFilter = true;
                    providerFilter.TickTypeFilter = myCommonFilter.TickTypeFilter;
                }
            }
            requestData.Dynamic = !myRequestedSnapshot;
            if (DebugCallback != null)
            {
                // A debug callback switches to the debug settings. RequestSegmentSize overrides
                // the tick count computed above, and the options override is applied only when it
                // is non-blank.
                requestData.NumberOfTicksPerRequest = RequestSegmentSize;
                requestData.DebugCallback = DebugCallback;
                if (!string.IsNullOrWhiteSpace(OptionsString))
                    requestData.OptionsStringOverride = OptionsString;
                requestData.UseLittleEndian = UseLittleEndian;
            }
            // The combine flag is passed through to the wrapper. Registering both listeners routes
            // the provider's status and content callbacks into this series.
            myTimeAndSalesProvider = new FilteredTimeSalesProvider(mySession.GetTimeSalesFor(requestData), providerFilter, myRequestedCombine);
            myTimeAndSalesProvider.AddStatusListener(this);
            myTimeAndSalesProvider.AddTimeSalesListener(this);
        }

        /// <summary>
        /// Retries the subscription once the condition table has left Downloading, whether it ended
        /// OK or in error. The handler stays attached until dispose removes it.
        /// </summary>
        void OnConditionFlags_StatusChanged(DalleZo.Avalanche.StatusSource source)
        {
            if (source.StatusCode != StatusCode.Downloading)
                SubscribeToInnerTimeAndSales();
        }

        String myKey = "";
        public string Key
        {
            get { return myKey; }
            set { myKey = value; }
        }

        /// <summary>
        /// Tears down in reverse of setup. It detaches from the condition flags, then unregisters
        /// from and disposes the provider. Any accessor called afterwards returns its empty
        /// default.
        /// </summary>
        protected override void dispose()
        {
            if (myConditionFlags != null)
            {
                myConditionFlags.StatusChangedEvent -= new DalleZo.Avalanche.StatusChanged(OnConditionFlags_StatusChanged);
                myConditionFlags = null;
            }
            if (myTimeAndSalesProvider != null)
            {
                myTimeAndSalesProvider.RemoveStatusListener(this);
                myTimeAndSalesProvider.RemoveTimeSalesListener(this);
                myTimeAndSalesProvider.Dispose();
                myTimeAndSalesProvider = null;
            }
            // The ext id listener is removed only when a conversion has returned results, because
            // myExtId is recorded only at that point.
            if (myExtId.Value != null)
                myKit.ExtIdHandler.RemoveListener(myExtId.Value, this);
        }

        public void OnConnectedToSource(com.dallezo.jmaf.StatusSource source, int sourceStatus)
        {
            if (myTimeAndSalesProvider == null)
                return;
        }

        /// <summary>
        /// A disconnect turns the series into an Error only once a provider exists. Before that,
        /// the series keeps its Downloading status.
        /// </summary>
        public void OnDisconnectedFromSource(com.dallezo.jmaf.StatusSource source, int sourceStatus)
        {
            if (myTimeAndSalesProvider == null)
                return;

            this.SetStatus(StatusCode.Error, new SimpleStatusDescription("Disconnected"));
        }

        private partial class RecordTzoStatusListener : StatusListener
        {
            /// <summary>
            /// Reference back to the series that created this listener.
            /// </summary>
            private readonly ELJTimeAndSalesSeries outerInstance;

            /// <summary>
            /// The time zone offset and its record, both kept for the lifetime of this listener.
            /// </summary>
            private TimeZoneOffset timeZoneOffset;
            private ActiveRecord record;

            public RecordTzoStatusListener(ELJTimeAndSalesSeries outerInstance, TimeZoneOffset timeZoneOffset, ActiveRecord record)
            {
                this.outerInstance = outerInstance;
                this.timeZoneOffset = timeZoneOffset;
                this.record = record;
            }

            public virtual void OnConnectedToSource(com.dallezo.jmaf.StatusSource source, int sourceStatus)
            {
            }

            public virtual void OnDisconnectedFromSource(com.dallezo.jmaf.StatusSource source, int sourceStatus)
            {
            }

            /// <summary>
            /// Every status change of the time zone record is handed to CheckForTimeZoneOffset
            /// through MessageQueuePoster rather than being handled on the notifying call.
            /// </summary>
            public virtual void OnStatusChanged(com.dallezo.jmaf.StatusSource source, int oldStatus, int newStatus)
            {
                MessageQueuePoster.Post(new VoidFunctionInt(CheckForTimeZoneOffset), newStatus);
            }
        }

        /// <summary>
        /// Runs from the constructors, after an ext id conversion and from Reconnect. While a
        /// conversion is outstanding it returns, and OnExtIdSymbolConverted calls it again. The
        /// provider is created once the symbol's time zone record has loaded, either at once or
        /// through RecordTzoStatusListener.
        /// </summary>
        void Connect()
        {
            // Stops a second conversion from starting while one is pending. OnExtIdSymbolConverted
            // clears this flag before it calls Connect again.
            if (myExtResolutionInProgress)
                return;

            // Conversion is attempted only while myExtId is unset. After a successful conversion
            // myExtId holds the original name, so a later Reconnect goes straight to the session.
            if (myExtId.Value == null && myKit.ExtIdHandler.IsValidCandidate(mySymbolName.Decoded))
            {
                myExtResolutionInProgress = true;
                myKit.ExtIdHandler.ConvertExtId(mySymbolName.Decoded, this);
                return;
            }

            // Without a session the series stays Downloading until Reconnect brings one.
            if (mySession == null)
                return;

            myResolvedSymbolName = mySymbolName.Decoded;

            // A reconnect replaces the provider of the previous session.
            if (myTimeAndSalesProvider != null)
            {
                myTimeAndSalesProvider.RemoveStatusListener(this);
                myTimeAndSalesProvider.RemoveTimeSalesListener(this);
                myTimeAndSalesProvider.Dispose();
                myTimeAndSalesProvider = null;
            }

            // The record is loaded as an ActiveRecord. If it is already OK, the provider is built
            // now and the record is released. Otherwise RecordTzoStatusListener keeps the record
            // and its offset until it reports a status change.
            TimeZoneOffset tzo = mySession.GetTimeZoneOffsetFor(new RawSymbolName(mySymbolName.Decoded), true);
            ActiveRecord record = (ActiveRecord)tzo;
            if (record.Status == StatusListener_Fields.OK)
            {
                SubscribeToInnerTimeAndSales();
                record.Dispose();
            }
            else
            {
                record.AddStatusListener(new RecordTzoStatusListener(this, tzo, record));
            }
        }

        /// <summary>
        /// Swaps in a new session and re-runs Connect. Connect disposes any provider from the old
        /// session before it builds a new one.
        /// </summary>
        internal void Reconnect(McSession session)
        {
            mySession = session;
            Connect();
        }

        /// <summary>
        /// Ignores results that are for another symbol, that arrive after the series has been
        /// released (RefCount at or below zero), or that arrive when no conversion is pending. The
        /// last check also stops a duplicate callback from reconnecting twice.
        /// </summary>
        public void OnExtIdSymbolConverted(string extId, string[][] convertedSymbols, string error)
        {
            if (extId != mySymbolName.Decoded)
                return;
            if (RefCount <= 0)
                return;
            if (!myExtResolutionInProgress)
                return;
            else
                myExtResolutionInProgress = false;
            // No match reports "Symbol not found" when error is null, and a generic resolution
            // error otherwise.
            if (convertedSymbols == null || convertedSymbols.Length == 0)
            {
                this.SetStatus(StatusCode.Error, new SimpleStatusDescription(error == null ? "Symbol not found" : "Error resolving symbol"));
                return;
            }
            else if (convertedSymbols.Length == 1)
            {
                // Keeps the original name in myExtId, which both blocks a further conversion and
                // keys listener removal in dispose. The first column of the single result then
                // becomes the symbol for the new Connect.
                myExtId = mySymbolName;
                mySymbolName = new SymbolName(convertedSymbols[0][0]);
                Connect();
            }
            else if (convertedSymbols.Length > 1)
            {
                // For an ambiguous id the handler's message about the candidates becomes both the
                // symbol name and the error status, and no provider is created.
                myExtId = mySymbolName;
                mySymbolName = new SymbolName(myKit.ExtIdHandler.CreateExtIdMessage(convertedSymbols));
                this.SetStatus(StatusCode.Error, new SimpleStatusDescription(myKit.ExtIdHandler.CreateExtIdMessage(convertedSymbols)));
                return;
            }
        }

        #region TimeAndSales implementation
        private ELJKit myKit;
        private McSession mySession;
        private SymbolName mySymbolName;
        private String myResolvedSymbolName;
        private String mySpreadSymbolName;
        private Boolean myRequestedSnapshot;
        private Boolean myRequestedCombine;
        private DateTime myRequestedStartTime;
        private DateTime myRequestedEndTime;
        private int myRequestedNBars;
        TimeAndSalesFilter myFilter;
        TimeSalesCommonFilter myCommonFilter;
        TimeSalesProvider myTimeAndSalesProvider;
        Boolean myHaveFormatDef;
        SymbolName myExtId;
        Boolean myExtResolutionInProgress;
        ELJLiveConditionFlags myConditionFlags;
        String myClientID;
        /// <summary>
        /// Starts at MinValue.
        /// </summary>
        DateTime myLastKnownLastTime = DateTime.MinValue;

        public event Action<TimeAndSalesSeries, Int32, Int32> TimeAndSalesContentChanged;

        public event Action<TimeAndSalesSeries> TimeAndSalesContentInvalidated;

        /// <summary>
        /// Start at 4 decimals with a multiplier of 10000; RoundingMultiplier exposes the latter.
        /// </summary>
        private int myNumDecimals = 4;
        private int myRoundingMultiplier = 10000;

        /// <summary>
        /// Count and UnfilteredCount both come from the provider, or are 0 while no provider
        /// exists. Before the time zone record loads, during conversion and after dispose, the
        /// series is simply empty.
        /// </summary>
        public int Count
        {
            get
            {
                if (myTimeAndSalesProvider != null)
                    return myTimeAndSalesProvider.Count;
                else return 0;
            }
        }

        public int UnfilteredCount
        {
            get
            {
                if (myTimeAndSalesProvider != null)
                    return myTimeAndSalesProvider.UnfilteredCount;
                else return 0;
            }
        }

        /// <summary>
        /// Returns null rather than throwing when no provider exists or the index falls outside 0
        /// to Count-1. Each call wraps the provider's data in a new ELJTimeAndSalesInfo.
        /// </summary>
        public TimeAndSalesInfo this[int index]
        {
            get
            {
                if (myTimeAndSalesProvider == null)
                    return null;
                if (index < 0 || index >= myTimeAndSalesProvider.Count)
                    return null;
                else
                {
                    return new ELJTimeAndSalesInfo(myTimeAndSalesProvider.GetTimeSalesData(index));
                }
            }
        }

        /// <summary>
        /// Binary search over the provider's ticks, which must be sorted by ascending time. It
        /// returns only an exact tick-level match and -1 otherwise. Example with times 10:00, 10:01
        /// and 10:02: searching 10:01 hits mid=1 at once, and searching 10:01:30 narrows to lo=2,
        /// hi=1 and returns -1. With equal times, whichever match is probed first is returned.
        /// </summary>
        public int FindIndexOf(DateTime t)
        {
            if (myTimeAndSalesProvider == null)
                return -1;
            if (myTimeAndSalesProvider.Count == 0)
                return -1;
            int lo = 0;
            int hi = myTimeAndSalesProvider.Count - 1;
            while (lo <= hi)
            {
                // Writing the midpoint this way keeps lo+hi from overflowing int on very large
                // counts.
                int mid = lo + ((hi - lo) >> 1);
                long diff = t.Ticks - myTimeAndSalesProvider.GetTimeSalesData(mid).DateTime.Ticks;
                if (diff == 0)
                    return mid;
                if (diff > 0)
                    lo = mid + 1;
                else
                    hi = mid - 1;
            }
            return -1;
        }

        /// <summary>
        /// Wraps the provider's first downloaded tick, or returns null without a provider.
        /// </summary>
        public TimeAndSalesInfo FirstDownloadedTimeSalesData
        {
            get
            {
                if (myTimeAndSalesProvider != null)
                    return new ELJTimeAndSalesInfo(myTimeAndSalesProvider.FirstDownloadedTimeSalesData);
                else
                    return null;
            }
        }

        public int RealTimeCount
        {
            get
            {
                if (myTimeAndSalesProvider != null)
                    return myTimeAndSalesProvider.RealTimeCount;
                else
                    return 0;
            }
        }

        /// <summary>
        /// The index is passed to the provider without a range check, so out-of-range behaviour is
        /// whatever the provider does.
        /// </summary>
        public TimeAndSalesInfo GetRealTimeData(int index)
        {
            if (myTimeAndSalesProvider != null)
                return new ELJTimeAndSalesInfo(myTimeAndSalesProvider.GetRealTimeData(index));
            else
                return null;
        }

        public int HistoricalCount
        {
            get
            {
                if (myTimeAndSalesProvider != null)
                    return myTimeAndSalesProvider.HistoricalCount;
                else
                    return 0;
            }
        }

        public TimeAndSalesInfo GetHistoricalData(int index)
        {
            if (myTimeAndSalesProvider != null)
            {
                return new ELJTimeAndSalesInfo(myTimeAndSalesProvider.GetHistoricalData(index));
            }
            return null;
        }

        public bool HistoricalDataComplete
        {
            get
            {
                if (myTimeAndSalesProvider != null)
                    return myTimeAndSalesProvider.HistoricalDataComplete;
                return false;
            }
        }

        /// <summary>
        /// Like TotalTicsLimit below, this is write-only and the value is dropped while no provider
        /// exists. It is not replayed onto a provider created later.
        /// </summary>
        public int TimeDisplayType
        {
            set
            {
                if (myTimeAndSalesProvider != null)
                    myTimeAndSalesProvider.TimeDisplayType = value;
            }
        }

        public void RequestMoreData(int ticCount, Boolean cleanUpExistingData)
        {
            if (myTimeAndSalesProvider != null)
                myTimeAndSalesProvider.RequestMoreData(ticCount, cleanUpExistingData);
        }

        public void RequestMoreData()
        {
            if (myTimeAndSalesProvider != null)
                myTimeAndSalesProvider.RequestMoreData();
        }

        public int TotalTicsLimit
        {
            set
            {
                if (myTimeAndSalesProvider != null)
                    myTimeAndSalesProvider.TotalTicsLimit = value;
            }
        }

        public Boolean TotalTicsLimitReached
        {
            get
            {
                if (myTimeAndSalesProvider != null)
                    return myTimeAndSalesProvider.TotalTicsLimitReached;
                return false;
            }
        }

        /// <summary>
        /// NaN signals "unknown" while no provider exists.
        /// </summary>
        public double MinBlockTrade
        {
            get
            {
                if (myTimeAndSalesProvider != null)
                    return myTimeAndSalesProvider.MinBlockTrade;
                return Double.NaN;
            }
        }

        public void Refresh()
        {
            if (myTimeAndSalesProvider != null)
                myTimeAndSalesProvider.Refresh();
        }

        /// <summary>
        /// False both when there is no provider and when the provider declines to use its cache.
        /// </summary>
        public bool UseCache()
        {
            return myTimeAndSalesProvider != null && myTimeAndSalesProvider.UseCache();
        }

        /// <summary>
        /// Re-raises the provider's content change with this series as the sender, passing the
        /// update count and position through unchanged.
        /// </summary>
        public void OnTimeSalesContentChanged(int numberOfDynamicUpdates, int newPosition)
        {
            if (TimeAndSalesContentChanged != null)
                TimeAndSalesContentChanged(this, numberOfDynamicUpdates, newPosition);
        }

        /// <summary>
        /// Re-raises the provider's invalidation with this series as the sender so subscribers can
        /// reload.
        /// </summary>
        public void OnTimeSalesContentInvalidated()
        {
            if (TimeAndSalesContentInvalidated != null)
                TimeAndSalesContentInvalidated(this);
        }
        #endregion
    }
}
