/*
 * Declares a connector that supplies enablements, exchange groups, taxonomy nodes by path, and
 * handlers for auto-suggest and paged symbol lookup.
 */
using DORLABEX.ConnectionManager.Factory.Common;
using DalleZo.Avalanche;
using DalleZo.Avalanche.SymbolSearch;
using System;
using System.Collections.Generic;

namespace DORLABEX.ConnectionManager.Factory.ESignal
{
    public interface IESignalConnector : Common.IConnector, IDisposable
    {

        EnablementsHandler GetEnablements();
        /// <summary>
        /// returnAllGroups is optional and is false unless the caller passes it.
        /// </summary>
        SLExchangeManager.SLExchangeGroup[] GetGroupsForExchangeCodesAndPaths(string[] codes, string[] counts, Dictionary<string, string> hitsByPath, bool returnAllGroups = false);
        SLExchangeManager.SLExchangeGroup[] GetAllSLExchangeGroups();
        BasicAutoSuggestHandler CreateAutoSuggestHandler(string keyword, string srchType);
        /// <summary>
        /// start and rows are handed to the handler as paging values.
        /// </summary>
        BasicSymbolLookupHandler CreateSymbolLookupHandler(string query, string filter, int start, int rows);
        Taxonomy GetTaxonomy(string path);
    }
}
