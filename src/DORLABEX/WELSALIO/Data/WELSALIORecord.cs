/*
 * Keeps the live field values of one market, identified by MarketKey, and moves its status from
 * Downloading to Ok or Error as data arrives. Market data enters through SetValues and reference
 * data through ReferenceDataReceived. An optional underlying record can supply the product, hub
 * and strip fields. OnMarketDataProcessed decides when these parts are complete enough to report
 * Ok. Private orders are tracked per side and become the MyBid and MyOffer fields on the next
 * SetValues. Field reads and writes take a lock on myValues, and FieldsChanged listeners are
 * invoked only on the MessageQueuePoster thread.
 */
using CommonUtility;
using DORLABEX.WELSALIO.Interfaces;
using RenviRio;
using DalleZo.Avalanche;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Versioning;

namespace DORLABEX.WELSALIO.Data
{
    public class WELSALIORecord : RefCountedStatusSource, IITDSRecord
    {
        #region -- fields --

        private static readonly Logger logger = LoggerFactory.GetLogger(typeof(WELSALIORecord));

        /// <summary>
        /// Orders strip definitions by start time in epoch milliseconds, then by name, so two
        /// strips that start at the same instant still get a stable order.
        /// </summary>
        internal class StripComparer : IComparer<EvdaTia.StripDefinition>
        {
            public int Compare(EvdaTia.StripDefinition x, EvdaTia.StripDefinition y)
            {
                if (x.BeginMillis != y.BeginMillis)
                {
                    return x.BeginMillis.CompareTo(y.BeginMillis);
                }

                return string.Compare(x.Name, y.Name);
            }
        }

        /// <summary>
        /// Holds nine identity fields of a market: its market id, the product, hub and strip ids
        /// and names, and the strip's begin and end dates.
        /// </summary>
        private static readonly HashSet<WELSALIOField> staticFields = new HashSet<WELSALIOField>
        {
            WELSALIOFields.MarketID,
            WELSALIOFields.ProductId,
            WELSALIOFields.Product,
            WELSALIOFields.HubId,
            WELSALIOFields.Hub,
            WELSALIOFields.StripId,
            WELSALIOFields.Strip,
            WELSALIOFields.BeginDate,
            WELSALIOFields.EndDate
        };

        /// <summary>
        /// Set when a private bid or offer is added or removed. SetValues then recomputes that side
        /// and clears the flag. A set flag also stops SetValues from returning early on an update
        /// that carries only MarketID.
        /// </summary>
        private bool myIsMyBidDirty;
        private bool myIsMyOfferDirty;

        protected WELSALIODataSource myDataSource;
        protected string myWebICESymbol;
        protected string myESignalSymbol;
        protected bool myHaveReferenceData;
        protected bool myIsProductBlocked;

        protected IITDSRecord myUnderlyingRecord;
        protected bool myHaveUnderlyingData;

        /// <summary>
        /// True once an update with statistics has arrived. Without it, and without a WebICE
        /// symbol, OnMarketDataProcessed reports "No data".
        /// </summary>
        protected bool myGotMarketData;

        /// <summary>
        /// Lets dispose tell an Error record that never subscribed, or was already unsubscribed,
        /// from one that still holds a subscription.
        /// </summary>
        private bool myIsSubscribed;

        /// <summary>
        /// NaN means there is no own order on this side. These fields hold the last result of
        /// CalculateMyBid and CalculateMyOffer.
        /// </summary>
        private double myBidPrice = double.NaN;
        private double myBidQuantity = double.NaN;
        private double myOfferPrice = double.NaN;
        private double myOfferQuantity = double.NaN;

        /// <summary>
        /// One own order; its timestamp, price and quantity are converted once, on construction, to
        /// DateTime and double.
        /// </summary>
        private class PrivateOrder
        {
            public long ClientOrderId;
            public int CompanyId;
            public DateTime Timestamp;
            public double Price;
            public double Quantity;
            public bool IsBid;

            public PrivateOrder(long clientOrderId, int companyId, long timestampMillis, Ice.Common.DecimalValue price, Ice.Common.DecimalValue quantity, bool isBid)
            {
                ClientOrderId = clientOrderId;
                CompanyId = companyId;
                Timestamp = WELSALIODataSource.EpochMillisToDateTime(timestampMillis);
                Price = WELSALIODataSource.DecimalToDouble(price);
                Quantity = WELSALIODataSource.DecimalToDouble(quantity);
                IsBid = isBid;
            }
        }

