/*
 * Answers table requests by reading per-identifier field values from the shared IDAPIProvider data
 * source and writing them into a keyed reply table, and answers identifier-type queries.
 * FITableSvcLink registers with the provider when built. On connection it normalizes the requested
 * symbols and fields, resolves field descriptors and opens a data request. Each status change of
 * that request may start a background thread, which collects symbol/field/value cells, sorts them,
 * forces the table keys, merges the cells and flushes the reply. Release, Refresh and
 * disconnection unsubscribe from the request and drop it; IdentifierTypeSvcLink builds and flushes
 * its whole reply inside its constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CU.Core;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.Enums;
using DORLABEX.Base.FixedIncome;
using DORLABEX.Base.ProviderKit;
using DORLABEX.IDAPI.Data;
using DORLABEX.IDAPI.Interfaces;
using RenviRio;
using DalleZo.Avalanche;
using DalleZo.Utility;

namespace DORLABEX.Providers.FixedIncomeProvider
{
    namespace ServmitaViks
    {
        /// <summary>
        /// Table reply for one fixed-income request; listens for connection and entitlement events
        /// and fills the result table at most once per request, guarded by myReplySent.
        /// </summary>
        public class FITableSvcLink : FixedIncomeTableSvcLinkBase, APIListener
        {
            private static Logger log = LoggerFactory.GetLogger(typeof (FITableSvcLink));

            public FITableSvcLink(NodeSvcLink link) : base(link)
            {
                // Subscribes to the provider so connection and entitlement callbacks reach this
                // link; Release is what removes the subscription again.
                IDAPIProvider.Instance.AddListener(this);
            }

            /// <summary>
            /// Worker started by OnRequest_StatusChangedEvent; setValue sets it back to null once
            /// the reply is flushed.
            /// </summary>
            private Thread myValuesThread;
            /// <summary>
            /// Maps a requested field name to its data-source descriptor; the key becomes the
            /// column name in MergeCell and the value is what ReadField reads.
            /// </summary>
            private Dictionary<string, IIDAPIField> myFields;
            /// <summary>
            /// Column that receives entitlement and per-identifier error text.
            /// </summary>
            private string myFirstFieldName;
            /// <summary>
            /// Row symbols: non-empty, uppercased with the invariant culture, and distinct after
            /// uppercasing.
            /// </summary>
            private List<string> myIdentifiers;
            /// <summary>
            /// Set under myReplyLock in setValue so that each request gets at most one reply;
            /// APIConnected_V0 clears it for a new request.
            /// </summary>
            private bool myReplySent;
            private readonly object myReplyLock = new object();
            /// <summary>
            /// True only when the client id, trimmed and lowercased, equals "python".
            /// </summary>
            private bool myIsPython;

            /// <summary>
            /// Runs setValue on the caller's thread with notEntitled set, so the reply holds one
            /// "Not Entitled" cell, or nothing at all if a reply was already sent.
            /// </summary>
            public void APINotEntitled()
            {
                myFirstFieldName = RqView.FieldList.GetStringAt(0);
                // Example: ["abc", "ABC", ""] becomes ["ABC"], because empties are dropped and
                // Distinct runs after uppercasing.
                var tmpIdentifiers = RqView.SymbolList.GetStringList().Where(x => !String.IsNullOrEmpty(x)).Select(x => x.ToUpperInvariant()).Distinct().ToList();
                myIdentifiers = new List<string>(tmpIdentifiers);
                setValue(true);
            }
        
            private IIDAPIRequest myRequest;

            public void APIConnected()
            {
                // Refresh also goes through here, so the V0 rules decide how every request is
                // built.
                APIConnected_V0();
            }

            /// <summary>
            /// Same flow as V0, but the fields are uppercased and sorted, and the first requested
            /// field becomes the error column whatever its type.
            /// </summary>
            public void APIConnected_V1()
            {
                var dataSource = IDAPIProvider.Instance.DataSource;
                // While not connected, no request is made and no reply is flushed.
                if (dataSource.ConnectionStatus != CommonUtility.EConnectionStatus.Connected) return;
                //clean records       
                var tmpIdentifiers = RqView.SymbolList.GetStringList().Where(x => !String.IsNullOrEmpty(x)).Select(x => x.ToUpperInvariant()).Distinct().ToList();
                var tmpFields = RqView.FieldList.GetStringList().Where(x => !String.IsNullOrEmpty(x)).Select(x => x.ToUpperInvariant()).Distinct().ToList();

                // With no usable symbol or no usable field, an empty reply is flushed at once and
                // no data request is created.
                if (tmpIdentifiers.Count == 0 || tmpFields.Count == 0)
                {
                    FlushReply();
                    return;
                }

                // Taken before the sort, so this is the first field in request order.
                myFirstFieldName = tmpFields.Count > 0 ? tmpFields[0] : null;

                tmpIdentifiers.Sort();
                tmpFields.Sort();

                var clientID = RqView.Base.ClientID.Value?.Trim().ToLowerInvariant();
                myIsPython = clientID == "python";

                myFields = new Dictionary<string, IIDAPIField>();
                for (int i = 0; i < tmpFields.Count; i++)
                {
                    string fieldName = tmpFields[i];
                    // Names the data source does not know come back null and are skipped, so they
                    // get no column.
                    IIDAPIField firstField = dataSource.GetFieldForName(fieldName);
                    if (firstField != null)
                    {
                        if (!myFields.ContainsKey(fieldName))
                        {
                            myFields.Add(fieldName, firstField);
                        }
                    }
                 }

                myIdentifiers = tmpIdentifiers;
                myRequest = dataSource.GetDataFor(myIdentifiers, myFields.Values);
                ((StatusSource)myRequest).StatusChangedEvent += OnRequest_StatusChangedEvent;
            }

            /// <summary>
            /// tmpFields only serves the emptiness check here; the loop reads RqView.FieldList
            /// directly, so field keys keep the request's own casing.
            /// </summary>
            public void APIConnected_V0()
            {
                var dataSource = IDAPIProvider.Instance.DataSource;
                if (dataSource.ConnectionStatus != CommonUtility.EConnectionStatus.Connected) return;
                //clean records
                var tmpIdentifiers = RqView.SymbolList.GetStringList().Where(x => !String.IsNullOrEmpty(x)).Select(x => x.ToUpperInvariant()).Distinct().ToList();
                var tmpFields = RqView.FieldList.GetStringList().Where(x => !String.IsNullOrEmpty(x)).Select(x => x.ToUpperInvariant()).Distinct().ToList();

                if (tmpIdentifiers.Count == 0 || tmpFields.Count == 0)
                {
                    FlushReply();
                    return;
                }

                var clientID = RqView.Base.ClientID.Value?.Trim().ToLowerInvariant();
                myIsPython = clientID == "python";

                myFields = new Dictionary<string, IIDAPIField>();
                // The error column is the first resolved field whose type is String; if there is
                // none, myFirstFieldName keeps its earlier value, and per-identifier error cells
                // are then written only when that value is non-null.
                bool isFirstString = true;
                for (uint ii = 0; ii < RqView.FieldList.Count; ii++)
                {
                    string fieldName = RqView.FieldList.GetStringAt(ii);

                    IIDAPIField firstField = dataSource.GetFieldForName(fieldName);
                    if (firstField != null)
                    {
                        if (isFirstString && firstField.FieldType == typeof(String))
                        {
                            myFirstFieldName = fieldName;
                            isFirstString = false;
                        }

                        if (!myFields.ContainsKey(fieldName))
                        {
                            myFields.Add(fieldName, firstField);
                        }
                    }
                }

                myIdentifiers = new List<string>(tmpIdentifiers);
                // Re-arms the one-reply guard so that status events of the new request can build a
                // reply.
                myReplySent = false;
                // The status handler is attached to the returned request; DisposeRequest detaches
                // it before the request is released.
                myRequest = dataSource.GetDataFor(myIdentifiers, myFields.Values);
                ((StatusSource)myRequest).StatusChangedEvent += OnRequest_StatusChangedEvent;
            }

            /// <summary>
            /// Every status change seen before the reply is sent starts a thread, but setValue's
            /// locked check lets only the first thread build the reply; the others return at once.
            /// An Error status passes its description, so the reply becomes a single error cell
            /// instead of data.
            /// </summary>
            private void OnRequest_StatusChangedEvent(StatusSource source)
            {
                if (!myReplySent)
                {
                    myValuesThread = new Thread(() =>
                                         {
                                             try
                                             {
                                                 setValue(errorMessage: source.StatusCode == StatusCode.Error ? source.StatusDescription.ToString() : null);
                                             }
                                             catch (Exception e)
                                             {
                                                 log.warn("setValue exception: " + e);
                                                 try
                                                 {
                                                     FlushReply();
                                                 }
                                                 catch (Exception fe)
                                                 {
                                                     log.warn("FlushReply exception: " + fe);
                                                 }
                                             }
                                         });
                    // A background thread does not keep the process alive on shutdown.
                    myValuesThread.IsBackground = true;
                    myValuesThread.Start();
                }
            }

            /// <summary>
            /// Holds every cell before anything is written, so the cells can be ordered by symbol
            /// and then field, and all row keys can be handed over in one batch.
            /// </summary>
            private class SymbolFieldValueList
            {
                public readonly List<TItem> Items = new List<TItem>();

                public class TItem : IComparable<TItem>
                {
                    public TStringParam Symbol;
                    public TStringParam Field;
                    public readonly object Value;

                    public TItem(string symbol, string field, object value)
                    {
                        // Both strings become TStringParam through an implicit conversion; Value
                        // stays the raw object passed to MergeCell.
                        Symbol = symbol;
                        Field = field;
                        Value = value;
                    }

                    public int CompareTo(TItem other)
                    {
                        // The order is set by String.CompareTo, which is culture-sensitive: symbol
                        // first, then field as the tie-breaker.
                        return compareTo_String(other);
                    }

                    /// <summary>
                    /// Same symbol-then-field order, comparing the StringView forms.
                    /// </summary>
                    private int compareTo_Handle(TItem other)
                    {
                        var res = Symbol.StringView.CompareTo(other.Symbol.StringView);
                        if (res != 0)
                            return res;
                        return Field.StringView.CompareTo(other.Field.StringView);
                    }
                    
                    private int compareTo_String(TItem other)
                    {
                        var res = Symbol.String.CompareTo(other.Symbol.String);
                        if (res != 0)
                            return res;
                        return Field.String.CompareTo(other.Field.String);
                    }
                }

                public void Add(string symbol, string field, object value)
                {
                    var item = new TItem(symbol, field, value);
                    Items.Add(item);
                }

                public void Sort()
                {
                    Items.Sort(TItemComparer.Instance);
                }

                /// <summary>
                /// One key per cell, so after sorting a symbol with n fields appears n times in a
                /// row; for example, 2 symbols × 3 fields gives 6 keys.
                /// </summary>
                public FlatHandle[] GetTableKeys()
                {
                    var res = new FlatHandle[Items.Count];
                    for (int i = 0; i < Items.Count; i++)
                    {
                        res[i] = Items[i].Symbol.FlatHandle;
                    }
                    return res;
                }

                private class TItemComparer : IComparer<TItem>
                {
                    /// <summary>
                    /// Delegates to TItem.CompareTo, so Items.Sort uses the symbol-then-field
                    /// order.
                    /// </summary>
                    public static TItemComparer Instance = new TItemComparer();

                    public int Compare(TItem x, TItem y)
                    {
                        return x.CompareTo(y);
                    }
                }

            }

            /// <summary>
            /// The check and the set of myReplySent happen together under the lock, so only one
            /// caller gets past it; the slower work after it runs outside the lock. The steps run
            /// in a set order: collect the cells, sort them, force the keys, merge the cells, then
            /// flush.
            /// </summary>
            private void setValue(bool notEntitled = false, string errorMessage = null)
            {
                lock (myReplyLock)
                {
                    if (myReplySent) return;
                    myReplySent = true;
                }
                log.info("Creating values");

                var list = new SymbolFieldValueList();
                var sw = new TStopWatch();
                foreach (var identifier in myIdentifiers)
                {
                    // The loop stops after the first identifier, so a not-entitled reply holds at
                    // most one cell.
                    if (notEntitled)
                    {
                        list.Add(identifier, myFirstFieldName, "Not Entitled for Reference Data");
                        break;
                    }

                    if (errorMessage != null)
                    {
                        // The error cell goes in the raw first request field, not in
                        // myFirstFieldName; break again limits the reply to one cell.
                        list.Add(identifier, RqView.FieldList.GetStringAt(0), errorMessage);
                        break;
                    }

                    // When an identifier carries an error code, it gets no data cells unless the
                    // error message contains "priceMasterStartDate", in which case its values are
                    // still read. If the message is not a string, or there is no error column, the
                    // identifier adds nothing.
                    string errorCode = myRequest.ReadField(identifier, IDAPIFields.ErrorCode)?.ToString();
                    if (!String.IsNullOrEmpty(errorCode))
                    {
                        if (!(myRequest.ReadField(identifier, IDAPIFields.ErrorMessage)?.ToString() ?? "").Contains("priceMasterStartDate"))
                        {
                            if (myRequest.ReadField(identifier, IDAPIFields.ErrorMessage) is string message && myFirstFieldName!=null)
                            {
                                list.Add(identifier, myFirstFieldName, "Error: " + message);
                            }
                            continue;
                        }
                    }

                    foreach (var fi in myFields)
                    {
                        object cellValue = myRequest.ReadField(identifier, fi.Value);
                        // Undefined sentinel values become null before the date conversion, so the
                        // date handling only ever sees real values.
                        cellValue = NullIfInvalid(cellValue);
                        if (cellValue != null && cellValue is DateTime dt)
                        {
                            // A field declared as DateTime is cut down to its date part as a
                            // CU.Date; a DateTime? field keeps its time and is marked Local.
                            if (fi.Value.FieldType == typeof(DateTime))
                            {
                                cellValue = new CU.Date(dt.Date);
                            }
                            else if (fi.Value.FieldType == typeof(DateTime?))
                            {
                                cellValue = DateTime.SpecifyKind(dt, DateTimeKind.Local);
                            }
                        }
                        list.Add(identifier, fi.Key, cellValue);
                    }
                }
                double msCreateList = sw.ElapsedMs;
                sw.Restart();
                list.Sort();
                double msSort = sw.ElapsedMs;
                sw.Restart();
                FlatHandle[] tableKeys = list.GetTableKeys();
                double msCreateTableKeys = sw.ElapsedMs;
                sw.Restart();
                // ForceKeys receives the sorted key array, duplicates included, before any
                // MergeCell call.
                ForceKeys(tableKeys, tableKeys.Length);
                double msForceTableKeys = sw.ElapsedMs;
                sw.Restart();
                foreach (var item in list.Items)
                {
                    MergeCell(item.Symbol, item.Field, item.Value);
                }
                double msMergeCells = sw.ElapsedMs;
                // The log line holds the cell count and the time each step took, all taken from
                // the same restarted stopwatch.
                log.info(String.Format("Values created: cell count={0}; msCreateList={1}ms; msSort={2}; msCreateTableKeys={3}; msForceTableKeys={4}; msMergeCells={5}ms",list.Items.Count,msCreateList, msSort, msCreateTableKeys, msForceTableKeys, msMergeCells));
                FlushReply();
                myValuesThread = null;

            }
            /// <summary>
            /// Applies the same selection rules as setValue but calls MergeCell for each cell at
            /// once, in identifier and dictionary order, with no sort, no ForceKeys call and only
            /// one total timing.
            /// </summary>
            private void setValue_bak(bool notEntitled = false, string errorMessage = null)
            {
                if (myReplySent) return;
                log.info("Creating values");

                myReplySent = true;

                var sw = new TStopWatch();
                foreach (var identifier in myIdentifiers)
                {
                    if (notEntitled)
                    {
                        MergeCell(identifier, myFirstFieldName, "Not Entitled for Reference Data");
                        break;
                    }

                    if (errorMessage != null)
                    {
                        MergeCell(identifier, RqView.FieldList.GetStringAt(0), errorMessage);
                        break;
                    }

                    string errorCode = myRequest.ReadField(identifier, IDAPIFields.ErrorCode)?.ToString();
                    if (!String.IsNullOrEmpty(errorCode))
                    {
                        if (!(myRequest.ReadField(identifier, IDAPIFields.ErrorMessage)?.ToString() ?? "").Contains("priceMasterStartDate"))
                        {
                            if (myRequest.ReadField(identifier, IDAPIFields.ErrorMessage) is string message && myFirstFieldName!=null)
                            {
                                MergeCell(identifier, myFirstFieldName, "Error: " + message);
                            }
                            continue;
                        }
                    }

                    foreach (var fi in myFields)
                    {
                        object cellValue = myRequest.ReadField(identifier, fi.Value);
                        cellValue = NullIfInvalid(cellValue);
                        if (cellValue != null && cellValue is DateTime dt)
                        {
                            if (fi.Value.FieldType == typeof(DateTime))
                            {
                                cellValue = new CU.Date(dt.Date);
                            }
                            else if (fi.Value.FieldType == typeof(DateTime?))
                            {
                                cellValue = DateTime.SpecifyKind(dt, DateTimeKind.Local);
                            }
                        }
                        MergeCell(identifier, fi.Key, cellValue);
                    }
                }
                double ms = sw.ElapsedMs;
                log.info("Values created: " + ms + "ms");
                FlushReply();
                myValuesThread = null;
            }

            /// <summary>
            /// Detaches the handler first so the released request fires no more events, drops this
            /// link's reference with DecrementRefCount, and nulls the field so later calls do
            /// nothing.
            /// </summary>
            private void DisposeRequest()
            {
                if (myRequest != null)
                {
                    ((StatusSource)myRequest).StatusChangedEvent -= OnRequest_StatusChangedEvent;
                    ((RefCounted)myRequest).DecrementRefCount();
                    myRequest = null;
                }
            }

            public override void Release()
            {
                // The request is dropped first, then the provider listener, and base.Release runs
                // last.
                DisposeRequest();
                IDAPIProvider.Instance.RemoveListener(this);
                base.Release();
            }

            /// <summary>
            /// Drops the request while this link stays a listener, then APIConnected builds a new
            /// request and clears myReplySent, so the new status events build the reply again.
            /// </summary>
            public override void Refresh()
            {
                DisposeRequest();
                APIConnected();
            }

            public void APIDisconnected()
            {
                // A reply already sent stays as it is; a later APIConnected builds a fresh
                // request.
                DisposeRequest();
            }

            /// <summary>
            /// Maps the undefined sentinel of each listed type (int, long, double, Price, DateTime,
            /// Date, DateOrDateTime) to null; defined values and values of other types come back
            /// unchanged.
            /// </summary>
            public static object NullIfInvalid(object val)
            {
                if (val != null)
                {
                    if (val is int ival && Value.IsUndefined(ival))
                        val = null;
                    else if (val is long lVal && Value.IsUndefined(lVal))
                        val = null;
                    else if (val is double dVal && Value.IsUndefined(dVal))
                        val = null;
                    else if (val is Price pVal && Value.IsUndefined(pVal))
                        val = null;
                    else if (val is DateTime tVal && Value.IsUndefined(tVal))
                        val = null;
                    else if (val is Date dateVal && Value.IsUndefined(dateVal))
                        val = null;
                    else if (val is DateOrDateTime dateTimeVal && Value.IsUndefined(dateTimeVal))
                        val = null;
                }
                return val;
            }
        }

        public class IdentifierTypeSvcLink : IdentifierTypeSvcLinkBase
        {
            public IdentifierTypeSvcLink(NodeSvcLink link) : base(link)
            {
                // Each identifier is classified on its own, and the results keep input order; an
                // empty list flushes an empty array.
                var identifiers = RqView.IdentifierList.GetStringArray();
                var identifierTypes = new EIdentifierType[identifiers.Length];
                for (var i = 0; i < identifiers.Length; i++)
                {
                    identifierTypes[i] = IDAPIIdentifierTypeCalculator.CheckIdentifierType(identifiers[i]);
                }
                ReplyBuilder.AppendRange(identifierTypes);
                // The reply is flushed inside the constructor, so no later call is needed to
                // answer.
                FlushReply();
            }
        }
    }



    /// <summary>
    /// Callbacks from IDAPIProvider to each registered listener, such as FITableSvcLink, for
    /// connection changes and entitlement refusal.
    /// </summary>
    public interface APIListener
    {
        void APIConnected();

        void APIDisconnected();
        
        void APINotEntitled();
    }

}
