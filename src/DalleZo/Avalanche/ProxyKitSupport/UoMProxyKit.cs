/*
 * Wraps a base kit and forwards each facet call to it, converting only symbols that carry
 * units-of-measure data. KitSymbolNameParser splits each symbol value. Symbols with units of
 * measure get RecordUoM, UoMTimeSeries or UoMHistoryTimeSeries wrappers; other symbols go to the
 * base kit with the plain symbol. RecordUoM wrappers are cached by their UoM name in separate live
 * and snapshot maps, and each is removed when it raises Disposed. Field and connection status
 * changes from the base kit are raised again as this kit's events. SetForexManager stores the
 * forex and unit managers in two process-wide singletons.
 */
using System;
using System.Collections.Generic;
using DalleZo.Avalanche;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.Forex;
using CommonUtility;
using DalleZo.Avalanche.Utility;

namespace DalleZo.Avalanche.ProxyKitSupport
{
    /// <summary>
    /// Every facet call casts myBaseKit to the matching interface. A base kit that lacks that
    /// interface gives null, and the call throws, except for the ergonomic name overload that
    /// checks first.
    /// </summary>
    public class UoMProxyKit : ProxyKit, IConnectionStatus
    {
        /// <summary>
        /// Both maps are keyed by CreateKitSymbolUoMName, so one UoM symbol can have a live record
        /// and a snapshot record at the same time.
        /// </summary>
        Dictionary<string, RecordUoM> myUoMLiveRecords = new Dictionary<string, RecordUoM>{};
        Dictionary<string, RecordUoM> myUoMSnapshotRecords = new Dictionary<string, RecordUoM>{};
        public UoMProxyKit(Kit baseKit) : base(baseKit)
        {
            // Events are relayed only when the base kit implements both RecordFacet and
            // IConnectionStatus. Dispose checks the same condition before unsubscribing.
            if (myBaseKit != null && myBaseKit is RecordFacet && myBaseKit is IConnectionStatus)
            {
                (myBaseKit as RecordFacet).FieldsChanged += new Action(BaseObject_FieldsChanged);
                if (FieldsChanged != null)
                    FieldsChanged();

                (myBaseKit as IConnectionStatus).ConnectionStatusChanged += new ConnectionStatusChangedEvent(BaseObject_ConnectionStatusChanged);
                if (ConnectionStatusChanged != null)
                    ConnectionStatusChanged(this, (myBaseKit as IConnectionStatus).ConnectionStatus);
            }
        }

        /// <summary>
        /// Raises this kit's FieldsChanged whenever the base kit's fields change.
        /// </summary>
        private void BaseObject_FieldsChanged()
        {
            if (FieldsChanged != null)
                FieldsChanged();
        }

        public string KitPrefix
        {
            get { return "UK"; }
        }
        
        public override void Dispose()
        {
            // Guarded so a second Dispose does nothing, because myBaseKit is cleared below. The
            // handlers are removed only when the base kit implements both interfaces, as the constructor checks.
            if (myBaseKit != null)
            {
                if (myBaseKit is RecordFacet && myBaseKit is IConnectionStatus)
                {
                    (myBaseKit as RecordFacet).FieldsChanged -= new Action(BaseObject_FieldsChanged);
                    (myBaseKit as IConnectionStatus).ConnectionStatusChanged -= new ConnectionStatusChangedEvent(BaseObject_ConnectionStatusChanged);
                }

                // The proxy disposes the base kit it wraps, so the base kit must not be shared
                // with other owners that expect it to stay alive.
                myBaseKit.Dispose();
                myBaseKit = null;
            }
        }
        
