/*
 * Serves field catalogues, unit and currency lists, symbol descriptions and alias translations to
 * UI code through one lazily created shared instance backed by node services. The private
 * constructor subscribes listeners for several FieldTypes, builds the fixed Market Depth and Time
 * And Sales sets, and blocks up to 30 seconds on each of two waits. Reply handlers turn replies
 * into FieldTreeItem lists and name-to-IFieldInfo maps stored per FieldType, each replacing the
 * earlier one. Time-series and tick trees are cached per trimmed upper-cased symbol, fetched
 * either synchronously with a 5-second wait or asynchronously with callbacks queued until the
 * reply arrives. Descriptions use the same callback queue. DeinitInstance unsubscribes and drops
 * the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CU.Core;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.Aliases;
using DORLABEX.Base.Conversion;
using DORLABEX.Base.Enums;
using DORLABEX.Base.Quotes;
using DORLABEX.Base.TimeSeries;
using DORLABEX.Common;
using DORLABEX.Common.Services;
using UI.Common.Data;
using UI.Common.Interfaces;
using XL.Common.Interfaces;
using XL.Common.Params;
using BCParams = DORLABEX.Base.BondCurves;
using FIParams = DORLABEX.Base.FixedIncome;

namespace UI.Common.Services
{
    /// <summary>
    ///     The idea is to move all data handling to a single service which will subscribe to whatever DataLink message that correspond for a given Field Type
    /// </summary>
    public class CommonUIDataService : ICommonUIDataService
    {
        /// <summary>
        /// Set by the Instance getter on first access and cleared by DeinitInstance. Until then
        /// every caller of Instance gets this same object and shares all of its caches.
        /// </summary>
        private static CommonUIDataService instance;

        /// <summary>
        /// Field name sent in the snapshot quote-cell request that fetches a symbol's description.
        /// Both GetSymbolDescription overloads use it, and the reply string is stored in
        /// mySymbolDescriptionCache.
        /// </summary>
        private const string DescriptionFieldName = "Description";

        /// <summary>
        /// Tree or flat item lists per FieldType, read by GetFields. AddToCache assigns rather than
        /// merges, so a later reply for a type fully replaces the earlier list. A type that has had
        /// no non-empty reply and is not one of the fixed sets has no entry here.
        /// </summary>
        private readonly Dictionary<FieldType, List<FieldTreeItem>> _cached = new Dictionary<FieldType, List<FieldTreeItem>>();

        /// <summary>
        /// Per FieldType, a lookup from a field name to its IFieldInfo. The parse methods register
        /// one IFieldInfo under several keys (name, RTD name, caption or description) when those
        /// are free. The map can therefore hold more entries than the reply had fields.
        /// </summary>
        private readonly Dictionary<FieldType, Dictionary<string, IFieldInfo>> _cachedFieldDefinitions =
            new Dictionary<FieldType, Dictionary<string, IFieldInfo>>();

        /// <summary>
        /// Obtained in the constructor but subscribed only when FieldsFromDL calls Init with
        /// OnBCFieldTree. Until then it delivers nothing to the caches.
        /// </summary>
        private BCParams.BCFieldTreeSvc.TListener _bcFieldTreeServiceListener;

        /// <summary>
        /// Subscribed by AskForUnitsAndCurrencies, whose handler fills _uomCurrencies.
        /// </summary>
        private CurrencyListSvc.TListener _currencyListSvcListener;
        private UnitListSvc.TListener _unitListSvcListener;
        private FIParams.FIFieldListSvc.TListener _fiFieldListServiceListener;
        private FIParams.FIFieldTreeSvc.TListener _fiFieldTreeServiceListener;
        /// <summary>
        /// The XL list services here are created in the constructor and started in FieldsFromDL
        /// with a params object and a handler. Each handler feeds ParseFields, or for strategies a
        /// flat list, for its FieldType.
        /// </summary>
        private CScreenFieldListService _cScreenFieldListService;
        private CScreenStrategyListService _cScreenStrategyListService;
        private IPAFieldListService _iPAFieldListService;
        /// <summary>
        /// The first access runs the private constructor, which blocks on two waits of up to 30
        /// seconds each plus two 5-second field lookups. The first call can therefore be slow, and
        /// later calls return the same object.
        /// </summary>
        public static CommonUIDataService Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CommonUIDataService();
                }

                return instance;
            }
        }

        /// <summary>
        /// Calls DeInit to unsubscribe and then clears the reference, so the next Instance access
        /// constructs a new object and repeats every request. When no instance exists it does
        /// nothing.
        /// </summary>
        public static void DeinitInstance()
        {
            if (instance != null)
            {
                instance.DeInit();
                instance = null;
            }
        }

        /// <summary>
        /// Quote tree and list listeners. Their Svc objects are also what the constructor waits on,
        /// for both the Quotes and FixedIncome entries.
        /// </summary>
        private QuoteFieldListSvc.TListener _quoteFieldListServiceListener;
        private QuoteFieldTreeSvc.TListener _quoteFieldTreeServiceListener;
        private VallariaQuoteFieldListService _vallariaQuoteFieldListService;
        private TickFieldListService _tickFieldListService;

        /// <summary>
        /// Starts empty and is filled once by GetCurrencyList_Changed with a leading "Default"
        /// entry. GetUomCurrencies hands out this list object itself.
        /// </summary>
        private List<UnitOfMeasureItem> _uomCurrencies = new List<UnitOfMeasureItem>();

        /// <summary>
        /// Two-level list that is rebuilt on each ready unit-list reply. It holds a "Default"
        /// entry, then one parent per distinct unit type whose Children hold the units of that
        /// type.
        /// </summary>
        private List<UnitOfMeasureItem> _uomMeasures = new List<UnitOfMeasureItem>();
        private WaterfallFieldListService _waterfallFieldListService;

        /// <summary>
        /// Filled by the first GetMultiTimeRefExchanges call that gets a reply. While it is empty,
        /// every call asks the service again.
        /// </summary>
        private HashSet<string> myMultiTimeReferenceExchanges = new HashSet<string>();

        /// <summary>
        /// Raw time-series field info per symbol, keyed by the symbol string used when it was
        /// stored. GetTimeSeriesFieldFormats reads it so that known symbols need no new request.
        /// </summary>
        private readonly Dictionary<string, List<ITimeSeriesFieldInfo>> myTimeSeriesFieldsInfoCache =
            new Dictionary<string, List<ITimeSeriesFieldInfo>>();

        /// <summary>
        /// Time-series field trees per symbol, keyed by the trimmed upper-cased symbol, with no
        /// removal anywhere in this class. FilterTimeSeriesFields derives its filtered copy from
        /// this cache.
        /// </summary>
        private readonly Dictionary<string, List<FieldTreeItem>> myTimeSeriesFieldsTreeCache =
            new Dictionary<string, List<FieldTreeItem>>();

        /// <summary>
        /// Snapshot made by the last FilterTimeSeriesFields call. Symbols cached after that call
        /// have no entry here, and GetFilteredTimeSeriesFields returns null for them until the
        /// filter runs again.
        /// </summary>
        private readonly Dictionary<string, List<FieldTreeItem>> myFilteredimeSeriesFieldsTreeCache =
            new Dictionary<string, List<FieldTreeItem>>();

        /// <summary>
        /// Callbacks waiting for a symbol's async time-series reply. Each uncached call adds its
        /// callback and sends its own request. The first reply to arrive runs every callback queued
        /// so far and removes the list, so later replies for the same symbol only refresh the
        /// cache.
        /// </summary>
        private readonly Dictionary<string, List<Action<string, List<FieldTreeItem>>>> myTSFieldsCallbacks =
            new Dictionary<string, List<Action<string, List<FieldTreeItem>>>>();

        /// <summary>
        /// Tick field trees per normalised symbol. It mirrors myTimeSeriesFieldsTreeCache but is
        /// fed by the tick requests.
        /// </summary>
        private readonly Dictionary<string, List<FieldTreeItem>> myTickFieldsTreeCache =
            new Dictionary<string, List<FieldTreeItem>>();

        /// <summary>
        /// Callbacks waiting for a symbol's async tick reply. onTickFieldsReceived flushes and
        /// removes them on the same rules as the time-series queue.
        /// </summary>
        private readonly Dictionary<string, List<Action<string, List<FieldTreeItem>>>> myTickFieldsCallbacks =
            new Dictionary<string, List<Action<string, List<FieldTreeItem>>>>();

        /// <summary>
        /// For each pending async alias request, keyed by its service instance, a copy of the
        /// symbols as sent and in order. The reply strings are paired with these by position.
        /// </summary>
        private readonly Dictionary<AliasQuerySvc, List<string>> myAliasQueries =
            new Dictionary<AliasQuerySvc, List<string>>();

        /// <summary>
        /// The callback for each pending async alias request. onAliasInfoArrived removes it
        /// together with the matching myAliasQueries entry.
        /// </summary>
        private readonly Dictionary<AliasQuerySvc, Action<Dictionary<string, string>>> myAliasCallbacks =
            new Dictionary<AliasQuerySvc, Action<Dictionary<string, string>>>();

        /// <summary>
        /// Descriptions keyed by the trimmed upper-cased symbol with any bracket suffix removed.
        /// Entries are added by onSymbolDescriptionReceived and are never removed.
        /// </summary>
        private readonly Dictionary<string, string> mySymbolDescriptionCache = new Dictionary<string, string>();

        /// <summary>
        /// Callbacks waiting for a description reply, keyed the same way as
        /// mySymbolDescriptionCache. They are flushed and removed when the reply arrives.
        /// </summary>
        private readonly Dictionary<string, List<Action<string, string>>> mySymbolDescriptionCallbacks =
            new Dictionary<string, List<Action<string, string>>>();

        private CommonUIDataService()
        {
            DebugLogFile.AppendLine("Initializing", "CommonUIDataService");
            // Listeners are only obtained here. FieldsFromDL below calls Init on them and returns
            // their Svc objects for WaitForAll, so they must exist before that runs.
            _quoteFieldTreeServiceListener = QuoteFieldTreeSvc.GetListener();
            _quoteFieldListServiceListener = QuoteFieldListSvc.GetListener();
            _fiFieldListServiceListener = FIParams.FIFieldListSvc.GetListener();
            _fiFieldTreeServiceListener = FIParams.FIFieldTreeSvc.GetListener();
            _bcFieldTreeServiceListener = BCParams.BCFieldTreeSvc.GetListener();

            // List services are created without parameters. Their Init, with params and a reply
            // handler, happens in FieldsFromDL.
            _vallariaQuoteFieldListService = new VallariaQuoteFieldListService();
            _tickFieldListService = new TickFieldListService();
            _iPAFieldListService = new IPAFieldListService();
            _cScreenFieldListService = new CScreenFieldListService();
            _cScreenStrategyListService = new CScreenStrategyListService();
            _waterfallFieldListService = new WaterfallFieldListService();

            // These calls resolve to the synchronous single-argument overloads, so each can block
            // up to 5 seconds. They cache the special key's time-series and tick trees that the
            // reply handlers later prepend. On timeout nothing is cached under that key, so
            // nothing gets prepended later.
            GetTimeSeriesFields("$FACTSET_FIELDS$");
            GetTickFields("$FACTSET_FIELDS$");

            // The Market Depth sets need no reply. Building them here lets GetFields and
            // GetFieldDefinitions serve them even if every wait below times out.
            CreateMarketDepthFieldSet();
            CreateMarketDepthBondsFieldSet();

            // Collects the node services of each subscribed type so that one WaitForAll call
            // covers them. Quotes and FixedIncome contribute two services each, and the other six
            // one each. Tick is not subscribed here.
            var services = new List<INodeSvc>(8);
            var fieldsFromDl = FieldsFromDL(FieldType.Quotes);
            services.AddRange(fieldsFromDl);

            fieldsFromDl = FieldsFromDL(FieldType.FixedIncome);
            services.AddRange(fieldsFromDl);
            fieldsFromDl = FieldsFromDL(FieldType.IceChat);
            services.AddRange(fieldsFromDl);
            fieldsFromDl = FieldsFromDL(FieldType.Waterfall);
            services.AddRange(fieldsFromDl);
            fieldsFromDl = FieldsFromDL(FieldType.BondAnalytics);
            services.AddRange(fieldsFromDl);
            fieldsFromDl = FieldsFromDL(FieldType.CScreen);
            services.AddRange(fieldsFromDl);
            fieldsFromDl = FieldsFromDL(FieldType.CScreenStrategies);
            services.AddRange(fieldsFromDl);
            fieldsFromDl = FieldsFromDL(FieldType.BondCurves);
            services.AddRange(fieldsFromDl);

            // Waits until all services reply or 30000 ms pass. The status is only logged, so
            // construction continues after a timeout, and late replies fill their caches whenever
            // their handlers run.
            var waitStatus = NodeSvcUtil.WaitForAll(30000, services.ToArray());
            DebugLogFile.AppendLine($"Initializing wait status {waitStatus}", "CommonUIDataService");

            // The Time And Sales sets are fixed and need no reply, so their position after the
            // wait does not depend on any service.
            CreateTimeAndSalesFieldSet();

            // Currency and unit listeners are subscribed last and are not waited for.
            // GetUomCurrencies and GetUomMeasures return whatever has arrived so far, possibly
            // only the initial empty lists.
            _currencyListSvcListener = CurrencyListSvc.GetListener();
            _unitListSvcListener = UnitListSvc.GetListener();

            AskForUnitsAndCurrencies();

            // A second wait, up to another 30 seconds, on just the two quote-field services; its
            // status is logged.
            var qfServices = new List<INodeSvc>
            {
                _quoteFieldTreeServiceListener.Svc,
                _quoteFieldListServiceListener.Svc
            };

            waitStatus = NodeSvcUtil.WaitForAll(30000, qfServices.ToArray());
            DebugLogFile.AppendLine($"Initializing quote fields wait status {waitStatus}", "CommonUIDataService");
        }

        /// <summary>
        /// Returns the cached exchange set and queries the service, waiting up to 5 seconds, only
        /// while that set is empty. A timeout or an empty reply leaves it empty, so the next call
        /// queries again. The returned HashSet is the cached object itself.
        /// </summary>
        public HashSet<string> GetMultiTimeRefExchanges()
        {
            if (myMultiTimeReferenceExchanges.Count == 0)
            {
                // The service is created with an empty request and a no-op callback, and the using
                // block disposes it whether or not a reply arrived.
                using (var svc = new TimeSeriesMultiTimeReferenceSvc(new TFlatNull(), _ => { }, null))
                {
                    if (NodeSvcUtil.WaitForReply(svc, 5000))
                    {
                        myMultiTimeReferenceExchanges = new HashSet<string>(svc.RpView.GetStringArray());
                    }
                }
            }

            return myMultiTimeReferenceExchanges;
        }

        /// <summary>
        /// Returns the cached list for the type, or a new empty list when the entry is missing,
        /// null or empty. With isFlex the result is filtered. A non-null flexSuffix keeps items
        /// whose Suffix list contains it upper-cased, so "cl" matches Suffix ["CL"]. A null
        /// flexSuffix keeps items whose Suffix is null. Without isFlex the cached list itself is
        /// returned.
        /// </summary>
        public IList<FieldTreeItem> GetFields(FieldType fieldType, bool isFlex = false, string flexSuffix = null)
        {
            if (_cached.ContainsKey(fieldType) && _cached[fieldType] != null && _cached[fieldType].Any())
            {
                var result = _cached[fieldType];
                if (isFlex)
                {
                    // Quote and fixed-income items carry an empty, non-null Suffix list. They are
                    // dropped by both flex branches unless a suffix matches, and only ParseFields
                    // items with no suffixes get a null Suffix.
                    result = flexSuffix != null
                        ? result.Where(x => x.Suffix != null && x.Suffix.Contains(flexSuffix.ToUpper())).ToList()
                        : result.Where(x => x.Suffix == null).ToList();
                }

                return result;
            }

            return new List<FieldTreeItem>();
        }

        /// <summary>
        /// Async lookup. The symbol is trimmed and upper-cased first, so "ibm " and "IBM" share one
        /// cache entry and one callback queue. On a cache hit the callback is passed to
        /// Node.Instance.Invoke with the normalised symbol rather than called directly. On a miss
        /// the callback is queued and a daily-aggregation request is sent.
        /// </summary>
        public void GetTimeSeriesFields(string symbol, Action<string, List<FieldTreeItem>> cb)
        {
            symbol = symbol.Trim().ToUpperInvariant();
            if (myTimeSeriesFieldsTreeCache.ContainsKey(symbol))
            {
                Node.Instance.Invoke(cb.Invoke, symbol, myTimeSeriesFieldsTreeCache[symbol]);
                return;
            }

            // The params object is disposed right after the service is constructed below. The
            // reply handler reads the symbol back from the service's request view.
            var param = new TTimeSeriesSymbolFieldsParams
            {
                Symbol = { Value = symbol },
                Aggregation = { Value = EAggregation.Day }
            };
            if (!myTSFieldsCallbacks.ContainsKey(symbol))
            {
                myTSFieldsCallbacks[symbol] = new List<Action<string, List<FieldTreeItem>>>();
            }

            myTSFieldsCallbacks[symbol].Add(cb);
            // The service object is not stored here. onTimeSeriesFieldsReceived receives it, fills
            // the caches and disposes it through Node.Instance.Invoke.
            new TimeSeriesSymbolFieldsSvc(param, onTimeSeriesFieldsReceived, null);
            param.Dispose();
        }

        /// <summary>
        /// Rebuilds the filtered cache from scratch. For every cached symbol it keeps the top-level
        /// entries whose Targets contains the aggregation string. Group nodes carry Targets copied
        /// from the first field that created them in BuildTimeSeriesTree, so a whole group is kept
        /// or dropped on that one value.
        /// </summary>
        public void FilterTimeSeriesFields(string aggregation)
        {
            myFilteredimeSeriesFieldsTreeCache.Clear();
            // Iterates over a copy of the keys, so the loop does not enumerate the dictionary
            // directly while the filtered cache is written.
            foreach (var symbol in myTimeSeriesFieldsTreeCache.Keys.ToList())
            {
                if (myTimeSeriesFieldsTreeCache.TryGetValue(symbol, out var fields))
                {
                    myFilteredimeSeriesFieldsTreeCache[symbol] =
                        fields.Where(field => field.Targets.Contains(aggregation)).ToList();
                }
            }
        }

        /// <summary>
        /// Looks up the normalised symbol in the filtered snapshot and returns null, not an empty
        /// list, when the last FilterTimeSeriesFields call did not cover it.
        /// </summary>
        public List<FieldTreeItem> GetFilteredTimeSeriesFields(string symbol)
        {
            if (myFilteredimeSeriesFieldsTreeCache.ContainsKey(symbol.Trim().ToUpperInvariant()))
            {
                return myFilteredimeSeriesFieldsTreeCache[symbol.Trim().ToUpperInvariant()];
            }

            return null;
        }

        /// <summary>
        /// Reply handler for the async time-series request. It caches raw field info and a built
        /// tree under the request's symbol, which the caller already normalised. It then prepends
        /// the special tree if the reply asks for it, hands the same tree to every queued callback
        /// and clears the queue.
        /// </summary>
        private void onTimeSeriesFieldsReceived(TimeSeriesSymbolFieldsSvc svc)
        {
            var symbol = svc.RqView.Symbol.Value;
            // Raw info is kept so that GetTimeSeriesFieldFormats can answer for this symbol
            // without another request.
            myTimeSeriesFieldsInfoCache[symbol] =
                new List<ITimeSeriesFieldInfo>(svc.RpView.Select(x => new TimeSeriesFieldInfo(x)));
            var fields = new List<FieldTreeItem>();
            foreach (var item in svc.RpView)
            {
                // Exchanges keeps, for each comma-separated TargetsAndExchanges entry, the text
                // before its first colon, or "" when there is no colon: "A:x,B" gives "A,".
                // FlexIsDefaultField is true when a parent name exists and the lower-cased name
                // equals it or it plus " close" or " average". Parent "Price" marks "Price",
                // "price close" and "Price Average".
                fields.Add(new FieldTreeItem
                {
                    Id = item.Name,
                    DisplayName = item.Name,
                    ForexConvertible = item.IsForexConvertible,
                    UnitConvertible = item.IsUnitConvertible,
                    Name = item.Name,
                    FlexParentName = item.ParentName,
                    Targets = item.Targets,
                    Exchanges = string.IsNullOrEmpty(item.TargetsAndExchanges)
                        ? ""
                        : string.Join(",", item.TargetsAndExchanges.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                            .Select(ex => ex.Contains(":") ? ex.Substring(0, ex.IndexOf(':')) : "")),
                    FlexIsDefaultField = (!string.IsNullOrWhiteSpace(item.ParentName) &&
                                          (item.Name.ToLower() == item.ParentName?.ToLower() + " close" ||
                                           item.Name.ToLower() == item.ParentName?.ToLower() + " average" ||
                                           item.Name.ToLower() == item.ParentName?.ToLower())),
                    IsDefaultField = item.IsDefault,
                    EvalFlavor = item.EvalFlavor,
                    TreePath = item.TreePath
                });
            }

            // Sorting by TreePath and then DisplayName, with nulls treated as empty, makes
            // ungrouped fields come first. Each group's children then keep name order inside
            // BuildTimeSeriesTree.
            fields = fields.OrderBy(f => f.TreePath ?? string.Empty).ThenBy(f => f.DisplayName ?? string.Empty).ToList();
            var tree = BuildTimeSeriesTree(fields);

            //FactSet fields are static, so they should be inserted into the beginning
            if (svc.RpView.Properties.ContainsName("HasFactSetFields"))
            {
                // Prepends only when the reply's flag is true and the special key's tree is
                // already cached; otherwise this symbol's stored tree stays without those items.
                // InsertRange adds the same FieldTreeItem objects, so they are shared between the
                // trees.
                if (svc.RpView.Properties.GetValue("HasFactSetFields").GetBool() &&
                    myTimeSeriesFieldsTreeCache.ContainsKey("$FACTSET_FIELDS$"))
                {
                    tree.InsertRange(0, myTimeSeriesFieldsTreeCache["$FACTSET_FIELDS$"]);
                }
            }

            // The tree is stored before the callbacks run, so a callback that calls
            // GetTimeSeriesFields again for this symbol finds it cached.
            myTimeSeriesFieldsTreeCache[symbol] = tree;
            if (myTSFieldsCallbacks.ContainsKey(symbol))
            {
                foreach (var callback in myTSFieldsCallbacks[symbol])
                {
                    callback.Invoke(symbol, tree);
                }

                myTSFieldsCallbacks.Remove(symbol);
            }

            // Disposal is handed to Node.Instance.Invoke instead of being done inline inside the
            // service's own reply handler.
            Node.Instance.Invoke(svc.Dispose);
        }

        /// <summary>
        /// Synchronous lookup. It returns the cached tree for the normalised symbol. Otherwise it
        /// sends a daily-aggregation request and waits up to 5 seconds in total. On success it
        /// caches raw info and the built tree under the normalised symbol. Unlike the async reply
        /// handler, it does not prepend the special tree and runs no queued callbacks.
        /// </summary>
        public List<FieldTreeItem> GetTimeSeriesFields(string symbol)
        {
            if (myTimeSeriesFieldsTreeCache.ContainsKey(symbol.Trim().ToUpperInvariant()))
            {
                return myTimeSeriesFieldsTreeCache[symbol.Trim().ToUpperInvariant()];
            }

            var fields = new List<FieldTreeItem>();
            using (var parm = new TTimeSeriesSymbolFieldsParams())
            {
                parm.Symbol.Value = symbol;
                parm.Aggregation.Value = EAggregation.Day;
                using (var svc = new TimeSeriesSymbolFieldsSvc(parm, _ => { }, null))
                {
                    // WaitForReply_TotalTimeOut bounds the whole wait at 5000 ms. The using blocks
                    // dispose the service and params on every path, including the early returns
                    // below.
                    if (NodeSvcUtil.WaitForReply_TotalTimeOut(svc, 5000))
                    {
                        myTimeSeriesFieldsInfoCache[symbol.Trim().ToUpperInvariant()] =
                            new List<ITimeSeriesFieldInfo>(svc.RpView.Select(x => new TimeSeriesFieldInfo(x)));
                        foreach (var item in svc.RpView)
                        {
                            fields.Add(new FieldTreeItem
                            {
                                Id = item.Name,
                                DisplayName = item.Name,
                                ForexConvertible = item.IsForexConvertible,
                                UnitConvertible = item.IsUnitConvertible,
                                Name = item.Name,
                                FlexParentName = item.ParentName,
                                Targets = item.Targets,
                                Exchanges = string.IsNullOrEmpty(item.TargetsAndExchanges) ? "" : string.Join(",", item.TargetsAndExchanges.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(ex => ex.Contains(":") ? ex.Substring(0, ex.IndexOf(':')) : "")),
                                FlexIsDefaultField = (!string.IsNullOrWhiteSpace(item.ParentName) &&
                                                      (item.Name.ToLower() == item.ParentName?.ToLower() + " close" ||
                                                       item.Name.ToLower() == item.ParentName?.ToLower() + " average" ||
                                                       item.Name.ToLower() == item.ParentName?.ToLower())),
                                IsDefaultField = item.IsDefault,
                                TreePath = item.TreePath
                            });
                        }
                    }
                    else
                    {
                        // On timeout, the lookup for "$FACTSET_FIELDS$" or "DEFAULT" returns an empty list
                        // without caching it. Any other symbol falls back to the "DEFAULT" tree,
                        // which is cached under "DEFAULT" only, so the requested symbol is retried
                        // on its next call.
                        if (symbol == "$FACTSET_FIELDS$" || symbol == "DEFAULT")
                            return new List<FieldTreeItem>();
                        return GetTimeSeriesFields("DEFAULT");
                    }
                }
            }
            // Same sort and tree build as the async path. The result is cached under the
            // normalised symbol so later sync or async calls are served from the cache.
            fields = fields.OrderBy(f => f.TreePath ?? string.Empty).ThenBy(f => f.DisplayName ?? string.Empty).ToList();
            var tree = BuildTimeSeriesTree(fields);
            myTimeSeriesFieldsTreeCache[symbol.Trim().ToUpperInvariant()] = tree;
            return tree;
        }

        /// <summary>
        /// Turns a flat, sorted list into a tree by splitting each TreePath on '|'. Items with no
        /// path go straight to the top level. Otherwise one group node per prefix is created once
        /// and the item goes under the deepest node. New top-level groups are inserted at index 0,
        /// so with sorted input paths "A" and "B" yield [B, A, ungrouped fields...].
        /// </summary>
        private List<FieldTreeItem> BuildTimeSeriesTree(IEnumerable<FieldTreeItem> fields)
        {
            var result = new List<FieldTreeItem>();
            var nodes = new Dictionary<string, FieldTreeItem>();


            foreach (var item in fields)
            {
                var path = item.TreePath;
                // A null, empty or whitespace TreePath counts as no path, so the item stays a
                // top-level leaf.
                if (string.IsNullOrWhiteSpace(path))
                {
                    result.Add(item);
                    continue;
                }

                FieldTreeItem parent = null;
                string prefix = null;

                foreach (var part in path.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // The dictionary key is the joined prefix, not the part alone, so
                    // "Price|Intraday" and "Volume|Intraday" create two separate "Intraday" nodes.
                    prefix = prefix == null ? part : prefix + "|" + part;
                    if (!nodes.TryGetValue(prefix, out var node))
                    {
                        // A group node has no Id. It copies Targets and FlexIsDefaultField from
                        // the first field that reaches it, and FilterTimeSeriesFields relies on
                        // that copied Targets.
                        node = new FieldTreeItem
                        {
                            DisplayName = part,
                            Name = part,
                            FlexParentName = part,
                            Children = new List<FieldTreeItem>(),
                            Targets = item.Targets,
                            FlexIsDefaultField = item.FlexIsDefaultField
                        };

                        nodes[prefix] = node;
                        if (parent == null)
                        {
                            // Nested groups are appended in arrival order, but top-level groups
                            // are inserted at the front, which reverses their sorted order.
                            result.Insert(0, node);
                        }
                        else
                        {
                            parent.Children.Add(node);
                        }
                    }

                    parent = node;
                }

                // The field itself becomes a leaf under the deepest group of its path, after any
                // subgroups created earlier.
                parent.Children.Add(item);
            }

            return result;
        }

        /// <summary>
        /// Tick counterpart of onTimeSeriesFieldsReceived, with the same sort, tree build, optional
        /// special-tree prepend, cache write, callback flush and deferred disposal. It keeps no raw
        /// field info and sets fewer properties, with no Targets, Exchanges or flex-default flag.
        /// </summary>
        private void onTickFieldsReceived(TickSymbolFieldsSvc svc)
        {
            var symbol = svc.RqView.Symbol.Value;
            var fields = new List<FieldTreeItem>();
            foreach (var item in svc.RpView)
            {
                fields.Add(new FieldTreeItem
                {
                    Id = item.Name,
                    DisplayName = item.Name,
                    ForexConvertible = item.IsForexConvertible,
                    UnitConvertible = item.IsUnitConvertible,
                    Name = item.Name,
                    FlexParentName = item.ParentName,
                    IsDefaultField = item.IsDefault,
                    TreePath = item.TreePath
                });
            }

            fields = fields.OrderBy(f => f.TreePath ?? string.Empty).ThenBy(f => f.DisplayName ?? string.Empty).ToList();
            var tree = BuildTimeSeriesTree(fields);

            //FactSet fields are static, so they should be inserted into the beginning
            if (svc.RpView.Properties.ContainsName("HasFactSetFields"))
            {
                if (svc.RpView.Properties.GetValue("HasFactSetFields").GetBool() &&
                    myTickFieldsTreeCache.ContainsKey("$FACTSET_FIELDS$"))
                {
                    tree.InsertRange(0, myTickFieldsTreeCache["$FACTSET_FIELDS$"]);
                }
            }

            myTickFieldsTreeCache[symbol] = tree;
            if (myTickFieldsCallbacks.ContainsKey(symbol))
            {
                foreach (var callback in myTickFieldsCallbacks[symbol])
                {
                    callback.Invoke(symbol, tree);
                }

                myTickFieldsCallbacks.Remove(symbol);
            }

            Node.Instance.Invoke(svc.Dispose);
        }

        /// <summary>
        /// Async tick lookup with the same flow as the async GetTimeSeriesFields: normalise, serve
        /// from cache through Node.Instance.Invoke, or queue the callback and send a request. The
        /// request carries only the symbol, with no aggregation.
        /// </summary>
        public void GetTickFields(string symbol, Action<string, List<FieldTreeItem>> cb)
        {
            symbol = symbol.Trim().ToUpperInvariant();
            if (myTickFieldsTreeCache.ContainsKey(symbol))
            {
                Node.Instance.Invoke(cb.Invoke, symbol, myTickFieldsTreeCache[symbol]);
                return;
            }

            var param = new TTickSymbolFieldsParams
            {
                Symbol = { Value = symbol }
            };
            if (!myTickFieldsCallbacks.ContainsKey(symbol))
            {
                myTickFieldsCallbacks[symbol] = new List<Action<string, List<FieldTreeItem>>>();
            }

            myTickFieldsCallbacks[symbol].Add(cb);
            new TickSymbolFieldsSvc(param, onTickFieldsReceived, null);
            param.Dispose();
        }
        /// <summary>
        /// Synchronous tick lookup mirroring the time-series version. It uses the cache, else a
        /// request with a 5-second total wait. On timeout it returns an empty uncached list for the
        /// special key or "DEFAULT"; for any other symbol it returns the "DEFAULT" tree without
        /// caching it under the requested symbol.
        /// </summary>
        public List<FieldTreeItem> GetTickFields(string symbol)
        {
            if (myTickFieldsTreeCache.ContainsKey(symbol.Trim().ToUpperInvariant()))
            {
                return myTickFieldsTreeCache[symbol.Trim().ToUpperInvariant()];
            }

            var fields = new List<FieldTreeItem>();
            using (var parm = new TTickSymbolFieldsParams())
            {
                parm.Symbol.Value = symbol;
                using (var svc = new TickSymbolFieldsSvc(parm, _ => { }, null))
                {
                    if (NodeSvcUtil.WaitForReply_TotalTimeOut(svc, 5000))
                    {
                        foreach (var item in svc.RpView)
                        {
                            fields.Add(new FieldTreeItem
                            {
                                Id = item.Name,
                                DisplayName = item.Name,
                                ForexConvertible = item.IsForexConvertible,
                                UnitConvertible = item.IsUnitConvertible,
                                Name = item.Name,
                                FlexParentName = item.ParentName,
                                IsDefaultField = item.IsDefault,
                                TreePath = item.TreePath
                            });
                        }
                    }
                    else
                    {
                        if (symbol == "$FACTSET_FIELDS$" || symbol == "DEFAULT")
                            return new List<FieldTreeItem>();
                        return GetTickFields("DEFAULT");
                    }
                }
            }
            fields = fields.OrderBy(f => f.TreePath ?? string.Empty).ThenBy(f => f.DisplayName ?? string.Empty).ToList();
            var tree = BuildTimeSeriesTree(fields);
            myTickFieldsTreeCache[symbol.Trim().ToUpperInvariant()] = tree;
            return tree;
        }


        /// <summary>
        /// Builds a field-name-to-IFieldInfo map for the given symbols' time-series fields. Symbols
        /// found in myTimeSeriesFieldsInfoCache by exact string are served from it. Any miss
        /// triggers one multi-symbol request with a 5-second wait, whose non-empty, non-error
        /// sub-replies are cached per symbol and merged in. When symbols share a field name, the
        /// first entry added wins.
        /// </summary>
        public IDictionary<string, IFieldInfo> GetTimeSeriesFieldFormats(IEnumerable<string> symbols)
        {
            var quoteFields = new List<KeyValuePair<string, FieldInfo>>();
            var fieldDefinitions = new Dictionary<string, IFieldInfo>();

            var symbolsToSend = new List<string>();

            foreach (var symbol in symbols)
            {
                // The lookup uses the symbol exactly as given, with no trimming or upper-casing,
                // while the tree methods store raw info under normalised symbols.
                if (myTimeSeriesFieldsInfoCache.ContainsKey(symbol))
                {
                    foreach (var field in myTimeSeriesFieldsInfoCache[symbol])
                    {
                        // Double fields map to double and date or date-time fields to DateTime,
                        // while everything else maps to string. The Type code checks date-time
                        // first, so it is "DT", then "D", else "S".
                        quoteFields.Add(new KeyValuePair<string, FieldInfo>(field.Name,
                            new FieldInfo
                            {
                                ValueType = (field.FieldType.IsDouble || field.FieldType.IsDate || field.FieldType.IsDateTime) ? (field.FieldType.IsDouble ? typeof(double) : typeof(DateTime)) : typeof(string),
                                Type = field.FieldType.IsDateTime ? "DT" : (field.FieldType.IsDate ? "D" : "S"),
                                ShortName = field.Name,
                                DisplayName = field.Name,
                                ForexConvertible = field.IsForexConvertible,
                                UnitConvertible = field.IsUnitConvertible
                            }));
                    }

                    // Only keys not yet present are added, so a name already mapped from an
                    // earlier symbol keeps its first definition.
                    foreach (var item in quoteFields.Where(it => it.Key != null))
                    {
                        if (!fieldDefinitions.ContainsKey(item.Key))
                        {
                            fieldDefinitions.Add(item.Key, item.Value);
                        }
                    }
                }
                else
                {
                    symbolsToSend.Add(symbol);

                }

            }

            // Reached only when at least one symbol missed the cache. On timeout the method
            // returns just the definitions gathered from the cache.
            if (symbolsToSend.Count > 0)
            {
                var param = new TTimeSeriesSymbolFieldsMultiParams();
                param.SymbolList = symbols;
                param.Aggregation = EAggregation.Day;
                using (var svc = new TimeSeriesSymbolFieldsMultiSvc(param, _ => { }, null))
                {
                    if (NodeSvcUtil.WaitForReply(svc, 5000))
                    {
                        // Each sub-reply is fetched by the name the multi service reports at index
                        // i, and that name becomes the cache key for its raw info.
                        for (int i = 0; i < svc.Count; i++)
                        {
                            string symbolName = svc.GetNameAt(i);
                            var subFieldSvc = svc.Get(symbolName);

                            if (!subFieldSvc.IsError)
                            {
                                if (subFieldSvc.RpView.Count > 0)
                                {
                                    myTimeSeriesFieldsInfoCache[symbolName] = new List<ITimeSeriesFieldInfo>(subFieldSvc.RpView.Select(x => new TimeSeriesFieldInfo(x)));

                                    quoteFields = new List<KeyValuePair<string, FieldInfo>>();
                                    foreach (var field in subFieldSvc.RpView)
                                    {
                                        quoteFields.Add(new KeyValuePair<string, FieldInfo>(field.Name,
                                            new FieldInfo
                                            {
                                                ValueType = (field.FieldType.IsDouble || field.FieldType.IsDate || field.FieldType.IsDateTime) ? (field.FieldType.IsDouble ? typeof(double) : typeof(DateTime)) : typeof(string),
                                                Type = field.FieldType.IsDateTime ? "DT" : (field.FieldType.IsDate ? "D" : "S"),
                                                ShortName = field.Name,
                                                DisplayName = field.Name,
                                                ForexConvertible = field.IsForexConvertible,
                                                UnitConvertible = field.IsUnitConvertible
                                            }));
                                    }

                                    foreach (var item in quoteFields.Where(it => it.Key != null))
                                    {
                                        if (!fieldDefinitions.ContainsKey(item.Key))
                                        {
                                            fieldDefinitions.Add(item.Key, item.Value);
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
            }

            return fieldDefinitions;

        }

        /// <summary>
        /// Returns the cached map for the type, or a new empty map when there is none. The cached
        /// dictionary itself is returned, so changes by a caller alter the cache.
        /// </summary>
        public IDictionary<string, IFieldInfo> GetFieldDefinitions(FieldType fieldType)
        {
            if (_cachedFieldDefinitions.ContainsKey(fieldType))
            {
                return _cachedFieldDefinitions[fieldType];
            }

            return new Dictionary<string, IFieldInfo>();
        }

        #region UnitsByInstrumentTypeItems

        /// <summary>
        /// Subscribes both listeners with handlers that fill _uomCurrencies and _uomMeasures
        /// whenever their services report changes.
        /// </summary>
        private void AskForUnitsAndCurrencies()
        {
            _currencyListSvcListener.Init(GetCurrencyList_Changed, null);
            _unitListSvcListener.Init(GetUnitList_Changed, null);
        }

        /// <summary>
        /// Not-ready notifications are ignored while the list is non-null. The list is filled only
        /// when it is null or empty, so after the first fill later currency updates leave it as it
        /// is. A "Default" entry leads the list, followed by the reply's currencies in reply order.
        /// </summary>
        private void GetCurrencyList_Changed(CurrencyListSvc svc)
        {
            if (!svc.IsReady && _uomCurrencies != null)
                return;

            if (_uomCurrencies == null || _uomCurrencies.Count == 0)
            {
                _uomCurrencies = new List<UnitOfMeasureItem> { new UnitOfMeasureItem { Code = "Default", Description = "Default" } };
                foreach (var currency in svc.RpView)
                {
                    _uomCurrencies.Add(new UnitOfMeasureItem
                    {
                        Code = currency.Code,
                        Description = currency.Description,
                        IsIdFx = currency.IsIDFX
                    });
                }
            }
        }
        
        /// <summary>
        /// Rebuilds the measure list on every ready notification. It puts "Default" first, then one
        /// parent per distinct UnitType in order of first appearance, then each unit under the
        /// parent with that Code. Units kg (Mass), m (Length), lb (Mass) give Default, Mass[kg,
        /// lb], Length[m].
        /// </summary>
        private void GetUnitList_Changed(UnitListSvc svc)
        {
            if (!svc.IsReady && _uomMeasures != null)
                return;

            _uomMeasures = new List<UnitOfMeasureItem> { new UnitOfMeasureItem { Code = "Default", Description = "Default" } };
            svc.RpView.AsEnumerable().Select(x => x.UnitType).Distinct().ToList()
                .ForEach(x =>
                {
                    _uomMeasures.Add(new UnitOfMeasureItem { Code = x, Description = "", Children = new List<UnitOfMeasureItem>() });
                });

            foreach (var unit in svc.RpView)
            {
                // Parents are matched by Code against UnitType, and the "Default" entry is never
                // matched because its Code differs from any unit type built here.
                _uomMeasures.FirstOrDefault(x => x.Code == unit.UnitType).Children.Add(new UnitOfMeasureItem
                {
                    Code = unit.Code,
                    Description = unit.Description
                });
            }
        }

        /// <summary>
        /// Returns the live list. A caller that keeps the result holds whatever list object was
        /// current at the time of the call.
        /// </summary>
        public IList<UnitOfMeasureItem> GetUomCurrencies()
        {
            return _uomCurrencies;
        }

        public IList<UnitOfMeasureItem> GetUomMeasures()
        {
            return _uomMeasures;
        }

        /// <summary>
        /// A new fixed three-entry list is built on each call, and nothing is cached.
        /// </summary>
        public IList<UnitOfMeasureItem> GetUomCurrencyModes()
        {
            return new List<UnitOfMeasureItem>
            {
                new UnitOfMeasureItem {Code = "Spot", Description = "Spot"},
                new UnitOfMeasureItem {Code = "Exp. Day", Description = "Exp. Day"},
                new UnitOfMeasureItem {Code = "Exp. Month", Description = "Exp. Month"}
            };
        }

        #endregion

        #region Fields Tree

        /// <summary>
        ///     Creates the request to get the fields from DL
        ///     Note that if the request is not yet in the Node, a listener will be created
        /// </summary>
        /// <param name="fieldType"></param>
        /// <param name="symbols"></param>
        /// <returns></returns>
        public IEnumerable<INodeSvc> FieldsFromDL(FieldType? fieldType, IList<string> symbols = null)
        {
            // Fixed income and bond curves have their own fields/tree
            if (fieldType == FieldType.FixedIncome)
            {
                // Init subscribes the FI listeners with this object's handlers. The services
                // returned for waiting are the two quote listeners' services, the same pair the
                // Quotes branch returns.
                _fiFieldTreeServiceListener.Init(OnFIFieldTree, null);
                _fiFieldListServiceListener.Init(OnFIFieldList, null);

                return Enumerable.Repeat<INodeSvc>(_quoteFieldTreeServiceListener.Svc, 1).Append(_quoteFieldListServiceListener.Svc);
            }
            else if (fieldType == FieldType.BondCurves)
            {
                // Only the tree is subscribed for bond curves, so this type gets a tree list but
                // no field-definition map.
                _bcFieldTreeServiceListener.Init(OnBCFieldTree, null);

                return Enumerable.Repeat<INodeSvc>(_bcFieldTreeServiceListener.Svc, 1);
            }
            else if (fieldType == FieldType.Quotes)
            {
                // The tree handler fills the Quotes tree list, and the list handler fills only the
                // Quotes definition map.
                _quoteFieldTreeServiceListener.Init(OnQuoteFieldTree, null);
                _quoteFieldListServiceListener.Init(OnQuoteFieldList, null);

                return Enumerable.Repeat<INodeSvc>(_quoteFieldTreeServiceListener.Svc, 1).Append(_quoteFieldListServiceListener.Svc);
            }
            else if (fieldType == FieldType.IceChat)
            {
                // Each XL list service gets a params object with IsSnapshot set to false before
                // Init. The using block disposes the params after Init has returned.
                using (var param = new DORLABEX.Base.XLVallariaQuoteFieldListParams())
                {
                    param.IsSnapshot.Set(false);
                    _vallariaQuoteFieldListService.Init(param, GetIceChatFields_Changed, null);
                }

                return Enumerable.Repeat(_vallariaQuoteFieldListService, 1);
            }
            else if (fieldType == FieldType.Tick)
            {
                // The tick field list is requested with the Tick field type id. This branch runs
                // only when a caller asks for FieldType.Tick, since the constructor does not.
                using (var param = new DORLABEX.Base.XLTickFieldListParams())
                {
                    param.FieldType.Set(EDLTickFieldTypeID.Tick);
                    _tickFieldListService.Init(param, GetTickFields_Changed, null);
                }

                return Enumerable.Repeat(_tickFieldListService, 1);
            }
            else if (fieldType == FieldType.BondAnalytics)
            {
                using (var param = new DORLABEX.Base.XLIPAFieldListParams())
                {
                    param.IsSnapshot.Set(false);
                    _iPAFieldListService.Init(param, GetIpaFields_Changed, null);
                }

                return Enumerable.Repeat(_iPAFieldListService, 1);
            }
            else if (fieldType == FieldType.CScreen)
            {
                using (var param = new DORLABEX.Base.XLCScreenFieldListParams())
                {
                    param.IsSnapshot.Set(false);
                    _cScreenFieldListService.Init(param, GetCScreenFields_Changed, null);
                }

                return Enumerable.Repeat(_cScreenFieldListService, 1);
            }
            else if (fieldType == FieldType.CScreenStrategies)
            {
                using (var param = new DORLABEX.Base.XLCScreenStrategyListParams())
                {
                    param.IsSnapshot.Set(false);
                    _cScreenStrategyListService.Init(param, GetCScreenStrategies_Changed, null);
                }

                return Enumerable.Repeat(_cScreenStrategyListService, 1);
            }
            else if (fieldType == FieldType.Waterfall)
            {
                // The waterfall params are passed as constructed, without setting IsSnapshot.
                using (var param = new DORLABEX.Base.XLWaterfallFieldListParams())
                {
                    _waterfallFieldListService.Init(param, GetWaterfallFields_Changed, null);
                }

                return Enumerable.Repeat(_waterfallFieldListService, 1);
            }

            // Any other type, including null, subscribes nothing and yields no services to wait
            // on.
            return Enumerable.Empty<INodeSvc>();
        }

        /// <summary>
        /// These list handlers pass the reply to ParseFields with their FieldType. ParseFields
        /// replaces both caches for that type when the reply has at least one field.
        /// </summary>
        private void GetIceChatFields_Changed(INodeSvcT<XLVallariaQuoteFieldListParamsView, TFlatListView<TField, TFieldView>> service)
        {
            ParseFields(service.RpView, FieldType.IceChat);
        }

        private void GetTickFields_Changed(INodeSvcT<XLTickFieldListParamsView, TFlatListView<TField, TFieldView>> service)
        {
            ParseFields(service.RpView, FieldType.Tick);
        }

        private void GetWaterfallFields_Changed(INodeSvcT<XLWaterfallFieldListParamsView, TFlatListView<TField, TFieldView>> service)
        {
            ParseFields(service.RpView, FieldType.Waterfall);
        }

        private void GetIpaFields_Changed(INodeSvcT<XLIPAFieldListParamsView, TFlatListView<TField, TFieldView>> service)
        {
            ParseFields(service.RpView, FieldType.BondAnalytics);
        }

        /// <summary>
        /// After parsing, marks as legs the cached CScreen items whose trimmed DisplayName has '.'
        /// as its second-to-last character. "SPREAD.1" becomes a leg and "SPREAD" does not. With an
        /// empty reply, the flags are applied to the earlier cached list.
        /// </summary>
        private void GetCScreenFields_Changed(INodeSvcT<XLCScreenFieldListParamsView, TFlatListView<TField, TFieldView>> svc)
        {
            ParseFields(svc.RpView, FieldType.CScreen);
            if (_cached.ContainsKey(FieldType.CScreen))
            {
                foreach (var item in _cached[FieldType.CScreen].Where(x => x.DisplayName.Trim()
                                                                               .Substring(
                                                                                   x.DisplayName.Trim().Length - 2)
                                                                               .StartsWith(".")))
                {
                    item.IsLeg = true;
                }
            }
        }

        /// <summary>
        /// Builds a flat list from the strategy Ids, using each Id as both Id and DisplayName. An
        /// empty reply keeps the previous list, and no definition map is cached for this type.
        /// </summary>
        private void GetCScreenStrategies_Changed(INodeSvcT<XLCScreenStrategyListParamsView, TFlatListView<TCScreenStrategy, TCScreenStrategyView>> svc)
        {
            var fields = svc.RpView.AsEnumerable().Select(x => new FieldTreeItem()
            {
                Id = x.Id.Value,
                DisplayName = x.Id.Value
            }).ToList();

            if (fields.Any())
            {
                AddToCache(FieldType.CScreenStrategies, fields);
            }
        }

        /// <summary>
        /// Converts a field-list reply into flat tree items and a definition map and stores both
        /// for the type. Suffix is the reply's string list, or null when it has no entries. The map
        /// is keyed by field name, where a later duplicate overwrites, and also by caption when
        /// that key is still free. onlyDefinitions skips the list and onlyBasic skips the map.
        /// </summary>
        private void ParseFields(TFlatListView<TField, TFieldView> reply, FieldType fieldType, bool onlyDefinitions = false, bool onlyBasic = false)
        {
            var fields = reply.AsEnumerable().Select(x => new FieldTreeItem()
            {
                Id = x.Name.Value,
                DisplayName = x.Caption.Value,
                ForexConvertible = x.IsForexConvertible.Value,
                UnitConvertible = x.IsUnitConvertible.Value,
                Suffix = x.Sufix.Count <= 0 ? null : x.Sufix.GetStringList(),
                Name = x.Caption.Value,
                FlexParentName = x.FieldParent.Value,
                FlexIsDefaultField = x.FieldParent.NotNull && (x.Caption.Value.ToLower() == x.FieldParent.Value.ToLower() + " close" || x.Caption.Value.ToLower() == x.FieldParent.Value.ToLower() + " average" || x.Caption.Value.ToLower() == x.FieldParent.Value.ToLower())
            }).ToList();

            // RtdName and ShortName both take the field name, and DisplayName takes the caption,
            // so the map below is keyed by name and by caption.
            var quoteFields = reply.AsEnumerable().Select(x => new FieldInfo
            {
                LongName = x.Description.Value,
                ValueType = (x.FieldType.Value.IsDouble || x.FieldType.Value.IsDate || x.FieldType.Value.IsDateTime) ? (x.FieldType.Value.IsDouble ? typeof(double) : typeof(DateTime)) : typeof(string),
                Type = x.FieldType.Value.IsDateTime ? "DT" : (x.FieldType.Value.IsDate ? "D" : "S"),
                RtdName = x.Name.Value,
                ShortName = x.Name.Value,
                DisplayName = x.Caption.Value
            });

            var fieldDefinitions = new Dictionary<string, IFieldInfo>();

            foreach (var fldInfo in quoteFields)
            {
                if (!string.IsNullOrWhiteSpace(fldInfo.RtdName))
                {
                    fieldDefinitions[fldInfo.RtdName] = fldInfo;
                }

                if (!string.IsNullOrWhiteSpace(fldInfo.DisplayName) && !fieldDefinitions.ContainsKey(fldInfo.DisplayName))
                {
                    fieldDefinitions.Add(fldInfo.DisplayName, fldInfo);
                }
            }

            // Nothing is cached for an empty reply, so earlier lists and maps for the type survive
            // an empty update.
            if (fields.Any())
            {
                if (!onlyDefinitions)
                {
                    AddToCache(fieldType, fields);
                }

                if (!onlyBasic)
                {
                    AddToCache(fieldType, fieldDefinitions);
                }
            }
        }

        /// <summary>
        /// Quote-list variant. Each item gets an empty Suffix list and no flex parent. Map keys are
        /// the name, which overwrites, then the RTD name and then the description, each added only
        /// if free. A field "BID" with RTD name "Bid" and description "Bid Price" is reachable
        /// under all three keys. OnQuoteFieldList passes onlyDefinitions, so only the map is
        /// stored.
        /// </summary>
        private void ParseQuoteFieldList(IEnumerable<IQuoteFieldInfo> reply, FieldType fieldType, bool onlyDefinitions = false, bool onlyBasic = false)
        {
            var fields = reply.AsEnumerable().Select(x => new FieldTreeItem()
            {
                Id = x.Name,
                DisplayName = x.Caption,
                ForexConvertible = x.IsForexConvertible,
                UnitConvertible = x.IsUnitConvertible,
                Suffix = new List<string>(),
                Name = x.Caption,
                FlexParentName = "",
                FlexIsDefaultField = false
            }).ToList();

            var quoteFields = reply.AsEnumerable().Select(x => new FieldInfo
            {
                LongName = x.Description,
                ValueType = (x.FieldType.IsDouble || x.FieldType.IsDate || x.FieldType.IsDateTime) ? (x.FieldType.IsDouble ? typeof(double) : typeof(DateTime)) : typeof(string),
                Type = x.FieldType.IsDateTime ? "DT" : (x.FieldType.IsDate ? "D" : "S"),
                RtdName = x.RtdName,
                ShortName = x.Name,
                DisplayName = x.Description,
                IsOptionField = x.IsOption,
                IsPriceField = x.IsPrice
            });

            // Key priority matters when fields collide. A name always takes its slot, while an RTD
            // name or description yields to any key added before it.
            var fieldDefinitions = new Dictionary<string, IFieldInfo>();

            foreach (var fldInfo in quoteFields)
            {
                if (!string.IsNullOrWhiteSpace(fldInfo.ShortName))
                {
                    fieldDefinitions[fldInfo.ShortName] = fldInfo;
                }

                if (!string.IsNullOrWhiteSpace(fldInfo.RtdName) && !fieldDefinitions.ContainsKey(fldInfo.RtdName))
                {
                    fieldDefinitions.Add(fldInfo.RtdName, fldInfo);
                }

                if (!string.IsNullOrWhiteSpace(fldInfo.DisplayName) && !fieldDefinitions.ContainsKey(fldInfo.DisplayName))
                {
                    fieldDefinitions.Add(fldInfo.DisplayName, fldInfo);
                }
            }

            if (fields.Any())
            {
                if (!onlyDefinitions)
                {
                    AddToCache(fieldType, fields);
                }

                if (!onlyBasic)
                {
                    AddToCache(fieldType, fieldDefinitions);
                }
            }
        }

        /// <summary>
        /// Same mapping and key priority as ParseQuoteFieldList, applied to fixed-income replies.
        /// OnFIFieldList calls it with onlyDefinitions, so the FixedIncome tree comes from
        /// OnFIFieldTree alone.
        /// </summary>
        private void ParseFIFieldList(IEnumerable<IQuoteFieldInfo> reply, FieldType fieldType, bool onlyDefinitions = false, bool onlyBasic = false)
        {
            var fields = reply.AsEnumerable().Select(x => new FieldTreeItem()
            {
                Id = x.Name,
                DisplayName = x.Caption,
                ForexConvertible = x.IsForexConvertible,
                UnitConvertible = x.IsUnitConvertible,
                Suffix = new List<string>(),
                Name = x.Caption,
                FlexParentName = "",
                FlexIsDefaultField = false
            }).ToList();

            var quoteFields = reply.AsEnumerable().Select(x => new FieldInfo
            {
                LongName = x.Description,
                ValueType = (x.FieldType.IsDouble || x.FieldType.IsDate || x.FieldType.IsDateTime) ? (x.FieldType.IsDouble ? typeof(double) : typeof(DateTime)) : typeof(string),
                Type = x.FieldType.IsDateTime ? "DT" : (x.FieldType.IsDate ? "D" : "S"),
                RtdName = x.RtdName,
                ShortName = x.Name,
                DisplayName = x.Description,
                IsOptionField = x.IsOption,
                IsPriceField = x.IsPrice
            });

            var fieldDefinitions = new Dictionary<string, IFieldInfo>();

            foreach (var fldInfo in quoteFields)
            {
                if (!string.IsNullOrWhiteSpace(fldInfo.ShortName))
                {
                    fieldDefinitions[fldInfo.ShortName] = fldInfo;
                }

                if (!string.IsNullOrWhiteSpace(fldInfo.RtdName) && !fieldDefinitions.ContainsKey(fldInfo.RtdName))
                {
                    fieldDefinitions.Add(fldInfo.RtdName, fldInfo);
                }

                if (!string.IsNullOrWhiteSpace(fldInfo.DisplayName) && !fieldDefinitions.ContainsKey(fldInfo.DisplayName))
                {
                    fieldDefinitions.Add(fldInfo.DisplayName, fldInfo);
                }
            }

            if (fields.Any())
            {
                if (!onlyDefinitions)
                {
                    AddToCache(fieldType, fields);
                }

                if (!onlyBasic)
                {
                    AddToCache(fieldType, fieldDefinitions);
                }
            }
        }

        /// <summary>
        /// Assigns rather than merges, so the new list becomes the type's whole entry.
        /// </summary>
        private void AddToCache(FieldType fieldType, List<FieldTreeItem> fields)
        {
            _cached[fieldType] = fields;
        }

        /// <summary>
        /// Assigns rather than merges, so the new map becomes the type's whole entry.
        /// </summary>
        private void AddToCache(FieldType fieldType, Dictionary<string, IFieldInfo> fieldDefinitions)
        {
            _cachedFieldDefinitions[fieldType] = fieldDefinitions;
        }

        /// <summary>
        /// Builds the fixed eight-field Market Depth set: a flat item list in display order plus a
        /// definition map with the same keys. Both are stored before any service reply, and a later
        /// AddToCache for MarketDepth would replace them.
        /// </summary>
        private void CreateMarketDepthFieldSet()
        {
            var fields = new List<FieldTreeItem>
            {
                new FieldTreeItem
                {
                    Id = "MMID",
                    DisplayName = "MMID"
                },
                new FieldTreeItem
                {
                    Id = "Price",
                    DisplayName = "Price"
                },
                new FieldTreeItem
                {
                    Id = "Size",
                    DisplayName = "Size"
                },
                new FieldTreeItem
                {
                    Id = "Time",
                    DisplayName = "Time"
                },
                new FieldTreeItem
                {
                    Id = "OrderID",
                    DisplayName = "OrderID"
                },
                new FieldTreeItem
                {
                    Id = "Exch",
                    DisplayName = "Exch"
                },
                new FieldTreeItem
                {
                    Id = "Date",
                    DisplayName = "Date"
                },
                new FieldTreeItem
                {
                    Id = "Orders",
                    DisplayName = "Orders"
                }
            };

            AddToCache(FieldType.MarketDepth, fields);

            // Type codes here include "F", "I32" and "T", which the parse methods never produce;
            // those only yield "DT", "D" and "S". Type.GetType with these names resolves to the
            // System types.
            var fieldDefinitions = new Dictionary<string, IFieldInfo>()
            {
                {
                    "MMID", new FieldInfo
                    {
                        LongName = "MMID",
                        RtdName = "MMID",
                        ShortName = "MMID",
                        ValueType = Type.GetType("System.String"),
                        Type = "S"
                    }
                },
                {
                    "Price", new FieldInfo
                    {
                        LongName = "Price",
                        RtdName = "Price",
                        ShortName = "Price",
                        ValueType = Type.GetType("System.Double"),
                        Type = "F"
                    }
                },
                {
                    "Size", new FieldInfo
                    {
                        LongName = "Size",
                        RtdName = "Size",
                        ShortName = "Size",
                        ValueType = Type.GetType("System.Int32"),
                        Type = "I32"
                    }
                },
                {
                    "Time", new FieldInfo
                    {
                        LongName = "Time",
                        RtdName = "Time",
                        ShortName = "Time",
                        ValueType = Type.GetType("System.DateTime"),
                        Type = "T"
                    }
                },
                {
                    "OrderID", new FieldInfo
                    {
                        LongName = "OrderID",
                        RtdName = "OrderID",
                        ShortName = "OrderID",
                        ValueType = Type.GetType("System.String"),
                        Type = "S"
                    }
                },
                {
                    "Exch", new FieldInfo
                    {
                        LongName = "Exch",
                        RtdName = "Exch",
                        ShortName = "Exch",
                        ValueType = Type.GetType("System.String"),
                        Type = "S"
                    }
                },
                {
                    "Date", new FieldInfo
                    {
                        LongName = "Date",
                        RtdName = "Date",
                        ShortName = "Date",
                        ValueType = Type.GetType("System.DateTime"),
                        Type = "D"
                    }
                },
                {
                    "Orders", new FieldInfo
                    {
                        LongName = "Orders",
                        RtdName = "Orders",
                        ShortName = "Orders",
                        ValueType = Type.GetType("System.String"),
                        Type = "S"
                    }
                },
            };

            AddToCache(FieldType.MarketDepth, fieldDefinitions);
        }

        /// <summary>
        /// Builds the fixed nine-field Market Depth set for bonds, again as a flat item list in
        /// display order and a definition map with the same keys.
        /// </summary>
        private void CreateMarketDepthBondsFieldSet()
        {
            var fields = new List<FieldTreeItem>
            {
                new FieldTreeItem
                {
                    Id = "OrderID",
                    DisplayName = "OrderID"
                },
                new FieldTreeItem
                {
                    Id = "Price",
                    DisplayName = "Price"
                },
                new FieldTreeItem
                {
                    Id = "Size",
                    DisplayName = "Size"
                },
                new FieldTreeItem
                {
                    Id = "Date",
                    DisplayName = "Date"
                },
                new FieldTreeItem
                {
                    Id = "Time",
                    DisplayName = "Time"
                },
                new FieldTreeItem
                {
                    Id = "BrokerID",
                    DisplayName = "BrokerID"
                },
                new FieldTreeItem
                {
                    Id = "MinBalance",
                    DisplayName = "MinBalance"
                },
                new FieldTreeItem
                {
                    Id = "MinIncrement",
                    DisplayName = "MinIncrement"
                },
                new FieldTreeItem
                {
                    Id = "MinQuantity",
                    DisplayName = "MinQuantity"
                }
            };

            AddToCache(FieldType.MarketDepthBonds, fields);

            // Each key equals the field's LongName, RtdName and ShortName, so lookups by any of
            // them land on the same entry.
            var fieldDefinitions = new Dictionary<string, IFieldInfo>()
            {
                {
                    "OrderID", new FieldInfo
                    {
                        LongName = "OrderID",
                        RtdName = "OrderID",
                        ShortName = "OrderID",
                        ValueType = Type.GetType("System.String"),
                        Type = "S"
                    }
                },
                {
                    "Price", new FieldInfo
                    {
                        LongName = "Price",
                        RtdName = "Price",
                        ShortName = "Price",
                        ValueType = Type.GetType("System.Double"),
                        Type = "F"
                    }
                },
                {
                    "Size", new FieldInfo
                    {
                        LongName = "Size",
                        RtdName = "Size",
                        ShortName = "Size",
                        ValueType = Type.GetType("System.Int32"),
                        Type = "I32"
                    }
                },
                {
                    "Date", new FieldInfo
                    {
                        LongName = "Date",
                        RtdName = "Date",
                        ShortName = "Date",
                        ValueType = Type.GetType("System.DateTime"),
                        Type = "D"
                    }
                },
                {
                    "Time", new FieldInfo
                    {
                        LongName = "Time",
                        RtdName = "Time",
                        ShortName = "Time",
                        ValueType = Type.GetType("System.DateTime"),
                        Type = "T"
                    }
                },
                {
                    "BrokerID", new FieldInfo
                    {
                        LongName = "BrokerID",
                        RtdName = "BrokerID",
                        ShortName = "BrokerID",
                        ValueType = Type.GetType("System.String"),
                        Type = "S"
                    }
                },
                {
                    "MinBalance", new FieldInfo
                    {
                        LongName = "MinBalance",
                        RtdName = "MinBalance",
                        ShortName = "MinBalance",
                        ValueType = Type.GetType("System.Int32"),
                        Type = "I32"
                    }
                },
                {
                    "MinIncrement", new FieldInfo
                    {
                        LongName = "MinIncrement",
                        RtdName = "MinIncrement",
                        ShortName = "MinIncrement",
                        ValueType = Type.GetType("System.Int32"),
                        Type = "I32"
                    }
                },
                {
                    "MinQuantity", new FieldInfo
                    {
                        LongName = "MinQuantity",
                        RtdName = "MinQuantity",
                        ShortName = "MinQuantity",
                        ValueType = Type.GetType("System.Int32"),
                        Type = "I32"
                    }
                },
            };

            AddToCache(FieldType.MarketDepthBonds, fieldDefinitions);
        }

        /// <summary>
        /// Builds the short Time And Sales map of 17 fields and a long map that copies it and adds
        /// five more, 22 in all. Each map's item list is a flat list of its keys, in the map's
        /// enumeration order.
        /// </summary>
        private void CreateTimeAndSalesFieldSet()
        {
            var fieldDefinitions = new Dictionary<string, IFieldInfo>()
            {
                {
                    "Time", new FieldInfo
                    {
                        LongName = "Time",
                        RtdName = "Time",
                        ShortName = "Time",
                        ValueType = Type.GetType("System.DateTime"),
                        Type = "T"
                    }
                },
                {
                    "Exchange Time", new FieldInfo
                    {
                        LongName = "Exchange Time",
                        RtdName = "Exchange Time",
                        ShortName = "Exchange Time",
                        ValueType = Type.GetType("System.DateTime"),
                        Type = "DT"
                    }
                },
                {
                    "Type", new FieldInfo
                    {
                        LongName = "Type",
                        RtdName = "Type",
                        ShortName = "Type",
                        ValueType = Type.GetType("System.String"),
                        Type = "S"
                    }
                },
                {
                    "Conditions", new FieldInfo
                    {
                        LongName = "Conditions",
                        RtdName = "Conditions",
                        ShortName = "Conditions",
                        ValueType = Type.GetType("System.String"),
                        Type = "S"
                    }
                },
                {
                    "Price", new FieldInfo
                    {
                        LongName = "Price",
                        RtdName = "Price",
                        ShortName = "Price",
                        ValueType = Type.GetType("System.Double"),
                        Type = "F"
                    }
                },
                {
                    "Size", new FieldInfo
                    {
                        LongName = "Size",
                        RtdName = "Size",
                        ShortName = "Size",
                        ValueType = Type.GetType("System.Double"),
                        Type = "F"
                    }
                },
                {
                    "Seq Num", new FieldInfo
                    {
                        LongName = "Seq Num",
                        RtdName = "Seq Num",
                        ShortName = "Seq Num",
                        ValueType = Type.GetType("System.String"),
                        Type = "S"
                    }
                },
                {
                    "Exchange", new FieldInfo
                    {
                        LongName = "Exchange",
                        RtdName = "Exchange",
                        ShortName = "Exchange",
                        ValueType = Type.GetType("System.String"),
                        Type = "S"
                    }
                },
                {
                    "Buyer ID", new FieldInfo
                    {
                        LongName = "Buyer ID",
                        RtdName = "Buyer ID",
                        ShortName = "Buyer ID",
                        ValueType = Type.GetType("System.String"),
                        Type = "S"
                    }
                },
                {
                    "Seller ID", new FieldInfo
                    {
                        LongName = "Seller ID",
                        RtdName = "Seller ID",
                        ShortName = "Seller ID",
                        ValueType = Type.GetType("System.String"),
                        Type = "S"
                    }
                },
                {
                    "Value", new FieldInfo
                    {
                        LongName = "Value",
                        RtdName = "Value",
                        ShortName = "Value",
                        ValueType = Type.GetType("System.Double"),
                        Type = "F"
                    }
                },
                {
                    "IM Bid", new FieldInfo
                    {
                        LongName = "IM Bid",
                        RtdName = "IM Bid",
                        ShortName = "IM Bid",
                        ValueType = Type.GetType("System.Double"),
                        Type = "F"
                    }
                },
                {
                    "IM Bid Size", new FieldInfo
                    {
                        LongName = "IM Bid Size",
                        RtdName = "IM Bid Size",
                        ShortName = "IM Bid Size",
                        ValueType = Type.GetType("System.Int32"),
                        Type = "I32"
                    }
                },
                {
                    "IM Ask", new FieldInfo
                    {
                        LongName = "IM Ask",
                        RtdName = "IM Ask",
                        ShortName = "IM Ask",
                        ValueType = Type.GetType("System.Double"),
                        Type = "F"
                    }
                },
                {
                    "IM Ask Size", new FieldInfo
                    {
                        LongName = "IM Ask Size",
                        RtdName = "IM Ask Size",
                        ShortName = "IM Ask Size",
                        ValueType = Type.GetType("System.Int32"),
                        Type = "I32"
                    }
                },
                {
                    "IM Trade", new FieldInfo
                    {
                        LongName = "IM Trade",
                        RtdName = "IM Trade",
                        ShortName = "IM Trade",
                        ValueType = Type.GetType("System.Double"),
                        Type = "F"
                    }
                },
                {
                    "IM Trade Size", new FieldInfo
                    {
                        LongName = "IM Trade Size",
                        RtdName = "IM Trade Size",
                        ShortName = "IM Trade Size",
                        ValueType = Type.GetType("System.Int32"),
                        Type = "I32"
                    }
                },
            };

            AddToCache(FieldType.TimeAndSalesShort, fieldDefinitions);

            // The items come from the map's keys, so Id, DisplayName and Name are all the key.
            AddToCache(FieldType.TimeAndSalesShort, fieldDefinitions.Select(x => new FieldTreeItem
            {
                Id = x.Key,
                DisplayName = x.Key,
                Name = x.Key
            }).ToList());

            // The copied dictionary keeps adding the long-only fields away from the short map. The
            // FieldInfo values are references, so both maps share the same objects for the 17
            // common fields.
            var fieldDefinitionsLong = new Dictionary<string, IFieldInfo>(fieldDefinitions);

            fieldDefinitionsLong.Add("Bid", new FieldInfo
            {
                LongName = "Bid",
                RtdName = "Bid",
                ShortName = "Bid",
                ValueType = Type.GetType("System.Double"),
                Type = "F"
            });
            fieldDefinitionsLong.Add("Ask", new FieldInfo
            {
                LongName = "Ask",
                RtdName = "Ask",
                ShortName = "Ask",
                ValueType = Type.GetType("System.Double"),
                Type = "F"
            });
            fieldDefinitionsLong.Add("Bid Exchange", new FieldInfo
            {
                LongName = "Bid Exchange",
                RtdName = "Bid Exchange",
                ShortName = "Bid Exchange",
                ValueType = Type.GetType("System.Double"),
                Type = "F"
            });
            fieldDefinitionsLong.Add("Ask Exchange", new FieldInfo
            {
                LongName = "Ask Exchange",
                RtdName = "Ask Exchange",
                ShortName = "Ask Exchange",
                ValueType = Type.GetType("System.Double"),
                Type = "F"
            });
            fieldDefinitionsLong.Add("Size (B/A)", new FieldInfo
            {
                LongName = "Size (B/A)",
                RtdName = "Size (B/A)",
                ShortName = "Size (B/A)",
                ValueType = Type.GetType("System.String"),
                Type = "S"
            });

            // The long set is stored under its own FieldType, leaving the short set's cache
            // entries unchanged.
            AddToCache(FieldType.TimeAndSalesLong, fieldDefinitionsLong);

            AddToCache(FieldType.TimeAndSalesLong, fieldDefinitionsLong.Select(x => new FieldTreeItem
            {
                Id = x.Key,
                DisplayName = x.Key,
                Name = x.Key
            }).ToList());
        }

        #endregion

        #region Set Default Fields

        /// <summary>
        /// Sends one create-default request named defFieldsFileName with the given fields. Nothing
        /// waits for it: the completion callback disposes the service, and the params are disposed
        /// when the using block ends.
        /// </summary>
        public void SetDefaultFields(string defFieldsFileName, IEnumerable<string> defFields)
        {
            using (var param = new DORLABEX.Base.XLCreateDefault())
            {
                param.Name.Set(defFieldsFileName);
                param.AddRange(defFields.ToArray());
                new CreateDefaultService(param, svc => ((IDisposable)svc).Dispose());
            }
        }

        #endregion

        #region Symbol Description

        // Remove the [...] part that is used to request UoM for the symbol
        private string RemoveUoM(string symbol)
        {
            var idx = symbol.IndexOf('[');
            if (idx == -1)
            {
                return symbol;
            }

            // Keeps only the text before the first '[', so "ABC[KG]" becomes "ABC" and "ABC" stays
            // "ABC".
            return symbol.Substring(0, idx);
        }

        /// <summary>
        /// Returns the cached description for the normalised symbol. On a miss it sends a snapshot
        /// request for the description field and returns the input symbol unchanged. A later call
        /// sees the description once onSymbolDescriptionReceived has cached it.
        /// </summary>
        public string GetSymbolDescription(string symbol)
        {
            var upper = RemoveUoM(symbol.Trim().ToUpperInvariant());
            if (mySymbolDescriptionCache.ContainsKey(upper))
            {
                return mySymbolDescriptionCache[upper];
            }

            var param = new XLQuoteCellParams
            {
                Symbol = { Value = upper },
                Field = { Value = DescriptionFieldName },
                IsSnapshot = { Value = true }
            };
            new QuoteCellSvc(param, onSymbolDescriptionReceived, null);
            param.Dispose();

            // The input is returned as given, not the normalised key.
            return symbol;
        }

        /// <summary>
        /// Callback form of the description lookup. A hit passes the normalised key and description
        /// to Node.Instance.Invoke. A miss queues the callback under that key and sends the same
        /// snapshot request as the synchronous overload.
        /// </summary>
        public void GetSymbolDescription(string symbol, Action<string, string> cb)
        {
            var upper = RemoveUoM(symbol.Trim().ToUpperInvariant());
            if (mySymbolDescriptionCache.ContainsKey(upper))
            {
                Node.Instance.Invoke(cb.Invoke, upper, mySymbolDescriptionCache[upper]);
                return;
            }

            var param = new XLQuoteCellParams
            {
                Symbol = { Value = upper },
                Field = { Value = DescriptionFieldName },
                IsSnapshot = { Value = true }
            };
            if (!mySymbolDescriptionCallbacks.ContainsKey(upper))
            {
                mySymbolDescriptionCallbacks[upper] = new List<Action<string, string>>();
            }

            mySymbolDescriptionCallbacks[upper].Add(cb);
            new QuoteCellSvc(param, onSymbolDescriptionReceived, null);
            param.Dispose();
        }

        /// <summary>
        /// Caches the reply string under the request's symbol, which is the normalised key, then
        /// runs and clears any queued callbacks. Replies to the synchronous overload also land
        /// here, which is how its later calls find the description.
        /// </summary>
        private void onSymbolDescriptionReceived(QuoteCellSvc svc)
        {
            var symbol = svc.RqView.Symbol.Value;
            var description = svc.RpView.GetString();
            mySymbolDescriptionCache[symbol] = description;
            if (mySymbolDescriptionCallbacks.ContainsKey(symbol))
            {
                foreach (var callback in mySymbolDescriptionCallbacks[symbol])
                {
                    callback.Invoke(symbol, description);
                }

                mySymbolDescriptionCallbacks.Remove(symbol);
            }

            Node.Instance.Invoke(svc.Dispose);
        }

        #endregion

        #region Alias 

        /// <summary>
        /// Synchronous alias lookup with a 5-second total wait. It returns the reply's string list
        /// as is, or the input list itself on timeout. The reply list is not paired with the inputs
        /// here.
        /// </summary>
        public IList<string> GetAliasTranslation(IList<string> items, bool areRoots = false)
        {
            using (var param = new XLAliasQueryParams())
            {
                param.Symbols.AppendRange(items);
                param.AreRoots.Value = areRoots;
                using (var svc = new AliasQuerySvc(param, _ => { }))
                {
                    if (NodeSvcUtil.WaitForReply_TotalTimeOut(svc, 5000))
                    {
                        var resulting = svc.RpView;
                        return resulting.GetStringList();

                    }

                    return items; // no translation, send undecorated back

                }
            }
        }

        /// <summary>
        /// Stores a copy of the inputs and the callback, keyed by the service instance, for
        /// onAliasInfoArrived to pair with the reply. The params object is disposed when the using
        /// block ends, and the dictionaries keep the service referenced until its reply.
        /// </summary>
        public void GetAliasTranslationAsync(IList<string> items, bool areRoots, Action<Dictionary<string, string>> callback)
        {
            using (var param = new XLAliasQueryParams())
            {
                param.Symbols.AppendRange(items);
                param.AreRoots.Value = areRoots;
                var svc = new AliasQuerySvc(param, onAliasInfoArrived);
                myAliasQueries[svc] = items.ToList();
                myAliasCallbacks[svc] = callback;
            }
        }

        /// <summary>
        /// Pairs inputs and translations by index into a case-insensitive map and substitutes the
        /// input for blank translations, so inputs [a, b] with reply ["X", ""] give {a: X, b: b}.
        /// The callback runs only for a non-error reply with matching counts. The entries are
        /// removed and the service disposed whether or not it ran.
        /// </summary>
        private void onAliasInfoArrived(AliasQuerySvc svc)
        {
            if (myAliasQueries.ContainsKey(svc) && myAliasCallbacks.ContainsKey(svc))
            {
                var symbols = myAliasQueries[svc];
                if (!svc.IsError)
                {
                    var translations = svc.RpView.GetStringList();
                    if (symbols.Count == translations.Count)
                    {
                        // Case-insensitive keys mean inputs differing only in case collapse to one
                        // entry, with the later input's translation kept.
                        var translationsMap = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);
                        for (var i = 0; i < symbols.Count; i++)
                        {
                            var symbol = symbols[i];
                            var translation = translations[i];
                            if (string.IsNullOrWhiteSpace(translation))
                            {
                                translation = symbol;
                            }

                            translationsMap[symbol] = translation;
                        }

                        myAliasCallbacks[svc].Invoke(translationsMap);
                    }
                }

                // Cleanup happens even when the callback was skipped for an error or a count
                // mismatch, so that caller gets no reply at all.
                myAliasCallbacks.Remove(svc);
                myAliasQueries.Remove(svc);
                Node.Instance.Invoke<AliasQuerySvc>(disposeAliasSvc, svc);
            }
        }

        /// <summary>
        /// Deinit runs before Dispose. It is invoked through Node.Instance.Invoke from the reply
        /// handler rather than inline.
        /// </summary>
        private void disposeAliasSvc(AliasQuerySvc svc)
        {
            svc.Deinit();
            svc.Dispose();
        }

        #endregion

        /// <summary>
        /// Unsubscribes the listeners and list services in sequence. An exception from any call
        /// ends the sequence and is discarded, so the calls after it are skipped.
        /// </summary>
        public void DeInit()
        {
            try
            {
                _quoteFieldListServiceListener.Deinit();
                _quoteFieldTreeServiceListener.Deinit();
                _fiFieldTreeServiceListener.Deinit();
                _fiFieldListServiceListener.Deinit();
                _vallariaQuoteFieldListService.Deinit();
                _tickFieldListService.Deinit();
                _iPAFieldListService.Deinit();
                _cScreenFieldListService.Deinit();
                _cScreenStrategyListService.Deinit();
                _currencyListSvcListener.Deinit();
                _unitListSvcListener.Deinit();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Logs readiness, the reply handle and the field count for each quote-tree notification.
        /// When the count is zero it also logs the root and field-list handles and whether their
        /// backing files exist.
        /// </summary>
        private static void logOnQuoteFieldTree(bool isReady, TQuoteFieldTreeView rpView)
        {
            var rpHandle = FlatHandle.StrEncode(rpView.FlatHandle);
            var fieldCount = rpView.Fields.Count;
            DebugLogFile.AppendLine($"OnQuoteFieldTree called. IsReady: {isReady}, RpHandle: {rpHandle}, FieldCount: {fieldCount}", "CommonUIDataService");

            if (fieldCount == 0)
            {
                var rootHandle = rpView.FlatHandle;
                var rootHandleText = FlatHandle.StrEncode(rootHandle);
                var rootFileExists = rootHandle.FileExists;
                var fieldListHandle = rpView.Fields.FlatHandle;
                var fieldListHandleText = FlatHandle.StrEncode(fieldListHandle);
                var fieldListFileExists = fieldListHandle.FileExists;

                var rootMessage = $"rootHandle: {rootHandleText}, rootFileExists: {rootFileExists}";
                var fieldListMessage = $"fieldListHandle: {fieldListHandleText}, fieldListFileExists: {fieldListFileExists}";
                DebugLogFile.AppendLine(rootMessage, "CommonUIDataService");
                DebugLogFile.AppendLine(fieldListMessage, "CommonUIDataService");
            }
        }

        /// <summary>
        /// Rebuilds the Quotes tree from the reply's categories. Each category name is split on '|'
        /// and walked from the top, reusing nodes matched by DisplayName at each level, so
        /// "Price|Bid" and "Price|Ask" share one "Price" node. An empty result keeps the previous
        /// tree.
        /// </summary>
        private void OnQuoteFieldTree(QuoteFieldTreeSvc svc)
        {
            var reply = svc.RpView;
            logOnQuoteFieldTree(svc.IsReady, reply);

            var fields = new List<FieldTreeItem>();
            var categoryReader = reply.Categories.GetReader();
            while (categoryReader.MoveNext())
            {
                var name = categoryReader.Current.Name;

                var path = name.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                // Top-level groups are appended in category order, unlike BuildTimeSeriesTree,
                // which inserts them at the front.
                var children = fields.Where(x => x.DisplayName == path[0]).FirstOrDefault();

                if (children == null)
                {
                    children = new FieldTreeItem
                    {
                        DisplayName = path[0],
                        Children = new List<FieldTreeItem>()
                    };
                    fields.Add(children);
                }

                foreach (var level in path.Skip(1))
                {
                    var node = children.Children.Where(x => x.DisplayName == level).FirstOrDefault();

                    if (node == null)
                    {
                        node = new FieldTreeItem
                        {
                            DisplayName = level,
                            Children = new List<FieldTreeItem>()
                        };

                        children.Children.Add(node);
                    }

                    children = node;
                }

                // The category's field indexes are turned into items. Id is the field name, while
                // DisplayName and Name are its description.
                var categoryFields = reply.GetFieldsInCategory(categoryReader.ID);
                var newFields = new List<FieldTreeItem>();
                foreach (var index in categoryFields)
                {
                    newFields.Add(new FieldTreeItem
                    {
                        Id = reply.Fields.GetName(index),
                        DisplayName = reply.Fields.GetDescription(index),
                        Name = reply.Fields.GetDescription(index),
                        ForexConvertible = reply.Fields.GetIsForexConvertible(index),
                        UnitConvertible = reply.Fields.GetIsUnitConvertible(index)
                    });
                }

                if (newFields.Count > 0)
                {
                    // Sorting is per category and by Id ignoring case. The fields are appended
                    // after any subgroups already under the node, so one node can hold both groups
                    // and fields.
                    newFields.Sort((a, b) => string.Compare(a.Id, b.Id, true));
                    children.Children.AddRange(newFields);
                }
            }

            if (fields.Any())
            {
                AddToCache(FieldType.Quotes, fields);
            }
        }


        /// <summary>
        /// onlyDefinitions is true, so this reply only replaces the Quotes definition map, and the
        /// Quotes tree list comes from OnQuoteFieldTree.
        /// </summary>
        private void OnQuoteFieldList(QuoteFieldListSvc svc)
        {
            ParseQuoteFieldList(svc.RpView, FieldType.Quotes, true);
        }


        /// <summary>
        /// Same category walk as OnQuoteFieldTree, applied to fixed-income replies. Leaf items here
        /// get Id, DisplayName and the convertibility flags but no Name.
        /// </summary>
        private void OnFIFieldTree(FIParams.FIFieldTreeSvc svc)
        {
            var reply = svc.RpView;

            var fields = new List<FieldTreeItem>();
            var categoryReader = reply.Categories.GetReader();
            while (categoryReader.MoveNext())
            {
                var name = categoryReader.Current.Name;

                var path = name.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                var children = fields.Where(x => x.DisplayName == path[0]).FirstOrDefault();

                if (children == null)
                {
                    children = new FieldTreeItem
                    {
                        DisplayName = path[0],
                        Children = new List<FieldTreeItem>()
                    };
                    fields.Add(children);
                }

                foreach (var level in path.Skip(1))
                {
                    var node = children.Children.Where(x => x.DisplayName == level).FirstOrDefault();

                    if (node == null)
                    {
                        node = new FieldTreeItem
                        {
                            DisplayName = level,
                            Children = new List<FieldTreeItem>()
                        };

                        children.Children.Add(node);
                    }

                    children = node;
                }

                var categoryFields = reply.GetFieldsInCategory(categoryReader.ID);
                var newFields = new List<FieldTreeItem>();
                foreach (var index in categoryFields)
                {
                    newFields.Add(new FieldTreeItem
                    {
                        Id = reply.Fields.GetName(index),
                        DisplayName = reply.Fields.GetDescription(index),
                        ForexConvertible = reply.Fields.GetIsForexConvertible(index),
                        UnitConvertible = reply.Fields.GetIsUnitConvertible(index)
                    });
                }

                if (newFields.Count > 0)
                {
                    newFields.Sort((a, b) => string.Compare(a.Id, b.Id, true));
                    children.Children.AddRange(newFields);
                }
            }

            if (fields.Any())
            {
                AddToCache(FieldType.FixedIncome, fields);
            }
        }

        /// <summary>
        /// onlyDefinitions is true, so only the FixedIncome definition map is replaced by this
        /// reply.
        /// </summary>
        private void OnFIFieldList(FIParams.FIFieldListSvc svc)
        {
            ParseFIFieldList(svc.RpView, FieldType.FixedIncome, true);
        }

        /// <summary>
        /// Bond-curve categories form a single level, with the whole name used as one group and no
        /// split on '|'. Categories named "" or "_" get no group, and their fields go straight to
        /// the top level. Categories "Govt" and "_" give a "Govt" group plus the "_" fields as
        /// top-level items.
        /// </summary>
        private void OnBCFieldTree(DORLABEX.Base.BondCurves.BCFieldTreeSvc svc)
        {
            var reply = svc.RpView;

            var fields = new List<FieldTreeItem>();
            var categoryReader = reply.Categories.GetReader();
            while (categoryReader.MoveNext())
            {
                var name = categoryReader.Current.Name;

                // The unsplit name is the lookup key, so "A|B" is one group with that literal
                // display name.
                var path = name;
                var children = fields.Where(x => x.DisplayName == path).FirstOrDefault();

                // Skipping the group for empty or "_" names leaves children null, which sends this
                // category's fields to the top-level branch below.
                if (children == null && !string.IsNullOrEmpty(path) && path != "_")
                {
                    children = new FieldTreeItem
                    {
                        DisplayName = path,
                        Children = new List<FieldTreeItem>()
                    };
                    fields.Add(children);
                }

                var categoryFields = reply.GetFieldsInCategory(categoryReader.ID);
                var newFields = new List<FieldTreeItem>();
                foreach (var index in categoryFields)
                {
                    newFields.Add(new FieldTreeItem
                    {
                        Id = reply.Fields.GetName(index),
                        DisplayName = reply.Fields.GetDescription(index),
                        Name = reply.Fields.GetDescription(index),
                        ForexConvertible = reply.Fields.GetIsForexConvertible(index),
                        UnitConvertible = reply.Fields.GetIsUnitConvertible(index)
                    });
                }

                if (newFields.Count > 0)
                {
                    newFields.Sort((a, b) => string.Compare(a.Id, b.Id, true));
                    // With a group present, the sorted fields go under it; otherwise they are
                    // appended to the top level after any entries already there.
                    if (children != null)
                    {
                        children.Children.AddRange(newFields);
                    }
                    else
                    {
                        fields.AddRange(newFields);
                    }
                }
            }

            if (fields.Any())
            {
                AddToCache(FieldType.BondCurves, fields);
            }
        }
    }
}
