using System;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;
using DalleZo.Avalanche;

namespace DalleZo.Avalanche.MarketDepth
{
    /// <summary>
    /// One price level (myIndex) of a shared market depth book, exposed as a Record. Bid and ask
    /// fields read the same level index on their own side.
    /// </summary>
    public class MarketDepthRecord : RefCountedStatusSource, Record
    {
        /// <summary>
        /// Control read-only access to underlying data
        /// </summary>
        IMarketDepthData myMDData;
        int myIndex;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="key">Query string</param>
        /// <param name="mdData">Underlying market depth data listener instance of queried record</param>
        /// <param name="index">0-baded index indicating the position of the level in the scheme.</param>
        public MarketDepthRecord(string key, IMarketDepthData mdData, int index) : base(StatusCode.Downloading, new SimpleStatusDescription("Downloading"))
        {
            // Used again in dispose to notify the factory, so it must stay stable for the record's
            // lifetime.
            Key = key;
            // Save reference to underlying market depth data
            myMDData = mdData;
            // Increment ref count in events are being
            myMDData.IncrementRefCount();
            // Save the position (level) of this record
            myIndex = index;
            // Connect status and data update events
            myMDData.StatusChangedEvent += OnMarketDepthStatusChanged;
            // Subscriptions and the ref count taken above are released in dispose; the two must
            // stay paired.
            myMDData.MarketDepthUpdatedEvent += OnMarketDepthUpdated;
            // Snapshot Support: Copy underlying data status
            if (myMDData.StatusCode != StatusCode.Downloading) MessageQueuePoster.Post(new Action<StatusCode, StatusDescription>(SetStatus), myMDData.StatusCode, myMDData.StatusDescription);
        }
        /// <summary>
        /// Handle status change on underlying data
        /// </summary>
        /// <param name="source">Underlying market data provider requesting status change on avalanche status source</param>
        private void OnMarketDepthStatusChanged(StatusSource source)
        {
            // Runs on whatever thread raises the event, unlike the constructor's posted initial
            // status.
            SetStatus(source.StatusCode, source.StatusDescription);
        }
        /// <summary>
        /// Market depth record specific key
        /// To be deprecated
        /// </summary>
        public string Key { get; set; }
        
        /// <summary>
        /// Any book update reports every field as changed, because a level shift can alter all
        /// values at this index.
        /// </summary>
        private void OnMarketDepthUpdated()
        {
            if (FieldsChangedEvent != null)
            {
                FieldsChangedEvent(this, MarketDepthFields.All);
            }
        }

        // Returns an array of Fields supported by this record
        public RecordField[] GetFields()
        {
            return MarketDepthFields.All;
        }
        // Reads the value of a single field
        public object ReadField(RecordField field)
        {
            
            bool isAskField = MarketDepthFields.IsAskField(field);

            // The two sides can have different depths, so a level may exist on one side and not
            // the other. Missing levels return the type's undefined value instead of throwing.
            if(myIndex < 0 || (isAskField && myIndex >= myMDData.GetAskCount()) || (!isAskField && myIndex >= myMDData.GetBidCount()))
            {
                // A request for a non existent level
                return Value.GetUndefinedFor(field.FieldType);
            }
            IMarketDepthRecord mdr = isAskField ? myMDData.GetAskData(myIndex) : myMDData.GetBidData(myIndex);

            if ((field == MarketDepthFields.BID_MMID) || (field == MarketDepthFields.ASK_MMID)) return mdr.GetMMID();
            if ((field == MarketDepthFields.BID) || (field == MarketDepthFields.ASK)) return mdr.GetPrice();
            if ((field == MarketDepthFields.BID_SIZE) || (field == MarketDepthFields.ASK_SIZE)) return mdr.GetSize();
            if ((field == MarketDepthFields.BID_TIME) || (field == MarketDepthFields.ASK_TIME)) return mdr.GetTime();
            // Date fields are derived from the same timestamp as the time fields.
            if ((field == MarketDepthFields.BID_DATE) || (field == MarketDepthFields.ASK_DATE)) return new Date(mdr.GetTime());
            if ((field == MarketDepthFields.BID_ORDERID) || (field == MarketDepthFields.ASK_ORDERID)) return mdr.GetOrderID();
            if ((field == MarketDepthFields.BID_ORDERS) || (field == MarketDepthFields.ASK_ORDERS)) return mdr.GetOrders();
            if ((field == MarketDepthFields.BID_BROKERID) || (field == MarketDepthFields.ASK_BROKERID)) return mdr.GetBrokerID();
            if ((field == MarketDepthFields.BID_MIN_QUANTITY) || (field == MarketDepthFields.ASK_MIN_QUANTITY)) return mdr.GetMinQuantity();
            if ((field == MarketDepthFields.BID_MIN_INCREMENT) || (field == MarketDepthFields.ASK_MIN_INCREMENT)) return mdr.GetMinIncrement();
            if ((field == MarketDepthFields.BID_MIN_BALANCE) || (field == MarketDepthFields.ASK_MIN_BALANCE)) return mdr.GetMinBalanceRemaining();

            // YTW and YTM fields have no branch above, so they always come back undefined.
            return Value.GetUndefinedFor(field.FieldType);
        }

        /// <summary>
        /// Not supported for this record type
        /// </summary>
        public void Refresh() { }

        /// <summary>
        /// Always returns true
        /// </summary>
        public bool Initialized { get { return true; } }

        /// <summary>
        /// Will always return false because market is always real time
        /// </summary>
        public bool IsSnapshot
        {
            get { return false; }
            // Setter is a no-op so snapshot-style callers can assign it without effect.
            set { } // snapshot type fields allow update of this property.
        }

        // Event handler through which fields changed notifications are triggered
        public event FieldsChangedDelegate FieldsChangedEvent;

        /// <summary>
        /// Unsubscribe before dropping the ref count so no handler fires on a released book;
        /// myMDData is null afterwards, so calling ReadField after dispose throws.
        /// </summary>
        protected override void dispose()
        {
            // We have been passed a reference (incrementd) to the underlying data
            myMDData.StatusChangedEvent -= OnMarketDepthStatusChanged;
            myMDData.MarketDepthUpdatedEvent -= OnMarketDepthUpdated;
            myMDData.DecrementRefCount();
            myMDData = null;
            // Notify the record factory; whoever listens can clean up.
            MarketDepthRecordFactory factory = MarketDepthRecordFactory.Instance;
            if (factory != null) factory.OnMarketDepthRecordDisposed(Key);
        }
    }
}
