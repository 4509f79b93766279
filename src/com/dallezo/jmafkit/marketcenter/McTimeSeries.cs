/*
 * Builds a time series for one market symbol on top of a session. The main constructor normalizes
 * the symbol, strips any special prefix, truncates the requested range to the aggregation's
 * precision and classifies the symbol by its fundamentals category. It then subscribes to chart
 * settings, session events and symbol info before sending its request. Prefixed symbols are parsed
 * by tryFromHybridSymbol into fields that tryToHybridSymbol later reads to rebuild the registry
 * key. Clone and Dispose share a reference count and a clone count, and only when the count
 * reaches zero does Dispose release resources and leave the session registry. A symbol that
 * normalizes to the empty string skips all subscriptions.
 */
using System;
using System.Collections.Generic;
using com.dallezo.jmaf;
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.charts.timetemplate;
using com.dallezo.jmaf.charts.util;
using com.dallezo.jmaf.symbolfundamentals;
using com.dallezo.jmaf.symbolinfo;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmaf.util;
using com.dallezo.jmafkit.marketcenter.flexdatadictionary;
using com.dallezo.jmafkit.marketcenter.flexdatadictionary.barupdate;
using com.dallezo.livecharts.chart;
using LanriLia.CommonUtils;

namespace com.dallezo.jmafkit.marketcenter {
    /**
 * This is an implementation of the hist infrastructure that talks to the
 * Market Center Session to get its history and real-time updates from.
 */
    public partial class McTimeSeries : RecordEventsAdapter, HistoryTimeSeries, TimeSeries, StatusSource, Schedule, IDisposable,
        ActiveRecordListener, TickTraverserDataSupplier, SymbolInfoListener, ChartGlobalProperties.Observer, CloneTestable, SeriesSymbolType {
        private double myVolumeUsingTickCalculation = 0;
        private int myEODRetries = 0;
        private HolidayChecker myHolidayChecker;
        private FinderSmallerOrEqual myFinderSmallerOrEqual;
        private int myStatus;

        private readonly TradingDayChecker myTradingDayChecker = new TradingDayChecker();
        private readonly List<TimeSeriesObserver> myObservers = new List<TimeSeriesObserver>();
        private readonly List<StatusListener> myStatusListeners = new List<StatusListener>();
        protected McSession mySession;

        private RawSymbolName myRawSymbolName;
        protected string mySymbol;

        private readonly bool myIsForex;
        private readonly bool myIsIndex;
        private ActiveRecord myActiveRecord = null;
        /// <summary>
        /// Fetched in the constructor before any request is sent. CurrentActiveRecord falls back to
        /// it while myActiveRecord is null, and Dispose releases it once the last reference is
        /// gone.
        /// </summary>
        private ActiveRecord myTemporaryActiveRecordUsedForResourceReservation = null;
        /// <summary>
        /// Counts outstanding active-record clones made by Clone. Dispose releases one
        /// active-record reference only while this is above zero, so releases never outnumber
        /// clones.
        /// </summary>
        private int myNumberOfClones = 0;
        private SymbolInfoProvider mySymbolInfo = null;
        protected short myPeriodicity;
        /// <summary>
        /// Starts at 1 for the creating owner. Clone adds one and Dispose subtracts one, and
        /// teardown runs only when it reaches exactly 0, so every Clone needs a matching Dispose.
        /// </summary>
        protected int myReferenceCount = 1;
        protected int myIntradayAggregation = -1;
        protected int myLastAdjustment = 0;
        protected Aggregation myAggregation = null;
        private bool isMyCumulativeVOI = false;
        protected bool myShowAllSessions = false;
        protected bool myGaplessIntraday;
        protected bool myShowSettleAsClose = false;
        protected Int32 myTickFilterType = 0;
        private bool myShowAllInfos = false;
        private TemplateRangeAndSessions myTimeTemplate = null;
        /// <summary>
        /// Both session arrays start from the same default set until other code replaces them.
        /// </summary>
        private CanonicalSession[] myTradingSessions = DEFAULT_TRADING_SESSIONS;
        private CanonicalSession[] myExtendedSessions = DEFAULT_TRADING_SESSIONS;
        protected bool initialized = false;
        private bool reinitializeDailyBarSet;
        private bool setStatusFromFirstRecordUpdate = false;
        protected DateTime myLastBarTime = DateTime.MinValue;
        private List<BarData> myBars = new List<BarData>();
        private bool firstVolumeProcessed = false;
        private DateTime myLastDayTime = DateTime.UtcNow;
        protected int myClientData = 0;
        protected DateTime myCurrentIntervalStart;
        protected DateTime myCurrentIntervalEnd;
        private long myStartEndTimeDifference = 0;
        private OvernightSessions myOvernightSessions;
        internal int myPrevVolume = int.MinValue;
        internal int myPrevCumVolume = int.MinValue;
        private int myUTCExchangeOffset = int.MaxValue;
        protected bool mySymbolInfoArrived = false;
        protected bool myTimeTemplateProcessed;
        private DateTime myLastRequestEndTime;
        private int myCurrentNBarsRequested = -1;
        private bool myIgnoreVolume;
        private int myCategory;
        private bool myStopRequestingMoreData;

        private double myPreviousDayVolume = Price.undefined;
        private double myPreviousDayCumulativeVolume = Price.undefined;
        private bool myUseLTTForBarUpdates = true;
        private double myOpen;
        private double myHigh;
        private double myLow;
        private double myPrevSettle;
        private double myNewSettle;
        private bool settleAsHighLow = false;
        private bool myIsCandidateForVolumeShift;
        private bool myIsCandidateForOpenInterestShift;
        private DateTime myRequestedStartTime;
        private DateTime myRequestedEndTime;
        private int myRequestedNBars;
        private bool mySnapshotArrived;
        private bool myIsTradingClosed;
        private SimpleStatusDescription myStatusDescription = new SimpleStatusDescription("OK");
        private DateTime myFirstReceivedBarTime = DateTime.MinValue;
        private TimeSeriesField myFlexRequestField = null;

        private ActiveField myOpenField;
        private ActiveField myHighField;
        private ActiveField myLowField;
        private ActiveField myLastField;
        private ActiveField myVolumeField;
        private string myHybridFlexDataSource;
        private string myUnadjustedSymbol;
        private bool myGetUnadjusted = false;
        private string myEODBidAskSymbol;
        private bool myGetEODBidAsk = false;

        private string myInitialHybridSymbol;
        private bool myGetHybridSymbol = false;

        /// <summary>
        /// Resolves six standard active fields by name into static members. The lookups happen only
        /// when this method is called, not at type load.
        /// </summary>
        public static void InitializeStaticFields() {
            openInterestTradingDate = StandardActiveFields.GetActiveFieldForName("OpenIntTradeDate");
            previousVolumeDateField = StandardActiveFields.GetActiveFieldForName("PriorVolumeTradeDate");
            previousCumulativeVolume = StandardActiveFields.GetActiveFieldForName("Prev Cumulative Volume");
            previousCumulativeVolumeDate = StandardActiveFields.GetActiveFieldForName("Prev Cumulative Volume Date");
            recentSettlement = StandardActiveFields.GetActiveFieldForName("RecSet");
            recentSettlementDate = StandardActiveFields.GetActiveFieldForName("RecSetDT");
        }

        /// <summary>
        /// Convenience method for when we don't have a data dictionary field (e.g. not interested in EfsSpec!)
        /// We simply want to trigger historical download.
        /// </summary>
        public McTimeSeries(McSession session, RawSymbolName symbol, Aggregation aggregation, int intradayMinutesAggregation,
            bool isCumulativeVOI, bool showAllSessions, bool gaplessIntraday, bool settleAsClose, int tickFilterType, bool showAllInfos,
            TemplateRangeAndSessions timeTemplate, DateTime startTime, DateTime endTime, int nBars)
            : this(session, symbol, aggregation, intradayMinutesAggregation, isCumulativeVOI, showAllSessions, gaplessIntraday, settleAsClose,
                    tickFilterType, showAllInfos, timeTemplate, startTime, endTime, nBars, null, null) { }

        /// <summary>
        /// Runs in a fixed order: the symbol is normalized and stripped of its prefix first,
        /// because the category checks below read fields set during that parsing. Subscriptions and
        /// the request come last, after all state is assigned.
        /// </summary>
        public McTimeSeries(McSession session, RawSymbolName symbol, Aggregation aggregation, int intradayMinutesAggregation,
                        bool isCumulativeVOI, bool showAllSessions, bool gaplessIntraday, bool settleAsClose, int tickFilterType,
                        bool showAllInfos, TemplateRangeAndSessions timeTemplate, DateTime startTime, DateTime endTime, int nBars,
                        TimeSeriesField flexRequestField, TickConditionFilter conditionFilter = null) {
            mySymbol = symbol.ToString();
            // Uppercasing happens before prefix parsing, so "unadjusted@ibm" becomes
            // "UNADJUSTED@IBM" and still matches the uppercase prefixes in tryFromHybridSymbol.
            mySymbol = mySymbol.Trim().ToUpperInvariant();
            mySymbol = tryFromHybridSymbol(mySymbol);

            // The forex flag tests only the "-FX" and "-GT" suffixes of the stripped symbol. The
            // index flag tests a leading "$", so "$INDU" is an index and "C-EUR" is neither.
            myIsForex = mySymbol.ToUpper().EndsWith("-FX") || mySymbol.ToUpper().EndsWith("-GT");
            myIsIndex = mySymbol.StartsWith("$");
            myStopRequestingMoreData = false;
            mySession = session;
            myOpenField = StandardActiveFields.OPEN;
            myHighField = StandardActiveFields.HIGH;
            myLowField = StandardActiveFields.LOW;
            myLastField = StandardActiveFields.LAST;
            myVolumeField = StandardActiveFields.VOLUME;
            myFlexRequestField = flexRequestField;
            // Without a flex field, the five price and volume fields keep the standard defaults
            // assigned just above.
            if (myFlexRequestField != null) {
                var manager = FlexDictionaryManager.Instance;
                if (manager.HasBarUpdateAdditionalInfoFor(myFlexRequestField)) {
                    var additionalInfo = manager.GetBarUpdateAdditionalInfoFor(myFlexRequestField);
                    // Open, high, low and volume are overridden only for special fields that have
                    // registered bar-update info, and that info is cast to the standard range
                    // type. The last field below is chosen for every flex field.
                    if (myFlexRequestField.IsSpecialField) {
                        myOpenField = ((StandardRangeBarUpdateAdditionalInfo)additionalInfo).OpenField;
                        myHighField = ((StandardRangeBarUpdateAdditionalInfo)additionalInfo).HighField;
                        myLowField = ((StandardRangeBarUpdateAdditionalInfo)additionalInfo).LowField;
                        myVolumeField = ((StandardRangeBarUpdateAdditionalInfo)additionalInfo).VolumeField;
                    }
                }

                // Falls back to the standard last field when the flex field has no active field of
                // its own.
                myLastField = myFlexRequestField.ActiveField == null ? StandardActiveFields.LAST : myFlexRequestField.ActiveField;
            }


            myRequestedStartTime = startTime;
            myRequestedEndTime = endTime;
            // Truncation matches the bar size. For example, 10:15:42.7 becomes 10:15:42 for tick
            // series, 10:15:00 for intraday series, and midnight of that day for all other
            // aggregations. DateTime.MinValue means no bound and is left as it is.
            if (aggregation == Aggregation.TICK) {
                if (myRequestedStartTime != DateTime.MinValue)
                    myRequestedStartTime = myRequestedStartTime.TruncatedToSecondPrecision();
                if (myRequestedEndTime != DateTime.MinValue)
                    myRequestedEndTime = myRequestedEndTime.TruncatedToSecondPrecision();
            } else if (aggregation == Aggregation.INTRADAY) {
                if (myRequestedStartTime != DateTime.MinValue)
                    myRequestedStartTime = myRequestedStartTime.TruncatedToMinutePrecision();
                if (myRequestedEndTime != DateTime.MinValue)
                    myRequestedEndTime = myRequestedEndTime.TruncatedToMinutePrecision();
            } else {
                if (myRequestedStartTime != DateTime.MinValue)
                    myRequestedStartTime = myRequestedStartTime.Date;
                if (myRequestedEndTime != DateTime.MinValue)
                    myRequestedEndTime = myRequestedEndTime.Date;
            }
            myRequestedNBars = nBars;
            // Symbols the spread parser recognizes as server spreads get an "INTERNAL " prefix in
            // the raw name used for the active record. mySymbol itself stays unprefixed.
            myRawSymbolName = SpreadSymbolParser.Instance.IsServerSpread(mySymbol) ?
                        new RawSymbolName("INTERNAL " + mySymbol) : new RawSymbolName(mySymbol);
            // Reserves the symbol's active record up front. It is later returned to the session in
            // Dispose.
            myTemporaryActiveRecordUsedForResourceReservation = mySession.GetActiveRecordFor(myRawSymbolName);
            myFinderSmallerOrEqual = new FinderSmallerOrEqual(this);
            myAggregation = aggregation;
            myIntradayAggregation = intradayMinutesAggregation;
            isMyCumulativeVOI = isCumulativeVOI;
            myShowAllSessions = showAllSessions;
            myGaplessIntraday = gaplessIntraday;
            myShowSettleAsClose = settleAsClose;
            myTickFilterType = tickFilterType;
            myShowAllInfos = showAllInfos;
            myTimeTemplate = timeTemplate;

            // The category comes from symbol fundamentals as a numeric value and is cast to int
            // for the comparisons below.
            int symbolCategory = (int)((SymbolFundamentalsSession)mySession).SymbolFundamentalsProvider.GetValueFor(mySymbol, StandardActiveFields.CATEGORY);
            // myUnadjustedSymbol is non-null only when tryFromHybridSymbol stripped an
            // "UNADJUSTED@" prefix earlier in this constructor. In that case only the unadjusted
            // flag is computed here.
            if (myUnadjustedSymbol != null /* we want to used the unadjusted version; this is unadjusted version's time series */) {
                myGetUnadjusted = (symbolCategory == StandardActiveFields.CATEGORY_STOCK);
            } else {
                IsDWMStock = (symbolCategory == StandardActiveFields.CATEGORY_STOCK) && Aggregation.IsDailyAndLarger(myAggregation);
                IsDWMStkFutOrOpt = Aggregation.IsDailyAndLarger(myAggregation) && (symbolCategory == StandardActiveFields.CATEGORY_STOCK || symbolCategory == StandardActiveFields.CATEGORY_FUTURE || symbolCategory == StandardActiveFields.CATEGORY_FUTUREOPTION || symbolCategory == StandardActiveFields.CATEGORY_INDICE);
                // True for the stock category or any of the four other category codes listed. Like
                // the flags above, it is computed only for series without the unadjusted prefix.
                IsFactSetCapable = symbolCategory == StandardActiveFields.CATEGORY_STOCK || symbolCategory == 20 || symbolCategory == 34 || symbolCategory == 37 || symbolCategory == 38;
            }

            // Whichever branch ran above, the two daily-and-larger flags are set again here unless
            // an "EODBIDASK@" prefix was parsed. That happens to an unadjusted series as well.
            if (myEODBidAskSymbol != null /* we want EOD Bid Ask: this is EOD Bid Ask symbol's time series should meet this cond*/) {
                myGetEODBidAsk = (symbolCategory == StandardActiveFields.CATEGORY_STOCK || symbolCategory == StandardActiveFields.CATEGORY_FUTURE || symbolCategory == StandardActiveFields.CATEGORY_FUTUREOPTION || symbolCategory == StandardActiveFields.CATEGORY_INDICE);
            } else {
                IsDWMStock = (symbolCategory == StandardActiveFields.CATEGORY_STOCK) && Aggregation.IsDailyAndLarger(myAggregation);
                IsDWMStkFutOrOpt = Aggregation.IsDailyAndLarger(myAggregation) && (symbolCategory == StandardActiveFields.CATEGORY_STOCK || symbolCategory == StandardActiveFields.CATEGORY_FUTURE || symbolCategory == StandardActiveFields.CATEGORY_FUTUREOPTION || symbolCategory == StandardActiveFields.CATEGORY_INDICE);
            }

            // Daily and larger aggregations map to a named periodicity, and intraday stores its
            // minute count cast to short, so 15-minute bars give 15. Any other aggregation, such
            // as tick, leaves the field at its default 0.
            if (myAggregation == Aggregation.DAILY) {
                myPeriodicity = Periodicity.Daily;
            } else if (myAggregation == Aggregation.WEEKLY) {
                myPeriodicity = Periodicity.Weekly;
            } else if (myAggregation == Aggregation.MONTHLY) {
                myPeriodicity = Periodicity.Monthly;
            } else if (myAggregation == Aggregation.QUARTERLY) {
                myPeriodicity = Periodicity.Quarterly;
            } else if (myAggregation == Aggregation.YEARLY) {
                myPeriodicity = Periodicity.Yearly;
            } else if (myAggregation == Aggregation.INTRADAY) {
                myPeriodicity = (short)myIntradayAggregation;
            }


            initialized = false;
            // True exactly for the five aggregations that map to named periodicities above.
            reinitializeDailyBarSet = (aggregation == Aggregation.DAILY) ||
                 (aggregation == Aggregation.WEEKLY) ||
                 (aggregation == Aggregation.MONTHLY) ||
                 (aggregation == Aggregation.QUARTERLY) ||
                 (aggregation == Aggregation.YEARLY);
            myLastBarTime = DateTime.MinValue;
            firstVolumeProcessed = false;
            setStatusFromFirstRecordUpdate = false;
            mySnapshotArrived = false;
            // NaN marks open, high, low and previous settle as not yet known. The new settle is
            // not reset here.
            myOpen = myHigh = myLow = myPrevSettle = Double.NaN;
            myOvernightSessions = new OvernightSessions();
            // Both interval bounds start at the same instant, so the first interval is empty until
            // updates move them.
            myCurrentIntervalStart = LastDateTime;
            myCurrentIntervalEnd = LastDateTime;
            myIsTradingClosed = false;
            myFirstReceivedBarTime = DateTime.MinValue;

            // check for "" (that's a dummy symbol usef for null object pattern for aggregation command)
            if ("".Equals(mySymbol)) {
                // Returning here leaves the dummy series unsubscribed from chart properties,
                // session events and symbol info. Dispose checks the same condition before
                // unsubscribing.
                return;
            }

            var chartProperties = ChartGlobalProperties.Instance;
            // The settlement-as-high-low setting is copied once here. The observer registration
            // that follows lets later changes reach this series.
            settleAsHighLow = chartProperties.settlementAsHightLow;
            chartProperties.AddObserver(this);

            // Registering for session events before the request is sent means connection changes
            // are delivered to this series from now on.
            mySession.AddCommunicationEventsListener(this);
            // The symbol info object is owned by this series: Dispose removes the listener and
            // disposes it.
            mySymbolInfo = mySession.GetSymbolInfoFor(mySymbol);
            mySymbolInfo.AddSymbolInfoListener(this);


            // A request is sent only when the session is already connected. Otherwise the series
            // just reports state 1 with "Downloading", and no request is issued from the
            // constructor.
            if (mySession.Connected) {
                SendRequest();
            } else {
                setState(1, "Downloading");
            }
        }

        /// <summary>
        /// Uses defaults of all sessions shown, all infos shown, no tick filter, no time template,
        /// an open time range, nBars of -1 and no flex field.
        /// </summary>
        public McTimeSeries(McSession session, RawSymbolName symbol, Aggregation aggregation, int intradayMinutesAggregation)
            : this(session, symbol, aggregation, intradayMinutesAggregation, false, true, false, false, 0, true,
                    null, DateTime.MinValue, DateTime.MinValue, -1, null, null) { }

        public override String SymbolName {
            get {
                return mySymbol;
            }
        }

        /// <summary>
        /// We can cast this symbol to a stock, daily, week,m onth or yearly
        /// time series. We need this distinction since we do not allow tick, ntick and minute time series
        /// for stocks while we do allow these three aggregations for any other symbol
        /// </summary>
        public bool IsDWMStock { get; private set; }

        public bool IsDWMStkFutOrOpt { get; private set; }

        public bool IsFactSetCapable { get; private set; }

        public override string ToString() {
            // For example, "McTimeSeries for IBM, Agg: " plus the aggregation, then the flex
            // field's internal name and the requested end time when these are set.
            return "McTimeSeries for " + mySymbol + ", Agg: " + myAggregation +
                    (myFlexRequestField != null ? " FlexField: " + myFlexRequestField.RealInternalName : "") +
                    (RequestedEndTime != DateTime.MinValue ? " " + RequestedEndTime : "");
        }

        public DateTime RequestedStartTime {
            get {
                return myRequestedStartTime;
            }
        }

        public DateTime RequestedEndTime {
            get {
                return myRequestedEndTime;
            }
        }

        public int RequestedNBars {
            get {
                return myRequestedNBars;
            }
        }

        /// <summary>
        /// Reports the stop flag, which the constructor sets to false.
        /// </summary>
        public bool DataSourceExhausted {
            get {
                return myStopRequestingMoreData;
            }
        }

        public TimeSeriesField FlexRequestField {
            get {
                return myFlexRequestField;
            }
        }

        public virtual string Symbol {
            get {
                return mySymbol;
            }
        }

        /// <summary>
        /// Returns the reserved record until a real active record is assigned, so Clone and Dispose
        /// always act on whichever record is current.
        /// </summary>
        private ActiveRecord CurrentActiveRecord {
            get {
                if (myActiveRecord == null) {
                    return myTemporaryActiveRecordUsedForResourceReservation;
                } else {
                    return myActiveRecord;
                }
            }
        }


        /// <summary>
        /// Checks four prefixes in order and returns the plain symbol, storing the part it needs in
        /// a field. A symbol without a known prefix is returned unchanged.
        /// </summary>
        private string tryFromHybridSymbol(string symbol) {
            // case 1
            if (symbol.StartsWith("CREATE_STANDARD@@@")) {
                try {
                    myInitialHybridSymbol = symbol.Substring("CREATE_STANDARD@@@".Length);
                    return myInitialHybridSymbol;
                } catch (Exception) {
                    return symbol;
                }
            }
            // case 2
            if (symbol.StartsWith("HYBRID_FLEX@")) {
                try {
                    /* HYBRID_FLEX@TESTDATASRC@C-EUR */
                    string[] s = symbol.Split(new char[] { '@' }, StringSplitOptions.RemoveEmptyEntries);
                    myHybridFlexDataSource = s[1];
                    return s[2];
                } catch (Exception) {
                    return symbol;
                }
            }
            // case 3
            if (symbol.StartsWith("UNADJUSTED@")) {
                try {
                    myUnadjustedSymbol = symbol.Substring("UNADJUSTED@".Length);
                    return myUnadjustedSymbol;
                } catch (Exception) {
                    return symbol;
                }
            }
            // case 4
            if (symbol.StartsWith("EODBIDASK@")) {
                try {
                    myEODBidAskSymbol = symbol.Substring("EODBIDASK@".Length);
                    return myEODBidAskSymbol;
                } catch (Exception) {
                    return symbol;
                }
            }
            return symbol;
        }

        /// <summary>
        /// Rebuilds the prefixed name from whichever field tryFromHybridSymbol set, checked in this
        /// priority order. For a CREATE_STANDARD symbol it returns the stored stripped name, not
        /// the re-prefixed one. With no field set, the argument is returned.
        /// </summary>
        private string tryToHybridSymbol(string symbol) {
            if (!string.IsNullOrEmpty(myInitialHybridSymbol)) {
                return myInitialHybridSymbol;
            }
            if (!string.IsNullOrWhiteSpace(myHybridFlexDataSource)) {
                // For example, data source "TESTDATASRC" and symbol "C-EUR" give
                // "HYBRID_FLEX@TESTDATASRC@C-EUR" again.
                return "HYBRID_FLEX@" + myHybridFlexDataSource + "@" + mySymbol;
            }
            if (!string.IsNullOrWhiteSpace(myUnadjustedSymbol)) {
                return "UNADJUSTED@" + myUnadjustedSymbol;
            }
            if (!string.IsNullOrWhiteSpace(myEODBidAskSymbol)) {
                return "EODBIDASK@" + myEODBidAskSymbol;
            }
            if (!string.IsNullOrWhiteSpace(myInitialHybridSymbol)) {
                return "CREATE_STANDARD@@@" + myInitialHybridSymbol;
            }
            return symbol;
        }

        /// <summary>
        /// Cloning shares this instance: it returns this after adding a reference and cloning the
        /// current active record. Callers must Dispose each clone.
        /// </summary>
        public virtual object Clone() {
            myReferenceCount++;
            CurrentActiveRecord.Clone();
            myNumberOfClones++;
            return this;
        }

        /// <summary>
        /// Each call drops one reference. The clone counter decides whether an active-record
        /// reference is also released.
        /// </summary>
        public virtual void Dispose() {
            myReferenceCount--;

            if (myNumberOfClones > 0) {
                myNumberOfClones--;
                CurrentActiveRecord.Dispose();
            }

            // Teardown runs only when the last reference is released. A count that goes below zero
            // skips it.
            if (myReferenceCount == 0) {
                if (myTemporaryActiveRecordUsedForResourceReservation != null) {
                    myTemporaryActiveRecordUsedForResourceReservation.Dispose();
                    myTemporaryActiveRecordUsedForResourceReservation = null;
                }

                // check for "" (that's a dummy symbol usef for null object pattern for aggregation command)
                if (!"".Equals(mySymbol)) {
                    mySession.RemoveCommunicationEventsListener(this);
                    CancelRequest();
                    mySymbolInfo.RemoveSymbolInfoListener(this);
                    mySymbolInfo.Dispose();
                    ChartGlobalProperties.Instance.RemoveObserver(this);
                }
                // Registry removal happens for every symbol, including the empty one. It uses the
                // rebuilt prefixed name rather than the stripped mySymbol.
                mySession.RemoveTimeSeriesFromRegistry(tryToHybridSymbol(mySymbol), this);
            }
        }
    }
}
