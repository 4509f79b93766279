/*
 * Holds one node of a filter tree: its key, display name, hit-count text, free-form tag and a link
 * to its parent. The depth comes from the dotted key, and the full name is built by walking the
 * parent links. A static lazily built table turns facet identifiers into plural display labels.
 */
using System.Collections.Generic;

namespace DalleZo.Avalanche.SymbolSearch
{
    public class FilterItemInfo
    {
        public FilterItemInfo Parent;
        public string Key;
        public string Name;
        public object Tag;
        public string Hits;
        public int Level;
        public string Path;
        public bool HasChildren;

        private static Dictionary<string, string> ourFacetNameMap;

        #region construction

        public FilterItemInfo(FilterItemInfo parent, string key, string name, object tag, string hits = "", string path = "", bool hasChildren = false)
        {
            Parent = parent;
            Key = key;
            Name = name;
            Tag = tag;
            // The depth is the number of dots in the key, less one more when the key starts with
            // "X". For example, "A.B.C" gives 2, "X.A.B" gives 1 and "A" gives 0. A null key
            // throws.
            Level = key.Split(new char[] { '.' }).Length - 1 - (key.StartsWith("X") ? 1 : 0);
            Hits = hits;
            Path = path;
            HasChildren = hasChildren;
        }

        /// <summary>
        /// A shallow copy: the clone shares the same Parent and Tag objects.
        /// </summary>
        public FilterItemInfo Clone()
        {
            return new FilterItemInfo(Parent, Key, Name, Tag, Hits, Path, HasChildren);
        }

        #endregion construction

        public string DisplayName
        {
            get
            {
                // Appends the hits only when they are non-empty, for example "Stocks (42)". A null
                // Hits also takes the appended branch.
                return Name + (Hits == "" ? "" : " (" + Hits + ")");
            }
        }

        public string FullName
        {
            get
            {
                // Prepends each ancestor's name, so a leaf "C" under "B" under root "A" yields
                // "A.B.C".
                FilterItemInfo parent = Parent;
                string nm = Name;
                while (parent != null)
                {
                    nm = parent.Name + "." + nm;
                    parent = parent.Parent;
                }
                return nm;
            }
        }

        public override string ToString()
        {
            return DisplayName;
        }

        /// <summary>
        /// Lookup is case-insensitive because the facet is lower-cased first. Unknown facets are
        /// title-cased, so "SECTOR" becomes "Sector". An empty string throws at facet[0].
        /// </summary>
        public static string DisplayNameForFacet(string facet)
        {
            if (ourFacetNameMap == null)
            {
                ourFacetNameMap = new Dictionary<string, string>();
                ourFacetNameMap.Add("exchange", "Exchanges");
                ourFacetNameMap.Add("type", "Types");
                ourFacetNameMap.Add("classification", "Classifications");
                ourFacetNameMap.Add("root", "Roots");
                ourFacetNameMap.Add("market", "Markets");
                ourFacetNameMap.Add("year", "Years");
                ourFacetNameMap.Add("month", "Months");
                ourFacetNameMap.Add("parent", "Parents");
                ourFacetNameMap.Add("optiontype", "Option Types");
                ourFacetNameMap.Add("session", "Sessions");
                ourFacetNameMap.Add("location", "Locations");
                ourFacetNameMap.Add("state", "States");
                ourFacetNameMap.Add("country", "Countries");
                ourFacetNameMap.Add("supplier", "Suppliers");
            }

            if (ourFacetNameMap.ContainsKey(facet.ToLowerInvariant()))
                return ourFacetNameMap[facet.ToLowerInvariant()];

            return facet[0].ToString().ToUpperInvariant() + facet.Substring(1).ToLowerInvariant();
        }
    }
}
