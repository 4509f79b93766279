/*
 * Describes a view that is given a symbol info controller and receives sets of symbol description
 * strings tagged with a long handle.
 */
using System.Collections.Generic;
using UI.Common.Contollers.Interfaces;

namespace UI.Common.Data.Interfaces
{
    public interface ISymbolInfoView
    {
        void SetController(ISymbolInfoController commonUIController);
        void SymbolDesciptionsReceived(long handle, HashSet<string> obj);
    }
}
