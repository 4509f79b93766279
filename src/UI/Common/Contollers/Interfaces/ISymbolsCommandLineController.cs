namespace UI.Common.Contollers.Interfaces
{
    /// <summary>
    /// Controller behind the symbols command line: expands the typed symbols and hands them to the
    /// view's SetSymbols.
    /// </summary>
    public interface ISymbolsCommandLineController
    {
        void GetSymbols(string symbolsCommandLine, bool withoutDescription = false);
    }
}