        /// <summary>
        /// Own orders for each side, keyed by ClientOrderId, so adding the same id again replaces
        /// the earlier entry.
        /// </summary>
        private Dictionary<long, PrivateOrder> myBids = new Dictionary<long, PrivateOrder>();
        private Dictionary<long, PrivateOrder> myOffers = new Dictionary<long, PrivateOrder>();

        /// <summary>
        /// Current field values. This dictionary is also the lock object that guards the field
        /// state.
        /// </summary>
        protected Dictionary<IITDSField, object> myValues = new Dictionary<IITDSField, object>();

        /// <summary>
        /// Id of the underlying market, or -1 when none is known; OnMarketDataProcessed and
        /// ReferenceDataReceived both branch on -1.
        /// </summary>
        protected int myUnderlyingID = -1;

        #endregion


        /// <summary>
        /// Only a key greater than zero leads to a subscription. A key of zero or below leaves the
        /// record in Downloading without subscribing.
        /// </summary>
        public int MarketKey { get; protected set; }

        public string WebICESymbol
        {
            get { return myWebICESymbol; }
        }


        #region -- events -- 

        /// <summary>
        /// Raised with the set of fields that listeners should read again; fireFieldsChangedAsync
        /// delivers it on the posting thread.
        /// </summary>
        public event Action<IITDSRecord, HashSet<IITDSField>> FieldsChanged;

        #endregion



        #region -- constructor + dispose --

        /// <summary>
        /// Subscribes at once when the data source is connected. With a positive key but no
        /// connection, the record goes straight to Error "Disconnected" and waits for
        /// DataSourceConnected. Example: a key of 0 matches neither branch, so the record stays
        /// Downloading.
        /// </summary>
        public WELSALIORecord(WELSALIODataSource dataSource, int marketKey, string symbol = null, string eSignalSymbol = null)
            : base(StatusCode.Downloading, new SimpleStatusDescription("Downloading"))
        {
            myDataSource = dataSource;
            myWebICESymbol = symbol;
            myESignalSymbol = eSignalSymbol;
            MarketKey = marketKey;
            if (myDataSource.ConnectionStatus == EConnectionStatus.Connected && MarketKey > 0)
            {
                subscribe();
            }
            else if (MarketKey > 0)
            {
                this.SetStatus(StatusCode.Error, new SimpleStatusDescription("Disconnected"));
            }
        }

        /// <summary>
        /// Builds a record from the state held by a resolver proxy. Flags, prices, order maps and
        /// values are copied into new collections, though the PrivateOrder entries themselves are
        /// shared. The proxy's status is applied last, and no subscription is made here.
        /// </summary>
        public WELSALIORecord(WELSALIODataSource dataSource, int marketKey, string eSignalSymbol,
            WELSALIORecordMidResolverProxy proxy)
            : base(StatusCode.Downloading, new SimpleStatusDescription("Downloading"))
        {
            myDataSource = dataSource;
            myWebICESymbol = null;
            myESignalSymbol = eSignalSymbol;
            MarketKey = marketKey;

            myGotMarketData = proxy.myGotMarketData;
            myHaveReferenceData = proxy.myHaveReferenceData;
            myHaveUnderlyingData = proxy.myHaveUnderlyingData;
            myIsProductBlocked = proxy.myIsProductBlocked;

            myIsMyBidDirty = proxy.myIsMyBidDirty;
            myIsMyOfferDirty = proxy.myIsMyOfferDirty;

            myBidPrice = proxy.myBidPrice;
            myBidQuantity = proxy.myBidQuantity;
            myOfferPrice = proxy.myOfferPrice;
            myOfferQuantity = proxy.myOfferQuantity;

            myBids = new Dictionary<long, PrivateOrder>(proxy.myBids);
            myOffers = new Dictionary<long, PrivateOrder>(proxy.myOffers);
            myUnderlyingID = proxy.myUnderlyingID;
            myUnderlyingRecord = proxy.myUnderlyingRecord;

            // Copies the proxy's map under the proxy's own lock, so a concurrent update cannot
            // change it in the middle of the copy.
            lock (proxy.myValues)
            {
                myValues = new Dictionary<IITDSField, object>(proxy.myValues);
            }

            this.SetStatus(proxy.StatusCode, proxy.StatusDescription);
        }

