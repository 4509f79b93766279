/*
 * Stands in for a history or live time series while the symbol is still being resolved, and later
 * forwards every call and event to a series obtained from ELJKit. Like the bid/ask record proxy,
 * it waits for the symbol's record to leave Downloading, which yields an optional CEP eSignal key,
 * and for the IDAPI resolver to finish. Both paths, and the calls the constructor may post to the
 * message queue, end in checkAndSubscribe. That method works out whether the symbol must be served
 * as IDAPI and which symbol to use, then creates the inner series and replays the requested
 * fields. It raises a burst of change events so subscribers drop the placeholder values they read
 * earlier. Until then most members return fixed defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalleZo.Avalanche;
using DalleZo.Avalanche.TimeSeriesSuite;
using AVSS = DalleZo.Avalanche.TimeSeriesSuite;
using DORLABEX.IDAPI.Interfaces;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;
using DalleZo.Avalanche.RecordSuite;

namespace EvbeRix
{
    class ELJIRTimeSeriesProxy :
        RefCountedStatusSource,//a proxy object exposing its status
        HistoryTimeSeries,//exposes a time series
        DynamicFieldsTimeSeries
    {
        private SymbolName mySymbolName;
        private IIDAPIResolver myResolver;
        /// <summary>
        /// Null until checkAndSubscribe runs; almost every member branches on it and falls back to
        /// a default.
        /// </summary>
        private TimeSeries myInnerObject;
        private TimeSeriesProperties myTimeSeriesProperties;
        private DateTime myStartTime;
        private DateTime myEndTime;
        private int myNBars;
        private ELJKit myKit;
        private IIDAPIDataSource myDataSource;
        private Record myRecord;
        /// <summary>
        /// Lets checkAndSubscribe build the inner series only once, although the record handler,
        /// the resolver handler and posted calls can all reach it.
        /// </summary>
        private bool myAmIResolved;
        /// <summary>
        /// Set when the record leaves Downloading with any final status, including an error.
        /// </summary>
        private bool myGotRecordFields;
        /// <summary>
        /// Only set when the record ended Ok and its key passed IsCEPSymbol.
        /// </summary>
        private string myeSignalName;

        /// <summary>
        /// Passes MinValue for both times, -1 bars and false, so this overload always builds a live
        /// series through GetTimeSeriesFor rather than a history request.
        /// </summary>
        public ELJIRTimeSeriesProxy(ELJKit kit, IIDAPIDataSource dataSource, SymbolName symbolName, TimeSeriesProperties tsProperties)
            :this(kit, dataSource, symbolName, tsProperties, DateTime.MinValue, DateTime.MinValue, -1, false)
        {

        }
        /// <summary>
        /// Returned as LastTime until the inner series exists; it is the construction time in UTC.
        /// </summary>
        private DateTime myDefaultLastTime = DateTime.UtcNow;

        // los campos solicitados seran agregados en la inicializacion de la serie!!!
        private List<String> myRequestedFields = new List<string>();
        /// <summary>
        /// Chooses GetHistoryTimeSeriesFor when true and GetTimeSeriesFor when false; the long
        /// constructor defaults it to true.
        /// </summary>
        private bool myIsHistoryRequest = true;

        public ELJIRTimeSeriesProxy(ELJKit kit, IIDAPIDataSource dataSource, SymbolName symbolName, TimeSeriesProperties tsProperties, DateTime startTime, DateTime endTime, int nBars,bool isHistoryRequest = true)
            : base(StatusCode.Downloading, new SimpleStatusDescription("Resolving IDAPI Symbol"))
        {
            myKit = kit;
            myDataSource = dataSource;
            myIsHistoryRequest = isHistoryRequest;
            mySymbolName = symbolName;
            myTimeSeriesProperties = tsProperties;
            myStartTime = startTime;
            myEndTime = endTime;
            myNBars = nBars;
            myRecord = myKit.GetRecordFor(symbolName, true);

            myRecord.StatusChangedEvent += onRecord_StatusChanged;
            myRecord.ReadField(StandardRecordFields.RESERVED_ESIGNAL_KEY);
            // A settled record may raise no further status change, so the handler is queued to run
            // after the constructor.
            if (myRecord.StatusCode != StatusCode.Downloading)
            {
                MessageQueuePoster.Post(new Action<StatusSource>(onRecord_StatusChanged), myRecord);
            }

            // When the symbol is already resolved, myResolver stays null, and checkAndSubscribe
            // treats that as ready.
            if (myDataSource.IsIDAPISymbolResolved(mySymbolName.Decoded))
            {
                MessageQueuePoster.Post(new Action(checkAndSubscribe));
            }
            else
            {
                myResolver = myDataSource.GetIDAPIResolver(mySymbolName.Decoded);
                myResolver.StatusChangedEvent += onResolver_StatusChanged;
            }
        }

        private void onRecord_StatusChanged(StatusSource source)
        {
            if (!ReferenceEquals(source, myRecord))
            {
                return; //sono onlu per my circumstances
            }
            if (myRecord.StatusCode == StatusCode.Downloading)
            {
                return;
            }

            myGotRecordFields = true;
            if (myRecord.StatusCode == StatusCode.Ok)
            {
                string eSignalKey = myRecord.ReadField(StandardRecordFields.RESERVED_ESIGNAL_KEY)?.ToString();
                if (ELJBidAskRequester.IsCEPSymbol(eSignalKey))
                {
                    myeSignalName = eSignalKey;
                }
            }
            checkAndSubscribe();
        }

        private void onResolver_StatusChanged(StatusSource source)
        {
            checkAndSubscribe();
        }

        private void checkAndSubscribe()
        {
            // Any resolver status other than Downloading, including an error, lets the
            // subscription proceed.
            if (myResolver != null && myResolver.StatusCode == StatusCode.Downloading)
            {
                return;
            }

            if (!myGotRecordFields)
            {
                return;
            }

            if (myAmIResolved)
            {
                return;
            }
            myAmIResolved = true;



            // IsIDAPISymbol is compared with true, so any other result counts as not IDAPI. A
            // known IDAPI symbol whose record ended in error is served as IDAPI directly.
            bool isKnownIDAPISymbol = myDataSource.IsIDAPISymbol(mySymbolName.Decoded) == true &&
                                        myRecord != null &&
                                        myRecord.StatusCode == StatusCode.Error;
            if (!isKnownIDAPISymbol)
            {
                if (myDataSource.IsIDAPISymbol(mySymbolName.Decoded) == true)
                {
                    var asset = myDataSource.GetResolverDataFor(mySymbolName.Decoded);

                    // Asset types in IDAPIOnlyAssetTypes are served as IDAPI and skip the checks
                    // below.
                    isKnownIDAPISymbol = ELJKit.IDAPIOnlyAssetTypes.Contains(asset.AssetTypeCode);
                    if (!isKnownIDAPISymbol)
                    {
                        if (myeSignalName == null) {
                            // Builds a case-insensitive set of IDAPI field names. For example,
                            // requested BID and ASK against IDAPI fields bid, ask and close all
                            // match, so the flag becomes true. An empty request list also passes,
                            // because All on an empty list is true.
                            var idapiFields = myKit.GetIDAPITimeSeriesFieldsForSymbol(mySymbolName.Decoded).Select(x => x.Name).ToHashSet(StringComparer.OrdinalIgnoreCase);
                            if (myRequestedFields.All(x => idapiFields.Contains(x)))
                            {
                                isKnownIDAPISymbol = true;
                            }
                        } else if (myTimeSeriesProperties.Aggregation.AggregationType == AggregationType.Intraday)
                        {
                            mySymbolName = new SymbolName(myeSignalName);
                        }
                    }

                }
            }
            if (myIsHistoryRequest)
            {
                myInnerObject = myKit.GetHistoryTimeSeriesFor(mySymbolName, myTimeSeriesProperties, myStartTime, myEndTime, myNBars, false, true, isKnownIDAPISymbol, false);
            }
            else
            {
                myInnerObject = myKit.GetTimeSeriesFor(mySymbolName, myTimeSeriesProperties, false, true, isKnownIDAPISymbol);
            }

            // Replays fields that were requested before the inner series existed.
            if (myInnerObject is DynamicFieldsTimeSeries)
            {
                foreach (string fieldName in this.myRequestedFields)
                    ((DynamicFieldsTimeSeries)myInnerObject).AddFieldToRequest(fieldName);
            }

            // Fires every change notification once, with a full MinValue–MaxValue timeline range
            // and an identity change, so listeners replace everything cached from the
            // placeholders. This happens before ConnectEvents, so nothing is forwarded twice.
            OnInnerObjectStatusChanged(null);
            OnInnerObjectFieldsChanged(null);
            OnInnerObjectTimelineChanged(null, DateTime.MinValue, DateTime.MaxValue);
            OnInnerObjectTimelineIdentityChanged(null);

            ConnectEvents();
        }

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

        public TimeSeriesField DefaultField
        {
            get
            {
                if (myInnerObject == null)
                {
                    // Before resolution, the default field and the field list come from the kit
                    // for the symbol and properties.
                    return myKit.GetDefaultFieldFor(mySymbolName, myTimeSeriesProperties);
                }
                else
                {
                    return myInnerObject.DefaultField;
                }

            }
        }

        public DateTime LastTime
        {
            get
            {
                if (myInnerObject == null)
                {
                    return myDefaultLastTime;
                }
                else
                {
                    return myInnerObject.LastTime;
                }

            }
        }

        public DateTime FirstTime
        {
            get
            {
                if (myInnerObject == null)
                {
                    return DateTime.MinValue;
                }
                else
                {
                    return myInnerObject.FirstTime;
                }
            }
        }

        public bool HasFirstTime
        {
            get
            {
                if (myInnerObject == null)
                {
                    return false;
                }
                else
                {
                    return myInnerObject.HasFirstTime;
                }

            }
        }


        public TimeSeriesDataInfo GetDataInfo()
        {
            if (myInnerObject == null)
            {
                return new TimeSeriesDataInfo();
            }
            else
            {
                return myInnerObject.GetDataInfo();
            }
        }

        public bool Expired
        {
            get
            {
                if (myInnerObject == null)
                {
                    return false;
                }
                else
                {
                    return myInnerObject.Expired;
                }

            }
        }

        public TimeSeriesField[] Fields
        {
            get
            {

                if (myInnerObject == null)
                {
                    return myKit.GetFieldsFor(mySymbolName, myTimeSeriesProperties);
                }
                else
                {
                    return myInnerObject.Fields;
                }
            }
        }

        public bool IsDynamic
        {
            get
            {
                // Reports dynamic while unresolved, so callers keep adding fields until the inner
                // series decides.
                return ((myInnerObject == null) || ((myInnerObject is DynamicFieldsTimeSeries) && ((DynamicFieldsTimeSeries)myInnerObject).IsDynamic));
            }
        }

        public Aggregation GetAggregation()
        {
            // Always taken from the construction properties, even after the inner series exists.
            return myTimeSeriesProperties.Aggregation;
        }

        public TimeIterator GetSmallerOrEqualTimeIterator(DateTime d)
        {
            if (myInnerObject == null)
            {
                // Placeholder iterators: a simulated time iterator for the aggregation and an
                // empty value iterator.
                return SimulatedTimeIterator.NewDefaultIteratorForAggregation(d, myTimeSeriesProperties.Aggregation);
            }
            else
            {
                return myInnerObject.GetSmallerOrEqualTimeIterator(d);
            }
        }

        public TimeSeriesIterator GetSmallerOrEqualIterator(DateTime d)
        {
            if (myInnerObject == null)
            {
                return DalleZo.Avalanche.TimeSeriesSuite.Utilities.EmptyTimeSeriesIterator.Instance;
            }
            else
            {
                return myInnerObject.GetSmallerOrEqualIterator(d);
            }
        }

        public CanonicalSession[] GetSessions()
        {
            if (myInnerObject == null)
            {
                // Placeholder schedule of a single Monday-to-Friday session built from 9*60 and
                // 17*60, broken down with a zero offset.
                return CanonicalSession.BreakDown(new TradingSession[] { new TradingSession(DayOfWeek.Monday, DayOfWeek.Friday, 9 * 60, 17 * 60) }, TimeSpan.FromHours(0));
            }
            else
            {
                return myInnerObject.GetSessions();
            }
        }
        public Object GetIdentity()
        {
            if (myInnerObject == null)
            {
                // Returns the proxy itself until resolution, which is why an identity change is
                // raised once the inner series is created.
                return this;
            }
            else
            {
                return myInnerObject.GetIdentity();
            }
        }

        public event BarsInRangeChanged BarsInRangeChanged;
        public event FieldsChanged FieldsChanged;
        public event LastTimeChanged LastTimeChanged;
        public event FirstTimeChanged FirstTimeChanged;
        public event TimelineChanged TimelineChanged;
        public event TimelineIdentityChanged TimelineIdentityChanged;
        private void OnInnerObjectStatusChanged(StatusSource source)
        {
            SetStatus(myInnerObject.StatusCode, myInnerObject.StatusDescription);
        }

        /// <summary>
        /// Each handler below re-raises the inner event with the proxy as sender, and only when the
        /// proxy's event has subscribers.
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

        protected override void dispose()
        {
            // Detaches from the inner series before dropping its reference, then releases the
            // resolver subscription and the record.
            if (myInnerObject != null)
            {
                DisconnectEvents();
                myInnerObject.DecrementRefCount();
            }
            if (myResolver != null)
            {
                myResolver.StatusChangedEvent -= onResolver_StatusChanged;
            }
            if (myRecord != null)
            {
                myRecord.StatusChangedEvent -= onRecord_StatusChanged;
                myRecord.DecrementRefCount();
                myRecord = null;
            }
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
        public void AddFieldToRequest(string fieldName)
        {
            // Stored upper-cased without duplicates, so later lookups must upper-case too; the
            // name passed on to a live inner series keeps the caller's casing.
            if (!this.myRequestedFields.Contains(fieldName.ToUpperInvariant()))
                this.myRequestedFields.Add(fieldName.ToUpperInvariant()); 
            
            if (this.myInnerObject != null && this.myInnerObject is DynamicFieldsTimeSeries)
                ((DynamicFieldsTimeSeries)this.myInnerObject).AddFieldToRequest(fieldName);
        }

        public bool IsFieldRequested(string fieldName)
        {
            // Once a dynamic inner series exists, it answers the query; otherwise the local
            // upper-cased list is checked.
            if (this.myInnerObject != null && this.myInnerObject is DynamicFieldsTimeSeries)
                return ((DynamicFieldsTimeSeries)this.myInnerObject).IsFieldRequested(fieldName);
            else
                return this.myRequestedFields.Contains(fieldName.ToUpperInvariant());
        }
    }
}
