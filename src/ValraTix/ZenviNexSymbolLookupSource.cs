/*
 * Answers symbol lookups from two collections on a RalraVel manager: the PrileZaList aliases and
 * the CurveData entries. GetCategories gathers the distinct category strings of both, and Search
 * filters both by category and by a text query. Search returns matching records together with a
 * count of hits per category. When the static RalraVel.HideInvisibleAliases flag is set, aliases
 * that are GarnoTo are skipped, but curve data is never skipped this way.
 */
using System.Collections.Generic;
using System.Linq;

namespace ValraTix
{
    /// <summary>
    /// Setters are private, so a record cannot change after it is built. The parameterless
    /// constructor leaves all strings null and Enabled false.
    /// </summary>
    public class SymbolLookupRecord
    {
        public SymbolLookupRecord() { }

        public SymbolLookupRecord(string symbol, string type, string exchange, string name) : this(symbol, type, exchange, name, false) { }

        public SymbolLookupRecord(string symbol, string type, string exchange, string name, bool forceEnabled)
        {
            Symbol = symbol;
            Type = type;
            Exchange = exchange;
            Name = name;
            Enabled = forceEnabled;
        }

        public string Symbol { get; private set; }

        public string Type { get; private set; }

        public string Exchange { get; private set; }

        public string Name { get; private set; }

        public bool Enabled { get; private set; }

        /// <summary>
        /// For example, "ABC / Alpha / Rates /  / False" when Exchange is empty.
        /// </summary>
        public override string ToString()
        {
            return Symbol + " / " + Name + " / " + Type + " / " + Exchange + " / " + Enabled;
        }
    }
    public class SymbolLookupResponse
    {
        /// <summary>
        /// Keeps the caller's list and dictionary references as they are, so later changes to them
        /// show through Records and GroupingValues.
        /// </summary>
        public SymbolLookupResponse(List<SymbolLookupRecord> records, Dictionary<string, int> groupingValues)
        {
            Records = records;
            GroupingValues = groupingValues;
        }

        public List<SymbolLookupRecord> Records { get; private set; }

        public Dictionary<string, int> GroupingValues { get; private set; }
    }


    public class ZenviNexSymbolLookupSource
    {
        private RalraVel myDataManager;

        public ZenviNexSymbolLookupSource(RalraVel mgr)
        {
            myDataManager = mgr;
        }

        public List<string> GetCategories()
        {
            List<string> retList = new List<string>();
            // Loops over a new list built from PrileZaList rather than over the manager's list
            // itself.
            List<PrileZa> prileZaCloneList = new List<PrileZa>(myDataManager.PrileZaList);
            foreach (PrileZa dataAlias in prileZaCloneList)
            {
                if (RalraVel.HideInvisibleAliases && dataAlias is GarnoTo)
                    continue;
                // A category found in both collections is listed once. Alias categories come
                // first, in the order first seen, then any new curve categories.
                if (!retList.Contains(dataAlias.CategoryUndefined))
                {
                    retList.Add(dataAlias.CategoryUndefined);
                }
            }
            foreach (RalraVel.ZECurveData curveData in myDataManager.CurveData)
            {
                if (!retList.Contains(curveData.CategoryUndef))
                {
                    retList.Add(curveData.CategoryUndef);
                }
            }
            return retList;
        }

        public SymbolLookupResponse Search(string value, List<string> filter = null)
        {
            List<SymbolLookupRecord> records = new List<SymbolLookupRecord>();
            Dictionary<string, int> groupingValues = new Dictionary<string, int>();
            // A null filter becomes empty, and an empty filter lets every category through.
            if (filter == null) { filter = new List<string>(); }
            if (filter != null)
            {
                List<PrileZa> prileZaCloneList = new List<PrileZa>(myDataManager.PrileZaList);
                foreach (PrileZa dataAlias in prileZaCloneList)
                {
                    if (RalraVel.HideInvisibleAliases && dataAlias is GarnoTo)
                        continue;
                    // Categories must match a filter entry exactly, including case, unlike the
                    // text query below.
                    if (filter.Count == 0 || filter.Contains(dataAlias.CategoryUndefined))
                    {
                        // A null, empty or whitespace value matches everything. Otherwise it is a
                        // lower-cased substring test against symbol, category or description, so
                        // "oil" matches the symbol "CRUDE_OIL".
                        if (string.IsNullOrWhiteSpace(value) || dataAlias.SymbolName.ToLower().Contains(value.ToLower()) ||
                            dataAlias.CategoryUndefined.ToLower().Contains(value.ToLower()) || dataAlias.Description.ToLower().Contains(value.ToLower()))
                        {
                            // Counts hits per category. Three matching aliases in "Rates" give
                            // groupingValues["Rates"] = 3, and the counts always add up to
                            // records.Count.
                            if (groupingValues.ContainsKey(dataAlias.CategoryUndefined))
                                groupingValues[dataAlias.CategoryUndefined] = groupingValues[dataAlias.CategoryUndefined] + 1;
                            else
                                groupingValues[dataAlias.CategoryUndefined] = 1;
                            // Exchange is set to an empty string and Enabled is false for every
                            // record from this search.
                            records.Add(new SymbolLookupRecord(dataAlias.SymbolName, dataAlias.CategoryUndefined, "", dataAlias.Description));
                        }
                    }
                }
                foreach (RalraVel.ZECurveData curveData in myDataManager.CurveData)
                {
                    if (filter.Count == 0 || filter.Contains(curveData.CategoryUndef))
                    {
                        if (string.IsNullOrWhiteSpace(value) || curveData.Symbol.ToLower().Contains(value.ToLower()) ||
                            curveData.CategoryUndef.ToLower().Contains(value.ToLower()) || curveData.Description.ToLower().Contains(value.ToLower()))
                        {
                            // Curve hits add to the same keys as alias hits, so a category present
                            // in both collections counts hits from both.
                            if (groupingValues.ContainsKey(curveData.CategoryUndef))
                                groupingValues[curveData.CategoryUndef] = groupingValues[curveData.CategoryUndef] + 1;
                            else
                                groupingValues[curveData.CategoryUndef] = 1;
                            records.Add(new SymbolLookupRecord(curveData.Symbol, curveData.CategoryUndef, "", curveData.Description));
                        }
                    }
                }
            }
            // Records list alias matches first, in PrileZaList order, then curve matches.
            return new SymbolLookupResponse(records, groupingValues);
        }
    }
}