        #endregion


        #region -- EventHandlers --

        /// <summary>
        /// Goes back to Downloading and subscribes again; OnMarketDataProcessed later moves the
        /// status on.
        /// </summary>
        public virtual void DataSourceConnected()
        {
            if (myDataSource.ConnectionStatus == EConnectionStatus.Connected && MarketKey > 0)
            {
                this.SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Downloading"));
                subscribe();
            }
        }

        /// <summary>
        /// Drops all data and flags back to their initial state and reports every previously
        /// populated field as changed, so listeners see those fields empty. It then sets Error.
        /// Clearing myIsSubscribed means a later dispose sends no unsubscribe.
        /// </summary>
        public virtual void DataSourceDisconnected()
        {
            lock (myValues)
            {
                var empty = new HashSet<IITDSField>(myValues.Keys);
                myValues.Clear();
                myBidPrice = double.NaN;
                myBidQuantity = double.NaN;
                myOfferPrice = double.NaN;
                myOfferQuantity = double.NaN;
                myBids.Clear();
                myOffers.Clear();
                myGotMarketData = myHaveReferenceData = myHaveUnderlyingData = false;
                myUnderlyingID = -1;
                myIsSubscribed = false;

                fireFieldsChangedAsync(empty);
            }
            this.SetStatusAsync(StatusCode.Error, new SimpleStatusDescription("Disconnected"));
        }

        #endregion

        /// <summary>
        /// Returns a copy, so the caller can iterate over it without holding the lock.
        /// </summary>
        public HashSet<IITDSField> GetPopulatedFields()
        {
            lock (myValues)
            {
                return myValues.Keys.ToHashSet();
            }
        }

        /// <summary>
        /// When called off the posting thread, it posts itself with the same set and returns, so
        /// the status check runs at delivery time. Listeners are invoked only when the record is Ok
        /// or has a WebICE symbol. Records with a symbol therefore also report while Downloading or
        /// in Error.
        /// </summary>
        protected void fireFieldsChangedAsync(HashSet<IITDSField> fields)
        {
            if (MessageQueuePoster.IsPostingThread)
            {
                if (StatusCode == StatusCode.Ok || !string.IsNullOrEmpty(myWebICESymbol))
                {
                    FieldsChanged?.Invoke(this, fields);
                }
            }
            else
            {
                MessageQueuePoster.Post(new Action<HashSet<IITDSField>>(fireFieldsChangedAsync), fields);
            }
        }

        #region -- reading values --

        /// <summary>
        /// Returns NaN both when the field is not a double field and when it has no value yet.
        /// </summary>
        public virtual double ReadDoubleField(IITDSField field)
        {
            if (field.Type != typeof(double))
                return double.NaN;

            lock (myValues)
            {
                return myValues.ContainsKey(field) ? (double)myValues[field] : double.NaN;
            }
        }

        /// <summary>
        /// int.MinValue marks a missing value; SetValues relies on it to tell whether ProductId is
        /// known.
        /// </summary>
        public virtual int ReadIntField(IITDSField field)
        {
            if (field.Type != typeof(int))
                return int.MinValue;

            lock (myValues)
            {
                return myValues.ContainsKey(field) ? (int)myValues[field] : int.MinValue;
            }
        }

        /// <summary>
        /// Returns null when the field has never been set.
        /// </summary>
        public virtual object ReadField(IITDSField field)
        {
            lock (myValues)
            {
                return myValues.ContainsKey(field) ? myValues[field] : null;
            }
        }

        #endregion


        /// <summary>
        /// An Error status without a live subscription has nothing to remove.
        /// </summary>
        protected override void dispose()
        {
            // remove subscription
            if (StatusCode != StatusCode.Error || myIsSubscribed)
            {
                // Example: a record built while disconnected is in Error with myIsSubscribed
                // false, so no unsubscribe is sent. A record in Downloading or Ok always
                // unsubscribes.
                myDataSource.UnsubscribeFromData(MarketKey, WebICESymbol, false);
            }

            // Releases the underlying record and its status handler if one is still held.
            disposeUnderlyingRecord();
        }

