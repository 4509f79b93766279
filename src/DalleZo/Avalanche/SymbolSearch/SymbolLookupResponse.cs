/*
 * Pairs a list of lookup records with a map of category to match count for one search. Both
 * collections are stored as given, so later changes to the passed objects show through the
 * properties.
 */
using System.Collections.Generic;

namespace DalleZo.Avalanche.SymbolSearch
{
    public class SymbolLookupResponse
    {
        private List<SymbolLookupRecord> myRecords;
        private Dictionary<string, int> myGroupingValues;

        public SymbolLookupResponse(List<SymbolLookupRecord> records, Dictionary<string, int> groupingValues)
        {
            myRecords = records;
            myGroupingValues = groupingValues;
        }

        public List<SymbolLookupRecord> Records
        {
            get
            {
                return myRecords;
            }
        }

        public Dictionary<string, int> GroupingValues
        {
            get
            {
                return myGroupingValues;
            }
        }
    }
}