        /** Strips off the extra data (like conversion) from the symbol and uses it to scale the record 
          * to the required UoM. A symbol without units of measure is requested from the base kit directly.
          */
        public override Record GetRecordFor(SymbolName symbol)
        {
            KitSymbolNameParser symbolParser = KitSymbolNameParser.Parse(symbol.Value);
            // A symbol without units of measure skips the cache entirely, and the base kit is
            // asked with the parsed plain symbol.
            if (symbolParser.hasUnitsOfMeasure)
            {
                RecordUoM record = null;
                String kitSymbolForUoM = symbolParser.CreateKitSymbolUoMName();
                // This overload uses only the live map. A cache hit adds a reference for the
                // caller.
                if (myUoMLiveRecords.ContainsKey(kitSymbolForUoM))
                {
                    record = myUoMLiveRecords[kitSymbolForUoM];
                    record.IncrementRefCount();
                }
                else
                {
                    // The snapshot flag is left unset (a null bool?), unlike the other overload,
                    // which always passes true or false.
                    record = new RecordUoM(symbolParser, default(bool?), myBaseKit as RecordFacet);
                    myUoMLiveRecords.Add(kitSymbolForUoM, record);
                    // Lets the map entry be removed when the record is disposed, so a later
                    // request creates a fresh wrapper.
                    record.Disposed += UoMrecordDisposed;
                }
                return record;
            }
            else
            {
                return (myBaseKit as RecordFacet).GetRecordFor(new SymbolName(symbolParser.Symbol));
            }
        }

        /// <summary>
        /// Chooses the map by the record's IsSnapshot and removes by record.myID. That ID must
        /// equal the key used when caching, or the entry stays.
        /// </summary>
        private void UoMrecordDisposed(RecordUoM record)
        {
            if (!record.IsSnapshot && myUoMLiveRecords.ContainsKey(record.myID))
            {
                myUoMLiveRecords.Remove(record.myID);
            }
            else if (record.IsSnapshot && myUoMSnapshotRecords.ContainsKey(record.myID))
            {
                myUoMSnapshotRecords.Remove(record.myID);
            }
        }
        
        /// <summary>
        /// Works like the single-argument overload but picks the live or snapshot map by
        /// isSnapshot. For example, requesting one UoM symbol once with false and once with true
        /// creates two RecordUoM instances, one in each map.
        /// </summary>
        public override Record GetRecordFor(SymbolName symbol, bool isSnapshot)
        {
            KitSymbolNameParser symbolParser = KitSymbolNameParser.Parse(symbol.Value);
            if (symbolParser.hasUnitsOfMeasure)
            {
                RecordUoM record = null;
                String kitSymbolForUoM = symbolParser.CreateKitSymbolUoMName();

                if (!isSnapshot && myUoMLiveRecords.ContainsKey(kitSymbolForUoM))
                {
                    record = myUoMLiveRecords[kitSymbolForUoM];
                }
                else if (isSnapshot && myUoMSnapshotRecords.ContainsKey(kitSymbolForUoM))
                {
                    record = myUoMSnapshotRecords[kitSymbolForUoM];
                }
                
                // A cached record gains a reference. A new record is stored in the map that
                // matches isSnapshot and is watched for disposal.
                if (record != null)
                {
                    record.IncrementRefCount();
                }
                else
                {
                    record = new RecordUoM(symbolParser, isSnapshot, myBaseKit as RecordFacet);
                    if (isSnapshot)
                        myUoMSnapshotRecords.Add(kitSymbolForUoM, record);
                    else
                        myUoMLiveRecords.Add(kitSymbolForUoM, record);

                    record.Disposed += UoMrecordDisposed;
                }
                return record;
            }
            else
            {
                return (myBaseKit as RecordFacet).GetRecordFor(new SymbolName(symbolParser.Symbol), isSnapshot);
            }
        }

        /** Shell method.
        */
        public override Record GetHistoricRecordFor(SymbolName symbol, DateTime forWhen, Aggregation ag, bool exactTime)
        {
            // Unlike GetRecordFor, the symbol is passed through unparsed, so any units-of-measure
            // data reaches the base kit as it stands.
            return (myBaseKit as RecordFacet).GetHistoricRecordFor(symbol, forWhen, ag, exactTime);
        }

        /**  Shell method 
          */
        public override Record GetHistoricBidAskRecordFor(SymbolName symbol, Aggregation ag,
            DateTime forWhen, int index, bool fillForward)
        {
            return (myBaseKit as RecordFacet).GetHistoricBidAskRecordFor(symbol, ag, forWhen, index, fillForward);
        }
        
