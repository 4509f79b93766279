/*
 * Builds and caches market depth records for each symbol, depth type and row index.
 * GetMarketDepthRecordFor first looks for a cached record by key. If none is found, it reuses the
 * shared IMarketDepthData for that symbol and type, or builds one by matching the type name
 * against the kit's display types. While the depth info is not ready, an MDResolverRecord stands
 * in. It shows an MDDummyRecord until the info's status changes, then asks the factory again and
 * swaps in the real record. Dispose callbacks remove cache entries by key, and Initialize must set
 * the static instance before use.
 */
using System;
using System.Collections.Generic;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.Utility;

namespace DalleZo.Avalanche.MarketDepth
{
    /// <summary>
    /// Holds one time-and-sales market depth entry, with the action kept as text rather than as the
    /// enum.
    /// </summary>
    public struct MarketDepthTSRecord
    {
        private String MMID;
        private DateTime Time;
        private String BorA;
        private String Action;
        private Price Price;
        private Int64 Size;
        private EMDTSTradeType TradeType;

        private MarketDepthTSRecord Create(String mmid, DateTime time, String bora, String action, Price price, Int64 size, EMDTSTradeType tradeType)
        {
            MarketDepthTSRecord record = new MarketDepthTSRecord();
            record.MMID = mmid;
            record.Time = time;
            record.BorA = bora;
            record.Action = action;
            record.Price = price;
            record.Size = size;
            record.TradeType = tradeType;
            return record;
        }

        /// <summary>
        /// Copies each field from the data object. EMDTSAction values other than Add, Update and
        /// Delete match no case, so Action stays null for them.
        /// </summary>
        private MarketDepthTSRecord Create(IMarketDepthTSData data)
        {
            MarketDepthTSRecord record = new MarketDepthTSRecord();
            record.MMID = data.GetMMID();
            record.Time = data.GetTime();
            record.BorA = data.GetBidOrAsk();
            EMDTSAction action = data.GetAction();
            switch (action)
            {
                case EMDTSAction.ETAAdd:
                    {
                        record.Action = "Add";
                    }
                    break;
                case EMDTSAction.ETAUpdate:
                    {
                        record.Action = "Update";
                    }
                    break;
                case EMDTSAction.ETADelete:
                    {
                        record.Action = "Delete";
                    }
                    break;
            }
            record.Price = data.GetPrice();
            record.Size = data.GetSize();
            record.TradeType = data.GetTradeType();
            return record;
        }
    }

    /// <summary>
    /// Static instance that hands out shared, reference-counted market depth records keyed by
    /// symbol, type and index.
    /// </summary>
    public class MarketDepthRecordFactory
    {
        private static MarketDepthRecordFactory ourFactory;
        private Kit myKit;

        /// <summary>
        /// Replaces any existing instance, and with it all cached records and depth data.
        /// InitializeIfNeeded keeps the existing one instead.
        /// </summary>
        public static void Initialize(Kit kit)
        {
            ourFactory = new MarketDepthRecordFactory(kit);
        }

        public static void InitializeIfNeeded(Kit kit)
        {
            if (ourFactory == null)
            { 
                Initialize(kit);
            }
        }

        /// <summary>
        /// Only drops the static reference, so Instance returns null afterwards; cached records are
        /// not disposed here.
        /// </summary>
        public static void Deinitialize()
        {
            if (ourFactory != null)
            {
                ourFactory = null;
            }
        }

        /// <summary>
        /// Null until Initialize runs. MDResolverRecord reads it when its status changes, so the
        /// factory must still be set at that point.
        /// </summary>
        public static MarketDepthRecordFactory Instance
        {
            get { return ourFactory; }
        }

        private Dictionary<string, Record> myOldMarketDepthRecords = new Dictionary<string, Record>{};
        private Dictionary<string, MarketDepthRecord> myMarketDepthRecords = new Dictionary<string, MarketDepthRecord>{};
        /// <summary>
        /// Depth data shared by every index of one symbol and type, keyed by "symbol|type" without
        /// the index.
        /// </summary>
        private Dictionary<String, IMarketDepthData> myMDs = new Dictionary<string, IMarketDepthData>();

        private MarketDepthRecordFactory(Kit kit)
        {
            myKit = kit;
        }

        /// <summary>
        /// Called with a record's key once it is disposed, so the next request for that key builds
        /// a fresh record instead of returning a dead one.
        /// </summary>
        internal void OnMarketDepthRecordDisposed(string key)
        {
            myMarketDepthRecords.Remove(key);
        }

        internal void OnMarketDepthRecordOldDisposed(string key)
        {
            myOldMarketDepthRecords.Remove(key);
        }

