/*
 * Answers a request for the time series fields available for a symbol once the kit is connected.
 * KitConnected normalizes the requested symbol and chooses among an IDAPI-only reply, a record
 * lookup, a CQ dataset lookup or an immediate reply. When a record or resolver is still
 * downloading, KitConnected returns, and event handlers later finish the same reply. Forward
 * symbols share work across every instance through two static dictionaries: one caches field lists
 * by root, the other holds requests waiting on a root that is already being fetched.
 * myReplyGenerated keeps each request's field list from being built twice, whichever path reaches
 * it first.
 */
using CU.ShMem;
using DORLABEX.Base.TimeSeries;
using DORLABEX.IDAPI.Interfaces;
using EvbeRix;
using DalleZo.Avalanche;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.ProxyKitSupport;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using CommonUtility;
using com.dallezo.jmafkit.marketcenter.liberator;
namespace DORLABEX.Providers.KitProvider.ServmitaViks
{
    public class TimeSeriesSymbolFieldsSvcLink : TimeSeriesSymbolFieldsSvcLinkBase, KitListener
    {
        /// <summary>
        /// The request is processed from KitConnected; Release removes the listener registration
        /// made here.
        /// </summary>
        public TimeSeriesSymbolFieldsSvcLink(NodeSvcLink link)
            : base(link)
        {
            KitProvider.Instance.AddListener(this);
        }

