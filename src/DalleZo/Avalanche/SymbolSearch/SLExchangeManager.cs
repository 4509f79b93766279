/*
 * Builds a tree of exchange groups and exchanges from the "symsrch." init properties and marks
 * each exchange code as entitled or not through EnablementsHandler. The singleton is built lazily
 * on first access to Instance, and Init forces that build and sets IsInitialized. Search replies
 * then supply codes with parallel hit counts and a map of taxonomy path to hits.
 * GetGroupsForExchangeCodesAndPaths returns a pruned copy of the tree holding only matching
 * exchanges. GetExchangeGroups instead rewrites the counts on the configured tree in place. Both
 * share the same SLExchange instances and overwrite their ResCount, so counts read from earlier
 * results change after the next call.
 */
using System;
using System.IO;
using System.Xml;
using System.Linq;
using System.Collections.Generic;

using CommonUtility;

using RenviRio;

namespace DalleZo.Avalanche.SymbolSearch
{
    public class SLExchangeManager
    {
        private static SLExchangeManager ourManager;
        /// <summary>
        /// Set only by Init; creating the singleton through Instance alone leaves it false.
        /// </summary>
        private static bool myIsInitialized;

        private List<SLExchangeGroup> myExchangeGroups = new List<SLExchangeGroup>();

        #region construction

        /// <summary>
        /// If building fails, the manager still exists with an empty group list.
        /// </summary>
        public SLExchangeManager()
        {
            BuildExchangesFromInitProps();
            return;
        }

        #endregion construction

        #region properties
        
        public static SLExchangeManager Instance
        {
            get
            {
                if (ourManager == null)
                    ourManager = new SLExchangeManager();
                return ourManager;
            }
        }
        
        public static bool IsInitialized
        {
            get
            {
                return myIsInitialized;
            }
        }

        #endregion properties

        #region methods

        public static void Init()
        {
            SLExchangeManager exchgMgr = Instance;
            myIsInitialized = true;
        }

        private bool BuildExchangesFromInitProps()
        {
            if (EnablementsHandler.Instance.InitProps == null)
                return false;
            // Keys are read below without the "symsrch." prefix, such as "name" and "count". When
            // no root name is given, "ROOT" is used.
            var subProps = EnablementsHandler.Instance.InitProps.GetSubProperties("symsrch.", false);
            if (subProps.Count == 0)
                return false;
            if (!subProps.ContainsKey("name"))
                subProps["name"] = "ROOT";
            return ParseExchangesFromProps(subProps);
        }

        /// <summary>
        /// Only the root's child groups are kept. Exchanges placed directly under the root are not
        /// added to myExchangeGroups.
        /// </summary>
        private bool ParseExchangesFromProps(Dictionary<string, string> props)
        {
            // If the root has no "count", a single exchange comes back: there are no groups.
            var xchgGroup = CreateExchangeOrGroupFromProps(props) as SLExchangeGroup;
            if (xchgGroup == null)
                return false;
            myExchangeGroups.AddRange(xchgGroup.ExchangeGroups);
            return true;
        }
        
        /// <summary>
        /// Recursive. A node with no "count", or a count of 0, becomes a leaf exchange. A node with
        /// count N becomes a group whose children are read from the "exch0." to "exch{N-1}."
        /// sub-properties. For example, name=Equities, count=1, exch0.name=Main, exch0.code="A, B"
        /// yields a group holding one exchange with codes A and B.
        /// </summary>
        private object CreateExchangeOrGroupFromProps(Dictionary<string, string> props)
        {
            string name = props.SafeGetString("name", "No Name");
            int numExchanges = props.SafeGetInt("count", 0);