        /// <summary>
        /// Reports usage before subscribing; the flag tells dispose that an unsubscribe is owed.
        /// </summary>
        protected void subscribe()
        {
            myDataSource.DoRecordUsageTracking(myWebICESymbol, myESignalSymbol, MarketKey, false);
            myDataSource.SubscribeToData(MarketKey);
            myIsSubscribed = true;
        }

        /// <summary>
        /// Called when the market id is rejected. The subscription is removed at once and the flag
        /// cleared, so dispose does not unsubscribe a second time.
        /// </summary>
        internal void SetErrorInvalidMarketId()
        {
            myDataSource.UnsubscribeFromData(MarketKey, null, true);
            myIsSubscribed = false;
            this.SetStatusAsync(StatusCode.Error, new SimpleStatusDescription("Unknown MarketId"));
        }

        /// <summary>
        /// Decides whether the record can leave Downloading. Because &amp;&amp; binds tighter than
        /// ||, a blocked product always yields Error "No data", whatever the current status.
        /// </summary>
        internal void OnMarketDataProcessed()
        {
            if (StatusCode == StatusCode.Downloading && !myGotMarketData && string.IsNullOrEmpty(WebICESymbol) ||
                myIsProductBlocked)
            {
                this.SetStatusAsync(StatusCode.Error, new SimpleStatusDescription("No data"));
                logger.warn("Set Error Status for " + (myWebICESymbol ?? MarketKey.ToString()));
            }
            else lock (myValues)
            {
                // Ok needs the reference data when a ProductId is known, and the underlying data
                // when an underlying id is known. Example: market data has arrived and ProductId
                // is set, but reference data is pending; the record stays Downloading until
                // ReferenceDataReceived calls here again. On Ok, every populated field is
                // reported.
                if (StatusCode == StatusCode.Downloading
                    && (!myValues.ContainsKey(WELSALIOFields.ProductId) || myHaveReferenceData)
                    && (myUnderlyingID == -1 || myHaveUnderlyingData))
                {
                    this.SetStatusAsync(StatusCode.Ok, new SimpleStatusDescription("OK"));
                    fireFieldsChangedAsync(new HashSet<IITDSField>(myValues.Keys));
                }
            }
        }


        #region -- process updates from IICE --

        /// <summary>
        /// Merges an update into the map, starts reference-data and underlying lookups, recomputes
        /// the own bid and offer when they are dirty, and reports the populated fields. The
        /// caller's dictionary is modified: a repeated MarketID is removed from it.
        /// </summary>
        internal void SetValues(Dictionary<WELSALIOField, object> values, bool hasStats)
        {
            if (hasStats)
            {
                myGotMarketData = true;
            }

            HashSet<IITDSField> fieldsChanged;
            lock (myValues)
            {
                // A MarketID that is already stored is not reported again. If it was the only
                // value and neither own-order side is dirty, nothing has changed and no event
                // fires.
                if (myValues.ContainsKey(WELSALIOFields.MarketID) && values.ContainsKey(WELSALIOFields.MarketID))
                {
                    values.Remove(WELSALIOFields.MarketID);
                    if (values.Count == 0 && !myIsMyBidDirty && !myIsMyOfferDirty)
                    {
                        return;
                    }
                }

                // Post pending underlyingquery after lock.
                if (values.ContainsKey(WELSALIOFields.UnderlyingId))
                {
                    // Posting runs postUnderlyingRequest later on the posting thread, after this
                    // lock has been released.
                    myUnderlyingID = (int)values[WELSALIOFields.UnderlyingId];
                    MessageQueuePoster.Post(new Action(postUnderlyingRequest));
                }

                var oldFields = new HashSet<IITDSField>(myValues.Keys);

                foreach (WELSALIOField field in values.Keys)
                {
                    myValues[field] = values[field];
                }

                // if refdata required request it
                if (!myHaveReferenceData && ReadIntField(WELSALIOFields.ProductId) != int.MinValue)
                {
                    // While the data source lacks the product's reference data, it is requested
                    // and ReferenceDataReceived is expected later. Otherwise the names are filled
                    // now and ReferenceDataReceived runs with skipMDProcessed true, so the status
                    // is not evaluated inside this update. The lock on myValues is re-entrant, so
                    // the nested reads and that call do not block.
                    if (!myDataSource.HasReferenceDataFor(ReadIntField(WELSALIOFields.ProductId)))
                    {
                        myDataSource.RequestReferenceData(ReadIntField(WELSALIOFields.ProductId));
                    }
                    else
                    {
                        var product = myDataSource.GetProductById(ReadIntField(WELSALIOFields.ProductId));
                        // An unknown product or hub id gets an empty name instead of leaving the
                        // field unset.
                        myValues[WELSALIOFields.Product] = product?.Name ?? "";

                        var hub = myDataSource.GetHubById(ReadIntField(WELSALIOFields.HubId));
                        myValues[WELSALIOFields.Hub] = hub?.Name ?? "";

                        ReferenceDataReceived(true, myDataSource.IsProductBlocked(ReadIntField(WELSALIOFields.ProductId)));
                    }
                }

                // Calculate fields which (still) changed
                fieldsChanged = new HashSet<IITDSField>(myValues.Keys.Union(oldFields));

                // Recalculated only when private orders changed since the last update; the results
                // are written as fields and always reported.
                if (myIsMyBidDirty)
                {
                    CalculateMyBid();
                    myValues[WELSALIOFields.MyBid] = myBidPrice;
                    myValues[WELSALIOFields.MyBidQty] = myBidQuantity;

                    fieldsChanged.Add(WELSALIOFields.MyBid);
                    fieldsChanged.Add(WELSALIOFields.MyBidQty);
                }

                if (myIsMyOfferDirty)
                {
                    CalculateMyOffer();
                    myValues[WELSALIOFields.MyOffer] = myOfferPrice;
                    myValues[WELSALIOFields.MyOfferQty] = myOfferQuantity;

                    fieldsChanged.Add(WELSALIOFields.MyOffer);
                    fieldsChanged.Add(WELSALIOFields.MyOfferQty);
                }
            }

            // values.Keys here no longer includes a MarketID that was removed above.
            logger.trace("Received new values for " + (myWebICESymbol ?? MarketKey.ToString()) + ": " +
                         string.Join(", ", values.Keys));

            // Notify application of change
            fireFieldsChangedAsync(fieldsChanged);
        }



