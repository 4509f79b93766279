using System.Collections.Generic;
using System.Linq;

namespace UI.Common.Helpers
{
    /// <summary>Helpers for the symbol filter tree's saved selections.</summary>
    public static class TreeHelper
    {
        /// <summary>
        /// True when the selection is written as tree paths ("ALL|ENERGY|"), the format the tree
        /// now saves; false for the older plain names.
        /// </summary>
        public static bool IsNewGUIFormat(IEnumerable<string> symbols)
        {
            var entries = (symbols ?? Enumerable.Empty<string>()).Where(s => !string.IsNullOrWhiteSpace(s)).ToList();
            return entries.Count > 0 && entries.All(s => s.Contains("|"));
        }
    }
}