        /// <summary>
        /// onIDAPIResolver_StatusChanged also calls this method again, so it must cope with a
        /// second run. It returns without replying unless the provider's kit reports Connected.
        /// </summary>
        public void KitConnected()
        {
            Kit kit = KitProvider.Instance.Kit as Kit;
            if (KitProvider.Instance.Kit.ConnectionStatus != EConnectionStatus.Connected)
                return;
            // Nested proxies are unwrapped until a non-proxy kit remains; the record lookup below
            // casts that unwrapped kit to RecordFacet.
            while (kit is ProxyKit)
                kit = (kit as ProxyKit).BaseKit;
            // With ZE the base kit is the kit collection; the ELJ kit is then the provider's.
            myKit = kit as ELJKit ?? KitProvider.Instance.ELJKit;

            // A blank or missing request symbol stays "", which later turns off the record lookup.
            mySymbol = "";
            if (!String.IsNullOrWhiteSpace(RqView.Symbol.Value))
                mySymbol = RqView.Symbol.Value.Trim();

            ItemWithUnitOfMeasure sym = new ItemWithUnitOfMeasure(mySymbol);
            // Only the item part is kept, trimmed and uppercased, so every later prefix and
            // equality test sees this form.
            mySymbol = sym.item.Trim().ToUpperInvariant();

            bool isAgg = mySymbol.StartsWith("AGG@", StringComparison.InvariantCultureIgnoreCase);
            bool isCQ = mySymbol.StartsWith("cq^", StringComparison.InvariantCultureIgnoreCase) || mySymbol.StartsWith("cq@", StringComparison.InvariantCultureIgnoreCase);
            bool isFactSet = mySymbol == "$FACTSET_FIELDS$";

            // Without an IDAPI connector the whole IDAPI block is skipped, and neither IDAPI nor
            // bid/ask fields are added.
            IIDAPIDataSource idapiDataSource = IDAPIFacets.Instance.IDAPIConnector != null ? IDAPIFacets.Instance.IDAPIConnector.GetDataSource() : null;

            bool shouldAddIDAPIFields = false;
            bool isIDAPIOnlySymbol = false;
            if (idapiDataSource != null && idapiDataSource.IsIDAPICandidate(mySymbol))
            {
                if(idapiDataSource.IsIDAPISymbolResolved(mySymbol))
                {
                    // IDAPI fields need both an IDAPI symbol and time series fields; the bid/ask
                    // flag below only needs an IDAPI symbol.
                    shouldAddIDAPIFields = idapiDataSource.IsIDAPISymbol(mySymbol) == true && idapiDataSource.HasTimeSeriesFields(mySymbol) == true;
                    if (shouldAddIDAPIFields)
                    {
                        IIDAPIResolverData data = idapiDataSource.GetResolverDataFor(mySymbol);
                        // An asset type listed in IDAPIOnlyAssetTypes makes the request
                        // IDAPI-only, which skips every kit lookup below.
                        isIDAPIOnlySymbol = ELJKit.IDAPIOnlyAssetTypes.Contains(data.AssetTypeCode);
                    }
                    myShouldAddBidAskFields = idapiDataSource.IsIDAPISymbol(mySymbol) == true;
                }
                else
                {
                    // wait for the resolvers to resolve, and retrieve the symbol names from DL
                    idapiDataSource.GetIDAPIResolver(mySymbol).StatusChangedEvent += onIDAPIResolver_StatusChanged;
                    return;
                }

                if (shouldAddIDAPIFields)
                {
                    myShouldAddIDAPIFields = true;
                    if (isIDAPIOnlySymbol)
                    {
                        // we have a pure idapi symbol (it is not resolvable in Esignal)
                        GenerateIDAPIFieldListReply();
                        FlushReply();
                        return;
                    }
                }
            }

            // Drops a trailing "=1" to "=4" marker, except on AGG and CQ symbols. For "XYZ=2",
            // invisLast is 3 and the next character '2' is in "1234", so the symbol becomes "XYZ".
            // A leading '=' (index 0) or a final '=' with nothing after it is kept.
            int invisLast = isAgg || isCQ ? -1 : mySymbol.LastIndexOf('=');
            if (invisLast > 0 && invisLast < mySymbol.Length - 1 && "1234".IndexOf(mySymbol[invisLast + 1]) >= 0)
                mySymbol = mySymbol.Substring(0, invisLast);

            // hasRecord starts true only while myExchange is still empty. myExchange is set only
            // from a record, so a later rerun after a record was read skips the lookup.
            bool hasRecord = String.IsNullOrEmpty(myExchange);
            if (String.IsNullOrWhiteSpace(mySymbol) || isCQ || isFactSet)
                hasRecord = false;

            // A "?" prefix marks an external id, unless the symbol carries "(S:IDC)". In that case
            // it is replaced by "X-IDC" and answered without a record.
            if(mySymbol.StartsWith("?"))
            {
                if(mySymbol.ToUpperInvariant().Contains("(S:IDC)"))
                {
                    mySymbol = "X-IDC";
                    hasRecord = false;
                }
                else
                {
                    // With this flag set, OnRecordFieldsChanged replaces mySymbol with the
                    // record's display symbol.
                    myIsExtId = true;
                }
            }
            // Symbols ending in ':' and the "" or "DEFAULT" names are answered without a record.
            if(mySymbol.EndsWith(":"))
                hasRecord = false;
            if (mySymbol == "" || mySymbol == "DEFAULT")
                hasRecord = false;

            if (LiberatorService.Enabled && LiberatorService.Instance.Initialized && hasRecord && !isAgg) // include agg for meta data, but not quotes
            {
                // The reply continues in onCQDatasetsResolved, which repeats the forward-root
                // handling and record fetch below.
                myKit.ResolveCQDatasets(mySymbol, onCQDatasetsResolved);
                return;
            }

            // ourForwardRegex matches a space, a digit and '!'; "ABC 2!" is one example. Such
            // forward symbols are grouped by the segmenter's Root so that only one record fetch
            // per root is in flight.
            if (hasRecord && ourForwardRegex.IsMatch(mySymbol))
            {
                ESignalSymbolNameSegmenter segments = new ESignalSymbolNameSegmenter(mySymbol.ToUpperInvariant(), false);
                if (!String.IsNullOrEmpty(segments.Root))
                {
                    if (ourFieldsByRootCache.ContainsKey(segments.Root))
                    {
                        GenerateFieldListReply(ourFieldsByRootCache[segments.Root]);
                        FlushReply();
                        return;
                    }
                    if (ourPendingRoots.ContainsKey(segments.Root))
                    {
                        ourPendingRoots[segments.Root].Add(this);
                        return;
                    }
                    // Registering an empty waiting list marks this root as in flight. Later
                    // requests for the same root wait on this one instead of fetching the record
                    // again. The list is drained and removed in GenerateFieldListReply when a
                    // field list comes back, or in ReplyToRootWaitersOnFailure when the record
                    // fails with IDAPI fields.
                    ourPendingRoots[segments.Root] = new List<TimeSeriesSymbolFieldsSvcLink>();
                    // The fetch uses the root's first forward. For a BareRoot R and exchange code
                    // E the symbol becomes "R 1!-E", or "R 1!" without a code. It still matches
                    // ourForwardRegex, which GenerateFieldListReply and
                    // ReplyToRootWaitersOnFailure need in order to find this root's waiters.
                    mySymbol = segments.BareRoot + " 1!" + (!string.IsNullOrEmpty(segments.ExchangeCode) ? "-" + segments.ExchangeCode : "");
                }
            }


            if (hasRecord)
            {
                // The record comes from the unwrapped kit cast to RecordFacet, not from myKit.
                // Release later decrements its ref count.
                myRecord = ((RecordFacet)kit).GetRecordFor(new SymbolName(mySymbol), true);
                myRecord.ReadField(StandardRecordFields.EXCHANGE);

                // While downloading, hasRecord stays true, so no reply is sent at the end.
                // OnRecordFieldsChanged or OnRecordStatusChanged sends it instead.
                if (myRecord.StatusCode == StatusCode.Downloading)
                {
                    myRecord.StatusChangedEvent += OnRecordStatusChanged;
                    myRecord.FieldsChangedEvent += OnRecordFieldsChanged;
                }
                else
                {
                    // A failed record still yields a reply when IDAPI fields apply, and any
                    // requests waiting on the same forward root are answered as well.
                    if (myRecord.StatusCode == StatusCode.Error && myShouldAddIDAPIFields)
                    {
                        GenerateIDAPIFieldListReply();
                        FlushReply();
                        ReplyToRootWaitersOnFailure();
                        return;
                    }
                    myExchange = myRecord.ReadField(StandardRecordFields.EXCHANGE) as string;
                    string esigKey = myRecord.ReadField(StandardRecordFields.RESERVED_ESIGNAL_KEY) as string;
                    // When the record's key is a CEP symbol that differs from mySymbol, ignoring
                    // case, GenerateFieldListReply queries fields with that key instead.
                    if (KitProvider.Instance.ELJKit?.IsCEPSymbol(esigKey) == true && String.Compare(mySymbol, esigKey, true) != 0)
                    {
                        myESignalSymbol = esigKey;
                        myIsCEPSymbol = true;
                    }
                    InstrumentType instType = myRecord.ReadField(StandardRecordFields.TYPE) as InstrumentType;
                    myIsStock = instType != null && instType == InstrumentType.EQUITY;
                    myIsStkFutOrOpt = instType != null && (instType == InstrumentType.EQUITY || instType == InstrumentType.FUTURE || instType == InstrumentType.EQUITYOPTION || instType == InstrumentType.FUTUREOPTION);
                    // The record's data is already in hand, so the reply is built below rather
                    // than from an event.
                    hasRecord = false;
                }
            }

            if (hasRecord == false)
            {
                GenerateFieldListReply();
                FlushReply();
            }
        }

