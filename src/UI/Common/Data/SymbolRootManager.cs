using System;
using System.Collections.Generic;
using System.Linq;

namespace UI.Common.Data
{
    /// <summary>
    /// Process-wide holder of the known symbol roots: each bare root with the ways it is written.
    /// Roots are looked up without regard to case.
    /// </summary>
    public class SymbolRootManager
    {
        public static SymbolRootManager Instance { get; } = new SymbolRootManager();

        private readonly Dictionary<string, List<SymbolDefinition>> myDefinitions = new Dictionary<string, List<SymbolDefinition>>(StringComparer.InvariantCultureIgnoreCase);

        private SymbolRootManager() { }

        public IEnumerable<string> BareRoots => myDefinitions.Keys;

        /// <summary>
        /// The definitions written under the root; none for an unknown root.
        /// </summary>
        public IEnumerable<SymbolDefinition> GetSymbolDefinition(string root)
        {
            return root != null && myDefinitions.TryGetValue(root, out var definitions) ? definitions : Enumerable.Empty<SymbolDefinition>();
        }
    }
}
