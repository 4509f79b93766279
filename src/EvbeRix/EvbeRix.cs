/*
 * Wraps data requests for a futures symbol that may still have to be resolved to a concrete
 * contract. The three kinds of request are time series, records and format definitions. Each proxy
 * asks the ELJFuturesResolver on construction whether the symbol is resolved. If it is, the proxy
 * fetches the inner object from the resolver's Kit at once; if not, it registers itself as a
 * listener and reports a Downloading status until FuturesResolved is called. Until then, members
 * answer with placeholder values, and settings made meanwhile (requested fields, snapshot flags)
 * are kept so they can be applied once the inner object exists. After resolution, the inner
 * object's status and change events are re-raised with the proxy as sender, and dispose unhooks
 * those handlers, gives back the inner object's reference count and removes the listener.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DalleZo.Utility;
using DalleZo.Avalanche;
using DalleZo.Avalanche.Utility;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;

namespace EvbeRix
{
    class ELJFRTimeSeriesProxy: RefCountedStatusSource, HistoryTimeSeries, IFuturesResolverListener, DynamicFieldsTimeSeries
    {
        /// <summary>
        /// Live-series constructor; the MinValue times and -1 bar count are never passed to the Kit
        /// on the live path, but the Requested* properties will return them.
        /// </summary>
        public ELJFRTimeSeriesProxy(ELJFuturesResolver resolver, SymbolName symbolName, TimeSeriesProperties tsProperties)
            : this(resolver, symbolName, tsProperties, DateTime.MinValue, DateTime.MinValue, -1, false)
        {
            
        }

        /// <summary>
        /// Starts in Downloading with "Resolving Expiration"; the segmenter built from the decoded
        /// name is used both to test resolution and to get the resolved name, so both calls see the
        /// same split of the symbol.
        /// </summary>
        public ELJFRTimeSeriesProxy(ELJFuturesResolver resolver, SymbolName symbolName, TimeSeriesProperties tsProperties, DateTime startTime, DateTime endTime, int nBars, bool isHistoryRequest = true): base(StatusCode.Downloading, new SimpleStatusDescription("Resolving Expiration"))
        {
            myResolver = resolver;
            myIsHistoryRequest = isHistoryRequest;
            mySymbolName = symbolName;
            myTimeSeriesProperties = tsProperties;
            myStartTime = startTime;
            myEndTime = endTime;
            myNBars = nBars;

            ESignalSymbolNameSegmenter segmenter = new ESignalSymbolNameSegmenter(symbolName.Decoded, false);

            // When already resolved, history requests pass the stored range and bar count, while
            // live requests omit them.
            if (myResolver.IsResolved(mySymbolName, segmenter))
            {
                if (myIsHistoryRequest)
                {
                    myInnerObject = myResolver.Kit.GetHistoryTimeSeriesFor(myResolver.GetResolvedSymbolName(mySymbolName, segmenter), myTimeSeriesProperties, myStartTime,
                        myEndTime, myNBars, true, true);
                }
                else
                {
                    myInnerObject = myResolver.Kit.GetTimeSeriesFor(myResolver.GetResolvedSymbolName(mySymbolName, segmenter), myTimeSeriesProperties, true, true, false);
                }

                // Status is copied before subscribing so the proxy shows the inner state even if
                // the inner series never raises a change; ConnectEvents must come after the inner
                // object is assigned because it dereferences it.
                OnInnerObjectStatusChanged(null);
                ConnectEvents();
            }
            else
            {
                // Not yet resolved: the status text changes and FuturesResolved will later build
                // the inner series.
                SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Resolving symbol"));
                myResolver.AddResolverListener(mySymbolName, segmenter, this);
            }
        }

        /// <summary>
        /// These return the constructor arguments unchanged, including the live-series
        /// placeholders.
        /// </summary>
        public DateTime RequestedStartTime
        {
            get { return myStartTime; }
        }
        public DateTime RequestedEndTime
        {
            get { return myEndTime; }
        }
        public int RequestedNBars
        {
            get { return myNBars; }
        }


        #region TimeSeries interface
        public TimeSeriesField DefaultField
        {
            // Before resolution the default field comes from the Kit for the unresolved symbol
            // name.
            get { return myInnerObject == null? myResolver.Kit.GetDefaultFieldFor(mySymbolName, myTimeSeriesProperties): myInnerObject.DefaultField; }
        }
        #endregion

        #region Timeline interface

        public DateTime LastTime
        {
            // Before resolution LastTime is the UTC clock captured when the proxy was created,
            // FirstTime is MinValue and HasFirstTime is false.
            get { return myInnerObject == null? myDefaultLastTime: myInnerObject.LastTime; }
        }

        public DateTime FirstTime
        {
            get { return myInnerObject == null? DateTime.MinValue : myInnerObject.FirstTime; }
        }

        public bool HasFirstTime
        {
            get { return myInnerObject == null? false: myInnerObject.HasFirstTime; }
        }
        #endregion

        #region HistoryTimeseries interface
        public TimeSeriesDataInfo GetDataInfo()
        {
            return myInnerObject == null? new TimeSeriesDataInfo() : myInnerObject.GetDataInfo();
        }

        public bool Expired
        {
            get { return myInnerObject == null? false : myInnerObject.Expired; }
        }

        #endregion

        #region FieldCollection interface
        public TimeSeriesField[] Fields
        {
            get { return myInnerObject == null ? myResolver.Kit.GetFieldsFor(mySymbolName, myTimeSeriesProperties) : myInnerObject.Fields; }
        }
        #endregion

        #region DynamicFieldsTimeSeries interface
        public bool IsDynamic
        {
            // Unresolved, the proxy claims to be dynamic so callers keep sending
            // AddFieldToRequest, which it buffers; afterwards it is dynamic only if the inner
            // series implements the interface and says so.
            get { return myInnerObject == null? true : myInnerObject is DynamicFieldsTimeSeries ? ((DynamicFieldsTimeSeries)myInnerObject).IsDynamic : false; }
        }
        #endregion

        #region additional methods inherited from Timeline

        public Aggregation GetAggregation()
        {
            return myTimeSeriesProperties.Aggregation;
        }

        public TimeIterator GetSmallerOrEqualTimeIterator(DateTime d)
        {
            // Unresolved, the time iterator is simulated from the requested aggregation, and the
            // bar iterator below is the shared empty one.
            return myInnerObject == null? SimulatedTimeIterator.NewDefaultIteratorForAggregation(d, myTimeSeriesProperties.Aggregation) : myInnerObject.GetSmallerOrEqualTimeIterator(d);
        }

        public TimeSeriesIterator GetSmallerOrEqualIterator(DateTime d)
        {
            return myInnerObject == null ? DalleZo.Avalanche.TimeSeriesSuite.Utilities.EmptyTimeSeriesIterator.Instance : myInnerObject.GetSmallerOrEqualIterator(d);
        }

        public CanonicalSession[] GetSessions()
        {
            // Placeholder Monday-to-Friday session broken down with a zero offset, used only until
            // the inner series supplies its own sessions.
            return myInnerObject == null ? CanonicalSession.BreakDown(new TradingSession[] {new TradingSession(DayOfWeek.Monday, DayOfWeek.Friday, 540, 1020) }, TimeSpan.FromHours(0)) : myInnerObject.GetSessions();
        }
        #endregion

        #region additional methods inherited from HistoryTimeseries

        public object GetIdentity()
        {
            // Identity is the proxy itself until resolution and the inner identity afterwards,
            // which is why FuturesResolved raises TimelineIdentityChanged.
            return myInnerObject == null ? this : myInnerObject.GetIdentity();
        }

        #endregion



        #region additional methods inherited from DynamicFieldsTimeSeries
        /// <summary>
        /// The buffer keeps names upper-cased with no duplicates, so "bid" then "BID" leaves one
        /// entry "BID"; the inner series still receives the caller's original spelling. The buffer
        /// keeps growing after resolution too.
        /// </summary>
        public void AddFieldToRequest(string fieldName)
        {
            if (!myRequestedFields.Contains(fieldName.ToUpperInvariant()))
            {
                myRequestedFields.Add(fieldName.ToUpperInvariant());
            }

            if (myInnerObject != null && myInnerObject is DynamicFieldsTimeSeries)
            {
                ((DynamicFieldsTimeSeries)myInnerObject).AddFieldToRequest(fieldName);
            }
            
        }

        /// <summary>
        /// A dynamic inner series is asked directly; otherwise the buffer answers, matching
        /// case-insensitively through the upper-casing.
        /// </summary>
        public bool IsFieldRequested(string fieldName)
        {
            if (myInnerObject != null && myInnerObject is DynamicFieldsTimeSeries)
                return ((DynamicFieldsTimeSeries)myInnerObject).IsFieldRequested(fieldName);
            return myRequestedFields.Contains(fieldName.ToUpperInvariant());
        }
        #endregion
        #region Event forwards

        /// <summary>
        /// Used both as an event handler and called directly with null to copy status; it needs
        /// myInnerObject to be non-null.
        /// </summary>
        private void OnInnerObjectStatusChanged(StatusSource source)
        {
            SetStatus(myInnerObject.StatusCode, myInnerObject.StatusDescription);
        }
        
        /// <summary>
        /// Each forwarder swaps the sender for the proxy, so subscribers always see the object they
        /// subscribed to.
        /// </summary>
        private void OnInnerObjectBarsInRangeChanged(TimeSeries source, DateTime from, DateTime to, TimeSeriesField changedField)
        {
            if (BarsInRangeChanged != null)
            {
                BarsInRangeChanged(this, from, to, changedField);
            }
        }

        private void OnInnerObjectFieldsChanged(TimeSeries source)
        {
            if (FieldsChanged != null)
            {
                FieldsChanged(this);
            }
        }

        private void OnInnerObjectLastTimeChanged(Timeline source)
        {
            if (LastTimeChanged != null)
            {
                LastTimeChanged(this);
            }
        }

        private void OnInnerObjectFirstTimeChanged(Timeline source)
        {
            if (FirstTimeChanged != null)
            {
                FirstTimeChanged(this);
            }
        }

        private void OnInnerObjectTimelineChanged(Timeline source, DateTime from, DateTime to)
        {
            if (TimelineChanged != null)
            {
                TimelineChanged(this, from, to);
            }
        }

        private void OnInnerObjectTimelineIdentityChanged(Timeline source)
        {
            if (TimelineIdentityChanged != null)
            {
                TimelineIdentityChanged(this);
            }
        }

        #endregion

        /// <summary>
        /// Handlers come off before the reference is released so the proxy stops reacting to a
        /// series it no longer holds; the listener is removed in both branches, which covers
        /// disposal before resolution.
        /// </summary>
        protected override void dispose()
        {
            if (myInnerObject != null)
            {
                DisconnectEvents();
                myInnerObject.DecrementRefCount();
            }
            myResolver.RemoveResolverListener(this);
        }

        /// <summary>
        /// Removes itself as a listener, builds the inner series with the same request kind, and
        /// replays the buffered fields. Every placeholder answer may now differ, so it raises
        /// status, fields, a MinValue-to-MaxValue timeline change and an identity change.
        /// ConnectEvents comes last so only later inner changes are forwarded.
        /// </summary>
        public void FuturesResolved(SymbolName s, SymbolName resolvedsn)
        {
            myResolver.RemoveResolverListener(this);

            if (myIsHistoryRequest)
            {
                myInnerObject = myResolver.Kit.GetHistoryTimeSeriesFor(resolvedsn, myTimeSeriesProperties, myStartTime,
                        myEndTime, myNBars, true, true);
            }
            else
            {
                myInnerObject = myResolver.Kit.GetTimeSeriesFor(resolvedsn, myTimeSeriesProperties, true, true, false);
            }

            if (myInnerObject is DynamicFieldsTimeSeries)
            {
                foreach (string m in myRequestedFields)
                {
                    ((DynamicFieldsTimeSeries)myInnerObject).AddFieldToRequest(m);
                }
            }

            OnInnerObjectStatusChanged(null);
            OnInnerObjectFieldsChanged(null);
            OnInnerObjectTimelineChanged(null, DateTime.MinValue, DateTime.MaxValue);
            OnInnerObjectTimelineIdentityChanged(null);
            ConnectEvents();
        }

        private void ConnectEvents()
        {
            myInnerObject.StatusChangedEvent += OnInnerObjectStatusChanged;
            myInnerObject.BarsInRangeChanged += OnInnerObjectBarsInRangeChanged;
            myInnerObject.FieldsChanged += OnInnerObjectFieldsChanged;
            myInnerObject.LastTimeChanged += OnInnerObjectLastTimeChanged;
            myInnerObject.FirstTimeChanged += OnInnerObjectFirstTimeChanged;
            myInnerObject.TimelineChanged += OnInnerObjectTimelineChanged;
            myInnerObject.TimelineIdentityChanged += OnInnerObjectTimelineIdentityChanged;
        }

        
        private void DisconnectEvents()
        {
            myInnerObject.StatusChangedEvent -= OnInnerObjectStatusChanged;
            myInnerObject.BarsInRangeChanged -= OnInnerObjectBarsInRangeChanged;
            myInnerObject.FieldsChanged -= OnInnerObjectFieldsChanged;
            myInnerObject.LastTimeChanged -= OnInnerObjectLastTimeChanged;
            myInnerObject.FirstTimeChanged -= OnInnerObjectFirstTimeChanged;
            myInnerObject.TimelineChanged -= OnInnerObjectTimelineChanged;
            myInnerObject.TimelineIdentityChanged -= OnInnerObjectTimelineIdentityChanged;
        }

        /// <summary>
        /// These are raised only by the forwarders and by FuturesResolved.
        /// </summary>
        public event BarsInRangeChanged BarsInRangeChanged;
        public event FieldsChanged FieldsChanged;
        public event LastTimeChanged LastTimeChanged;
        public event FirstTimeChanged FirstTimeChanged;
        public event TimelineChanged TimelineChanged;
        public event TimelineIdentityChanged TimelineIdentityChanged;


        private SymbolName mySymbolName;
        private ELJFuturesResolver myResolver;
        /// <summary>
        /// Null until resolution; every member branches on it.
        /// </summary>
        private TimeSeries myInnerObject;

        TimeSeriesProperties myTimeSeriesProperties;
        DateTime myStartTime, myEndTime;
        int myNBars;

        /// <summary>
        /// Captured once when the field initializer runs, so it stays fixed until resolution.
        /// </summary>
        private DateTime myDefaultLastTime = DateTime.UtcNow;
        private List<string> myRequestedFields = new List<string>();
        /// <summary>
        /// Both constructor paths assign this, so the initializer value is only a default.
        /// </summary>
        private bool myIsHistoryRequest = true;
    }

    class ELJFRRecordProxy : RefCountedStatusSource, Record, IFuturesResolverListener
    {
        private ELJFuturesResolver myResolver;
        private Record myInnerObject;
        private SymbolName mySymbolName;

        /// <summary>
        /// These flags decide which Kit call FuturesResolved makes: bid/ask takes precedence over
        /// historic, which takes precedence over live.
        /// </summary>
        private bool myIsSnapshot;
        private bool myIsHistoric;
        private bool myIsBidAskHistoric;
        private DateTime myDateTime;
        private Aggregation myAggregation;
        private bool myExactTime;
        private int myIndex;
        private bool myFillForward;

        /// <summary>
        /// Live or snapshot request; both historic flags stay false. This constructor registers
        /// through the symbol-only listener overload.
        /// </summary>
        public ELJFRRecordProxy(ELJFuturesResolver resolver, SymbolName symbolName, bool isSnapshot)
            : base(StatusCode.Downloading, new SimpleStatusDescription("Resolving Expiration"))
        {
            mySymbolName = symbolName;
            myIsSnapshot = isSnapshot;
            myResolver = resolver;

            ESignalSymbolNameSegmenter segmenter = new ESignalSymbolNameSegmenter(mySymbolName.Decoded, false);

            if (myResolver.IsResolved(mySymbolName, segmenter))
            {

                myInnerObject = myResolver.Kit.GetRecordFor(myResolver.GetResolvedSymbolName(mySymbolName, segmenter), myIsSnapshot, true, true);
                OnInnerObjectStatusChanged(null);
                myInnerObject.StatusChangedEvent += OnInnerObjectStatusChanged;
                myInnerObject.FieldsChangedEvent += OnInnerObjectFieldsChanged;
            }
            else
            {
                SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Resolving symbol"));
                myResolver.AddResolverListener(mySymbolName, this);
            }

        }

        /// <summary>
        /// Historic record at forWhen with the given aggregation; exactTime is passed through to
        /// the Kit.
        /// </summary>
        public ELJFRRecordProxy(ELJFuturesResolver resolver, SymbolName symbolName, DateTime forWhen, Aggregation ag, bool exactTime) :
            base(StatusCode.Downloading, new SimpleStatusDescription("Resolving Expiration"))
        {
            myResolver = resolver;
            mySymbolName = symbolName;
            myIsSnapshot = false;
            myIsHistoric = true;
            myDateTime = forWhen;
            myExactTime = exactTime;
            myAggregation = ag;

            ESignalSymbolNameSegmenter segmenter = new ESignalSymbolNameSegmenter(mySymbolName.Decoded, false);

            if (myResolver.IsResolved(mySymbolName, segmenter))
            {

                myInnerObject = myResolver.Kit.GetHistoricRecordFor(myResolver.GetResolvedSymbolName(mySymbolName, segmenter),
                    myDateTime, myAggregation, myExactTime, true);
                OnInnerObjectStatusChanged(null);
                myInnerObject.StatusChangedEvent += OnInnerObjectStatusChanged;
                myInnerObject.FieldsChangedEvent += OnInnerObjectFieldsChanged;
            }
            else
            {
                SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Resolving symbol"));
                myResolver.AddResolverListener(mySymbolName, this);
            }
        }

        /// <summary>
        /// Bid/ask historic record; note the aggregation comes before the time here, unlike the
        /// historic constructor.
        /// </summary>
        public ELJFRRecordProxy(ELJFuturesResolver resolver, SymbolName symbolName,
            Aggregation ag, DateTime forWhen, int index, bool fillForward)
            : base(StatusCode.Downloading, new SimpleStatusDescription("Resolving Expiration"))
        {
            myResolver = resolver;
            mySymbolName = symbolName;
            myIsSnapshot = false;
            myIsBidAskHistoric = true;
            myDateTime = forWhen;
            myAggregation = ag;
            myIndex = index;
            myFillForward = fillForward;
            ESignalSymbolNameSegmenter segmenter = new ESignalSymbolNameSegmenter(mySymbolName.Decoded, false);

            if (myResolver.IsResolved(mySymbolName, segmenter))
            {

                myInnerObject = myResolver.Kit.GetHistoricBidAskRecordFor(myResolver.GetResolvedSymbolName(mySymbolName, segmenter), myAggregation,
                    myDateTime, myIndex, myFillForward, true, true);
                OnInnerObjectStatusChanged(null);
                myInnerObject.StatusChangedEvent += OnInnerObjectStatusChanged;
                myInnerObject.FieldsChangedEvent += OnInnerObjectFieldsChanged;
            }
            else
            {
                SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Resolving symbol"));
                myResolver.AddResolverListener(mySymbolName, this);
            }
        }
        
        #region Record Interface

        /// <summary>
        /// Stays false until an inner record exists.
        /// </summary>
        public bool Initialized
        {
            get
            {
                return myInnerObject != null && myInnerObject.Initialized;
            }
        }

        /// <summary>
        /// The setter stores locally and forwards; the getter prefers the inner value once one
        /// exists.
        /// </summary>
        public bool IsSnapshot
        {
            get
            {
                if (myInnerObject != null)
                    return myInnerObject.IsSnapshot;
                return myIsSnapshot;
            }
            set
            {
                myIsSnapshot = value;
                if (myInnerObject != null)
                {
                    myInnerObject.IsSnapshot = value;
                }
            }
        }

        /// <summary>
        /// Does nothing before resolution, since there is nothing to refresh yet.
        /// </summary>
        public void Refresh()
        {
            if (myInnerObject != null)
                myInnerObject.Refresh();
        }

        public event FieldsChangedDelegate FieldsChangedEvent;

        public RecordField[] GetFields()
        {
            // Unresolved, the field list comes from the Kit without any symbol.
            return myInnerObject == null ? myResolver.Kit.GetFields() : myInnerObject.GetFields();
        }

        /// <summary>
        /// SYMBOL always returns the requested name, even after resolution; DISPSYMBOL does so only
        /// before resolution. Other fields give their UndefinedValue until resolved; for example,
        /// reading LAST early returns LAST.UndefinedValue.
        /// </summary>
        public object ReadField(RecordField field)
        {
            if (field == StandardRecordFields.SYMBOL)
            {
                return mySymbolName;
            }

            if (field == StandardRecordFields.DISPSYMBOL && myInnerObject == null)
            {
                return mySymbolName;
            }

            return (myInnerObject == null) ? field.UndefinedValue : myInnerObject.ReadField(field);
        }
        #endregion

        /// <summary>
        /// The listener is removed first, then handlers are detached before the inner reference is
        /// released.
        /// </summary>
        protected override void dispose()
        {
            myResolver.RemoveResolverListener(this);
            if (myInnerObject != null)
            {
                myInnerObject.StatusChangedEvent -= OnInnerObjectStatusChanged;
                myInnerObject.FieldsChangedEvent -= OnInnerObjectFieldsChanged;
                myInnerObject.DecrementRefCount();
            }
        }

        /// <summary>
        /// Removes itself as a listener and builds the inner record from the flags set by the
        /// constructor that was used. After attaching handlers and copying status, it raises a
        /// fields change listing every field from GetFields, so subscribers re-read all values that
        /// were undefined before.
        /// </summary>
        public void FuturesResolved(SymbolName s, SymbolName resolvedsn)
        {
            myResolver.RemoveResolverListener(this);
            
            if (myIsBidAskHistoric)
            {
                myInnerObject = myResolver.Kit.GetHistoricBidAskRecordFor(resolvedsn, myAggregation, myDateTime, myIndex, myFillForward, true, true);
            }
            else if (myIsHistoric)
            {
                myInnerObject = myResolver.Kit.GetHistoricRecordFor(resolvedsn, myDateTime, myAggregation, myExactTime, true);
            }
            else
            {
                myInnerObject = myResolver.Kit.GetRecordFor(resolvedsn, myIsSnapshot, true, true);
            }

            // to immediately request data events in case of snapshot instid, retrieve some field
            myInnerObject.ReadField(StandardRecordFields.LAST);

            myInnerObject.StatusChangedEvent += OnInnerObjectStatusChanged;
            myInnerObject.FieldsChangedEvent += OnInnerObjectFieldsChanged;

            OnInnerObjectStatusChanged(null);
            OnInnerObjectFieldsChanged(this, GetFields());
        }


        /// <summary>
        /// Needs myInnerObject to be non-null, whether it runs as a handler or is called directly.
        /// </summary>
        private void OnInnerObjectStatusChanged(StatusSource source)
        {
            SetStatus(myInnerObject.StatusCode, myInnerObject.StatusDescription);
        }

        /// <summary>
        /// Replaces the sender with the proxy, as the time series forwarders do.
        /// </summary>
        private void OnInnerObjectFieldsChanged(Record record, RecordField[] changedFields)
        {
            if (FieldsChangedEvent != null)
            {
                FieldsChangedEvent(this, changedFields);
            }
        }
    }

    class ELJFRFormatDefProxy: RefCountedStatusSource, LiveFormatDef, IFuturesResolverListener
    {
        
        SymbolName mySymbolName;
        bool myIsSnapshot;
        ELJFuturesResolver myResolver;
        LiveFormatDef myInnerObject;

        /// <summary>
        /// Returned while unresolved; it is overwritten with the inner definition at construction
        /// or on every inner change.
        /// </summary>
        FormatDefinition myFormatDef = FormatDefinition.Create(2, 1, 1);

        public ELJFRFormatDefProxy(ELJFuturesResolver resolver, SymbolName symbolName, bool isSnapshot = false)
            : base(StatusCode.Downloading, new SimpleStatusDescription("Resolving Expiration"))
        {
            myResolver = resolver;
            mySymbolName = symbolName;
            myIsSnapshot = isSnapshot;

            ESignalSymbolNameSegmenter segmenter = new ESignalSymbolNameSegmenter(mySymbolName.Decoded, false);

            if (myResolver.IsResolved(mySymbolName, segmenter))
            {
                myInnerObject = myResolver.Kit.GetFormatDefFor(myResolver.GetResolvedSymbolName(mySymbolName, segmenter), myIsSnapshot, true);
                OnInnerObjectStatusChanged(null);
                myInnerObject.StatusChangedEvent += OnInnerObjectStatusChanged;
                myInnerObject.FormatDefChanged += OnInnerObjectFormatDefChanged;
                myFormatDef = myInnerObject.FormatDef;
            }
            else
            {
                // Unlike the other proxies, the pending status text here is "Downloading".
                SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Downloading"));
                myResolver.AddResolverListener(mySymbolName, this);
            }
        }

        #region Live Format Def Interface

        /// <summary>
        /// Returns the cached copy rather than reading the inner object;
        /// OnInnerObjectFormatDefChanged keeps it current.
        /// </summary>
        public FormatDefinition FormatDef
        {
            get
            {
                return myFormatDef;
            }
        }

        public event FormatDefChanged FormatDefChanged;
        
        public bool IsSnapshot
        {
            get
            {
                if (myInnerObject != null)
                    return myInnerObject.IsSnapshot;
                return myIsSnapshot;
            }
            // After resolution the value goes only to the inner object and myIsSnapshot keeps its
            // last pre-resolution value; the getter reads the inner object anyway.
            set
            {
                if (myInnerObject != null)
                    myInnerObject.IsSnapshot = value;
                else
                    myIsSnapshot = value;
            }
        }

        public void Refresh()
        {
            if (myInnerObject != null)
                myInnerObject.Refresh();
        }

        #endregion
        
        protected override void dispose()
        {
            myResolver.RemoveResolverListener(this);
            if (myInnerObject != null)
            {
                myInnerObject.StatusChangedEvent -= OnInnerObjectStatusChanged;
                myInnerObject.FormatDefChanged -= OnInnerObjectFormatDefChanged;
                myInnerObject.DecrementRefCount();
            }
        }

        /// <summary>
        /// The inner object is fetched with the snapshot flag as last set before resolution.
        /// Calling the change handler with null copies the real format into myFormatDef and raises
        /// FormatDefChanged, so subscribers drop the default.
        /// </summary>
        public void FuturesResolved(SymbolName s, SymbolName resolvedsn)
        {
            myResolver.RemoveResolverListener(this);
            myInnerObject = myResolver.Kit.GetFormatDefFor(resolvedsn, myIsSnapshot, true);
            myInnerObject.StatusChangedEvent += OnInnerObjectStatusChanged;
            myInnerObject.FormatDefChanged += OnInnerObjectFormatDefChanged;
            SetStatus(myInnerObject.StatusCode, myInnerObject.StatusDescription);
            OnInnerObjectFormatDefChanged(null);
        }

        private void OnInnerObjectStatusChanged(StatusSource source)
        {
            SetStatus(myInnerObject.StatusCode, myInnerObject.StatusDescription);
        }

        /// <summary>
        /// The argument is ignored; the definition is always read from myInnerObject, which must be
        /// set.
        /// </summary>
        private void OnInnerObjectFormatDefChanged(LiveFormatDef d)
        {
            myFormatDef = myInnerObject.FormatDef;
            if (FormatDefChanged != null)
            {
                FormatDefChanged(this);
            }
        }
    }
}
