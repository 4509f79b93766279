/*
 * Builds and caches Record views over the rows of a waterfall series. WaterfallRecordFactory is a
 * static singleton built from a Kit. GetWaterfallRecordFor keys a series by its symbols and
 * filter, and a record by that series key plus a row index. It reuses cached entries and otherwise
 * obtains a series from the kit as a TimeAndSalesFacet. WaterfallRecord holds a reference on its
 * series, mirrors the series status, and reports every waterfall field as changed whenever the
 * series status or contents change. It maps each field onto the row at its index. WaterfallFields
 * defines the fields, a lookup by display name and a reflection-built list of all of them.
 * Disposed records and series drop out of the factory's maps.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche;
using DalleZo.Avalanche.Utility;
using DalleZo.Avalanche.KitSupport;



namespace DalleZo.Avalanche.Waterfall
{
    /// <summary>
    /// Initialize replaces any existing instance, discarding its caches, while InitializeIfNeeded
    /// keeps it. Instance is null before Initialize and after Deinitialize.
    /// </summary>
    public class WaterfallRecordFactory
    {
        #region Singleton
        private static WaterfallRecordFactory ourFactory = null;
        #endregion

        public static void Initialize(Kit kit)
        {
            ourFactory = new WaterfallRecordFactory(kit);
        }

        public static void InitializeIfNeeded(Kit kit)
        {
            if (ourFactory == null)
            {
                Initialize(kit);
            }
        }

        public static void Deinitialize()
        {
            if (ourFactory != null)
            {
                ourFactory = null;
            }
        }

        public static WaterfallRecordFactory Instance
        {
            get
            {
                return ourFactory;
            }
        }

        private Dictionary<string, Record> myOldWaterfallRecords = new Dictionary<string, Record>();
        /// <summary>
        /// Keyed by record key. A record removes itself here when disposed, as long as the factory
        /// instance still exists.
        /// </summary>
        private Dictionary<string, WaterfallRecord> myWaterfallRecords = new Dictionary<string, WaterfallRecord>();
        /// <summary>
        /// Keyed by series key. An entry is removed when its series raises WaterfallDisposed.
        /// </summary>
        private Dictionary<string, WaterfallSeries> mySeries = new Dictionary<string, WaterfallSeries>();


        private Kit myKit;

        private WaterfallRecordFactory(Kit kit)
        {
            myKit = kit;
        }

        internal void OnWaterfallRecordDisposed(string key)
        {
            myWaterfallRecords.Remove(key);
        }

        internal void OnWaterfallRecordOldDisposed(string key)
        {
            myOldWaterfallRecords.Remove(key);
        }

        /// <summary>
        /// The keys join the decoded symbols in the given order, so different orders give different
        /// series. For example, symbols AAA and BBB with no filter and index 3 give series key
        /// "AAA,BBB|" and record key "AAA,BBB||3".
        /// </summary>
        public Record GetWaterfallRecordFor(SymbolName[] symbols, int index, TimeAndSalesFilter filter)
        {
            string seriesKey = string.Join(",", Array.ConvertAll(symbols, x => x.Decoded)) + "|" + (filter == null ? "" : filter.Key);
            string recordKey = seriesKey + "|" + index.ToString();
            WaterfallRecord waterfallRecord;

            // A cached record comes back with one more reference, which the caller must release.
            if (myWaterfallRecords.ContainsKey(recordKey))
            {
                waterfallRecord = myWaterfallRecords[recordKey];
                waterfallRecord.IncrementRefCount();
                return waterfallRecord;
            }

            WaterfallSeries tws;
            bool needsDeincrement = false;

            if (mySeries.ContainsKey(seriesKey))
            {
                tws = mySeries[seriesKey];                
            }
            else
            {
                tws = (myKit as TimeAndSalesFacet).GetWaterfallFor(symbols, 5000, filter);
                tws.Key = seriesKey;
                tws.WaterfallDisposed += OnSeriesDisposed;
                mySeries[seriesKey] = tws;
                // A series obtained here is released once, after the WaterfallRecord constructor
                // has taken its own reference. That leaves the record's reference holding the
                // series, with no gap between the two steps. A cached series is not decremented,
                // since no reference was taken for it here.
                needsDeincrement = true;
            }


            waterfallRecord = new WaterfallRecord(recordKey, mySeries[seriesKey], index);
            myWaterfallRecords.Add(recordKey, waterfallRecord);

            if (needsDeincrement)
            {
                mySeries[seriesKey].DecrementRefCount();
            }

            return waterfallRecord;
        }

        /// <summary>
        /// Looks the series up by the Key assigned when it was created.
        /// </summary>
        private void OnSeriesDisposed(WaterfallSeries series)
        {
            if (mySeries.ContainsKey(series.Key))
            {
                mySeries.Remove(series.Key);
            }
        }
    }

    public abstract class WaterfallFields
    {
        public static RecordField SYMBOL = new RecordField("Symbol", "Symbol", typeof(string));
        public static RecordField BID = new RecordField("Bid", "Bid", typeof(double));
        public static RecordField ASK = new RecordField("Ask", "Ask", typeof(double));
        public static RecordField BID_EXCHANGE = new RecordField("Bid Exchange", "BidExc", typeof(string));
        public static RecordField ASK_EXCHANGE = new RecordField("Ask Exchange", "AskExc", typeof(string));
        public static RecordField BUYER_ID = new RecordField("Buyer ID", "BuyID", typeof(string));
        public static RecordField SELLER_ID = new RecordField("Seller ID", "SellID", typeof(string));
        public static RecordField QUALIFIERS = new RecordField("Qualifiers", "Qual", typeof(string));
        public static RecordField TIME = new RecordField("Time", "Time", typeof(DateTime));
        public static RecordField EXGTIME = new RecordField("Exchange Time", "ExgTime", typeof(DateTime));
        public static RecordField TRADE_EXCHANGE = new RecordField("Trade Exchange", "BrdExc", typeof(string));
        public static RecordField TRADE_PRICE = new RecordField("Price", "Price", typeof(double));
        public static RecordField SEQNUM = new RecordField("Sequence Number", "SeqNum", typeof(long));
        public static RecordField TRADE_SIZE = new RecordField("Size", "Size", typeof(double));
        public static RecordField BIDASK_SIZE = new RecordField("BidAskSize", "BASize", typeof(string));
        public static RecordField TRADE_VALUE = new RecordField("Value", "Value", typeof(double));

        /// <summary>
        /// Built on the first read of All and reused afterwards.
        /// </summary>
        private static RecordField[] myAllDefinedWaterfallFields = null;
        public static RecordField[] All
        {
            get
            {
                if (myAllDefinedWaterfallFields == null)
                {
                    myAllDefinedWaterfallFields = GetAllDefinedStandardRecordFields();
                }

                return myAllDefinedWaterfallFields;
            }
        }
        /// <summary>
        /// Matches display names after upper-casing and trimming, so " bid exchange " and
        /// "BidExchange" both give BID_EXCHANGE. Several names differ from the field names:
        /// "Exchange" gives TRADE_EXCHANGE, "Conditions" gives QUALIFIERS, "Size (B/A)" gives
        /// BIDASK_SIZE and "Seq Num" gives SEQNUM. Unknown names return null, and a null name
        /// throws.
        /// </summary>
        public static RecordField GetFieldByName(string name)
        {
            switch (name.ToUpperInvariant().Trim())
            {
                case "SYMBOL":
                    return SYMBOL;
                case "TIME":
                    return TIME;
                case "EXCHANGE TIME":
                    return EXGTIME;
                case "BID":
                    return BID;
                case "ASK":
                    return ASK;
                case "PRICE":
                    return TRADE_PRICE;
                case "EXCHANGE":
                    return TRADE_EXCHANGE;
                case "BIDEXCHANGE":
                case "BID EXCHANGE":
                    return BID_EXCHANGE;
                case "ASKEXCHANGE":
                case "ASK EXCHANGE":
                    return ASK_EXCHANGE;
                case "BUYER ID":
                    return BUYER_ID;
                case "SELLER ID":
                    return SELLER_ID;
                case "CONDITIONS":
                    return QUALIFIERS;
                case "SIZE":
                    return TRADE_SIZE;
                case "SIZE (B/A)":
                    return BIDASK_SIZE;
                case "SEQ NUM":
                    return SEQNUM;
                case "VALUE":
                    return TRADE_VALUE;
                default:
                    return null;
            }

        }

        /// <summary>
        /// Collects every public static field whose type is exactly RecordField, which gives the 16
        /// fields above. The private array cache is left out by both its visibility and its type.
        /// </summary>
        private static RecordField[] GetAllDefinedStandardRecordFields()
        {
            List<RecordField> result = new List<RecordField>();

            Type thisType = typeof(WaterfallFields);
            Type fieldType = typeof(RecordField);

            FieldInfo[] fieldInfos = thisType.GetFields(BindingFlags.Public | BindingFlags.Static);

            foreach (FieldInfo fi in fieldInfos)
            {
                if (fi.FieldType == fieldType)
                {
                    result.Add(fi.GetValue(null) as RecordField);
                }
            }

            return result.ToArray();
        }
    }

    public class WaterfallRecord : RefCountedStatusSource, Record
    {
        private WaterfallSeries mySeries;
        private int myIndex;

        /// <summary>
        /// Starts as Downloading and takes its own reference on the series. It copies the series
        /// status only when that status already differs from Downloading.
        /// </summary>
        public WaterfallRecord(string key, WaterfallSeries series, int index)
        : base(StatusCode.Downloading, new SimpleStatusDescription("Downloading"))
        {
            Key = key;

            mySeries = series;
            mySeries.IncrementRefCount();
            myIndex = index;


            mySeries.StatusChangedEvent += OnSeriesStatusChanged;
            mySeries.WaterfallContentsChanged += OnWaterfallContentsChanged;

            if (mySeries.StatusCode != StatusCode.Downloading)
            {
                SetStatus(mySeries.StatusCode, mySeries.StatusDescription);
            }
        }

        /// <summary>
        /// A status change is also reported as all fields changed, since the readable values may
        /// now differ.
        /// </summary>
        private void OnSeriesStatusChanged(StatusSource source)
        {
            SetStatus(source.StatusCode, source.StatusDescription);

            if (FieldsChangedEvent != null)
            {
                FieldsChangedEvent(this, WaterfallFields.All);
            }
        }

        public string Key { get; set; }

        private void OnWaterfallContentsChanged()
        {
            if (FieldsChangedEvent != null)
            {
                FieldsChangedEvent(this, WaterfallFields.All);
            }
        }

        public RecordField[] GetFields()
        {
            return WaterfallFields.All;
        }

        /// <summary>
        /// The row is looked up by position on every read, so the record shows whatever row
        /// currently sits at its index. An index that is negative or not yet filled gives the
        /// undefined value for the field's type.
        /// </summary>
        public object ReadField(RecordField field)
        {
            if (myIndex < 0 || myIndex >= mySeries.Count)
            {
                return Value.GetUndefinedFor(field.FieldType);
            }

            WaterfallInfo info = mySeries[myIndex];

            // The standard DISPSYMBOL field is also answered with the row's symbol.
            if (field == WaterfallFields.SYMBOL || field == StandardRecordFields.DISPSYMBOL)
            {
                return info.Symbol;
            }
            else if (field == WaterfallFields.BID)
            {
                // A missing bid or ask side gives NaN for its price and an empty string for its
                // exchange.
                return info.Bid == null ? (object)double.NaN : (object)info.Bid.Price;
            }
            else if (field == WaterfallFields.ASK)
            {
                return info.Ask == null ? (object)double.NaN : (info.Ask.Price);
            }
            else if (field == WaterfallFields.BID_EXCHANGE)
            {
                return info.Bid != null ? info.Bid.Exchange : "";
            }
            else if (field == WaterfallFields.ASK_EXCHANGE)
            {
                return info.Ask != null ? info.Ask.Exchange : "";
            }
            else if (field == WaterfallFields.BUYER_ID)
            {
                return info.BuyerID;
            }
            else if (field == WaterfallFields.SELLER_ID)
            {
                return info.SellerID;
            }
            else if (field == WaterfallFields.QUALIFIERS)
            {
                return info.Qualifiers;
            }
            else if (field == WaterfallFields.TIME)
            {
                return info.DateTime;
            }
            else if (field == WaterfallFields.EXGTIME)
            {
                return info.ExchangeTime;
            }
            else if (field == WaterfallFields.TRADE_EXCHANGE)
            {
                return info.Exchange;
            }
            else if (field == WaterfallFields.TRADE_PRICE)
            {
                // Price, size and value exist only for trade rows, whose ShortType is "T". Other
                // rows give NaN.
                return (info.ShortType == "T") ? (object)info.Price : (object)double.NaN;
            }
            else if (field == WaterfallFields.SEQNUM)
            {
                return info.SequenceNumber;
            }
            else if (field == WaterfallFields.TRADE_SIZE)
            {
                return (info.ShortType == "T") ? (object)info.Size : (object)double.NaN;
            }
            else if (field == WaterfallFields.BIDASK_SIZE)
            {
                // Empty for trade rows. For quote rows the two sizes are joined with " / ", so a
                // bid size of 100 and an ask size of 200 give "100 / 200". A missing side leaves
                // its half blank, as in "100 / ".
                return (info.ShortType == "T") ? "" : (info.Bid != null ? info.Bid.Size.ToString() : "") + " / " + (info.Ask  != null ? info.Ask.Size.ToString() : "");
            }
            else if (field == WaterfallFields.TRADE_VALUE)
            {
                if (info.ShortType != "T")
                {
                    return double.NaN;
                }
                // Price times size, so 10.5 and 200 give 2100. If either is undefined the result
                // is NaN.
                return (Value.IsDefined(info.Price) && Value.IsDefined(info.Size)) ? info.Price * info.Size : (object)double.NaN;
            }
            else
            {
                return Value.GetUndefinedFor(field.FieldType);
            }
        }


        /// <summary>
        /// The record is always live: Refresh does nothing, Initialized is always true, and
        /// IsSnapshot is always false with its setter ignored.
        /// </summary>
        public void Refresh()
        {
        }

        public bool Initialized
        {
            get
            {
                return true;
            }
        }

        public bool IsSnapshot
        {
            get
            {
                return false;
            }
            set { }
        }

        /// <summary>
        /// Unhooks from the series and releases this record's reference on it, then removes the
        /// record from the factory cache, if the factory is still set.
        /// </summary>
        protected override void dispose()
        {
            mySeries.StatusChangedEvent -= OnSeriesStatusChanged;
            mySeries.WaterfallContentsChanged-= OnWaterfallContentsChanged;
            mySeries.DecrementRefCount();
            mySeries = null;


            WaterfallRecordFactory factory = WaterfallRecordFactory.Instance;
            // Once the record is removed by Key, a later call with the same arguments builds a new
            // record instead of reusing this disposed one.
            if (factory != null) factory.OnWaterfallRecordDisposed(Key);
        }

        public event FieldsChangedDelegate FieldsChangedEvent;
    }
}