        #endregion


        #region -- underlying record query --

        /// <summary>
        /// Runs on the posting thread. Any earlier underlying record is released before the record
        /// for the current myUnderlyingID is fetched, using that id as the symbol.
        /// </summary>
        private void postUnderlyingRequest()
        {
            if (myUnderlyingRecord != null)
            {
                myUnderlyingRecord.DecrementRefCount();
            }


            myUnderlyingRecord = myDataSource.GetRecordFor(new SymbolName(myUnderlyingID.ToString()), false, null);
            // An underlying record that is already Ok is copied at once; otherwise the status
            // handler waits until it reaches Ok.
            if (myUnderlyingRecord.StatusCode == StatusCode.Ok)
            {
                processUnderlyingRecord();
            }

            // The handler is attached after processing. processUnderlyingRecord only posts the
            // release, so disposeUnderlyingRecord runs later and still detaches this handler.
            myUnderlyingRecord.StatusChangedEvent += onUnderlyingRecord_StatusChangedEvent;
        }

        /// <summary>
        /// Calling this again after a release does nothing, because the reference has been cleared.
        /// </summary>
        private void disposeUnderlyingRecord()
        {
            if (myUnderlyingRecord != null)
            {
                myUnderlyingRecord.StatusChangedEvent -= onUnderlyingRecord_StatusChangedEvent;
                myUnderlyingRecord.DecrementRefCount();
                myUnderlyingRecord = null;
            }
        }


        /// <summary>
        /// Reacts only to a change to Ok; other transitions are ignored.
        /// </summary>
        private void onUnderlyingRecord_StatusChangedEvent(StatusSource source)
        {
            if (myUnderlyingRecord != null && myUnderlyingRecord.StatusCode == StatusCode.Ok)
            {
                processUnderlyingRecord();
            }
        }

