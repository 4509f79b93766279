/*
 * Bundles per-symbol field values (Results) and per-symbol lists of fields to clear (ClearOuts)
 * with an update time string. The full constructor also precomputes the union of symbol keys from
 * both maps, while the parameterless one builds an empty instance whose time string has zero
 * length.
 */
namespace com.dallezo.livecharts
{
    using System.Collections.Generic;
    using com.dallezo.jmaf.tuple;

    //================================================================================
    /// <summary>
    /// Holds a set of field results and field clear-outs per symbol, together
    /// with the time they were last updated.
    /// </summary>
    //================================================================================
    internal class CCSResults
    {
        public readonly string LastTimeUpdated;
        public readonly Dictionary<string, Dictionary<ActiveField, string>> Results;
        public readonly Dictionary<string, List<ActiveField>> ClearOuts;
        /// <summary>
        /// Filled only at construction, and the two dictionaries are stored by reference, so keys
        /// added to Results or ClearOuts later are not reflected here.
        /// </summary>
        public readonly HashSet<string> SymbolsWithResultsOrClearOuts;

        internal CCSResults(string lastTimeUpdated,
                            Dictionary<string, Dictionary<ActiveField, string>> results,
                            Dictionary<string, List<ActiveField>> clearOuts)
        {
            LastTimeUpdated = lastTimeUpdated;
            Results = results;
            ClearOuts = clearOuts;
            SymbolsWithResultsOrClearOuts = new HashSet<string>();
            // A symbol present in both maps appears once, because HashSet ignores duplicates; e.g.
            // Results keys {A,B} and ClearOuts keys {B,C} give {A,B,C}.
            SymbolsWithResultsOrClearOuts.UnionWith(Results.Keys);
            SymbolsWithResultsOrClearOuts.UnionWith(ClearOuts.Keys);
        }//------------------------------------------------------------

        internal CCSResults()
        {
            LastTimeUpdated = "";
            Results = new Dictionary<string, Dictionary<ActiveField, string>>();
            ClearOuts = new Dictionary<string, List<ActiveField>>();
            SymbolsWithResultsOrClearOuts = new HashSet<string>();
        }//------------------------------------------------------------
    }//------------------------------------------------------------
}
