/*
 * Symbol description lookups: a direct one, or searches for one or many symbols identified by a
 * returned handle.
 */
using System.Collections.Generic;

namespace UI.Common.Contollers.Interfaces
{
    public interface ISymbolInfoController
    {
        string GetSymbolDescription(string symbol);
        long SearchSymbolDescription(string symbol);
        long SearchSymbolDescription(List<string> listOfSymbols);
    }
}
