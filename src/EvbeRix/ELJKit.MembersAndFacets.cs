/*
 * Provides the kit's time-series, session-time, option-chain, futures-chain, market-depth,
 * conversion, connection-status and interest-rate facets, as part of the larger ELJKit class.
 * History requests first pass through IDAPI and resolver proxies when those apply. Otherwise they
 * are served from a reference-counted cache keyed by symbol and bar settings. Option chains and
 * futures chains are cached per key too, and each is dropped from its cache when disposed.
 * Connection callbacks update a shared status, description and terminated flag, then raise
 * ConnectionStatusChanged. Interest rates are parsed once from init properties into currency and
 * exchange maps, after which InterestRatesReady fires.
 */
using System.Reflection;
using RenviRio;


namespace EvbeRix
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    
    using com.dallezo.jmaf.session;
    using com.dallezo.jmaf.charts;
    
    using com.dallezo.jmafkit.marketcenter;
    using com.dallezo.jmafkit.marketcenter.flexdatadictionary;

    using CommonUtility;
    using CU;
    using CU.ShMem;


    using DL;
    using DORLABEX.Base;
    using DORLABEX.Base.TimeSeries;

    using DORLABEX.IDAPI;
    using DORLABEX.IDAPI.Interfaces;
    
    using DalleZo.Avalanche;
    using StandardFields = DalleZo.Avalanche.TimeSeriesSuite.StandardFields;
    using Aggregation = DalleZo.Avalanche.TimeSeriesSuite.Aggregation;
    using DalleZo.Avalanche.Expressions;
    using DalleZo.Avalanche.ExpressionFunctions;
    using DalleZo.Avalanche.MarketDepth;
    using DalleZo.Avalanche.Forex;
    using DalleZo.Avalanche.KitSupport;
    
    using DalleZo.Avalanche.RecordSuite;
    using DalleZo.Avalanche.TimeSeriesSuite;

    using DalleZo.Utility;
    using HistoryTimeSeries = DalleZo.Avalanche.TimeSeriesSuite.HistoryTimeSeries;



    using static DalleZo.Avalanche.RecordSuite.StandardRecordFields;
    using static DalleZo.Avalanche.TimeSeriesSuite.AggregationType;
    using static DalleZo.Avalanche.TimeSeriesSuite.StandardFields;
    
    using static CommonUtility.JavaPropertiesExtensions;
    using CQRuleCodes = System.Collections.Generic.Dictionary<int, string>;
    
    using LiberatorWrapper = com.dallezo.jmafkit.marketcenter.liberator.LiberatorService;

    using 
    System.ComponentModel;

    public partial class ELJKit : Kit, RecordFacet, SymbolInfoFacet, TimeSeriesFacet, IConnectionStatus, IOptionChainFacet,
        TimeAndSalesFacet, IFuturesChainFacet, ForexAndUnitConversionFacet, MarketDepthFacet, AdditionalTimeAndSalesProvider, 
        ISymbolsListFacet, InterestRatesFacet
    {
        #region Members

        protected internal static readonly Logger logger = LoggerFactory.GetLogger(typeof(ELJKit));

        // This is used to model Argus Futures Curves
        private static string ARGUSFCREGEX = @"(^(?!PA).+)-(ARG)";

        // This is PFR and PFR_Member
        private static string PFRREGEX = @"(^(?!PRM).+)-(PFR)";

        // This is PRM
        private static string PRMREGEX = @"(^(PRM).+)-(PFR)";

        private static Dictionary<string, string> ourFactSetPaths = null;

        private static HashSet<string> ourFactSetTSFieldNames = null;
        /// <summary>
        /// Four lowercase names held with the default, case-sensitive string comparer, so any
        /// lookup must use the same casing to match.
        /// </summary>
        private static HashSet<string> ourCQMetaTSFields = new HashSet<string> { "symbol", "muts", "_seq", "timestamp" };

        /// <summary>
        /// Public, mutable sets of integer asset-type codes: any caller can add or remove codes,
        /// and membership is an exact integer match.
        /// </summary>
        public static HashSet<int> IDAPIOnlyAssetTypes = new HashSet<int>(new int[] { 21, 26, 27 });
        public static HashSet<int> IDAPIMappedToCEPTypes = new HashSet<int>(new int[] { 1, 2, 3, 4, 5, 6 });

        /// <summary>
        /// Describes one selectable time-series field: its name texts, flattened value and display
        /// types, unit, convertibility flags, and the bar kinds it applies to. The bar kinds are
        /// kept both as a letter string and as a flag mask.
        /// </summary>
        private class ELJTSFieldInfo : ITimeSeriesFieldInfo
        {
            public ELJTSFieldInfo(string name, string caption, string description, 
                                Type fieldType, Type displayType, string parentName, string excSuffixes, string unit,
                                bool isForexConvertible, bool isUnitConvertible, string targets, string targetsAndExchanges = "", 
                                bool isDefault = false, string evalFlavor = "", string internalName = "")
            {
                // ourNextID is static and post-incremented, so the first instance created in the
                // process gets ID 1 and each later one the next integer.
                ID = ourNextID++;
                Name = name;
                Caption = caption;
                Description = description;
                // A null type becomes FlatType.None. Otherwise the type is first mapped by
                // AdjustFieldType, so Price is flattened as double and the DalleZo Date as
                // CU.Date.
                FieldType = fieldType == null ? FlatType.None : FlatType.FromSystemType(AdjustFieldType(fieldType));
                DisplayType = displayType == null ? FlatType.None : FlatType.FromSystemType(AdjustFieldType(displayType));

                ParentName = parentName;

                ExcSuffixes = excSuffixes;
                // excSuffixes must be non-null, because Split is called on it. Empty pieces are
                // dropped, so "A,,B," yields the list ["A","B"].
                ExcSuffixesList = excSuffixes.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                Unit = unit;
                // Any field whose name contains "Volume" (case-sensitive match) is never forex
                // convertible, whatever the argument says.
                IsForexConvertible = isForexConvertible && !Name.Contains("Volume");
                IsUnitConvertible = isUnitConvertible;
                // Targets is never null after this line, so the Contains and IndexOfAny calls in
                // the mask expression can run.
                Targets = string.IsNullOrWhiteSpace(targets) ? "" : targets.Trim().ToUpperInvariant();
                TargetsMask = (Targets.Contains("T") ? ETargetType.ETTick : ETargetType.ETNone) |
                              (Targets.Contains("I") ? ETargetType.ETIntraday : ETargetType.ETNone) |
                              (Targets.Contains("D") ? ETargetType.ETDaily : ETargetType.ETNone) |
                              (Targets.IndexOfAny("WMQA".ToCharArray()) >= 0 ? ETargetType.ETWMQA : ETargetType.ETNone);
                TargetsAndExchanges = targetsAndExchanges;
                IsDefault = isDefault;
                EvalFlavor = evalFlavor;
                InternalName = internalName;
            }

            /// <summary>
            /// Builds a field from a record field. FormatType, when present, wins over FieldType as
            /// the value type. Both convertibility flags are true only for double or Price fields,
            /// and aggs serves as the target letters. When no targetsAndExchanges is given, it
            /// defaults to exchgName + ":" + aggs, so exchange "X" with aggs "DI" gives "X:DI".
            /// </summary>
            public ELJTSFieldInfo(RecordField rf, string parentName, string excSuffixes, string aggs, string exchgName, string targetsAndExchanges = null, bool isDefault = false)
                : this(rf.Name, rf.Caption, rf.Description, rf.FormatType == null ? rf.FieldType : rf.FormatType, rf.FormatType, parentName, excSuffixes, rf.UnitCode,
                    rf.FieldType == typeof(double) || rf.FieldType == typeof(Price), 
                    rf.FieldType == typeof(double) || rf.FieldType == typeof(Price), 
                    aggs,
                    string.IsNullOrEmpty(targetsAndExchanges) ? exchgName + ":" + aggs : targetsAndExchanges, isDefault)
            {
            }

            /// <summary>
            /// Builds a field from a chart series field. The name is reused as caption and
            /// description, and the unit is empty. Only double fields count as convertible, since
            /// Price is not checked here.
            /// </summary>
            public ELJTSFieldInfo(com.dallezo.jmaf.charts.TimeSeriesField tsf, string parentName, string excSuffixes, string aggs, string exchgName, string targetsAndExchanges = null, bool isDefault = false, string internalName = "")
                : this(tsf.Name, tsf.Name, tsf.Name, tsf.FormatType == null ? tsf.FieldClass : tsf.FormatType, 
                    tsf.FormatType, parentName, excSuffixes, "",
                    tsf.FieldClass == typeof(double), 
                    tsf.FieldClass == typeof(double), aggs,
                    string.IsNullOrEmpty(targetsAndExchanges) ? exchgName + ":" + aggs : targetsAndExchanges, isDefault)
            {
                // The chained constructor call passes no internal name, leaving InternalName as
                // "". It is therefore assigned here, after that constructor has run.
                InternalName = internalName;
            }

            /// <summary>
            /// Unwraps Nullable recursively before mapping, so Nullable&lt;Price&gt; becomes Price
            /// and then double. Types with no rule are returned unchanged.
            /// </summary>
            private Type AdjustFieldType(Type originalType)
            {
                if (originalType == typeof(Price))
                {
                    return typeof(double);
                }
                else if (originalType == typeof(DalleZo.Utility.Date))
                {
                    return typeof(CU.Date);
                }
                else if (Nullable.GetUnderlyingType(originalType) != null)
                {
                    return AdjustFieldType(Nullable.GetUnderlyingType(originalType));
                }
                else
                {
                    return originalType;
                }
            }

            /// <summary>
            /// Compares eight descriptive properties only. ID, Targets, TargetsMask, IsDefault,
            /// EvalFlavor and InternalName are ignored, so two infos that differ only in their
            /// targets are equal.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (!(obj is ELJTSFieldInfo)) return false;
                ELJTSFieldInfo fi = obj as ELJTSFieldInfo;
                return fi.Name == Name && fi.Caption == Caption && fi.Description == Description && 
                        fi.FieldType == FieldType && fi.DisplayType == DisplayType && fi.ParentName == ParentName &&
                        fi.ExcSuffixes == ExcSuffixes && fi.Unit == Unit;
            }

            public override int GetHashCode()
            {
                // Hashes only Name, Caption and Description, all three of which Equals also
                // compares, so equal infos hash alike. These three must be non-null here. The
                // arithmetic wraps on overflow in the default unchecked context.
                return Name.GetHashCode() + 13*(Caption.GetHashCode() + 13*Description.GetHashCode());
            }

            /// <summary>
            /// Appends each upper-cased character of targets that Targets does not yet contain,
            /// keeping the existing order, then rebuilds the mask. For example, Targets "D" merged
            /// with "id" becomes "DI", with mask ETIntraday|ETDaily.
            /// </summary>
            public void MergeTargets(string targets)
            {
                string ts = targets.ToUpper();
                for (int i = 0; i < ts.Length; i++)
                {
                    char c = ts[i];
                    if (Targets.IndexOf(c) < 0)
                    {
                        Targets = Targets + c;
                    }
                }

                // The mask is recomputed from the whole merged string, with the same letter rules
                // as the constructor, so it always reflects every letter held.
                TargetsMask = (Targets.Contains("T") ? ETargetType.ETTick : ETargetType.ETNone) |
                              (Targets.Contains("I") ? ETargetType.ETIntraday : ETargetType.ETNone) |
                              (Targets.Contains("D") ? ETargetType.ETDaily : ETargetType.ETNone) |
                              (Targets.IndexOfAny("WMQA".ToCharArray()) >= 0 ? ETargetType.ETWMQA : ETargetType.ETNone);
            }

            public override string ToString()
            {
                return Name + " " + Targets;
            }

            public int ID { get; private set; }
            public string Name { get; private set; }
            public string Caption { get; private set; }
            public string Description { get; private set; }
            public FlatType FieldType { get; private set; }
            public FlatType DisplayType { get; private set; }
            public string ExcSuffixes { get; private set; }
            public List<string> ExcSuffixesList { get; private set; }
            public string ExchangesAndTargets { get; private set; }
            public string ParentName { get; private set; }

            public string Unit { get; private set; }

            public bool IsForexConvertible { get; private set; }
            public bool IsUnitConvertible { get; private set; }
            public string Targets { get; private set; }
            public string TargetsAndExchanges { get; private set; }

            /// <summary>
            /// Each member is a distinct bit, so masks combine with OR and are tested with AND.
            /// </summary>
            [Flags]
            public enum ETargetType { ETNone = 0, ETTick = 0x1, ETIntraday = 0x2, ETDaily = 0x4, ETWMQA = 0x8 };
            public ETargetType TargetsMask { get; private set; }
            public bool IsDefault { get; private set; }
            public string EvalFlavor { get; private set; }

            /// <summary>
            /// The only publicly settable property; all the others are fixed once the constructor
            /// has run.
            /// </summary>
            public string TreePath { get; set; }

            public string InternalName { get; private set; }

            /// <summary>
            /// Shared by all instances, so IDs are unique across every ELJTSFieldInfo created, not
            /// per kit.
            /// </summary>
            private static int ourNextID = 1;
        }


        // Maps key: TimeSeriesField object to RecordField object for real-time data mapping
        private static Dictionary<DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesField, DalleZo.Avalanche.RecordSuite.RecordField>
            ourTSToRMapping = new Dictionary<DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesField, DalleZo.Avalanche.RecordSuite.RecordField>
            {
                {StandardFields.Open, OPEN},{StandardFields.High, HIGH},{StandardFields.Low, LOW},
                {StandardFields.Close, CLOSE},{StandardFields.Last, LAST},{StandardFields.Settlement, SETTLEMENT},
                {StandardFields.Volume, VOLUME},{StandardFields.OpenInterest, OPEN_INT}
            };

        #region TimeSeriesFacet

        /// <summary>
        /// Stays null until filled. The lookups below use null-conditional access and lowercase the
        /// requested name, so keys stored here must be lowercase to be found.
        /// </summary>
        private static Dictionary<string, RecordField> ourRecognitionRecordFieldsMap = null;
        private static List<ITimeSeriesFieldInfo> ourRecognitionFieldInfos = new List<ITimeSeriesFieldInfo>();

        /// <summary>
        /// Routes all History TimeSeries requests, except those coming from
        /// IDAPI resolution, to IDAPI to perform history queue management.
        /// </summary>
        /// <param name="symbol"></param>
        /// <param name="timeSeriesProperties"></param>
        /// <param name="beginTime"></param>
        /// <param name="endTime"></param>
        /// <param name="nBars"></param>
        /// <param name="isResolved"></param>
        /// <param name="isIDAPIResolved"></param>
        /// <param name="isIDAPIOnly"></param>
        /// <param name="searchForward"></param>
        /// <returns></returns>
        public HistoryTimeSeries GetHistoryTimeSeriesFor(SymbolName symbol, TimeSeriesProperties timeSeriesProperties, 
                        DateTime beginTime, DateTime endTime, int nBars, bool isResolved = false, bool isIDAPIResolved = false, bool isIDAPIOnly = false, bool searchForward = false)
        {
            // CQ field setup runs lazily on a history request. It is attempted on every call for
            // as long as myCQTSFieldInfos stays empty and the Liberator service is enabled and
            // initialized.
            if (myCQTSFieldInfos.Count == 0 && LiberatorWrapper.Enabled && LiberatorWrapper.Instance.Initialized)
            {
                InitializeCQ();
            }

            
            // Only IDAPI candidates take this branch; every other symbol goes straight on to
            // resolution and caching.
            if (IDAPIDataSource != null && IDAPIDataSource.IsIDAPICandidate(symbol.Decoded))
            {
                // Whenever a bar request initially reaches ELJKit, we should try to route it to the IDAPI-provided TimeSeriesFacet first, as long as it
                // is an IDAPI candidate. IDAPITimeSeriesFacet is the IDAPIDataSource property in ELJKit.
                // Whenever the request reaches IDAPI for retrieval after queuing, if the request is not resolved or if it carries a flag to organize
                // it into a proxy, continue with the normal logic of this method.
                if (!isIDAPIResolved)
                {
                    // On first arrival the request is wrapped in a proxy over the IDAPI data
                    // source. That proxy comes back into this method later with isIDAPIResolved
                    // set.
                    return new ELJIRTimeSeriesProxy( this, IDAPIDataSource, symbol, timeSeriesProperties, beginTime, endTime, nBars, true);
                }
                // Else if responses arriving here are supposed to be resolved against IDAPI only, try to find an IDAPI response.
                else if (timeSeriesProperties.Aggregation == Aggregation.Daily & isIDAPIOnly)
                {
                    // A resolved daily request marked IDAPI-only is answered directly by the IDAPI
                    // facet. If that yields null, the method falls through to the normal path.
                    HistoryTimeSeries ts = IDAPITimeSeriesFacet.GetHistoryTimeSeriesFor(symbol, timeSeriesProperties, beginTime, endTime, nBars);
                    if (ts != null) return ts;

                }
            }

            // If we are not told whether this HTS has been resolved, check to see if it needs to be, if so, route it to the resolver.
            if (!isResolved)
            { 
                // The decoded symbol is split into segments, so the resolver can decide from its
                // parts whether it needs resolution.
                ESignalSymbolNameSegmenter snParser = new ESignalSymbolNameSegmenter(symbol.Decoded, false);
                if(Resolver.ShouldResolve(snParser))
                {
                    // Resolvable symbols get a resolver proxy. Like the IDAPI proxy, it calls back
                    // with isResolved set, which skips this block.
                    return new ELJFRTimeSeriesProxy(Resolver, symbol, timeSeriesProperties, beginTime, endTime, nBars, true);
                }
                
                // Need to tweak symbol names before asking for history.
                symbol = TweakSymbolName(symbol);
            }

            ELJHistoricTimeSeries result = null;
            // Builds the cache key from the symbol, aggregation, end-time ticks, time reference
            // and fill. For example, it starts "ABC:<aggregation>:<ticks>:<timeref>:<fill>:".
            // beginTime, nBars and searchForward are not part of the key, so requests differing
            // only in those share one cached instance.
            string key = symbol.Decoded + ":" + timeSeriesProperties.Aggregation.ToString() + ":" + endTime.Ticks.ToString() + ":" +
                         timeSeriesProperties.TimeRefType + ":" + timeSeriesProperties.Fill + ":";
            if (!String.IsNullOrEmpty(timeSeriesProperties.TimeTemplate))
            {
                // Template hours are added to the key only when the manager has an entry for this
                // template and aggregation. An unknown template therefore produces the same key as
                // no template.
                TimeTemplateEntry entry = TimeTemplatesManager.Instance.GetEntryForTemplate(timeSeriesProperties.TimeTemplate, timeSeriesProperties.Aggregation);
                if (entry != null)
                {
                    key += entry.StartTime + "," + entry.EndTime + ":";
                }
            }

            if (!String.IsNullOrEmpty(timeSeriesProperties.TimeRange))
            {
                key += timeSeriesProperties.TimeRange + ":";
            }


            // Each key maps to at most one instance, because every Add below is preceded by this
            // lookup.
            result = myHistoryTimeSeries.ContainsKey(key) ? myHistoryTimeSeries[key] : null;

            if (result != null)
            {
                // A cache hit counts as a new reference. Each caller that receives an instance
                // holds one count on it.
                result.IncrementRefCount();
                return result;
            }
            else
            {
                logger.debug("Creating HTS for " + key + ", " + endTime.ToString());
                // Weekly and monthly average aggregations take priority over the IDFX and default
                // types.
                if(timeSeriesProperties.Aggregation.AggregationType == AggregationType.WeeklyAverage ||
                   timeSeriesProperties.Aggregation.AggregationType == AggregationType.MonthlyAverage)
                {
                    result = new ELJAveragedTimeSeries(this, mySession, symbol,
                                timeSeriesProperties, beginTime, endTime, nBars);
                }
                // new HTS for IDFX
                else if (IDFXParser.IsValidIdfxCurrencyPairSymbol(symbol.Decoded))
                {
                    // Valid IDFX currency-pair symbols get their own series type, built without a
                    // session or time range.
                    result = new ELJIDFXTimeSeries(this, symbol, timeSeriesProperties);
                }
                else
                {
                    result = new ELJHistoryTimeSeries(this, mySession, symbol,
                                timeSeriesProperties, beginTime, endTime, nBars, searchForward);
                }

                // The instance keeps its own key and reports disposal to
                // OnHistoryTimeSeriesDisposed, which can then find its cache entry by that key.
                result.Key = key;
                result.Disposed += new RefCountedDisposed(OnHistoryTimeSeriesDisposed);
                myHistoryTimeSeries.Add(key, result);

                return result;
            }
        }

        /// <summary>
        /// Indicates whether to throttle the time series updates. Always <c>false</c>; setting it has no effect.
        /// </summary>
        /// <value>
        /// <c>true</c> if [throttle time series updates]; otherwise, <c>false</c>.
        /// </value>
        public bool ThrottleTimeSeriesUpdates { get { return false; } set { } }

        private Dictionary<string, com.dallezo.jmaf.symbolinfo.SymbolInfoProvider> mySymbolInfos = new Dictionary<string, com.dallezo.jmaf.symbolinfo.SymbolInfoProvider>();

        /// <summary>
        /// The symbol's nSession-th trading session from the server's symbol info. The first call for a symbol
        /// requests that info and keeps it; until it has arrived, or for a session the symbol does not have,
        /// all four times are zero.
        /// </summary>
        public SessionTimes GetSessionTimes(SymbolName symbol, int nSession)
        {
            // Without a session, no info can be requested, so the all-zero times are returned
            // immediately.
            if (mySession == null)
                return new SessionTimes(0, 0, 0, 0);
            // Symbols are trimmed and upper-cased, so " abc" and "ABC" share one cached provider.
            string key = symbol.Decoded.Trim().ToUpperInvariant();
            com.dallezo.jmaf.symbolinfo.SymbolInfoProvider info;
            // The provider is stored even before its info is valid. Later calls reuse the same
            // object and read it once it has become valid.
            if (!mySymbolInfos.TryGetValue(key, out info))
            {
                info = mySession.GetSymbolInfoFor(key);
                mySymbolInfos.Add(key, info);
            }
            if (!info.SymbolInfoValid || nSession < 0 || nSession >= info.SessionCount)
                return new SessionTimes(0, 0, 0, 0);
            var session = info.GetTradingSession(nSession);
            // The end minute wraps past midnight. With a day constant of 1440, a start of 1020 and
            // a length of 480 give 1500 % 1440 = 60.
            int end = (session.StartingMinute + session.LengthInMinutes) % com.dallezo.jmaf.charts.util.TradingSession.minutesInADay;
            // Minutes are split into hour and minute, so 1020 becomes 17:00 and 60 becomes 01:00.
            return new SessionTimes(session.StartingMinute / 60, session.StartingMinute % 60, end / 60, end % 60);
        }

        /// <summary>
        /// The number of updates per second a given hts may display. Always 1; setting it has no effect.
        /// </summary>
        /// <value>
        /// The time series updates per second.
        /// </value>
        public int TimeSeriesUpdatesPerSecond { get { return 1; } set { } }

        /// <summary>
        /// Gets or sets a value indicating whether to use [CLOSE] when [LAST] field is not available and aggregation is daily.
        /// </summary>
        /// <value>
        /// <c>true</c> if [use close only for daily bars]; otherwise, <c>false</c>.
        /// </value>
        public bool UseCloseOnlyForDailyBars
        {
            get
            {
                return myUseCloseOnlyForDailyBars;
            }
            set
            {
                myUseCloseOnlyForDailyBars = value;
            }
        }

        #endregion

        #region IOptionChainFacet implementation

        /// <summary>
        /// Chains are cached by normalized root plus chain type. A new chain is added with its
        /// Disposed handler, while an existing one has its reference count raised.
        /// </summary>
        public IOptionChain GetOptionChainFor(string root, EOptionChainType type)
        {
            // Normalization makes " spx" and "SPX" map to the same cache entry.
            root = root.Trim().ToUpperInvariant();
            string key = root + ":" + type.ToString();
            ELJNativeOptionChain result = myOptionChains.ContainsKey(key) ? myOptionChains[key] : null;

            if (result == null)
            {
                result = new ELJNativeOptionChain(this, mySession, root, type);
                myOptionChains.Add(key, result);
                result.Disposed += OnOptionChainDisposed;
            }
            else
            {
                result.IncrementRefCount();
            }

            return result;
        }

        /// <summary>
        /// Removes the entry under the chain's own Key. That Key must equal the one built in
        /// GetOptionChainFor for the cache entry to be dropped.
        /// </summary>
        private void OnOptionChainDisposed(RefCounted obj)
        {
            ELJNativeOptionChain option = obj as ELJNativeOptionChain;
            if (myOptionChains.ContainsKey(option.Key))
            {
                myOptionChains.Remove(option.Key);
            }
        }

        #endregion

        #region IForexAndUnitConversionFacet implementation

        /// <summary>
        /// Gets the forex conversion manager for this facet.
        /// </summary>
        /// <returns>
        /// The forex manager provided by this facet
        /// </returns>
        public IForexManager GetForexConversion()
        {
            // The manager is created on first use and reused afterwards.
            if (myForexManager == null)
            {
                myForexManager = new ELJForexManager(this);
            }
            return myForexManager;
        }

        public IUnitManager GetUnitConversion()
        {
            if (myUnitManager == null)
            {
                myUnitManager = new MELVORIXUnitManager(this);
            }
            return myUnitManager;
        }

        #endregion

        #endregion

        #region MarketCenter Supports

        /// <summary>
        /// Marks the link as up but not yet authorized, and clears the terminated flag so
        /// IsConnectionTerminated reads false from this point.
        /// </summary>
        internal void OnServerConnectionEstablished()
        {
            myIsConnectionTerminated = false;
            myConnectionStatus = EConnectionStatus.Connecting;
            myConnectionStatusDescription = "Authorizing";
            if (ConnectionStatusChanged != null) ConnectionStatusChanged(this, myConnectionStatus);
        }
        /// <summary>
        /// Leaves the terminated flag untouched. Both getters are called first so the managers
        /// exist before their refresh calls. Listeners are notified only after forex and unit data
        /// have been refreshed.
        /// </summary>
        internal void OnAuthorizedServerConnectionEstablished()
        {
            myConnectionStatus = EConnectionStatus.Connected;
            myConnectionStatusDescription = "Connected";

            // Without these calls, myForexManager or myUnitManager could still be null on the
            // refresh lines below.
            GetForexConversion();
            GetUnitConversion();
            myForexManager.RefreshForexData();
            myUnitManager.RefreshUnits();

            if (ConnectionStatusChanged != null) ConnectionStatusChanged(this, myConnectionStatus);
        }

        /// <summary>
        /// The only handler here that sets the terminated flag.
        /// </summary>
        internal void OnServerConnectionTerminated()
        {
            myIsConnectionTerminated = true;
            myConnectionStatus = EConnectionStatus.NotConnected;
            myConnectionStatusDescription = "Disconnected";
            if (ConnectionStatusChanged != null) ConnectionStatusChanged(this, myConnectionStatus);
        }
        /// <summary>
        /// The reason is matched by case-sensitive prefix. For example, "Wrong Username or
        /// password" gives NotConnectedBadCredentials, and any other unmatched text gives
        /// NotConnected. The terminated flag is not changed here.
        /// </summary>
        internal void OnServerConnectionPermanentlyTerminated(string reason)
        {
            if(reason.StartsWith("Alternate"))
            {
                myConnectionStatus = EConnectionStatus.NotConnectedAltLogin;
            }
            else if (reason.StartsWith("Wrong Username"))
            {
                myConnectionStatus = EConnectionStatus.NotConnectedBadCredentials;
            }
            else
            {
                myConnectionStatus = EConnectionStatus.NotConnected;
            }
            myConnectionStatusDescription = "Connection Terminated: " + reason;
            if (ConnectionStatusChanged != null) ConnectionStatusChanged(this, myConnectionStatus);
        }

        /// <summary>
        /// Like the permanent case, this changes only the status and description, not the
        /// terminated flag.
        /// </summary>
        internal void OnSessionExpired()
        {
            myConnectionStatus = EConnectionStatus.NotConnected;
            myConnectionStatusDescription = "Connection Terminated: Session Expired";
            if (ConnectionStatusChanged != null) ConnectionStatusChanged(this, myConnectionStatus);
        }

        /// <summary>
        /// Gets the connection status.
        /// </summary>
        /// <value>
        /// The connection status.
        /// </value>
        public EConnectionStatus ConnectionStatus
        {
            get
            {
                return myConnectionStatus;
            }
        }

        public event ConnectionStatusChangedEvent ConnectionStatusChanged;
        public event Action InterestRatesReady;
        /// <summary>
        /// Gets the connection status description.
        /// </summary>
        /// <value>
        /// The connection status description.
        /// </value>
        public string ConnectionStatusDescription
        {
            get { return myConnectionStatusDescription; }
        }

        /// <summary>
        /// Returns the same text as ConnectionStatusDescription.
        /// </summary>
        public string ConnectionStatusString
        {
            get { return myConnectionStatusDescription; }
        }

        /// <summary>Gets a value indicating whether this instance is connection terminated.</summary>
        /// <value>
        /// 	<c>true</c> if this instance is connection terminated; otherwise, <c>false</c>.
        /// </value>
        public bool IsConnectionTerminated
        {
            get
            {
                return myIsConnectionTerminated;
            }
        }   

        /// <summary>
        /// Becomes true only at the end of InitInterestRates.
        /// </summary>
        public bool AreInterestReatesReady
        {
            get { return myAreInterestRatesReady; }
        }

        /// <summary>
        /// Gets the futures chain that corresponds to given root symbol.
        /// They must be from the same exchange to appear in one single chain.
        /// </summary>
        /// <param name="root">The root symbol as in the SymbolName of DataProviderSuite.</param>
        /// <param name="liveOnly">Should the resultant chain consists of only non-expired symbols?</param>
        /// <returns>An IFuturesChain instance representing available statistics</returns>
        /// Note: The querying of the future chains is left to the IFuturesChain
        /// implementation. The <c>liveOnly</c> parameter provides information about what
        /// kind of the FC is requested so that the implementation can decide what is the best
        /// way to fetch as little data as possible.
        public IFuturesChain GetFuturesChainFor(string root, bool liveOnly)
        {
            // Futures chains are cached by the exact root string, with no trimming or case
            // folding. liveOnly takes effect only when the chain is first created; a later call
            // with a different liveOnly returns the existing chain.
            IFuturesChain result = null;
            if (myFuturesChains.ContainsKey(root))
            {
                result = myFuturesChains[root];
            }
            else
            {
                result = new ELJFuturesChain(this, mySession, root, liveOnly);
                myFuturesChains.Add(root, result);
            }
            return result;
        }

        /// <summary>
        /// This functionality is implemented separately in ELJWeatherList.
        /// </summary>
        /// <param name="root">The root symbol as in the SymbolName of DataProviderSuite.</param>
        /// <returns>A weather list for today only or the futures chain represeting today and prev week.</returns>
        public IFuturesChain GetWeatherListFor(string root)
        {
            // Shares myFuturesChains with GetFuturesChainFor. If a root is used by both methods,
            // whichever object was created first is returned.
            IFuturesChain result = null;
            if (myFuturesChains.ContainsKey(root))
            {
                result = myFuturesChains[root];
            }
            else
            {
                result = new ELJWeatherList(this, root);
                myFuturesChains.Add(root, result);
            }
            return result;
        }

        /// <summary>
        /// Removes the cache entry for this root, so the next request builds a new chain.
        /// </summary>
        internal void FuturesChainDisposed(string root)
        {
            if (myFuturesChains.ContainsKey(root))
            {
                myFuturesChains.Remove(root);
            }
        }

        /// <summary>
        /// Gets the symbols list using the specified watchlist name and type of this watchlist. This may return null if WatchList
        /// support is not provided by this kit or no watch list by that name and type exists.The default type is <c>ESymbolsListType.WatchList</c>.
        /// </summary>
        /// <param name="root">Name of the watchlist (Origin must be My_)</param>
        /// <param name="listType">Type of the list</param>
        /// <returns>
        /// An interface through which the symbol list and the ground names can be queried or null if this call
        /// fails.
        /// </returns>
        public ISymbolsList GetSymbolsListFor(string root, ESymbolsListType listType)
        {
            // No caching: each call builds a new list object.
            return new ELJSymbolsList(this, mySession, root, listType);
        }

        public void RequestAliasesFor(IEnumerable<string> symbols, bool forRoots, Action<Dictionary<string, string>> callback)
        {
            mySession.RequestAliasesFor(symbols, forRoots, callback);
        }
        /// <summary>
        /// First tries another connection type. Only when the session reports no change, and
        /// someone has subscribed, is a reset requested.
        /// </summary>
        internal void OnConnectionProblem(ConnectionWatcher watcher, string problemMessage)
        {
            logger.info("Connection Problem: " + problemMessage);
            bool isChanged = mySession.ChangeConnectionType();
            if (!isChanged)
            {
                if(OnResetConnectionNeeded != null )
                {
                    // The reset is posted to the message queue, so subscribers run later from that
                    // queue rather than inside this callback.
                    MessageQueuePoster.Post(new VoidFunction(FireResetConnection));
                }
            }
        }

        /// <summary>
        /// The subscriber list is read again when the posted call runs, so the handlers invoked are
        /// those subscribed at that moment.
        /// </summary>
        private void FireResetConnection()
        {
            OnResetConnectionNeeded?.Invoke();
        }

        #endregion

        #region MarketDepthFacet implementation

        /// <summary>
        /// Each call wraps fresh session data in a new info object; nothing is cached.
        /// </summary>
        public DalleZo.Avalanche.MarketDepth.IMarketDepthInfo GetMarketDepthInfoFor(SymbolName symbol)
        {
            return new ELJMarketDepthInfo(symbol, mySession.GetMarketDepthInfoFor(symbol.Decoded));
        }

        /// <summary>
        /// Each call creates a new depth object with the given source, type, filter, view and
        /// grouping settings.
        /// </summary>
        public IMarketDepthData GetMarketDepthFor(SymbolName symbol, int sourceId, int typeId, int filterId,
            int view, int grouping, bool isClientAggregate)
        {
            return new ELJMarketDepth(mySession, symbol, sourceId, typeId, filterId, view, grouping, isClientAggregate);
        }
        #endregion

        #region Odds and Ends
        private static Dictionary<string, ELJMarketDepthInfo> ourMDInfoCache = new Dictionary<string, ELJMarketDepthInfo>();
        private static Dictionary<string, ELJMarketDepth> ourMDCache = new Dictionary<string, ELJMarketDepth>();

        #endregion

        /// <summary>
        /// Returns false when the map has not been built. Matching is case-insensitive because the
        /// name is lowercased before lookup.
        /// </summary>
        public bool IsAdditionalField(string fieldName)
        {
            return ourRecognitionRecordFieldsMap?.ContainsKey(fieldName.ToLowerInvariant()) ?? false;
        }

        /// <summary>
        /// Uses the same lowercasing and null handling as IsAdditionalField, returning null for an
        /// unknown name or when there is no map.
        /// </summary>
        public RecordField GetAdditionalRecordFieldFor(string fieldName)
        {
            if (ourRecognitionRecordFieldsMap?.ContainsKey(fieldName.ToLowerInvariant()) ?? false)
                return ourRecognitionRecordFieldsMap[fieldName.ToLowerInvariant()];
            return null;
        }

        /// <summary>
        /// The field name plays no part; every call returns the same shared facet, which may be
        /// null.
        /// </summary>
        public TimeAndSalesFacet GetAdditionalFacetFor(string fieldName)
        {
            return ourRecognitionTimeAndSalesFacet;
        }
    
    #region Interest Rates Facet Implementation
        /// <summary>
        /// Reads "intrate.count" items, each from keys like "item0.id", "item0.name", "item0.exch",
        /// "item0.isdefault" and "item0.value". A missing value gives a NaN rate. A missing count
        /// means zero items, which leads to the fallback below.
        /// </summary>
        private void InitInterestRates(Dictionary<string, string> initParams)
        {
            JavaProperties subProps = initParams.GetSubProperties("intrate.", false);
            int count = subProps.SafeGetInt("count", 0);
            for (int i = 0; i < count; i++)
            {
                string cur = subProps.GetProperty("item" + i + ".id", "");
                string name = subProps.GetProperty("item" + i + ".name", "");
                string exchs = subProps.GetProperty("item" + i + ".exch", "");
                bool isDefault = subProps.SafeGetBool("item" + i + ".isdefault", false);
                double val = subProps.SafeGetDouble("item" + i + ".value", double.NaN);
                InterestRate ir = new InterestRate(name, val);
                myInterestRateCurrencyIDs.Add(cur);
                myCurrencyToInterestRateMap[cur] = ir;
                // The first item always becomes the default, and any later item flagged isdefault
                // replaces it. With count 2 and item1 flagged, item1's currency ends up as the
                // default.
                if (isDefault || i == 0)
                {
                    myDefaultCurrency = cur;
                }

                // Only non-default items map exchanges. If two items list the same exchange, the
                // later item's currency wins.
                if (!isDefault)
                {
                    foreach (string exch in exchs.Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries))
                    {
                        if (!String.IsNullOrEmpty(exch))
                        {
                            myExchangeToCurrencyMap[exch] = cur;
                        }
                    }
                }
            }

            // The fallback is used only when no items were loaded and at least one "intratedef."
            // key exists. Its missing keys fall back to "us", "USD" and 0.145.
            if (myCurrencyToInterestRateMap.Count == 0)
            {
                JavaProperties defProps = initParams.GetSubProperties("intratedef.", false);
                if (defProps.Count > 0)
                {
                    string cur = defProps.GetProperty("id", "us");
                    string name = defProps.GetProperty("name", "USD");
                    double val = defProps.SafeGetDouble("value", 0.145);
                    InterestRate ir = new InterestRate(name, val);
                    myInterestRateCurrencyIDs.Add(cur);
                    myCurrencyToInterestRateMap[cur] = ir;
                    myDefaultCurrency = cur;
                }
            }

            // Readiness is set and announced even when no rate was loaded at all.
            myAreInterestRatesReady = true;
            FireInterestRatesReady();

            // A parent kit that is also an interest-rate facet fires its own event, so its
            // subscribers hear of the rates as well.
            if (ParentKit != null && ParentKit is InterestRatesFacet)
                ((InterestRatesFacet)ParentKit).FireInterestRatesReady();
        }

        public void FireInterestRatesReady()
        {
            if (InterestRatesReady != null)
                InterestRatesReady();
        }

        /// <summary>
        /// Matches the currency id exactly as it was read from the properties, so casing must
        /// agree.
        /// </summary>
        public InterestRate GetInterestRateForCurrency(string currencyId)
        {
            if (myCurrencyToInterestRateMap.ContainsKey(currencyId))
                return myCurrencyToInterestRateMap[currencyId];
            return null;
        }

        /// <summary>
        /// Goes from exchange to currency, then from currency to rate. The result is null if either
        /// step finds nothing.
        /// </summary>
        public InterestRate GetInterestRateForExchange(string exchange)
        {
            if (myExchangeToCurrencyMap.ContainsKey(exchange))
                return GetInterestRateForCurrency(myExchangeToCurrencyMap[exchange]);
            return null;
        }

        public string DefaultCurrency
        {
            get { return myDefaultCurrency; }
        }

        /// <summary>
        /// Returns a new array of the keys at the time of the call, so later changes to the map do
        /// not show in it.
        /// </summary>
        public string[] AllCurrencies
        {
            get { return myCurrencyToInterestRateMap.Keys.ToArray(); }
        }

        public string[] AllExchanges
        {
            get { return myExchangeToCurrencyMap.Keys.ToArray(); }
        }

        #endregion
    }
}