        /// <summary>
        /// Continuation of KitConnected for Liberator-enabled symbols that have a record. Here the
        /// record always comes from myKit.
        /// </summary>
        private void onCQDatasetsResolved(string[] datasets)
        {
            // The datasets are appended only to this request's reply, never to the per-root cache.
            myCQDatasets = datasets;
            bool hasRecord = true;

            if (ourForwardRegex.IsMatch(mySymbol))
            {
                ESignalSymbolNameSegmenter segments = new ESignalSymbolNameSegmenter(mySymbol.ToUpperInvariant(), false);
                if (!String.IsNullOrEmpty(segments.Root))
                {
                    if (ourFieldsByRootCache.ContainsKey(segments.Root))
                    {
                        GenerateFieldListReply(ourFieldsByRootCache[segments.Root]);
                        FlushReply();
                        return;
                    }
                    if (ourPendingRoots.ContainsKey(segments.Root))
                    {
                        ourPendingRoots[segments.Root].Add(this);
                        return;
                    }
                    ourPendingRoots[segments.Root] = new List<TimeSeriesSymbolFieldsSvcLink>();
                    mySymbol = segments.BareRoot + " 1!" + (!string.IsNullOrEmpty(segments.ExchangeCode) ? "-" + segments.ExchangeCode : "");
                }
            }

            // Not reached for a cached or pending forward root, which returned above.
            myRecord = myKit.GetRecordFor(new SymbolName(mySymbol), true);
            myRecord.ReadField(StandardRecordFields.EXCHANGE);

            if (myRecord.StatusCode == StatusCode.Downloading)
            {
                myRecord.StatusChangedEvent += OnRecordStatusChanged;
                myRecord.FieldsChangedEvent += OnRecordFieldsChanged;
            }
            else
            {
                if (myRecord.StatusCode == StatusCode.Error && myShouldAddIDAPIFields)
                {
                    GenerateIDAPIFieldListReply();
                    FlushReply();
                    ReplyToRootWaitersOnFailure();
                    return;
                }
                myExchange = myRecord.ReadField(StandardRecordFields.EXCHANGE) as string;
                InstrumentType instType = myRecord.ReadField(StandardRecordFields.TYPE) as InstrumentType;
                myIsStock = instType != null && instType == InstrumentType.EQUITY;
                myIsStkFutOrOpt = instType != null && (instType == InstrumentType.EQUITY || instType == InstrumentType.FUTURE || instType == InstrumentType.EQUITYOPTION || instType == InstrumentType.FUTUREOPTION);
                hasRecord = false;
            }

            if (hasRecord == false)
            {
                GenerateFieldListReply();
                FlushReply();
            }
        }