            if (numExchanges == 0)
            {
                SLExchange exch = new SLExchange(name);
                string codes = props.SafeGetString("code", null);
                string nodeType = props.SafeGetString("type", null);
                if (nodeType != null)
                    exch.NodeType = nodeType;
                string path = props.SafeGetString("path", null);
                // The "taxonomy" type check ignores case, and a null type never matches. Double
                // underscores in the path become slashes, so "us__stocks" becomes "us/stocks". The
                // taxonomy is created only when TaxonomyManager does not already have it.
                if (path != null && string.Compare(nodeType, "taxonomy", true) == 0)
                {
                    path = path.Replace("__", "/");
                    exch.Path = path;
                    exch.HasChildren = true;
                    if (TaxonomyManager.Instance.GetTaxonomy(path) == null)
                        TaxonomyManager.Instance.CreateTaxonomy(path, name);
                }
                if (codes != null)
                {
                    // Codes are comma-separated and trimmed. AddCode drops duplicates, and a code
                    // is also entitled only if EnablementsHandler enables it.
                    foreach (string code in codes.Split(',').Select(x => x.Trim()).ToArray())
                    {
                        exch.AddCode(code);
                        if (EnablementsHandler.Instance.IsCodeEnabled(code))
                        {
                            exch.AddEntitledCode(code);
                        }
                    }
                }
                return exch;
            }

            SLExchangeGroup group = new SLExchangeGroup(name);
            for (int i = 0; i < numExchanges; i++)
            {
                Dictionary<string, string> subProps = props.GetSubProperties("exch" + i.ToString() + ".", false);
                if (subProps == null)
                    continue;
                object x = CreateExchangeOrGroupFromProps(subProps);
                if (x is SLExchange)
                {
                    SLExchange exch = x as SLExchange;
                    group.AddExchange(exch);
                    // An exchange counts as entitled when at least one of its codes is enabled or
                    // it has a taxonomy path.
                    if (exch.EntitledCodes.Count > 0 || exch.Path != null)
                    {
                        group.AddEntitledExchange(exch);
                    }
                    continue;
                }
                if (x is SLExchangeGroup)
                {
                    SLExchangeGroup subGroup = x as SLExchangeGroup;
                    group.AddExchangeGroup(subGroup);
                    // A subgroup counts as entitled when it holds any entitled exchange or
                    // entitled subgroup, so entitlement propagates upward from the leaves.
                    if (subGroup.EntitledExchangeGroups.Count > 0 || subGroup.EntitledExchanges.Count > 0)
                    {
                        group.AddEntitledExchangeGroup(subGroup);
                    }
                }
            }
            return group;
        }

