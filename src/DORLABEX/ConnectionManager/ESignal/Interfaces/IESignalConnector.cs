/*
 * Declares what callers use beyond the common connector contract: supplying initialization
 * parameters, reading enablements, exchange groups and taxonomies, and creating symbol-search
 * handlers.
 */
using System;
using System.Collections.Generic;
using DORLABEX.ConnectionManager.Common.Interfaces;
using DORLABEX.ConnectionManager.ESignal.Entities;
using DalleZo.Avalanche;
using DalleZo.Avalanche.SymbolSearch;

namespace DORLABEX.ConnectionManager.ESignal.Interfaces
{
    public interface IESignalConnector : IConnector<Input, Output>
    {
        void Initialize(Dictionary<string, string> initParameters);
        EnablementsHandler GetEnablements();
        /// <summary>
        /// The shown manager passes all four arguments unchanged to SLExchangeManager, with
        /// returnAllGroups false unless given.
        /// </summary>
        SLExchangeManager.SLExchangeGroup[] GetGroupsForExchangeCodesAndPaths(string[] codes, string[] counts,Dictionary<String, String> hitsByPath, bool returnAllGroups = false);
        SLExchangeManager.SLExchangeGroup[] GetAllSLExchangeGroups();
        BasicAutoSuggestHandler CreateAutoSuggestHandler(string keyword, string srchType);
        BasicSymbolLookupHandler CreateSymbolLookupHandler(string query, string filter, int start, int rows);
        Taxonomy GetTaxonomy(string path);
    }
}