        public Record GetMarketDepthRecordFor(SymbolName symbol, String mdType, int index)
        {
            // For example, decoded symbol "X", type "T" and index 2 give mdKey "X|T" and key
            // "X|T|2"; rows 0 and 2 then share one depth object.
            string mdKey = symbol.Decoded + "|" + mdType;
            string key = mdKey + "|" + index.ToString();
            // A cache hit adds a reference for the caller, so each caller must release its own.
            if (myMarketDepthRecords.ContainsKey(key))
            {
                MarketDepthRecord record = myMarketDepthRecords[key];
                record.IncrementRefCount();
                return record;
            }
            IMarketDepthData md = null;
            if (myMDs.ContainsKey(mdKey))
            {
                md = myMDs[mdKey];
                md.IncrementRefCount();
            }
            else
            {
                // The kit must implement MarketDepthFacet. Otherwise the cast yields null and this
                // call throws.
                IMarketDepthInfo mdInfo = (myKit as MarketDepthFacet).GetMarketDepthInfoFor(symbol);
                // Any nonzero status means the info cannot be used yet. The resolver takes over
                // mdInfo and releases it once the status settles, which is why there is no
                // DecrementRefCount on this path.
                if (mdInfo.StatusCode != 0) 
                {
                    return new MDResolverRecord(symbol, mdInfo, mdType, index);
                }
                IMarketDepthTypeInfo[] displayTypes = mdInfo.GetDisplayTypes();
                // Only the display types are needed, so the info reference is released once they
                // have been read.
                mdInfo.DecrementRefCount();

                // These stay -1, and client aggregation false, when no display type matches
                // mdType; the request is still made with those values.
                int requestedType = -1;
                int requestedId = -1;
                IMarketDepthTypeInfo requestedDepthTypeInfo = null;
                foreach (IMarketDepthTypeInfo i in displayTypes)
                {
                    // The name compared is "source description - type description", ignoring case.
                    // For example, source "A" with type "Book" matches mdType "a - book".
                    if ((i.SourceInfo.Description + " - " + i.Description).Equals(mdType, StringComparison.InvariantCultureIgnoreCase))
                    {
                        requestedType = i.SourceInfo.Id;
                        requestedDepthTypeInfo = i;
                        requestedId = i.Id;
                        break;
                    }
                } 
                md = (myKit as MarketDepthFacet).GetMarketDepthFor(symbol, requestedType, requestedId, -1, -1, -1, requestedDepthTypeInfo != null ? requestedDepthTypeInfo.IsClientAggregate : false);
                md.Key = mdKey;
                // Removes this entry from myMDs when the depth data is disposed, so a later
                // request builds new data.
                md.MarketDepthDisposed += OnMDDisposed;
                myMDs[mdKey] = md;
            }
            MarketDepthRecord marketRecord = new MarketDepthRecord(key, myMDs[mdKey], index);
            // Add cannot hit a duplicate here, because a cached key returned early above.
            myMarketDepthRecords.Add(key, marketRecord);
            // Releases the reference this method took or received for the depth data, so the myMDs
            // entry does not by itself count as an owner.
            myMDs[mdKey].DecrementRefCount();
            return marketRecord;
        }

        void OnMDDisposed(IMarketDepthData mdData)
        {
            if (myMDs.ContainsKey(mdData.Key))
            {
                myMDs.Remove(mdData.Key);
            }
        }

    }

    /// <summary>
    /// Stands in for a market depth record while the symbol's depth info is still resolving, then
    /// replaces its inner record with the real one.
    /// </summary>
    class MDResolverRecord : RecordProxy
    {
        public MDResolverRecord(SymbolName symbol, IMarketDepthInfo mdInfo, String mdType, int index)
        {
            mySymbol = symbol;
            myMDInfo = mdInfo;
            myMDType = mdType;
            myIndex = index;
            myMDInfo.StatusChangedEvent += OnMDInfoStatusChanged;
            // Shows a placeholder with Downloading status until the real record is available. The
            // creation reference is released right after handing it over, as is done with the
            // resolved record below.
            SetRecord(new MDDummyRecord(symbol));
            InnerObject.DecrementRefCount();
            // Handles an Error status that is already present, rather than waiting for a
            // StatusChangedEvent.
            if (myMDInfo.StatusCode == StatusCode.Error)
            {
                OnMDInfoStatusChanged(null);
            }
        }

        void OnMDInfoStatusChanged(StatusSource source)
        {
            // Still downloading, so it stays subscribed and waits for the next status change.
            if (myMDInfo.StatusCode == StatusCode.Downloading)
            {
                return;
            }
            else if (myMDInfo.StatusCode == StatusCode.Error)
            {
                (InnerObject as MDDummyRecord).SetStatus(StatusCode.Error, new SimpleStatusDescription("Type not recognized"));
            }
            else
            {
                // Any status other than Downloading or Error retries the factory with the same
                // symbol, type and index.
                Record record = MarketDepthRecordFactory.Instance.GetMarketDepthRecordFor(mySymbol, myMDType, myIndex);
                SetRecord(record);
                record.DecrementRefCount();
            }
            // Runs once for Error or a resolved record, after which the resolver no longer listens
            // to or owns the depth info.
            myMDInfo.StatusChangedEvent -= OnMDInfoStatusChanged;
            myMDInfo.DecrementRefCount();
            myMDInfo = null;
        }

        private IMarketDepthInfo myMDInfo;
        private SymbolName mySymbol;
        private String myMDType;
        private int myIndex;
    }

    /** Class used to hold record data for market depth record
     */
    public class MDDummyRecord : RefCountedStatusSource, Record
    {
        /// <summary>
        /// Starts in Downloading status and returns only the symbol as data. Every other field
        /// reads as the undefined value for its type.
        /// </summary>
        public MDDummyRecord(SymbolName symbol)
            : base(StatusCode.Downloading, new SimpleStatusDescription("Downloading"))
        {
            mySymbol = symbol;
        }

        public RecordField[] GetFields()
        {
            return MarketDepthFields.All;
        }

        public object ReadField(RecordField field)
        {
            // SYMBOL is the only field with a value, so displays can still label the row while it
            // loads.
            if (field == DalleZo.Avalanche.RecordSuite.StandardRecordFields.SYMBOL)
            {
                return mySymbol;
            }
            else
            {
                return Value.GetUndefinedFor(field.FieldType);
            }
        }

        public event FieldsChangedDelegate FieldsChangedEvent;

        public bool Initialized
        {
            get { return true; }
        }

        public bool IsSnapshot
        {
            get { return false; }
            set { }
        }

        public void Refresh()
        {
        }

        protected override void dispose()
        {
        }

        private SymbolName mySymbol;
    }

}
