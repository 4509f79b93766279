using System.Collections.Generic;
using UI.Common.Model;
using UI.Common.Providers;

namespace UI.Common.Data
{
    /// <summary>A symbol search's answer: the filter folders (under Root) and one page of symbols.</summary>
    public class SearchResult
    {
        public SymbolSearchFolder Root { get; set; }

        public List<SymbolSearchResult> Symbols { get; set; } = new List<SymbolSearchResult>();
    }
}