        private void OnRecordFieldsChanged(Record record, RecordField[] changedFields)
        {
            // Ignores events for another record and events that arrive while this record is still
            // downloading.
            if (myRecord != record || myRecord.StatusCode == StatusCode.Downloading)
                return;
            // For an external id, a non-blank decoded display symbol replaces the request symbol,
            // so fields are looked up by that name.
            if (myIsExtId && Array.IndexOf(changedFields, StandardRecordFields.DISPSYMBOL) >= 0)
            {
                object dispSymbol = myRecord.ReadField(StandardRecordFields.DISPSYMBOL);
                SymbolName symName = dispSymbol is SymbolName ? (SymbolName)dispSymbol : new SymbolName("");
                if (!String.IsNullOrWhiteSpace(symName.Decoded))
                    mySymbol = symName.Decoded;
            }
            myExchange = myRecord.ReadField(StandardRecordFields.EXCHANGE) as string;
            string esigKey = myRecord.ReadField(StandardRecordFields.RESERVED_ESIGNAL_KEY) as string;
            if (KitProvider.Instance.ELJKit?.IsCEPSymbol(esigKey) == true && String.Compare(mySymbol, esigKey, true) != 0)
            {
                myESignalSymbol = esigKey;
                myIsCEPSymbol = true;
            }
            InstrumentType instType = myRecord.ReadField(StandardRecordFields.TYPE) as InstrumentType;
            myIsStock = instType != null && instType == InstrumentType.EQUITY;
            myIsStkFutOrOpt = instType != null && (instType == InstrumentType.EQUITY || instType == InstrumentType.FUTURE || instType == InstrumentType.EQUITYOPTION || instType == InstrumentType.FUTUREOPTION);
            // The myReplyGenerated guard leaves later field changes without a second field list.
            GenerateFieldListReply();
            FlushReply();
        }

        private void OnRecordStatusChanged(StatusSource source)
        {
            // Only the Error status is handled here; a record that completes normally is answered
            // through OnRecordFieldsChanged.
            if (myRecord == source && myRecord.StatusCode == StatusCode.Error)
            {
                // Sometimes the ext Id status fails if the record is not obtained with the ext id
                if (myShouldAddIDAPIFields)                 
                    GenerateIDAPIFieldListReply();
                else 
                    GenerateFieldListReply();
                FlushReply();
                ReplyToRootWaitersOnFailure();
            }
        }

        /// <summary>
        /// Answers the requests waiting on this request's forward root as a failed record is
        /// answered, and removes the root's waiting list.
        /// </summary>
        private void ReplyToRootWaitersOnFailure()
        {
            if (!ourForwardRegex.IsMatch(mySymbol))
                return;
            ESignalSymbolNameSegmenter segments = new ESignalSymbolNameSegmenter(mySymbol.ToUpperInvariant(), false);
            List<TimeSeriesSymbolFieldsSvcLink> waiters;
            if (String.IsNullOrEmpty(segments.Root) || !ourPendingRoots.TryGetValue(segments.Root, out waiters))
                return;
            // The list is removed before the loop. A waiter without IDAPI fields runs
            // GenerateFieldListReply with no cached list, looks up this same root, and would
            // otherwise answer the list again, itself included.
            ourPendingRoots.Remove(segments.Root);
            foreach (TimeSeriesSymbolFieldsSvcLink link in waiters)
            {
                // Each waiter replies with its own IDAPI flag, symbol and kit.
                if (link.myShouldAddIDAPIFields)
                    link.GenerateIDAPIFieldListReply();
                else
                    link.GenerateFieldListReply();
                link.FlushReply();
            }
        }

