/*
 * Wraps a base Kit and exposes the same facet interfaces by forwarding each call to a proxy facet
 * object. The proxy facet for each kind is built only on first access, and only if the base kit
 * implements the matching interface; otherwise the property returns null, so the forwarding
 * members for that facet throw NullReferenceException. Replacing the base kit or disposing
 * disposes every cached wrapper, so the next access rebuilds it against the current base. Futures,
 * weather, option chain and symbols list requests skip the wrappers and go straight to the base
 * kit. A runtime-generated proxy can also stand in for the base kit, sending each call to a
 * matching public ProxyKit method and otherwise to the base kit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DalleZo.Utility;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.MarketDepth;
using DalleZo.Avalanche.Forex;
using System.Reflection;

namespace DalleZo.Avalanche.ProxyKitSupport {
    /// <summary>
    /// Implements every facet interface itself, so callers can use a ProxyKit wherever the base
    /// kit's facets are expected, even when the base lacks some of them.
    /// </summary>
    public class ProxyKit : IDisposable, Kit, RecordFacet, SymbolInfoFacet, TimeSeriesFacet, TimeAndSalesFacet, ForexAndUnitConversionFacet, IFuturesChainFacet, IOptionChainFacet, MarketDepthFacet, ISymbolsListFacet {
        /// <summary>
        /// Cached facet wrappers. Each stays null until its property is first read, and ReleaseAll
        /// sets it back to null.
        /// </summary>
        protected ProxyRecordFacet myRecordFacet;
        ProxySymbolInfoFacet mySymbolInfoFacet;
        ProxyTimeSeriesFacet myTimeSeriesFacet;
        ProxyTimeAndSalesFacet myTimeAndSalesFacet;
        ProxyMarketDepthFacet myMarketDepthFacet;
        ProxyForexAndUnitConversionFacet myForexAndUnitConversionFacet;
        ProxySymbolsListFacet mySymbolsListFacet;
        /// <summary>
        /// May itself be another ProxyKit, which forms a chain that FindBaseNonProxyKit walks.
        /// </summary>
        protected Kit myBaseKit;
        /// <summary>
        /// Built once by GetDynamicProxy and never cleared, not even by ReleaseAll or the BaseKit
        /// setter. Its interface list is taken from the base kit at creation time, but each
        /// forwarded call uses whatever myBaseKit holds when the call is made.
        /// </summary>
        private object myDynamicProxy = null;

        /// <summary>
        /// Only stores the base kit; no wrapper is built yet. With a null base kit, every facet
        /// property returns null, because null as any interface is null.
        /// </summary>
        public ProxyKit(Kit baseKit) {
            myBaseKit = baseKit;
        }

        /// <summary>
        /// Falls back to the literal "UK" when the base kit is null or reports a null prefix.
        /// </summary>
        public virtual string KitPrefix { get{ return  myBaseKit?.KitPrefix ??  "UK"; }}

        /// <summary>
        /// The copy shares the same base kit but starts with no cached wrappers and no dynamic
        /// proxy. It is always a plain ProxyKit, even when called on a subclass.
        /// </summary>
        public ProxyKit Clone() {
            return new ProxyKit(myBaseKit);
        }

        /// <summary>
        /// Releases only the wrappers this kit created; the base kit is left undisposed.
        /// </summary>
        public virtual void Dispose() {
            ReleaseAll();
        }

        public Kit BaseKit {
            get {
                return myBaseKit;
            }

            // Releasing before the swap disposes wrappers built over the old base, and the next
            // facet access rebuilds them over the new value. Assigning the same kit again still
            // drops and rebuilds them.
            set {
                ReleaseAll();
                myBaseKit = value;
            }
        }

        /// <summary>
        /// Unwraps nested proxies until it reaches a kit that is not a ProxyKit. For example, proxy
        /// A over proxy B over kit K returns K; a null argument returns null, because the first
        /// cast yields null and the loop breaks.
        /// </summary>
        public static Kit FindBaseNonProxyKit(Kit kit) {
            Kit result = kit;
            for (; ; ) {
                ProxyKit proxyKit = result as ProxyKit;
                if (proxyKit == null)
                    break;
                result = proxyKit.BaseKit;
            }
            return result;
        }

    #region record suite

        /// <summary>
        /// Subscribes to the new wrapper's FieldsChanged so that field changes from the base are
        /// re-raised through this kit's own FieldsChanged event. ReleaseAll removes this
        /// subscription. Virtual, so subclasses can supply a different wrapper.
        /// </summary>
        public virtual ProxyRecordFacet RecordFacet {
            get {
                if (myRecordFacet == null) {
                    RecordFacet baseRecordFacet = myBaseKit as RecordFacet;
                    if (baseRecordFacet != null) {
                        myRecordFacet = new ProxyRecordFacet(baseRecordFacet);
                        myRecordFacet.FieldsChanged += new Action(OnBaseRecordFacetFieldsChanged);
                    }
                }
                return myRecordFacet;
            }
        }

    #endregion /record suite

    #region symbol info
        /// <summary>
        /// Same lazy pattern as RecordFacet. While the base kit lacks the interface, the cast is
        /// retried on every read and null is returned each time.
        /// </summary>
        public ProxySymbolInfoFacet SymbolInfoFacet {
            get {
                if (mySymbolInfoFacet == null) {
                    SymbolInfoFacet baseFacet = myBaseKit as SymbolInfoFacet;
                    if (baseFacet != null) {
                        mySymbolInfoFacet = new ProxySymbolInfoFacet(baseFacet);
                    }
                }
                return mySymbolInfoFacet;
            }
        }
    #endregion

    #region time series

        public ProxyTimeSeriesFacet TimeSeriesFacet {
            get {
                if (myTimeSeriesFacet == null) {
                    TimeSeriesFacet baseTimeSeriesFacet = myBaseKit as TimeSeriesFacet;
                    if (baseTimeSeriesFacet != null) {
                        myTimeSeriesFacet = new ProxyTimeSeriesFacet(baseTimeSeriesFacet);
                    }
                }
                return myTimeSeriesFacet;
            }
        }

    #endregion /time series

    #region time and sales

        public ProxyTimeAndSalesFacet TimeAndSalesFacet {
            get {
                if (myTimeAndSalesFacet == null) {
                    TimeAndSalesFacet baseTimeAndSalesFacet = myBaseKit as TimeAndSalesFacet;
                    if (baseTimeAndSalesFacet != null) {
                        myTimeAndSalesFacet = new ProxyTimeAndSalesFacet(baseTimeAndSalesFacet);
                    }
                }
                return myTimeAndSalesFacet;
            }
        }

    #endregion /time and sales

    #region market depth

        public ProxyMarketDepthFacet MarketDepthFacet {
            get {
                if (myMarketDepthFacet == null) {
                    MarketDepthFacet baseMDFacet = myBaseKit as MarketDepthFacet;
                    if (baseMDFacet != null) {
                        myMarketDepthFacet = new ProxyMarketDepthFacet(baseMDFacet);
                    }
                }
                return myMarketDepthFacet;
            }
        }

    #endregion /market depth

    #region forex & units

        public ProxyForexAndUnitConversionFacet ForexAndUnitConversionFacet {
            get {
                if (myForexAndUnitConversionFacet == null) {
                    ForexAndUnitConversionFacet baseForexAndUnitConversionFacet = myBaseKit as ForexAndUnitConversionFacet;
                    if (baseForexAndUnitConversionFacet != null) {
                        myForexAndUnitConversionFacet = new ProxyForexAndUnitConversionFacet(baseForexAndUnitConversionFacet);
                    }
                }
                return myForexAndUnitConversionFacet;
            }
        }

    #endregion /forex & units
        /// <summary>
        /// Built lazily like the other wrappers, but GetSymbolsListFor below calls the base kit
        /// directly and does not go through this wrapper.
        /// </summary>
        public ProxySymbolsListFacet SymbolsListFacet {
            get {
                if (mySymbolsListFacet == null) {
                    ISymbolsListFacet baseFacet = myBaseKit as ISymbolsListFacet;
                    if (baseFacet != null) {
                        mySymbolsListFacet = new ProxySymbolsListFacet(baseFacet);
                    }
                }
                return mySymbolsListFacet;
            }
        }

        /// <summary>
        /// Unsubscribes before disposing so the old record wrapper can no longer raise this kit's
        /// event. A freshly created delegate removes the earlier one because delegates compare
        /// equal by target and method. Each disposal runs through SafeDispose, so one failing
        /// wrapper does not stop the others, and all fields are nulled afterwards so the properties
        /// rebuild on demand.
        /// </summary>
        private void ReleaseAll() {
            if (myRecordFacet != null) {
                myRecordFacet.FieldsChanged -= new Action(OnBaseRecordFacetFieldsChanged);
            }

            SafeDispose(myRecordFacet);
            SafeDispose(mySymbolInfoFacet);
            SafeDispose(myTimeSeriesFacet);
            SafeDispose(myTimeAndSalesFacet);
            SafeDispose(myForexAndUnitConversionFacet);
            SafeDispose(myMarketDepthFacet);
            SafeDispose(mySymbolsListFacet);

            myRecordFacet = null;
            mySymbolInfoFacet = null;
            myTimeSeriesFacet = null;
            myTimeAndSalesFacet = null;
            myForexAndUnitConversionFacet = null;
            myMarketDepthFacet = null;
            mySymbolsListFacet = null;
        }

        /// <summary>
        /// Any exception from Dispose is swallowed; a null argument is ignored.
        /// </summary>
        private void SafeDispose(IDisposable d) {
            if (d != null) {
                try {
                    d.Dispose();
                }
                catch {
                }
            }
        }

    #region RecordSuite

        /// <summary>
        /// Each record member goes through the RecordFacet property, which builds the wrapper on
        /// first use. Because the property is virtual, a subclass override also changes where these
        /// calls land.
        /// </summary>
        public virtual Record GetRecordFor(SymbolName symbol) {
            return RecordFacet.GetRecordFor(symbol);
        }

        public virtual Record GetRecordFor(SymbolName symbol, bool isSnapshot) {
            return RecordFacet.GetRecordFor(symbol, isSnapshot);
        }

        public virtual Record GetHistoricRecordFor(SymbolName symbol, DateTime forWhen, Aggregation ag, bool exactTime) {
            return RecordFacet.GetHistoricRecordFor(symbol, forWhen, ag, exactTime);
        }

        public virtual Record GetHistoricBidAskRecordFor(SymbolName symbol, Aggregation ag, DateTime forWhen, int index, bool fillForward) {
            return RecordFacet.GetHistoricBidAskRecordFor(symbol, ag, forWhen, index, fillForward);
        }

        /// <summary>
        /// Relays the wrapper's change notification. The null check avoids invoking an event that
        /// has no subscribers.
        /// </summary>
        private void OnBaseRecordFacetFieldsChanged() {
            if (FieldsChanged != null) {
                FieldsChanged();
            }
        }

        public virtual RecordField[] GetFields() {
            return RecordFacet.GetFields();
        }

    #endregion /RecordSuite
        /// <summary>
        /// Raised both when the record wrapper reports a change and when a subclass calls
        /// FireFieldsChanged.
        /// </summary>
        public event Action FieldsChanged;
        protected void FireFieldsChanged() {
            if (FieldsChanged != null) {
                FieldsChanged();
            }
        }
        /// <summary>
        /// Reads and writes the setting on the current record wrapper, creating it if needed.
        /// </summary>
        public bool ThrottleRecordUpdates {
            get {
                return RecordFacet.ThrottleRecordUpdates;
            }

            set {
                RecordFacet.ThrottleRecordUpdates = value;
            }
        }

    #region SymbolInfo

        /// <summary>
        /// Symbol info members forward unchanged through the lazily built SymbolInfoFacet wrapper.
        /// </summary>
        public bool IsQuotesOnlySymbol(SymbolName s) {
            return SymbolInfoFacet.IsQuotesOnlySymbol(s);
        }

        public virtual LiveFormatDef GetFormatDefFor(SymbolName s) {
            return SymbolInfoFacet.GetFormatDefFor(s);
        }

        public virtual LiveFormatDef GetFormatDefFor(SymbolName s, bool isSnapshot) {
            return SymbolInfoFacet.GetFormatDefFor(s, isSnapshot);
        }

        public virtual ErgonomicName GetErgonomicNameFor(SymbolName s) {
            return SymbolInfoFacet.GetErgonomicNameFor(s);
        }

        public virtual ErgonomicName GetErgonomicNameFor(SymbolName s, bool isSnapshot) {
            return SymbolInfoFacet.GetErgonomicNameFor(s, isSnapshot);
        }

        public virtual TimeZoneOffset GetTimeZoneOffsetFor(SymbolName s) {
            return SymbolInfoFacet.GetTimeZoneOffsetFor(s);
        }

        public virtual TimeZoneOffset GetTimeZoneOffsetFor(SymbolName s, bool isSnapshot) {
            return SymbolInfoFacet.GetTimeZoneOffsetFor(s, isSnapshot);
        }

        public virtual CurrencyCode GetCurrency(SymbolName s) {
            return SymbolInfoFacet.GetCurrency(s);
        }

        public virtual void RequestAliasesFor(IEnumerable<string> symbols, bool forRoots, Action<Dictionary<string, string>> callback) {
            SymbolInfoFacet.RequestAliasesFor(symbols, forRoots, callback);
        }
    #endregion SymbolInfo

    #region TimeSeries

        /// <summary>
        /// Time series members forward unchanged through the lazily built TimeSeriesFacet wrapper.
        /// The flag and rate properties below read and write the wrapper's values.
        /// </summary>
        public virtual TimeSeries GetTimeSeriesFor(SymbolName symbol, TimeSeriesProperties timeSeriesProperties) {
            return TimeSeriesFacet.GetTimeSeriesFor(symbol, timeSeriesProperties);
        }

        public virtual HistoryTimeSeries GetHistoryTimeSeriesFor(SymbolName symbol, TimeSeriesProperties timeSeriesProperties, DateTime startTime, DateTime endTime, int nBars) {
            return TimeSeriesFacet.GetHistoryTimeSeriesFor(symbol, timeSeriesProperties, startTime, endTime, nBars);
        }

        public virtual TimeSeriesField[] GetFieldsFor(SymbolName symbol, TimeSeriesProperties timeSeriesProperties) {
            return TimeSeriesFacet.GetFieldsFor(symbol, timeSeriesProperties);
        }

        public virtual TimeSeriesField GetDefaultFieldFor(SymbolName symbol, TimeSeriesProperties timeSeriesProperties) {
            return TimeSeriesFacet.GetDefaultFieldFor(symbol, timeSeriesProperties);
        }

        public virtual ServerDataRange GetDataRangeFor(SymbolName symbol, Aggregation ag) {
            return TimeSeriesFacet.GetDataRangeFor(symbol, ag);
        }

        public virtual String GetMultiTimeRefList() {
            return TimeSeriesFacet.GetMultiTimeRefList();
        }
        public virtual String GetAdditionalFieldsForSymbol(String symbol, String exchange) {
            return TimeSeriesFacet.GetAdditionalFieldsForSymbol(symbol, exchange);
        }
        public virtual String GetTickFieldsForSymbol(String symbol, String exchange) {
            return TimeSeriesFacet.GetTickFieldsForSymbol(symbol, exchange);
        }

        public bool GaplessIntraday {
            get {
                return TimeSeriesFacet.GaplessIntraday;
            }

            set {
                TimeSeriesFacet.GaplessIntraday = value;
            }
        }

        public bool UseCloseOnlyForDailyBars {
            get {
                return TimeSeriesFacet.UseCloseOnlyForDailyBars;
            }

            set {
                TimeSeriesFacet.UseCloseOnlyForDailyBars = value;
            }
        }

        public bool FixSettleRange {
            get {
                return TimeSeriesFacet.FixSettleRange;
            }

            set {
                TimeSeriesFacet.FixSettleRange = value;
            }
        }

        public virtual SessionTimes GetSessionTimes(SymbolName symbol, int nSession) {
            return TimeSeriesFacet.GetSessionTimes(symbol, nSession);
        }

        public bool ThrottleTimeSeriesUpdates {
            get {
                return TimeSeriesFacet.ThrottleTimeSeriesUpdates;
            }

            set {
                TimeSeriesFacet.ThrottleTimeSeriesUpdates = value;
            }
        }

        public int TimeSeriesUpdatesPerSecond {
            get {
                return TimeSeriesFacet.TimeSeriesUpdatesPerSecond;
            }

            set {
                TimeSeriesFacet.TimeSeriesUpdatesPerSecond = value;
            }
        }

    #endregion /TimeSeries

    #region time and sales & L2

        /// <summary>
        /// The three overloads map one-to-one onto the wrapper's overloads. The wrapper registers
        /// and returns its own proxy series.
        /// </summary>
        public virtual TimeAndSalesSeries GetTimeAndSalesFor(SymbolName symbol, DateTime startTime, DateTime endTime, bool snapshot, bool combineTicks, int nBars) {
            return TimeAndSalesFacet.GetTimeAndSalesFor(symbol, startTime, endTime, snapshot, combineTicks, nBars);
        }

        public virtual TimeAndSalesSeries GetTimeAndSalesFor(SymbolName symbol, DateTime startTime, DateTime endTime, bool snapshot, bool combineTicks, int nBars, TimeAndSalesFilter valueFilter) {
            return TimeAndSalesFacet.GetTimeAndSalesFor(symbol, startTime, endTime, snapshot, combineTicks, nBars, valueFilter);
        }

        public virtual TimeAndSalesSeries GetTimeAndSalesFor(SymbolName symbol, DateTime startTime, DateTime endTime, bool snapshot, bool combineTicks, int nBars, int segmentSize, Action<string> debugCallback, string optionsString, bool littleEndian) {
            return TimeAndSalesFacet.GetTimeAndSalesFor(symbol, startTime, endTime, snapshot, combineTicks, nBars, segmentSize, debugCallback, optionsString, littleEndian);
        }

        public virtual LiveConditionFlags GetConditionFlags() {
            return TimeAndSalesFacet.GetConditionFlags();
        }

        public virtual WaterfallSeries GetWaterfallFor(SymbolName[] symbols, int nBars, TimeAndSalesFilter valueFilter) {
            return TimeAndSalesFacet.GetWaterfallFor(symbols, nBars, valueFilter);
        }

    #endregion /time and sales & L2

    #region market depth

        /// <summary>
        /// Market depth calls pass through a wrapper that forwards them unchanged to the base
        /// facet.
        /// </summary>
        public virtual IMarketDepthInfo GetMarketDepthInfoFor(SymbolName symbol) {
            return MarketDepthFacet.GetMarketDepthInfoFor(symbol);
        }

        public virtual IMarketDepthData GetMarketDepthFor(SymbolName symbol, int sourceId, int typeId, int filterId, int view, int grouping, bool isClientAggregate) {
            return MarketDepthFacet.GetMarketDepthFor(symbol, sourceId, typeId, filterId, view, grouping, isClientAggregate);
        }

    #endregion /market depth

    #region forex & unit convertion

        /// <summary>
        /// Forex and unit managers are obtained from the base facet through its wrapper.
        /// </summary>
        public virtual IForexManager GetForexConversion() {
            return ForexAndUnitConversionFacet.GetForexConversion();
        }

        public virtual IUnitManager GetUnitConversion() {
            return ForexAndUnitConversionFacet.GetUnitConversion();
        }

    #endregion /forex & unit convertion
        /// <summary>
        /// No wrapper is used here: the call goes straight to the current base kit and returns null
        /// when that kit does not implement IFuturesChainFacet.
        /// </summary>
        public virtual IFuturesChain GetFuturesChainFor(string root, bool liveOnly) {
            if (BaseKit is IFuturesChainFacet) {
                return ((IFuturesChainFacet)BaseKit).GetFuturesChainFor(root, liveOnly);
            }
            return null;
        }

        /// <summary>
        /// Uses the same futures-chain interface check as GetFuturesChainFor; returns null when it
        /// fails.
        /// </summary>
        public virtual IFuturesChain GetWeatherListFor(string root) {
            if (BaseKit is IFuturesChainFacet) {
                return ((IFuturesChainFacet)BaseKit).GetWeatherListFor(root);
            }
            return null;
        }

    #region OptionChain
        /// <summary>
        /// Goes straight to the base kit; returns null when the base kit is not an
        /// IOptionChainFacet.
        /// </summary>
        public virtual IOptionChain GetOptionChainFor(String root, EOptionChainType type) {
            if (BaseKit is IOptionChainFacet) {
                return ((IOptionChainFacet)BaseKit).GetOptionChainFor(root, type);
            }
            return null;
        }
    #endregion
        /// <summary>
        /// Asks the base kit directly rather than the SymbolsListFacet wrapper; returns null when
        /// the base kit lacks the interface.
        /// </summary>
        public  virtual ISymbolsList GetSymbolsListFor(string root, ESymbolsListType listType) {
            if(BaseKit is ISymbolsListFacet) {
                return ((ISymbolsListFacet)BaseKit).GetSymbolsListFor(root, listType);
            }
            return null;
        }

    #region dynamic proxy
        /// <summary>
        /// Creates the proxy on the first call and returns the same object afterwards. The proxy
        /// implements Kit because the interface list comes from the base kit's runtime type, which
        /// implements Kit.
        /// </summary>
        public Kit GetDynamicProxy() {
            if (myDynamicProxy == null) {
                myDynamicProxy = CreateDynamicProxy();
                IHeldByProxyKit held = myDynamicProxy as IHeldByProxyKit;
                ProxyKit proxyKit = held.GetProxyKitInternal();
            }
            return myDynamicProxy as Kit;
        }

        /// <summary>
        /// Hands the interface list and MyDynamicProxyMethodCall to DynamicProxy.Create, so every
        /// interface call on the generated object arrives at that handler.
        /// </summary>
        private object CreateDynamicProxy() {
            Type[] interfaces = GetDynamicProxyInterfaces();
            return DynamicProxy.Create(MyDynamicProxyMethodCall, interfaces);
        }

        /// <summary>
        /// Requires a non-null base kit. GetInterfaces on the runtime type returns inherited
        /// interfaces too, so the proxy covers every interface the base kit implements.
        /// IHeldByProxyKit is always added so callers can get back to this ProxyKit; DomObject is
        /// added only when it is not already in the list.
        /// </summary>
        private Type[] GetDynamicProxyInterfaces() {
            Type[] kitInterfaces = myBaseKit.GetType().GetInterfaces();

            // convert to arraylist so we can add the proxy-kit interface and the domobject interface if missing
            ArrayList allInterfaces = new ArrayList(kitInterfaces);

            allInterfaces.Add(typeof(IHeldByProxyKit));

            if (!allInterfaces.Contains(typeof(DomObject))) {
                allInterfaces.Add(typeof(DomObject));
            }

            return (Type[])allInterfaces.ToArray(typeof(Type));
        }

        /// <summary>
        /// Matches by name and exact parameter types against the public methods of ProxyKit. For
        /// example, an interface call to GetRecordFor(SymbolName) finds
        /// ProxyKit.GetRecordFor(SymbolName), and a property getter such as get_KitPrefix matches
        /// the same way. Methods declared only on a subclass are not found, because the lookup uses
        /// typeof(ProxyKit).
        /// </summary>
        private static bool ContainsMethod(MethodInfo method) {
            ParameterInfo[] parms = method.GetParameters();
            Type[] types = new Type[parms.Length];

            for (int i = 0; i < types.Length; i++) {
                types[i] = parms[i].ParameterType;
            }

            return ourType.GetMethod(method.Name, types) != null;
        }

        private static Type ourType = typeof(ProxyKit);

        /// <summary>
        /// Tries three routes in order: GetProxyKitInternal returns this kit; a method that
        /// ProxyKit declares publicly is invoked on this instance, so virtual overrides in
        /// subclasses still run; anything else is invoked reflectively on the current base kit. For
        /// calls handled here, the TargetInvocationException added by reflection is stripped, so
        /// the caller receives the original exception.
        /// </summary>
        private object MyDynamicProxyMethodCall(object proxy, MethodInfo method, object[] parameters) {
            bool proxied = false;
            object returned = null;
            if (method.Name == "GetProxyKitInternal") {
                returned = this;
                proxied = true;
            }
            else if (ContainsMethod(method)) {
                try {
                    returned = method.Invoke(this, parameters);
                    proxied = true;
                }
                catch (TargetInvocationException tie) {
                    throw tie.InnerException;
                }
            }

            if (!proxied) {
                returned = method.Invoke(myBaseKit, parameters);
            }

            return returned;
        }
    #endregion dynamic proxy proxy

        /// <summary>
        /// The getter reads only the record wrapper, while the setter writes both the record and
        /// symbol info wrappers so they agree. Both facets must exist, or the setter throws.
        /// </summary>
        public bool IsSnapshot_Default {
            get { return RecordFacet.IsSnapshot_Default; }
            set {
                RecordFacet.IsSnapshot_Default = value;
                SymbolInfoFacet.IsSnapshot_Default = value;
            }
        }
        /// <summary>
        /// Same split as IsSnapshot_Default: read from the record wrapper, written to both
        /// wrappers.
        /// </summary>
        public bool IsSnapshot_ForceDefault {
            get { return RecordFacet.IsSnapshot_ForceDefault; }
            set {
                RecordFacet.IsSnapshot_ForceDefault = value;
                SymbolInfoFacet.IsSnapshot_ForceDefault = value;
            }
        }
        /// <summary>
        /// Refreshes the record wrapper first, then the symbol info wrapper; both must be present.
        /// </summary>
        public void Refresh() {
            RecordFacet.Refresh();
            SymbolInfoFacet.Refresh();
        }
    }
}
