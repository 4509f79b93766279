/*
 * Builds a tree of field categories from the master record field set, sends it as the link's reply
 * and caches its handle so that later links can answer from the cache. A link replies at once from
 * QuoteFieldTreeSvcLinkCache when the cache holds a reply with fields. Otherwise it registers with
 * KitProvider and builds the reply when the kit connects or its fields change. Building starts
 * from the "activefields" tree in the enablement init properties, adds groups for the record
 * facets and data sets the kit offers, swaps in FactSet subtrees and puts unreferenced fields
 * under an uncategorized group. The tree is then flattened into category paths joined with "|",
 * and WriteReply_v1 writes the fields, the categories and the links between them into
 * ReplyBuilder.
 */
using CommonUtility;
using CU.Core;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.Quotes;
using DORLABEX.Common;
using DalleZo.Avalanche;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.ProxyKitSupport;
using DalleZo.Avalanche.RecordSuite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DORLABEX.Providers.KitProvider.ServmitaViks
{
    /// <summary>
    /// Serves as both kit listener and fields-changed listener, and each notification rebuilds the
    /// whole reply from scratch.
    /// </summary>
    public class QuoteFieldTreeSvcLink : QuoteFieldTreeSvcLinkBase, KitListener, FieldsChangedListener
    {
        /// <summary>
        /// Subscribes only when the cache is not valid, so when it is, a link built later gets the
        /// cached handle and is never rebuilt by kit events.
        /// </summary>
        public QuoteFieldTreeSvcLink( NodeSvcLink link) : base(link)
        {
            if (QuoteFieldTreeSvcLinkCache.IsValid)
            {
                ForceReply(QuoteFieldTreeSvcLinkCache.RpHandle);
            }
            else
            {
                KitProvider.Instance.AddListener(this);
            }
        }

        public void KitConnected()
        {
            IConnectionStatus kit = KitProvider.Instance.Kit;
            // Rebuilds only on Connected. If the kit is not the concrete Kit type, the cast yields
            // null, elj stays null, and only the configured tree and the uncategorized group are
            // built.
            if (kit.ConnectionStatus == EConnectionStatus.Connected)
            {
                GenerateFieldTreeReply(kit as DalleZo.Avalanche.KitSupport.Kit);
                FlushReply();
                // Stores the flushed reply so that links constructed afterwards can reply from the
                // cache instead of rebuilding.
                QuoteFieldTreeSvcLinkCache.SetReply(ReplyBuilder.GetHandle(false));
            }
        }

        /// <summary>
        /// Unlike KitConnected, this rebuilds without checking the connection status.
        /// </summary>
        public void FieldsChanged()
        {
            DalleZo.Avalanche.KitSupport.Kit kit = KitProvider.Instance.Kit as DalleZo.Avalanche.KitSupport.Kit;
            GenerateFieldTreeReply(kit);
            FlushReply();
            QuoteFieldTreeSvcLinkCache.SetReply(ReplyBuilder.GetHandle(false));
        }

        void GenerateFieldTreeReply(DalleZo.Avalanche.KitSupport.Kit kit)
        {
            // With no init properties there is no activefields tree to start from, so ReplyBuilder
            // is returned to the caller without being cleared or rebuilt.
            if (EnablementsHandler.Instance.InitProps.Count == 0)
            {
                return;
            }
            DateTime start = DateTime.UtcNow;
            ReplyBuilder.RemoveAll();
            StringBuilder sb = new StringBuilder();

            var activeFields = EnablementsHandler.Instance.InitProps.GetSubProperties("activefields");
            EvbeRix.ELJKit elj = null;
            Kit k = kit;
            // Unwraps proxy layers until it reaches a kit that is not a proxy or is a collection.
            // A proxy that is also a collection stops the walk so that its member kits can be
            // searched.
            while (k is ProxyKit && !(k is IKitCollection))
            {
                k = (k as ProxyKit).BaseKit;
            }
            if (k is IKitCollection)
            {
                // Inside a collection only the kit with ID "EJ" is used. If that kit is missing or
                // is not an ELJKit, elj stays null and none of the facet, data-set or FactSet
                // groups below are added.
                elj = (k as IKitCollection).KitByID("EJ") as EvbeRix.ELJKit;
            }
            else if (k is EvbeRix.ELJKit)
            {
                elj = k as EvbeRix.ELJKit;
            }
            // Nested dictionaries: keys are group keys or labels, and string values are the field
            // names that AddQ later resolves through fieldsMap.
            var treeOrg = activeFields.GetPropertyAsTree();
            var fieldsMap = this.CreateMasterFieldshMap();
            // Maps group keys to captions. AddQ shows the caption in place of a key whenever the
            // key appears here.
            var names = EnablementsHandler.Instance.InitProps.GetSubProperties("lang.en.activefields", true);
            if (elj != null && elj.RecognitionRecordFacet != null)
            {
                // The caption and the group are added only when the configuration lacks them, so
                // any configured entry for this key is kept.
                if (!names.ContainsKey("activefields.groups.recognition")) names.Add("activefields.groups.recognition", "ICE Chat");
                if (!treeOrg.ContainsKey("activefields.groups.recognition"))
                {
                    var d = new Dictionary<string, object>();
                    // Each key and its leaf value are both the facet field name, and a repeated
                    // name simply overwrites its earlier entry.
                    foreach (var f in elj.RecognitionRecordFacet.GetFields()) d[f.Name] = f.Name;
                    treeOrg["activefields.groups.recognition"] = d;
                }
            }
            if (elj != null && elj.WELSALIORecordFacet != null)
            {
                if (!names.ContainsKey("activefields.groups.welsalio")) names.Add("activefields.groups.welsalio", "ICE Markets");
                if (!treeOrg.ContainsKey("activefields.groups.welsalio"))
                {
                    var d = new Dictionary<string, object>();
                    // Uses ExtRefName when it is set so that the leaves match the keys of
                    // fieldsMap, which are built the same way.
                    foreach (var f in elj.WELSALIORecordFacet.GetFields()) d[f.ExtRefName ?? f.Name] = (f.ExtRefName ?? f.Name);
                    treeOrg["activefields.groups.welsalio"] = d;
                }
            }
            // The data-integration group needs ELJ, the AllowConnectPlus enablement and an
            // initialized liberator service. Each data set becomes a subgroup keyed by its title.
            if (elj != null && EnablementsHandler.Instance.AllowConnectPlus && com.dallezo.jmafkit.marketcenter.liberator.LiberatorService.Instance.Initialized)
            {
                if (!names.ContainsKey("activefields.groups.cloudquant")) names.Add("activefields.groups.cloudquant", "Data Integration");
                if (!treeOrg.ContainsKey("activefields.groups.cloudquant"))
                {
                    var d = new Dictionary<string, object>();
                    // Dataset names are sorted case-insensitively before any subgroup is inserted.
                    foreach (var nn in com.dallezo.jmafkit.marketcenter.liberator.LiberatorService.Instance.GetDatasetNames().OrderBy(x => x, System.StringComparer.OrdinalIgnoreCase).ToList())
                    {
                        var datasetFields = new Dictionary<string, object>();
                        var ds = com.dallezo.jmafkit.marketcenter.liberator.LiberatorService.Instance.GetCQDataSetByName(nn);
                        // Data sets with an empty title are skipped. If two data sets share a
                        // title, only the later one remains.
                        if (string.IsNullOrEmpty(ds.Title)) continue;
                        foreach (com.dallezo.jmaf.tuple.ActiveField f in ds.ActiveFields) datasetFields[f.Name] = f.Name;
                        d[ds.Title] = datasetFields;
                    }
                    treeOrg["activefields.groups.cloudquant"] = d;
                }
            }
            // Runs only when ELJ is present and the FactSet tree has entries, and it replaces
            // matching leaves anywhere in the tree.
            if (elj != null && EvbeRix.ELJRecord.FactSetFieldsTree.Count > 0)
            {
                this.ReplaceFactSetFieldsInTree(treeOrg,
                    names,
                    EvbeRix.ELJRecord.FactSetFieldsTree,
                    EvbeRix.ELJRecord.FactSetOriginFieldNames);
            }

            // Uses Add rather than the checked form above, so names must not already hold this
            // key, since Dictionary.Add throws on a duplicate.
            names.Add("activefields.groups.undef", "Uncategorized");

            var treeQ = new Dictionary<string, List<RecordField>>();
            // Fills treeQ with one list of fields per category path, and WriteReply_v1 then writes
            // that list.
            BuildQ(treeOrg, fieldsMap, "activefields.groups.undef", names, treeQ);

            WriteReply_v1(start, treeQ);
        }

        /// <summary>
        /// Filters out internal fields with the prefixes "elj.", "welsalio." and "source.". BuildQ
        /// drops the same prefixes from the uncategorized group.
        /// </summary>
        private static bool includeFieldNameInReply(string fieldName)
        {
            return !fieldName.StartsWith("elj.") 
                && !fieldName.StartsWith("welsalio.")
                && !fieldName.StartsWith("source.");
        }

        /// <summary>
        /// Writes presentable fields first, then one category per path, then links found by ID.
        /// Each link lookup depends on the field and the category already being in the builder.
        /// </summary>
        void WriteReply_v1(DateTime start, Dictionary<string, List<RecordField>> result)
        {
            var writeStart = DateTime.UtcNow;

            var fields = RecordFieldSet.MasterSet.AsArray;
            int nFields = 0;
            using (TProfiler.BeginEvent())
            {
                // The scope is held around the whole field loop, so it is disposed once, after the
                // last AddNew.
                using (ReplyBuilder.Fields.ThrottleReindex())
                {
                    for (int i = 0; i < fields.Length; i++)
                    {
                        var field = fields[i];
                        if (!field.IsPresentable) continue;
                        var rtdName = field.RtdName.Trim();
                        // A field whose RtdName is empty or whitespace is left out, and for the
                        // other fields the trimmed name is what gets written.
                        if (rtdName.Length == 0) continue;
                        if (!includeFieldNameInReply(field.Name)) continue;
                        nFields++;
                        // The heartbeat timer is updated at indexes 0, 100, 200 and so on, but
                        // only when the field at that index passed the filters above.
                        if (i % 100 == 0) HeartbeatManager.LockFreeUpdateTimerIfNeeded();

                        ReplyBuilder.Fields.AddNew();
                        ReplyBuilder.Fields.SetName(field.Name);
                        ReplyBuilder.Fields.SetRtdName(rtdName);
                        ReplyBuilder.Fields.SetCaption(field.Caption);
                        ReplyBuilder.Fields.SetDescription(field.Description);
                        ReplyBuilder.Fields.SetIsUnitConvertible(field.IsUnitConvertible());
                        ReplyBuilder.Fields.SetIsForexConvertible(field.IsForexConvertible());
                        ReplyBuilder.Fields.SetFieldType(ParamsConversionUtility.FlatTypeFromType(field.FieldType));
                        // Display type falls back to FlatType.None when the field has no format
                        // type.
                        ReplyBuilder.Fields.SetDisplayType(field.FormatType != null ? ParamsConversionUtility.FlatTypeFromType(field.FormatType) : FlatType.None);
                        if (!string.IsNullOrEmpty(field.UnitCode)) ReplyBuilder.Fields.SetUnit(field.UnitCode);
                    }
                }
            }

            // Category names must be unique without regard to case, so a clash gets spaces
            // appended. For example, "A|B" registers first; "a|b" matches it, becomes "a|b " and
            // is then free.
            var rootNames = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase);
            // Maps each path to the name actually registered for it, which the link loop uses to
            // look up the category ID.
            var catNames = new Dictionary<string, string>();

            foreach (var path in result.Keys)
            {
                string rootName = path;
                while (rootNames.Contains(rootName)) rootName += " ";
                catNames[path] = rootName; rootNames.Add(rootName);
                ReplyBuilder.Categories.AddNew().SetName(rootName);
            }

            foreach (var path in result.Keys)
            {
                // Looks up the ID by the name registered above, which may carry trailing spaces,
                // not by the raw path.
                int catID = ReplyBuilder.GetCategoryID(catNames[path], false);
                foreach (var field in result[path])
                {
                    // Checks field.Name rather than the ExtRefName key the tree used, matching the
                    // filter applied when the fields were written.
                    if (!includeFieldNameInReply(field.Name)) continue;
                    int fieldID = ReplyBuilder.GetFieldID(field.Name, false);
                    ReplyBuilder.LinkExisting(catID, fieldID);
                }
            }

            // The callers cache the handle again after FlushReply. SetReply ignores any reply
            // whose field count is zero.
            QuoteFieldTreeSvcLinkCache.SetReply(ReplyBuilder.GetHandle(false));

            var end = DateTime.UtcNow;
        }

        void WriteReply_v0(DateTime start, Dictionary<string, List<RecordField>> result)
        {
            var writeStart = DateTime.UtcNow;
            var cache = new TStringCache();
            RecordField[] fields_t = RecordFieldSet.MasterSet.AsArray;
            int nFields = 0;
            for (int i = 0; i < fields_t.Length; i++)
            {
                var field = fields_t[i];
                if (!field.IsPresentable) continue;
                var rtdName = field.RtdName.Trim();
                if (rtdName.Length == 0) continue;
                if (field.Name.StartsWith("elj.") || field.Name.StartsWith("welsalio.") || field.Name.StartsWith("source.")) continue;
                nFields++;
                if (i % 100 == 0) HeartbeatManager.LockFreeUpdateTimerIfNeeded();

                ReplyBuilder.Fields.AddNew();
                ReplyBuilder.Fields.SetName(field.Name);
                ReplyBuilder.Fields.SetRtdName(rtdName);
                ReplyBuilder.Fields.SetCaption(field.Caption);
                ReplyBuilder.Fields.SetDescription(field.Description);
                ReplyBuilder.Fields.SetIsUnitConvertible(field.IsUnitConvertible());
                ReplyBuilder.Fields.SetIsForexConvertible(field.IsForexConvertible());
                ReplyBuilder.Fields.SetFieldType(ParamsConversionUtility.FlatTypeFromType(field.FieldType));
                ReplyBuilder.Fields.SetDisplayType(field.FormatType != null ? ParamsConversionUtility.FlatTypeFromType(field.FormatType) : FlatType.None);
                if (!string.IsNullOrEmpty(field.UnitCode)) ReplyBuilder.Fields.SetUnit(field.UnitCode);
            }
            var whileStop = DateTime.UtcNow;
            var diff = whileStop - writeStart;

            foreach (var nn in result.Keys)
            {
                ReplyBuilder.Categories.AddNew().SetName(nn);
            }
            var catIndexingStop = DateTime.UtcNow;
            diff = catIndexingStop - whileStop;
            foreach (var n in result.Keys)
            {
                foreach (var f in result[n])
                {
                    if (f.Name.StartsWith("elj.") || f.Name.StartsWith("welsalio.") || f.Name.StartsWith("source.")) continue;
                    ReplyBuilder.Link(n, f.Name);
                }
            }
            diff = DateTime.UtcNow - catIndexingStop;
        }

        /// <summary>
        /// Recursively replaces each string leaf whose value is a key of fsFields. The leaf is
        /// removed, and fsFields' subtree is stored under the name originFieldNames gives for that
        /// value. For example, leaf "x" → "abc" becomes tree["Origin"] = fsFields["abc"] when
        /// originFieldNames["abc"] is "Origin". A value missing from originFieldNames throws
        /// KeyNotFoundException.
        /// </summary>
        void ReplaceFactSetFieldsInTree(Dictionary<string, object> tree,
            Dictionary<string, string> groupNames,
            Dictionary<string, object> fsFields,
            Dictionary<string, string> originFieldNames)
        {
            // The keys are copied to a list first because the loop adds and removes entries, and
            // entries added during the loop are not visited.
            foreach (var k in tree.Keys.ToList())
            {
                object v = tree[k];
                if (v is string)
                {
                    if (fsFields.ContainsKey((string)v))
                    {
                        tree[originFieldNames[(string)v]] = fsFields[(string)v];
                        tree.Remove(k);
                    }
                }
                else if (v is Dictionary<string, object>)
                {
                    ReplaceFactSetFieldsInTree(v as Dictionary<string, object>, groupNames, fsFields, originFieldNames);
                }
            }
        }

        /// <summary>
        /// Flattens one tree level. Non-empty dictionaries recurse, with the path extended by "|"
        /// and the key's caption. String leaves are collected into the list for catName. For
        /// example, with the caption "Chat", leaves under the recognition group land in
        /// result["Chat"] and a nested "Sub" lands in "Chat|Sub". Empty dictionaries are ignored,
        /// and leaves at the root are collected but never stored, because catName is null there.
        /// </summary>
        void AddQ(string catName,
            Dictionary<string, object> tree,
            Dictionary<string, RecordField> fields,
            Dictionary<string, string> groupNames,
            Dictionary<string, List<RecordField>> result)
        {
            // When SETTLEMENT and NEW_SETTLE share an ExtRefName, the field map keeps only the
            // first of them, so a leaf with that name adds both fields explicitly.
            var SordSame = StandardRecordFields.SETTLEMENT.ExtRefName == StandardRecordFields.NEW_SETTLE.ExtRefName;
            var named = new List<RecordField>();
            foreach (var k in tree.Keys)
            {
                string categoryName = k;
                if (groupNames.ContainsKey(k)) categoryName = groupNames[k];
                if (catName != null) categoryName = catName + "|" + categoryName;
                var v = tree[k];
                if (v is Dictionary<string, object> && (v as Dictionary<string, object>).Count > 0)
                {
                    AddQ(categoryName, v as Dictionary<string, object>, fields, groupNames, result);
                    continue;
                }
                else if (v is string)
                {
                    string fName = v as string;
                    if (SordSame && fName == StandardRecordFields.SETTLEMENT.ExtRefName)
                    {
                        named.Add(StandardRecordFields.SETTLEMENT);
                        named.Add(StandardRecordFields.NEW_SETTLE);
                        continue;
                    }
                    // Looks up the external name, which is the key form CreateMasterFieldshMap
                    // uses by default. A name not in fields throws KeyNotFoundException.
                    named.Add(fields[fName]);
                }
            }
            if (named.Count > 0 && catName != null)
            {
                // A later call with the same path replaces the list stored earlier.
                result[catName] = named;
            }
        }

        /// <summary>
        /// Records the defined fields the tree references, then places every other presentable,
        /// non-internal field under undefcat, using each field's own name as both key and value,
        /// before flattening with AddQ. For example, with map {A, B, C} and a tree that references
        /// only A, B and C go to the uncategorized group.
        /// </summary>
        void BuildQ(Dictionary<string, object> tree,
            Dictionary<string, RecordField> fields,
            string undefcat,
            Dictionary<string, string> groupNames,
            Dictionary<string, List<RecordField>> resultTree)
        {
            var used = new Dictionary<string, RecordField>();
            RemoveUndefinedFields(tree, fields, used);
            var checker = new Dictionary<string, RecordField>(fields);
            foreach (var f in used.Keys) checker.Remove(f);
            foreach (var f in new HashSet<string>(checker.Keys))
            {
                if (f.StartsWith("source.") || f.StartsWith("elj.") || f.StartsWith("welsalio.")) checker.Remove(f);
            }
            if (checker.Count > 0)
            {
                var undefs = new Dictionary<string, object>();
                foreach (var k in checker.Keys) undefs.Add(k, k);
                // tree.Add throws if the tree already has a top-level key equal to undefcat.
                tree.Add(undefcat, undefs);
            }
            AddQ(null, tree, fields, groupNames, resultTree);
        }
        
        /// <summary>
        /// Walks the tree recursively. Each leaf value found in definedFields is recorded in
        /// checkedFields, keeping the first occurrence, and the other values are collected. Those
        /// values are then passed to node.Remove, which removes by key, so a leaf goes only when
        /// its key equals its value.
        /// </summary>
        void RemoveUndefinedFields(Dictionary<string, object> node,
            Dictionary<string, RecordField> definedFields,
            Dictionary<string, RecordField> checkedFields)
        {
            var badFields = new List<string>();
            foreach (var v in node.Values)
            {
                if (v is Dictionary<string, object>)
                {
                    RemoveUndefinedFields(v as Dictionary<string, object>, definedFields, checkedFields);
                }
                else if (v is string)
                {
                    if (definedFields.ContainsKey(v as string))
                    {
                        if (!checkedFields.ContainsKey(v as string)) checkedFields.Add(v as string, definedFields[v as string]);
                    }
                    else
                    {
                        badFields.Add(v as string);
                    }
                }
            }
            // Removal waits until the enumeration of node.Values has finished, because changing a
            // Dictionary while it is being enumerated throws.
            if (badFields.Count > 0)
            {
                foreach (var b in badFields)
                {
                    node.Remove(b);
                }
            }

        }

        /// <summary>
        /// Maps presentable master fields by ExtRefName, falling back to Name, and on a key clash
        /// the field earlier in master order is kept. With useInternalNames the keys are Name
        /// instead, and Add throws on a duplicate.
        /// </summary>
        Dictionary<string, RecordField> CreateMasterFieldshMap(bool useInternalNames = false)
        {
            RecordField[] fields_t = RecordFieldSet.MasterSet.AsArray;
            var result = new Dictionary<string, RecordField>();
            foreach (var field in fields_t)
            {
                if (!field.IsPresentable) continue;
                if (useInternalNames)
                {
                    result.Add(field.Name, field);
                }
                else
                {
                    // That could happen with SOR, NEW_SORD
                    if (!result.ContainsKey(field.ExtRefName ?? field.Name)) result.Add(field.ExtRefName ?? field.Name, field);
                }
            }
            return result;
        }

        public void KitDisconnected()
        {
        }

        public override void Release()
        {
            // Removes the listener registration before the base link is released.
            KitProvider.Instance.RemoveListener(this);
            base.Release();
        }
    }

    //----------------------------------------------------------------
    public class QuoteFieldTreeSvcLinkCache
    {
        /// <summary>
        /// The single cached reply handle. SetReply takes a reference on each new handle and
        /// releases the one it replaces.
        /// </summary>
        static FlatHandle ourRpHandle;
        /// <summary>
        /// Service instance held by the cache. Init creates it only when absent, and Reinit
        /// releases it and creates a new one.
        /// </summary>
        static QuoteFieldTreeSvc ourSvc;

        public static void Init()
        {
            if (ourSvc == null) initSvc();
        }
        public static void Reinit()
        {
            deinitSvc();
            initSvc();
        }
        private static void initSvc()
        {
            ourSvc = new QuoteFieldTreeSvc( new XLQuoteFieldTreeParams() { IsSnapshot = { Value = false } }, null,null);
        }
        private static void deinitSvc()
        {
            ourSvc?.Release();
            ourSvc = null;                     
        }


        /// <summary>
        /// True only for a non-null handle whose reply has at least one field, and the link
        /// constructor relies on it to choose between the cache and subscribing.
        /// </summary>
        public static bool IsValid { get { return !isEmptyReply(ourRpHandle); } }
        /// <summary>
        /// The setter goes through SetReply, so assigning an empty reply leaves the cache
        /// unchanged.
        /// </summary>
        public static FlatHandle RpHandle { get { return ourRpHandle; } set { SetReply(value);  } }

        public static void SetReply(FlatHandle h)
        {
            var count = getReplyCount(h);
            // A null handle or a reply with no fields is logged and dropped, and the previous
            // cached reply is kept.
            if (count == 0)
            {
                writeToLog("Empty reply, ignore setting cache");
                return;
            }
            var oldCache = ourRpHandle;
            // AddRef on the new handle comes before Release on the old one, so setting the same
            // handle again keeps it alive.
            ourRpHandle = h.AddRef();
            oldCache.Release();
            writeToLog("Set cache, handle=" + FlatHandle.StrEncode(h) + "; count=" + count + ";");
        }

        private static bool isEmptyReply(FlatHandle h)
        {
            if (h.IsNull) return true;
            // Wraps the handle in a reply view only after the null check, and counts its fields.
            var reply = new TQuoteFieldTreeView(h);
            if (reply.Fields.Count == 0) return true;
            return false;
        }

        private static int getReplyCount(FlatHandle h)
        {
            if (h.IsNull) return 0;
            var reply = new TQuoteFieldTreeView(h);
            return reply.Fields.Count;
        }

        private static void writeToLog(string msg)
        {
            DebugLogFile.AppendLine(msg, "QuoteFieldTreeSvcLinkCache");
        }

    }
}