        /// <summary>
        /// Copies the product, hub, strip and date fields from the underlying record and marks the
        /// underlying data as present. It then either notifies listeners, if the record is already
        /// Ok, or lets OnMarketDataProcessed decide the status. Once the values are copied, the
        /// underlying record is released through the queue.
        /// </summary>
        private void processUnderlyingRecord()
        {
            if (myUnderlyingRecord != null && myUnderlyingRecord.StatusCode == StatusCode.Ok)
            {
                // copy values
                lock (myValues)
                {
                    myValues[WELSALIOFields.ProductId] = myUnderlyingRecord.ReadField(WELSALIOFields.ProductId);
                    myValues[WELSALIOFields.Product] = myUnderlyingRecord.ReadField(WELSALIOFields.Product);
                    myValues[WELSALIOFields.HubId] = myUnderlyingRecord.ReadField(WELSALIOFields.HubId);
                    myValues[WELSALIOFields.Hub] = myUnderlyingRecord.ReadField(WELSALIOFields.Hub);
                    myValues[WELSALIOFields.StripId] = myUnderlyingRecord.ReadField(WELSALIOFields.StripId);
                    myValues[WELSALIOFields.Strip] = myUnderlyingRecord.ReadField(WELSALIOFields.Strip);
                    myValues[WELSALIOFields.BeginDate] = myUnderlyingRecord.ReadField(WELSALIOFields.BeginDate);
                    myValues[WELSALIOFields.EndDate] = myUnderlyingRecord.ReadField(WELSALIOFields.EndDate);
                }

                myHaveUnderlyingData = true;
                if (StatusCode == StatusCode.Ok)
                {
                    fireFieldsChangedAsync(new HashSet<IITDSField>
                    {
                        WELSALIOFields.ProductId,
                        WELSALIOFields.Product,
                        WELSALIOFields.HubId,
                        WELSALIOFields.Hub,
                        WELSALIOFields.StripId,
                        WELSALIOFields.Strip
                    });
                }
                else
                {
                    OnMarketDataProcessed();
                }

                MessageQueuePoster.Post(new Action(disposeUnderlyingRecord));
            }
        }

        #endregion

        #region -- handle MetaData Updates --

        /// <summary>
        /// Runs once per record: the flag stays set until a disconnect clears it.
        /// </summary>
        internal void ReferenceDataReceived(bool skipMDProcessed, bool isProductBlocked)
        {
            if (myHaveReferenceData)
            {
                return;
            }

            myIsProductBlocked = isProductBlocked;

            // A blocked product is marked as having reference data but gets no names;
            // OnMarketDataProcessed then sets Error "No data".
            if (myIsProductBlocked)
            {
                myHaveReferenceData = true;
                if (!skipMDProcessed)
                {
                    OnMarketDataProcessed();
                }

                return;
            }

            HashSet<IITDSField> fieldsChanged = new HashSet<IITDSField>();
            lock (myValues)
            {
                myHaveReferenceData = true;

                if (myValues.ContainsKey(WELSALIOFields.ProductId))
                {
                    var productId = (int)myValues[WELSALIOFields.ProductId];
                    myValues[WELSALIOFields.Product] = myDataSource.GetProductById(productId)?.Name ?? "";
                    fieldsChanged.Add(WELSALIOFields.Product);
                }

                if (myValues.ContainsKey(WELSALIOFields.HubId))
                {
                    var hubId = (int)myValues[WELSALIOFields.HubId];
                    var hub = myDataSource.GetHubById(hubId);
                    // Hub name, MIC and PCC are set only when the hub is known, whereas an unknown
                    // product still gets an empty name.
                    if (hub != null)
                    {
                        myValues[WELSALIOFields.Hub] = hub.Name;
                        fieldsChanged.Add(WELSALIOFields.Hub);

                        myValues[WELSALIOFields.MIC] = hub.Mic;
                        fieldsChanged.Add(WELSALIOFields.MIC);
                        myValues[WELSALIOFields.PCC] = hub.Pcc;
                        fieldsChanged.Add(WELSALIOFields.PCC);
                    }
                }

                // update strip only when no underlying (=> strip is contained in underlying) is present
                if (myUnderlyingID == -1)
                {
                    EvdaTia.StripDefinition sd = null;
                    // A positive StripId selects the strip directly; otherwise the strip is looked
                    // up from the market key. Begin and end dates are stored as DateTime values
                    // converted from epoch milliseconds.
                    if (myValues.ContainsKey(WELSALIOFields.StripId) && (int)myValues[WELSALIOFields.StripId] > 0)
                    {
                        var stripId = (int)myValues[WELSALIOFields.StripId];
                        sd = myDataSource.GetStripById(stripId);
                    }
                    else
                    {
                        sd = myDataSource.GetStripByMarketId(MarketKey);
                    }

                    if (sd != null)
                    {
                        myValues[WELSALIOFields.Strip] = sd.Name;
                        fieldsChanged.Add(WELSALIOFields.Strip);
                        myValues[WELSALIOFields.BeginDate] = WELSALIODataSource.EpochMillisToDateTime(sd.BeginMillis);
                        fieldsChanged.Add(WELSALIOFields.BeginDate);
                        myValues[WELSALIOFields.EndDate] = WELSALIODataSource.EpochMillisToDateTime(sd.EndMillis);
                        fieldsChanged.Add(WELSALIOFields.EndDate);
                    }
                }
            }

            // Listeners are notified only when at least one field was filled.
            if (fieldsChanged.Count > 0)
            {
                logger.trace("Received RefData fields for " + (myWebICESymbol ?? MarketKey.ToString()) + ": " +
                             string.Join(", ", fieldsChanged));
                fireFieldsChangedAsync(fieldsChanged);
            }


            // process market data after refdata is updated
            if (!skipMDProcessed)
            {
                // Evaluates the status only after the names are in place. SetValues passes true,
                // so this runs only for calls that pass false.
                OnMarketDataProcessed();
            }
        }

