using System.Collections.Generic;

namespace UI.Common.Contollers.Interfaces
{
    /// <summary>
    /// View for the symbols command line, receiving the expanded symbols in order.
    /// </summary>
    public interface ISymbolsCommandLineView
    {
        /// <summary>
        /// Sets the CommonUIController to be used by the view
        /// </summary>
        void SetController(ISymbolsCommandLineController commonUIController);
        /// <summary>
        /// Set the symbols to be used by the view
        /// </summary>
        void SetSymbols(IList<string> symbols);
    }
}
