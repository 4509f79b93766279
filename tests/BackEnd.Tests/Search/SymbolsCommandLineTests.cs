using System.Collections.Generic;
using UI.Common.Contollers;
using UI.Common.Contollers.Interfaces;
using Xunit;

namespace BackEnd.Tests.Search
{
    /// <summary>
    /// UI.Common's symbols command line, which expands "*root" and "**root" entries into numbered symbols.
    /// </summary>
    public class SymbolsCommandLineTests
    {
        private class View : ISymbolsCommandLineView
        {
            public IList<string> Symbols;
            public void SetController(ISymbolsCommandLineController commonUIController) { }
            public void SetSymbols(IList<string> symbols) { Symbols = symbols; }
        }

        [Fact]
        public void SpreadEntryWithARangeThatYieldsNothingComesBackUnchanged()
        {
            var view = new View();
            new CommonUIController(view).GetSymbols("**es 2-4, cl 1!");
            Assert.Equal(new[] { "**ES 2-4", "CL 1!" }, view.Symbols);
        }
    }
}