        /// <summary>
        /// Builds the reply from cachedFields when given, otherwise from a fresh kit query. It adds
        /// CQ and IDAPI fields and, for forward symbols, fills the root cache and answers the
        /// waiting requests.
        /// </summary>
        private void GenerateFieldListReply(List<ITimeSeriesFieldInfo> cachedFields = null)
        {
            // Several paths can reach this method for one request; the first call builds the reply
            // and later calls return at once.
            if (myReplyGenerated)
                return;
            bool hasFactSetFields = false;
            // hasFactSetFields is set only by the fresh query. A reply built from a cached or
            // handed-down list reports false.
            List<ITimeSeriesFieldInfo> lst = cachedFields ?? myKit.GetTimeSeriesFieldsForSymbol(myESignalSymbol ?? mySymbol, myExchange, myIsStock,
                myIsStkFutOrOpt, AggregationType.Tick, myShouldAddBidAskFields, myIsCEPSymbol, out hasFactSetFields);
            // CQ dataset fields are added to this reply's own copy of the list, so the list that is
            // cached per root and handed to waiters stays without them.
            List<ITimeSeriesFieldInfo> replyFields = lst;
            if(myCQDatasets != null && myCQDatasets.Length > 0)
                replyFields = lst.Concat(myKit.GetCQTimeSeriesFieldsForDatasets(myCQDatasets)).ToList();
            foreach (ITimeSeriesFieldInfo info in replyFields)
            {
                ReplyBuilder.AddNew();
                ReplyBuilder.SetName(info.Name);
                ReplyBuilder.SetCaption(info.Caption);
                ReplyBuilder.SetDescription(info.Description);
                ReplyBuilder.SetFieldType(info.FieldType);
                ReplyBuilder.SetDisplayType(info.DisplayType);
                ReplyBuilder.SetExcSuffixes(info.ExcSuffixes);
                ReplyBuilder.SetTargetsAndExchanges(info.TargetsAndExchanges);
                ReplyBuilder.SetParentName(info.ParentName);
                if (!String.IsNullOrEmpty(info.Unit))
                    ReplyBuilder.SetUnit(info.Unit);
                ReplyBuilder.SetIsUnitConvertible(info.IsUnitConvertible);
                ReplyBuilder.SetIsForexConvertible(info.IsForexConvertible);
                ReplyBuilder.SetTargets(info.Targets);
                ReplyBuilder.SetIsDefault(info.IsDefault);
                ReplyBuilder.SetEvalFlavor(info.EvalFlavor);
                ReplyBuilder.SetTreePath(info.TreePath);
            }
            // A freshly fetched list is handed to waiters and the root's waiting list removed;
            // only a non-empty one is cached.
            if (ourForwardRegex.IsMatch(mySymbol) && cachedFields == null)
            {
                ESignalSymbolNameSegmenter segments = new ESignalSymbolNameSegmenter(mySymbol.ToUpperInvariant(), false);
                if (!String.IsNullOrEmpty(segments.Root))
                {
                    if (lst.Count > 0)
                        ourFieldsByRootCache[segments.Root] = lst;
                    if (ourPendingRoots.ContainsKey(segments.Root))
                    {
                        foreach (TimeSeriesSymbolFieldsSvcLink link in ourPendingRoots[segments.Root])
                        {
                            link.GenerateFieldListReply(lst);
                            link.FlushReply();
                        }
                        ourPendingRoots.Remove(segments.Root);
                    }
                }
            }
            // Set after the loop, so waiters answered above carry their own flag rather than this
            // one.
            ReplyBuilder.Properties.Set("HasFactSetFields", new TScalar<bool>(hasFactSetFields));

            // Appends IDAPI fields to the same reply. It must run before myReplyGenerated is set,
            // or its own guard would skip it.
            if (myShouldAddIDAPIFields)
                GenerateIDAPIFieldListReply();
            myReplyGenerated = true;
        }