        /// <summary>
        /// Reads the same tree from XML instead. An "exchanges" element lists "exch" children, each
        /// with "name" and "code". An "exchangegroup" element must have "name" as its first child
        /// and recurses over all its children. The name child itself returns false and is skipped.
        /// The element-name check ignores case; the child-name checks do not.
        /// </summary>
        private bool ParseExgGroupOrSet(XmlNode eggrouporset, SLExchangeGroup xchggrp)
        {
            if (eggrouporset.Name.ToLower() == "exchanges")
            {
                foreach (XmlNode cn in eggrouporset.ChildNodes)
                {
                    if (cn.Name != "exch")
                        continue;
                    string name = null;
                    string codes = null;
                    foreach (XmlNode n in cn.ChildNodes)
                    {
                        if (n.Name == "name")
                            name = n.InnerText;
                        if (n.Name == "code")
                            codes = n.InnerText;
                    }
                    // Exchanges with a missing or blank name or code list are skipped, as are
                    // empty entries inside the list. Path is never set on this route, so
                    // entitlement rests on codes alone.
                    if (name == null || codes == null || name.Trim() == "" || codes.Trim() == "")
                        continue;
                    string[] cds = codes.Split(new char[] { ',' });
                    var exch = new SLExchange(name.Trim());
                    foreach (string c in cds)
                    {
                        string code = c.Trim();
                        if (code == "")
                            continue;
                        exch.AddCode(code);
                        if (EnablementsHandler.Instance.IsCodeEnabled(code))
                        {
                            exch.AddEntitledCode(code);
                        }
                    }
                    xchggrp.AddExchange(exch);
                    if (exch.EntitledCodes.Count > 0 || exch.Path != null)
                    {
                        xchggrp.AddEntitledExchange(exch);
                    }
                }
                return true;
            }

            if (eggrouporset.Name.ToLower() == "exchangegroup")
            {
                XmlNode nmnode = eggrouporset.FirstChild;
                if (nmnode.Name != "name")
                    return false;
                var exchgrp = new SLExchangeGroup(nmnode.InnerText);
                foreach (XmlNode cn in eggrouporset.ChildNodes)
                {
                    // This runs once per successful child, but AddExchangeGroup and
                    // AddEntitledExchangeGroup drop repeats, so the group is added at most once.
                    if (ParseExgGroupOrSet(cn, exchgrp))
                    {
                        xchggrp.AddExchangeGroup(exchgrp);
                        if (exchgrp.EntitledExchangeGroups.Count > 0 || exchgrp.EntitledExchanges.Count > 0)
                        {
                            xchggrp.AddEntitledExchangeGroup(exchgrp);
                        }
                    }
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sums the counts, so ["3","5"] gives 8. A non-numeric or out-of-range entry makes
        /// int.Parse throw.
        /// </summary>
        public int CalculateExchangesHitCount(string[] counts)
        {
            var count = 0;
            foreach (string s in counts)
            {
                count += int.Parse(s);
            }

            return count;
        }

        /// <summary>
        /// Builds a new group holding only exchanges whose codes appear in codes or whose path
        /// prefixes a key of hitsByPath. counts must line up with codes by index. For example, with
        /// codes ["N","Q"] and counts ["10","4"], an exchange holding both codes gets ResCount 14.
        /// It returns null when nothing under the source group matched, so the caller drops the
        /// branch.
        /// </summary>
        private SLExchangeGroup GetGroupForExchangeCodesAndPaths(SLExchangeGroup sourceGroup, string[] codes, string[] counts,
            Dictionary<string, string> hitsByPath)
        {
            var loadedGroup = new SLExchangeGroup(sourceGroup.Name);
            if (sourceGroup.ExchangeGroups.Count > 0)
            {
                foreach (SLExchangeGroup eg in sourceGroup.ExchangeGroups)
                {
                    SLExchangeGroup group = GetGroupForExchangeCodesAndPaths(eg, codes, counts, hitsByPath);
                    if (group != null)
                    {
                        loadedGroup.AddExchangeGroup(group);
                        if (group.EntitledExchangeGroups.Count > 0 || group.EntitledExchanges.Count > 0)
                        {
                            loadedGroup.AddEntitledExchangeGroup(group);
                        }

                        loadedGroup.ResCount += group.ResCount;
                    }
                }
            }

            foreach (SLExchange exchg in sourceGroup.Exchanges)
            {
                // The exchange objects are shared with the configured tree, so this reset and the
                // sums below also change the counts seen there.
                exchg.ResCount = 0;
                
                foreach (string code in exchg.Codes)
                {
                    if (codes.Contains(code))
                    {
                        int count = 0;
                        int index = Array.IndexOf(codes, code);
                        if (index >= 0)
                        {
                            count = int.Parse(counts[index]);
                        }

                        exchg.ResCount += count;
                        loadedGroup.AddExchange(exchg);
                        if (exchg.EntitledCodes.Count > 0)
                        {
                            loadedGroup.AddEntitledExchange(exchg);
                        }
                    }
                }

                // A path match includes the exchange and marks it entitled whatever its codes are.
                // If hitsByPath has the exact path as a key, that value replaces any code-based
                // count. Otherwise the code count stays, even though only a longer key matched.
                if (!string.IsNullOrEmpty(exchg.Path) && hitsByPath.Keys.Any(x => x.StartsWith(exchg.Path)))
                {
                    if (hitsByPath.ContainsKey(exchg.Path))
                    {
                        exchg.ResCount = int.Parse(hitsByPath[exchg.Path]);
                    }
                    loadedGroup.AddExchange(exchg);
                    loadedGroup.AddEntitledExchange(exchg);
                }
                
                loadedGroup.ResCount += exchg.ResCount;
            }

            if (loadedGroup.ExchangeGroups.Count == 0 && loadedGroup.Exchanges.Count == 0)
                return null;
            return loadedGroup;
        }

        /// <summary>
        /// Null or empty codes, or returnAllGroups, returns the configured groups unchanged,
        /// carrying whatever counts earlier calls left. Otherwise it returns pruned copies and
        /// omits groups with no match.
        /// </summary>
        public SLExchangeGroup[] GetGroupsForExchangeCodesAndPaths(string[] codes, string[] counts,
            Dictionary<string, string> hitsByPath, bool returnAllGroups = false)
        {
            if ((codes == null || codes.Length == 0) || returnAllGroups)
                return myExchangeGroups.ToArray();
            var list = new List<SLExchangeGroup>();
            foreach (SLExchangeGroup sourceGroup in myExchangeGroups)
            {
                SLExchangeGroup group = GetGroupForExchangeCodesAndPaths(sourceGroup, codes, counts, hitsByPath);
                if (group != null)
                    list.Add(group);
            }
            return list.ToArray();
        }

        /// <summary>
        /// Rewrites counts on the configured tree in place. calculatedCodes is shared across one
        /// whole top-level group, so a code held by two exchanges adds to each exchange's own count
        /// but to the group totals only once. The first group visited takes it. Path hits sum every
        /// key starting with the path. For example, "us/stocks" with "us/stocks"=5 and
        /// "us/stocks/tech"=2 adds 7, and these are not de-duplicated.
        /// </summary>
        private void ChangeHitCountsForExchangeGroup(SLExchangeGroup sourceGroup, string[] codes, string[] counts,
            Dictionary<string, string> hitsByPath,
            Dictionary<string, int> calculatedCodes)
        {
            sourceGroup.ResCount = 0;

            if (sourceGroup.ExchangeGroups.Count > 0)
            {
                foreach (SLExchangeGroup childGroup in sourceGroup.ExchangeGroups)
                {
                    ChangeHitCountsForExchangeGroup(childGroup, codes, counts, hitsByPath, calculatedCodes);
                    sourceGroup.ResCount += childGroup.ResCount;
                }
            }

            foreach (SLExchange exchg in sourceGroup.Exchanges)
            {
                exchg.ResCount = 0;
                foreach (string code in exchg.Codes)
                {
                    if (codes.Contains(code))
                    {
                        int ndx = Array.IndexOf(codes, code);
                        int exchgCount = int.Parse(counts[ndx]);
                        exchg.ResCount += exchgCount;
                        if (!calculatedCodes.ContainsKey(code))
                        {
                            sourceGroup.ResCount += exchgCount;
                            calculatedCodes[code] = 1;
                        }
                    }
                }
                if (!string.IsNullOrEmpty(exchg.Path))
                {
                    foreach (KeyValuePair<string, string> pair in hitsByPath)
                    {
                        if (pair.Key.StartsWith(exchg.Path))
                        {
                            int exchgCount = int.Parse(pair.Value);
                            exchg.ResCount += exchgCount;
                            sourceGroup.ResCount += exchgCount;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unlike GetGroupsForExchangeCodesAndPaths, this keeps every group and exchange and
        /// returns the same instances with their counts replaced. Each top-level group gets its own
        /// code set.
        /// </summary>
        public SLExchangeGroup[] GetExchangeGroups(string[] codes, string[] counts, 
            Dictionary<string, string> hitsByPath, 
            bool returnAllGroups = false)
        {
            if ((codes == null || codes.Length == 0) || returnAllGroups)
                return myExchangeGroups.ToArray();
            foreach (SLExchangeGroup grp in myExchangeGroups)
            {
                Dictionary<string, int> calculatedCodes = new Dictionary<string, int>();
                ChangeHitCountsForExchangeGroup(grp, codes, counts, hitsByPath, calculatedCodes);
            }

            return myExchangeGroups.ToArray();
        }

        public int GetGroupCount()
        {
            return myExchangeGroups.Count;
        }

        public SLExchangeGroup GetGroupAt(int index)
        {
            // An index outside 0 to GetGroupCount()-1 throws ArgumentOutOfRangeException.
            return myExchangeGroups[index];
        }

        public SLExchangeGroup[] GetAllGroups()
        {
            return myExchangeGroups.ToArray();
        }

        #endregion methods

        #region subclasses

        /// <summary>
        /// One exchange node. ResCount is mutable and is overwritten by each hit-count pass. In the
        /// shown code, entitled codes are added only alongside AddCode, so they form a subset of
        /// Codes.
        /// </summary>
        public class SLExchange
        {
            public int ResCount;

            public readonly string Name;

            public readonly List<string> Codes;
            public readonly List<string> EntitledCodes;

            public SLExchange(string name)
            {
                Name = name;
                Codes = new List<string>();
                EntitledCodes = new List<string>();
                return;
            }

            public void AddCode(string code)
            {
                if (Codes.Contains(code))
                    return;
                Codes.Add(code);
                return;
            }

            public void AddEntitledCode(string code)
            {
                if (EntitledCodes.Contains(code))
                    return;
                EntitledCodes.Add(code);
                return;
            }

            public int GetCodeCount()
            {
                return Codes.Count;
            }

            public string GetCodeAt(int index)
            {
                return Codes[index];
            }

            public string NodeType { get; set; }

            public string Path { get; set; }

            public bool HasChildren { get; set; }
        }

        /// <summary>
        /// One group node. Add methods compare by reference and ignore repeats. ExchangeNames gains
        /// a name each time a new exchange is added, so two distinct exchanges with the same name
        /// list it twice.
        /// </summary>
        public class SLExchangeGroup
        {
            public int ResCount;

            public readonly string Name;

            public readonly List<SLExchangeGroup> ExchangeGroups;
            public readonly List<SLExchangeGroup> EntitledExchangeGroups;

            public readonly List<SLExchange> Exchanges;
            public readonly List<SLExchange> EntitledExchanges;

            public readonly List<string> ExchangeNames;
            
            public SLExchangeGroup(string name)
            {
                Name = name;
                ExchangeGroups = new List<SLExchangeGroup>();
                EntitledExchangeGroups = new List<SLExchangeGroup>();
                Exchanges = new List<SLExchange>();
                EntitledExchanges = new List<SLExchange>();
                ExchangeNames = new List<string>();
                return;
            }

            public void AddExchangeGroup(SLExchangeGroup exchangeGroup)
            {
                if (ExchangeGroups.Contains(exchangeGroup))
                    return;
                ExchangeGroups.Add(exchangeGroup);
                return;
            }

            public void AddEntitledExchangeGroup(SLExchangeGroup exchangeGroup)
            {
                if (EntitledExchangeGroups.Contains(exchangeGroup))
                    return;
                EntitledExchangeGroups.Add(exchangeGroup);
                return;
            }

            public void AddExchange(SLExchange exchange)
            {
                if (Exchanges.Contains(exchange))
                    return;
                Exchanges.Add(exchange);
                ExchangeNames.Add(exchange.Name);
                return;
            }

            public void AddEntitledExchange(SLExchange exchange)
            {
                if (EntitledExchanges.Contains(exchange))
                    return;
                EntitledExchanges.Add(exchange);
                return;
            }

            public bool ContainsExchangeNamed(string name)
            {
                return ExchangeNames.Contains(name);
            }

            /// <summary>
            /// Searches depth first through the nested groups using an exact, case-sensitive name
            /// match.
            /// </summary>
            public bool ContainsExchangeNamedWithSubs(string name)
            {
                if (ExchangeNames.Contains(name))
                    return true;
                if (ExchangeGroups.Count > 0)
                {
                    foreach (SLExchangeGroup grp in ExchangeGroups)
                    {
                        if (grp.ContainsExchangeNamedWithSubs(name))
                            return true;
                    }
                }
                return false;
            }

            public int GetExchangeCount()
            {
                return Exchanges.Count;
            }

            public SLExchange GetExchangeAt(int index)
            {
                return Exchanges[index];
            }
        }

        #endregion subclasses
    }
}
