namespace DORLABEX.Providers.KitProvider
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using CommonUtility;
    using DalleZo.Avalanche;
    using DalleZo.Avalanche.ExpressionFunctions;
    using DalleZo.Avalanche.Expressions;
    using DalleZo.Avalanche.HistoricRecord;
    using DalleZo.Avalanche.KitSupport;
    using DalleZo.Avalanche.PlugIn;
    using DalleZo.Avalanche.RecordFunctions;
    using DalleZo.Avalanche.RecordSuite;
    using DalleZo.Utility;


    /// <summary>
    /// Wrapper class of RecordFacet-supportive 'Record' with FieldUnitOfMeasure-supportive 'Field'.
    /// </summary>
    /// <remarks>
    /// This wrapper handles 'ErgonomicName', 'LiveFormatDef' and 'TimeZoneOffset' per each Record for each Symbol.
    /// </remarks>
    public class SymbolWithUoM : ItemWithUnitOfMeasure
    {
        #region Delegates.
        /// <summary>
        /// Event handler for 'ValueInfoChangedEvent' event.
        /// </summary>
        /// <param name="info">Given Value.</param>
        public delegate void ValueInfoChangedHandler(IValueInfo info);

        /// <summary>
        /// Interface for chart value info.
        /// </summary>
        public interface IValueInfo
        {
            /// <summary>
            /// Ergonomic name.
            /// </summary>
            ErgonomicName ErgonomicName { get; }

            /// <summary>
            /// LiveFormatDef.
            /// </summary>
            LiveFormatDef LiveFormatDef { get; }

            /// <summary>
            /// TimeZoneOffset.
            /// </summary>
            TimeZoneOffset TimeZoneOffset { get; }

            /// <summary>
            /// Raised when any of the value info parts changes.
            /// </summary>
            event ValueInfoChangedHandler ValueInfoChangedEvent;

            /// <summary>
            /// Snapshot status.
            /// </summary>
            bool IsSnapshot { get; set; }

            /// <summary>
            /// Refreshes.
            /// </summary>
            void Refresh();
        }
        #endregion


        #region Links.
        /// <summary>
        /// Caches linked record proxy instance by analytics params.
        /// </summary>
        internal class LinkRecordByAnalyticsParamsCache : CollectionBase
        {
            /// <summary>
            /// Finds record proxy instance with given analytics params.
            /// </summary>
            /// <param name="analyticsParams">Given AnalyticsParams.</param>
            /// <returns>AnalyticsRecordProxy instance.</returns>
            public AnalyticsRecordProxy FindRecord(string[] analyticsParams)
            {
                // Entries are compared in insertion order and the first matching signature wins,
                // so duplicate signatures would leave later entries unreachable.
                foreach (object o in this.List)
                {
                    // Only AnalyticsRecordProxy instances are ever added, so the cast never yields
                    // null for entries placed through AddRecord.
                    var rec = o as AnalyticsRecordProxy;

                    if (rec.IsEqualSignature(rec.RecordAnalyticsName, analyticsParams))
                        return rec;
                }

                return null;
            }


            /// <summary>
            /// Reuses given record.
            /// </summary>
            /// <param name="rec">AnalyticsRecordProxy instance.</param>
            /// <returns>True for success or otherwise false.</returns>
            public bool ReuseRecord(AnalyticsRecordProxy rec)
            {
                // Reuse is refused for a record not held here, so the count is never raised on an
                // instance this cache does not own.
                if (!this.List.Contains(rec))
                    return false;

                // Each reuse must be matched by one ReleaseRecord call, or the record stays in the
                // list forever.
                rec.IncrementRefCount();

                return true;
            }


            /// <summary>
            /// Adds given AnalyticsRecordProxy instance.
            /// </summary>
            /// <param name="rec">AnalyticsRecordProxy instance.</param>
            /// <returns>True for success or false if given one already exists.</returns>
            public bool AddRecord(AnalyticsRecordProxy rec)
            {
                // Adding the same instance twice is rejected, which keeps one list entry per
                // shared record.
                if (this.List.Contains(rec))
                    return false;

                this.List.Add(rec);

                return true;
            }


            /// <summary>
            /// Releases given record.
            /// </summary>
            /// <param name="rec">AnalyticsRecordProxy instance.</param>
            /// <returns>True for success or false if given one doesn't estist.</returns>
            public bool ReleaseRecord(AnalyticsRecordProxy rec)
            {
                // Releasing an unknown record leaves its count untouched and reports failure.
                if (!List.Contains(rec))
                    return false;

                // note: no need to call dispose since record is shared...
                if (rec.RefCount == 1)
                    List.Remove(rec);

                // Removal happens before the decrement, while RefCount still reads 1, so the last
                // holder drops the entry and the count reaches zero.
                rec.DecrementRefCount();

                return true;
            }

        }


        /// <summary>
        /// Caches linked record proxy instance by analytics name.
        /// </summary>
        internal class LinkRecordByAnalyticsNameCache : DictionaryBase
        {
            /// <summary>
            /// Finds a record proxy instance with given analytics name and params.
            /// </summary>
            /// <param name="analyticsName">Given analytics name.</param>
            /// <param name="analyticsParams">Given analytics params.</param>
            /// <returns>AnalyticsRecordProxy instance.</returns>
            public AnalyticsRecordProxy FindRecord(string analyticsName, string[] analyticsParams)
            {
                // Lookups are keyed by analytics name; the name is upper-cased inside FindCache,
                // so "black scholes" and "Black Scholes" share one bucket.
                LinkRecordByAnalyticsParamsCache cache = FindCache(analyticsName);

                if (cache == null)
                    return null;

                return cache.FindRecord(analyticsParams);
            }


            /// <summary>
            /// Reuses given record.
            /// </summary>
            /// <param name="rec">AnalyticsRecordProxy instance.</param>
            /// <returns>True for success or otherwise false.</returns>
            public bool ReuseRecord(AnalyticsRecordProxy rec)
            {
                var cache = FindCache(rec.RecordAnalyticsName);

                if (cache == null)
                    return false;

                return cache.ReuseRecord(rec);
            }


            /// <summary>
            /// Adds given AnalyticsRecordProxy instance.
            /// </summary>
            /// <param name="rec">AnalyticsRecordProxy instance.</param>
            /// <returns>True for success or false if given one already exists.</returns>
            public bool AddRecord(AnalyticsRecordProxy rec)
            {
                var cache = FindCache(rec.RecordAnalyticsName);

                if (cache == null)
                {
                    cache = new LinkRecordByAnalyticsParamsCache();
                    // The key is upper-cased here and in FindCache and on removal; all three must
                    // agree or buckets become unreachable.
                    this.Dictionary.Add(rec.RecordAnalyticsName.ToUpper(), cache);
                }

                return cache.AddRecord(rec);
            }


            /// <summary>
            /// Releases given record.
            /// </summary>
            /// <param name="rec">AnalyticsRecordProxy instance.</param>
            /// <returns>True for success or false if given one doesn't estist.</returns>
            public bool ReleaseRecord(AnalyticsRecordProxy rec)
            {
                string analyticsName = rec.RecordAnalyticsName;
                LinkRecordByAnalyticsParamsCache cache = FindCache(analyticsName);

                if (cache == null)
                    return false;

                bool success = cache.ReleaseRecord(rec);

                // Empty buckets are dropped so the dictionary does not grow with names no longer
                // in use.
                if (success && cache.Count == 0) // no record left...
                    Dictionary.Remove(analyticsName.ToUpper());

                return success;
            }


            /// <summary>
            /// Finds cache from this container with given analytics name.
            /// </summary>
            /// <param name="analyticsName">Given analyticsName.</param>
            /// <returns>LinkRecordByAnalyticsParamsCache instance.</returns>
            private LinkRecordByAnalyticsParamsCache FindCache(string analyticsName)
            {
                // A DictionaryBase indexer returns null for a missing key, so callers treat null
                // as "no bucket".
                return this.Dictionary[analyticsName.ToUpper()] as LinkRecordByAnalyticsParamsCache;
            }

        }


        /// <summary>
        /// Caches linked record proxy instance by symbol name.
        /// </summary>
        internal class LinkRecordBySymbolNameCache : DictionaryBase
        {
            /// <summary>
            /// Finds the record proxy with given symbol name.
            /// </summary>
            /// <param name="symbolName">Given symbolName.</param>
            /// <param name="analyticsName">Given analyticsName.</param>
            /// <param name="analyticsParams">Given analyticsParams.</param>
            /// <returns>AnalyticsRecordProxy instance.</returns>
            public AnalyticsRecordProxy FindRecord(string symbolName, string analyticsName,
                string[] analyticsParams)
            {
                // The top level splits by symbol, then by analytics name, then by params, matching
                // the three parts of the signature.
                LinkRecordByAnalyticsNameCache cache = FindCache(symbolName);

                if (cache == null)
                    return null;

                return cache.FindRecord(analyticsName, analyticsParams);
            }


            /// <summary>
            /// Reuses given record.
            /// </summary>
            /// <param name="rec">AnalyticsRecordProxy instance.</param>
            /// <returns>True for success or otherwise false.</returns>
            public bool ReuseRecord(AnalyticsRecordProxy rec)
            {
                var cache = FindCache(rec.SymbolName.ToString());

                if (cache == null)
                    return false;

                return cache.ReuseRecord(rec);
            }


            /// <summary>
            /// Adds given AnalyticsRecordProxy instance.
            /// </summary>
            /// <param name="rec">AnalyticsRecordProxy instance.</param>
            /// <returns>True for success or false if given one already exists.</returns>
            public bool AddRecord(AnalyticsRecordProxy rec)
            {
                var cache = FindCache(rec.SymbolName.ToString());

                if (cache == null)
                {
                    cache = new LinkRecordByAnalyticsNameCache();
                    Dictionary.Add(rec.SymbolName.ToString().ToUpper(), cache);
                }

                return cache.AddRecord(rec);
            }


            /// <summary>
            /// Releases given record.
            /// </summary>
            /// <param name="rec">AnalyticsRecordProxy instance.</param>
            /// <returns>True for success or false if given one doesn't estist.</returns>
            public bool ReleaseRecord(AnalyticsRecordProxy rec)
            {
                // Despite its name this variable holds the symbol name, which is the key at this
                // level.
                string analyticsName = rec.SymbolName.ToString();
                var cache = FindCache(analyticsName);

                if (cache == null)
                    return false;

                bool success = cache.ReleaseRecord(rec);

                // An empty symbol bucket is removed once its last analytics bucket is gone.
                if (success && cache.Count == 0) // no record left...
                    Dictionary.Remove(analyticsName.ToUpper());

                return success;
            }


            /// <summary>
            /// Finds cache from this container with given symbol name.
            /// </summary>
            /// <param name="symbolName">Given symbolName.</param>
            /// <returns>LinkRecordByAnalyticsNameCache instance.</returns>
            private LinkRecordByAnalyticsNameCache FindCache(string symbolName)
            {
                return this.Dictionary[symbolName.ToUpper()] as LinkRecordByAnalyticsNameCache;
            }

        }
        #endregion


        #region ValueInfo.
        internal class ValueInfo : RefCountedImpl, IValueInfo
        {
            /// <summary>
            /// The symbol name is not stored; each constructor passes it to Init, which fills the
            /// three info objects.
            /// </summary>
            public ValueInfo(string symbolNameStr, bool isSnapshot)
            {
                myIsSnapshot = isSnapshot;
                myLocalKit = null;
                Init(symbolNameStr);
            }

            /// <summary>
            /// A local kit takes precedence over the shared base kit in Init, and such info is
            /// never a snapshot.
            /// </summary>
            public ValueInfo(string symbolNameStr, Kit kitToUse)
            {
                myIsSnapshot = false;
                myLocalKit = kitToUse;
                Init(symbolNameStr);
            }

            protected override void dispose()
            {
                Deinit();
            }

            private void Init(string symbolNameStr)
            {
                var symName = new SymbolName(symbolNameStr);
                if (myLocalKit != null)
                {
                    // Init relies on the kit also implementing SymbolInfoFacet; the as-cast gives
                    // null otherwise.
                    SymbolInfoFacet f = myLocalKit as SymbolInfoFacet;

                    myFormatDefinition = f.GetFormatDefFor(symName);
                    myErgonomicName = f.GetErgonomicNameFor(symName);
                    myTimeZoneOffset = f.GetTimeZoneOffsetFor(symName);
                }
                else
                { 
                    // Without a local kit the shared base kit is used, and the snapshot flag
                    // selects the snapshot or live variant of each info object.
                    SymbolInfoFacet f = (SymbolInfoFacet)RecordAnalyticsManager.Instance.BaseKit;

                    myFormatDefinition = f.GetFormatDefFor(symName, myIsSnapshot);
                    myErgonomicName = f.GetErgonomicNameFor(symName, myIsSnapshot);
                    myTimeZoneOffset = f.GetTimeZoneOffsetFor(symName, myIsSnapshot);
                }

                // Handlers attached here must be detached in Deinit, or the info objects keep this
                // instance alive.
                myFormatDefinition.FormatDefChanged += OnFormatDefChanged;
                myErgonomicName.ErgonomicNameChanged += OnErgonomicNameChanged;
                myTimeZoneOffset.TimeZoneOffsetChanged += OnTimeZoneOffsetChanged;
            }


            private void Deinit()
            {
                myFormatDefinition.FormatDefChanged -= OnFormatDefChanged;
                myErgonomicName.ErgonomicNameChanged -= OnErgonomicNameChanged;
                myTimeZoneOffset.TimeZoneOffsetChanged -= OnTimeZoneOffsetChanged;

                // The three info objects are reference-counted; Deinit releases the references
                // taken by the GetXxxFor calls.
                myFormatDefinition.DecrementRefCount();
                myErgonomicName.DecrementRefCount();
                myTimeZoneOffset.DecrementRefCount();
            }

            private void OnFormatDefChanged(LiveFormatDef liveFormatDef)
            {
                OnAnythingChanged();
            }

            private void OnErgonomicNameChanged(ErgonomicName ergonomicName)
            {
                OnAnythingChanged();
            }

            private void OnTimeZoneOffsetChanged(TimeZoneOffset timeZoneOffset)
            {
                OnAnythingChanged();
            }

            public ErgonomicName ErgonomicName
            {
                get
                {
                    return myErgonomicName;
                }
            }

            public LiveFormatDef LiveFormatDef
            {
                get
                {
                    return myFormatDefinition;
                }
            }

            public TimeZoneOffset TimeZoneOffset
            {
                get
                {
                    return myTimeZoneOffset;
                }
            }

            /// <summary>
            /// Event 'ValueInfoChangedEvent'.
            /// </summary>
            public event ValueInfoChangedHandler ValueInfoChangedEvent
            {
                add
                {
                    // Handlers go into a list rather than a delegate, so the same handler added
                    // twice is called twice.
                    listValueInfoHandlers.Add(value);
                }

                remove
                {
                    listValueInfoHandlers.Remove(value);
                }
            }

            public bool IsSnapshot
            {
                get
                {
                    return myIsSnapshot;
                }
                set
                {
                    // Setting the same value is a no-op, so the info objects are not touched
                    // needlessly.
                    if (value == myIsSnapshot)
                        return;

                    myIsSnapshot = value;

                    // These members are dereferenced without a null check, unlike Refresh, so the
                    // setter needs them populated first.
                    myFormatDefinition.IsSnapshot = value;
                    myErgonomicName.IsSnapshot = value;
                    myTimeZoneOffset.IsSnapshot = value;
                }
            }

            public void Refresh()
            {
                // Only snapshot info is refreshed on demand; live info updates through the change
                // events.
                if (myIsSnapshot)
                {
                    myFormatDefinition?.Refresh();
                    myErgonomicName?.Refresh();
                    myTimeZoneOffset?.Refresh();
                }
            }

            private void OnAnythingChanged()
            {
                // Any of the three change events fans out to every listener with this whole
                // object.
                foreach (var d in listValueInfoHandlers)
                {
                    if (d != null)
                        d(this);
                }
            }

            private List<ValueInfoChangedHandler> listValueInfoHandlers = new List<ValueInfoChangedHandler>();

            private ErgonomicName myErgonomicName;
            private LiveFormatDef myFormatDefinition;
            private TimeZoneOffset myTimeZoneOffset;
            private bool myIsSnapshot;
            private Kit myLocalKit;
        }


        internal class ValueInfoCache
        {
            public ValueInfo Create(Record r)
            {
                // The key is the record's SYMBOL field upper-cased, so symbol case does not split
                // entries.
                string key = GetSymbolName(r);

                // Snapshot and live records are kept in separate tables, so one symbol can have
                // both without sharing.
                if (r.IsSnapshot)
                {
                    ValueInfo data = mySnapshotCache[key] as ValueInfo;

                    if (data == null)
                    {
                        // A new entry starts with the count the base type gives it; later Creates
                        // add one each, and every Create needs one Release.
                        data = new ValueInfo(key, true);

                        mySnapshotCache.Add(key, data);
                    }
                    else
                        data.IncrementRefCount();

                    return data;
                }
                else
                {
                    ValueInfo data = myCache[key] as ValueInfo;

                    if (data == null)
                    {
                        data = new ValueInfo(key, false);

                        myCache.Add(key, data);
                    }
                    else
                        data.IncrementRefCount();

                    return data;
                }
            }

            public void Release(Record r)
            {
                string key = GetSymbolName(r);

                if (r.IsSnapshot)
                {
                    ValueInfo data = mySnapshotCache[key] as ValueInfo;

                    if (data == null)
                        return;

                    // The entry is removed while its count is still 1, just before the final
                    // decrement.
                    if (data.RefCount == 1)
                        mySnapshotCache.Remove(key);

                    data.DecrementRefCount();
                }
                else
                {
                    ValueInfo data = myCache[key] as ValueInfo;

                    if (data == null)
                        return;

                    if (data.RefCount == 1)
                        myCache.Remove(key);

                    data.DecrementRefCount();
                }
            }

            public ValueInfo Find(Record r)
            {
                string key = GetSymbolName(r);

                if (r.IsSnapshot)
                    return mySnapshotCache[key] as ValueInfo;
                else
                    return myCache[key] as ValueInfo;
            }

            private string GetSymbolName(Record r)
            {
                return r.ReadField(StandardRecordFields.SYMBOL).ToString().ToUpper();
            }

            private Hashtable myCache = new Hashtable();
            private Hashtable mySnapshotCache = new Hashtable();
        }


        /// <summary>
        /// Global cache that makes the use of a linked record be more efficient.
        /// </summary>
        /// <remarks>
        /// Use 'static' declaration to have a single instance per AppDomain.
        /// Non-snapshot analytics records are shared by symbol name, analytics name and analytics params;
        /// snapshot records are never shared.
        /// </remarks>
        internal class LinkRecordCache
        {
            /// <summary>
            /// A string that is not an analytics signature returns null rather than throwing.
            /// </summary>
            public Record GetRecord(string signature, bool isSnapshot)
            {
                if (!new AnalyticsSignatureParser(signature).ExtractRecordSignature(out string symbolName, out string analyticsName, out string[] analyticsParams))
                    // This is a normal case when the given signature is not a linked record signature,
                    // this is why 'ArgumentException' should not be used in this case.
                    return null;

                return GetRecord(symbolName, isSnapshot, analyticsName, analyticsParams);
            }


            public Record GetRecord(string symbolName, bool isSnapshot, string analyticsName, string[] analyticsParams)
            {
                // Snapshot records bypass the shared cache and are created fresh each call.
                if (isSnapshot)
                {
                    AnalyticsRecordProxy newRec = RecordAnalyticsManager.Instance.GetAnalyticsRecordProxyFor
                                    (new SymbolName(symbolName), true, analyticsName, analyticsParams); // snapshot records are never shared...
                    // Info is created for every record handed out, and ReleaseRecord releases it,
                    // keeping both counts in step.
                    myInfoCache.Create(newRec);
                    return newRec;
                }

                // Live records are shared by symbol, analytics name and params; a hit only raises
                // the count.
                AnalyticsRecordProxy cachedRec = myCache.FindRecord(symbolName, analyticsName, analyticsParams);

                if (cachedRec == null)
                {
                    cachedRec = RecordAnalyticsManager.Instance.GetAnalyticsRecordProxyFor(new SymbolName(symbolName), false, analyticsName, analyticsParams);
                    myCache.AddRecord(cachedRec);
                }
                else
                    myCache.ReuseRecord(cachedRec);

                myInfoCache.Create(cachedRec);

                return cachedRec;
            }


            public Record GetBaseRecord(string symbolName, bool isSnapshot)
            {
                Record rec = RecordAnalyticsManager.Instance.GetBaseRecordFor(new SymbolName(symbolName), isSnapshot);
                myInfoCache.Create(rec);

                return rec;
            }


            public bool ReleaseRecord(Record record)
            {
                myInfoCache.Release(record);

                var rec = record as AnalyticsRecordProxy;

                // Only live analytics proxies go back to the shared cache, which decrements inside
                // ReleaseRecord.
                if (rec != null && !record.IsSnapshot)
                    return myCache.ReleaseRecord(rec);

                // { Base records and snapshot records are not held by the shared analytics cache... }
                record.DecrementRefCount();
                return true;
            }


            public ValueInfo FindRecordInfo(Record record)
            {
                return myInfoCache.Find(record);
            }


            public void CreateRecordInfo(Record record)
            {
                myInfoCache.Create(record);
            }


            public void ReleaseRecordInfo(Record record)
            {
                myInfoCache.Release(record);
            }


            /// <summary>
            /// Lazy creation without a lock; two threads reaching this at once could each build an
            /// instance.
            /// </summary>
            public static LinkRecordCache Instance
            {
                get
                {
                    if (myInstance == null)
                        myInstance = new LinkRecordCache();

                    return myInstance;
                }
            }

            private static LinkRecordCache myInstance;

            private LinkRecordBySymbolNameCache myCache = new LinkRecordBySymbolNameCache();
            private ValueInfoCache myInfoCache = new ValueInfoCache();
        }
        #endregion


        private Kit myKit;
        private HashSet<string> myCurrencyCodes;
        private bool myIsSnapshot;
        private SHistoryParam myHistoryParam;


        public SymbolWithUoM(string symbolNameExtended, Kit kitToUse, bool isSnapshot, bool hasAnalyticFields, HashSet<string> lstCurrencyCodes)
            : base(symbolNameExtended)
        {
            myKit = kitToUse;
            myIsSnapshot = isSnapshot;

            // A leading "=" marks an inline expression; a name known to MacroManager is also
            // treated as one.
            IsExpression = (base.item.StartsWith("="));
            IsExpression = IsExpression || MacroManager.Instance.Contains(base.item); // to cover if one such an expression was saved... that name is actually a name from MacroManager...

            HasAnalyticFields = hasAnalyticFields;
            myCurrencyCodes = lstCurrencyCodes;
        }


        /// <summary>
        /// Creates history record of this item.
        /// </summary>
        /// <param name="param">Given HistoryRTD params.</param>
        /// <param name="fldUoM">Given field.</param>
        /// <param name="additionalFields">Given additional fields.</param>
        public void CreateHistoricRecord(SHistoryParam param, FieldWithUoM fldUoM, List<string> additionalFields = null)
        {
            // Stored so CreateHistoricRecordBasedOnSecurity can pick the factory overload by the
            // param type.
            myHistoryParam = param;

            var lstUnitCodes = new List<string>();
            if (fldUoM.hasPostfixUnit)
                lstUnitCodes.Add(fldUoM.postfixUnit);

            var lstCurrencyCodes = new List<string>();
            if (fldUoM.hasPostfixCurrency)
                lstCurrencyCodes.Add(fldUoM.postfixCurrency);

            var kitParser = new KitSymbolNameParser(this, lstCurrencyCodes, lstUnitCodes);
            // Unit and currency postfixes from the field become part of the symbol name given to
            // the factory.
            string symName = kitParser.CreateKitSymbolUoMName(); // symName : (like) "RTY@Globex.1!"...

            Record = CreateHistoricRecordBasedOnSecurity(symName);

            // To request the required field per Request from WELSALIO.
            if (Record is HistoricRTDRecord)
            {
                var rec = Record as HistoricRTDRecord;
                rec.RequestField(fldUoM.recordField.Name);
                if (additionalFields != null && additionalFields.Count > 0)
                {
                    foreach (var field in additionalFields)
                    {
                        rec.RequestField(field);
                    }
                }
            }
            else if (Record is HistoricIndexedRTDRecord)
            {
                var rec = Record as HistoricIndexedRTDRecord;
                rec.RequestField(fldUoM.recordField.Name);
                if (additionalFields != null && additionalFields.Count > 0)
                {
                    foreach (var field in additionalFields)
                    {
                        rec.RequestField(field);
                    }
                }
            }
        }


        /// <summary>
        /// Creates analytics quote record of this item.
        /// </summary>
        /// <param name="currCodes">Given currency codes.</param>
        /// <param name="unitCodes">Given unit codes.</param>
        /// <param name="analyticsParams">Given analytics params of the selected analytics.</param>
        public void CreateAnalyticsQuoteRecord(List<string> currCodes, List<string> unitCodes, string[] analyticsParams)
        {                       
            // Every analytics quote record uses this single model name as part of the cache key.
            const string RecordAnalyticsName = "Black Scholes";
            string symName = "";

            // Without unit or currency codes the plain item name is used, skipping the parser.
            if ((currCodes != null && currCodes.Count > 0) || (unitCodes != null && unitCodes.Count > 0))
            {
                var kitParser = new KitSymbolNameParser(this, currCodes, unitCodes);
                symName = kitParser.CreateKitSymbolUoMName(); // symName : (like) "RTY@Globex.1!"...
            }
            else
                symName = base.item;

            Record = LinkRecordCache.Instance.GetRecord(symName, myIsSnapshot, RecordAnalyticsName, analyticsParams);
        }


        /// <summary>
        /// Creates quote record of thist item.
        /// </summary>
        /// <param name="currCodes">Given currency codes.</param>
        /// <param name="unitCodes">Given unit codes.</param>
        public void CreateQuoteRecord(List<string> currCodes, List<string> unitCodes)
        {
            if (IsExpression)
            {
                // Be careful we are creating a record rather than Kit for an expression symbol, that's
                // because some code behavior expects record specific semantic there like UOM and currency conversion.
                RecordDataSource expUoM = RecordExpressionCreator.Create(ExpressionConverter.ConvertExpression(base.item, myKit), myKit, true);
                Record = expUoM.GetRecord();
                // The record is taken from the data source before its own reference is dropped.
                expUoM.DecrementRefCount();
            }
            else if (HasAnalyticFields)
            {
                // An empty params array is still part of the signature, so these records share
                // with others that pass none.
                string[] analyticsParam = new string[] { };
                CreateAnalyticsQuoteRecord(currCodes, unitCodes, analyticsParam);
            }

            else
            {
                // To form a symbol name with [UoM] and/or (CurrencyCode).
                var kitParser = new KitSymbolNameParser(this, currCodes, unitCodes);

                string symName = kitParser.CreateKitSymbolUoMName(); // symName : (like) "RTY@Globex.1!"...
                Record = LinkRecordCache.Instance.GetBaseRecord(symName, myIsSnapshot);
            }
        }

        private Record CreateHistoricRecordBasedOnSecurity(string currencySymbolName)
        {
            Record newRecord = null;

            SymbolName symbolName = new SymbolName(currencySymbolName);
            // A param of any other SHistoryParam type leaves the record null.
            if (myHistoryParam is SHistoryCurrentParam)
            {
                var newParam = myHistoryParam as SHistoryCurrentParam;
                newRecord = HistoricRTDRecordFactory.Instance.GetHistoricRecordFor(symbolName, newParam.aggregation, newParam.fillOpt,
                    newParam.dowMask, newParam.timeOfDayRange, newParam.monthMask, newParam.timeRefType, newParam.timeRange, newParam.forWhen);
            }
            else if (myHistoryParam is SHistoryOldParam)
            {
                var newParam = myHistoryParam as SHistoryOldParam;
                newRecord = HistoricRTDRecordFactory.Instance.GetHistoricRecordFor(symbolName, newParam.aggregation, newParam.fillOpt,
                    newParam.dowMask, newParam.timeOfDayRange, newParam.forWhen, newParam.index);
            }

            return newRecord;
        }


        #region Properties.
        /// <summary>
        /// Gets the Record.
        /// </summary>
        public Record Record { get; private set; }

        /// <summary>
        /// Gets flag whether this uses AnalyticFields or not.
        /// </summary>
        public bool HasAnalyticFields { get; private set; }

        /// <summary>
        /// Gets flag whether this is an expression or not.
        /// </summary>
        public bool IsExpression { get; private set; }
        #endregion
    }
}