        #region RecordFacet Members
        public event Action FieldsChanged;
        #endregion // RecordFacet Members

        #region Connection status
        /// <summary>
        /// After Dispose clears myBaseKit, this returns the enum value 0 and the two description
        /// properties return empty strings.
        /// </summary>
        public EConnectionStatus ConnectionStatus
        {
            get 
            {
                if (myBaseKit != null)
                    return (myBaseKit as IConnectionStatus).ConnectionStatus;
                else
                    return 0;
            }
        }

        public event ConnectionStatusChangedEvent ConnectionStatusChanged;

        public String ConnectionStatusDescription
        {
            get { return myBaseKit != null ? (myBaseKit as IConnectionStatus).ConnectionStatusDescription : ""; }
        }

        public String ConnectionStatusString
        {
            get { return myBaseKit != null ? (myBaseKit as IConnectionStatus).ConnectionStatusString : ""; }
        }

        //This handler will handle the base object connection status change.
        private void BaseObject_ConnectionStatusChanged(IConnectionStatus source, EConnectionStatus status)
        {       
            if (ConnectionStatusChanged != null)
                ConnectionStatusChanged(source, status);
        }
        #endregion //Connection status


        #region SymbolInfoFacet members
        /*
         * Methods from SymbolInfoFacet interface.
         */
        public override LiveFormatDef GetFormatDefFor(SymbolName s)
        {
            // Each symbol info call strips the units-of-measure data and asks the base kit about
            // the plain symbol.
            KitSymbolNameParser symbolParser = KitSymbolNameParser.Parse(s.Value);
            return (myBaseKit as SymbolInfoFacet).GetFormatDefFor(new SymbolName(symbolParser.Symbol));
        }

        public override ErgonomicName GetErgonomicNameFor(SymbolName s)
        {
            KitSymbolNameParser symbolParser = KitSymbolNameParser.Parse(s.Value);
            return (myBaseKit as SymbolInfoFacet).GetErgonomicNameFor(new SymbolName(symbolParser.Symbol));
        }

        public override TimeZoneOffset GetTimeZoneOffsetFor(SymbolName s)
        {
            KitSymbolNameParser symbolParser = KitSymbolNameParser.Parse(s.Value);
            return (myBaseKit as SymbolInfoFacet).GetTimeZoneOffsetFor(new SymbolName(symbolParser.Symbol));
        }

        public override CurrencyCode GetCurrency(SymbolName s)
        {
            KitSymbolNameParser symbolParser = KitSymbolNameParser.Parse(s.Value);
            return (myBaseKit as SymbolInfoFacet).GetCurrency(new SymbolName(symbolParser.Symbol));
        }

        public override LiveFormatDef GetFormatDefFor(SymbolName s, bool isSnapshot)
        {
            KitSymbolNameParser symbolParser = KitSymbolNameParser.Parse(s.Value);
            return (myBaseKit as SymbolInfoFacet).GetFormatDefFor(new SymbolName(symbolParser.Symbol), isSnapshot);
        }

        public override ErgonomicName GetErgonomicNameFor(SymbolName s, bool isSnapshot)
        {
            // This is the only overload that checks the base kit's type first, returning an
            // ErrorErgonomicName instead of failing when the kit lacks SymbolInfoFacet.
            if (myBaseKit is SymbolInfoFacet)
            {
                KitSymbolNameParser symbolParser = KitSymbolNameParser.Parse(s.Value);
                return (myBaseKit as SymbolInfoFacet).GetErgonomicNameFor(new SymbolName(symbolParser.Symbol), isSnapshot);
            }
            return new ErrorErgonomicName();
        }

        public override TimeZoneOffset GetTimeZoneOffsetFor(SymbolName s, bool isSnapshot)
        {
            KitSymbolNameParser symbolParser = KitSymbolNameParser.Parse(s.Value);
            return (myBaseKit as SymbolInfoFacet).GetTimeZoneOffsetFor(new SymbolName(symbolParser.Symbol), isSnapshot);
        }

        /*
         * End Methods from SymbolInfoFacet interface.
         */
        #endregion // SymbolInfoFacet members

