/*
 * Runs a symbol lookup for one request and turns the reply into pipe-separated filter and result
 * lines, merging the main lookup with records from the ZE library and the CQ data source.
 * Construction first makes sure the static facet list and a shared empty initial query have
 * completed, because that initial reply builds the static filter catalogs (external, CQ, ZE and
 * internal) against which request filter keys are mapped. The request's own query is then
 * submitted, while a CQ search named by D keys runs on a background thread. Completion waits for
 * both, rebuilds the per-request filter tree against the catalogs and raises EvCompleted, after
 * which the Add*Lines methods and properties read the stored replies. Reply filter building runs
 * under ourLocker.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using com.dallezo.jmafkit.marketcenter.liberator;
using com.dallezo.jmafkit.marketcenter.liberator.objects;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.ProxyKitSupport;
using DalleZo.Utility;
using ValraTix;

namespace DalleZo.Avalanche.SymbolSearch
{
    /// <summary>
    /// Each instance serves one request: the constructor takes the query text, a pipe-separated
    /// list of filter keys, a start row and a row count, and starts work at once. Callers subscribe
    /// to EvCompleted and then check IsError or IsReady before calling the Add*Lines methods.
    /// myFilters stays null until completion, so AddFilterLines depends on that order.
    /// </summary>
    public class BasicSymbolLookupHandler : IDisposable
    {
        /// <summary>
        /// Read only by GenerateInternalFilters, so a change affects the X.0 and X.1 entries only
        /// when the internal catalog is next rebuilt. That happens only when the initial reply
        /// arrives while the external catalog is empty.
        /// </summary>
        public static bool IncludeExtData = true;
        private string myInputQuery;
        private string myInputFilter;
        private int myStart;
        private int myRows;
        private SymbolLookupQuery myQuery;
        /// <summary>
        /// Shared by all instances. While one of these is in flight, later handlers subscribe to it
        /// instead of submitting their own, and a failed one is set back to null so that the next
        /// handler retries.
        /// </summary>
        private static SymbolLookupQuery ourInitialFacetsQuery = null;
        private static SymbolLookupQuery ourInitialQuery = null;
        /// <summary>
        /// Catalog maps from filter key to item, paired with the lists below that hold the same
        /// items in display order; each list and map pair is cleared and refilled together by its
        /// Generate method.
        /// </summary>
        private static Dictionary<string, FilterItemInfo> ourExternalFiltersMap = new Dictionary<string, FilterItemInfo>(StringEqComparer.Instance);
        private static Dictionary<string, FilterItemInfo> ourZEFiltersMap = new Dictionary<string, FilterItemInfo>(StringEqComparer.Instance);
        private static Dictionary<string, FilterItemInfo> ourCQFiltersMap = new Dictionary<string, FilterItemInfo>(StringEqComparer.Instance);
        private static Dictionary<string, FilterItemInfo> ourInternalFiltersMap = new Dictionary<string, FilterItemInfo>(StringEqComparer.Instance);
        private static List<FilterItemInfo> ourExternalFilters = new List<FilterItemInfo>();
        private static List<FilterItemInfo> ourZEFilters = new List<FilterItemInfo>();
        private static List<FilterItemInfo> ourInternalFilters = new List<FilterItemInfo>();
        private static List<FilterItemInfo> ourCQFilters = new List<FilterItemInfo>();
        private ValraTix.SymbolLookupResponse myZEResponse;
        /// <summary>
        /// Records whether the ZE kit was present the last time AddInitialFilterLines rebuilt the
        /// ZE catalog; a change either way triggers a rebuild.
        /// </summary>
        private static bool ourHadZE = false;
        private bool myIsCompleted;
        /// <summary>
        /// A filter key with this prefix before a path asks for exact path matching instead of the
        /// plain path filter.
        /// </summary>
        private readonly string EXACT_PREFIX = "exact:";
        private List<FilterItemInfo> myFilters;
        private SymbolLookupResponse myCQResponse;
        /// <summary>
        /// These flags join the main lookup and the background CQ search. myUsingCQQuery marks that
        /// a search was started, the thread sets myCQQueryDone, and myLookupDone records that the
        /// main lookup has reported back. Whichever side finishes second completes the request.
        /// </summary>
        private bool myUsingCQQuery = false;
        private bool myCQQueryDone = false;
        private bool myLookupDone = false;
        private Thread myCQQueryThread = null;
        /// <summary>
        /// Guards GenerateFilterItemInfosFromReply and GenerateReplyFilter, which read and extend
        /// the static external catalog.
        /// </summary>
        private static object ourLocker = new object();

        /// <summary>
        /// Equality ignores case; a null key hashes to 0.
        /// </summary>
        private class StringEqComparer : IEqualityComparer<string>
        {
            public static StringEqComparer Instance
            {
                get { return _instance; }
            }
            private StringEqComparer() { }
            private static readonly StringEqComparer _instance = new StringEqComparer();
            public bool Equals(string x, string y)
            {
                return string.Equals(x, y, StringComparison.InvariantCultureIgnoreCase);
            }
            public int GetHashCode(string obj)
            {
                if (obj == null)
                {
                    return 0;
                }
                return obj.GetHashCode();
            }
        }

        /// <summary>
        /// The steps run in a fixed order, and each early return hands the rest to a callback.
        /// Missing facets go through ourInitialFacetsQuery_LookupComplete, which moves on to the
        /// shared initial query. That query's callback then repeats the tail of this constructor.
        /// </summary>
        public BasicSymbolLookupHandler(string query, string filter, int start, int rows)
        {
            this.myInputQuery = query;
            this.myInputFilter = filter;
            this.myStart = start;
            this.myRows = rows;
            this.myIsCompleted = false;
            // When the service is up and has flagged the symbol lookup as stale, the flag is
            // cleared and the CQ source drops its stored result before any search in this request
            // uses it.
            if (LiberatorService.Instance.Initialized)
            {
                if (LiberatorService.Enabled)
                {
                    if (LiberatorService.InvalidateSymbolLookup)
                    {
                        LiberatorService.InvalidateSymbolLookup = false;
                        CloudQuantSymbolLookupSource.Instance.ClearSourceResult();
                    }
                }
            }
            // Facets name the filterable fields, and GenerateFilterFromFilterKeys needs them to
            // build query parameters, so nothing else runs until the shared facets query has
            // completed.
            if (SymbolLookupQuery.Facets == null)
            {
                if (ourInitialFacetsQuery == null)
                {
                    ourInitialFacetsQuery = new SymbolLookupQuery(true);
                    ourInitialFacetsQuery.LookupComplete += (ourInitialFacetsQuery_LookupComplete);
                    ourInitialFacetsQuery.Submit();
                }
                else
                {
                    ourInitialFacetsQuery.LookupComplete += (ourInitialFacetsQuery_LookupComplete);
                }
                return;
            }
            // An empty external catalog means the shared initial reply has not been processed yet.
            // Joining that query defers this request until the catalogs exist.
            if (ourExternalFilters.Count == 0)
            {
                startOrJoinInitialQuery();
                return;
            }
            // Started before the main query is built so that the CQ search runs alongside it. It
            // also sets myUsingCQQuery, which the checks below read.
            postCQQueryIfNeeded();
            // An empty query and filter with zero rows asks for the initial filter list. The
            // shared initial reply is reused instead of running a new lookup, and its completion
            // builds filters without hit counts.
            if (this.myInputQuery == "" && this.myInputFilter == "" && this.myRows == 0)
            {
                this.myQuery = ourInitialQuery;
                MessageQueuePoster.Post(new VoidFunction(myInitialQuery_LookupComplete));
                return;
            }
            // A filter made only of D keys yields an empty string, and an empty filter yields
            // null. Either way, with a CQ search running there is nothing for the main lookup to
            // do, so myQuery stays null and only the CQ result is reported. Without a CQ search, a
            // query is submitted even when the filter is empty.
            string queryFilter = GenerateFilterFromFilterKeys(this.myInputFilter);
            if (String.IsNullOrWhiteSpace(queryFilter) && myUsingCQQuery)
            {
                MessageQueuePoster.Post(new VoidFunction(myQuery_LookupComplete));
                return;
            }
            this.myQuery = new SymbolLookupQuery(this.myInputQuery, queryFilter,
                myStart, myRows, false);
            myQuery.LookupComplete += (myQuery_LookupComplete);
            myQuery.Submit();
        }

        private void ourInitialFacetsQuery_LookupComplete()
        {
            // A failed start-up has already cleared the shared query, so this handler reports the
            // error too.
            if (ourInitialFacetsQuery == null)
            {
                MessageQueuePoster.Post(new VoidFunction(myQuery_LookupComplete));
                return;
            }
            // Each waiting handler subscribed separately, so each one removes only itself and then
            // continues on its own.
            ourInitialFacetsQuery.LookupComplete -= (ourInitialFacetsQuery_LookupComplete);
            // Facets still missing after the query means it failed. The shared query is cleared so
            // the next handler starts a new one, and this request completes with myQuery null,
            // which IsError reports through the missing facets.
            if (SymbolLookupQuery.Facets == null)
            {
                ourInitialFacetsQuery = null;
                MessageQueuePoster.Post(new VoidFunction(myQuery_LookupComplete));
                return;
            }
            startOrJoinInitialQuery();
        }

        /// <summary>
        /// Submits the shared empty, zero-row initial query, or subscribes to the one already in
        /// flight. Its reply carries the facet groups from which the static catalogs are built.
        /// </summary>
        private void startOrJoinInitialQuery()
        {
            if (ourInitialQuery == null)
            {
                ourInitialQuery = new SymbolLookupQuery("", "", 0, 0, true);
                ourInitialQuery.LookupComplete += (ourInitialQuery_LookupComplete);
                ourInitialQuery.Submit();
            }
            else
            {
                ourInitialQuery.LookupComplete += (ourInitialQuery_LookupComplete);
            }
        }

        private void ourInitialQuery_LookupComplete()
        {
            // Another handler may have cleared the shared query on failure during this same
            // completion; in that case this one stops here.
            if (ourInitialQuery == null)
                return;
            ourInitialQuery.LookupComplete -= (ourInitialQuery_LookupComplete);
            // No groups means the initial lookup failed. This handler keeps the failed query as
            // myQuery so that IsError and ErrorDesc can report it, and the shared reference is
            // cleared so a later request submits a fresh one.
            if (ourInitialQuery.Groups == null)
            {
                this.myQuery = ourInitialQuery;
                ourInitialQuery = null;
                MessageQueuePoster.Post(new VoidFunction(myQuery_LookupComplete));
                return;
            }
            // Only the first handler to get here builds the catalogs; the rest find the external
            // list already filled. The external catalog comes from the reply, while the CQ, ZE and
            // internal catalogs come from current enablements and sources.
            if (ourExternalFilters.Count == 0)
            {
                GenerateExternalFilters(ourInitialQuery);
                GenerateCQFilters();
                GenerateZEFilters();
                GenerateInternalFilters(ourInitialQuery);
            }
            // From here the steps match the tail of the constructor, now that facets and catalogs
            // are available.
            postCQQueryIfNeeded();
            if (this.myInputQuery == "" && this.myInputFilter == "" && this.myRows == 0)
            {
                this.myQuery = ourInitialQuery;
                MessageQueuePoster.Post(new VoidFunction(myInitialQuery_LookupComplete));
                return;
            }
            string filter = GenerateFilterFromFilterKeys(this.myInputFilter);
            if (String.IsNullOrWhiteSpace(filter) && myUsingCQQuery)
            {
                MessageQueuePoster.Post(new VoidFunction(myQuery_LookupComplete));
                return;
            }
            this.myQuery = new SymbolLookupQuery(this.myInputQuery, filter,
                myStart, myRows, false);
            myQuery.LookupComplete += (myQuery_LookupComplete);
            myQuery.Submit();
        }

        /// <summary>
        /// Flattens a group into the codes of every entitled exchange beneath it, depth first, with
        /// subgroups before the group's own exchanges. Repeated codes are kept.
        /// </summary>
        private List<string> ExchangeCodesForExchangeGroup(SLExchangeManager.SLExchangeGroup grp)
        {
            List<string> lst = new List<string>();
            foreach (SLExchangeManager.SLExchangeGroup subgrp in grp.EntitledExchangeGroups)
            {
                lst.AddRange(ExchangeCodesForExchangeGroup(subgrp));
            }
            foreach (SLExchangeManager.SLExchange exch in grp.EntitledExchanges)
            {
                lst.AddRange(exch.EntitledCodes);
            }
            return lst;
        }

        private List<string> ExchangeCodesForExchange(SLExchangeManager.SLExchange xchg)
        {
            return new List<string>(xchg.EntitledCodes);
        }

        /// <summary>
        /// Turns pipe-separated client filter keys into query-string parameters for the main
        /// lookup. F keys of the form F.&lt;facet&gt;.&lt;n&gt; are looked up in the external
        /// catalog and grouped by the part before the second dot. Keys starting with / or exact:/
        /// collect into two path groups, and any other key (D, Z, X and the like) is ignored here.
        /// With no non-empty keys the result is null; keys that add nothing give an empty string.
        /// </summary>
        private string GenerateFilterFromFilterKeys(string sfilter)
        {
            Dictionary<string, List<FilterItemInfo>> filterDict = new Dictionary<string, List<FilterItemInfo>>();
            string[] filters = sfilter.Split(new char[] {'|'}, StringSplitOptions.RemoveEmptyEntries);
            if (!filters.Select(x => x.ToUpperInvariant().StartsWith("F.")).Any()
                && Array.IndexOf(filters, "F") < 0
                && Array.IndexOf(filters, "/") < 0)
            {
                return null;
            }
            foreach (string filt in filters)
            {
                // Keys missing from the catalog add nothing, and so do headers such as F.EX, which
                // have no second dot. For F.EX.0.2 the group key is F.EX.
                if (filt.StartsWith("F.")
                    && ourExternalFiltersMap.ContainsKey(filt))
                {
                    if (filt.IndexOf('.', 2) >= 0)
                    {
                        string key = filt.Substring(0, filt.IndexOf('.', 2));
                        if (!filterDict.ContainsKey(key))
                        {
                            filterDict[key] = new List<FilterItemInfo>();
                        }
                        filterDict[key].Add(ourExternalFiltersMap[filt]);
                    }
                }
                else if (filt.StartsWith("/"))
                {
                    if (!filterDict.ContainsKey("PTHS"))
                    {
                        filterDict["PTHS"] = new List<FilterItemInfo>();
                    }
                    filterDict["PTHS"].Add(new FilterItemInfo(null, filt, "Path Filter", null, "", "", false));
                }
                else if (filt.StartsWith(EXACT_PREFIX + "/"))
                {
                    if (!filterDict.ContainsKey("EXPTHS"))
                    {
                        filterDict["EXPTHS"] = new List<FilterItemInfo>();
                    }
                    filterDict["EXPTHS"].Add(new FilterItemInfo(null, filt.Substring(EXACT_PREFIX.Length), "Path Filter", null, "", "", false));
                }
            }
            string retval = "";
            // Each group becomes one &filter.<name>=<values> parameter, with the values
            // comma-joined and escaped, so a comma arrives as %2C.
            foreach (KeyValuePair<string, List<FilterItemInfo>> subfilter in filterDict)
            {
                // Exchange items carry an SLExchangeGroup or SLExchange tag. A group contributes
                // the codes of all entitled exchanges below it, so picking one group filters on
                // many exchange codes.
                if ("F.Ex".Equals(subfilter.Key, StringComparison.InvariantCultureIgnoreCase))
                {
                    List<string> lst = new List<string>();
                    foreach (FilterItemInfo fi in subfilter.Value)
                    {
                        if (fi.Tag != null)
                        {
                            if (fi.Tag is SLExchangeManager.SLExchangeGroup)
                            {
                                lst.AddRange(ExchangeCodesForExchangeGroup(fi.Tag as SLExchangeManager.SLExchangeGroup));
                            }
                            else if (fi.Tag is SLExchangeManager.SLExchange)
                            {
                                lst.AddRange(ExchangeCodesForExchange(fi.Tag as SLExchangeManager.SLExchange));
                            }
                        }
                    }
                    if (lst.Count > 0)
                    {
                        retval += "&filter.exchange=" + Uri.EscapeDataString(String.Join(",", lst));
                    }
                }
                else if (subfilter.Key == "PTHS")
                {
                    retval += "&filter.path=" + Uri.EscapeDataString(String.Join(",", subfilter.Value.Select(x => x.Key).ToArray()));
                }
                else if (subfilter.Key == "EXPTHS")
                {
                    retval += "&filter.path.exact=" + Uri.EscapeDataString(String.Join(",", subfilter.Value.Select(x => x.Key).ToArray()));
                } 
                else
                {
                    // Other facet items carry their subgroup value as a string tag. The parameter
                    // name is the first facet whose name starts with the key's text after F.; so
                    // F.TYP with tags STK and ETF yields &filter.type=STK%2CETF when the facet
                    // list holds type.
                    List<string> lst = new List<string>();
                    foreach (FilterItemInfo fi in subfilter.Value)
                    {
                        if (fi.Tag != null && fi.Tag is string)
                        {
                            lst.Add(fi.Tag as string);
                        }
                    }
                    if (lst.Count > 0)
                    {
                        retval += "&filter.";
                        foreach (string facet in SymbolLookupQuery.Facets)
                        {
                            if (facet.ToLowerInvariant().StartsWith(subfilter.Key.Substring(2).ToLowerInvariant()))
                            {
                                retval += facet + "=" + Uri.EscapeDataString(String.Join(",", lst));
                                break;
                            }
                        }
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Builds a depth-first flat list for one exchange group: the group's own item first, then
        /// each subgroup's subtree, then its exchanges. Children share one running index, so a
        /// group keyed F.EX.1 with two subgroups and one exchange gives them F.EX.1.0, F.EX.1.1 and
        /// F.EX.1.2. Exchanges without a path become single items; those with a path expand into
        /// their taxonomy.
        /// </summary>
        private List<FilterItemInfo> GenerateFilterItemInfosForExchange(FilterItemInfo parent, SLExchangeManager.SLExchangeGroup group, string key, int level, bool includeHits, Dictionary<string,string> hitsByPath)
        {
            List<FilterItemInfo> lst = new List<FilterItemInfo>();
            FilterItemInfo item = new FilterItemInfo(parent, key, group.Name, group, includeHits ? group.ResCount.ToString() : "", "", false);
            lst.Add(item);
            int index = 0;
            foreach (SLExchangeManager.SLExchangeGroup subgrp in group.ExchangeGroups)
            {
                lst.AddRange(GenerateFilterItemInfosForExchange(item, subgrp, key + "." + (index++).ToString(),
                    level + 1, includeHits, hitsByPath));
            }
            foreach (SLExchangeManager.SLExchange exch in group.Exchanges)
            {
                if (String.IsNullOrEmpty(exch.Path))
                {
                    lst.Add(new FilterItemInfo(item, key + "." + (index++).ToString(), exch.Name, exch, includeHits ? exch.ResCount.ToString() : "", "", false));
                }
                else
                {
                    lst.AddRange(GenerateFilterItemInfosForPath(item, key + "." + (index++).ToString(), exch,
                        level + 1, includeHits, hitsByPath));
                }
            }
            return lst;
        }

        /// <summary>
        /// An exchange with a path is shown as the root of that path's taxonomy, which is created
        /// on first use. Its hit count comes from the Path facet counts keyed by the exchange path,
        /// and is blank when absent or when hits are off.
        /// </summary>
        private List<FilterItemInfo> GenerateFilterItemInfosForPath(FilterItemInfo parent, string key,
            SLExchangeManager.SLExchange exch, int level, bool includeHits, Dictionary<string, string> hitsByPath)
        {
            List<FilterItemInfo> lst = new List<FilterItemInfo>();
            Taxonomy txmy = TaxonomyManager.Instance.GetTaxonomy(exch.Path);
            if (txmy == null)
            {
                txmy = TaxonomyManager.Instance.CreateTaxonomy(exch.Path, exch.Name);
            }
            FilterItemInfo item = new FilterItemInfo(parent, key, exch.Name, txmy.RootItem,
                includeHits ? hitsByPath.ContainsKey(exch.Path) ? hitsByPath[exch.Path] : "" : "", exch.Path, exch.HasChildren);
            lst.Add(item);
            int index = 0;
            foreach (TaxonomyItem titem in txmy.RootItem.Children)
            {
                lst.AddRange(GenerateFilterItemInfosForTaxonomy(item, key + "." + (index++).ToString(),
                    titem, level + 1, includeHits, hitsByPath));
            }
            return lst;
        }

        /// <summary>
        /// Walks the taxonomy recursively, with hits keyed by item ID. An item whose children
        /// haven't been downloaded still reports children, so the client can offer to expand it.
        /// </summary>
        private List<FilterItemInfo> GenerateFilterItemInfosForTaxonomy(FilterItemInfo parent, string key,
            TaxonomyItem titem, int level, bool includeHits, Dictionary<string, string> hitsByPath)
        {
            List<FilterItemInfo> lst = new List<FilterItemInfo>();
            FilterItemInfo item = new FilterItemInfo(parent, key, titem.Name, titem,
                includeHits ? hitsByPath.ContainsKey(titem.ID) ? hitsByPath[titem.ID] : "" : "", titem.ID, 
                titem.HasChildren || titem.HasChildrenIndicator == TaxonomyItem.TaxonomyChildrenIndicator.ChildrenNotDownloaded);
            lst.Add(item);
            int index = 0;
            foreach (TaxonomyItem kid in titem.Children)
            {
                lst.AddRange(GenerateFilterItemInfosForTaxonomy(item, key + "." + (index++).ToString(),
                    kid, level + 1, includeHits, hitsByPath));
            }
            return lst;
        }

        /// <summary>
        /// Converts a reply's facet groups into item lists, one slot per known group name. Callers
        /// flatten the slots and skip the null ones left for groups the reply lacks. Hits are
        /// filled only when includeHits is set, and returnPredefinedExchanges is passed on to the
        /// exchange manager when it builds the exchange groups.
        /// </summary>
        private List<FilterItemInfo>[] GenerateFilterItemInfosFromReply(SymbolLookupQuery query, bool includeHits = true, 
            bool returnPredefinedExchanges = false)
        {
            if (query == null || query.Groups == null)
            {
                return new List<FilterItemInfo>[0];
            }
            lock (ourLocker)
            {
                List<string> slgrpNames = new List<String>();
                // Group names are matched exactly against this list, so each facet is recased with
                // a leading capital, for example TYPE to Type. Exchange is listed explicitly, and
                // path is excluded because path counts are attached to exchanges instead.
                slgrpNames.Add("feedroot");
                slgrpNames.Add("Exchange");
                foreach (string facet in SymbolLookupQuery.Facets)
                {
                    if (facet.ToLowerInvariant() != "exchange" && facet.ToLowerInvariant() != "path")
                    {
                        slgrpNames.Add(facet[0].ToString().ToUpperInvariant() + facet.Substring(1).ToLowerInvariant());
                    }
                }
                String[] slgrps = slgrpNames.ToArray();
                // Slot 0 starts with the F top item; every other slot index is the group's
                // position in the name list.
                List<FilterItemInfo>[] newInfos = new List<FilterItemInfo>[1 + slgrps.Length];
                FilterItemInfo topItem = new FilterItemInfo(null, "F", "Feed", null, "", "", false);
                newInfos[0] = new List<FilterItemInfo>();
                newInfos[0].Add(topItem);
                List<string> lstUsedKeys = new List<string>();
                Dictionary<string, string> mapPathToHits = new Dictionary<string, string>();
                // Path subgroups and Hits are parallel arrays. The resulting map gives per-path
                // counts to the exchanges and taxonomy items that have a path.
                SLGroup pathSLGrp = query.Groups.FirstOrDefault(x => x.Name == "Path");
                if (pathSLGrp != null)
                {
                    for (int i = 0; i < pathSLGrp.Subgroups.Length; i++)
                    {
                        mapPathToHits.Add(pathSLGrp.Subgroups[i], pathSLGrp.Hits[i]);
                    }
                }
                foreach (SLGroup slgrp in query.Groups)
                {
                    int index;
                    if ((index = Array.IndexOf(slgrps, slgrp.Name)) >= 0)
                    {
                        List<FilterItemInfo> lstInfo = new List<FilterItemInfo>();
                        newInfos[index] = lstInfo;
                        if (slgrp.Name == "Exchange")
                        {
                            SLExchangeManager.SLExchangeGroup[] groups =
                                SLExchangeManager.Instance.GetExchangeGroups(slgrp.Subgroups, slgrp.Hits, mapPathToHits, returnPredefinedExchanges);
                            // Exchange items live under the fixed key F.EX. The header's total
                            // comes from the exchange manager's count of the raw hits.
                            string key = "F.Ex".ToUpperInvariant();
                            lstUsedKeys.Add(key);
                            int level = 0;
                            int totalExchangeHits = 0;
                            FilterItemInfo exGroup = new FilterItemInfo(topItem, key,
                                FilterItemInfo.DisplayNameForFacet(slgrp.Name), null, "", "", false);
                            lstInfo.Add(exGroup);
                            int index2 = 0;
                            foreach (SLExchangeManager.SLExchangeGroup grp in groups)
                            {
                                lstInfo.AddRange(GenerateFilterItemInfosForExchange(exGroup, grp, key + "." + (index2++).ToString(), 
                                    level + 1, includeHits, mapPathToHits));
                                if (includeHits)
                                {
                                    totalExchangeHits += grp.ResCount;
                                }
                            }
                            if (includeHits)
                            {
                                exGroup.Hits = SLExchangeManager.Instance.CalculateExchangesHitCount(slgrp.Hits).ToString();
                            }
                        }
                        else
                        {
                            // Other facets get a short key from their name, such as F.TYP, made
                            // unique against keys already used in this reply. Each subgroup
                            // becomes a child keyed by its array index and tagged with its value,
                            // which GenerateFilterFromFilterKeys later sends to the lookup.
                            String key = (GetUnusedKey(slgrp.Name, lstUsedKeys)).ToUpperInvariant();
                            lstUsedKeys.Add(key);
                            FilterItemInfo item = new FilterItemInfo(topItem, key,
                                FilterItemInfo.DisplayNameForFacet(slgrp.Name), null, "", "", false);
                            lstInfo.Add(item);
                            int totalHits = 0;
                            for (int i = 0; i < slgrp.Subgroups.Length; i++)
                            {
                                lstInfo.Add(new FilterItemInfo(item, key + "." + i.ToString(), 
                                    slgrp.Subgroups[i], slgrp.Subgroups[i], includeHits ? slgrp.Hits[i] : "", "", false));
                                // Blank hit strings count as zero in the header total, so hits of
                                // 12, blank and 3 give 15; a non-numeric string makes int.Parse
                                // throw.
                                if (includeHits && slgrp.Hits[i] != "")
                                {
                                    totalHits += int.Parse(slgrp.Hits[i]);
                                }
                            }
                            if (includeHits)
                            {
                                item.Hits = totalHits.ToString();
                            }
                        }
                    }
                }
                if (includeHits)
                {
                    topItem.Hits = query.TotalFound.ToString();
                }
                return newInfos;
            }
        }

        /// <summary>
        /// Starts from the first three letters and lengthens the prefix while a case-insensitive
        /// clash remains, up to one letter short of the full name, then appends underscores. With
        /// F.TYP already taken, a second Type group gets F.Typ_. A name shorter than three letters
        /// makes Substring throw.
        /// </summary>
        private string GetUnusedKey(string slgrpName, List<string> lstUsedKeys)
        {
            int len = 3;
            string key = "F." + slgrpName.Substring(0, len);
            while (lstUsedKeys.Contains(key, System.StringComparer.OrdinalIgnoreCase))
            {
                if (len < slgrpName.Length - 1)
                {
                    key = "F." + slgrpName.Substring(0, ++len);
                }
                else
                {
                    key += "_";
                }
            }
            return key;
        }

        /// <summary>
        /// The external catalog is built without hit counts and with predefined exchanges included,
        /// so its shape doesn't depend on what one reply matched. A key repeated across slots keeps
        /// the last item in the map, while the list keeps all of them.
        /// </summary>
        private void GenerateExternalFilters(SymbolLookupQuery query)
        {
            if (query.Groups == null)
            {
                return;
            }
            ourExternalFilters.Clear();
            ourExternalFiltersMap.Clear();
            List<FilterItemInfo>[] lstInfoLists = GenerateFilterItemInfosFromReply(query, false, true);
            foreach (List<FilterItemInfo> lst in lstInfoLists)
            {
                if (lst == null)
                    continue;
                foreach (FilterItemInfo item in lst)
                {
                    ourExternalFiltersMap[item.Key] = item;
                }
                ourExternalFilters.AddRange(lst);
            }
        }

        /// <summary>
        /// The ZE catalog is a Z root followed by Z.0, Z.1 and so on, in the order the lookup
        /// source lists its categories. It is left empty when ZE connections aren't allowed or the
        /// kit is absent.
        /// </summary>
        private void GenerateZEFilters()
        {
            ourZEFilters.Clear();
            ourZEFiltersMap.Clear();
            if (EnablementsHandler.Instance.AllowZEConnection && JalriVia != null)
            {
                FilterItemInfo zeItem = new FilterItemInfo(null, "Z", "ZE Library", null, "", "", false);
                ourZEFilters.Add(zeItem);
                ourZEFiltersMap["Z"] = ourZEFilters[0];
                List<string> lstCategories = JalriVia.RalraVel.GetLookupSource().GetCategories();
                int index = 0;
                foreach (String str in lstCategories)
                {
                    ourZEFilters.Add(new FilterItemInfo(zeItem, "Z." + index.ToString(), str, null, "", "", false));
                    ourZEFiltersMap["Z." + index.ToString()] = ourZEFilters[ourZEFilters.Count - 1];
                    ++index;
                }
            }
        }

        /// <summary>
        /// The CQ catalog is a D root followed by one D.n item per dataset, sorted by title
        /// ignoring case; DisplayName holds the title and the tag holds the dataset name. Because
        /// numbering follows the sorted order, adding or removing a dataset shifts the keys of
        /// those after it.
        /// </summary>
        private void GenerateCQFilters()
        {
            ourCQFilters.Clear();
            ourCQFiltersMap.Clear();
            if (EnablementsHandler.Instance.AllowConnectPlus && LiberatorService.Instance.Initialized)
            {
                FilterItemInfo cqItem = new FilterItemInfo(null, "D", "Data Integration", null, "", "", false);
                ourCQFilters.Add(cqItem);
                ourCQFiltersMap["D"] = ourCQFilters[0];
                var lstCategories = LiberatorService.Instance.GetDatasetNames().Select(x => LiberatorService.Instance.GetCQDataSetByName(x)).OrderBy(x => x.Title, System.StringComparer.OrdinalIgnoreCase).Select(x => (x.Title, x.Name)).ToList();
                int index = 0;
                foreach (var str in lstCategories)
                {
                    ourCQFilters.Add(new FilterItemInfo(cqItem, "D." + index.ToString(), str.Item1, str.Item2, "", "", false));
                    ourCQFiltersMap["D." + index.ToString()] = ourCQFilters[ourCQFilters.Count - 1];
                    ++index;
                }
            }
        }

        /// <summary>
        /// The internal catalog holds flat root items with no children: D when the service is
        /// available, and X.0 and X.1 when IncludeExtData is set.
        /// </summary>
        private void GenerateInternalFilters(SymbolLookupQuery query)
        {
            ourInternalFilters.Clear();
            ourInternalFiltersMap.Clear();
            if (EnablementsHandler.Instance.AllowConnectPlus && LiberatorService.Instance.Initialized)
            {
                ourInternalFilters.Add(new FilterItemInfo(null, "D", "Data Integration", null, "", "", false));
                ourInternalFiltersMap["D"] = ourInternalFilters[ourInternalFilters.Count - 1];
            }
            if (IncludeExtData)
            {
                ourInternalFilters.Add(new FilterItemInfo(null, "X.0", "External Data", null, "", "", false));
                ourInternalFiltersMap["X.0"] = ourInternalFilters[ourInternalFilters.Count - 1];
                ourInternalFilters.Add(new FilterItemInfo(null, "X.1", "Expression Shortcuts", null, "", "", false));
                ourInternalFiltersMap["X.1"] = ourInternalFilters[ourInternalFilters.Count - 1];
            }
        }

        /// <summary>
        /// Detaches and aborts the main query and clears myIsCompleted, so IsReady and IsError both
        /// read false afterwards.
        /// </summary>
        public void Dispose()
        {
            this.myIsCompleted = false;
            if (this.myQuery != null)
            {
                this.myQuery.LookupComplete -= (myQuery_LookupComplete);
                this.myQuery.Abort();
                this.myQuery = null;
            }
        }

        /// <summary>
        /// False until a main query exists. It stays false for a CQ-only request, where the main
        /// lookup is skipped.
        /// </summary>
        public bool IsInitialized
        {
            get { return this.myQuery != null; }
        }

        public bool IsCompleted
        {
            get { return this.myIsCompleted; }
        }

        /// <summary>
        /// After completion, a request with no main query counts as ready, and so does one whose
        /// query returned results.
        /// </summary>
        public bool IsReady
        {
            get
            {
                if (!IsCompleted)
                {
                    return false;
                }
                return this.myQuery == null || this.myQuery.Results != null;
            }
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so this reports an error when a main query exists
        /// without results, or when facets never loaded.
        /// </summary>
        public bool IsError
        {
            get
            {
                if (!this.IsCompleted)
                {
                    return false;
                }
                return this.myQuery != null && this.myQuery.Results == null || SymbolLookupQuery.Facets == null;
            }
        }

        /// <summary>
        /// Falls back to the text Error when there is no query or the query gave no description, as
        /// after a facets failure.
        /// </summary>
        public string ErrorDesc
        {
            get
            {
                if (this.myQuery != null && this.myQuery.ErrorDesc != null)
                {
                    return this.myQuery.ErrorDesc;
                }
                return "Error";
            }
        }

        /// <summary>
        /// Raised once the reply filters are built, from whichever completion callback finishes the
        /// request.
        /// </summary>
        public delegate void EvHandler(BasicSymbolLookupHandler src);
        public event EvHandler EvCompleted;

        /// <summary>
        /// Compares the requested window with the combined total: a start of 100 and a count of 50
        /// against a total of 140 gives 150 &gt;= 140, so the end is reached.
        /// </summary>
        public bool IsEndOfData
        {
            get
            {
                return RqStart + RqCount >= TotalCount;
            }
        }

        /// <summary>
        /// Main lookup groups come first. Each CQ grouping value then becomes a group with the
        /// value's name, no subgroups and its count as the single hit string.
        /// </summary>
        public SLGroup[] Groups
        {
            get
            {
                List<SLGroup> lst = new List<SLGroup>();
                if (myQuery?.Groups != null)
                {
                    lst.AddRange(this.myQuery.Groups);
                }
                if (this.myCQResponse?.GroupingValues != null)
                {
                    foreach (KeyValuePair<string, int> grpvalue in this.myCQResponse.GroupingValues)
                    {
                        lst.Add(new SLGroup(grpvalue.Key, null, new string []{ grpvalue.Value.ToString() }));
                    }
                }
                return lst.ToArray();
            }
        }
        /// <summary>
        /// Combines main lookup rows with CQ records. ZE records appear only in AddResultLines, not
        /// here.
        /// </summary>
        public SLResult[] Results
        {
            get
            {
                List<SLResult> lst = new List<SLResult>();
                if (myQuery?.Results != null)
                {
                    lst.AddRange(this.myQuery.Results);
                }
                if (this.myCQResponse?.Records != null)
                {
                    foreach (SymbolLookupRecord rec in this.myCQResponse.Records)
                    {
                        lst.Add(new SLResult(rec.Symbol, rec.Type, rec.Exchange, rec.Name));
                    }
                }
                return lst.ToArray();
            }
        }

        public IEnumerable<FilterItemInfo> Filters
        {
            get { return myFilters; }
        }

        public int RqStart
        {
            get
            {
                return this.myQuery == null ?
                    0 : 
                    this.myQuery.StartRow;
            }
        }

        public int RqCount
        {
            get
            {
                return this.myQuery == null ? 
                    0 : 
                    this.myQuery.ReqRows;
            }
        }

        public int Offset
        {
            get { return this.myQuery?.Offset ?? 0; }
        }

        /// <summary>
        /// ZE and CQ record counts are added to the main total only when the filter is exactly Z or
        /// D, or has a later key starting with Z or D after a pipe. For example, 100 found plus 15
        /// ZE and 7 CQ records gives 122, while a filter that is only Z.0 adds no ZE count.
        /// </summary>
        public int TotalCount
        {
            get
            {
                int zeCount = 0;
                if ((this.myInputFilter.Trim() == "Z" || this.myInputFilter.IndexOf("|Z") >= 0)
                    && JalriVia != null 
                    && myZEResponse != null)
                {
                    zeCount += myZEResponse.Records.Count;
                }
                if ((this.myInputFilter.Trim() == "D" || this.myInputFilter.IndexOf("|D") >= 0))
                {
                    if (this.myCQResponse != null)
                    {
                        zeCount += this.myCQResponse.Records.Count;
                    }
                }
                if (this.myQuery != null)
                {
                    return this.myQuery.TotalFound + zeCount;
                }
                return zeCount;
            }
        }

        /// <summary>
        /// Walks down through proxy wrappers until it reaches a kit collection or something that is
        /// not a proxy. A collection is then asked for the kit with ID ZE; any other outcome gives
        /// null.
        /// </summary>
        private ValraTix.JalriVia JalriVia
        {
            get
            {
                object kit = KitSingleton.Kit;
                while (kit is ProxyKit && !(kit is IKitCollection))
                {
                    kit = ((ProxyKit)kit).BaseKit;
                }
                return kit is IKitCollection ? (kit as IKitCollection).KitByID("ZE") as ValraTix.JalriVia : null;
            }
        }

        /// <summary>
        /// The header's columns match the row layout written by AddResultLines.
        /// </summary>
        public void AddHeaderLines(StringBuilder sb)
        {
            sb.Append("HDR|Symbol|Type|Exchange|Name" + "\n");
        }

        /// <summary>
        /// Writes one F line per reply filter with these fields: key, level, name, hits (blank
        /// becomes 0), an always-empty group, enablement, path, and a 1 or 0 children flag.
        /// myFilters is null before completion, so this must follow EvCompleted.
        /// </summary>
        public void AddFilterLines(StringBuilder sb)
        {
            string group = "";
            foreach (FilterItemInfo fi in myFilters)
            {
                string enab = GetEnabledString(fi);
                sb.Append("F")
                    .Append("|" + fi.Key)
                    .Append("|" + fi.Level.ToString())
                    .Append("|" + fi.DisplayName)
                    .Append("|" + (fi.Hits == "" ? "0" : fi.Hits))
                    .Append("|" + group)
                    .Append("|" + enab)
                    .Append("|" + fi.Path)
                    .Append("|" + (fi.HasChildren ? "1" : "0"))
                    .Append("\n");
            }
        }

        /// <summary>
        /// Main lookup rows are numbered from the reply's offset. ZE and then CQ records fill the
        /// page up to myRows, numbered on from myStart.
        /// </summary>
        public void AddResultLines(StringBuilder sb)
        {
            int index = 0;
            if (myQuery != null)
            {
                foreach (SLResult res in myQuery.Results)
                {
                    sb.Append(myQuery.Offset + index++)
                        .Append("|" + res.Symbol)
                        .Append("|" + res.SymType)
                        .Append("|" + res.Exchange)
                        .Append("|" + res.Name)
                        .Append("\n");
                }
            }
            // ZE records are added only when the page isn't already full.
            if (index < myRows)
            {
                if (myInputFilter.Trim() == "Z" || myInputFilter.IndexOf("|Z") >= 0)
                {
                    if (JalriVia != null && myZEResponse != null)
                    {
                        // Those sources are paged after the lookup results, so the start is
                        // shifted back by the lookup total, and a page that starts within the
                        // lookup results reads from record 0. For example, with 100 found, a start
                        // of 120 reads from record 20.
                        int start = myStart - (myQuery != null ? Math.Min(myStart, myQuery.TotalFound) : 0);
                        // The upper bound also stops at the rows still free in the page: with 10
                        // rows, 4 already written and a start of 20, records 20 to 25 are read.
                        for (int i = start, n = Math.Min(start + myRows - index, myZEResponse.Records.Count); i < n; ++i)
                        {
                            ValraTix.SymbolLookupRecord rec = myZEResponse.Records[i];
                            sb.Append(myStart + index++)
                                .Append("|" + rec.Symbol)
                                .Append("|" + rec.Type)
                                .Append("|" + rec.Exchange)
                                .Append("|" + rec.Name)
                                .Append("\n");
                        }
                    }
                }
            }
            // CQ records take whatever room remains after the ZE rows, using the same shifted
            // start.
            if (index < myRows)
            {
                if ((this.myInputFilter.Trim() == "D" || this.myInputFilter.IndexOf("|D") >= 0))
                {
                    if (LiberatorService.Instance.Initialized && myCQResponse != null)
                    {
                        int start = myStart - (myQuery != null ? Math.Min(myStart, myQuery.TotalFound) : 0);
                        for (int i = start, n = Math.Min(start + myRows - index, myCQResponse.Records.Count); i < n; ++i)
                        {
                            SymbolLookupRecord rec = myCQResponse.Records[i];
                            sb.Append(myStart + index++)
                                .Append("|" + rec.Symbol)
                                .Append("|" + rec.Type)
                                .Append("|" + rec.Exchange)
                                .Append("|" + rec.Name)
                                .Append("\n");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// E marks an item as enabled and D as disabled. Exchanges with a path are always enabled.
        /// A group with no entitled subgroups or exchanges, or an exchange with no entitled codes,
        /// is disabled. Items with any other tag are enabled.
        /// </summary>
        private string GetEnabledString(FilterItemInfo fi)
        {
            SLExchangeManager.SLExchangeGroup group = fi.Tag as SLExchangeManager.SLExchangeGroup;
            SLExchangeManager.SLExchange exch = fi.Tag as SLExchangeManager.SLExchange;
            string str = "E";
            if (exch != null && !String.IsNullOrEmpty(exch.Path))
            {
                return str;
            }
            if (group != null && group.EntitledExchangeGroups.Count == 0 && group.EntitledExchanges.Count == 0 ||
                exch != null && exch.EntitledCodes.Count == 0)
            {
                str = "D";
            }
            return str;
        }

        /// <summary>
        /// Writes the full catalog for the initial filter list. The field order differs from
        /// AddFilterLines: group comes before hits, and both are empty. CQ lines start with D and
        /// stop after the enablement field, with no path or children flag; ZE and internal lines
        /// start with F in the same short form.
        /// </summary>
        public void AddInitialFilterLines(StringBuilder sb)
        {
            string group = "";
            string hits = "";
            foreach (FilterItemInfo fi in ourExternalFilters)
            {
                string enab = GetEnabledString(fi);
                sb.Append("F")
                    .Append("|" + fi.Key)
                    .Append("|" + fi.Level.ToString())
                    .Append("|" + fi.DisplayName)
                    .Append("|" + group)
                    .Append("|" + hits)
                    .Append("|" + enab)
                    .Append("|" + fi.Path)
                    .Append("|" + (fi.HasChildren ? "1" : "0"))
                    .Append("\n");
            }
            // The CQ catalog is rebuilt on each call so that the list follows the datasets
            // currently available.
            GenerateCQFilters();
            foreach (FilterItemInfo fi in ourCQFilters)
            {
                string enab = "E";
                sb.Append("D")
                    .Append("|" + fi.Key)
                    .Append("|" + fi.Level.ToString())
                    .Append("|" + fi.DisplayName)
                    .Append("|" + group)
                    .Append("|" + hits)
                    .Append("|" + enab)
                    .Append("\n");
            }
            // The ZE catalog is rebuilt when the kit has appeared or gone since the last build, or
            // when the kit's source asks for a rebuild.
            if (ourHadZE != (JalriVia != null) || JalriVia != null && JalriVia.RalraVel.ShouldRebuildSearchFilters())
            {
                ourHadZE = JalriVia != null;
                GenerateZEFilters();
            }
            foreach (FilterItemInfo fi in ourZEFilters)
            {
                string enab = "E";
                sb.Append("F")
                    .Append("|" + fi.Key)
                    .Append("|" + fi.Level.ToString())
                    .Append("|" + fi.DisplayName)
                    .Append("|" + group)
                    .Append("|" + hits)
                    .Append("|" + enab)
                    .Append("\n");
            }
            foreach (FilterItemInfo fi in ourInternalFilters)
            {
                string enab = "E";
                sb.Append("F")
                    .Append("|" + fi.Key)
                    .Append("|" + fi.Level.ToString())
                    .Append("|" + fi.DisplayName)
                    .Append("|" + group)
                    .Append("|" + hits)
                    .Append("|" + enab)
                    .Append("\n");
            }
        }

        /// <summary>
        /// Header items have exactly two key parts, such as F.EX or F.TYP. Each span between one
        /// header and the next, with the last running to the end, is sorted by that header's rule.
        /// With headers at 1 and 5 in nine items, positions 2 to 4 and 6 to 8 are sorted. The
        /// exchange span holds a nested tree, so it is left as is.
        /// </summary>
        private void SortExternalFilters()
        {
            List<int> indexes = new List<int>();
            int n = ourExternalFilters.Count;
            for (int i = 0; i < n; ++i)
            {
                if (ourExternalFilters[i].Key.Split('.').Length == 2)
                {
                    indexes.Add(i);
                }
            }
            int m = indexes.Count;
            for (int i = 0; i < m; ++i)
            {
                int st = indexes[i] + 1;
                int en = (i < m - 1 ? indexes[i + 1] : n);
                switch (ourExternalFilters[indexes[i]].Key?.ToUpperInvariant())
                {
                    case "F.EX":
                        break;
                    case "F.TY":
                        ourExternalFilters.Sort(st, en - st, new TypeComparer());
                        break;
                    case "F.MO":
                        ourExternalFilters.Sort(st, en - st, new MonthComparer());
                        break;
                    default:
                        ourExternalFilters.Sort(st, en - st, new StringComparer());
                        break;
                }
            }
        }

        /// <summary>
        /// Uses the same span rule as SortExternalFilters, but the exchange span is sorted by key
        /// so that items added out of place return to tree order. This runs before the ZE and CQ
        /// sections are appended, so those sections aren't sorted.
        /// </summary>
        private void SortReplyFilters()
        {
            List<int> indexes = new List<int>();
            int n = myFilters.Count;
            for (int i = 0; i < n; ++i)
            {
                if (myFilters[i].Key.Split('.').Length == 2)
                {
                    indexes.Add(i);
                }
            }
            int m = indexes.Count;
            for (int i = 0; i < m; ++i)
            {
                int st = indexes[i] + 1;
                int en = (i < m - 1 ? indexes[i + 1] : n);
                switch (myFilters[indexes[i]].Key?.ToUpperInvariant())
                {
                    case "F.EX":
                        myFilters.Sort(st, en - st, new KeyComparer());
                        break;
                    case "F.TY":
                        myFilters.Sort(st, en - st, new TypeComparer());
                        break;
                    case "F.MO":
                        myFilters.Sort(st, en - st, new MonthComparer());
                        break;
                    default:
                        myFilters.Sort(st, en - st, new StringComparer());
                        break;
                }
            }
        }

        /// <summary>
        /// Starts the CQ search on a background thread when the filter asks for D data. A bare D
        /// key searches every dataset with an empty name set; otherwise D.n keys are mapped through
        /// the CQ catalog to titles, and unknown keys are dropped. If no titles remain, no thread
        /// starts and myCQResponse is set to null.
        /// </summary>
        private void postCQQueryIfNeeded()
        {
            if (this.myInputFilter.StartsWith("D") || this.myInputFilter.Trim() == "D" || this.myInputFilter.IndexOf("|D") >= 0)
            {
                if (LiberatorService.Instance.Initialized && LiberatorService.Enabled)
                {
                    var filters = this.myInputFilter.Split('|').Where(flt => flt.StartsWith("D")).ToList();
                    if (filters.Contains("D"))
                    {
                        // Search all categories
                        myCQQueryDone = false;
                        myUsingCQQuery = true;
                        // The response is stored before the done flag is set, and completion is
                        // posted rather than called from this thread.
                        myCQQueryThread = new Thread(new ThreadStart(() =>
                        {
                            this.myCQResponse = CloudQuantSymbolLookupSource.Instance.Search(this.myInputQuery.Trim(), new HashSet<string>());
                            myCQQueryDone = true;
                            MessageQueuePoster.Post(new Action(myCQQuery_LookupComplete));
                        }));
                        myCQQueryThread.Name = "CQSearchThread";
                        myCQQueryThread.IsBackground = true;
                        myCQQueryThread.Start();
                        return;
                    }
                    else
                    {
                        var cqfltkeys = filters.Where(fltkey => ourCQFiltersMap.ContainsKey(fltkey)).Select(fltkey => ourCQFiltersMap[fltkey].DisplayName).ToHashSet();
                        if (cqfltkeys.Count > 0)
                        {
                            myCQQueryDone = false;
                            myUsingCQQuery = true;
                            myCQQueryThread = new Thread(new ThreadStart(() =>
                            {
                                this.myCQResponse = CloudQuantSymbolLookupSource.Instance.Search(this.myInputQuery.Trim(), cqfltkeys);
                                myCQQueryDone = true;
                                MessageQueuePoster.Post(new Action(myCQQuery_LookupComplete));
                            }));
                            myCQQueryThread.Name = "CQSearchThread";
                            myCQQueryThread.IsBackground = true;
                            myCQQueryThread.Start();
                            return;
                        }
                    }
                    this.myCQResponse = null;
                }
            }
        }

        /// <summary>
        /// Builds this request's filter tree by overlaying the reply on the external catalog, then
        /// appends the ZE and CQ sections. Catalog order and keys are kept, so a filter key names
        /// the same item from one reply to the next. Reply items the catalog lacks are given keys
        /// and are also added to the catalog.
        /// </summary>
        private void GenerateReplyFilter(bool includeHits = true)
        {
            lock (ourLocker)
            {
                myFilters = new List<FilterItemInfo>();
                List<FilterItemInfo>[] lstInfoLists = GenerateFilterItemInfosFromReply(myQuery, includeHits);
                Dictionary<string, FilterItemInfo> newInfos = new Dictionary<string, FilterItemInfo>();
                foreach (List<FilterItemInfo> lst in lstInfoLists)
                {
                    if (lst == null)
                        continue;
                    foreach (FilterItemInfo item in lst)
                    {
                        newInfos[item.FullName] = item;
                    }
                }
                myFilters.Clear();
                // A catalog item found in the reply, matched by FullName, is replaced by the
                // reply's item, which carries hits but takes the catalog key. The rest are shown
                // from the catalog without hits. Matched items leave newInfos, so only items new
                // to the catalog remain.
                foreach (FilterItemInfo ext in ourExternalFilters)
                {
                    if (newInfos.ContainsKey(ext.FullName))
                    {
                        FilterItemInfo reply = newInfos[ext.FullName];
                        reply.Key = ext.Key;
                        myFilters.Add(reply);
                        newInfos.Remove(ext.FullName);
                    }
                    else
                    {
                        myFilters.Add(ext);
                    }
                }
                bool foundNewExternalItem = false;
                List<FilterItemInfo> newSortedInfos = new List<FilterItemInfo>(newInfos.Values);
                newSortedInfos.Sort(new KeyComparer());
                foreach (FilterItemInfo newFilter in newSortedInfos)
                {
                    // Climbs to the nearest ancestor whose key is no longer a prefix of this
                    // item's key, which is one renamed to a catalog key above. That ancestor's key
                    // parts are copied over the front of this key: a new F.EX.2.3 under a reply
                    // parent renamed to F.EX.5 becomes F.EX.5.3.
                    FilterItemInfo parent = newFilter;
                    while (parent != null && newFilter.Key.StartsWith(parent.Key))
                    {
                        parent = parent.Parent;
                    }
                    if (parent != null)
                    {
                        string[] origKeys = parent.Key.Split('.');
                        string[] newKeys = newFilter.Key.Split('.');
                        Array.Copy(origKeys, newKeys, origKeys.Length);
                        newFilter.Key = String.Join(".", newKeys);
                    }
                    // The topic is the key minus its last part, with the dot kept. newIndex finds
                    // the first index under that topic not yet in the catalog.
                    string[] keyparts = newFilter.Key.Split('.');
                    string[] topics = new string[keyparts.Length - 1];
                    Array.Copy(keyparts, topics, topics.Length);
                    string topic = String.Join(".", topics) + ".";
                    int newIndex = 0;
                    while (ourExternalFiltersMap.ContainsKey(topic + newIndex.ToString()))
                    {
                        ++newIndex;
                    }
                    // When the topic has no children in the catalog, the item is inserted just
                    // after its parent with its key unchanged. An item whose parent isn't in the
                    // catalog is skipped entirely, so it isn't shown either.
                    if (newIndex == 0)
                    {
                        string topicWithoutDot = topic.Substring(0, topic.Length - 1);
                        if (!ourExternalFiltersMap.ContainsKey(topicWithoutDot))
                            continue;
                        FilterItemInfo parentInfo = ourExternalFiltersMap[topicWithoutDot];
                        int parentIndex = ourExternalFilters.IndexOf(parentInfo);
                        if (parentIndex < 0)
                            continue;
                        FilterItemInfo newInfo = newFilter.Clone();
                        newInfo.Hits = "";
                        ourExternalFilters.Insert(parentIndex + 1, newInfo);
                        ourExternalFiltersMap.Add(newInfo.Key, newInfo);
                    }
                    else
                    {
                        // Otherwise the item takes the next free index, such as F.EX.5.2 after .0
                        // and .1, and is inserted after the last-numbered sibling; the catalog
                        // then needs re-sorting.
                        String existing = topic + (newIndex - 1).ToString();
                        String newKey = (topic + newIndex.ToString()).ToUpperInvariant();
                        newFilter.Key = newKey;
                        FilterItemInfo prevInfo = ourExternalFiltersMap[existing];
                        if (prevInfo == null)
                            continue;
                        int prevIndex = ourExternalFilters.IndexOf(prevInfo);
                        FilterItemInfo newInfo = newFilter.Clone();
                        newInfo.Hits = "";
                        ourExternalFilters.Insert(prevIndex + 1, newInfo);
                        ourExternalFiltersMap.Add(newKey, newInfo);
                        foundNewExternalItem = true;
                    }
                    // Places the item in the reply list just after the first entry whose key is a
                    // prefix of its own, and the sort below then puts it in order. Keys shorter
                    // than four characters, such as the F root, are passed over, so the item lands
                    // under a facet rather than the root.
                    newIndex = 0;
                    while (newIndex < myFilters.Count && (myFilters[newIndex].Key.Length < 4 || !newFilter.Key.StartsWith(myFilters[newIndex].Key)))
                    {
                        ++newIndex;
                    }
                    if (newIndex < myFilters.Count)
                    {
                        myFilters.Insert(newIndex + 1, newFilter);
                    }
                    else
                    {
                        myFilters.Add(newFilter);
                    }
                }
                SortReplyFilters();
                if (foundNewExternalItem)
                {
                    SortExternalFilters();
                }
                // The ZE search runs here, synchronously and under the lock, with the requested
                // Z.n keys turned into category names; every Z.n key must exist in the ZE catalog.
                // With grouping values, the catalog is copied with per-category hits, and
                // categories missing from the reply read 0. So counts of A 3 and B 4 over A, B and
                // C give 3, 4 and 0, with a root of 7.
                if ((myInputFilter.Trim() == "Z" || myInputFilter.IndexOf("|Z") >= 0) && JalriVia != null)
                {
                    var filters = myInputFilter.Split('|').Where(flt => flt.StartsWith("Z.")).ToList();
                    myZEResponse = JalriVia.RalraVel.GetLookupSource().
                        Search(myInputQuery.Trim(), filters.Select(fltkey => ourZEFiltersMap[fltkey].DisplayName).ToList());
                    Dictionary<string, int> grpValues = myZEResponse.GroupingValues;
                    // With no grouping values, no ZE section is added at all.
                    if (grpValues.Count > 0)
                    {
                        FilterItemInfo zeroot = ourZEFilters[0].Clone();
                        myFilters.Add(zeroot);
                        int total = 0;
                        for (int i = 1; i < ourZEFilters.Count; ++i)
                        {
                            var clitem = ourZEFilters[i].Clone();
                            clitem.Parent = zeroot;
                            if (grpValues.ContainsKey(clitem.Name))
                            {
                                clitem.Hits = grpValues[clitem.Name].ToString();
                                total += grpValues[clitem.Name];
                            }
                            else
                            {
                                clitem.Hits = "0";
                            }
                            myFilters.Add(clitem);
                        }
                        zeroot.Hits = total.ToString();
                    }
                }
                else
                {
                    // When ZE isn't requested, the catalog is shown as is, without hits.
                    myFilters.AddRange(ourZEFilters);
                }
                // The CQ section follows the same pattern, using the response the background
                // thread stored. In every other case the plain catalog is appended.
                if ((this.myInputFilter.StartsWith("D") || this.myInputFilter.Trim() == "D" || this.myInputFilter.IndexOf("|D") >= 0))
                {
                    if (LiberatorService.Instance.Initialized && LiberatorService.Enabled)
                    {
                        if (myCQResponse != null && myCQResponse.GroupingValues.Count > 0)
                        {
                            var grpValues = myCQResponse.GroupingValues;
                            FilterItemInfo cqroot = ourCQFilters[0].Clone();
                            myFilters.Add(cqroot);
                            int total = 0;
                            for (int i = 1; i < ourCQFilters.Count; ++i)
                            {
                                var clitem = ourCQFilters[i].Clone();
                                clitem.Parent = cqroot;
                                if (grpValues.ContainsKey(clitem.Name))
                                {
                                    clitem.Hits = grpValues[clitem.Name].ToString();
                                    total += grpValues[clitem.Name];
                                }
                                else
                                {
                                    clitem.Hits = "0";
                                }
                                myFilters.Add(clitem);
                            }
                            cqroot.Hits = total.ToString();
                        }
                        else
                        {
                            myFilters.AddRange(ourCQFilters);
                        }
                    }
                    else
                    {
                        myFilters.AddRange(ourCQFilters);
                    }
                }
                else
                {
                    myFilters.AddRange(ourCQFilters);
                }
            }
        }

        /// <summary>
        /// Can run twice: once from the main lookup, or from a post when that lookup is skipped,
        /// and again from myCQQuery_LookupComplete. myLookupDone is set first so the CQ callback
        /// knows the main side is done. If the CQ search is still running, this call returns and
        /// the CQ callback finishes the request.
        /// </summary>
        private void myQuery_LookupComplete()
        {
            Trace.WriteLine("Lookup Complete for " + myInputQuery);
            myLookupDone = true;
            if (myUsingCQQuery && !myCQQueryDone)
            {
                return;
            }
            if (myCQQueryThread != null)
            {
                myCQQueryThread = null;
            }
            // The CQ catalog is rebuilt before the reply filters so that the D section reflects
            // current datasets.
            GenerateCQFilters();
            GenerateReplyFilter(true);
            myIsCompleted = true;
            if (EvCompleted != null)
            {
                EvCompleted(this);
            }
        }

        /// <summary>
        /// Finishes the request only when the main lookup has already reported and nothing has
        /// completed the request yet. If the main lookup is still running, its own callback will
        /// find myCQQueryDone set and finish.
        /// </summary>
        private void myCQQuery_LookupComplete()
        {
            if (myLookupDone && !myIsCompleted)
            {
                myQuery_LookupComplete();
            }
        }

        /// <summary>
        /// Completion for the initial filter list, built without hit counts. Its empty filter never
        /// starts a CQ search, so the wait check passes at once.
        /// </summary>
        private void myInitialQuery_LookupComplete()
        {
            Trace.WriteLine("Lookup Complete for " + myInputQuery);
            if (myUsingCQQuery && !myCQQueryDone)
            {
                return;
            }
            if (myCQQueryThread != null)
            {
                myCQQueryThread = null;
            }
            GenerateCQFilters();
            GenerateReplyFilter(false);
            myIsCompleted = true;
            if (EvCompleted != null)
            {
                EvCompleted(this);
            }
        }

        /// <summary>
        /// Orders by hit count, largest first; blank or non-numeric hits count as 0. With x at 5
        /// and y at 12 the result is 7, so y comes first.
        /// </summary>
        private class MyFilterInfoComparer
        {
            protected int CompareHits(FilterItemInfo x, FilterItemInfo y)
            {
                int xhits;
                if (x.Hits.Trim() == "")
                {
                    xhits = 0;
                }
                else
                {
                    if (!Int32.TryParse(x.Hits, out xhits))
                    {
                        xhits = 0;
                    }
                }
                int yhits;
                if (y.Hits.Trim() == "")
                {
                    yhits = 0;
                }
                else
                {
                    if (!Int32.TryParse(y.Hits, out yhits))
                    {
                        yhits = 0;
                    }
                }
                return yhits - xhits;
            }
        }

        /// <summary>
        /// Pads each key part to four characters and joins the parts, so numeric parts compare by
        /// value: F.EX.2 becomes 000F00EX0002 and F.EX.10 becomes 000F00EX0010, putting 2 before
        /// 10. Parts longer than four characters aren't padded, and the comparison ignores case.
        /// </summary>
        private class KeyComparer : IComparer<FilterItemInfo>
        {
            public int Compare(FilterItemInfo x, FilterItemInfo y)
            {
                string xs = String.Join("", x.Key.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries).Select(c => c.PadLeft(4, '0')).ToArray());
                string ys = String.Join("", y.Key.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries).Select(c => c.PadLeft(4, '0')).ToArray());
                return String.Compare(xs, ys, true);
            }
        }

        /// <summary>
        /// Orders by most hits first, then by a fixed rank taken from the name. future option is
        /// tested before future because it also starts with future. Unlisted names share the last
        /// rank.
        /// </summary>
        private class TypeComparer : MyFilterInfoComparer, IComparer<FilterItemInfo>
        {
            public int Compare(FilterItemInfo x, FilterItemInfo y)
            {
                if (CompareHits(x, y) != 0)
                {
                    return CompareHits(x, y);
                }
                return CalcItemPosition(x.Name) - CalcItemPosition(y.Name);
            }

            private int CalcItemPosition(string fltname)
            {
                if (fltname.ToLowerInvariant().StartsWith("future option"))
                {
                    return 1;
                }
                if (fltname.ToLowerInvariant().StartsWith("future"))
                {
                    return 0;
                }
                if (fltname.ToLowerInvariant().StartsWith("cash energy"))
                {
                    return 2;
                }
                if (fltname.ToLowerInvariant().StartsWith("spread"))
                {
                    return 3;
                }
                if (fltname.ToLowerInvariant().StartsWith("index"))
                {
                    return 4;
                }
                if (fltname.ToLowerInvariant().StartsWith("forex"))
                {
                    return 5;
                }
                return 6;
            }
        }

        /// <summary>
        /// Orders by most hits first, then in calendar order using the first three letters of the
        /// name. A name that isn't a month ranks -1, before January, and a name shorter than three
        /// characters makes Substring throw.
        /// </summary>
        private class MonthComparer : MyFilterInfoComparer, IComparer<FilterItemInfo>
        {
            public int Compare(FilterItemInfo x, FilterItemInfo y)
            {
                if (CompareHits(x, y) != 0)
                {
                    return CompareHits(x, y);
                }
                return CalcItemPosition(x.Name) - CalcItemPosition(y.Name);
            }

            private int CalcItemPosition(string fltname)
            {
                List<string> monthlst = new List<string>(
                    new string[] { "jan", "feb", "mar", "apr", "may", "jun", "jul", "aug", "sep", "oct", "nov", "dec" });
                return monthlst.IndexOf(fltname.ToLowerInvariant().Trim().Substring(0, 3));
            }
        }

        /// <summary>
        /// Orders by most hits first, then by name, ignoring case. Inside the enclosing class the
        /// name StringComparer means this nested type, which is why other members write
        /// System.StringComparer for the library one.
        /// </summary>
        private class StringComparer : MyFilterInfoComparer, IComparer<FilterItemInfo>
        {
            public int Compare(FilterItemInfo x, FilterItemInfo y)
            {
                int comparehits = CompareHits(x, y);
                if (comparehits == 0)
                {
                    return String.Compare(x.Name, y.Name, StringComparison.InvariantCultureIgnoreCase);
                }
                return comparehits;
            }
        }

        /// <summary>
        /// Orders by hits alone, largest first.
        /// </summary>
        private class HitsComparer : MyFilterInfoComparer, IComparer<FilterItemInfo>
        {
            public int Compare(FilterItemInfo x, FilterItemInfo y)
            {
                return CompareHits(x, y);
            }
        }
    }
}
