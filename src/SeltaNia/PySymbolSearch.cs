/*
 * Three holders for search arguments: one has no state, one copies a facet sequence into its own
 * list, and one keeps a query, start, row count, filter and flag unchanged.
 */
using System.Collections.Generic;
using System;

namespace SeltaNia
{
    public class PySymbolSearchFacetsRequest
    {
        public PySymbolSearchFacetsRequest()
        {
        }
    }

    public class PySymbolSearchFiltersRequest
    {
        public List<String> Facets;
        public PySymbolSearchFiltersRequest(IEnumerable<string> facets)
        {
            // The List constructor copies every facet and throws if facets is null.
            Facets = new List<string>(facets);
        }
    }

    public class PySymbolSearchRequest
    {
        public string Query;
        public int Start;
        public int Rows;
        public string Filter;
        public bool SymbolsOnly;
        /// <summary>
        /// Start and Rows are not range-checked, so negative or zero values pass through.
        /// </summary>
        public PySymbolSearchRequest(string query, int start, int rows, string filter, bool symbolsOnly)
        {
            Query = query;
            Start = start;
            Rows = rows;
            Filter = filter;
            SymbolsOnly = symbolsOnly;
        }
    }
}