        #region TimeSeriesFacet members
        /** Creates a live (or real-time) time series for a symbol with specified timeSeriesProperties. If the
          * symbol value carries units-of-measure parameters, an intermediate UoMTimeSeries is created for the
          * conversion; otherwise the request goes to the base kit.
          */
        public override TimeSeries GetTimeSeriesFor(SymbolName symbol, TimeSeriesProperties timeSeriesProperties)
        {
            KitSymbolNameParser symbolParser = KitSymbolNameParser.Parse(symbol.Value);
            if (symbolParser.hasUnitsOfMeasure)
            {
                // The time series is given this proxy rather than the base kit, so its own data
                // requests pass through the proxy's handling again.
                UoMTimeSeries uomTimeSeries = new UoMTimeSeries(symbolParser, timeSeriesProperties, this);
                return uomTimeSeries;
            }
            else
            {
                return (myBaseKit as TimeSeriesFacet).GetTimeSeriesFor(new SymbolName(symbolParser.Symbol), timeSeriesProperties);
            }
        }

        /** Creates a time series of history data for a symbol with specified timeSeriesProperties, 
          * startTime, endTime and nBars. If the symbol value carries units-of-measure parameters, an 
          * intermediate UoMHistoryTimeSeries is created for the conversion; otherwise the request goes 
          * to the base kit.
          */
        public override HistoryTimeSeries GetHistoryTimeSeriesFor(SymbolName symbol,
                TimeSeriesProperties timeSeriesProperties,
                DateTime startTime, DateTime endTime, int nBars)
        {
            KitSymbolNameParser symbolParser = KitSymbolNameParser.Parse(symbol.Value);
            if (symbolParser.hasUnitsOfMeasure)
            {
                // Same split as GetTimeSeriesFor, with the time range and bar count passed to the
                // UoM wrapper unchanged.
                UoMHistoryTimeSeries uomHistTimeSeries = new UoMHistoryTimeSeries(symbolParser, timeSeriesProperties, this, startTime, endTime, nBars);
                return uomHistTimeSeries;
            }
            else
            {
                return (myBaseKit as TimeSeriesFacet).GetHistoryTimeSeriesFor(new SymbolName(symbolParser.Symbol),
                    timeSeriesProperties, startTime, endTime, nBars);
            }
        }

        /// <summary>
        /// Fields and default fields always come from the base kit for the plain symbol, even when
        /// the symbol has units of measure.
        /// </summary>
        public override TimeSeriesField[] GetFieldsFor(SymbolName symbol, TimeSeriesProperties timeSeriesProperties)
        {
            KitSymbolNameParser symbolParser = KitSymbolNameParser.Parse(symbol.Value);
            return (myBaseKit as TimeSeriesFacet).GetFieldsFor(new SymbolName(symbolParser.Symbol), timeSeriesProperties);
        }

        public override TimeSeriesField GetDefaultFieldFor(SymbolName symbol, TimeSeriesProperties timeSeriesProperties)
        {
            KitSymbolNameParser symbolParser = KitSymbolNameParser.Parse(symbol.Value);
            return (myBaseKit as TimeSeriesFacet).GetDefaultFieldFor(new SymbolName(symbolParser.Symbol), timeSeriesProperties);
        }

        public override SessionTimes GetSessionTimes(SymbolName symbol, int nSession)
        {
            KitSymbolNameParser symbolParser = KitSymbolNameParser.Parse(symbol.Value);
            return (myBaseKit as TimeSeriesFacet).GetSessionTimes(new SymbolName(symbolParser.Symbol), nSession);
        }

        #endregion // TimeSeriesFacet members

        #region OptionChainFacet members
        public override IOptionChain GetOptionChainFor(string root, EOptionChainType type)
        {
            // The option chain root is passed unchanged, with no units-of-measure parsing.
            return (myBaseKit as IOptionChainFacet).GetOptionChainFor(root, type);
        }

        #endregion // OptionChainFacet members

        #region TimeAndSalesFacet members