        #endregion

        #region -- handle PrivateOrders --

        /// <summary>
        /// Any status other than Open removes the order. An open order is stored, replacing any
        /// order with the same client order id, and its side is marked dirty. Nothing is published
        /// here; the next SetValues recomputes and reports MyBid or MyOffer.
        /// </summary>
        public void ProcessPrivateOrderAdded(EvdaTia.PrivateOrderSummary order)
        {
            if (order.Status != EvdaTia.OrderStatus.Open)
            {
                ProcessPrivateOrderRemoved(order.PrivateOrderKey.ClientOrderId);
                return;
            }

            var privateOrder = new PrivateOrder(order.PrivateOrderKey.ClientOrderId,
                order.PrivateOrderKey.ParticipantCompanyId,
                order.PublicBookSide.TimestampMillis,
                order.PublicBookSide.Price,
                order.PublicBookSide.Quantity,
                order.Bid);

            if (privateOrder.IsBid)
            {
                myBids[privateOrder.ClientOrderId] = privateOrder;
                myIsMyBidDirty = true;
            }
            else
            {
                myOffers[privateOrder.ClientOrderId] = privateOrder;
                myIsMyOfferDirty = true;
            }
        }

        /// <summary>
        /// Checks the id on both sides; an unknown id changes nothing.
        /// </summary>
        public void ProcessPrivateOrderRemoved(long clientOrderId)
        {
            if (myBids.ContainsKey(clientOrderId))
            {
                myBids.Remove(clientOrderId);
                myIsMyBidDirty = true;
            }

            if (myOffers.ContainsKey(clientOrderId))
            {
                myOffers.Remove(clientOrderId);
                myIsMyOfferDirty = true;
            }
        }

        /// <summary>
        /// Picks the best own bid: the highest price, with the earliest timestamp winning among
        /// equal prices. Example: bids of 10.5 at 09:00 qty 3, 10.5 at 08:00 qty 5 and 10.0 qty 9
        /// give MyBid 10.5 and MyBidQty 5. With no bids, both are NaN.
        /// </summary>
        private void CalculateMyBid()
        {
            if (myBids.Count == 0)
            {
                myBidPrice = double.NaN;
                myBidQuantity = double.NaN;
            }
            else
            {
                var pq = myBids.Values.OrderByDescending(x => x.Price).ThenBy(x => x.Timestamp).First();
                myBidPrice = pq.Price;
                myBidQuantity = pq.Quantity;
            }


            myIsMyBidDirty = false;
        }

        /// <summary>
        /// Picks the best own offer: the lowest price, with the earliest timestamp winning among
        /// equal prices. With no offers, both price and quantity are NaN.
        /// </summary>
        private void CalculateMyOffer()
        {
            if (myOffers.Count == 0)
            {
                myOfferPrice = double.NaN;
                myOfferQuantity = double.NaN;
            }
            else
            {
                var pq = myOffers.Values.OrderBy(x => x.Price).ThenBy(x => x.Timestamp).First();
                myOfferPrice = pq.Price;
                myOfferQuantity = pq.Quantity;
            }

            myIsMyOfferDirty = false;
        }

        #endregion
    }
}
