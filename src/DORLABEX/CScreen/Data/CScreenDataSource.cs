/*
 * Turns the structure, order and trade updates streamed by a CSApiConnection into filtered, sorted
 * tables of object rows, one table per subscription, and pushes each table to the listener
 * registered for its handle. The connection's callbacks feed three inputs: underlyings, which
 * build the category tree and the name maps used to resolve filters; strategies, which supply
 * display names; and market data. ProcessMarketData rebuilds each structure into one full field
 * dictionary, merged with the previous row for the same orderbook ID. ProcessMarketDataUpdate
 * then, inside lock(this), hands the batch to every Subscription and updates the instance's own
 * row store, and it calls the listeners only after the lock is released. Subscriptions with
 * identical parameters share one object, reference-counted across the integer handles that
 * SubscribeTo returns, and every status other than Connected or Connecting clears all rows by
 * sending delete records down the same path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DORLABEX.CScreen.Data.CScreenAPI;
using DORLABEX.CScreen.Interfaces;
using RenviRio;
using CommonUtility;

namespace DORLABEX.CScreen.Data
{
    /// <summary>
    /// Main DORLABEX Class for the Cscreen application.
    /// Encapsulates all interaction with the CScreen servers
    /// and their data, plus field/strategy/underlying definitions and mappings.
    /// 
    /// USAGE:
    /// 
    ///     You will typically just need to instantiate this class and use it through its interface.
    ///     You will then use it like this:
    ///         - find the fields you need (AllFields, AllPresentableFields, DefaultFields, FindField())
    ///        & use the names on the IField objects to construct your screen
    ///         - call SubscribeTo to hook up to the data that you require.
    ///         - monitor IsReady & ReadyChanged to detect when you are connected & ready to get data
    ///         - get data events in through the listeners registered with AddListener.
    /// 
    /// </summary>
    public class CScreenDataSource : ICScreenDataSource, IConnectionStatus, IQuoteBoardSupportUser
    {
        /// <summary>
        /// Runs once per process, before the type is first used, and writes the login handler's
        /// AppPropsVersion value to the diagnostics trace listeners.
        /// </summary>
        static CScreenDataSource()
        {
            System.Diagnostics.Trace.WriteLine(ZephyrLoginHandler.AppPropsVersion);
        }

        #region Internal Types

        /// <summary>
        /// Parsed sorting entry
        /// </summary>
        private class SortItem
        {
            /// <summary>
            /// One parsed column of a sort order. ToString gives "+NAME" or "-NAME", and
            /// Subscription.GenerateKey uses that text, so two subscriptions with the same sort
            /// columns produce the same key segment.
            /// </summary>
            public SortItem(CSField field, bool ascending) { SortField = field; SortAscending = ascending; }
            public CSField SortField { get; private set; }
            public bool SortAscending { get; private set; }
            public override string ToString()
            {
                return (SortAscending ? "+" : "-") + (SortField == null ? "<null>" : SortField.Name);
            }
        }

        /// <summary>
        /// Writable reference counting object implementation.
        /// </summary>
        internal class RefCountedImpl
        {
            /// <summary>
            /// The count starts at 1 because whoever creates the object holds the first reference.
            /// SubscribeTo increments it for each extra handle that shares the same key, and
            /// UnsubscribeFrom decrements it and drops the subscription at zero. The class does no
            /// locking of its own, so callers change the count inside lock(this).
            /// </summary>
            public RefCountedImpl() { myRefCount = 1; }
            public void IncrementRefCount() { ++myRefCount; }
            public void DecrementRefCount() { --myRefCount; }
            public int RefCount { get { return myRefCount; } }
            private int myRefCount;
        }

        /// <summary>
        /// A filtered and sorted view of the rows, keyed by StructureID, with a lazily rebuilt
        /// object[][] cache whose columns follow the order of the requested fields. One instance
        /// can serve several handles through the reference count in RefCountedImpl.
        /// </summary>
        private class Subscription : RefCountedImpl
        {           
            public Subscription(int[] underlyingFilter, string[] strategyFilter, string[] fields, string[] sortOrder, int precision)
            {
                // A null or empty filter is stored as null, which means the filter is not applied.
                // SortedSet drops duplicates and fixes the order, so {5,3,5} and {3,5} both become
                // 3,5 and give the same Key.
                this.Underlyings = underlyingFilter == null || underlyingFilter.Length == 0 ? null : new SortedSet<int>(underlyingFilter);
                this.Strategies = strategyFilter == null || strategyFilter.Length == 0 ? null : new SortedSet<string>(strategyFilter);
                // Unknown field names are not rejected here. ParseFields replaces each one with
                // CSFields.Dummy, so the column count always matches the caller's list.
                this.Fields = ParseFields(fields);
                this.SortOrder = ParseSortOrder(sortOrder);
                this.Precision = precision;
                // GenerateKey reads every property set above, so it has to stay the last step of
                // the constructor.
                GenerateKey();
            }

            public string Key { get; private set; }
            public SortedSet<int> Underlyings { get; private set; }
            public SortedSet<string> Strategies { get; private set; }
            public CSField[] Fields { get; private set; }
            public SortItem[] SortOrder { get; private set; }
            /// <summary>
            /// Precision is part of the Key, so subscriptions that differ only in precision are
            /// kept apart. A value of 0 or more builds a fixed-point format, for example 2 gives
            /// "F2"; a negative value leaves the format empty.
            /// </summary>
            public int Precision
            {
                get { return myPrecision; }
                private set
                {
                    myPrecision = value;
                    if (myPrecision >= 0)
                        myFormat = string.Format("F{0:D}", value);
                    else
                        myFormat = "";
                }
            }

            /// <summary>
            /// MergeValues only marks the cache dirty. The first read after a merge pays for
            /// RecalcCache, and later reads return the same array instance until the next merge.
            /// Before any merge, this is an empty array.
            /// </summary>
            public object[][] Values 
            { 
                get 
                {
                    if (myCacheDirty)
                        RecalcCache();
                    return myCachedValues;
                } 
            }

            /// <summary>
            /// The single central data check interface
            /// for Subscriptions. Filters the values with the matching
            /// subscription predicates, ticks & sorts
            /// </summary>
            internal void MergeValues(List<Dictionary<CSField, object>> newVals)
            {
                // filter for underlying

                if (Underlyings != null && Underlyings.Count > 0)
                {
                    // A row passes the underlying filter when at least one entry of its
                    // UnderlyingIDs array is in the set. For example, with a filter of {3,5}, a
                    // row with [7,5] is kept on the 5 and a row with [7] is dropped. Rows that
                    // have no UnderlyingIDs key, or an empty array, are dropped. Delete records
                    // built elsewhere in this class copy UnderlyingIDs so that they get through
                    // this check.
                    List<Dictionary<CSField, object>> newValues = new List<Dictionary<CSField, object>>();
                    foreach (var v in newVals)
                    {
                        if (v.ContainsKey(CSFields.UnderlyingIDs))
                        {
                            int[] ids = v[CSFields.UnderlyingIDs] as int[];
                            if (ids != null && ids.Length > 0)
                            {
                                foreach (int id in ids)
                                {
                                    if (Underlyings.Contains(id))
                                    {
                                        newValues.Add(v);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    // Filtering builds new lists, so the caller's list is never shortened. The
                    // dictionaries inside it are shared objects, though, and the CreationTime
                    // write below changes them in place.
                    newVals = newValues;
                }

                // filter for strategy

                if (Strategies != null && Strategies.Count > 0)
                {
                    // A row needs a StrategyID equal to one of the subscribed strategies. Rows
                    // without a StrategyID are dropped once any strategy filter is set.
                    List<Dictionary<CSField, object>> newValues = new List<Dictionary<CSField, object>>();
                    foreach (var v in newVals)
                    {
                        if (v.ContainsKey(CSFields.StrategyID) && Strategies.Contains(v[CSFields.StrategyID]))
                            newValues.Add(v);
                    }
                    newVals = newValues;
                }

                // remove old values
                foreach (var v in newVals)
                {
                    // StructureID must be present and boxed as a long, because it is the row
                    // identity. A delete record removes a stored row and is never stored itself; a
                    // delete for an ID this subscription does not hold leaves nothing behind.
                    long id = (long)v[CSFields.StructureID];
                    if (myValuesByOrderID.ContainsKey(id))
                    {
                        if (v.ContainsKey(CSFields.DeleteRow))
                        {
                            myValuesByOrderID.Remove(id);
                            continue;
                        }
                        else
                        {
                            // An update for a known ID keeps the first CreationTime it was seen
                            // with. That keeps creation-time ordering stable while the same
                            // structure keeps updating.
                            v[CSFields.CreationTime] = (DateTime)myValuesByOrderID[id][CSFields.CreationTime];
                        }
                    }

                    if (!v.ContainsKey(CSFields.DeleteRow))
                        myValuesByOrderID[id] = v;
                }
                // The list is rebuilt from the dictionary on every merge. Dictionary enumeration
                // order carries no meaning, so the sort below is what orders the rows. The sort is
                // skipped only when ParseSortOrder found no usable item.
                myValues = new List<Dictionary<CSField, object>>(myValuesByOrderID.Values);

                // sort

                if (SortOrder != null && SortOrder.Length > 0)
                    SortValues();

                // invalidate cache

                myCacheDirty = true;
            }


            #region Sorting Methods

            /// <summary>
            /// List.Sort is not stable, so CompareRows ends with a CreationTime tie-break to give
            /// equal rows a repeatable order.
            /// </summary>
            private void SortValues()
            {
                myValues.Sort(CompareRows);
            }

            /// <summary>
            /// The sort columns are tried in order, and the first non-zero result wins; it is
            /// negated for descending columns. A field missing from a row compares as null. For
            /// example, with "-A" where row x has A=10 and row y has A=12, CompareFields returns
            /// -1, the descending flag turns that into 1, and y sorts first.
            /// </summary>
            private int CompareRows(Dictionary<CSField, object> left, Dictionary<CSField, object> right)
            {
                foreach (SortItem si in SortOrder)
                {
                    int res = CompareFields(si.SortField, left.ContainsKey(si.SortField) ? left[si.SortField] : null, right.ContainsKey(si.SortField) ? right[si.SortField] : null);
                    if (res != 0)
                        return si.SortAscending ? res : -res;
                }
                // The fallback follows the direction of the first sort column. ProcessMarketData
                // gives each structure in one batch a creation time one tick later than the one
                // before, so rows from the same batch do not tie here.
                int compCreationTime = DateTime.Compare((DateTime)left[CSFields.CreationTime], (DateTime)right[CSFields.CreationTime]);
                return SortOrder[0].SortAscending ? compCreationTime : -compCreationTime;
            }

            /// <summary>
            /// Values are unboxed according to the field's declared Type, so a stored value must
            /// match that type exactly: a boxed long in an int field would make the cast throw. A
            /// type not listed below compares as equal, which hands the decision to the next sort
            /// column or to the creation time.
            /// </summary>
            private int CompareFields(CSField field, object left, object right)
            {
                // the MinValue treatment is to make nulls behave predictably in CompareTo:
                // a null is "less than" any non-null value, but equal or more than another null.
                if (left == null)
                {
                    if (right != null)
                        return -1;
                    else
                        return 0;
                }
                else
                    if (right == null)
                        return 1;

                // A value that is not a string becomes null through the "as" cast, and
                // string.Compare orders null before any string. The comparison is
                // culture-sensitive.
                if (field.Type == typeof(string) || field.Type == typeof(CSString))
                    return string.Compare(left as string, right as string);
                // double and double? fields are both unboxed as double, because a non-null double?
                // is boxed as a plain double. NaN sorting below every number and equal to NaN
                // keeps a consistent order for List.Sort. For example, 1.5 against NaN returns 1.
                if (field.Type == typeof(double) || field.Type == typeof(double?))
                {
                    double dleft = (double)left, dright = (double)right;
                    // NaN is alwyas less than a number
                    if (double.IsNaN(dleft))
                        if (!double.IsNaN(dright))
                            return -1;
                        else
                            return 0;
                    if (double.IsNaN(dright))
                        return 1;
                    if (dleft < dright)
                        return -1;
                    if (dleft > dright)
                        return 1;
                    return 0;
                }
                // For int, long and DateTime, MinValue is handled ahead of the plain comparison.
                // It ranks below everything else and equal to itself.
                if (field.Type == typeof(int))
                {
                    int ileft = (int)left, iright = (int)right;

                    if (ileft == int.MinValue)
                        if (iright != int.MinValue)
                            return -1;
                        else
                            return 0;
                    if (iright == int.MinValue)
                        return 1;

                    if (ileft < iright)
                        return -1;
                    if (ileft > iright)
                        return 1;
                    return 0;
                }
                if (field.Type == typeof(long))
                {
                    long ilong = (long)left, iright = (long)right;

                    if (ilong == long.MinValue)
                        if (iright != long.MinValue)
                            return -1;
                        else
                            return 0;
                    if (iright == long.MinValue)
                        return 1;

                    if (ilong < iright)
                        return -1;
                    if (ilong > iright)
                        return 1;
                    return 0;
                }
                if (field.Type == typeof(DateTime))
                {
                    DateTime dleft = (DateTime)left, dright = (DateTime)right;

                    if (dleft == DateTime.MinValue)
                        if (dright != DateTime.MinValue)
                            return -1;
                        else
                            return 0;
                    if (dright == DateTime.MinValue)
                        return 1;

                    if (dleft < dright)
                        return -1;
                    if (dleft > dright)
                        return 1;
                    return 0;
                }

                return 0;
            }

            #endregion

            #region Cache Generation Methods

            private string FormatDoubleValue(double val)
            {
                if (Precision < 0) return val.ToString();
                else return val.ToString(myFormat).Trim();
            }


            /// <summary>
            /// One object[] is produced per stored row, with the columns in Fields order. A field
            /// missing from the row gives null, so Dummy columns are always null. Rows that contain
            /// none of the requested fields are left out, so the table can have fewer rows than the
            /// subscription holds.
            /// </summary>
            private void RecalcCache()
            {
                List<object[]> values = new List<object[]>();


                // The loop walks a copy of myValues, so the list cannot change underneath it while
                // the rows are built.
                foreach (var valueSet in new List<Dictionary<CSField, object>>(myValues))
                {
                    // "FLT" appears here only when every leg that specified an expiration was
                    // FLOAT, because ProcessMarketData stores a single code only when exactly one
                    // distinct code exists.
                    bool expiryIsFloat = valueSet.ContainsKey(CSFields.ExpiryType) && valueSet[CSFields.ExpiryType] as string == "FLT";
                    bool rowContainsAtLeastOneCol = false;
                    List<object> cachedValueSet = new List<object>();
                    foreach (CSField f in Fields)
                    {
                        if (valueSet.ContainsKey(f))
                        {
                            rowContainsAtLeastOneCol = true;
                            // On float-expiry rows, non-null double? fields are divided by 100 in
                            // the output; for example, 250 becomes 2.5. String fields are passed
                            // through first, so they are never affected.
                            if (valueSet[f] != null && f.Type == typeof(string))
                                cachedValueSet.Add(valueSet[f]);
                            else if (expiryIsFloat && valueSet[f] != null && f.Type == typeof(double?))
                                cachedValueSet.Add((double)valueSet[f] / 100);
                            else
                            {
                                // A null bid price, volatility or size on a row flagged BidRFQ is
                                // shown as the text "RFQ", and offers work the same way below.
                                // This only happens when the key is present with a null value,
                                // which is why ProcessMarketData adds null keys to RFQ rows.
                                if (valueSet[f] == null && valueSet.ContainsKey(CSFields.BidRFQ))
                                {
                                    if (f == CSFields.BidPrice || f == CSFields.BidVolatility || f == CSFields.BidSize)
                                    {
                                        cachedValueSet.Add("RFQ");
                                        continue;
                                    }
                                }
                                if (valueSet[f]== null && valueSet.ContainsKey(CSFields.OfferRFQ))
                                {
                                    if (f == CSFields.OfferPrice || f == CSFields.OfferVolatility || f == CSFields.OfferSize)
                                    {
                                        cachedValueSet.Add("RFQ");
                                        continue;
                                    }
                                }
                                cachedValueSet.Add(valueSet[f]);
                            }
                        }
                        else
                            cachedValueSet.Add(null);
                    }
                    // A row is cached only if at least one of the requested fields was present in
                    // it.
                    if (rowContainsAtLeastOneCol)
                        values.Add(cachedValueSet.ToArray());
                }

                if (logger.DebugEnabled) logger.debug("Recached " + myCachedValues.Length.ToString() + " values for key " + Key);
                // The cache is swapped in as a new array, so a table already handed to a listener
                // is never changed afterwards.
                myCachedValues = values.ToArray();
                myCacheDirty = false;
            }


            #endregion

            #region Initialisation code

            /// <summary>
            /// Each name is trimmed and upper-cased, then looked up by internal name and, failing
            /// that, by display name. Unknown names become CSFields.Dummy, so column positions
            /// still line up with the caller's list. The fields array must not be null, because the
            /// foreach would throw.
            /// </summary>
            CSField[] ParseFields(string[] fields)
            {
                List<CSField> checkedFields = new List<CSField>();
                foreach (string f in fields)
                {
                    CSField fld = FindFieldInternal(f.Trim().ToUpper());
                    if (fld != null)
                        checkedFields.Add(fld);
                    else
                        checkedFields.Add(CSFields.Dummy);
                }
                return checkedFields.ToArray();
            }

            /// <summary>
            /// A null order gives the default: ascending CreationTime. Each item must start with
            /// '+' (ascending) or '-' (descending); items that do not, empty items and items with
            /// unknown field names are skipped without error. If nothing survives, the method
            /// returns null and MergeValues does not sort. For example, with A a known field,
            /// ["+A", "B", "-Zzz"] yields one ascending sort on A.
            /// </summary>
            SortItem[] ParseSortOrder(string[] sortOrder)
            {
                if (sortOrder == null)
                    return new SortItem[] { new SortItem(CSFields.CreationTime, true) };
                List<SortItem> order = new List<SortItem>();
                foreach (string item in sortOrder)
                {
                    if (item.Length < 1) continue;
                    if (item.StartsWith("+") || item.StartsWith("-"))
                    {
                        bool ascending = item[0] == '+';
                        CSField fld = FindFieldInternal(item.Substring(1));
                        if (fld != null)
                            order.Add(new SortItem(fld, ascending));
                    }
                }
                // Returning null rather than an empty array makes GenerateKey write "<null>" for
                // this segment.
                if (order.Count == 0) return null;
                return order.ToArray();
            }

            /// <summary>
            /// The key has five ';'-separated segments: underlyings, strategies, field names, sort
            /// items and precision. List entries are joined with '|', and a missing list is written
            /// as "&lt;null&gt;". For example, underlyings {3,5}, no strategies, fields F1 and F2,
            /// the default sort and precision -1 give "3|5;&lt;null&gt;;F1|F2;+&lt;creation time
            /// name&gt;;-1". Field order and repeated fields are kept, so ["A","B"] and ["B","A"]
            /// make separate subscriptions.
            /// </summary>
            void GenerateKey()
            {
                string key = Underlyings == null || Underlyings.Count == 0 ? "<null>" : string.Join("|", Underlyings.Select(x => x.ToString()));
                key += ";" + (Strategies == null || Strategies.Count==0? "<null>" : string.Join("|", Strategies));
                key += ";" + (Fields == null || Fields.Length == 0 ? "<null>" : string.Join("|", Fields.Select<CSField, string>(x => x.Name)));
                key += ";" + (SortOrder == null || SortOrder.Length==0? "<null>" : string.Join("|", SortOrder.Select(x => x.ToString())));
                key += ";" + Precision.ToString();
                this.Key = key;
            }

            #endregion


            // current values
            private bool myCacheDirty;
            /// <summary>
            /// The sorted rows that RecalcCache reads.
            /// </summary>
            private List<Dictionary<CSField, object>> myValues = new List<Dictionary<CSField, object>>();
            /// <summary>
            /// The rows held by this subscription, keyed by StructureID and built only from rows
            /// that passed its filters.
            /// </summary>
            private Dictionary<long, Dictionary<CSField, object>> myValuesByOrderID = new Dictionary<long, Dictionary<CSField, object>>();
            /// <summary>
            /// myCacheDirty starts false, so a Values read before the first merge returns this
            /// empty array and does no work.
            /// </summary>
            private object[][] myCachedValues = new object[0][];

            private int myPrecision = -1;
            private string myFormat = "";
        }

        /// <summary>
        /// Node of the underlying category tree
        /// </summary>
        public class DisplayCategory : ICSDisplayCategory
        {
            /// <summary>
            /// Nodes are built by GetDisplayCategories and FillDisplayCategory. Top nodes get keys
            /// "G1", "G2" and so on; the second level gets the parent's display name plus "S" plus
            /// an index; a leaf gets its underlying number as text. UnderlyingID is set only on
            /// leaves, and GetUnderlyingIDsForCategory relies on that.
            /// </summary>
            public DisplayCategory(string name, string key)
            {
                DisplayName = name;
                Key = key;
            }

            public DisplayCategory(string name, string key, int underlyingID)
            {
                DisplayName = name;
                Key = key;
                UnderlyingID = underlyingID;
            }

            public string DisplayName { get; private set; }
            public string Key { get; private set; }
            public int? UnderlyingID { get; private set; }
            public ICSDisplayCategory[] SubCategories { get; set; }
        }

        /// <summary>
        /// A single trade on a structure; sorts with the latest trade first.
        /// </summary>
        private class TradeInfo : IComparable
        {
            /// <summary>
            /// Price, size and volatility are boxed objects so that values the server did not
            /// specify stay null.
            /// </summary>
            public TradeInfo(object price, object size, string comment, DateTime timeStamp, string company, object volatility, long id)
            {
                Price = price;
                Size = size;
                Comment = comment;
                TimeStamp = timeStamp;
                Company = company;
                Volatility = volatility;
                ID = id;
            }

            public object Price { get; private set; }
            public object Size { get; private set; }
            public string Comment { get; private set; }
            public DateTime TimeStamp { get; private set; }
            public string Company { get; private set; }
            public object Volatility { get; private set; }
            public long ID { get; private set; }

            /// <summary>
            /// DateTime.Compare is negated so that Array.Sort puts the newest trade first, and
            /// ProcessMarketData reads element 0 as the last trade. Any object that is not a
            /// TradeInfo compares as -1.
            /// </summary>
            public int CompareTo(object obj)
            {
                TradeInfo other = obj as TradeInfo;
                if (other == null)
                    return -1;
                return -DateTime.Compare(TimeStamp, other.TimeStamp);
            }
        }

        #endregion

        #region Lifetime and Connection Methods

        /// <summary>
        /// We auto instntiate and connect (retry on a time interval)
        /// but leave disconnecting to the user.
        /// </summary>
        /// <param name="address">the address to connect to</param>
        /// <param name="username">the user's name</param>
        /// <param name="password">the user's assword</param>
        public CScreenDataSource(string address, string username, string password)
        {
            // Both constructors only create the connection and wire six callbacks into this
            // instance; nothing connects until Connect is called. The log line records the address
            // and user name but not the password.
            logger.info("Cscreen: connecting to " + (address ?? "<null>") + " as " + (username ?? "<null>"));
            myConnection = new CSApiConnection(address, username, password);
            myConnection.ProcessUnderlyings += ProcessUnderlyings;
            myConnection.ProcessStrategies += ProcessStrategies;
            myConnection.ProcessMarketData += ProcessMarketData;
            myConnection.ConnectionStatusChanged += OnConnectionStatusChanged;
            myConnection.ClearExistingMarketData += OnClearExistingMarketData;
            myConnection.SupportUserSet += OnSupportUserSet;
        }
        
        /// <summary>
        /// The token form goes through the same callback wiring as the user-name form, so
        /// everything after construction behaves the same.
        /// </summary>
        public CScreenDataSource(string address, string ssoToken)
        {
            logger.info("Cscreen: connecting to " + (address ?? "<null>") + " with token");
            myConnection = new CSApiConnection(address, ssoToken);
            myConnection.ProcessUnderlyings += ProcessUnderlyings;
            myConnection.ProcessStrategies += ProcessStrategies;
            myConnection.ProcessMarketData += ProcessMarketData;
            myConnection.ConnectionStatusChanged += OnConnectionStatusChanged;
            myConnection.ClearExistingMarketData += OnClearExistingMarketData;
            myConnection.SupportUserSet += OnSupportUserSet;
        }

        /// <summary>
        /// Connects the underlying <see cref="CSApiConnection"/>
        /// </summary>
        public void Connect()
        {
            // Because && binds tighter than ||, this connects when both user name and password are
            // non-empty, or when a token is present. Otherwise the call does nothing and raises no
            // error.
            if (!string.IsNullOrEmpty(myConnection.Username) && !string.IsNullOrEmpty(myConnection.Password)
                || !string.IsNullOrEmpty(myConnection.SSOToken))
                myConnection.Connect();
        }

        /// <summary>
        /// Disconnects the underlying <see cref="CSApiConnection"/>
        /// </summary>
        public void Disconnect()
        {
            myConnection.Disconnect();
        }

        #endregion

        #region IDataSource Interface

        /// <summary>
        /// Notifies of the becoming ready/n-ready state of the data source.
        /// </summary>
        public event Action<bool> ReadyChanged;

        /// <summary>
        /// Notifies of a change in the underlying connection status.
        /// </summary>
        public event ConnectionStatusChangedEvent ConnectionStatusChanged;

        public int RefreshInterval
        {
            // The getter falls back to 2000 when there is no connection, and the setter is ignored
            // in that case.
            get { return myConnection == null ? 2000 : myConnection.RefreshInterval; }
            set { if (myConnection != null) myConnection.RefreshInterval = value; }
        }

        /// <summary>
        /// This function is here to help replicate the non-push calling interface of ICscreenDataSource
        /// towards the testing features in NGMA
        /// </summary>
        public void ForceRefresh()
        {
            // Does nothing unless the connection reports Connected, so it cannot trigger a refresh
            // while connecting or disconnected.
            if (myConnection.ConnectionStatus == EConnectionStatus.Connected)
                myConnection.Refresh();
        }

        /// <summary>
        /// The Subscription is built outside the lock because parsing fields and sort order needs
        /// no shared state. If one with the same key already exists, the new object is thrown away
        /// and the shared one gains a reference. Each call returns a new handle even for identical
        /// arguments. For example, two identical calls leave one Subscription with RefCount 2,
        /// mapped from two handles.
        /// </summary>
        public int SubscribeTo(int[] underlyingFilter, string[] strategyFilter, string[] fields, string[] sortOrder, int precision = -1)
        {
            Subscription sub = new Subscription(underlyingFilter, strategyFilter, fields, sortOrder, precision);
            lock (this)
            {
                if (mySubscriptionsByKey.ContainsKey(sub.Key))
                    mySubscriptionsByKey[sub.Key].IncrementRefCount();
                else
                {
                    mySubscriptionsByKey.Add(sub.Key, sub);
                    // A newly created subscription is seeded with the rows already stored, so its
                    // first table is populated without waiting for the next update.
                    if (myValues != null && myValues.Count > 0)
                        sub.MergeValues(myValues);
                }
                // Handles come from a static counter, so they are unique across every instance of
                // this class until the counter wraps.
                int ret = GenerateNextHandle();
                mySubscriptionsByHandle.Add(ret, mySubscriptionsByKey[sub.Key]);
                return ret;
            }
        }

        /// <summary>
        /// Resolves category paths to underlying IDs through myUnderlyingIDsByCategory, which is
        /// filled from the underlyings the server sends. A null or empty filter, or an entry equal
        /// to "|ALL" or "ALL|" in any case, means no underlying filter at all.
        /// </summary>
        public int SubscribeTo(string[] underlyingFilter, string[] strategyFilter, string[] fields, string[] sortOrder, int precision = -1)
        {
            if (underlyingFilter == null || underlyingFilter.Length == 0)
                return SubscribeTo((int[])null, strategyFilter, fields, sortOrder, precision);

            // get unique underlying identifiers

            HashSet<int> uIDs = new HashSet<int>();

            foreach (string s in underlyingFilter)
            {
                string u = s.ToUpper();
                // This check returns on the first such entry, so every other entry in the array is
                // ignored.
                if (u == "|ALL" || u == "ALL|")
                    return SubscribeTo((int[])null, strategyFilter, fields, sortOrder, precision);

                // An entry ending in '|' is looked up as a whole category path, such as "X|" for a
                // top category or "X|G|" for a group. Any other entry is looked up by its last
                // '|'-separated token, which matches the key stored for a leaf's upper-cased
                // display name. For example, "X|G|LEAF" looks up "LEAF". Entries that match
                // nothing add no IDs.
                if (u.EndsWith("|"))
                {
                    if (myUnderlyingIDsByCategory.ContainsKey(u))
                        uIDs.UnionWith(myUnderlyingIDsByCategory[u]);
                }
                else
                {
                    string lastTok = u.Substring(u.LastIndexOf('|') + 1);
                    if (myUnderlyingIDsByCategory.ContainsKey(lastTok))
                        uIDs.UnionWith(myUnderlyingIDsByCategory[lastTok]);
                }
            }

            // When nothing matched, the filter becomes {-1} instead of empty. An empty filter
            // would mean "everything", while {-1} keeps out every row whose IDs do not include -1.
            if (uIDs.Count == 0)
                uIDs.Add(-1);

            return SubscribeTo(uIDs.ToArray(), strategyFilter, fields, sortOrder, precision);
        }

        /// <summary>
        /// An unknown handle is ignored. The subscription is dropped only when its last handle
        /// goes. A listener registered for the handle is not removed here; that is done by
        /// RemoveListener.
        /// </summary>
        public void UnsubscribeFrom(int handle)
        {
            lock (this)
            {
                if (mySubscriptionsByHandle.ContainsKey(handle))
                {
                    Subscription sub = mySubscriptionsByHandle[handle];
                    mySubscriptionsByHandle.Remove(handle);

                    sub.DecrementRefCount();
                    if (sub.RefCount == 0)
                        mySubscriptionsByKey.Remove(sub.Key);
                }
            }
        }
        #region Field and Status Properties

        /// <summary>
        /// All fields generally presentable to the user.
        /// </summary>
        public ICSField[] AllPresentableFields { get { return CSFields.AllPresentableFields; } }

        /// <summary>
        /// All field definitions, including a few not sensible for displaying.
        /// </summary>
        public ICSField[] AllFields { get { return CSFields.AllFields; } }

        /// <summary>
        /// Generic default set of fields to present to the user.
        /// </summary>
        public ICSField[] DefaultFields { get { return CSFields.DefaultFields; } }

        /// <summary>
        /// Returns the current connection status
        /// </summary>
        public EConnectionStatus ConnectionStatus { get { return ((IConnectionStatus)myConnection).ConnectionStatus; } }

        /// <summary>
        /// Connection status as a string for the status bar display
        /// </summary>
        public string ConnectionStatusString { get { return ((IConnectionStatus)myConnection).ConnectionStatusString; } }

        /// <summary>
        /// Detailed status message for identification of status issues
        /// in particular for the tooltip, for cases when the status bar isn't
        /// large enough to show everything
        /// </summary>
        public string ConnectionStatusDescription { get { return ((IConnectionStatus)myConnection).ConnectionStatusDescription; } }

        #endregion

        #region Connection State Handling

        /// <summary>
        /// When rows exist, one delete record is built per stored structure. It carries
        /// StructureID, DeleteRow and the filter fields UnderlyingIDs and StrategyID, so it passes
        /// each subscription's filters and removes the row there. The main store and the order maps
        /// are cleared first, and the records are then pushed through ProcessMarketDataUpdate, so
        /// listeners receive their emptied tables. When nothing is stored, no notification is sent.
        /// </summary>
        private void ClearAllData()
        {
            if (myValues.Count > 0 || myValuesByOrderbookID.Count > 0)
            {
                // compose clearing records
                List<Dictionary<CSField, object>> phonyData = new List<Dictionary<CSField, object>>();
                foreach (long ob in myValuesByOrderbookID.Keys)
                {
                    Dictionary<CSField, object> newObj = new Dictionary<CSField, object>();
                    newObj[CSFields.StructureID] = ob;
                    newObj[CSFields.DeleteRow] = true;
                    if (myValuesByOrderbookID[ob].ContainsKey(CSFields.UnderlyingIDs))
                        newObj[CSFields.UnderlyingIDs] = myValuesByOrderbookID[ob][CSFields.UnderlyingIDs];
                    if (myValuesByOrderbookID[ob].ContainsKey(CSFields.StrategyID))
                        newObj[CSFields.StrategyID] = myValuesByOrderbookID[ob][CSFields.StrategyID];
                    phonyData.Add(newObj);
                }

                // clear cache and run through the wringer
                myValues.Clear();
                myValuesByOrderbookID.Clear();
                myStructuresByOrderID.Clear();
                myOrdersByStructure.Clear();
                // The stores were emptied above, so ProcessMarketDataUpdate finds nothing of its
                // own to delete; the records only matter to the subscriptions.
                ProcessMarketDataUpdate(phonyData);
            }
        }

        /// <summary>
        /// Every notification passes this instance as the source and reads the status back from the
        /// connection, not from the argument. ReadyChanged fires on every status change, even when
        /// IsReady did not change.
        /// </summary>
        private void OnConnectionStatusChanged(IConnectionStatus source, EConnectionStatus status)
        {
            // Data is kept while Connected or Connecting, and cleared for every other status.
            if (status != EConnectionStatus.Connected && status != EConnectionStatus.Connecting)
            {
                ClearAllData();
            }
            if (ConnectionStatusChanged != null) ConnectionStatusChanged(this, ConnectionStatus);
            if (ReadyChanged != null) ReadyChanged(IsReady);
        }

        /// <summary>
        /// Only Connected counts as ready; Connecting does not, even though data is kept during it.
        /// </summary>
        public bool IsReady { get { return ConnectionStatus == EConnectionStatus.Connected; } }

        #endregion

        #region Other Public Methods

        /// <summary>
        /// Returns the cached array itself. It is null until the connection has delivered
        /// strategies.
        /// </summary>
        public ICSStrategy[] GetStrategies()
        {
            return myStrategies;
        }

        public bool IsSupportUser { get { return myConnection.IsSupportUser; } }
        public List<string> SupportCompanies { get { return myConnection.SupportCompanies; } }
        public bool SwitchToSupportCompany(string companyName) { return myConnection.SwitchToSupportCompany(companyName); }
        public event Action<bool> SupportUserSet;

        private void OnSupportUserSet(bool isSupportUser)
        {
            if (SupportUserSet != null)
                SupportUserSet(isSupportUser);
        }
        #endregion

        #endregion

        #region Implementation Methods

        /// <summary>
        /// The counter is static and shared by all instances. It is incremented before use, so the
        /// first handle is 1. After int.MaxValue the increment wraps to a negative number in the
        /// default unchecked context, and the counter restarts at 1.
        /// </summary>
        private static int GenerateNextHandle()
        {
            int ret = ++ourNextHandle;
            if (ret < 0)
                ret = ourNextHandle = 1;
            return ret;
        }


        public ICSField FindField(string fldName)
        {
            return FindFieldInternal(fldName);
        }

        /// <summary>
        /// The name is trimmed and upper-cased, then tried as an internal name before a display
        /// name, so an internal name wins when the two collide. A null name throws.
        /// </summary>
        internal static CSField FindFieldInternal(string fldName)
        {
            string name = fldName.Trim().ToUpper();
            CSField fld = FindFieldByName(name);
            if (fld != null) return fld;
            return FindFieldByDisplayName(name);
        }

        /// <summary>
        /// The three lookup maps are built lazily on first use from CSFields.AllFields and are then
        /// kept for the life of the process. Dictionary.Add throws if two fields share an
        /// upper-cased name, display name or ID.
        /// </summary>
        private static CSField FindFieldByName(string fldName)
        {
            if (ourFieldsByName == null)
                CreateFieldsByNameMap();

            if (ourFieldsByName.ContainsKey(fldName))
                return ourFieldsByName[fldName];
            else
                return null;
        }

        private static CSField FindFieldByDisplayName(string fldName)
        {
            if (ourFieldsByDisplayName == null)
                CreateFieldsByDisplayNameMap();

            if (ourFieldsByDisplayName.ContainsKey(fldName))
                return ourFieldsByDisplayName[fldName];
            else
                return null;
        }

        private static CSField FindFieldById(int fldid)
        {
            if (ourFieldsById == null)
                CreateFieldsByIdMap();

            if (ourFieldsById.ContainsKey(fldid))
                return ourFieldsById[fldid];
            else
                return null;
        }        

        private static void CreateFieldsByNameMap()
        {
            ourFieldsByName = new Dictionary<string, CSField>();
            foreach (CSField fld in CSFields.AllFields)
                ourFieldsByName.Add(fld.Name.ToUpper(), fld);
        }

        private static void CreateFieldsByDisplayNameMap()
        {
            ourFieldsByDisplayName = new Dictionary<string, CSField>();
            foreach (CSField fld in CSFields.AllFields)
                ourFieldsByDisplayName.Add(fld.DisplayName.ToUpper(), fld);
        }

        private static void CreateFieldsByIdMap()
        {
            ourFieldsById = new Dictionary<int, CSField>();
            foreach (CSField fld in CSFields.AllFields)
                ourFieldsById.Add(fld.FieldID, fld);
        }

        /// <summary>
        /// Each handle can have one listener. A second call returns false and keeps the first
        /// listener. The handle does not have to be subscribed yet; in that case the listener is
        /// stored but not called now. Reading Values here may run RecalcCache inside the lock.
        /// </summary>
        public bool AddListener(int handle, Action<object[][]> handler)
        {
            object[][] values;
            lock (this)
            {
                if (myListeners.ContainsKey(handle))
                    return false;
                myListeners.Add(handle, handler);
                values = mySubscriptionsByHandle.ContainsKey(handle) ? mySubscriptionsByHandle[handle].Values : null;
            }
            // A new listener gets the current rows right away, but only when the handle is
            // subscribed and has at least one row. It is called outside the lock, like the push.
            if (values != null && values.Length > 0)
                handler(values);
            return true;
        }

        /// <summary>
        /// Removing a handle that has no listener does nothing.
        /// </summary>
        public void RemoveListener(int handle)
        {
            lock (this)
            {
                myListeners.Remove(handle);
            }
        }


        /// <summary>
        /// Exposes a view of the underlyings as structured by their asset class/grouping.
        /// </summary>
        /// <returns>The unserlying category tree</returns>
        public ICSDisplayCategory[] GetDisplayCategories()
        {
            // Once built, the same array is returned for the life of the instance. Before any
            // underlyings have arrived, the method returns null.
            if (myDisplayCategories != null) return myDisplayCategories;
            if (myCategories == null) return null;
            // make display categories
            List<DisplayCategory> cats = new List<DisplayCategory>();
            // Top keys "G1", "G2" and so on follow the enumeration order of myCategories, starting
            // at 1.
            int index = 0;
            foreach (var name in myCategories.Keys)
            {
                ++index;
                DisplayCategory cat = new DisplayCategory(name, "G" + index.ToString());
                object subcats = myCategories[name];
                // CreateUnderlyingTree stores each asset class as a Dictionary<string,
                // Dictionary<string, object>>, so that data takes the second branch. There, the
                // groups are copied into a Dictionary<string, object> so FillDisplayCategory can
                // take them.
                if (subcats is Dictionary<string, object>)
                    FillDisplayCategory(cat, subcats as Dictionary<string, object>);
                else
                    if (subcats is Dictionary<string, Dictionary<string, object>>)
                    {
                        Dictionary<string, Dictionary<string, object>> subcatsByName = subcats as Dictionary<string, Dictionary<string, object>>;
                        Dictionary<string, object> buf = new Dictionary<string, object>();
                        foreach (string k in subcatsByName.Keys)
                            buf.Add(k, subcatsByName[k]);
                        FillDisplayCategory(cat, buf);
                    }
                cats.Add(cat);
            }
            myDisplayCategories = cats.ToArray();
            return myDisplayCategories;
        }

        /// <summary>
        /// Creates the structure for a particular category row.
        /// You normally don't want to call this explicitly.
        /// </summary>
        /// <param name="cat">the category row to fill in</param>
        /// <param name="subcats">the data for the structure row</param>
        private void FillDisplayCategory(DisplayCategory cat, Dictionary<string, object> subcats)
        {
            // Each group becomes a child keyed by the parent's display name plus "S" plus an
            // index; for example, the first group under "X" gets "XS1". An underlying value
            // becomes a leaf with its number as both Key and UnderlyingID. Any other value is
            // treated as a nested dictionary and filled recursively. Trees from
            // CreateUnderlyingTree hold only underlyings at this level, so the recursive branch is
            // not reached for them.
            List<DisplayCategory> lsubcats = new List<DisplayCategory>();
            int index = 0;
            foreach (var key2 in subcats.Keys)
            {
                ++index;
                DisplayCategory subcat = new DisplayCategory(key2, cat.DisplayName + "S" + index.ToString());
                List<DisplayCategory> subsubcats = new List<DisplayCategory>();
                foreach (var kv in subcats[key2] as Dictionary<string, object>)
                {
                    if (kv.Value is underlying)
                        subsubcats.Add(new DisplayCategory(kv.Key, (kv.Value as underlying).underlyingNo.ToString(),
                            (kv.Value as underlying).underlyingNo));
                    else
                        FillDisplayCategory(subcat, kv.Value as Dictionary<string, object>);
                }
                if (subsubcats.Count > 0)
                    subcat.SubCategories = subsubcats.ToArray();
                lsubcats.Add(subcat);
            }
            cat.SubCategories = lsubcats.ToArray();
        }

        /// <summary>
        /// Registers the application's underlyings list. This could be called at any time, 
        /// although typically once during initialisation.
        /// </summary>
        /// <param name="unds">the underlyings</param>
        private void ProcessUnderlyings(underlying[] unds)
        {
            // The order matters. CreateUnderlyingTree sets myUnderlyings and myCategories, the
            // short-name map is built from myUnderlyings, and CreateCategoriesMap goes through
            // GetDisplayCategories, which needs myCategories.
            CreateUnderlyingTree(unds);
            // Short names are trimmed and the first underlying with a given name wins.
            // ProcessMarketData uses this map to turn a leg's short names into underlying IDs.
            myUnderlyingsByName = new Dictionary<string, underlying>();
            foreach (underlying tmpUnd in myUnderlyings)
            {
                string tmpName = tmpUnd.shortName.Trim();
                if (!myUnderlyingsByName.ContainsKey(tmpName))
                    myUnderlyingsByName.Add(tmpName, tmpUnd);
            }
            CreateCategoriesMap();
        }

        /// <summary>
        /// Each top category's key "NAME|" maps to the IDs found under all its groups. For example,
        /// top "A" with group "G" holding leaves "L1" (number 3) and "L2" (number 7) gives "A|" →
        /// [3,7], "A|G|" → [3,7], "L1" → [3] and "L2" → [7]. Keys are upper-cased with the
        /// invariant culture. Entries are overwritten on each run but never removed.
        /// </summary>
        private void CreateCategoriesMap()
        {
            foreach (DisplayCategory cat in GetDisplayCategories())
            {
                HashSet<int> underlyingIDs = new HashSet<int>();
                foreach (ICSDisplayCategory subCat in cat.SubCategories)
                {
                    int[] uIDsForCat = GetUnderlyingIDsForCategory(cat.DisplayName.ToUpperInvariant(), subCat).ToArray();
                    underlyingIDs.UnionWith(uIDsForCat);
                }
                myUnderlyingIDsByCategory[cat.DisplayName.ToUpperInvariant() + "|"] = underlyingIDs.ToArray();
            }
        }

        /// <summary>
        /// Recurses down the tree. A node without children contributes its UnderlyingID and stores
        /// it under its bare upper-cased name, so leaves with the same name in different groups
        /// share one key and the last write wins. A node with children stores the union of its
        /// subtree under "PREFIX|NAME|".
        /// </summary>
        private List<int> GetUnderlyingIDsForCategory(string prefix, ICSDisplayCategory cat)
        {
            List<int> uIDs = new List<int>();
            if (cat.SubCategories == null || cat.SubCategories.Length == 0)
            {
                if (cat.UnderlyingID != null)
                {
                    uIDs.Add((int)cat.UnderlyingID);
                    myUnderlyingIDsByCategory[cat.DisplayName.ToUpperInvariant()] = new int[] { (int)cat.UnderlyingID };
                }
            }
            else
            {
                foreach (ICSDisplayCategory subCat in cat.SubCategories)
                    uIDs.AddRange(GetUnderlyingIDsForCategory(prefix + "|" + cat.DisplayName.ToUpperInvariant(), subCat));

                myUnderlyingIDsByCategory[prefix + "|" + cat.DisplayName.ToUpperInvariant() + "|"] = uIDs.ToArray();
            }
            return uIDs;
        }


        /// <summary>
        /// Called by SPAN viewer as initialisation when connecting to the server
        /// </summary>
        /// <param name="strats"></param>
        private void ProcessStrategies(strategy[] strats)
        {
            CreateStrategiesList(strats);
        }

        /// <summary>
        /// Fills the underlying cache & generates underlying category helper map
        /// </summary>
        /// <param name="ulist"></param>
        private void CreateUnderlyingTree(underlying[] ulist)
        {
            // Builds an asset class → group → trimmed full name → underlying map. The groups text
            // is split on commas, blank parts are dropped and the rest are trimmed, so an
            // underlying listed as "G1, G2" appears under both groups. Within one group, the first
            // underlying with a given full name is kept. An asset class node is created even when
            // the underlying lists no groups.
            myUnderlyings = ulist;
            Dictionary<string, object> tmpDict = new Dictionary<string, object>();
            foreach (underlying u in ulist)
            {
                if (!tmpDict.ContainsKey(u.assetClass))
                    tmpDict.Add(u.assetClass, new Dictionary<string, Dictionary<string, object>>());
                Dictionary<string, Dictionary<string, object>> assetClass = tmpDict[u.assetClass] as Dictionary<string, Dictionary<string, object>>;
                foreach (string assetGroup in u.groups.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string assetGroupTrimmed = assetGroup.Trim();
                    if (!assetClass.ContainsKey(assetGroupTrimmed))
                        assetClass.Add(assetGroupTrimmed, new Dictionary<string, object>());
                    if (!assetClass[assetGroupTrimmed].ContainsKey(u.fullName.Trim()))
                        assetClass[assetGroupTrimmed].Add(u.fullName.Trim(), u);
                }
            }
            myCategories = tmpDict;
        }


        /// <summary>
        /// Fills the cached strategies list
        /// </summary>
        /// <param name="strats"></param>
        private void CreateStrategiesList(strategy[] strats)
        {
            // Each strategy is wrapped in a CSStrategy for callers. The ID → name map is rebuilt
            // from scratch, and a later duplicate ID overwrites an earlier one.
            myIntStrategies = strats;
            myStrategies = strats.Select(x => new CSStrategy(x)).ToArray();
            myStrategyNameFromID.Clear();
            foreach (strategy s in strats)
                myStrategyNameFromID[s.id] = s.fullName;
        }

        /// <summary>
        /// At the moment, the servers don't use DSTd timestamps
        /// this may change later.
        /// </summary>
        /// <param name="src">the timestamp the server sends as UTC</param>
        /// <returns></returns>
        private DateTime AdjustTimestamp(DateTime src)
        {
            return src;
        }

        /// <summary>
        /// Called by the Connection object when new market data comes in.
        /// This function is responsible for compsing partial updates to a full row, as
        /// well as generating any helper fields and translations.
        /// </summary>
        /// <param name="mdata"></param>
        private void ProcessMarketData(structures mdata)
        {
            // timestamping is used for fallback sorting and for error corrections

            DateTime now = DateTime.UtcNow;
            // All structures in a message are stamped from one clock reading, advanced by one tick
            // per structure. When the message carries no structure array, the method returns
            // before building anything, so no listener is notified.
            List<Dictionary<CSField, object>> updates = new List<Dictionary<CSField, object>>();
            // ChangeOrder fills this list during the loop with structures that lost an order to
            // another structure; they are checked after the loop.
            myStructureIDsToCheckForDeletion.Clear();

            // go through each structure provided (typically all the changed ones on one underlying)
            if (mdata.structure == null) return;
            logger.debug("Processing " + mdata.structure.Length.ToString() + " structures:");
            // Each structure is rebuilt from scratch into a new dictionary. Only the order, trade
            // and RFQ state is carried over from the stored row further down.
            foreach (structure s in mdata.structure)
            {
                // CreationTime is provisional. Both MergeValues and ProcessMarketDataUpdate
                // replace it with the stored time when the structure is already known.
                Dictionary<CSField, object> values = new Dictionary<CSField, object>();
                values.Add(CSFields.UpdateTime, now);
                values.Add(CSFields.CreationTime, now);

                // the following is a set of temporary intermediates
                List<string> bloombergTickersUnique = new List<string>();
                // The per-leg arrays hold MaxLegs slots and are indexed by leg position, so a
                // structure with more legs than that would index past them.
                string[] bloombergTicker = new string[MaxLegs];
                string[] legTypes = new string[MaxLegs];
                string[] fixedIncomeIndex = new string[MaxLegs];
                string[] sedol = new string[MaxLegs];
                string[] cachedRics = new string[MaxLegs];
                string[] cachedIsins = new string[MaxLegs];
                string ric = "";
                string isin = "";
                List<string> expiries = new List<string>();
                List<double> strikes = new List<double>();
                double?[] cachedStrikes = new double?[MaxLegs];
                string[] cachedExpiries = new string[MaxLegs];
                string choices = "";
                double?[] cachedChoices = new double?[MaxLegs];
                bool anyFuturesRefValue = false;
                string futureRefValues = "";
                string[] cachedFutRefValues = new string[MaxLegs];
                bool anyFutRefDate = false;
                string futureRefDates = "";
                string[] cachedFuturesRefDates = new string[MaxLegs];
                bool hasReferencePrice = false;
                string refPrices = "";
                double?[] cachedRefPrices = new double?[MaxLegs];
                string refPrices2 = "";
                double?[] cachedRefPrices2 = new double?[MaxLegs];
                string currencies = "";
                double?[] cachedIntRates = new double?[MaxLegs];
                string intRates = "";
                double?[] cachedDeltas = new double?[MaxLegs];
                string deltas = "";
                bool hasDelta = false;
                string ratios = "";
                double?[] cachedRatios = new double?[MaxLegs];
                bool hasIntRate = false;
                DateTime maxUpdateTime = DateTime.MinValue;
                List<string> tradeCategories = new List<string>();
                string[] cachedTradeCategories = new string[MaxLegs];
                List<string> expiryTypes = new List<string>();
                string[] cachedExpiryTypes = new string[MaxLegs];
                List<string> optionStyles = new List<string>();
                string[] cachedOptionStyles = new string[MaxLegs];
                string startDates = "";
                string[] cachedStartDates = new string[MaxLegs];
                List<string> mics = new List<string>();
                string[] cachedMics = new string[MaxLegs];
                string[] cachedCurrencies = new string[MaxLegs];

                string premium = null;

                // A null premiumType stores a null Premium. "NONE" maps to an empty string,
                // "DEFERRED_PREMIUM" to "DP", and anything else to "Unknown: " followed by the raw
                // value.
                if (s.premiumType != null)
                {
                    if (s.premiumType == "NONE")
                        premium = "";
                    else if (s.premiumType == "DEFERRED_PREMIUM")
                        premium = "DP";
                    else
                        premium = "Unknown: " + s.premiumType;
                }
                values.Add(CSFields.Premium, premium);


                // The orderbook ID is the row identity used by every store and subscription in
                // this class. The strategy name falls back to the raw structure type when the
                // strategy list does not know it.
                values.Add(CSFields.StructureID, s.orderbookID);
                values.Add(CSFields.StrategyID, s.structureType);
                values.Add(CSFields.StrategyName, myStrategyNameFromID.ContainsKey(s.structureType) ? myStrategyNameFromID[s.structureType] : s.structureType);
                // Cap and LendingRate are added only when the server supplied them. An absent key
                // shows as a null column, the same as an explicit null.
                if (s.capSpecified)
                    values.Add(CSFields.Cap, s.cap);
                if (s.lendingRate != null)
                    values.Add(CSFields.LendingRate, s.lendingRate);

                if (!string.IsNullOrWhiteSpace(s.futureCode))
                    values.Add(CSFields.FutureCode, s.futureCode);

                List<int> uIDs = new List<int>();
                List<string> tickers = new List<string>();
                List<string> headlines = new List<string>();
                int currentLeg = -1;
                foreach (structureLeg leg in s.structureLeg)
                {
                    ++currentLeg;
                    // The per-leg text values (short names, full names, RICs, ISINs, exchange
                    // codes) are built as space-separated text. A value is skipped when the text
                    // built so far already contains it.
                    if (leg.Item is underlyingListOutput)
                        foreach (var u in (leg.Item as underlyingListOutput).underlying)
                        {
                            if (sedol[currentLeg] == null)
                                sedol[currentLeg] = u.shortName;
                            else
                                if (!sedol[currentLeg].Contains(u.shortName))
                                    sedol[currentLeg] += " " + u.shortName;
                            // Only short names found in the underlyings map add to UnderlyingIDs,
                            // the ticker list and the headline list. A structure whose underlyings
                            // are all unknown gets an empty UnderlyingIDs array, and MergeValues
                            // drops it from any subscription with an underlying filter.
                            if (myUnderlyingsByName.ContainsKey(u.shortName))
                            {
                                underlying und = myUnderlyingsByName[u.shortName];
                                int uID = und.underlyingNo;
                                if (!uIDs.Contains(uID))
                                {
                                    uIDs.Add(uID);
                                    tickers.Add(u.shortName);
                                    headlines.Add(und.fullName);
                                }
                                if (fixedIncomeIndex[currentLeg] == null)
                                    fixedIncomeIndex[currentLeg] = und.fullName;
                                else
                                    if (!fixedIncomeIndex[currentLeg].Contains(und.fullName))
                                        fixedIncomeIndex[currentLeg] += " " + und.fullName;
                            }

                            // collect bloomberg tickers
                            if (u.bloomberg != null)
                            {
                                if (bloombergTicker[currentLeg] == null) bloombergTicker[currentLeg] = "";
                                // Only the first space-separated token of the underlying's ticker
                                // value goes into the leg text, while the full value goes into the
                                // structure-wide unique list used for the Bloomberg field.
                                string tok = u.bloomberg.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[0];
                                if (!bloombergTicker[currentLeg].Contains(tok))
                                    bloombergTicker[currentLeg] += ((bloombergTicker[currentLeg].Length > 0) ? " " : "") + tok;

                                if (!bloombergTickersUnique.Contains(u.bloomberg))
                                    bloombergTickersUnique.Add(u.bloomberg);
                            }

                            // collect RICs
                            if (u.RIC != null)
                            {
                                // Structure-wide RIC and ISIN text is joined with ", ", while the
                                // per-leg text is joined with spaces.
                                if (ric == "")
                                    ric = u.RIC;
                                else if (!ric.Contains(u.RIC))
                                    ric += ", " + u.RIC;
                                if (cachedRics[currentLeg] == null)
                                    cachedRics[currentLeg] = u.RIC;
                                else
                                    if (!cachedRics[currentLeg].Contains(u.RIC))
                                        cachedRics[currentLeg] += " " + u.RIC;
                            }

                            // collect ISINs
                            if (u.ISINCode != null)
                            {
                                if (isin == "")
                                    isin = u.ISINCode;
                                else if (!isin.Contains(u.ISINCode))
                                    isin += ", " + u.ISINCode;
                                if (cachedIsins[currentLeg] == null)
                                    cachedIsins[currentLeg] = u.ISINCode;
                                else
                                    if (!cachedIsins[currentLeg].Contains(u.ISINCode))
                                        cachedIsins[currentLeg] += " " + u.ISINCode;
                            }

                            // collect exchange codes
                            if (u.exchangeCode != null)
                            {
                                if (!mics.Contains(u.exchangeCode))
                                    mics.Add(u.exchangeCode);
                                if (cachedMics[currentLeg] == null)
                                    cachedMics[currentLeg] = u.exchangeCode;
                                else
                                    if (!cachedMics[currentLeg].Contains(u.exchangeCode))
                                        cachedMics[currentLeg] += " " + u.exchangeCode;
                            }
                        }

                    // Currencies are appended once per leg with no de-duplication, so two legs in
                    // the same currency give that code twice.
                    if (leg.currency != null)
                    {
                        if (currencies != "") currencies += " ";
                        currencies += leg.currency;
                        cachedCurrencies[currentLeg] = leg.currency;
                    }
                    if (!string.IsNullOrEmpty(leg.expirationDate))
                    {
                        if (!expiries.Contains(leg.expirationDate))
                            expiries.Add(leg.expirationDate);
                        cachedExpiries[currentLeg] = leg.expirationDate;
                    }
                    if (leg.strikePriceSpecified)
                    {
                        if (!strikes.Contains(leg.strikePrice))
                            strikes.Add(leg.strikePrice);
                        cachedStrikes[currentLeg] = leg.strikePrice;
                    }
                    if (leg.choiceSpecified && leg.choice != 0)
                    {
                        choices += leg.choice.ToString() + " ";
                        cachedChoices[currentLeg] = leg.choice;
                    }
                    // For optional per-leg values, a leg without a value adds a "|" placeholder so
                    // positions still match leg order. For example, reference prices of 100, none
                    // and 102 give "100 | 102". If the first leg has none, the text starts with
                    // "|". RefPrice2 gets no placeholder, so its positions can shift.
                    if (leg.futureRefValueSpecified)
                    {
                        futureRefValues += (string.IsNullOrEmpty(futureRefValues) ? "" : " ") + leg.futureRefValue.ToString();
                        cachedFutRefValues[currentLeg] = leg.futureRefValue.ToString();
                        anyFuturesRefValue = true;
                    }
                    else
                        futureRefValues = futureRefValues + (string.IsNullOrEmpty(futureRefValues) ? "" : " ") + "|";
                    if (!string.IsNullOrEmpty(leg.futureRefDate))
                    {
                        futureRefDates = futureRefDates + (string.IsNullOrEmpty(futureRefDates) ? "" : " ") + leg.futureRefDate;
                        cachedFuturesRefDates[currentLeg] = leg.futureRefDate;
                        anyFutRefDate = true;
                    }
                    else
                        futureRefDates = futureRefDates + (string.IsNullOrEmpty(futureRefDates) ? "" : " ") + "|";
                    if (leg.referencePriceSpecified)
                    {
                        refPrices += (string.IsNullOrEmpty(refPrices) ? "" : " ") + leg.referencePrice.ToString();
                        cachedRefPrices[currentLeg] = leg.referencePrice;
                        hasReferencePrice = true;
                    }
                    else
                        refPrices = refPrices + (string.IsNullOrEmpty(refPrices) ? "" : " ") + "|";
                    if (leg.referencePrice2Specified)
                    {
                        refPrices2 += (string.IsNullOrEmpty(refPrices2) ? "" : " ") + leg.referencePrice2.ToString();
                        cachedRefPrices2[currentLeg] = leg.referencePrice2;
                    }                    
                    if (leg.interestRateSpecified)
                    {
                        intRates += (string.IsNullOrEmpty(intRates) ? "" : " ") + leg.interestRate.ToString();
                        cachedIntRates[currentLeg] = leg.interestRate;
                        hasIntRate = true;
                    }
                    else
                        intRates = intRates + (string.IsNullOrEmpty(intRates) ? "" : " ") + "|";
                    if (leg.legDeltaSpecified)
                    {
                        deltas += (string.IsNullOrEmpty(deltas) ? "" : " ") + leg.legDelta.ToString();
                        cachedDeltas[currentLeg] = leg.legDelta;
                        hasDelta = true;
                    }
                    else
                        deltas = deltas + (string.IsNullOrEmpty(deltas) ? "" : " ") + "|";
                    // always specified
                    ratios += (string.IsNullOrEmpty(ratios) ? "" : " ") + leg.ratio.ToString();
                    // The ratio and start date are written for every leg, including legs whose
                    // values are empty.
                    cachedRatios[currentLeg] = leg.ratio;
                    startDates += (string.IsNullOrEmpty(startDates) ? "" : " ") + leg.startDate;
                    cachedStartDates[currentLeg] = leg.startDate;
                    if (leg.exchangeSpecified)
                    {
                        // Exchange legs are marked "X" and every other specified exchange type
                        // "O". Legs that do not specify one add nothing to the structure-wide
                        // list.
                        string tradeCategory = leg.exchange == exchangeType.EXCHANGE ? "X" : "O";
                        tradeCategories.Add(tradeCategory);
                        cachedTradeCategories[currentLeg] = tradeCategory;
                    }
                    legTypes[currentLeg] = leg.instrumentType.ToString();
                    if (leg.expirationSpecified)
                    {
                        string expiryType = "";
                        switch (leg.expiration)
                        {
                            case expirationType.FIXED: expiryType = fixExpiryTypeFixed; break;
                            case expirationType.FLOAT: expiryType = fixExpiryTypeFloat; break;
                            default: expiryType = fixExpiryTypeUnknown; break;
                        }
                        expiryTypes.Add(expiryType);
                        cachedExpiryTypes[currentLeg] = expiryType;
                    }
                    if (leg.optionStyleSpecified)
                    {
                        // AMERICAN maps to "A" and any other specified style to "E". The
                        // structure-wide list keeps each style once.
                        string optionStyle = leg.optionStyle == optionType.AMERICAN ? "A" : "E";
                        if (!optionStyles.Contains(optionStyle))
                            optionStyles.Add(optionStyle);
                        cachedOptionStyles[currentLeg] = optionStyle;
                    }

                }
                // Symbol joins the distinct per-leg first tokens in leg order, skipping legs that
                // had no ticker.
                values.Add(CSFields.Symbol, string.Join(" ", bloombergTicker.Where(x => x != null).Distinct().ToArray()));
                // A text that is nothing but placeholders is emptied, so a structure with no leg
                // value shows a blank field instead of "| |".
                if (!hasReferencePrice) refPrices = "";
                if (!anyFuturesRefValue) futureRefValues = "";
                if (!anyFutRefDate) futureRefDates = "";
                if (!hasDelta) deltas = "";
                if (!hasIntRate) intRates = "";
                // Trailing " |" placeholders are removed from interest rates only. For example,
                // "1.5 | |" becomes "1.5 |" and then "1.5".
                while (intRates.EndsWith(" |"))
                    intRates = intRates.Substring(0, intRates.Length - 2);
                values.Add(CSFields.Bloomberg, string.Join(" ", bloombergTickersUnique));
                values.Add(CSFields.RIC, ric);
                values.Add(CSFields.ISIN, isin);
                List<string> expiryTypesDistinct = expiryTypes.Distinct().ToList();
                // Forward expiries need at least one leg with an expiration, and all such legs
                // must be FLOAT. In that case, strikes in the Legs and Strike text are divided by
                // 100; for example, 250 shows as "2.5".
                bool expiriesAreForward = expiryTypesDistinct.Count == 1 && expiryTypesDistinct[0] == fixExpiryTypeFloat;
                List<string> tradeCategoriesDistinct = tradeCategories.Distinct().ToList();
                values.Add(CSFields.UnderlyingIDs, uIDs.ToArray());
                values.Add(CSFields.Underlying, string.Join(" ", headlines.ToArray()));
                values.Add(CSFields.UnderlyingID, string.Join(" ", tickers.ToArray()));
                // Legs is the distinct expiries followed by the distinct strikes. For example,
                // expiry E1 with strikes 100 and 110 gives "E1 100 110". With neither, the text is
                // a single space and the field is stored as empty; otherwise it is written as text
                // starting =CONCATENATE(" for spreadsheet display.
                string legs_tmp = String.Join(" ", expiries) + " " + String.Join(" ", expiriesAreForward ? strikes.Select(x => (x / 100).ToString()) : strikes.Select(x => x.ToString()));
                values.Add(CSFields.Legs, String.IsNullOrWhiteSpace(legs_tmp) ? "" : "=CONCATENATE(\"" + legs_tmp + "\"");
                string expiry_tmp = String.Join(" ", expiries);
                values.Add(CSFields.Expiry, String.IsNullOrWhiteSpace(expiry_tmp) ? "" : "=CONCATENATE(\"" + expiry_tmp + "\"");
                values.Add(CSFields.Strike, String.Join(" ", expiriesAreForward ? strikes.Select(x => (x / 100).ToString()) : strikes.Select(x => x.ToString())));
                values.Add(CSFields.FutRefValue, futureRefValues);
                values.Add(CSFields.FutRefDate, String.IsNullOrWhiteSpace(futureRefDates) ? "" : "=CONCATENATE(\"" + futureRefDates + "\"");
                values.Add(CSFields.RefPrice, refPrices);
                values.Add(CSFields.RefPrice2, refPrices2);
                values.Add(CSFields.Ratio, String.IsNullOrWhiteSpace(ratios) ? "" : "=CONCATENATE(\"" + ratios + "\"");
                values.Add(CSFields.StartDate, startDates);
                // A single distinct code such as "FLT" is stored alone; mixed codes are listed in
                // leg order, such as "FIX FLT FIX". RecalcCache checks for exactly "FLT" on this
                // field.
                values.Add(CSFields.ExpiryType, expiryTypesDistinct.Count == 1 ? expiryTypesDistinct[0] : string.Join(" ", expiryTypes.ToArray()));
                values.Add(CSFields.Delta, deltas);
                values.Add(CSFields.IntRate, intRates);
                // XO follows the same rule: one distinct category gives a single letter, and mixed
                // categories give all of them in leg order.
                values.Add(CSFields.XO, string.Join(" ", new string[] { tradeCategoriesDistinct.Count == 1 ? tradeCategoriesDistinct[0] : string.Join(" ", tradeCategories.ToArray()) }));
                values.Add(CSFields.OptionStyle, string.Join(" ", optionStyles.ToArray()));
                values.Add(CSFields.MIC, string.Join(" ", mics.ToArray()));
                values.Add(CSFields.Currency, currencies);
                values.Add(CSFields.Choice, choices);


                // Every leg slot from 0 to MaxLegs-1 gets every per-leg field, null where the leg
                // is absent, so rows always have these keys.
                for (int legID = 0; legID < MaxLegs; ++legID)
                {
                    values.Add(CSFields.RefPrice.LegFields[legID], cachedRefPrices[legID]);
                    values.Add(CSFields.RefPrice2.LegFields[legID], cachedRefPrices2[legID]);
                    values.Add(CSFields.Delta.LegFields[legID], cachedDeltas[legID]);
                    values.Add(CSFields.IntRate.LegFields[legID], cachedIntRates[legID]);
                    values.Add(CSFields.Ratio.LegFields[legID], cachedRatios[legID]);
                    values.Add(CSFields.StartDate.LegFields[legID], cachedStartDates[legID]);
                    // A leg with expiry E and strike 100 gives "E 100". On forward-expiry
                    // structures the strike is divided by 100 here as well, while the per-leg
                    // Strike field keeps the raw value.
                    values.Add(CSFields.Legs.LegFields[legID], (cachedExpiries == null ? "" : cachedExpiries[legID] + " ")
                        + (cachedStrikes[legID].HasValue ? expiriesAreForward ? (cachedStrikes[legID] / 100).ToString() : cachedStrikes[legID].ToString() : ""));
                    values.Add(CSFields.Expiry.LegFields[legID], cachedExpiries[legID]);
                    values.Add(CSFields.Strike.LegFields[legID], cachedStrikes[legID]);
                    values.Add(CSFields.Choice.LegFields[legID], cachedChoices[legID]);
                    values.Add(CSFields.XO.LegFields[legID], cachedTradeCategories[legID]);
                    values.Add(CSFields.RIC.LegFields[legID], cachedRics[legID]);
                    values.Add(CSFields.MIC.LegFields[legID], cachedMics[legID]);
                    values.Add(CSFields.ISIN.LegFields[legID], cachedIsins[legID]);
                    values.Add(CSFields.Currency.LegFields[legID], cachedCurrencies[legID]);
                    values.Add(CSFields.OptionStyle.LegFields[legID], cachedOptionStyles[legID]);
                    values.Add(CSFields.FutRefValue.LegFields[legID], cachedFutRefValues[legID]);
                    values.Add(CSFields.FutRefDate.LegFields[legID], cachedFuturesRefDates[legID]);
                    values.Add(CSFields.ExpiryType.LegFields[legID], cachedExpiryTypes[legID]);
                    values.Add(CSFields.Symbol.LegFields[legID], bloombergTicker[legID]);
                    values.Add(CSFields.LegType.LegFields[legID], legTypes[legID]);
                    values.Add(CSFields.UnderlyingID.LegFields[legID], sedol[legID]);
                    values.Add(CSFields.Underlying.LegFields[legID], fixedIncomeIndex[legID]);
                }

                // find the status fields ...

                bool foundBid = false;
                bool foundOffer = false;
                bool foundTrade = false;

                // see if this is indicative only
                bool isPriced = s.isPricedOrderbook;
                if (isPriced)
                    values.Add(CSFields.IsPricedOrderbook, true);


                // An update carries only the orders and trades that changed. The bid side, offer
                // side and trade list are therefore copied from the stored row before the new
                // items are applied. An RFQ side copies only contact, time and comments; a firm
                // side copies its price fields only when that side is not an RFQ.
                if (myValuesByOrderbookID.ContainsKey(s.orderbookID))
                {
                    Dictionary<CSField, object> oldVal = myValuesByOrderbookID[s.orderbookID];
                    if (oldVal.ContainsKey(CSFields.BidRFQ))
                    {
                        values[CSFields.BidRFQ] = true;
                        values[CSFields.BidContact] = oldVal[CSFields.BidContact];
                        values[CSFields.BidTime] = oldVal[CSFields.BidTime];
                        values[CSFields.BidComments] = oldVal[CSFields.BidComments];
                        foundBid = true;
                    }
                    if (oldVal.ContainsKey(CSFields.OfferRFQ))
                    {
                        values[CSFields.OfferRFQ] = true;
                        values[CSFields.OfferContact] = oldVal[CSFields.OfferContact];
                        values[CSFields.OfferTime] = oldVal[CSFields.OfferTime];
                        values[CSFields.OfferComments] = oldVal[CSFields.OfferComments];
                        foundOffer = true;
                    }
                    if (oldVal.ContainsKey(CSFields.BidPrice) && !(oldVal.ContainsKey(CSFields.BidRFQ)))
                    {
                        values[CSFields.BidContact] = oldVal[CSFields.BidContact];
                        values[CSFields.BidPrice] = oldVal[CSFields.BidPrice];
                        values[CSFields.BidSize] = oldVal[CSFields.BidSize];
                        values[CSFields.BidComments] = oldVal[CSFields.BidComments];
                        values[CSFields.BidTime] = oldVal[CSFields.BidTime];
                        values[CSFields.BidStatus] = oldVal[CSFields.BidStatus];
                        values[CSFields.BidVolatility] = oldVal[CSFields.BidVolatility];
                        foundBid = true;
                    }
                    if (oldVal.ContainsKey(CSFields.OfferPrice) && !(oldVal.ContainsKey(CSFields.OfferRFQ)))
                    {
                        values[CSFields.OfferContact] = oldVal[CSFields.OfferContact];
                        values[CSFields.OfferPrice] = oldVal[CSFields.OfferPrice];
                        values[CSFields.OfferSize] = oldVal[CSFields.OfferSize];
                        values[CSFields.OfferComments] = oldVal[CSFields.OfferComments];
                        values[CSFields.OfferTime] = oldVal[CSFields.OfferTime];
                        values[CSFields.OfferStatus] = oldVal[CSFields.OfferStatus];
                        values[CSFields.OfferVolatility] = oldVal[CSFields.OfferVolatility];
                        foundOffer = true;
                    }
                    // The same trade dictionary instance is reused, so trades added or removed
                    // below also show in the stored previous row.
                    if (oldVal.ContainsKey(CSFields.TradesList))
                    {
                        values[CSFields.TradesList] = oldVal[CSFields.TradesList];
                    }
                }

                // Trades are keyed by tradeID, so a repeated ID replaces the earlier trade.
                Dictionary<long, TradeInfo> trades = values.ContainsKey(CSFields.TradesList) ? values[CSFields.TradesList] as Dictionary<long, TradeInfo> : new Dictionary<long, TradeInfo>();
                if (logger.DebugEnabled)
                {
                    logger.debug("Items for sID " + s.orderbookID + ":");
                    foreach (object item in s.Items)
                    {
                        if (item is order)
                        {
                            order o = item as order;
                            logger.debug("type: " + o.type + " operation: " + o.operation.ToString());
                        }
                        else
                            if (item is trade)
                            {
                                trade t = item as trade;
                                logger.debug("type: trade operation: "+t.operation.ToString()+", id: "+t.tradeID);
                            }
                    }
                }
                // iterate through the orders/trades
                foreach (object item in s.Items)
                {
                    // Items are applied in message order, so a later item for the same side
                    // overrides an earlier one.
                    if (item is order)
                    {
                        // process RFQs & indicatives ...
                        order o = item as order;

                        // bid ...
                        if (o.type == orderType.BID)
                        {
                            // A delete or a suspended state removes every bid field and detaches
                            // the order from this structure. A live firm bid replaces any bid RFQ.
                            // Price, size and volatility are null when not specified, and the
                            // status is null when it has the enum's default value.
                            if (o.operation == operationType.DELETE || o.state==orderState.SUSPENDED)
                            {
                                values.Remove(CSFields.BidRFQ);
                                values.Remove(CSFields.BidContact);
                                values.Remove(CSFields.BidPrice);
                                values.Remove(CSFields.BidSize);
                                values.Remove(CSFields.BidComments);
                                values.Remove(CSFields.BidTime);
                                values.Remove(CSFields.BidStatus);
                                values.Remove(CSFields.BidVolatility);
                                RemoveOrder(s.orderbookID, o.orderID);
                                foundBid = false;
                            }
                            else
                            {
                                values.Remove(CSFields.BidRFQ);
                                values[CSFields.BidContact] = o.broker;
                                values[CSFields.BidPrice] = o.priceSpecified ? (object)o.price : (object)null;
                                values[CSFields.BidSize] = o.volumeSpecified ? (object)o.volume : (object)null;
                                values[CSFields.BidComments] = o.comment;
                                values[CSFields.BidTime] = AdjustTimestamp(o.timestamp);
                                values[CSFields.BidStatus] = (o.orderStatus != default(orderStatus) ? o.orderStatus.ToString() : null);
                                values[CSFields.BidVolatility] = o.volatilitySpecified ? (object)o.volatility : (object)null;
                                ChangeOrder(s.orderbookID, o.orderID);
                                foundBid = true;
                            }
                        }

                        // bid RFQ ...
                        if (o.type == orderType.BIDRFQ)
                        {
                            // Deleting an RFQ clears the shared bid fields only when the row is
                            // currently showing a bid RFQ, so deleting a firm bid's fields is left
                            // to the BID branch.
                            if (o.operation == operationType.DELETE || o.state==orderState.SUSPENDED)
                            {
                                if (values.ContainsKey(CSFields.BidRFQ))
                                {
                                    values.Remove(CSFields.BidRFQ);
                                    values.Remove(CSFields.BidContact);
                                    values.Remove(CSFields.BidTime);
                                    values.Remove(CSFields.BidComments);
                                }
                                RemoveOrder(s.orderbookID, o.orderID);
                                foundBid = false;
                            }
                            else
                            {
                                // A live RFQ clears the firm price fields, so one side shows
                                // either an RFQ or a firm bid, never both.
                                values[CSFields.BidRFQ] = true;
                                values[CSFields.BidContact] = o.broker;
                                values[CSFields.BidTime] = AdjustTimestamp(o.timestamp);
                                values[CSFields.BidComments] = o.comment;
                                values.Remove(CSFields.BidPrice);
                                values.Remove(CSFields.BidSize);
                                values.Remove(CSFields.BidStatus);
                                values.Remove(CSFields.BidVolatility);
                                ChangeOrder(s.orderbookID, o.orderID);
                                foundBid = true;
                            }
                        }

                        // offer ...
                        if (o.type == orderType.OFFER)
                        {
                            // Offers follow the same rules as bids, using the offer fields.
                            if (o.operation == operationType.DELETE || o.state==orderState.SUSPENDED)
                            {
                                values.Remove(CSFields.OfferRFQ);
                                values.Remove(CSFields.OfferContact);
                                values.Remove(CSFields.OfferPrice);
                                values.Remove(CSFields.OfferSize);
                                values.Remove(CSFields.OfferComments);
                                values.Remove(CSFields.OfferTime);
                                values.Remove(CSFields.OfferStatus);
                                values.Remove(CSFields.OfferVolatility);
                                RemoveOrder(s.orderbookID, o.orderID);
                                foundOffer = false;
                            }
                            else
                            {
                                values.Remove(CSFields.OfferRFQ);
                                values[CSFields.OfferContact] = o.broker;
                                values[CSFields.OfferPrice] = o.priceSpecified ? (object)o.price : (object)null;
                                values[CSFields.OfferSize] = o.volumeSpecified ? (object)o.volume : (object)null;
                                values[CSFields.OfferComments] = o.comment;
                                values[CSFields.OfferTime] = AdjustTimestamp(o.timestamp);
                                values[CSFields.OfferStatus] = (o.orderStatus != default(orderStatus) ? o.orderStatus.ToString() : null);
                                values[CSFields.OfferVolatility] = o.volatilitySpecified ? (object)o.volatility : (object)null;
                                ChangeOrder(s.orderbookID, o.orderID);
                                foundOffer = true;
                            }
                        }

                        // offer RFQ ...
                        if (o.type == orderType.OFFERRFQ)
                        {
                            // Offer RFQs follow the same rules as bid RFQs.
                            if (o.operation == operationType.DELETE || o.state==orderState.SUSPENDED)
                            {
                                if (values.ContainsKey(CSFields.OfferRFQ))
                                {
                                    values.Remove(CSFields.OfferRFQ);
                                    values.Remove(CSFields.OfferContact);
                                    values.Remove(CSFields.OfferTime);
                                    values.Remove(CSFields.OfferComments);
                                }
                                RemoveOrder(s.orderbookID, o.orderID);
                                foundOffer = false;
                            }
                            else
                            {
                                values[CSFields.OfferRFQ] = true;
                                values[CSFields.OfferContact] = o.broker;
                                values[CSFields.OfferTime] = AdjustTimestamp(o.timestamp);
                                values[CSFields.OfferComments] = o.comment;
                                values.Remove(CSFields.OfferPrice);
                                values.Remove(CSFields.OfferSize);
                                values.Remove(CSFields.OfferStatus);
                                values.Remove(CSFields.OfferVolatility);
                                ChangeOrder(s.orderbookID, o.orderID);
                                foundOffer = true;
                            }
                        }
                    }
                    if (item is trade)
                    {
                        // process trades

                        trade t = item as trade;
                        // Deleting a trade ID this structure does not hold only logs a warning.
                        if (t.operation == tradeOperationType.DELETE)
                        {
                            if (trades.ContainsKey(t.tradeID))
                                trades.Remove(t.tradeID);
                            else
                                logger.warn("Trying to remove non-existing trade with id " + t.tradeID + " from OID " + s.orderbookID);
                        }
                        else
                        {
                            TradeInfo ti = new TradeInfo(t.priceSpecified ? (object)t.price : null,
                                    t.volumeSpecified ? (object)t.volume : null,
                                    t.comment,
                                    AdjustTimestamp(t.timestamp),
                                    t.company,
                                    t.volatilitySpecified ? (object)t.volatility : null,
                                    t.tradeID);
                            trades[t.tradeID] = ti;
                        }
                    }
                }

                // aggregate all information we gathered into fields
                values[CSFields.TradesList] = trades;


                // On an RFQ side, null keys are added so that RecalcCache shows "RFQ" in those
                // columns. Size is always padded, price only on priced orderbooks, and volatility
                // only on unpriced ones.
                if (values.ContainsKey(CSFields.BidRFQ))
                {
                    if (!values.ContainsKey(CSFields.BidPrice) & isPriced) values[CSFields.BidPrice] = null;
                    if (!values.ContainsKey(CSFields.BidSize)) values[CSFields.BidSize] = null;
                    if (!values.ContainsKey(CSFields.BidVolatility) && !isPriced) values[CSFields.BidVolatility] = null;
                }
                if (values.ContainsKey(CSFields.OfferRFQ))
                {
                    if (!values.ContainsKey(CSFields.OfferPrice) & isPriced) values[CSFields.OfferPrice] = null;
                    if (!values.ContainsKey(CSFields.OfferSize)) values[CSFields.OfferSize] = null;
                    if (!values.ContainsKey(CSFields.OfferVolatility) && !isPriced) values[CSFields.OfferVolatility] = null;
                }

                // Array.Sort uses TradeInfo.CompareTo, so element 0 is the newest trade. With no
                // trades, the Trade fields are not set, so they disappear from the row once the
                // last trade is deleted.
                TradeInfo[] tradesOld = trades.Values.ToArray();
                Array.Sort(tradesOld);
                if (tradesOld.Length > 0)
                {
                    foundTrade = true;
                    values[CSFields.TradePrice] = tradesOld[0].Price;
                    values[CSFields.TradeSize] = tradesOld[0].Size;
                    values[CSFields.TradeComment] = tradesOld[0].Comment;
                    values[CSFields.TradeCompany] = tradesOld[0].Company;
                    values[CSFields.TradeTime] = tradesOld[0].TimeStamp;
                    values[CSFields.TradeVolatility] = tradesOld[0].Volatility;
                }

                // find the last update time for the structure

                if (values.ContainsKey(CSFields.BidTime) && maxUpdateTime < (DateTime)values[CSFields.BidTime])
                {
                    maxUpdateTime = (DateTime)values[CSFields.BidTime];
                }
                if (values.ContainsKey(CSFields.OfferTime) && maxUpdateTime < (DateTime)values[CSFields.OfferTime])
                {
                    maxUpdateTime = (DateTime)values[CSFields.OfferTime];
                }
                if (values.ContainsKey(CSFields.TradeTime) && maxUpdateTime < (DateTime)values[CSFields.TradeTime])
                {
                    maxUpdateTime = (DateTime)values[CSFields.TradeTime];
                }

                // Updated is the latest of the bid, offer and trade times. It is left out when
                // none of them is present.
                if (maxUpdateTime != DateTime.MinValue)
                    values[CSFields.Updated] = maxUpdateTime;

                // The row is marked for deletion when it has no trade and either no tracked orders
                // or neither side showing. For example, deleting the only bid on a structure with
                // no offer and no trades removes the row everywhere. The record still carries
                // UnderlyingIDs and StrategyID, so it gets through the subscription filters.
                if ((IsOrderListEmpty(s.orderbookID) || !foundBid && !foundOffer) && !foundTrade)
                {
                    values[CSFields.DeleteRow] = true;
                }

                // Each rebuilt structure goes into the batch, including those marked for deletion.
                updates.Add(values);

                // Adding one tick per structure gives each new row in the batch a distinct
                // creation time, in arrival order.
                now = now.AddTicks(1);
            }

            // A structure that lost an order to another one gets a delete record if it now has no
            // orders and its stored row shows no last trade. The check reads the stored rows,
            // which still hold the state from before this batch.
            foreach (long id in myStructureIDsToCheckForDeletion)
            {
                if (IsOrderListEmpty(id) && myValuesByOrderbookID.ContainsKey(id) && !myValuesByOrderbookID[id].ContainsKey(CSFields.TradePrice))
                {
                    Dictionary<CSField, object> newObj = new Dictionary<CSField, object>();
                    newObj[CSFields.StructureID] = id;
                    newObj[CSFields.DeleteRow] = true;
                    if (myValuesByOrderbookID[id].ContainsKey(CSFields.UnderlyingIDs))
                        newObj[CSFields.UnderlyingIDs] = myValuesByOrderbookID[id][CSFields.UnderlyingIDs];
                    if (myValuesByOrderbookID[id].ContainsKey(CSFields.StrategyID))
                        newObj[CSFields.StrategyID] = myValuesByOrderbookID[id][CSFields.StrategyID];
                    updates.Add(newObj);
                }
            }

            // The list is cleared again so that no IDs carry over into the next message.
            myStructureIDsToCheckForDeletion.Clear();

            if (logger.DebugEnabled)
            {
                logger.debug("Processed Cscreen updates:");
                foreach (var u in updates)
                {
                    logger.debug("OrderbookID:" + (u.ContainsKey(CSFields.StructureID) ? u[CSFields.StructureID].ToString() : "<null>"));
                    var sb = new StringBuilder();
                    foreach (CSField f in u.Keys)
                        sb.Append(" " + f.Name + ": " + (u[f] != null ? u[f].ToString() : "<null>"));
                    logger.debug(sb.ToString());
                }
            }

            // feed updates to subscriptions and clear pending updates
            ProcessMarketDataUpdate(updates);
        }

        private void OnClearExistingMarketData()
        {
            ClearAllData();
        }

        /// <summary>
        /// The mapping is removed only when the order belongs to the given structure. If it belongs
        /// to another structure, it is left in place and an info message is logged.
        /// </summary>
        private void RemoveOrder(long structureID, long orderID)
        {
            if (myStructuresByOrderID.ContainsKey(orderID) && myStructuresByOrderID[orderID] == structureID)
            {
                List<long> orders = myOrdersByStructure.ContainsKey(structureID) ? myOrdersByStructure[structureID] : null;
                if (orders != null)
                {
                    if (orders.Contains(orderID))
                        orders.Remove(orderID);
                }
                myStructuresByOrderID.Remove(orderID);
                return;
            }
            if (myStructuresByOrderID.ContainsKey(orderID))
                logger.info("Not removing OrderID " + orderID.ToString() + " from StructureID " + structureID.ToString() + " because it belongs to " + myStructuresByOrderID[orderID].ToString());
        }

        /// <summary>
        /// An order that moves to another structure is first removed from its old owner, and that
        /// owner is queued for the deletion check after the loop. The mapping then points at the
        /// new structure, and the order ID is added to its list once.
        /// </summary>
        private void ChangeOrder(long structureID, long orderID)
        {
            if (myStructuresByOrderID.ContainsKey(orderID) && myStructuresByOrderID[orderID] != structureID)
            {
                logger.info("Removing OrderID " + orderID.ToString() + " from StructureID " + myStructuresByOrderID[orderID].ToString() + " because it now belongs to " + structureID.ToString());
                myStructureIDsToCheckForDeletion.Add(myStructuresByOrderID[orderID]);
                RemoveOrder(myStructuresByOrderID[orderID], orderID);
            }
            myStructuresByOrderID[orderID] = structureID;
            List<long> orders = myOrdersByStructure.ContainsKey(structureID) ? myOrdersByStructure[structureID] : null;
            if (orders == null)
            {
                orders = new List<long>();
                myOrdersByStructure[structureID] = orders;
            }
            if (!orders.Contains(orderID))
                orders.Add(orderID);
        }

        /// <summary>
        /// A structure with no list counts as empty, the same as one whose list has been emptied by
        /// RemoveOrder.
        /// </summary>
        private bool IsOrderListEmpty(long structureID)
        {
            List<long> orders = myOrdersByStructure.ContainsKey(structureID) ? myOrdersByStructure[structureID] : null;
            return orders == null || orders.Count == 0;
        }

        /// <summary>
        /// Recompiles the aggregate values & runs subscribers and generates the cache
        /// </summary>
        /// <param name="newValues"></param>
        private void ProcessMarketDataUpdate(List<Dictionary<CSField, object>> newValues)
        {
            // Every subscription merges the batch before the main store is updated, so each one
            // compares against its own rows and never against the store. Each subscription is
            // notified on every batch, whether or not its rows changed.
            List<Action> notifications = new List<Action>();
            lock (this)
            {
                foreach (var sub in new List<Subscription>(mySubscriptionsByKey.Values))
                {
                    ProcessSubscriberUpdate(sub, newValues);
                    // All handles are scanned for each subscription, so every handle that shares
                    // it and has a listener gets its own notification.
                    foreach (var handle in new List<int>(mySubscriptionsByHandle.Keys))
                    {
                        if (mySubscriptionsByHandle.ContainsKey(handle) &&
                            mySubscriptionsByHandle[handle] == sub &&
                            myListeners.ContainsKey(handle))
                        {
                            // The listener and the current table are copied into locals. Reading
                            // Values may run RecalcCache inside the lock, and the closure delivers
                            // exactly that array later.
                            Action<object[][]> listener = myListeners[handle];
                            object[][] subValues = sub.Values;
                            // Notifications are only collected here and run after the lock is
                            // released, so listener code does not run while the lock is held.
                            notifications.Add(() => listener(subValues));
                        }
                    }
                }

                // The main store uses the same rules as MergeValues: a delete record removes the
                // row and is not stored, and an update keeps the stored CreationTime. Rows without
                // a StructureID are skipped with a debug message.
                foreach (var newVal in newValues)
                {
                    if (!newVal.ContainsKey(CSFields.StructureID))
                        logger.debug("Skipping row with null OrderbookID");
                    else
                    {
                        if (myValuesByOrderbookID.ContainsKey((long)newVal[CSFields.StructureID]))
                        {
                            if (newVal.ContainsKey(CSFields.DeleteRow))
                            {
                                myValuesByOrderbookID.Remove((long)newVal[CSFields.StructureID]);
                                continue;
                            }
                            else
                            {
                                newVal[CSFields.CreationTime] = (DateTime)myValuesByOrderbookID[(long)newVal[CSFields.StructureID]][CSFields.CreationTime];
                            }
                        }

                        if (!newVal.ContainsKey(CSFields.DeleteRow))
                            myValuesByOrderbookID[(long)newVal[CSFields.StructureID]] = newVal;
                    }
                }
                // myValues is rebuilt as a snapshot of the store. SubscribeTo seeds new
                // subscriptions from it, and ClearAllData checks it to decide whether there is
                // anything to clear.
                myValues = new List<Dictionary<CSField, object>>(myValuesByOrderbookID.Values);
            }

            // Listeners are called in the order their subscriptions and handles were scanned.
            foreach (Action notify in notifications)
                notify();
        }

        private void ProcessSubscriberUpdate(Subscription sub, List<Dictionary<CSField, object>> newValues)
        {
            sub.MergeValues(newValues);
        }

        #endregion

        #region Implementation Interface

        internal static RenviRio.Logger logger = RenviRio.LoggerFactory.GetLogger(typeof(CScreenDataSource));

        /// <summary>
        /// This is the size of every per-leg array in ProcessMarketData and the number of leg slots
        /// that get fields.
        /// </summary>
        private const int MaxLegs = 8;
        private const string fixExpiryTypeFixed = "FIX";
        private const string fixExpiryTypeFloat = "FLT";
        private const string fixExpiryTypeUnknown = "UNK";

        /// <summary>
        /// This static counter is shared by all instances and advanced only through
        /// GenerateNextHandle.
        /// </summary>
        private static int ourNextHandle = 0;

        private static Dictionary<string, CSField> ourFieldsByName;
        private static Dictionary<string, CSField> ourFieldsByDisplayName;
        private static Dictionary<int, CSField> ourFieldsById;

        /// <summary>
        /// The display tree is built once, on first request, and then cached.
        /// </summary>
        private DisplayCategory[] myDisplayCategories;
        // cached underlyings structured by asset & groups
        private underlying[] myUnderlyings;
        /// <summary>
        /// Maps a trimmed short name to its underlying. ProcessMarketData uses it to resolve leg
        /// underlyings to IDs.
        /// </summary>
        private Dictionary<string, underlying> myUnderlyingsByName;
        /// <summary>
        /// Holds asset class → group → full name → underlying, as built by CreateUnderlyingTree.
        /// </summary>
        private Dictionary<string, object> myCategories;
        private strategy[] myIntStrategies;
        private CSStrategy[] myStrategies;

        // cached category -> child mapping
        private Dictionary<string, int[]> myUnderlyingIDsByCategory = new Dictionary<string, int[]>();


        /// <summary>
        /// Every constructor sets this connection, and its callbacks drive all data changes in this
        /// class.
        /// </summary>
        private CSApiConnection myConnection;

        /// <summary>
        /// The subscription handle&full key caches used by SubscribeTo / UnsubscribeFrom
        /// </summary>
        private Dictionary<int, Subscription> mySubscriptionsByHandle = new Dictionary<int, Subscription>();
        /// <summary>
        /// Maps a subscription key to the single Subscription that every handle with that key
        /// shares.
        /// </summary>
        private Dictionary<string, Subscription> mySubscriptionsByKey = new Dictionary<string, Subscription>();

        /// <summary>
        /// Processed listeners by handle
        /// </summary>
        private Dictionary<int, Action<object[][]>> myListeners = new Dictionary<int, Action<object[][]>>();

        /// <summary>
        /// Orderbook currently handled with its properties & current order/trade lists
        /// </summary>
        private Dictionary<string, string> myStrategyNameFromID = new Dictionary<string, string>();
        /// <summary>
        /// The latest row for each structure, keyed by orderbook ID, together with a list snapshot
        /// of those rows. Both are cleared by ClearAllData and rebuilt by ProcessMarketDataUpdate.
        /// </summary>
        private List<Dictionary<CSField, object>> myValues = new List<Dictionary<CSField, object>>();
        private Dictionary<long, Dictionary<CSField, object>> myValuesByOrderbookID = new Dictionary<long, Dictionary<CSField, object>>(); 


        /// <summary>
        /// Maps each order ID to its owning structure, and each structure to its order IDs. Only
        /// ChangeOrder and RemoveOrder update them, and ClearAllData empties both.
        /// </summary>
        private Dictionary<long, long> myStructuresByOrderID = new Dictionary<long, long>();
        private Dictionary<long, List<long>> myOrdersByStructure = new Dictionary<long, List<long>>();
        /// <summary>
        /// Holds the structures that lost an order during the current ProcessMarketData call. It is
        /// cleared at the start and at the end of each call.
        /// </summary>
        private List<long> myStructureIDsToCheckForDeletion = new List<long>();

        #endregion
    }
}