        /// <summary>
        /// Adds IDAPI fields for mySymbol. It is called alone for IDAPI-only and failed-record
        /// replies, and after the regular fields otherwise. Unlike the regular reply, it sets no
        /// tree path.
        /// </summary>
        private void GenerateIDAPIFieldListReply(List<ITimeSeriesFieldInfo> cachedFields = null)
        {
            if (myReplyGenerated)
                return;
            // IDAPI fields are looked up by mySymbol even when a CEP key was found.
            List<ITimeSeriesFieldInfo> lst = cachedFields ?? myKit.GetIDAPITimeSeriesFieldInfosForSymbol(mySymbol);
            foreach (ITimeSeriesFieldInfo info in lst)
            {
                ReplyBuilder.AddNew();
                ReplyBuilder.SetName(info.Name);
                ReplyBuilder.SetCaption(info.Caption);
                ReplyBuilder.SetDescription(info.Description);
                // IDAPI does not support partial dates (HHmm, YY)
                ReplyBuilder.SetFieldType(info.FieldType == FlatType.DateTime ? FlatType.Date : info.FieldType);
                ReplyBuilder.SetDisplayType(info.DisplayType);
                ReplyBuilder.SetExcSuffixes(info.ExcSuffixes);
                ReplyBuilder.SetTargetsAndExchanges(info.TargetsAndExchanges);
                ReplyBuilder.SetParentName(info.ParentName);
                if (!String.IsNullOrEmpty(info.Unit))
                    ReplyBuilder.SetUnit(info.Unit);
                ReplyBuilder.SetIsUnitConvertible(info.IsUnitConvertible);
                ReplyBuilder.SetIsForexConvertible(info.IsForexConvertible);
                ReplyBuilder.SetTargets(info.Targets);
                ReplyBuilder.SetIsDefault(info.IsDefault);
                ReplyBuilder.SetEvalFlavor(info.EvalFlavor);
            }
            // After a standalone IDAPI reply, any later GenerateFieldListReply call returns
            // without adding fields.
            myReplyGenerated = true;
        }


        /// <summary>
        /// Reruns KitConnected when the IDAPI resolver leaves Downloading, so the IDAPI checks
        /// there can see a resolved symbol.
        /// </summary>
        private void onIDAPIResolver_StatusChanged(StatusSource source)
        {
            if (source.StatusCode == StatusCode.Downloading)
                return;
            // re evaluate for IDAPI
            KitConnected();
        }

        /// <summary>
        /// No work is needed on disconnect; the request stays registered until Release.
        /// </summary>
        public void KitDisconnected()
        {

        }

        /// <summary>
        /// Drops this request's hold on its record and stops listening for kit events before the
        /// base release.
        /// </summary>
        public override void Release()
        {
            if (myRecord != null)
            {
                myRecord.DecrementRefCount();
                myRecord = null;
            }
            KitProvider.Instance.RemoveListener(this);
            base.Release();
        }
        // static dictionary mapping roots to cached field lists
        private static Dictionary<string, List<ITimeSeriesFieldInfo>> ourFieldsByRootCache = new Dictionary<string, List<ITimeSeriesFieldInfo>>();
        /// <summary>
        /// Static and shared by every instance: maps a forward root to the requests waiting on the
        /// fetch already in flight. A key with an empty list means a fetch is running and nobody
        /// else is waiting yet.
        /// </summary>
        private static Dictionary<string, List<TimeSeriesSymbolFieldsSvcLink>> ourPendingRoots = new Dictionary<string, List<TimeSeriesSymbolFieldsSvcLink>>();
        /// <summary>
        /// Matches a space, a digit and '!', which is how forward symbols are recognized.
        /// </summary>
        private static Regex ourForwardRegex = new Regex(@" \d!", RegexOptions.Compiled);

        private bool myIsStock;
        private bool myIsStkFutOrOpt;
        private bool myIsExtId;
        private Record myRecord = null;
        private ELJKit myKit;
        /// <summary>
        /// Set once the field list has been added to ReplyBuilder; it stops a second list on the
        /// same reply.
        /// </summary>
        private bool myReplyGenerated = false;
        private bool myShouldAddIDAPIFields = false;
        private bool myShouldAddBidAskFields = false;
        private string[] myCQDatasets;
        private bool myIsCEPSymbol = false;
        /// <summary>
        /// CEP key from the record. When set, it replaces mySymbol in the regular field query.
        /// </summary>
        private string myESignalSymbol = null;
        // we don't need to cache the request params; the rq strings stay alive until we release the request
        string mySymbol = "", myExchange = "";
    }
}