        public TimeAndSalesSeries GetTimeAndSalesFor(SymbolName symbol, DateTime startTime, DateTime endTime,
            bool snapshot, bool combineTicks, int nBars)
        {
            // The symbol is not parsed here, so time and sales requests reach the base kit with
            // any units-of-measure data still in place.
            return (myBaseKit as TimeAndSalesFacet).GetTimeAndSalesFor(symbol, startTime, endTime,
                snapshot, combineTicks, nBars);
        }

        #endregion // TimeAndSalesFacet members

        #region FuturesChainFacet members

        public override IFuturesChain GetFuturesChainFor(string root, bool liveOnly)
        {
            // ItemWithUnitOfMeasure separates the item from the root, and only that item is sent
            // to the base kit.
            ItemWithUnitOfMeasure item = new ItemWithUnitOfMeasure(root);
            return (myBaseKit as IFuturesChainFacet).GetFuturesChainFor(item.item, liveOnly);
        }

        public override IFuturesChain GetWeatherListFor(string root)
        {
            ItemWithUnitOfMeasure item = new ItemWithUnitOfMeasure(root);
            return (myBaseKit as IFuturesChainFacet).GetWeatherListFor(item.item);
        }

        #endregion // FuturesChainFacet members

        #region ForexAndUnitConversionFacet members

        /// <summary>
        /// Conversion managers come from the base kit and are not taken from the ForexManager or
        /// UnitManager singletons.
        /// </summary>
        public override IForexManager GetForexConversion()
        {
            return (myBaseKit as ForexAndUnitConversionFacet).GetForexConversion();
        }

        public override IUnitManager GetUnitConversion()
        {
            return (myBaseKit as ForexAndUnitConversionFacet).GetUnitConversion();
        }

        #endregion // ForexAndUnitConversionFacet members

        #region SymbolsListFacet members
        public override ISymbolsList GetSymbolsListFor(string root, ESymbolsListType listType)
        {
            return (myBaseKit as ISymbolsListFacet).GetSymbolsListFor(root, listType);
        }
        #endregion SymbolsListFacet members

        /// <summary>
        /// Sets process-wide singletons, so the managers apply to every user of ForexManager and
        /// UnitManager, not just this kit.
        /// </summary>
        public void SetForexManager(IForexManager forexManager, IUnitManager unitManager)
        {
            ForexManager.Instance.Initialize(forexManager);
            UnitManager.Instance.Initialize(unitManager);
        }
    }

    //A singleton class to hold IForexManager object
    public class ForexManager
    {
        //instance of the class
        private static ForexManager forexManager = null;
        /// <summary>
        /// Stays null until Initialize is called, and a later Initialize replaces it.
        /// </summary>
        private IForexManager myForexManager = null;

        //property to get the singleton instance
        public static ForexManager Instance
        {
            // Creates the instance on first access, with no locking.
            get
            {
                if (forexManager == null)
                {
                    forexManager = new ForexManager();

                }
                return forexManager;

            }
        }

        private ForexManager()
        {
            myForexManager = null;
        }

        /// <summary>
        /// Stores the given manager, null included, and returns it unchanged from GetForexManager.
        /// </summary>
        public void Initialize(IForexManager forexManager)
        {
            myForexManager = forexManager;
        }

        public IForexManager GetForexManager()
        {
            return myForexManager;
        }
    }

    //A singleton class to hold IUnitManager object
    public class UnitManager
    {
        //instance of the class
        private static UnitManager unitManager = null;
        /// <summary>
        /// Stays null until Initialize is called, and a later Initialize replaces it.
        /// </summary>
        private IUnitManager myUnitManager = null;

        //property to get the singleton instance
        public static UnitManager Instance
        {
            // Creates the instance on first access, with no locking.
            get
            {
                if (unitManager == null)
                {
                    unitManager = new UnitManager();

                }
                return unitManager;

            }
        }

        private UnitManager()
        {
            myUnitManager = null;
        }

        /// <summary>
        /// Stores the given manager, null included, and returns it unchanged from GetUnitManager.
        /// </summary>
        public void Initialize(IUnitManager unitManager)
        {
            myUnitManager = unitManager;
        }

        public IUnitManager GetUnitManager()
        {
            return myUnitManager;
        }
    }
}
